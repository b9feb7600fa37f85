/*
 * Plays every clip in Sounds whose name matches the request, only while the Sound preference is 1,
 * and logs when no clip matches.
 */
using UnityEngine;

public class SoundController : MonoBehaviour {

	public AudioClip[] Sounds;
	private bool SoundFound;

	public void PlaySound (string SoundName) {
		if (PlayerPrefs.GetInt ("Sound") == 1) {
			SoundFound = false;
			for (int a = 0; a < Sounds.Length; a++) {
				if (Sounds [a].name == SoundName) {
					audio.PlayOneShot (Sounds [a]);
					SoundFound = true;
				}
			}
			if (!SoundFound) {
				Debug.Log ("The sound: " + SoundName + " has not been found");
			}
		}
	}

}
