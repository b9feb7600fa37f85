/*
 * Shakes the camera sideways around its starting x for a set time. Shake turns the flag on, a
 * coroutine turns it off after ShakeTime seconds, and FixedUpdate steps x back and forth between
 * two bounds.
 */
using UnityEngine;
using System.Collections;

public class CameraController : MonoBehaviour {

	public float ShakeSpeed;
	public float ShakeWidth;

	bool ShakeOn, ShakeRight;
	float ShakeXPos;
	float InitialXPosition;

	void Start () {
		InitialXPosition = transform.position.x;
		ShakeXPos = InitialXPosition;
	}

	void FixedUpdate () {
		if(ShakeOn)
		{
			if(!ShakeRight)
			{
				// The bounds lie ShakeWidth*0.1 on each side of the start, and each step moves
				// 0.01*ShakeSpeed. For example, width 2 and speed 5 swing ±0.2 in steps of 0.05.
				if(ShakeXPos > InitialXPosition - (ShakeWidth*0.1f))
					ShakeXPos += -0.01f * ShakeSpeed;
				else
					ShakeRight = true;
			}
			else
			{
				if(ShakeXPos < InitialXPosition + (ShakeWidth*0.1f))
					ShakeXPos += 0.01f * ShakeSpeed;
				else
					ShakeRight = false;
			}
			transform.position = new Vector3 (ShakeXPos,transform.position.y,transform.position.z);
		}
		else
		{
			transform.position = new Vector3 (InitialXPosition,transform.position.y,transform.position.z);
		}
	}

	public void Shake(float ShakeTime)
	{
		ShakeOn = true;
		StartCoroutine(ShakeTimer(ShakeTime));
	}

	IEnumerator ShakeTimer(float Time)
	{
		yield return new WaitForSeconds(Time);
		ShakeOn = false;
	}
}
