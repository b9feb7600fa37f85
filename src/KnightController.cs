/*
 * Drives the player knight: tilt or A/D moves it, Jump() queues a jump that Update checks and
 * FixedUpdate applies as an upward force, and one flip jump is allowed per airtime. Flags carry
 * the jump state between frames and collision callbacks. The "Pause" PlayerPrefs integer, also set
 * by the enlarging and flame-sprint coroutines, stops input and freezes the body. Die() makes the
 * next physics step swap the knight for two thrown pieces and raise the game-over screen.
 */
using UnityEngine;
using System.Collections;

public class KnightController : MonoBehaviour {
	//init
	public float JumpPower;
	public float MovementSpeedLeft;
	public float MovementSpeedRight;
	private bool JumpCommand;
	/// <summary>
	/// True from the frame the jump force is applied until the collider leaves the ground, blocking
	/// a second ground jump in that gap.
	/// </summary>
	private bool JumpingBusy;
	/// <summary>
	/// Airborne flag: set when ground contact ends after a jump, cleared on landing; walking off an
	/// edge leaves it false.
	/// </summary>
	public bool JumpDisable;
	private bool JumpActivated;
	//flip jump init: knight can flip jump when jumping for a second time, if he didnt touch the ground
	private bool FlipJumpActivated;
	/// <summary>
	/// Starts true; cleared only while airborne above y 0.1 and before this airtime's flip jump is
	/// used.
	/// </summary>
	private bool DisableFlipJump;
	private bool FlipJumped;
	private bool FellOnGround;
	//movement controls
	private Vector3 Movement;
	private Animator animator;
	//For dying:
	public GameObject FallingPrincessObject;
	private bool DeathRotationDone;
	public  GameObject DeadKnightObject;
	//Scripts for different purposes
	private EnvironmentController EnvironmentScript;
	private TutorialController TutorialScript;
	private GameoverScreenController GameoverScreenScript;
	private float InitialMovementSpeedRight;
	private GameObject MainCamera; //used for zoom-in-out when jumping/ falling
	//movement controls (walking) for pausing:
	private PowerupSlotsController PowerupSlotsScript;
	private Vector3 PausedWalkingVelocity;
	/// <summary>
	/// Both one-shot flags start false, so the first unpaused physics step runs the unpause branch
	/// and applies a zero PausedWalkingVelocity.
	/// </summary>
	private bool PauseOneShot;
	private bool UnpauseOneShot;

	//Jump animation
	private bool AnimWaitDone;
	//Dying stuff
	private bool Dead;
	private bool DieToRight;
	private GameObject FallingPrincess;
	private bool FallingPrincessSpawnDone;

	//Enlarging:
	public bool Enlarged; //used for destryoing other objects, if Enlarged is on
	private float InitialScale;
	private float NewScale;
	public GameObject SmokeCurtainObject;
	//falling apart effects:
	private GameObject DeadKnight;
	private GameObject SmokeCurtain;
	//Sprinting:
	public GameObject SprintEffectObject;
	public GameObject ForceFieldObject;
	private GameObject SprintEffect;
	private bool WalkingLeftOS;
	//flame sprint
	public GameObject SpeedFlameObject;
	private bool FlameSprintActivated;

	private float LastPosX;
	private float WalkingVelocity;

	private SoundController soundcontroller;
	void Start () {
		animator = GetComponent<Animator>();
		EnvironmentScript = GameObject.FindGameObjectWithTag ("EnvironmentController").GetComponent<EnvironmentController>();
		TutorialScript = EnvironmentScript.GetComponent<TutorialController>();
		GameoverScreenScript = GameObject.FindGameObjectWithTag("GameController").GetComponentInChildren<GameoverScreenController>();
		MainCamera = GameObject.FindGameObjectWithTag("MainCamera");
		PowerupSlotsScript = GameObject.FindGameObjectWithTag("PowerupSlots").GetComponent<PowerupSlotsController>();
		InitialMovementSpeedRight = MovementSpeedRight;
		DisableFlipJump = true;
		InitialScale = transform.localScale.x;
		soundcontroller = GameObject.FindGameObjectWithTag("SoundController").GetComponent<SoundController>();
	}
	
	// Update is called once per frame
	void Update () {
		//dying
		if (!Dead) {
			//jumping
			if (JumpCommand) {
				JumpCommand = false;
				// A ground jump needs JumpDisable and JumpingBusy false and no pause; otherwise
				// the press becomes a flip jump if DisableFlipJump allows it.
				if (!JumpDisable && !JumpingBusy && PlayerPrefs.GetInt("Pause") == 0) {
					JumpActivated = true;
					AnimWaitDone = false;
					// AnimWaitDone turns true no earlier than the next frame; FixedUpdate applies
					// the force only when it and JumpActivated are both set.
					StartCoroutine(AnimationWait(0.0f));
				}
				else if (DisableFlipJump == false) {
					FlipJumpActivated = true;
				}
			}
			//Border: Borders should be at the 5% and 95% View borders. If knight is at/off the left border, he gets moved to the border:
			if (transform.position.x < Camera.main.ViewportToWorldPoint(new Vector3(0.05f,0,0)).x) {
				transform.position = new Vector2(Camera.main.ViewportToWorldPoint(new Vector3(0.05f,0,0)).x, transform.position.y);
			}
			//if he is on the left half of the screen, move speed right is decreased, and left is increased. at 25% bottom left its at normal speed.
			//ground- and pathspeed is decreased or increased depending on how close to width/2 the knight is
			if (transform.position.x > Camera.main.ViewportToWorldPoint(new Vector3(0.25f,0,0)).x) {
				// With f = (viewport x − 0.25)/0.35, right speed is base·(1−f) and left speed is
				// base·(1+f). At viewport 0.6, f = 1 gives right 0 and left twice base, and beyond
				// that the right speed turns negative. Left of 0.25, neither speed is recomputed.
				MovementSpeedRight = InitialMovementSpeedRight - ((Camera.main.WorldToViewportPoint(transform.position).x - 0.25f) / (0.35f)) * InitialMovementSpeedRight;
				MovementSpeedLeft = InitialMovementSpeedRight + ((Camera.main.WorldToViewportPoint(transform.position).x - 0.25f) / (0.35f)) * InitialMovementSpeedRight;
				// Both arguments scale with the lost right speed, base·f, and are 0 at the 25%
				// line.
				EnvironmentScript.SpeedChange(6.0f * (InitialMovementSpeedRight-MovementSpeedRight), 0.5f * (InitialMovementSpeedRight-MovementSpeedRight));
			}
		}
		//animator: only trigger jump when jumping upwards, set to false not in update, since gets called all the time then.
		if (GetComponent<Rigidbody2D>().velocity.y >= 0.0f && JumpDisable || JumpActivated) {
			animator.SetBool("JumpActive", true);
			animator.SetBool("GoingUp", true);
		}
		if (GetComponent<Rigidbody2D>().velocity.y < 0.0f && JumpDisable) {
			animator.SetBool("GoingUp", false);
		}
		
	}
	//Wait trigger for jump animation
	IEnumerator AnimationWait(float WaitTime){
		yield return new WaitForSeconds(WaitTime);
		AnimWaitDone = true;
	}

	void FixedUpdate () {
		//user movement controls when not dead:
		if (!Dead && PlayerPrefs.GetInt("Pause") == 0) {
			Movement = Vector3.zero;
			Movement.x = Input.acceleration.x; //floating point value from -1 to 1
			if (Movement.x < 0.0f) {
				transform.Translate(Movement.x * 0.15f * MovementSpeedLeft,0,0); //0.15f just so X=1 is equivalent to speed when holding d key
			}
			else {
				transform.Translate(Movement.x * 0.15f * MovementSpeedRight,0,0);
			}
			//keyboard
			if (Input.GetKey(KeyCode.D)) {
				// Movement.x still holds the tilt, so with D held the step is (tilt +
				// 0.05)·MovementSpeedRight; A then subtracts 0.05 from that same value.
				Movement.x += 0.05f;
				transform.Translate(Movement.x * (MovementSpeedRight),0,0);
			}
			if (Input.GetKey(KeyCode.A)) {
				Movement.x += -0.05f;
				transform.Translate(Movement.x * (MovementSpeedLeft),0,0);
			}
		}
		//Jump:
		if (JumpActivated && AnimWaitDone) {
			soundcontroller.PlaySound("KnightJump");
			GetComponent<Rigidbody2D>().AddForce(Vector2.up*JumpPower*500);
			JumpActivated = false;
			JumpingBusy = true;
			//Trigger for flip jump explanation:
			if (PlayerPrefs.GetInt("Game Stage") == 0) {
				TutorialScript.PlayerJumpActivated(1);
			}
		}
		//this means knight is jumping: trigger flip jump controls:
		if (JumpDisable) {
			//zoom cam in and out when knight up/down
				if (GetComponent<Rigidbody2D>().velocity.y > 0f) {
				// While rising, the size grows by 0.005 per step up to 4.3; while not rising, it
				// shrinks back to 4.2. The camera moves by the same amount, so a full swing takes
				// about 20 steps.
				if (Camera.main.orthographicSize < 4.3f) {
					Camera.main.orthographicSize += 0.005f;
					MainCamera.transform.Translate(new Vector3(0, 0.005f, 0));
				}
			}
			else {
				if (Camera.main.orthographicSize > 4.2f) {
					Camera.main.orthographicSize -= 0.005f;
					MainCamera.transform.Translate(new Vector3(0, -0.005f, 0));
				}
			}
			//move PowerupSlots to match camera position:
			PowerupSlotsScript.Calibrate();
			
			// The flip jump is armed only above y 0.1 and disarmed again at or below it.
			if (transform.position.y > 0.1f) {
				if (FlipJumped == false) {
					DisableFlipJump = false;
				}
			}
			else {
				DisableFlipJump = true;
			}
			if (FlipJumpActivated) {
				DisableFlipJump = true;
				if (FlipJumped == false) {
					//jump knight and set rotation back
					GetComponent<Rigidbody2D>().velocity = new Vector3(0,0,0);
					// Velocity was zeroed first, so the flip jump gets the same upward push from
					// rest as a ground jump, whatever the fall speed.
					GetComponent<Rigidbody2D>().AddForce(Vector2.up*JumpPower*500);
					FlipJumped = true;
					//trigger for flib jump explanation:
					if (PlayerPrefs.GetInt("Game Stage") == 0) {
						TutorialScript.PlayerJumpActivated(2);
					}
				}
				FlipJumpActivated = false;
			}
		}
		//Dying: Knight gets destroyed and two other objects get instantiated, which use the correct gravity.
		//Both those get their forces and rotation forces.
		if (Dead) {
			if (FallingPrincessSpawnDone == false) {
				// FallingPrincessSpawnDone makes this run once; both pieces copy the knight's
				// scale, so an enlarged knight leaves enlarged pieces.
				FallingPrincess = Instantiate(FallingPrincessObject, new Vector3(transform.position.x, transform.position.y, transform.position.z - 0.1f), Quaternion.identity) as GameObject;
				FallingPrincess.transform.localScale = transform.localScale;
				DeadKnight = Instantiate(DeadKnightObject, transform.position, Quaternion.identity) as GameObject;
				DeadKnight.transform.localScale = transform.localScale;
				// DieToRight false pushes both pieces toward +x with torque −50 on the knight
				// piece; true flips the directions and the torque sign.
				if (DieToRight == false) {
					FallingPrincess.GetComponent<Rigidbody2D>().AddForce(new Vector2(1,1)*200);
					DeadKnight.GetComponent<Rigidbody2D>().AddForce(new Vector2(1,0)*200);
					DeadKnight.GetComponent<Rigidbody2D>().AddTorque(-50);
				}
				else {
					FallingPrincess.GetComponent<Rigidbody2D>().AddForce(new Vector2(-1,1)*200);
					DeadKnight.GetComponent<Rigidbody2D>().AddForce(new Vector2(-1,0)*200);
					DeadKnight.GetComponent<Rigidbody2D>().AddTorque(50);
				}

				// Unity destroys the object at the end of the frame, so the following lines still
				// run.
				DestroyObject(gameObject);
				EnvironmentScript.StopGround = true;
				GameoverScreenScript.ActivateGameoverScreen = true;
				FallingPrincessSpawnDone = true;
			}

		}
			
		else {
		//to move knight with screen: set velocity, kinematic true/false
		//important: set animator speed to knights speed.
		//Pause state:
			if (PlayerPrefs.GetInt("Pause") == 1) {
				if (PauseOneShot == false) {
					animator.enabled = false;
					PausedWalkingVelocity = transform.rigidbody2D.velocity;
					transform.rigidbody2D.isKinematic = true;
					PauseOneShot = true;
					UnpauseOneShot = false;
				}
			}
			if (PlayerPrefs.GetInt("Pause") == 0) {
				if (UnpauseOneShot == false) {
					animator.enabled = true;
					transform.rigidbody2D.velocity = PausedWalkingVelocity;
					transform.rigidbody2D.isKinematic = false;
					UnpauseOneShot = true;
					PauseOneShot = false;
				}
			}
		//set animator speed to walking:
			int RightId = Animator.StringToHash("Base Layer.KnightwPr Walk Right");
			int LeftId = Animator.StringToHash("Base Layer.KnightwPr Walk Left");
	
			WalkingVelocity = transform.position.x - LastPosX;
			LastPosX = transform.position.x;
			if (animator.GetCurrentAnimatorStateInfo(0).nameHash == RightId ||
			    animator.GetCurrentAnimatorStateInfo(0).nameHash == LeftId) {
				// A negative result plays the walk backwards at its magnitude: dx 0.02 and
				// GroundSpeed −5 give 20·(0.02 − 0.05) = −0.6, so WalkBack is set and speed
				// becomes 0.6.
				animator.speed = 20 * (WalkingVelocity + 0.01f * EnvironmentScript.GroundSpeed);
				if (animator.speed < 0) {
					animator.SetBool("WalkBack", true);
					animator.speed = animator.speed * (-1);
				}
				else {
					animator.SetBool("WalkBack", false);
				}
			}
			else {
				animator.speed = 1;
			}
		}

	}
	void OnCollisionEnter2D(Collision2D collision) {
		// Landing counts only after a jump made the knight airborne; it re-enables ground jumps
		// and the flip jump.
		if (collision.gameObject.tag == "Ground" && JumpDisable == true) {
			soundcontroller.PlaySound("KnightLanding");
			JumpDisable = false;
			FlipJumped = false;
			animator.SetBool("JumpActive", false);
		}
		if (collision.gameObject.tag == "Cannonball") {
			// Full-size balls kill a normal-size knight; the side passed is false when the ball is
			// right of the knight and true otherwise.
			if (collision.transform.GetComponent<CannonballController>().Shrunk == false &&
			    Enlarged == false) {
				soundcontroller.PlaySound("CannonballHit");
				if (collision.transform.position.x > transform.position.x) {
					GetComponentInChildren<DamageController>().CharacterDied(false);
				}
				else {
					GetComponentInChildren<DamageController>().CharacterDied(true);
				}
				if(FlameSprintActivated){
					Destroy(collision.gameObject);
				}
			}
			else {
				soundcontroller.PlaySound("SmallCannonballHit");
				// Shrunk balls, or any ball hitting an enlarged knight, are deflected along the
				// knight-to-ball vector.
				float xdif = collision.transform.position.x - transform.position.x;
				float ydif = collision.transform.position.y - transform.position.y;	
				collision.transform.GetComponent<CannonballController>().Deflect(new Vector2(xdif, ydif));
			}
		}
	}
	void OnCollisionExit2D(Collision2D collision) {
		// Only an exit right after the jump force enters the airborne state; other ground exits
		// change nothing.
		if (collision.gameObject.tag == "Ground" && JumpingBusy == true) {
			JumpDisable = true;
			JumpingBusy = false;
		}
	}
		void OnTriggerEnter2D (Collider2D collider) {
		//being hit, if not enlarged:
		if (collider.gameObject.tag == "Rock") {
			// Rocks kill only a normal-size knight whose Immortal flag is off; the flame sprint
			// turns Immortal on, so rocks break instead.
			if (Enlarged == false && GetComponentInChildren<DamageController>().Immortal == false) {
				soundcontroller.PlaySound("ArrowHitDeath");
				if (collider.transform.position.x > transform.position.x) {
					GetComponentInChildren<DamageController>().CharacterDied(false);
				}
				else {
					GetComponentInChildren<DamageController>().CharacterDied(true);
				}
			}
			else {
				//smash normally
				collider.GetComponent<RockScript>().Break();
			}
		}
	}

	public void Jump() {	
		JumpCommand = true;
	}

	public void Die(bool ToRight) {
		Dead = true;
		DieToRight = ToRight;
	}

	public void Enlarging(bool EnlargeOn) {
		StartCoroutine(EnlargingAnimation(EnlargeOn));
	}
	private IEnumerator EnlargingAnimation(bool Enlarge) {
		bool AnimDone = false;
		// The whole transformation runs paused, which freezes the body in FixedUpdate and refuses
		// jumps.
		PlayerPrefs.SetInt("Pause", 1);
		SmokeCurtain = Instantiate(SmokeCurtainObject, new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z), Quaternion.identity) as GameObject;

		float SpriteHeightBefore = GetComponent<SpriteRenderer>().sprite.bounds.size.y * transform.localScale.x;
		float YPosBefore = transform.position.y;
		while (AnimDone == false) {
			if (Enlarge) {
				if (SmokeCurtain.GetComponent<SingleAnimationScript>().AnimationDone == false) {
					// Waits 1.5 s, doubles the scale, then keeps the feet still: the feet sit at
					// the old centre minus half the old height, and the new centre goes 0.48 of
					// the new height above them. E.g. bounds 1, scale 1, y 0: feet at −0.5, new
					// height 2, new y 0.46.
					yield return new WaitForSeconds(1.5f);
					transform.localScale = new Vector3(InitialScale * 2.0f, InitialScale * 2.0f, transform.localScale.z);
					float SpriteHeightAfter = GetComponent<SpriteRenderer>().sprite.bounds.size.y * transform.localScale.x;
					float FeetYPos = YPosBefore - 0.5f * SpriteHeightBefore;
					float YPosAfter = FeetYPos + 0.48f * SpriteHeightAfter;
					transform.position = new Vector3(transform.position.x, YPosAfter, transform.position.z);
				}
				else {
					// Enlarged is set only once the smoke animation is done; until then, each pass
					// repeats the resize with the same result.
					AnimDone = true;
					Enlarged = true;
				}
			}
			else {
				if (SmokeCurtain.GetComponent<SingleAnimationScript>().AnimationDone == false) {
					// Shrinking mirrors this with a 2 s wait, the initial scale and 0.52 of the
					// new height.
					yield return new WaitForSeconds(2.0f);
					transform.localScale = new Vector3(InitialScale, InitialScale, transform.localScale.z);
					float SpriteHeightAfter = GetComponent<SpriteRenderer>().sprite.bounds.size.y * transform.localScale.x;
					float FeetYPos = YPosBefore - 0.5f * SpriteHeightBefore;
					float YPosAfter = FeetYPos + 0.52f * SpriteHeightAfter;
					transform.position = new Vector3(transform.position.x, YPosAfter, transform.position.z);
				}
				else {
					AnimDone = true;
					Enlarged = false;
				}
			}

			yield return null;
		}

		PlayerPrefs.SetInt("Pause", 0);

	}

	public void Sprinting(int SprintStep) {
		// Steps 0, 2 and 4 use an existing SprintEffect, so step 1 or 3 must come first. Step 1
		// reuses an effect that already exists, step 3 always spawns a force field into
		// SprintEffect, and any other value destroys it.
		switch (SprintStep) {
			case 0 :
				SprintEffect.GetComponent<RotationController>().Enabled = false;
				break;
			case 1 :
				if (SprintEffect == null) {
					SprintEffect = Instantiate(SprintEffectObject, transform.position - new Vector3(0,0.6f,0), Quaternion.identity) as GameObject;
				}
				SprintEffect.GetComponent<RotationController>().Enabled = true;
				SprintEffect.transform.parent = transform;
				break;
			case 2 :
				SprintEffect.GetComponent<RotationController>().RotationSpeed = 25;
				SprintEffect.GetComponent<SpinningFourFlareController>().SpeedUp();
				SprintEffect.GetComponent<RotationController>().Enabled = true;
				break;
			case 3 :
				SprintEffect = Instantiate(ForceFieldObject, transform.position, Quaternion.identity) as GameObject;
				SprintEffect.transform.parent = transform;
				break;
			case 4 :
				// Compounds on each call: 25 becomes 125, then 625.
				SprintEffect.GetComponent<RotationController>().RotationSpeed = SprintEffect.GetComponent<RotationController>().RotationSpeed * 5;
				break;
			default:
				Destroy(SprintEffect);
				break;
		}
	}
	public void FlameSprint(bool Activated) {
		// FlameSprint(false) clears this, letting the coroutine leave its hold loop and fade back.
		FlameSprintActivated = Activated;
		// FlameSprint(false) only ends the running animation.
		if (Activated) StartCoroutine(FlameSprintAnimation());

	}
	private IEnumerator FlameSprintAnimation() {
		const float StepSize = 0.01f;
		float TransistionProgress = 0;
		Color color = GetComponent<SpriteRenderer>().color;
		float Ypos = transform.position.y;
		float Xpos = transform.position.x;
		PlayerPrefs.SetInt("Pause", 1);
		// While paused, fades blue and green from 1 to 0 in 0.01 steps, about 100 frames, leaving
		// the red channel as it was.
		while (TransistionProgress < 1) {
			TransistionProgress += StepSize;
			color.b = Mathf.Lerp(1,0,TransistionProgress);
			color.g = color.b;
			GetComponent<SpriteRenderer>().color = color;
			yield return null;
		}
		GameObject InstantiatedFlame = Instantiate(SpeedFlameObject,transform.position + new Vector3(-2,0, 0), Quaternion.identity) as GameObject;
		InstantiatedFlame.transform.rotation = Quaternion.Euler(new Vector3(0,0,90));
		InstantiatedFlame.transform.parent = transform;
		PlayerPrefs.SetInt("Pause", 0);
		GetComponentInChildren<DamageController>().Immortal = true;
		EnvironmentScript.SprintMode(true,11.0f);

		while (FlameSprintActivated) {
			// Pins the knight to where the sprint began, overwriting any movement each frame.
			transform.position = new Vector3(Xpos, Ypos, transform.position.z);
			yield return null;
		}

		PlayerPrefs.SetInt("Pause", 1);
		Destroy(InstantiatedFlame);
		TransistionProgress = 0;
		while (TransistionProgress < 1) {
			TransistionProgress += StepSize;
			color.b = Mathf.Lerp(0,1,TransistionProgress);
			color.g = color.b;
			GetComponent<SpriteRenderer>().color = color;
			yield return null;
		}
		// Zeroed so the unpause branch in FixedUpdate restores no velocity, rather than the one
		// saved when this fade paused.
		PausedWalkingVelocity = new Vector3(0,0,0);
		PlayerPrefs.SetInt("Pause", 0);
		GetComponentInChildren<DamageController>().Immortal = false;
		EnvironmentScript.SprintMode(false,11.0f);

	}

	void OnBecameInvisible() {
		GetComponentInChildren<DamageController>().CharacterDied(true);
	}
}
