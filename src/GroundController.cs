/*
 * Destroys this ground piece once it is at or beyond 2 units past either side edge of the main
 * camera's view, as measured at Start; HasBeenInScreen records that it was rendered.
 */
using UnityEngine;

public class GroundController : MonoBehaviour {
	public bool HasBeenInScreen;
	private float DestroyPosXMin;
	private float DestroyPosXMax;
	void Start () {
		DestroyPosXMin = Camera.main.ViewportToWorldPoint(new Vector2(0,0)).x - 2;
		DestroyPosXMax = Camera.main.ViewportToWorldPoint(new Vector2(1,0)).x + 2;
	}
	void Update () {
		if (transform.position.x <= DestroyPosXMin || transform.position.x >= DestroyPosXMax) {
			Destroy(gameObject);
		}
	}
	
	void OnBecameVisible() {
		HasBeenInScreen = true;
	}
}
