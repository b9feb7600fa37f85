using UnityEngine;
using System.Xml.Serialization;

public class TouchController : MonoBehaviour {
	
	private PowerupButtonController PowerupButtonScript;
	private PauseButtonController PausebuttonScript;
	private KnightController KnightScript;
	private Vector3 TouchPositionV3;
	private Vector2 TouchPositionV2;
	
	
	// Use this for initialization
	void Start () {
		
		PowerupButtonScript = GameObject.FindGameObjectWithTag("PowerupSlots").GetComponentInChildren<PowerupButtonController>();
		PausebuttonScript = GameObject.FindGameObjectWithTag("PauseButton").GetComponentInChildren<PauseButtonController>();
		KnightScript = GameObject.FindGameObjectWithTag("Player").GetComponent<KnightController>();
		
	}
	
	// Update is called once per frame
	void Update () {
		
		// Every touch that began this frame is handled on its own, so two fingers landing together
		// give two actions.
		for(int i = 0; i < Input.touchCount; i++)
		{
			if(Input.GetTouch(i).phase == TouchPhase.Began)
			{
				
				TouchPositionV3 = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
				TouchPositionV2 = new Vector2(TouchPositionV3.x,TouchPositionV3.y);
				
				// Checked in the order power-up, pause, then jump, so each new touch does exactly
				// one thing. OverlapPoint returns a single collider, so a button covered by
				// another collider counts as a miss and the knight jumps.
				if(PowerupButtonScript.collider2D == Physics2D.OverlapPoint(TouchPositionV2) && PowerupButtonScript.collider2D.enabled && !PowerupButtonScript.ButtonDisabled)
				{
					PowerupButtonScript.ButtonPressed();
				}
				else if(PausebuttonScript.collider2D == Physics2D.OverlapPoint(TouchPositionV2) && !PausebuttonScript.ButtonDisabled)
				{
					PausebuttonScript.ButtonPressed();
				}
				else
				{
					KnightScript.Jump();
				}
			}
		}
				
		
		// Touches are also reported as mouse clicks, which would otherwise trigger a second action
		// for the same tap, so Android is excluded and elsewhere a click counts only when no touch
		// came with it.
		if(Input.GetMouseButtonDown(0) && Input.touchCount == 0 && Application.platform != RuntimePlatform.Android)
		{
			TouchPositionV3 = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			TouchPositionV2 = new Vector2(TouchPositionV3.x,TouchPositionV3.y);
			
			if(PowerupButtonScript.collider2D == Physics2D.OverlapPoint(TouchPositionV2) && PowerupButtonScript.collider2D.enabled && !PowerupButtonScript.ButtonDisabled)
			{
				PowerupButtonScript.ButtonPressed();
			}
			else if(PausebuttonScript.collider2D == Physics2D.OverlapPoint(TouchPositionV2) && !PausebuttonScript.ButtonDisabled)
			{
				PausebuttonScript.ButtonPressed();
			}
			else
			{
				KnightScript.Jump();
			}
		}
		
	}
	
}
