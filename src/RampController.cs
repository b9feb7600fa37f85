/*
 * While a Player-tagged object stays in contact with this ramp, FixedUpdate pushes it upward by a
 * constant 40 units every physics step.
 */
using UnityEngine;

public class RampController : MonoBehaviour {

	private bool OnRamp;
	private GameObject Player;

	void Start () {
	
	}

	void FixedUpdate () {
		if (OnRamp) {
			Player.rigidbody2D.AddForce(new Vector2(0, 40));
		}
	}

	void OnCollisionEnter2D (Collision2D collision)
	{
		if (collision.gameObject.tag == "Player") {
			OnRamp = true;
			// The reference stays set after exit; only OnRamp controls the force.
			Player = collision.gameObject;
		}
	}

	void OnCollisionExit2D (Collision2D collision)
	{
		if (collision.gameObject.tag == "Player") {
			OnRamp = false;
		}
	}
}
