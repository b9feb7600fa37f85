/*
 * Breaks a rock into four physics pieces, then freezes and resumes them with the game's pause
 * flag. Break spawns the pieces around the rock, gives them the rock's parent, pushes them outward
 * and spins them, then hides the rock and disables its collider. Update watches the PlayerPrefs
 * Pause value: on the first frame it reads 1, it stores each piece's velocities and makes the
 * bodies kinematic; on the first frame it reads 0 again, it restores them. Pause handling starts
 * only after Break has created the pieces.
 */
using UnityEngine;

public class RockScript : MonoBehaviour {
	
	public GameObject RockPiece;
	public float BreakForce;
	
	private GameObject CreatedPiece1;
	private GameObject CreatedPiece2;
	private GameObject CreatedPiece3;
	private GameObject CreatedPiece4;
	private Vector3 PiecePos;
	private Vector2 CreatedPiece1Force;
	private Vector2 CreatedPiece2Force;
	private Vector2 CreatedPiece3Force;
	private Vector2 CreatedPiece4Force;
	private float CreatedPiece1Torque;
	private float CreatedPiece2Torque;
	private float CreatedPiece3Torque;
	private float CreatedPiece4Torque;
	/// <summary>
	/// True while velocities are stored, so saving and restoring each happen once per pause instead
	/// of every frame.
	/// </summary>
	private bool PauseOS;
	private SoundController soundcontroller;
	
	void Start () {
		//Initialize
		soundcontroller = GameObject.FindGameObjectWithTag ("SoundController").GetComponent<SoundController>();
	}
	
	void Update () {
		// Checks only the first piece, which Break creates together with the other three.
		if (PlayerPrefs.GetInt ("Pause") == 1 && !PauseOS && CreatedPiece1 != null) {
			CreatedPiece1Force = CreatedPiece1.rigidbody2D.velocity;
			CreatedPiece1Torque = CreatedPiece1.rigidbody2D.angularVelocity;
			CreatedPiece2Force = CreatedPiece2.rigidbody2D.velocity;
			CreatedPiece2Torque = CreatedPiece2.rigidbody2D.angularVelocity;
			CreatedPiece3Force = CreatedPiece3.rigidbody2D.velocity;
			CreatedPiece3Torque = CreatedPiece3.rigidbody2D.angularVelocity;
			CreatedPiece4Force = CreatedPiece4.rigidbody2D.velocity;
			CreatedPiece4Torque = CreatedPiece4.rigidbody2D.angularVelocity;
			
			// Velocity is zeroed before switching to kinematic so each piece holds still while
			// paused.
			CreatedPiece1.rigidbody2D.velocity = new Vector2(0,0);
			CreatedPiece1.rigidbody2D.angularVelocity = 0;
			CreatedPiece1.rigidbody2D.isKinematic = true;
			CreatedPiece2.rigidbody2D.velocity = new Vector2(0,0);
			CreatedPiece2.rigidbody2D.angularVelocity = 0;
			CreatedPiece2.rigidbody2D.isKinematic = true;
			CreatedPiece3.rigidbody2D.velocity = new Vector2(0,0);
			CreatedPiece3.rigidbody2D.angularVelocity = 0;
			CreatedPiece3.rigidbody2D.isKinematic = true;
			CreatedPiece4.rigidbody2D.velocity = new Vector2(0,0);
			CreatedPiece4.rigidbody2D.angularVelocity = 0;
			CreatedPiece4.rigidbody2D.isKinematic = true;
			PauseOS = true;
		}
		if (PlayerPrefs.GetInt ("Pause") == 0 && PauseOS && CreatedPiece1 != null) {
			CreatedPiece1.rigidbody2D.velocity = CreatedPiece1Force;
			CreatedPiece1.rigidbody2D.angularVelocity = CreatedPiece1Torque;
			CreatedPiece1.rigidbody2D.isKinematic = false;
			CreatedPiece2.rigidbody2D.velocity = CreatedPiece2Force;
			CreatedPiece2.rigidbody2D.angularVelocity = CreatedPiece2Torque;
			CreatedPiece2.rigidbody2D.isKinematic = false;
			CreatedPiece3.rigidbody2D.velocity = CreatedPiece3Force;
			CreatedPiece3.rigidbody2D.angularVelocity = CreatedPiece3Torque;
			CreatedPiece3.rigidbody2D.isKinematic = false;
			CreatedPiece4.rigidbody2D.velocity = CreatedPiece4Force;
			CreatedPiece4.rigidbody2D.angularVelocity = CreatedPiece4Torque;
			CreatedPiece4.rigidbody2D.isKinematic = false;
			PauseOS = false;
		}
	}

	public void Break () {
		soundcontroller.PlaySound ("RockBreak");
		// Pieces are offset by 0.25 in x and y: upper right, upper left, lower left, then lower
		// right.
		PiecePos = new Vector3(transform.position.x + 0.25f, transform.position.y, transform.position.z);
		CreatedPiece1 = (GameObject)Instantiate(RockPiece, PiecePos, Quaternion.identity);
		CreatedPiece1.transform.parent = transform.parent;
		// Example: BreakForce 2 gives an impulse of (100, 100); the two lower pieces get half the
		// upward push, (1, 0.5) scaled the same way.
		CreatedPiece1.rigidbody2D.AddForce (new Vector2(1,1) * 50 * BreakForce);
		// Right-hand pieces get negative torque and left-hand pieces positive, so each side spins
		// the opposite way.
		CreatedPiece1.rigidbody2D.AddTorque (-100000);
		PiecePos = new Vector3(transform.position.x - 0.25f, transform.position.y, transform.position.z);
		CreatedPiece2 = (GameObject)Instantiate(RockPiece, PiecePos, Quaternion.identity);
		CreatedPiece2.transform.parent = transform.parent;
		CreatedPiece2.rigidbody2D.AddForce (new Vector2(-1,1) * 50 * BreakForce);
		CreatedPiece2.rigidbody2D.AddTorque (100000);
		PiecePos = new Vector3(transform.position.x - 0.25f, transform.position.y - 0.25f, transform.position.z);
		CreatedPiece3 = (GameObject)Instantiate(RockPiece, PiecePos, Quaternion.identity);
		CreatedPiece3.transform.parent = transform.parent;
		CreatedPiece3.rigidbody2D.AddForce (new Vector2(-1,0.5f) * 50 * BreakForce);
		CreatedPiece3.rigidbody2D.AddTorque (100000);
		PiecePos = new Vector3(transform.position.x + 0.25f, transform.position.y - 0.25f, transform.position.z);
		CreatedPiece4 = (GameObject)Instantiate(RockPiece, PiecePos, Quaternion.identity);
		CreatedPiece4.transform.parent = transform.parent;
		CreatedPiece4.rigidbody2D.AddForce (new Vector2(1,0.5f) * 50 * BreakForce);
		CreatedPiece4.rigidbody2D.AddTorque (-100000);
		
		// The rock is hidden rather than destroyed, so this component keeps running Update and
		// keeps pausing the pieces.
		gameObject.renderer.enabled = false;
		gameObject.collider2D.enabled = false;
	}
}
