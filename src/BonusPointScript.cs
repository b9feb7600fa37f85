using UnityEngine;

/// <summary>
/// Falls until it touches the ground, then floats and blinks until the player picks it up.
/// </summary>
public class BonusPointScript : MonoBehaviour 
{
	public int BonusPoints;
	public float FloatSpeed;
	public float MaxHeight;
	public float BlinkSpeed;
	public bool MegaMode;

	private Vector3 Currentposition;
	private float MinYPos;
	private float MaxYPos;
	private bool FloatDown;
	private bool Landed;
	private Color color;
	private bool Brighter = false;
	public GameObject BonusPointPopupObject;
	private GameObject BonusPointPopup;

	private bool PauseOS;
	private Vector2 Force;

	private ScoreController ScoreScript;
	private SoundController soundcontroller;
	
	private void Start()
	{
		//Get the current position
		Currentposition = transform.position;

		//Gets correct color
		color = transform.renderer.material.color;

		//Gets correct scorecontroller
		ScoreScript = GameObject.FindGameObjectWithTag("GameController").GetComponentInChildren<ScoreController>();

		//Gets correct soundcontroller
		soundcontroller = GameObject.FindGameObjectWithTag("SoundController").GetComponent<SoundController>();
	}

	private void FixedUpdate()
	{
		//Gets current position
		Currentposition = transform.position;

		//Once it has landed start floating, unless paused
		if(Landed && PlayerPrefs.GetInt("Pause") == 0)
		{
			//Check to see if it has to float down
			if(!FloatDown)
			{
				// Moves 0.05 * FloatSpeed per physics step.
				Currentposition.y += 0.05f * FloatSpeed;
			}
			
			else
			{
				Currentposition.y -= 0.05f * FloatSpeed;
			}

			//Update the positon
			transform.position = Currentposition;

			//Switches the positon indicator
			if(Currentposition.y <= MinYPos)
			{
				// Bobs between 0.15 and MaxHeight above the landing point. It starts below the
				// minimum, so it rises first.
				FloatDown = false;
			}

			if(Currentposition.y >= MaxYPos)
			{
				FloatDown = true;
			}
		}

		//Blink
		if(!Brighter)
		{
			// Alpha swings between 0.5 and 1. With BlinkSpeed 10 each half cycle takes 50 steps.
			color.a -= 0.001f * BlinkSpeed;
		}

		else
		{
			color.a += 0.001f * BlinkSpeed;
		}

		//Transfrom to color
		transform.renderer.material.color = color;

		//Restart blink cicle if necessary
		if(color.a <= 0.5f)
		{
			Brighter = true;
		}

		if(color.a >= 1)
		{
			Brighter = false;
		}

		//Pausing
		if(PlayerPrefs.GetInt("Pause") == 1 && PauseOS == false)
		{
			//Stores/stops physics
			Force = GetComponent<Rigidbody2D>().velocity;
			// PauseOS makes sure the velocity is stored only once per pause, before the body goes
			// kinematic.
			GetComponent<Rigidbody2D>().isKinematic = true;
			PauseOS = true;
		}

		//Unpausing
		if(PlayerPrefs.GetInt("Pause") == 0 && PauseOS == true)
		{
			//Load physics
			GetComponent<Rigidbody2D>().velocity = Force;
			// A landed item stays kinematic.
			GetComponent<Rigidbody2D>().isKinematic = Landed;
			PauseOS = false;
		}
	}

	private void OnTriggerEnter2D(Collider2D collider)
	{
		
		//Hit the ground
		if(collider.gameObject.tag == "Ground")
		{
			//Play sound
			soundcontroller.PlaySound("ArrowHitGround");

			//Stop the movement
			rigidbody2D.isKinematic = true;

			//Set the correct parent for child-parent hierachy
			transform.parent = collider.transform;

			//Set variables
			Landed = true;
			MinYPos = transform.position.y + 0.15f;
			MaxYPos = transform.position.y + MaxHeight;

			//Mega Dodecahedron shake
			if(MegaMode == true)
			{
				CameraController CameraScript = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraController>();
				CameraScript.Shake(0.75f);
			}
		}

		//Player pickup
		if(collider.gameObject.tag == "Player")
		{
			//Play sound
			soundcontroller.PlaySound("BonusPickup");

			//Add points to total
			ScoreScript.GetBonusPoints(BonusPoints);

			//Create number above object
			BonusPointPopup = (GameObject)Instantiate(BonusPointPopupObject, transform.position, Quaternion.identity);
			// The popup prefab must carry a GUIText component.
			BonusPointPopup.guiText.text = BonusPoints.ToString();

			//Destroy object
			Destroy(gameObject);
		}
	}
}
