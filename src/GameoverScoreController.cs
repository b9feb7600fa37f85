/*
 * Each frame finds the ScoreController under the object three parents up and writes its
 * CurrentScore into this object's GUIText.
 */
using UnityEngine;

public class GameoverScoreController : MonoBehaviour {
	private long GameoverScore;
	private ScoreController ScoreScript;

	void Update () {
		ScoreScript = transform.parent.parent.parent.gameObject.GetComponentInChildren<ScoreController>();
		GameoverScore = ScoreScript.CurrentScore;
		gameObject.guiText.text = string.Empty + GameoverScore;
	}
}
