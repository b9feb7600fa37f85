/*
 * Moves a background cloud left on each unpaused physics step and destroys it when it leaves the
 * screen after having been seen. Its speed, scale and an opacity between 0.75 and 1 are picked at
 * random on start.
 */
using UnityEngine;

public class CloudController : MonoBehaviour {
	public float SpeedMin;
	public float SpeedMax;
	public float ScaleMin;
	public float ScaleMax;

	float InitialSpeed;
	float Speed, Scale;
	bool HasBeenInScreen;

	Color Opacity;

	void Start () {
		Speed = Random.Range (SpeedMin, SpeedMax);
		InitialSpeed = Speed;
		Scale = Random.Range (ScaleMin, ScaleMax);
		transform.localScale = new Vector3 (Scale, Scale, 1);
		Opacity = transform.renderer.material.color;
		Opacity.a = Random.Range (0.75f, 1f);
		transform.renderer.material.color = Opacity;
	}
	
	void FixedUpdate () {

		if(PlayerPrefs.GetInt("Pause") == 0)
		{
			// Each step moves 0.01*Speed units.
			transform.Translate(new Vector3(-0.01f * Speed,0,0));
		}
	}

	void OnBecameVisible()
	{
		HasBeenInScreen = true;
	}
	
	void OnBecameInvisible()
	{
		if(HasBeenInScreen)
			DestroyObject(gameObject);
	}

	public void ChangeSpeed(float SpeedChange)
	{
		// The change is added to the spawn speed rather than the current speed, so calls do not
		// accumulate: a spawn speed of 3 with a change of 2 gives 5.
		Speed = InitialSpeed + SpeedChange;
	}
}
