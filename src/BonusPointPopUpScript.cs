/*
 * Floats a pop-up upward by 0.03 world units per physics step and destroys it once it has risen
 * FloatUpHeight above its spawn point.
 */
using UnityEngine;

public class BonusPointPopUpScript : MonoBehaviour {
	public float FloatUpHeight;
	float YPosMax;
	Vector3 WorldPos;

	void Start () {
		// From here on the transform holds viewport coordinates, so each step converts them to
		// world space to move.
		transform.position = Camera.main.WorldToViewportPoint (transform.position);
		WorldPos = Camera.main.ViewportToWorldPoint (transform.position);
		YPosMax = WorldPos.y + FloatUpHeight;
	}
	
	void FixedUpdate () {
		WorldPos = Camera.main.ViewportToWorldPoint (transform.position);
		if(WorldPos.y < YPosMax)
			transform.position = Camera.main.WorldToViewportPoint (new Vector3 (WorldPos.x, WorldPos.y + 0.03f, WorldPos.z));
		else
			Destroy(gameObject);
	}
}
