/*
 * Drives a cannonball that waits WaitingTime seconds and is then given a horizontal velocity in
 * the direction set by DirectionRight. It shares a parent with a PointerController: it tells the
 * pointer the direction, and once the ball becomes visible it lets the pointer follow and then
 * removes it. The whole parent is destroyed if the ball has not appeared on screen one second
 * after it could shoot, or when it leaves the screen after having appeared. FixedUpdate saves and
 * restores the velocity around the "Pause" preference, and other scripts call ChangeSpeed,
 * Shrinked and Deflect.
 */
using UnityEngine;
using System.Collections;

public class CannonballController : MonoBehaviour 
{
	public float ShootingSpeed;
	public bool DirectionRight;
	public float WaitingTime;
	public bool Shrunk;


	float Speed;
	PointerController ChildScript;
	bool Shoot;
	bool HasBeenInScreen;
	bool StartedMoving;

	Vector3 PausedVelocity;

	float InitialScale, NewScaleX, NewScaleY;

	void Start () 
	{
		StartCoroutine ("WaitingTimer");
		ChildScript = transform.parent.GetComponentInChildren<PointerController> ();
		ChildScript.ShootDirectionRight = DirectionRight;
		if(!Shrunk)
			InitialScale = transform.localScale.x;

		if (DirectionRight)
			Speed = 1.0f * ShootingSpeed;
		else 
			Speed = -1.0f * ShootingSpeed;

		StartCoroutine(ScreenChecker());
	}

	IEnumerator ScreenChecker()
	{
		while(!Shoot)
			yield return null;

		// A ball that is still unseen at this point is removed together with its parent, and the
		// pointer goes with it.
		yield return new WaitForSeconds (1);

		if(!HasBeenInScreen)
		{
			Destroy (transform.parent.gameObject);
		}
	}
		
	IEnumerator WaitingTimer()
	{
		yield return new WaitForSeconds (WaitingTime);
		Shoot = true; 
	}

	void FixedUpdate () 
	{
		if(PlayerPrefs.GetInt("Pause") == 0)
		{
			// The first unpaused step applies PausedVelocity, which is zero at spawn. After a
			// pause, this step restores the velocity saved when the pause began.
			if(!StartedMoving)
			{
				transform.rigidbody2D.velocity = PausedVelocity;
				StartedMoving = true;
			}

			if (Shoot)
			{
				// The launch happens only on an unpaused step, so a timer that fires during a
				// pause has the ball wait until play resumes. Shoot is then cleared so the
				// velocity is set just once.
				rigidbody2D.velocity = new Vector2 (Speed, 0);

				Shoot = false;
			}
		}
		else
		{
			if(StartedMoving)
			{
				
				PausedVelocity = transform.rigidbody2D.velocity;
				transform.rigidbody2D.velocity = new Vector3(0,0,0);
				StartedMoving = false;
			}
		}
	}

	void OnBecameVisible()
	{
		if(ChildScript != null)
		{
			ChildScript.FollowInScreen (true);
			// The pointer is removed 0.3 seconds after the ball first becomes visible.
			StartCoroutine("PointerDestroyTimer");
		}

		HasBeenInScreen = true;
	}
	
	IEnumerator PointerDestroyTimer()
	{
		yield return new WaitForSeconds (0.3f);
		ChildScript.DestroyPointer ();
	}

	void OnBecameInvisible()
	{
		if(HasBeenInScreen)
			Destroy (transform.parent.gameObject);

	}

	public void ChangeSpeed(float SpeedChange)
	{
		if (HasBeenInScreen && PlayerPrefs.GetInt("Pause") == 0)
			rigidbody2D.velocity = new Vector2 (Speed - SpeedChange, rigidbody2D.velocity.y);
	}

	public void Shrinked(int ShrinkOn)
	{
		// 0 animates a return to full size, 1 animates a shrink, and 2 shrinks at once to 0.75,
		// first recording the current x scale as InitialScale.
		switch(ShrinkOn)
		{
		case 0:
			StartCoroutine(ShrinkingAnimation(false));
			break;
		case 1:
			StartCoroutine(ShrinkingAnimation(true));
			break;
		case 2:
			InitialScale = transform.localScale.x;
			Shrunk = true;
			transform.localScale = new Vector3(transform.localScale.x * 0.75f, transform.localScale.y * 0.75f, transform.localScale.z);
			break;
		default:
			break;
		}
	}

	IEnumerator ShrinkingAnimation(bool Shrink)
	{
		bool AnimDone = false;
		float AnimPercent = 0;
		// A shrink targets 0.75 of the current scale, growing starts from the current scale. The
		// change takes 100 frames at 0.01 each. Shrunk turns true at the start of a shrink but
		// false only when growing finishes.
		NewScaleX = Shrink ? transform.localScale.x * 0.75f : transform.localScale.x;
		NewScaleY = Shrink ? transform.localScale.y * 0.75f : transform.localScale.y;
		while(!AnimDone)
		{
			if(Shrink)
			{
				Shrunk = true;
				if(AnimPercent < 1)
				{
					AnimPercent +=0.01f;
					transform.localScale = Vector2.Lerp(new Vector2(InitialScale,InitialScale),new Vector2(NewScaleX,NewScaleY),AnimPercent);
				}
				else
				{
					AnimDone = true;
				}

			}
			else
			{
				if(AnimPercent < 1)
				{
					AnimPercent +=0.01f;
					transform.localScale = Vector2.Lerp(new Vector2(NewScaleX,NewScaleY),new Vector2(InitialScale,InitialScale),AnimPercent);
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
		// The collider is turned off so the deflected ball cannot hit again. Its velocity becomes
		// the given offset times 12, so (0.5, 0.2) gives (6, 2.4). Speed is updated so that later
		// ChangeSpeed calls work from the deflected x speed.
		collider2D.enabled = false;
		rigidbody2D.velocity = new Vector3(0,0,0);
		rigidbody2D.velocity =  DeflectAngle * 12;
		Speed = rigidbody2D.velocity.x;
	}
}
