using UnityEngine;
using System.Collections;

/// <summary>
/// A one-shot effect such as the smoke curtain. AnimationDone turns true once AnimationTime has
/// run out; the object then stays, hidden, as long again so whoever waits on it can still read the
/// flag, and is destroyed.
/// </summary>
public class SingleAnimationScript : MonoBehaviour {
	public float AnimationTime;
	public bool AnimationDone;

	void Start () {
		StartCoroutine(AnimationTimer());
	}

	IEnumerator AnimationTimer () {
		yield return new WaitForSeconds(AnimationTime);
		AnimationDone = true;
		renderer.enabled = false;
		yield return new WaitForSeconds(AnimationTime);
		Destroy(gameObject);
	}
}
