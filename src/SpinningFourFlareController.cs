using UnityEngine;

/// <summary>
/// The sprint flare: each of its four child flares turns about its own centre, SpinSpeed degrees
/// per physics step, or SprintSpinSpeed once SpeedUp has been called. Held while paused.
/// </summary>
public class SpinningFourFlareController : MonoBehaviour {
	public float SpinSpeed;
	public float SprintSpinSpeed;
	private bool SpedUp;

	void FixedUpdate () {
		if (PlayerPrefs.GetInt("Pause") == 0) {
			for (int i = 0; i < transform.childCount; i++) {
				if (SpedUp) {
					transform.GetChild(i).Rotate(0, 0, SprintSpinSpeed);
				}
				else {
					transform.GetChild(i).Rotate(0, 0, SpinSpeed);
				}
			}
		}
	}

	public void SpeedUp () {
		SpedUp = true;
	}
}
