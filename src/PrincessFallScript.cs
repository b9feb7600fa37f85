/*
 * Stops this body falling when it enters a Ground-tagged collider.
 */
using UnityEngine;

public class PrincessFallScript : MonoBehaviour {
	
	void OnTriggerEnter2D (Collider2D collider)
	{
		if(collider.tag == "Ground"){
			rigidbody2D.isKinematic = true;
			collider2D.enabled = false;
		}
	}

}
