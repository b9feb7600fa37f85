using UnityEngine;

/// <summary>
/// Fires once after WaitingTime, arcs under rising gravity and destroys its parent object. It needs
/// a parent that has a PointerController among its children.
/// </summary>
public class ArrowController : MonoBehaviour
{
	public float WaitingTime;
	public float MinShootingSpeed;
	public float MaxShootingSpeed; 
	public bool DirectionRight;
	public bool Shrunk;

	private float Speed;
	private bool Shoot;
	private bool ArrowShot;
	private bool Deflected;
	private bool Landed;
	private Vector3 LastPosition;
	private Vector3 CurrentPosition;
	private Vector3 DeltaPosition;
	private float Rotation;
	private float ShootingSpeed;
	private PointerController ChildScript;
	private bool HasBeenInScreen;
	private bool StartedMoving;
	private Vector3 PausedVelocity;
	private float InitialScale;
	private float NewScaleX;
	private float NewScaleY;

	private SoundController soundcontroller;

	private void Start()
	{
		//Get current positon
		LastPosition = transform.position;

		//Gets random shooting speed
		ShootingSpeed = Random.Range(MinShootingSpeed, MaxShootingSpeed);

		//Initiates the switch from inactive to attacking
		StartCoroutine("WaitingTimer");

		//Gets the childscript
		ChildScript = transform.parent.GetComponentInChildren<PointerController>();

		//Tells the child the direction of the shooting and let's it point in the right dicrection
		ChildScript.ShootDirectionRight = DirectionRight;

		//If not shrunk at start get the size
		if(!Shrunk)
		{
			InitialScale = transform.localScale.x;
		}

		//Checks shooting direction
		if(DirectionRight)
		{
			// The sign of Speed sets the firing direction. Its size is the random launch speed.
			Speed = 1.0f * ShootingSpeed;
		}

		else
		{
			Speed = -1.0f * ShootingSpeed;
		}

		//Gets correct soundcontroller
		soundcontroller = GameObject.FindGameObjectWithTag("SoundController").GetComponent<SoundController>();

		//Checks whether the arrow was in the camera view, else destroys itself
		StartCoroutine(ScreenChecker());
	}

	/// <summary>
	/// If the arrow never becomes visible within one second of being fired, the whole parent is
	/// destroyed.
	/// </summary>
	private System.Collections.IEnumerator ScreenChecker()
	{
		//Wait untill arrow has been shot
		while(!ArrowShot)
		{
			yield return null;
		}

		//Wait one second
		yield return new WaitForSeconds(1);

		//Destroy itself
		if(!HasBeenInScreen)
		{
			Destroy(transform.parent.gameObject);
		}
	}

	private System.Collections.IEnumerator WaitingTimer()
	{
		//Wait the specified time
		yield return new WaitForSeconds(WaitingTime);

		//Finish waiting and send a shoot command
		Shoot = true;
	}

	private void FixedUpdate()
	{
		//If game is not paused
		if(PlayerPrefs.GetInt("Pause") == 0)
		{
			//If the game just unpaused
			if(!StartedMoving)
			{
				//Move the arrow, unless it is stuck in the ground
				rigidbody2D.isKinematic = Landed;
				// On the first unpaused step PausedVelocity is still zero, so this branch also
				// runs once at the start of the game.
				transform.rigidbody2D.velocity = PausedVelocity;

				//Register that it has moved
				StartedMoving = true;
			}

			//If allow to shoot
			if(Shoot)
			{
				//Move the arrow
				rigidbody2D.velocity = new Vector2(Speed, 0);
				rigidbody2D.isKinematic = false;
				Shoot = false;
				// Setting ArrowShot starts the gravity ramp below, which adds 0.15 / ShootingSpeed
				// per step. At speed 5 that is +0.03 each step, so slower arrows drop more
				// steeply.
				ArrowShot = true;
			}

			//Gravity
			if(ArrowShot)
			{
				//Add gravity
				rigidbody2D.gravityScale += 0.15f / ShootingSpeed; 

				//Set the correct angles for flying arrows
				CurrentPosition = transform.position;
				// The position change since the last physics step gives the flight direction.
				DeltaPosition = CurrentPosition - LastPosition;
				LastPosition = CurrentPosition;

				// Only re-aims while moving forward, or up for right-facing arrows and down for
				// left-facing ones. A motionless arrow keeps its last angle.
				if((DirectionRight && ((DeltaPosition.x > 0) || (DeltaPosition.y > 0))) || (!DirectionRight && ((DeltaPosition.x < 0) || (DeltaPosition.y < 0))))
				{
					// Atan only covers -90 to 90 degrees, so DirectionRight picks the offset. A
					// right arrow in level flight gets -90.
					Rotation = 180 / Mathf.PI * Mathf.Atan(DeltaPosition.y / DeltaPosition.x);
					if(DirectionRight)
					{
						Rotation -= 90;
					}
					else
					{
						Rotation += 90;
					}

					transform.eulerAngles = new Vector3(0, 0, Rotation);
				}
			}

			//Checks for deflect state
			if(Deflected)
			{
				//Rotate
				transform.eulerAngles += new Vector3(0, 0, 30);
			}
		}

		//If the game has been paused
		else
		{
			//If it had previously moved
			if(StartedMoving == true)
			{
				//Set everything to not move
				PausedVelocity = transform.rigidbody2D.velocity;
				// The velocity is stored before it is zeroed, so unpausing restores the arrow's
				// flight.
				transform.rigidbody2D.velocity = new Vector3(0, 0, 0);
				rigidbody2D.isKinematic = true;

				//Register that it has stopped moving
				StartedMoving = false;
			}
		}
	}

	/// <summary>
	/// On hitting the ground the arrow freezes without a collider, and its parent is placed under
	/// the ground so it moves with it.
	/// </summary>
	private void OnCollisionEnter2D(Collision2D collision)
	{
		//If ground hit
		if(collision.gameObject.tag == "Ground")
		{
			//Play Sound
			soundcontroller.PlaySound("ArrowHitGround");

			//Set correct state
			ArrowShot = false;

			//Freeze
			rigidbody2D.isKinematic = true;
			Landed = true;

			//Kill collider
			collider2D.enabled = false;

			//Set the correct parent for child-parent hierachy
			transform.parent.parent = collision.transform;
		}

		//If cannonball, player or dead knight hit
		if(collision.gameObject.tag == "Cannonball" || collision.gameObject.tag == "Player" || collision.gameObject.name == "DeadKnight(Clone)")
		{
			//Checks to see whether the arrow was actually shot instead of standing in the quiver
			if(ArrowShot)
			{
				//Deflect the arrow
				float EndPointX = transform.position.x - collision.transform.position.x;
				// Points from the hit object's centre to the arrow. Deflect scales this by 500, so
				// a larger offset gives a harder push.
				float EndPointY = transform.position.y - collision.transform.position.y;
				Deflect(new Vector2(EndPointX, EndPointY));

				//Play sound
				soundcontroller.PlaySound("ArrowHit");
			}
		}
	}

	private void OnTriggerEnter2D(Collider2D collider)
	{
		//If rock hit
		if(collider.gameObject.tag == "Rock")
		{
			//Play sound
			soundcontroller.PlaySound("ArrowHit");

			//Deflect the arrow
			float EndPointX = transform.position.x - collider.transform.position.x;
			float EndPointY = transform.position.y - collider.transform.position.y;
			Deflect(new Vector2(EndPointX, EndPointY));
		}
	}
	
	private void OnBecameVisible()
	{
		//Play sound
		soundcontroller.PlaySound("ArrowSpawn");

		//If pointer exists destroy
		if(ChildScript != null)
		{
			// The pointer stays for 0.5 seconds after the arrow appears, then is destroyed.
			ChildScript.FollowInScreen(true);
			StartCoroutine("PointerDestroyTimer");
		}

		//Register that the action took place inside the screen
		HasBeenInScreen = true;
	}

	private System.Collections.IEnumerator PointerDestroyTimer()
	{
		//Wait 0.5 seconds
		yield return new WaitForSeconds(0.5f);

		//Destroy pointer
		ChildScript.DestroyPointer();
	}
	
	private void OnBecameInvisible()
	{
		//If it has been inside the view than destroy itself because it left the view below the ground
		if(HasBeenInScreen)
		{
			// Destroys the parent so the pointer goes with the arrow.
			Destroy(transform.parent.gameObject);
		}
	}

	public void ChangeSpeed(float SpeedChange)
	{
		//Only if shot and not paused
		if(ArrowShot && PlayerPrefs.GetInt("Pause") == 0)
		{
			// Subtracts from the launch speed rather than the current velocity, so repeated calls
			// don't add up. Vertical speed is kept.
			rigidbody2D.velocity = new Vector2(Speed - SpeedChange, rigidbody2D.velocity.y);
		}
	}

	/// <summary>
	/// 0 unshrinks with animation, 1 shrinks with animation, 2 shrinks instantly. Other values do
	/// nothing.
	/// </summary>
	public void Shrinked(int ShrinkOn)
	{
		//Unshrink
		if(ShrinkOn == 0)
		{
			StartCoroutine(ShrinkingAnimation(false));
		}

		//Shrink
		else if(ShrinkOn == 1)
		{
			StartCoroutine(ShrinkingAnimation(true));
		}

		//Shrink without animation
		else if(ShrinkOn == 2)
		{
			InitialScale = transform.localScale.x;
			Shrunk = true;
			// X shrinks by 0.75 and Y by 0.75 twice. A scale of 1 becomes (0.75, 0.5625).
			transform.localScale = new Vector3(transform.localScale.x * 0.75f, (transform.localScale.y * 0.75f) * 0.75f, transform.localScale.z);
		}
	}

	private System.Collections.IEnumerator ShrinkingAnimation(bool Shrink)
	{
		//Set variables
		bool AnimDone = false;
		float AnimPercent = 0;
		// Shrinking targets the current scale shrunk, growing starts from the current scale. Both
		// animations lerp against InitialScale on both axes.
		NewScaleX = Shrink ? transform.localScale.x * 0.75f : transform.localScale.x;
		NewScaleY = Shrink ? (transform.localScale.y * 0.75f) * 0.75f : transform.localScale.y;

		//Animate until done
		while(!AnimDone)
		{
			//To Shrink
			if(Shrink)
			{
				Shrunk = true;
				if(AnimPercent < 1)
				{
					// Takes about 100 frames. Lerp clamps its factor, so rounding past 1 is
					// harmless.
					AnimPercent += 0.01f;
					transform.localScale = Vector2.Lerp(new Vector2(InitialScale, InitialScale), new Vector2(NewScaleX, NewScaleY), AnimPercent);
				}
			
				else
				{
					AnimDone = true;
				}
			}

			//To Unshrink
			else
			{
				if(AnimPercent < 1)
				{
					AnimPercent += 0.01f;
					transform.localScale = Vector2.Lerp(new Vector2(NewScaleX, NewScaleY), new Vector2(InitialScale, InitialScale), AnimPercent);
				}

				else
				{ 
					Shrunk = false;
					AnimDone = true;
				}
			}

			yield return null;
		}
	}

	public void Deflect(Vector2 DeflectAngle)
	{
		//Set correct variables
		ArrowShot = false;
		// Clearing ArrowShot stops the gravity ramp and re-aiming. Velocity is zeroed so the force
		// alone sets the new direction.
		rigidbody2D.gravityScale *= 2;
		Deflected = true;
		collider2D.enabled = false;
		rigidbody2D.velocity = new Vector3(0, 0, 0);
		rigidbody2D.AddForce(DeflectAngle * 500);
	}
}
