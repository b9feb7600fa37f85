/*
 * Each frame shows the stored "High Score" string, or 0 when that string is empty.
 */
using UnityEngine;

public class HighScoreController : MonoBehaviour {
	void Update () {
		if (PlayerPrefs.GetString("High Score") == string.Empty) {
			gameObject.guiText.text = "Highscore: " + 0;
		}
		else {
			gameObject.guiText.text = "Highscore: " + PlayerPrefs.GetString("High Score");
		}
	}
}
