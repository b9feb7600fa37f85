using UnityEngine;

/// <summary>
/// Presses are only recorded here and handled in the next Update.
/// </summary>
public class PowerupButtonController : MonoBehaviour 
{
	public bool ButtonDisabled;
	
	private PowerupSlotsController PowerupSlotsScript;
	private bool ButtonPressedCommand;
	
	void Start()
	{
		// Get slots controller
		PowerupSlotsScript = transform.parent.GetComponent<PowerupSlotsController>();
	} // end of Start
	
	
	void Update()
	{
		// Deactivate powerup button if no powerup is available
		if (PowerupSlotsScript.Slot_FillingID == 0)
		{
			gameObject.renderer.enabled = false;
			gameObject.collider2D.enabled = false;
		}
		else
		{
			gameObject.renderer.enabled = true;
			gameObject.collider2D.enabled = true;
		}
		// Activate powerup
		if (ButtonPressedCommand == true)
		{
			// Cleared before activating so one press fires a single power-up.
			ButtonPressedCommand = false;
			PowerupSlotsScript.ActivatePowerup();
		}
	} // end of Update
	
	// ---------------------------------------------------- P O W E R U P S ----------------------------------------------------
	
	public void ButtonPressed()
	{
		ButtonPressedCommand = true;
	} // end of ButtonPressed

} // end of class
