using UnityEngine;

/// <summary>
/// Edge pointer under an obstacle; pins to the screen edge while the obstacle is off screen, then
/// follows it.
/// </summary>
public class PointerController : MonoBehaviour 
{
	public float SizeX;
	public float SizeY;
	public bool ShootDirectionRight;
	
	private float Scale;
	private float PosX;
	private bool FollowParentInScreen;
	private Vector3 StartingPosition;
	
	
	void Update()
	{
		// Pointer position if obstacle is outside of camera view
		if (FollowParentInScreen == false)
		{
			if (ShootDirectionRight == true)
			{
				// Right-flying obstacles come from the left, so the pointer sits at 5% of screen
				// width; left-flying ones at 95%.
				PosX = Camera.main.ViewportToWorldPoint(new Vector3(0.05f, 0, 0)).x;
			}
			else
			{
				PosX = Camera.main.ViewportToWorldPoint(new Vector3(0.95f, 0, 0)).x;
			}
			transform.position = new Vector2(PosX, transform.parent.position.y - SizeY);
		}
		// Pointer position if obstacle is inside of camera view
		else
		{
			// Position if Arrow
			if (transform.parent.GetComponentInChildren<ArrowController>() != null)
			{
				transform.position = new Vector2(transform.parent.GetComponentInChildren<ArrowController>().transform.position.x + SizeX, 
				                                 transform.parent.GetComponentInChildren<ArrowController>().transform.position.y - SizeY);
			}
			// Position if Cannonball
			if (transform.parent.GetComponentInChildren<CannonballController>() != null)
			{
				// If both controllers are found, the cannonball position wins as it is set last.
				transform.position = new Vector2(transform.parent.GetComponentInChildren<CannonballController>().transform.position.x + SizeX, 
				                                 transform.parent.GetComponentInChildren<CannonballController>().transform.position.y - SizeY);
			}
		}
		// Rotate pointer
		transform.eulerAngles = new Vector3(0, 0, 0);
		// Only the off-screen pointer on the right edge is turned by -90 degrees; all others are
		// reset to no rotation.
		if (ShootDirectionRight == false && FollowParentInScreen == false)
		{
			transform.eulerAngles = new Vector3(0, 0, -90);
		}
		// Resize
		Scale = Camera.main.orthographicSize / 4.2f * 1.6f; 
		transform.localScale = new Vector3(Scale, Scale, 1);
	} // end of Update
	
	
	// ---------------------------------------------------- Public Functions ----------------------------------------------------

	public void FollowInScreen (bool FollowingInScreen)
	{
		FollowParentInScreen = FollowingInScreen;
	} // end of FollowInScreen
	
	
	public void DestroyPointer()
	{
		Destroy(gameObject);
	} // end of DestroyPointer
} // end of class
