/*
 * Runs the first-play tutorial as a stage machine whose stage lives in the "Game Stage"
 * preference, from 0 to 7. Each frame Update runs the block for that stage. Most blocks show a
 * hint prefab, often with an indication arrow, set the shared "Pause" preference to 1, and after a
 * short lock-out wait for a tap or the W key. That input removes the hint, sets "Pause" back to 0
 * and starts ActivateStagewithDelay, which writes the next stage. Stage 0 instead advances on
 * jumps reported through PlayerJumpActivated, and at stage 7 no block runs.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;

public class TutorialController : MonoBehaviour {
	
	public GameObject JumpHint;
	public GameObject DoubleJumpHint;
	public GameObject MovementHint;
	public GameObject MovementIndication;
	public GameObject RockHint;
	public GameObject ArrowHint;
	public GameObject CannonballHint;
	public GameObject PowerupHint;
	public GameObject PowerupButtonHint;
	public GameObject TutorialDoneHint;
	public GameObject IndicationArrow;
	
	/// <summary>
	/// Set once the current stage's target object has been located, which stops the tag search;
	/// ActivateStagewithDelay clears it for the next stage.
	/// </summary>
	private bool ObjectFound = false;
	private bool JumpHintCreated = false;
	private bool DoubleJumpHintCreated = false;
	private bool MovementHintCreated = false;
	private bool PowerupButtonHintCreated = false;
	private bool TutorialDoneHintCreated = false;
	private bool PlayerJumped = false;
	private bool PlayerFlipJumped = false;
	private bool FirstRockInScreen = false;
	private bool FirstArrowInScreen = false;
	private bool FirstCannonballInScreen = false;
	private bool FirstPowerupInScreen = false;
	/// <summary>
	/// True while a shown hint waits to be dismissed by a tap or the W key.
	/// </summary>
	private bool WaitingForTap = false;
	/// <summary>
	/// Lock-out set whenever a hint appears and cleared by DisableTouchTimer, so a hint stays up
	/// for at least that many seconds before input counts.
	/// </summary>
	private bool DisableTouch = false;
	private bool HintDone = false;
	
	
	/// <summary>
	/// World x of the screen's right edge, taken once in Start from viewport (1,0).
	/// </summary>
	private float RightEdgeScreen;
	
	private GameObject CreatedObject;
	private GameObject CreatedIndication;
	private GameObject FirstRock;
	private GroundController FirstGroundWithObjectScript;
	private ArrowController FirstArrowScript;
	private CannonballController FirstCannonballScript;
	private PowerupController FirstPowerupScript;
	private PowerupSlotsController PowerupSlotsScript;
	private PowerupButtonController PowerupButtonScript;
	private GameObject PauseButton;
	
	// Use this for initialization
	void Start () {
		
		PauseButton = GameObject.FindGameObjectWithTag("PauseButton");
		
		// Any stage below 7 means the tutorial was not finished, so it restarts from stage 0 with
		// the pause button hidden and untouchable; 7 or higher skips it.
		if(PlayerPrefs.GetInt("Game Stage") < 7)
		{
			PlayerPrefs.SetInt("Game Stage",0);
			PauseButton.renderer.enabled = false;
			PauseButton.collider2D.enabled = false;
		}
		else
		{
			PauseButton.renderer.enabled = true;
			PauseButton.collider2D.enabled = true;
		}
		
		// Clears a pause left in the preferences, since the hint stages pause through this key.
		PlayerPrefs.SetInt("Pause",0);
		
		RightEdgeScreen = Camera.main.ViewportToWorldPoint(new Vector2(1,0)).x;
		
		PowerupSlotsScript = GameObject.FindGameObjectWithTag("PowerupSlots").GetComponent<PowerupSlotsController>();
		PowerupButtonScript = PowerupSlotsScript.GetComponentInChildren<PowerupButtonController>();
		
	}
	
	// Update is called once per frame
	void Update ()
	{
	
		// The stage blocks are separate ifs, not else-ifs, so a block that writes the next stage
		// directly, as stage 0 does, lets the next block run in the same frame.
		if(PlayerPrefs.GetInt("Game Stage") == 0)
		{
			if(!JumpHintCreated)
			{
				CreatedObject = (GameObject)Instantiate(JumpHint);
				JumpHintCreated = true;
				// A jump made during the 4-second lock-out is kept in PlayerJumped and acted on
				// once the lock-out ends.
				DisableTouch = true;
				StartCoroutine(DisableTouchTimer(4));
			}
			
			if(PlayerJumped && !DisableTouch && !DoubleJumpHintCreated)
			{
				Destroy(CreatedObject);
				CreatedObject = (GameObject)Instantiate(DoubleJumpHint);
				DoubleJumpHintCreated = true;
				DisableTouch = true;
				StartCoroutine(DisableTouchTimer(4));
			}
			
			if(PlayerFlipJumped && !DisableTouch && !MovementHintCreated)
			{
				Destroy(CreatedObject);
				CreatedObject = (GameObject)Instantiate(MovementHint);
				CreatedIndication = (GameObject)Instantiate(MovementIndication);
				MovementHintCreated = true;
				// Stage 0 ends without a tap: the movement hint and its indication stay for ten
				// seconds, then HintDone moves to stage 1.
				StartCoroutine(HintTimer());
			}
			
			if(HintDone)
			{
				HintDone = false;
				PlayerPrefs.SetInt("Game Stage",1);
				Destroy(CreatedObject);
				Destroy(CreatedIndication);
			}
		}
		
		if(PlayerPrefs.GetInt("Game Stage") == 1)
		{
			// The rock is looked up by tag every frame until one exists; its parent ground decides
			// when it counts as on screen.
			if(!ObjectFound)
			{
				FirstRock = GameObject.FindGameObjectWithTag("Rock");
			}
			
			if(FirstRock != null)
			{
				ObjectFound = true;
				FirstGroundWithObjectScript = FirstRock.transform.parent.GetComponent<GroundController>();
				
				// Fires once, when the ground is more than one unit inside the right edge: with
				// the edge at x = 8, the ground must be left of x = 7.
				if(FirstGroundWithObjectScript.transform.position.x < RightEdgeScreen - 1 && !FirstRockInScreen)
				{
					FirstRockInScreen = true;
					PlayerPrefs.SetInt("Pause",1);
					// The indication sits 1.7 units left of and 1.1 above the ground's position.
					CreatedIndication = (GameObject)Instantiate(IndicationArrow,new Vector2(FirstGroundWithObjectScript.transform.position.x - 1.7f,FirstGroundWithObjectScript.transform.position.y + 1.1f), Quaternion.identity);
					CreatedObject = (GameObject)Instantiate(RockHint);
					WaitingForTap = true;
					DisableTouch = true;
					StartCoroutine(DisableTouchTimer(2));
				}
			}
			
			// Input counts only after the 2-second lock-out; any beginning touch, or the W key,
			// dismisses the hint, and stage 2 is written 5 seconds later.
			if(WaitingForTap && !DisableTouch)
			{
				for(int i = 0; i < Input.touchCount; i++)
				{
					if(Input.GetTouch(i).phase == TouchPhase.Began)
					{
						WaitingForTap = false;
						PlayerPrefs.SetInt("Pause",0);
						Destroy(CreatedIndication);
						Destroy(CreatedObject);
						StartCoroutine(ActivateStagewithDelay(5,2));
					}
				}
				
				if(Input.GetKeyDown(KeyCode.W))
				{
						WaitingForTap = false;
						PlayerPrefs.SetInt("Pause",0);
						Destroy(CreatedIndication);
						Destroy(CreatedObject);
						StartCoroutine(ActivateStagewithDelay(5,2));
				}
			}
		}
		
		if(PlayerPrefs.GetInt("Game Stage") == 2)
		{
			// Unlike the rock stage there is no on-screen check: the pause comes on the first
			// frame any object tagged Arrow exists.
			if(!ObjectFound && GameObject.FindGameObjectWithTag("Arrow") != null)
			{
				FirstArrowScript = GameObject.FindGameObjectWithTag("Arrow").GetComponent<ArrowController>();
			}
			
			if(FirstArrowScript != null)
			{
				ObjectFound = true;
				if(!FirstArrowInScreen)
				{
					FirstArrowInScreen = true;
					PlayerPrefs.SetInt("Pause",1);
					// The indication goes 3.5 units from the arrow on the side DirectionRight
					// names; on the right it is also turned 180 degrees and one unit lower.
					if(FirstArrowScript.DirectionRight)
					{	
						CreatedIndication = (GameObject)Instantiate(IndicationArrow,new Vector2(FirstArrowScript.transform.position.x + 3.5f,FirstArrowScript.transform.position.y - 1f), Quaternion.Euler(0,0,180));
					}
					else
					{
						CreatedIndication = (GameObject)Instantiate(IndicationArrow,new Vector2(FirstArrowScript.transform.position.x - 3.5f,FirstArrowScript.transform.position.y), Quaternion.Euler(0,0,0));
					}
					
					CreatedObject = (GameObject)Instantiate(ArrowHint);
					WaitingForTap = true;
					DisableTouch = true;
					StartCoroutine(DisableTouchTimer(2));
				}
			}
			
			// Same dismissal as the rock stage, but stage 3 is written 10 seconds later.
			if(WaitingForTap && !DisableTouch)
			{
				for(int i = 0; i < Input.touchCount; i++)
				{
					if(Input.GetTouch(i).phase == TouchPhase.Began)
					{
						WaitingForTap = false;
						PlayerPrefs.SetInt("Pause",0);
						Destroy(CreatedIndication);
						Destroy(CreatedObject);
						StartCoroutine(ActivateStagewithDelay(10,3));
					}
				}
				
				if(Input.GetKeyDown(KeyCode.W))
				{
						WaitingForTap = false;
						PlayerPrefs.SetInt("Pause",0);
						Destroy(CreatedIndication);
						Destroy(CreatedObject);
						StartCoroutine(ActivateStagewithDelay(10,3));
				}
			}
			
		}
		
		if(PlayerPrefs.GetInt("Game Stage") == 3)
		{
			// Same as the arrow stage with objects tagged Cannonball, a 4.5-unit offset, and stage
			// 4 ten seconds after the tap.
			if(!ObjectFound && GameObject.FindGameObjectWithTag("Cannonball") != null)
			{
				FirstCannonballScript = GameObject.FindGameObjectWithTag("Cannonball").GetComponent<CannonballController>();
			}
			
			if(FirstCannonballScript != null)
			{
				ObjectFound = true;
				if(!FirstCannonballInScreen)
				{
					FirstCannonballInScreen = true;
					PlayerPrefs.SetInt("Pause",1);
					if(FirstCannonballScript.DirectionRight)
					{	
						CreatedIndication = (GameObject)Instantiate(IndicationArrow,new Vector2(FirstCannonballScript.transform.position.x + 4.5f,FirstCannonballScript.transform.position.y - 1f), Quaternion.Euler(0,0,180));
					}
					else
					{
						CreatedIndication = (GameObject)Instantiate(IndicationArrow,new Vector2(FirstCannonballScript.transform.position.x - 4.5f,FirstCannonballScript.transform.position.y), Quaternion.Euler(0,0,0));
					}
					
					CreatedObject = (GameObject)Instantiate(CannonballHint);
					WaitingForTap = true;
					DisableTouch = true;
					StartCoroutine(DisableTouchTimer(2));
				}
			}
			
			if(WaitingForTap && !DisableTouch)
			{
				for(int i = 0; i < Input.touchCount; i++)
				{
					if(Input.GetTouch(i).phase == TouchPhase.Began)
					{
						WaitingForTap = false;
						PlayerPrefs.SetInt("Pause",0);
						Destroy(CreatedIndication);
						Destroy(CreatedObject);
						StartCoroutine(ActivateStagewithDelay(10,4));
					}
				}
				
				if(Input.GetKeyDown(KeyCode.W))
				{
						WaitingForTap = false;
						PlayerPrefs.SetInt("Pause",0);
						Destroy(CreatedIndication);
						Destroy(CreatedObject);
						StartCoroutine(ActivateStagewithDelay(10,4));
				}
			}
			
		}
		if(PlayerPrefs.GetInt("Game Stage") == 4)
		{
			if(!ObjectFound && GameObject.FindGameObjectWithTag("Powerup") != null)
			{
				FirstPowerupScript = GameObject.FindGameObjectWithTag("Powerup").GetComponent<PowerupController>();
			}
			
			if(FirstPowerupScript != null)
			{
				ObjectFound = true;
				
				// As with the rock, the powerup's parent ground decides when it is on screen and
				// where the indication goes.
				FirstGroundWithObjectScript = FirstPowerupScript.transform.parent.GetComponent<GroundController>();
				
				if(FirstGroundWithObjectScript.transform.position.x < RightEdgeScreen - 1 && !FirstPowerupInScreen)
				{
					FirstPowerupInScreen = true;
					PlayerPrefs.SetInt("Pause",1);
					CreatedIndication = (GameObject)Instantiate(IndicationArrow,new Vector2(FirstGroundWithObjectScript.transform.position.x - 1.7f,FirstGroundWithObjectScript.transform.position.y + 1.1f), Quaternion.identity);
					CreatedObject = (GameObject)Instantiate(PowerupHint);
					WaitingForTap = true;
					DisableTouch = true;
					StartCoroutine(DisableTouchTimer(2));
				}
			}
			
			if(WaitingForTap && !DisableTouch)
			{
				for(int i = 0; i < Input.touchCount; i++)
				{
					if(Input.GetTouch(i).phase == TouchPhase.Began)
					{
						WaitingForTap = false;
						PlayerPrefs.SetInt("Pause",0);
						Destroy(CreatedIndication);
						Destroy(CreatedObject);
						StartCoroutine(ActivateStagewithDelay(0,5));
					}
				}
				
				if(Input.GetKeyDown(KeyCode.W))
				{
						WaitingForTap = false;
						PlayerPrefs.SetInt("Pause",0);
						Destroy(CreatedIndication);
						Destroy(CreatedObject);
						StartCoroutine(ActivateStagewithDelay(0,5));
				}
			}
		}
		if(PlayerPrefs.GetInt("Game Stage") == 5)
		{
			
			// Waits until the powerup slots report a filled slot (Slot_FillingID not 0); while one
			// is, "Pause" is set to 1 every frame, and the hint is made only the first time.
			if(PowerupSlotsScript.Slot_FillingID != 0)
			{
				PlayerPrefs.SetInt("Pause",1);
				if(!PowerupButtonHintCreated)
				{
					PowerupButtonHintCreated = true;
					// Indication 2 units right of and 1.5 above the powerup button, turned 225
					// degrees.
					CreatedIndication = (GameObject)Instantiate(IndicationArrow,new Vector2(PowerupButtonScript.transform.position.x + 2f,PowerupButtonScript.transform.position.y + 1.5f), Quaternion.Euler(0,0,225));
					CreatedObject = (GameObject)Instantiate(PowerupButtonHint);
					WaitingForTap = true;
					DisableTouch = true;
					StartCoroutine(DisableTouchTimer(2));
				}
			}
				
			if(WaitingForTap && !DisableTouch)
			{
				for(int i = 0; i < Input.touchCount; i++)
				{
					if(Input.GetTouch(i).phase == TouchPhase.Began)
					{
						WaitingForTap = false;
						PlayerPrefs.SetInt("Pause",0);
						Destroy(CreatedIndication);
						Destroy(CreatedObject);
						StartCoroutine(ActivateStagewithDelay(0,6));
					}
				}
				
				if(Input.GetKeyDown(KeyCode.W))
				{
						WaitingForTap = false;
						PlayerPrefs.SetInt("Pause",0);
						Destroy(CreatedIndication);
						Destroy(CreatedObject);
						StartCoroutine(ActivateStagewithDelay(0,6));
				}
			}
		}
		if(PlayerPrefs.GetInt("Game Stage") == 6)
		{
			// Final hint: pauses and locks input for 3 seconds before a tap can close it.
			if(!TutorialDoneHintCreated)
			{
				PlayerPrefs.SetInt("Pause",1);
				CreatedObject = (GameObject)Instantiate(TutorialDoneHint);
				TutorialDoneHintCreated = true;
				WaitingForTap = true;
				DisableTouch = true;
				StartCoroutine(DisableTouchTimer(3));
			}
			
			if(WaitingForTap && !DisableTouch)
			{
				
				for(int i = 0; i < Input.touchCount; i++)
				{
					if(Input.GetTouch(i).phase == TouchPhase.Began)
					{
						WaitingForTap = false;
						PlayerPrefs.SetInt("Pause",0);
						Destroy(CreatedIndication);
						Destroy(CreatedObject);
						// Finishing the tutorial is what shows and enables the pause button; stage
						// 7 then stops all blocks, and the next Start sees 7 and keeps the button.
						PauseButton.renderer.enabled = true;
						PauseButton.collider2D.enabled = true;
						StartCoroutine(ActivateStagewithDelay(0,7));
					}
				}
				
				if(Input.GetKeyDown(KeyCode.W))
				{
						WaitingForTap = false;
						PlayerPrefs.SetInt("Pause",0);
						Destroy(CreatedIndication);
						Destroy(CreatedObject);
						PauseButton.renderer.enabled = true;
						PauseButton.collider2D.enabled = true;
						StartCoroutine(ActivateStagewithDelay(0,7));
				}
			}
		}
	}
	
	
	/// <summary>
	/// Waits DelayTime seconds, then clears ObjectFound so the next stage searches for its own
	/// object, and stores Stage; meanwhile the current block stays idle because its one-time flags
	/// are already set.
	/// </summary>
	IEnumerator ActivateStagewithDelay(float DelayTime,int Stage)
	{
		yield return new WaitForSeconds(DelayTime);
		ObjectFound = false;
		PlayerPrefs.SetInt("Game Stage",Stage);
	}
	
	/// <summary>
	/// Ten-second timer that ends stage 0 through HintDone.
	/// </summary>
	IEnumerator HintTimer()
	{	
		yield return new WaitForSeconds(10);
		HintDone = true;
	}
	
	/// <summary>
	/// Ends the input lock-out after Secs seconds; each new hint starts its own.
	/// </summary>
	IEnumerator DisableTouchTimer(float Secs)
	{	
		yield return new WaitForSeconds(Secs);
		DisableTouch = false;
	}
	
	
	/// <summary>
	/// Records the player's jumps: 1 marks a plain jump, 2 a flip jump, any other value is ignored.
	/// The flags are never cleared, so a jump counts whenever stage 0 reaches that step.
	/// </summary>
	public void PlayerJumpActivated(int JumpType)
	{
		switch (JumpType) {
		case 1:
			PlayerJumped = true;
			break;
		case 2:
			PlayerFlipJumped = true;
			break;
		}
		
	}
}
