/*
 * Restarts play when this object's own collider is tapped or clicked. It fades the screen out and
 * hides the game-over screen, then, once the fade is done, hides the banner ad and loads scene
 * index 3.
 */
using UnityEngine;
using System.Collections;

public class RestartButtonController : MonoBehaviour {

	private FadeController Fader;
	private Vector3 TouchPositionV3;
	private Vector2 TouchPositionV2;
	private bool Starting;
	private GameoverScreenController GameoverScreenScript;
	private AdController adController;
	
	void Start () {
		GameoverScreenScript = GameObject.FindGameObjectWithTag("GameController").GetComponentInChildren<GameoverScreenController>();
	}

	void Update () {
		//Check if GUI TOUCH Input
		for (int a = 0; a < Input.touchCount; a++) {
			if (Input.GetTouch(a).phase == TouchPhase.Began) {
				TouchPositionV3 = Camera.main.ScreenToWorldPoint (Input.GetTouch (a).position);
				TouchPositionV2 = new Vector2(TouchPositionV3.x, TouchPositionV3.y);
				// OverlapPoint returns one collider at that point, and the tap counts only if it
				// is this object's collider.
				if(collider2D == Physics2D.OverlapPoint(TouchPositionV2)) {
					Fader = GameObject.FindGameObjectWithTag("Fader").GetComponent<FadeController>();
					Fader.Fade(true);
					StartCoroutine(WaitToStart ());
				}
			}
		}
		
		//Check if GUI MOUSE Input
		if (Input.GetMouseButtonDown (0) && Application.platform != RuntimePlatform.Android) {
			TouchPositionV3 = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			TouchPositionV2 = new Vector2(TouchPositionV3.x, TouchPositionV3.y);
		
			if(collider2D == Physics2D.OverlapPoint(TouchPositionV2) && renderer.enabled) {
				Fader = GameObject.FindGameObjectWithTag("Fader").GetComponent<FadeController>();
				Fader.Fade(true);
				StartCoroutine(WaitToStart ());
			}
		}
	}

	private IEnumerator WaitToStart () {
		// Starting ensures that repeated taps during the fade lead to only one load; any later
		// coroutine exits at once.
		if (!Starting) {
			Starting = true;
			GameoverScreenScript.ActivateGameoverScreen = false;
			// Waits frame by frame until the fader reports that fade-out is done.
			while (!Fader.FadingOutDone) {
				yield return null;
			}
			adController = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<AdController>();
			adController.ShowBanner(false);
			Application.LoadLevel (3);
			Starting = false;
		}
	}
}
