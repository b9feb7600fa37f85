// Stand-in for the Play Games achievements service, which is not rebuilt here: nothing is sent
// anywhere. It keeps the highest score it was asked to check.
using UnityEngine;

public class GooglePlusFeatures : MonoBehaviour {
	public int HighestCheckedScore;

	public void CheckAchievements (int Score) {
		if (Score > HighestCheckedScore) {
			HighestCheckedScore = Score;
		}
	}
}
