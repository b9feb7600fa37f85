/*
 * Floats the pickup up and down between its start height and MaxHeight above it while the game is
 * unpaused, and pulses its alpha between 0.75 and 1 even while paused. On contact with a
 * Player-tagged collider it plays a sound, fills a powerup slot when a slots controller was found,
 * and destroys itself.
 */
using UnityEngine;

public class PowerupController : MonoBehaviour
{
	public float FloatSpeed;
	public float MaxHeight;
	public float BlinkSpeed;
	
	
	private Vector3 Currentposition;
	private float MinYPos;
	private float MaxYPos;
	private bool FloatDown;
	private Color color;
	private bool Brighter;
	
	// Sound
	private SoundController soundcontroller;
	
	// Powerups
	private PowerupSlotsController PowerupSlotsScript;
	
	
	
	void Start ()
	{
		Currentposition = transform.position;
		MinYPos = transform.position.y;
		// Example: start y 2 and MaxHeight 1 give a bobbing range of 2 to 3.
		MaxYPos = transform.position.y + MaxHeight;
		color = transform.renderer.material.color;
		
		// Assign controller
		soundcontroller = GameObject.FindGameObjectWithTag("SoundController").GetComponent<SoundController>();
		
		// The slots controller is not looked up in the menu scene, so a pickup there fills no slot.
		if(Application.loadedLevelName != "S01 Menu")
		{
			PowerupSlotsScript = GameObject.FindGameObjectWithTag("PowerupSlots").GetComponent<PowerupSlotsController>();
		}
	} // end of Start
	
	
	void FixedUpdate () 
	{
		// Floating
		Currentposition = transform.position;
		if (PlayerPrefs.GetInt("Pause") == 0)
		{
			if (FloatDown == false)
			{
				Currentposition.y = Currentposition.y + (0.05f * FloatSpeed);
			}
			else
			{
				Currentposition.y = Currentposition.y - (0.05f * FloatSpeed);
			}
			transform.position = Currentposition;
			// Direction flips only after a step lands past a bound, so the pickup can overshoot by
			// up to one step of 0.05 × FloatSpeed.
			if (Currentposition.y <= MinYPos)
			{
				FloatDown = false; 
			}
			if (Currentposition.y >= MaxYPos)
			{
				FloatDown = true; 
			}
		}
		// Blinking
		if (Brighter == false)
		{
			// With BlinkSpeed 10, alpha falls 0.01 per step, taking 25 steps from 1 to 0.75.
			color.a = color.a - (0.001f * BlinkSpeed);
		}
		else
		{
			color.a = color.a + (0.001f * BlinkSpeed);
		}
		transform.renderer.material.color = color;
		if (color.a <= 0.75f)
		{
			Brighter = true;
		}
		if (color.a >= 1.0f)
		{
			Brighter = false;
		}
	} // end of FixedUpdate
	
	
	void OnTriggerEnter2D (Collider2D collider)
	{
		if (collider.gameObject.tag == "Player")
		{
			soundcontroller.PlaySound("PowerupGrab");
			if (PowerupSlotsScript != null) PowerupSlotsScript.ActivatePowerupSlot();
			Destroy(gameObject);
		}
	}
} // end of class
