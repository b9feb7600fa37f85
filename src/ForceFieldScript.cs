/*
 * On trigger entry, sorts the intruder by tag: rocks are broken, while arrows and cannonballs are
 * deflected along the vector from this field's position to theirs.
 */
using UnityEngine;

public class ForceFieldScript : MonoBehaviour {
		void OnTriggerEnter2D (Collider2D collider) {
		float xdif = collider.transform.position.x - transform.position.x;
		float ydif = collider.transform.position.y - transform.position.y;	
		//destroy rock
		if (collider.gameObject.tag == "Rock") {
			collider.GetComponent<RockScript>().Break();
		}
		//deflect arrows
		if (collider.gameObject.tag == "Arrow") {
			collider.GetComponent<ArrowController>().Deflect(new Vector2(xdif, ydif));	
		}
		if (collider.gameObject.tag == "Cannonball") {
			collider.GetComponent<CannonballController>().Deflect(new Vector2(xdif,ydif));
		}
	}
}
