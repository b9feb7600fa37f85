/*
 * Manages one HUD powerup slot: it fills the slot with a random powerup, slides the icon from the
 * player into the slot, and runs the chosen powerup's timed effect when activated.
 * ActivatePowerupSlot only raises a flag. The next Update rolls the powerup, places the icon at
 * the player and starts PowerupAnimation. ActivatePowerup empties the slot and starts one of five
 * timer coroutines; each switches an effect on in other controllers, shows an indicator that
 * flashes faster for its last 40 ticks, then switches the effect off. All timers share
 * PowerupBusy, so only one effect runs at a time, and every timer stops counting while the
 * PlayerPrefs Pause value is 1.
 */
using UnityEngine;
using System.Collections;

public class PowerupSlotsController : MonoBehaviour {

	public Sprite[] PowerupTextures;
	public GameObject[] SingleAnimations;
	public GameObject[] MixedAnimations;
	public Sprite[] PowerupIndications;
	/// <summary>
	/// Powerup held in the slot, numbered like PowerupID; 0 means empty, and then ActivatePowerup
	/// does nothing.
	/// </summary>
	public int Slot_FillingID;
	/// <summary>
	/// Scales the slide step: each frame adds 0.005 times this value to the interpolation factor.
	/// </summary>
	public float PowerupPickupAnimationSpeed;
	public GameObject PowerupActivationText;

	private int PowerupID; //0 = NoPowerup, 1 = Immortality, 2 = ShrinkingEnemies, 3 = Sprint, 4 = BonusRain, 5 = ScoreMultiplier
	private bool AddPowerup;
	private SpriteRenderer Slot;
	private SpriteRenderer SlotFilling;
	private GameObject PowerupIndication;
	private GameObject Player;
	private GameObject CreatedText;
	/// <summary>
	/// Set at the start of each powerup timer and cleared at its end; while it is set,
	/// ActivatePowerup refuses and plays the fail sound.
	/// </summary>
	private bool PowerupBusy;

	private bool AddPowerupToSlot;
	/// <summary>
	/// Interpolation factor for the slide from player to slot; it is reset to 0 only when a slide
	/// ends.
	/// </summary>
	private float AnimationPercentLeft;
	private PowerupButtonController PowerupButtonScript;
	private ObstacleController ObstacleScript;
	private ScoreController ScoreScript;
	/// <summary>
	/// Flash speed read from the indicator at Start; each timer restores it after its final phase
	/// quadruples it.
	/// </summary>
	private float InitialIndicationFlashingSpeed;
	private GameObject BackgroundObject;
	private FadeController Fader;
	private SoundController soundcontroller;

	private GameObject PowerupAnimationObject;
	private WhiteFlareController ImmortalityAnimationObjectScript;
	private DamageController DamageScript;

	void Start () {
		//Initialize
		for (int a = 0; a < transform.childCount; a++) {
			if (transform.GetChild (a).name == "SlotBackground") {
				Slot = transform.GetChild (a).GetComponent<SpriteRenderer>();
			}
			if (transform.GetChild (a).name == "PowerupSlot") {
				SlotFilling = transform.GetChild (a).GetComponent<SpriteRenderer>();
			}
			if (transform.GetChild (a).name == "PowerupIndication") {
				PowerupIndication = transform.GetChild (a).gameObject;
				InitialIndicationFlashingSpeed = PowerupIndication.GetComponent<FlashingScript>().FlashSpeed;
			}
		}
		PowerupButtonScript = gameObject.GetComponentInChildren<PowerupButtonController>();
		// Must come after the child search, because it positions the objects that search assigns.
		Calibrate();

		Player = GameObject.FindGameObjectWithTag("Player");
		DamageScript = Player.GetComponentInChildren<DamageController>();
		ObstacleScript = GameObject.FindGameObjectWithTag("EnvironmentController").GetComponentInChildren<ObstacleController>();
		BackgroundObject = GameObject.FindGameObjectWithTag("Background");
		ScoreScript = GameObject.FindGameObjectWithTag("GameController").GetComponentInChildren<ScoreController>();
		Fader = GameObject.FindGameObjectWithTag("Fader").GetComponent<FadeController>();
		soundcontroller = GameObject.FindGameObjectWithTag("SoundController").GetComponent<SoundController>();
	}

	void Update () {
		if (AddPowerup) {
			// Integer Random.Range excludes its upper bound, so this yields 1 to 4; Score
			// Multiplier (5) appears only by replacing Sprint at difficulty level 4 or higher.
			PowerupID = Random.Range(1, 5);
			if (ObstacleScript.DifficultyLevel >= 4 && PowerupID == 3)
			{
				PowerupID = 5;
			}
			Slot_FillingID = PowerupID;
			// The icon starts at the player's x and y but keeps its own z depth.
			SlotFilling.transform.position = new Vector3(Player.transform.position.x, Player.transform.position.y, SlotFilling.transform.position.z);
			SlotFilling.sprite = PowerupTextures[PowerupID];
			// AddPowerupToSlot keeps the coroutine's loop alive; clearing AddPowerup makes the
			// roll happen once per request.
			AddPowerupToSlot = true;
			StartCoroutine (PowerupAnimation ());
			AddPowerup = false;
		}
	}
	
	private IEnumerator PowerupAnimation () {
		// The start is captured once, so the growing factor drives the slide; the target is reread
		// from the slot each frame.
		Vector3 InitialLeftFillingPos = SlotFilling.transform.position;
		while (AddPowerupToSlot) {
			if (AddPowerupToSlot) {
				SlotFilling.transform.position = Vector3.Lerp(InitialLeftFillingPos, 
				                                              new Vector3 (Slot.transform.position.x, Slot.transform.position.y, SlotFilling.transform.position.z), 
				                                              AnimationPercentLeft);
				// Example: with PowerupPickupAnimationSpeed 2 the factor grows by 0.01 per frame,
				// so the slide takes about 100 frames; Vector3.Lerp clamps the factor at 1.
				AnimationPercentLeft += 0.005f * PowerupPickupAnimationSpeed;
			}
			// The end test compares x only; if the icon starts to the right of the slot, the slide
			// ends after its first step.
			if (SlotFilling.transform.position.x >= Slot.transform.position.x) {
				AnimationPercentLeft = 0;
				AddPowerupToSlot = false;
			}
			yield return null;
		}
	}

	public void ActivatePowerupSlot () {
		// Only sets a flag; the roll and the animation happen in the next Update.
		AddPowerup = true;
	}

	public void ActivatePowerup () {
		// While an effect runs, the held powerup is kept and only the fail sound plays; an empty
		// slot is ignored silently.
		if (!PowerupBusy) {
			if (Slot_FillingID != 0) {
				switch (Slot_FillingID) {
				case 1:
					CreatePowerupActivationText ("Immortality");
					// StartCoroutine runs each timer up to its first yield at once, and every
					// timer sets PowerupBusy before that yield, so the flag is already set when
					// this method returns.
					StartCoroutine (P01_ImmortalityTimer());
					break;
				case 2:
					CreatePowerupActivationText ("Shrink obstacles");
					StartCoroutine (P02_ShrinkingTimer());
					break;
				case 3:
					CreatePowerupActivationText ("Sprint");
					StartCoroutine (P03_SprintTimer());
					break;
				case 4:
					CreatePowerupActivationText ("Bonus Rain");
					StartCoroutine (P04_BonusTimer());
					break;
				case 5:
					CreatePowerupActivationText ("Score Multiplier");
					StartCoroutine (P05_MultiplierTimer());
					break;
				default:
					break;
				}
				// Emptied after the timer starts; the slot shows the texture at index 0, the one
				// matching ID 0.
				Slot_FillingID = 0;
				SlotFilling.sprite = PowerupTextures[0];
			}
		} else {
			soundcontroller.PlaySound("PowerupFail");
		}
	}

	private void CreatePowerupActivationText (string PowerupName) {
		// CreatedText holds only the latest text; each timer destroys whatever it refers to five
		// seconds later, and DestroyPowerupText can remove it sooner.
		CreatedText = (GameObject)Instantiate (PowerupActivationText);
		CreatedText.guiText.text = PowerupName;
		StartCoroutine (PowerupActivationTextTimer ());
	}
	private IEnumerator PowerupActivationTextTimer () {
		yield return new WaitForSeconds (5);
		Destroy (CreatedText);
	}

	public void DestroyPowerupText () {
		if (CreatedText != null) {
			Destroy (CreatedText);
		}
	}

	public void Calibrate () {
		// Positions are in viewport space (0 to 1 across the screen). Scales grow with the
		// camera's orthographic size relative to 4.2, so at size 8.4 the slot scale is 8 instead
		// of 4.
		Vector3 BackgroundPos = Camera.main.ViewportToWorldPoint (new Vector3(0.935f, 0.9f));
		BackgroundPos.z = -0.5f;
		Slot.transform.position = BackgroundPos;
		float scale = (Camera.main.orthographicSize) / 4.2f * 4f;
		Slot.transform.localScale = new Vector3 (scale, scale, 0);

		// The filling takes the slot's x and y just set above, at z -1 instead of -0.5.
		BackgroundPos = Slot.transform.position;
		BackgroundPos.z = -1;
		SlotFilling.transform.position = BackgroundPos;
		scale = (Camera.main.orthographicSize) / 4.2f * 2.8f;
		SlotFilling.transform.localScale = new Vector3 (scale, scale, 0);
		
		BackgroundPos = Camera.main.ViewportToWorldPoint(new Vector2 (0.06f, 0.1f));
		BackgroundPos.z = -1;
		PowerupButtonScript.transform.position = BackgroundPos;
		scale = (Camera.main.orthographicSize) / 4.2f * 3f;
		PowerupButtonScript.transform.localScale = new Vector3 (scale, scale, 0);
		
		// The indicator sits at the slot's height, further left at viewport x 0.825.
		BackgroundPos = Camera.main.ViewportToWorldPoint(new Vector3 (0.825f, 0.9f));
		BackgroundPos.z = -0.5f;
		PowerupIndication.transform.position = BackgroundPos;
		scale = (Camera.main.orthographicSize) / 4.2f * 3f;
		PowerupIndication.transform.localScale = new Vector3 (scale, scale, 0);
	}

	private IEnumerator P01_ImmortalityTimer () {
		PowerupBusy = true;
		// The damage controller is fetched again here before immortality is switched on.
		DamageScript = Player.GetComponentInChildren<DamageController>();
		DamageScript.Immortal = true;
		// The flare is parented to the player so it follows them; it is destroyed when the effect
		// ends.
		PowerupAnimationObject = (GameObject)Instantiate(SingleAnimations[1], new Vector3(Player.transform.position.x, Player.transform.position.y, -1), Quaternion.identity);
		PowerupAnimationObject.transform.parent = Player.transform;
		ImmortalityAnimationObjectScript = PowerupAnimationObject.GetComponent<WhiteFlareController>();
		PowerupIndication.GetComponent<SpriteRenderer>().sprite = PowerupIndications[1];
		// 60 ticks of 0.1 s, then 40 with fast flashing: about 10 s in all, not counting time
		// paused.
		for (int i = 0; i < 60; i++) {
			ImmortalityAnimationObjectScript.FlashSpeed = 1f;
			yield return new WaitForSeconds (0.1f);
			// While paused, the loop waits frame by frame with the flare stopped; the next tick
			// sets its speed back to 1.
			while(PlayerPrefs.GetInt ("Pause") == 1) {
				ImmortalityAnimationObjectScript.FlashSpeed = 0f;
				yield return false;
			}
		}
		PowerupIndication.GetComponent<FlashingScript>().FlashSpeed = InitialIndicationFlashingSpeed * 4;
		for (int i = 0; i < 40; i++) {
			ImmortalityAnimationObjectScript.FlashSpeed = 1f;
			yield return new WaitForSeconds (0.1f);
			while(PlayerPrefs.GetInt ("Pause") == 1) {
				ImmortalityAnimationObjectScript.FlashSpeed = 0f;
				yield return false;
			}
		}
		PowerupIndication.GetComponent<SpriteRenderer>().sprite = null;
		PowerupIndication.GetComponent<FlashingScript>().FlashSpeed = InitialIndicationFlashingSpeed;
		DamageScript.Immortal = false;
		Destroy(PowerupAnimationObject);
		PowerupBusy = false;
	}

	private IEnumerator P02_ShrinkingTimer () {
		PowerupBusy = true;
		ObstacleScript.ShrinkObstacles(true);
		PowerupIndication.GetComponent<SpriteRenderer>().sprite = PowerupIndications[2];
		// 160 plus 40 ticks: about 20 s.
		for (int i = 0; i < 160; i++) {
			yield return new WaitForSeconds (0.1f);
			while(PlayerPrefs.GetInt ("Pause") == 1) {
				yield return false;
			}
		}
		PowerupIndication.GetComponent<FlashingScript>().FlashSpeed = InitialIndicationFlashingSpeed * 4;
		for (int i = 0; i < 40; i++) {
			yield return new WaitForSeconds (0.1f);
			while(PlayerPrefs.GetInt ("Pause") == 1) {
				yield return false;
			}
		}
		PowerupIndication.GetComponent<SpriteRenderer>().sprite = null;
		PowerupIndication.GetComponent<FlashingScript>().FlashSpeed = InitialIndicationFlashingSpeed;
		ObstacleScript.ShrinkObstacles(false);
		// If any Arrow or Cannonball tagged objects still exist, the busy flag stays set for 3
		// more seconds before another powerup can start.
		if (GameObject.FindGameObjectsWithTag("Arrow").Length != 0 || GameObject.FindGameObjectsWithTag("Cannonball").Length != 0) {
			yield return new WaitForSeconds(3);
		}
		PowerupBusy = false;
	}

	private IEnumerator P03_SprintTimer () {
		PowerupBusy = true;
		// Sprinting is re-sent every tick: 1 during the 2 s lead-in, 2 in the main phase, 0 while
		// paused and 100 when the effect ends.
		Player.GetComponent<KnightController> ().Sprinting (1);
		Fader.FadePartially (0.15f, 1);
		for (int i = 0; i < 20; i++) {
			Player.GetComponent<KnightController>().Sprinting(1);
			yield return new WaitForSeconds (0.1f);
			while(PlayerPrefs.GetInt ("Pause") == 1) {
				Player.GetComponent<KnightController>().Sprinting(0);
				yield return false;
			}
		}
		Fader.FadePartially (0, 5);
		Player.GetComponent<KnightController> ().Sprinting (2);
		// This effect uses indicator index 4; bonus and multiplier use 5 and 6.
		PowerupIndication.GetComponent<SpriteRenderer>().sprite = PowerupIndications[4];
		for (int i = 0; i < 60; i++) {
			// During the first five ticks the environment's sprint mode is raised in steps of 0.8
			// × i: 0, 0.8, 1.6, 2.4, 3.2.
			if (i < 5) {
				ObstacleScript.transform.parent.GetComponent<EnvironmentController>().SprintMode(true, 0.8f * i);
			}
			Player.GetComponent<KnightController>().Sprinting(2);
			yield return new WaitForSeconds (0.1f);
			while(PlayerPrefs.GetInt ("Pause") == 1) {
				Player.GetComponent<KnightController>().Sprinting(0);
				yield return false;
			}
		}
		PowerupIndication.GetComponent<FlashingScript>().FlashSpeed = InitialIndicationFlashingSpeed * 4;
		// Together with the loop above, the main phase runs 60 plus 40 ticks: about 10 s after the
		// 2 s lead-in.
		for (int i = 0; i < 40; i++) {
			Player.GetComponent<KnightController>().Sprinting(2);
			yield return new WaitForSeconds (0.1f);
			while(PlayerPrefs.GetInt ("Pause") == 1) {
				Player.GetComponent<KnightController>().Sprinting(0);
				yield return false;
			}
		}
		PowerupIndication.GetComponent<SpriteRenderer>().sprite = null;
		PowerupIndication.GetComponent<FlashingScript>().FlashSpeed = InitialIndicationFlashingSpeed;
		ObstacleScript.transform.parent.GetComponent<EnvironmentController>().SprintMode(false, 4f);
		Player.GetComponent<KnightController> ().Sprinting(100);
		PowerupBusy = false;
	}

	private IEnumerator P04_BonusTimer () {
		PowerupBusy = true;
		soundcontroller.PlaySound("BonusRound");
		BackgroundObject.GetComponentInChildren<SunController>().HappySun(true);
		BackgroundObject.GetComponent<BackgroundController>().ColorFlash(true);
		ObstacleScript.SpawnBonusPoints(true, false);
		PowerupIndication.GetComponent<SpriteRenderer>().sprite = PowerupIndications[5];
		// 110 plus 40 ticks: about 15 s.
		for (int i = 0; i < 110; i++) {
			yield return new WaitForSeconds (0.1f);
			while(PlayerPrefs.GetInt ("Pause") == 1) {
				yield return false;
			}
		}
		PowerupIndication.GetComponent<FlashingScript>().FlashSpeed = InitialIndicationFlashingSpeed * 4;
		for (int i = 0; i < 40; i++) {
			yield return new WaitForSeconds (0.1f);
			while(PlayerPrefs.GetInt ("Pause") == 1) {
				yield return false;
			}
		}
		PowerupIndication.GetComponent<SpriteRenderer>().sprite = null;
		PowerupIndication.GetComponent<FlashingScript>().FlashSpeed = InitialIndicationFlashingSpeed;
		ObstacleScript.SpawnBonusPoints(false, false);
		BackgroundObject.GetComponent<BackgroundController>().ColorFlash(false);
		BackgroundObject.GetComponentInChildren<SunController>().HappySun(false);
		PowerupBusy = false;
	}

	private IEnumerator P05_MultiplierTimer () {
		PowerupBusy = true;
		soundcontroller.PlaySound("Multiplier");
		// Makes ScoreController add 2 per tick instead of 1 and turn on its colour cycling.
		ScoreScript.ActivateMultiplier(true);
		PowerupIndication.GetComponent<SpriteRenderer>().sprite = PowerupIndications[6];
		for (int i = 0; i < 110; i++) {
			yield return new WaitForSeconds (0.1f);
			while(PlayerPrefs.GetInt ("Pause") == 1) {
				yield return false;
			}
		}
		PowerupIndication.GetComponent<FlashingScript>().FlashSpeed = InitialIndicationFlashingSpeed * 4;
		for (int i = 0; i < 40; i++) {
			yield return new WaitForSeconds (0.1f);
			while(PlayerPrefs.GetInt ("Pause") == 1) {
				yield return false;
			}
		}
		ScoreScript.ActivateMultiplier(false);
		PowerupIndication.GetComponent<SpriteRenderer>().sprite = null;
		PowerupIndication.GetComponent<FlashingScript>().FlashSpeed = InitialIndicationFlashingSpeed;
		PowerupBusy = false;
	}
}
