/*
 * Counts the run's score over time and keeps the high score in PlayerPrefs. While play is running
 * (stage 7 or more, not paused, not over), Update keeps one ScoreTimer going at a time. Otherwise,
 * Update saves a higher score and flags a new high score.
 */
using UnityEngine;
using System.Collections;

public class ScoreController : MonoBehaviour {

	public int CurrentScore;
	public int Highscore;

	public bool Gameover;
	private bool ScoreCounting;
	private NewHighscoreController NewHighscoreScript;
	private float CountingSpeed;
	private bool MultiplierActive;
	private GooglePlusFeatures googlepluscontroller;

	void Start () {
		//Initialize
		GetComponent<ColorChangeScript> ().enabled = false;
		guiText.color = Color.black;
		// The high score is stored as a string; an empty value means none has been saved yet.
		if (PlayerPrefs.GetString ("High Score") == string.Empty) {
			Highscore = 0;
		} else {
			Highscore = int.Parse (PlayerPrefs.GetString ("High Score"));
		}
		CountingSpeed = 1;
		googlepluscontroller = GameObject.FindGameObjectWithTag("GooglePlusFeatures").GetComponent<GooglePlusFeatures>();
	}

	void Update () {
		if (!Gameover && PlayerPrefs.GetInt("Game Stage") >= 7 && PlayerPrefs.GetInt ("Pause") == 0) {
			if(!ScoreCounting) {
				// ScoreCounting blocks a second timer until this one clears it, so scoring
				// advances one tick at a time.
				StartCoroutine("ScoreTimer");
				gameObject.guiText.text = ""+CurrentScore;
				ScoreCounting = true;
			}
		} else {
			if(CurrentScore > Highscore) {
				gameObject.guiText.text = ""+CurrentScore;
				Highscore = CurrentScore;
				PlayerPrefs.SetString ("High Score", Highscore.ToString());
				NewHighscoreScript = transform.parent.gameObject.GetComponentInChildren<NewHighscoreController>();
				NewHighscoreScript.NewHighscore = true;
			}
		}
	}
	
	private IEnumerator ScoreTimer () {
		// Example: CountingSpeedChange(2) sets the speed to 3, so a point arrives about every
		// 0.083 s; values of 1 or less keep the base 0.25 s.
		yield return new WaitForSeconds(0.25f / CountingSpeed);
		if (!Gameover) {
			if(!MultiplierActive){
				CurrentScore += 1;
			} else{
				CurrentScore += 2;
			}
			ScoreCounting = false;
			googlepluscontroller.CheckAchievements(CurrentScore);
		}
	}

	public void CountingSpeedChange (float SpeedChange) {
		if (SpeedChange > 1) {
			CountingSpeed = 1 + SpeedChange;
		}else{
			CountingSpeed = 1;
		}
	}

	public void GetBonusPoints (int BonusValue) {
		// Bonus points are added directly and are not doubled by the multiplier.
		CurrentScore += BonusValue;
	}

	public void ActivateMultiplier (bool Activate) {
		MultiplierActive = Activate;
		if (Activate) {
			GetComponent<ColorChangeScript> ().enabled = true;
		} else {
			GetComponent<ColorChangeScript> ().enabled = false;
			// The colour script is off, and the text color is reset to black.
			guiText.color = Color.black;
		}
	}
}
