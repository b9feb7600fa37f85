/*
 * Flashes the main camera's background while a flag stays on. A single coroutine first fades from
 * the starting color to white, then cycles pairs of color channels down and back up, and finally
 * fades back to the starting color once the flag is cleared. ColorFlash(true) sets the flag and
 * starts the coroutine, while ColorFlash(false) only clears the flag, which the cycle loop checks
 * each frame. Every loop stalls while the "Pause" preference is 1.
 */
using UnityEngine;
using System.Collections;

public class BackgroundController : MonoBehaviour {

	bool BackgroundFlashingActivated;

	public void ColorFlash(bool State)
	{
		BackgroundFlashingActivated = State;
		// A second call with true while a flash is running starts another coroutine, and both then
		// write the background every frame.
		if(State)
			StartCoroutine(BackgroundFlasher());
	}

	IEnumerator BackgroundFlasher()
	{
		Color InitialColor = Camera.main.backgroundColor;
		Color ChangingColor = InitialColor;

		float Progress = 0;

		int ColorToChange = 1;
		bool ColorToWhite = false;

		// At 0.05 per frame each fade or leg lasts about 20 frames.
		float ColorchangeSpeed = 0.05f;

		while(Progress < 1)
		{
			while(PlayerPrefs.GetInt("Pause") == 1)
				yield return null;

			ChangingColor = Color.Lerp(InitialColor, Color.white, Progress);

			Camera.main.backgroundColor = ChangingColor;
			Progress += ColorchangeSpeed;
			yield return null;
		}
				
		Progress = 0;
		while(BackgroundFlashingActivated)
		{
			while(PlayerPrefs.GetInt("Pause") == 1)
				yield return null;
			// Each case moves two channels and leaves the third alone: case 1 moves blue and
			// green, case 2 moves green and red, and case 3 moves red and blue.
			switch(ColorToChange)
			{
				case 1:
					if(ColorToWhite)
					{
						ChangingColor.b = Mathf.Lerp(0, 1, Progress);
						ChangingColor.g = Mathf.Lerp(0, 1, Progress);
					}
					else
					{
						ChangingColor.b = Mathf.Lerp(1, 0, Progress);
						ChangingColor.g = Mathf.Lerp(1, 0, Progress);
					}
					break;
				case 2:
					if(ColorToWhite)
					{
						ChangingColor.g = Mathf.Lerp(0, 1, Progress);
						ChangingColor.r = Mathf.Lerp(0, 1, Progress);
					}
					else
					{
						ChangingColor.g = Mathf.Lerp(1, 0, Progress);
						ChangingColor.r = Mathf.Lerp(1, 0, Progress);
					}
					break;
				case 3:
					if(ColorToWhite)
					{
						ChangingColor.r = Mathf.Lerp(0, 1, Progress);
						ChangingColor.b = Mathf.Lerp(0, 1, Progress);
					}
					else
					{
						ChangingColor.r = Mathf.Lerp(1, 0, Progress);
						ChangingColor.b = Mathf.Lerp(1, 0, Progress);
					}
					break;
			}
			Progress += ColorchangeSpeed;

			// A leg ends when Progress reaches 1. A fade down is followed by a fade up of the same
			// pair, and only after the fade up does ColorToChange advance, wrapping from 3 back to
			// 1.
			if(Progress >= 1)
			{
				if(ColorToWhite)
				{
					ColorToWhite = false;
					ColorToChange++;
					if(ColorToChange > 3)
						ColorToChange = 1;
				}
				else
				{
					ColorToWhite = true;
				}
					
				Progress = 0;
			}
			
			Camera.main.backgroundColor = ChangingColor;
			yield return null;
		}

		Progress = 0;
		// The return fade starts from whatever color the cycle left, so stopping partway through a
		// leg still blends back.
		Color CurrentColor = Camera.main.backgroundColor;
		while(Progress < 1)
		{

			while(PlayerPrefs.GetInt("Pause") == 1)
				yield return null;

			ChangingColor = Color.Lerp(CurrentColor, InitialColor, Progress);
		
			Camera.main.backgroundColor = ChangingColor;

			Progress += ColorchangeSpeed;
			yield return null;
		}

		// The fade loop stops before Progress reaches 1, so the exact starting color is set here.
		Camera.main.backgroundColor = InitialColor;
	}
}
