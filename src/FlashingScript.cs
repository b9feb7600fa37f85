using UnityEngine;

/// <summary>
/// Pulses the alpha of this object's renderer between 0.25 and 1, 0.01 * FlashSpeed per physics
/// step; a FlashSpeed of 0 holds it where it is.
/// </summary>
public class FlashingScript : MonoBehaviour {
	public float FlashSpeed;
	private bool Brighter;

	void FixedUpdate () {
		Color color = renderer.material.color;
		if (Brighter) {
			color.a += 0.01f * FlashSpeed;
		}
		else {
			color.a -= 0.01f * FlashSpeed;
		}
		if (color.a <= 0.25f) {
			Brighter = true;
		}
		if (color.a >= 1) {
			Brighter = false;
		}
		renderer.material.color = color;
	}
}
