using UnityEngine;

/// <summary>
/// Pause toggles a PlayerPrefs flag shared with the spawners and power-ups.
/// </summary>
public class PauseButtonController : MonoBehaviour
{
	// Pause sprites
	public Sprite PlayIcon;
	public Sprite PauseIcon;
	
	// Button Controller
	private SpriteRenderer spriteRenderer;
	public bool ButtonDisabled;
	private Vector3 Position;
	private Vector3 TouchPositionV3;
	private Vector2 TouchPositionV2;
	
	// Powerups
	private FadeController Fader;
	private PowerupButtonController powerupButtonScript;
	private Renderer pauseIndication;
	private bool Handpause;
	
	
	void Start ()
	{
		// Find sprite renderer of pause button
		spriteRenderer = GetComponent<SpriteRenderer>();
		// Get Fader script
		Fader = GameObject.FindGameObjectWithTag("Fader").GetComponent<FadeController>();
		// Get Powerup Button Controller
		powerupButtonScript = GameObject.FindGameObjectWithTag("PowerupSlots").GetComponentInChildren<PowerupButtonController>();
		// Find Pause Label object
		for (int i = 0; i < transform.parent.childCount; i++)
		{
			if (transform.parent.GetChild(i).name == "PauseIndication")
			{
				pauseIndication = transform.parent.GetChild(i).GetComponent<Renderer>();
			}
		}
		// The pause label is centred once at start; z -4 keeps it in front of the button drawn at
		// z -1.
		Position = Camera.main.ViewportToWorldPoint( new Vector2(0.5f, 0.5f));
		Position.z = -4;
		pauseIndication.transform.position = Position;
		pauseIndication.enabled = false;
	} // end of Start

		
	void Update ()
	{
		// Get Position of Pause Button
		Vector3 ButtonPosition = Camera.main.ViewportToWorldPoint( new Vector2(0.94f, 0.1f));
		ButtonPosition.z = -1;
		transform.position = ButtonPosition;
		// Image Size
		float Size = Camera.main.orthographicSize / 4.2f * 2.5f; 
		transform.localScale = new Vector3(Size, Size, 0);
	} // end of Update
	
	
	public void ButtonPressed()
	{
		// Unpause Game with hand button
		if (PlayerPrefs.GetInt("Pause") == 1 && Handpause == true)
		{
			Fader.FadePartially(0.0f, 5.0f);
			// Unpause Game
			PlayerPrefs.SetInt("Pause", 0);
			// Pause button to play button
			Handpause = false;
			// Hide pause indication
			pauseIndication.enabled = false;
			// Activate power ups
			powerupButtonScript.ButtonDisabled = false;
			// Change sprite back to pause
			spriteRenderer.sprite = PauseIcon;
		}
		// Pause Game
		else if (PlayerPrefs.GetInt("Pause") == 0 && Handpause == false)
		{
			Fader.FadePartially(0.2f, 5.0f);
			// Pause game
			PlayerPrefs.SetInt("Pause", 1);
			// Play button to pause button
			Handpause = true;
			// Show pause indication
			pauseIndication.enabled = true;
			// Deactivate powerups
			powerupButtonScript.ButtonDisabled = true;
			// Change sprite to play
			spriteRenderer.sprite = PlayIcon;
		}
	} // end of ButtonPressed
} // end of class
