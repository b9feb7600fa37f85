using UnityEngine;

/// <summary>
/// While enabled, blends the colour of this object's GUIText from each of Colors to the next,
/// 0.01 * ChangeSpeed per frame, and wraps around.
/// </summary>
public class ColorChangeScript : MonoBehaviour {
	public Color[] Colors;
	public float ChangeSpeed;
	private int ColorIndex;
	private float Progress;

	void Update () {
		Progress += 0.01f * ChangeSpeed;
		if (Progress >= 1) {
			Progress = 0;
			ColorIndex = (ColorIndex + 1) % Colors.Length;
		}
		guiText.color = Color.Lerp(Colors[ColorIndex], Colors[(ColorIndex + 1) % Colors.Length], Progress);
	}
}
