/*
 * Keeps the sun's rotation in step with the shared "Pause" preference, and swaps its sprite
 * between the normal and happy images when asked.
 */
using UnityEngine;

public class SunController : MonoBehaviour {
	
	public Sprite Sun;
	public Sprite SunHappy;
	private SpriteRenderer spriterenderer;
	/// <summary>
	/// The last pause state applied, so RotationController is switched only when "Pause" changes,
	/// not on every frame.
	/// </summary>
	private bool PauseOS;
	
	// Use this for initialization
	void Start ()
	{
		spriterenderer = GetComponent<SpriteRenderer>();
	}
	
	void Update()
	{
		if(PlayerPrefs.GetInt("Pause") == 1 && !PauseOS)
		{
			GetComponent<RotationController>().Enabled = false;
			PauseOS = true;
		}
		if(PlayerPrefs.GetInt("Pause") == 0 && PauseOS)
		{
			GetComponent<RotationController>().Enabled = true;
			PauseOS = false;
		}
	   
	}
	
	public void HappySun(bool Happy)
	{
		if(!Happy)
		{ 	
			spriterenderer.sprite = Sun;
		}
		else 
		{
			spriterenderer.sprite = SunHappy;
		}
	}
	
}
