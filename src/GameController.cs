/*
 * Fades the scene in at Start; Escape fades it out, then a coroutine polls each frame until the
 * fade finishes, hides the ad banner and loads scene 1.
 */
using UnityEngine;
using System.Collections;

public class GameController : MonoBehaviour {
	private FadeController Fader;
	private AdController adController;
	private bool Exiting;
	void Start () {
		Fader = GameObject.FindGameObjectWithTag("Fader").GetComponent<FadeController>();
		Fader.Fade(false);
	}
	
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape) && !Exiting) {
			// Keeps repeated Escape presses from starting a second exit.
			Exiting = true;
			Fader.Fade(true);
			StartCoroutine(WaitToExit());
		}
	}
	private IEnumerator WaitToExit() {
		while(!Fader.FadingOutDone) {
			yield return null;
		}
		adController = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<AdController>();
		adController.ShowBanner(false);
		Application.LoadLevel(1);
	}
}
