/*
 * Turns the object by RotationSpeed degrees about z each physics step, or, when limits are on,
 * swings it back and forth around about ±10 degrees.
 */
using UnityEngine;

public class RotationController : MonoBehaviour {

	public bool Enabled;
	public float RotationSpeed; 
	public bool LimitsActive; //If there are rotation limits
	private bool RotateRight;
	private float Rotation;
		
	void FixedUpdate () {
		if (Enabled) {
			if (LimitsActive) {
				if (!RotateRight) {
					transform.Rotate (0, 0, -RotationSpeed);
					Rotation += -RotationSpeed;
					// It reverses only after crossing the limit: with speed 3 the swing runs from
					// -12 to 12.
					if (Rotation < -10) {
						RotateRight = true;
					}
				} else {
					transform.Rotate (0, 0, RotationSpeed);
					Rotation += RotationSpeed;
					if (Rotation > 10) {
						RotateRight = false;
					}
				}
			} else {
				transform.Rotate (0, 0, -RotationSpeed);
			}
		}
	}
}
