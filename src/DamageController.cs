/*
 * Handles hits on a child of the knight. An arrow or cannonball either kills the knight or, when
 * shrunk or the knight is enlarged, is pushed away from it. CharacterDied tells the parent
 * KnightController to die, marks the score as game over, calls GameOver on the obstacle controller
 * and disables the powerup and pause buttons. The button and sound scripts are found by tag in
 * Start, so those tagged objects must exist then.
 */
using UnityEngine;

public class DamageController : MonoBehaviour 
{
	public bool Immortal;
	ScoreController ScoreScript;
	ObstacleController ObstacleScript;
	PowerupButtonController PowerupButtonScript;
	PauseButtonController PauseButtonScript;
	SoundController soundcontroller;

	void Start () 
	{
		PowerupButtonScript = GameObject.FindGameObjectWithTag("PowerupSlots").GetComponentInChildren<PowerupButtonController>();
		PauseButtonScript = GameObject.FindGameObjectWithTag("PauseButton").GetComponentInChildren<PauseButtonController>();
		soundcontroller = GameObject.FindGameObjectWithTag("SoundController").GetComponent<SoundController>();
	}

	void OnTriggerEnter2D(Collider2D collider)
	{
		if (collider.gameObject.tag == "Arrow")
		{
			soundcontroller.PlaySound("ArrowHitDeath");
			// The arrow sound plays either way. An arrow kills only if it is not shrunk, the
			// knight is not enlarged and Immortal is off; otherwise it is deflected.
			if (!collider.GetComponent<ArrowController>().Shrunk && !transform.parent.GetComponent<KnightController>().Enlarged && !Immortal)
			{
				Destroy (collider.gameObject);
				// A hit from the left passes false and a hit from the right passes true.
				if(collider.transform.position.x < transform.position.x)
					CharacterDied(false);
				else
					CharacterDied(true);
			}
			else
			{
				// The deflect vector is the raw offset from the knight to the projectile and is
				// not normalized.
				float DeflectX = collider.transform.position.x - transform.position.x;
				float DeflectY = collider.transform.position.y - transform.position.y;
				collider.GetComponent<ArrowController>().Deflect(new Vector2(DeflectX,DeflectY));
			}
		}
			
		if (collider.gameObject.tag == "Cannonball")
		{
			
			// Immortal is not checked for cannonballs here, but CharacterDied does nothing when
			// Immortal is set, so only the sound plays.
			if (!collider.GetComponent<CannonballController>().Shrunk && !(transform.parent.GetComponent<KnightController>().Enlarged))
			{
				soundcontroller.PlaySound("CannonballHit");
				if(collider.transform.position.x < transform.position.x)
					CharacterDied(false);
				else
					CharacterDied(true);
			}
			else
			{
				soundcontroller.PlaySound("SmallCannonballHit");
				float DeflectX = collider.transform.position.x - transform.position.x;
				float DeflectY = collider.transform.position.y - transform.position.y;
				collider.GetComponent<CannonballController>().Deflect(new Vector2(DeflectX,DeflectY));
			}
		}
	}
	
	public void CharacterDied(bool DeathHitRight)
	{

		if(!Immortal)
		{
			transform.parent.GetComponent<KnightController> ().Die (DeathHitRight);
			// These controllers are looked up at the moment of death rather than in Start.
			ScoreScript = GameObject.FindGameObjectWithTag ("GameController").GetComponentInChildren<ScoreController> ();
			ScoreScript.Gameover = true;
			ObstacleScript = GameObject.FindGameObjectWithTag ("EnvironmentController").GetComponentInChildren<ObstacleController> ();
			ObstacleScript.GameOver ();
			PowerupButtonScript.ButtonDisabled = true;
			PauseButtonScript.ButtonDisabled = true;
		}
	}
}
