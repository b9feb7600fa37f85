/*
 * Plays impact sounds for the dead knight's body. The ground sound plays once on landing and is
 * allowed again only after the body has moved along the ground and turned enough. Cannonballs
 * hitting the body play a sound, and shrunk ones are pushed away from it.
 */
using UnityEngine;

public class DeadKnightController : MonoBehaviour {

	bool FellOnGround;
	bool SoundPermitted;
	float LastHitPoint;
	float LastRotation = 0;

	SoundController soundcontroller;

	// Use this for initialization
	void Start () 
	{
		soundcontroller = GameObject.FindGameObjectWithTag("SoundController").GetComponent<SoundController>();
		SoundPermitted = true;
	}

	void OnCollisionEnter2D(Collision2D collision)
	{

		if(collision.gameObject.tag == "Ground")
		{
			// The landing records the average contact x and rotation.z, the quaternion component,
			// as reference points for allowing the next sound.
			if(PlayerPrefs.GetInt ("Sound") == 1 && !FellOnGround && SoundPermitted)
			{
				soundcontroller.PlaySound("DeadKnightHitGround");
				FellOnGround = true;
				SoundPermitted = false;
				LastHitPoint = 0;
				for (int a = 0; a < collision.contacts.Length; a++)
				{
					LastHitPoint += collision.contacts[a].point.x;
				}
				LastHitPoint = LastHitPoint/collision.contacts.Length;
				LastRotation = transform.rotation.z;
			}

			for (int a = 0; a < collision.contacts.Length; a++)
			{
				// A new sound needs a contact more than 0.6 from the last landing x together with
				// a rotation.z change over 0.15. With a last x of 2.0, a contact must land below
				// 1.4 or above 2.6.
				if ((collision.contacts[a].point.x < LastHitPoint - 0.6f || collision.contacts[a].point.x > LastHitPoint + 0.6f) && (transform.rotation.z < LastRotation - 0.15f || transform.rotation.z > LastRotation + 0.15f))
				{
					SoundPermitted = true;
				}
			}
		}

		if (collision.gameObject.tag == "Cannonball")
		{
			if(!collision.transform.GetComponent<CannonballController>().Shrunk)
			{
				soundcontroller.PlaySound("CannonballHit");
			}
			else
			{
				soundcontroller.PlaySound("SmallCannonballHit");
				float DeflectX = collision.transform.position.x - transform.position.x;
				float DeflectY = collision.transform.position.y - transform.position.y;
				collision.transform.GetComponent<CannonballController>().Deflect(new Vector2(DeflectX,DeflectY));
			}
		}
	}

	void OnCollisionExit2D(Collision2D collision)
	{
		if(collision.gameObject.tag == "Ground")
		{
			// Leaving the ground clears FellOnGround so that the next landing can play a sound if
			// it is allowed.
			FellOnGround = false;
		}
	}
}
