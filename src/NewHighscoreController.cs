using UnityEngine;

/// <summary>
/// Shows its text only while NewHighscore is set and the parent game-over screen is active and
/// shown. The first such frame starts a pulse that FixedUpdate runs by scaling between 0.5 and 1 in
/// 0.05 steps, and Animate is never cleared.
/// </summary>
public class NewHighscoreController : MonoBehaviour {
	public bool NewHighscore;
	private bool Animate;
	private bool Enlarge;
	void Update () {
		if (NewHighscore && transform.parent.GetComponent<GameoverScreenController>().Show
		    && transform.parent.GetComponent<GameoverScreenController>().ActivateGameoverScreen){
			gameObject.guiText.enabled = true;
			Animate = true;
		}
		else{
			gameObject.guiText.enabled = false;

		}
	}
	void FixedUpdate () {
		if (Animate) {
			if (Enlarge) {
				transform.localScale += new Vector3(0.05f,0.05f,0);
				if (transform.localScale.x >= 1.0f) {
					Enlarge = false;
				}
			}
			else {
				transform.localScale -= new Vector3(0.05f,0.05f,0);
				if (transform.localScale.x <= 0.5f) {
					Enlarge = true;
				}
			}
		}
	}
}
