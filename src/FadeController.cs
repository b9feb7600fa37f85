using UnityEngine;

/// <summary>
/// Full-screen sprite in front of the camera. Fade(true) turns it opaque and then sets
/// FadingOutDone; Fade(false) clears it; FadePartially moves the alpha to a value at a speed. It
/// fades whatever "Pause" says, so pausing and leaving the scene fade too.
/// </summary>
public class FadeController : MonoBehaviour {
	public float FadeSpeed;
	public bool FadingOutDone;

	private float TargetAlpha;
	private float Speed;
	private SpriteRenderer spriteRenderer;

	void Start () {
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	void FixedUpdate () {
		// The alpha moves 0.01 * Speed per physics step, e.g. speed 5 clears a full fade in 20 steps.
		Color color = spriteRenderer.color;
		color.a = Mathf.MoveTowards(color.a, TargetAlpha, 0.01f * Speed);
		spriteRenderer.color = color;
		if (TargetAlpha >= 1 && color.a >= 1) {
			FadingOutDone = true;
		}
	}

	public void Fade (bool FadeOut) {
		FadingOutDone = false;
		if (FadeOut) {
			FadePartially(1, FadeSpeed);
		}
		else {
			FadePartially(0, FadeSpeed);
		}
	}

	public void FadePartially (float Alpha, float NewSpeed) {
		TargetAlpha = Alpha;
		Speed = NewSpeed;
	}
}
