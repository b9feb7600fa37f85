using UnityEngine;
using System.Collections;

public class ObstacleController : MonoBehaviour 
{
	// Arrows
	public GameObject Arrow;
	public float ArrowShotTime;
	public bool ActivateArrows;
	public float ArrowsLowY;
	public float ArrowsHighY;

	// Cannonballs
	public GameObject Cannonball;
	public float CannonballShotTime;
	public float CannonballShootingSpeed;
	public bool ActivateCannonballs;
	public float CannonballsLowY;
	public float CannonballsHighY;

	// Level
	public GameObject NewLevelEffect;
	public int DifficultyLevel;
	private GameObject NewLevelEffectCreated;
	private bool NewLevelOS;

	// Score
	private ScoreController ScoreScript;

	// Other
	private GameObject SpawnedArrow, SpawnedCannonball;
	private ArrowController Arrowscript; 
	private CannonballController Cannonballscript;
	private bool ArrowSpawned, CannonballSpawned, ArrowSpawnSide, CannonballSpawnSide;
	private Vector3 SpawnlocationArrows, SpawnlocationCannonballs;

	// Powerups
	private bool ObstacleShrink;
	private GameObject[] Obstacles, ActiveArrows, ActiveCannonballs;
	private float InitialArrowShotTime, InitialCannonballShotTime;

	// Bonus Points
	public GameObject BonusPointObject;
	private GameObject SpawnedBonus;
	private Vector3 SpawnLocationBonus;
	private bool BonusPointSpawning; 

	// Sound
	private SoundController soundcontroller;
	
	
	/// <summary>
	/// Initial shot times are stored so each level divides the inspector value rather than the
	/// already reduced one.
	/// </summary>
	void Start()
	{
		// Score
		ScoreScript = GameObject.FindGameObjectWithTag ("GameController").GetComponentInChildren<ScoreController>();
		// Powerups
		InitialArrowShotTime = ArrowShotTime;
		InitialCannonballShotTime = CannonballShotTime;
		// Sound
		soundcontroller = GameObject.FindGameObjectWithTag("SoundController").GetComponent<SoundController>();

	} // end of Start
	
	
	void Update()
	{
		// Game Stage
		switch (PlayerPrefs.GetInt("Game Stage"))
		{
		case 0:
			ActivateArrows = false;
			ActivateCannonballs = false;
			break;
		case 2:
			ActivateArrows = true;
			break;
		case 3:
			ActivateCannonballs = true;
			break;
		}
		// Arrows
		if (ActivateArrows == true && PlayerPrefs.GetInt("Pause") == 0 && ArrowSpawned == false)
		{
			if (Random.value > 0.5f)
			{
				ArrowSpawnSide = false;
			}
			else
			{
				ArrowSpawnSide = true;
			}
			StartCoroutine("ArrowSpawner");
			// Set right after starting the coroutine so the next frame does not start a second
			// spawner; ArrowSpawner clears it after ArrowShotTime.
			ArrowSpawned = true;
		}
		// Cannonballs
		if (ActivateCannonballs == true && PlayerPrefs.GetInt("Pause") == 0 && CannonballSpawned == false  )
		{
			if (Random.value > 0.5f)
			{
				CannonballSpawnSide = false;
			}
			else
			{
				CannonballSpawnSide = true;
			}
			StartCoroutine("CannonballSpawner");
			CannonballSpawned = true;
		}
		// Level Increments
		ActiveArrows = GameObject.FindGameObjectsWithTag("Arrow");
		ActiveCannonballs = GameObject.FindGameObjectsWithTag("Cannonball");
		// Integer division gives the level, e.g. score 250 / 100 = 2, so the level rises once per
		// full 100 points.
		if (ScoreScript.CurrentScore / 100 > DifficultyLevel)
		{
			// Only reachable if DifficultyLevel was negative, since score 0 gives 0 / 100 = 0,
			// which is not greater than a level of 0 or more.
			if(ScoreScript.CurrentScore == 0)
			{
				DifficultyLevel = 0;	
				// Dividing by 0.75 lengthens the interval, e.g. 2 s becomes about 2.67 s.
				ArrowShotTime = InitialArrowShotTime /0.75f;
				CannonballShotTime = InitialCannonballShotTime /0.75f;
			}
			else if(NewLevelOS == false)
			{
				// Level is at least 1 here since score/100 exceeded it, so the divisions below
				// never divide by zero. Level 2 halves the initial shot times, level 3 cuts them
				// to a third.
				DifficultyLevel = ScoreScript.CurrentScore / 100;
				NewLevel(DifficultyLevel);
				ArrowShotTime = InitialArrowShotTime /DifficultyLevel;
				CannonballShotTime = InitialCannonballShotTime /DifficultyLevel;
				// One-shot latch so NewLevel runs once per level-up rather than every frame; it
				// resets only when the level condition turns false.
				NewLevelOS = true;
			}
		}
		else
		{
			// The level condition is false on every frame after DifficultyLevel catches up, so
			// this re-arms the latch for the next level.
			NewLevelOS = false;
		}
	} // end of Update
	
	
	// ------------------------------------------- A R R O W S -------------------------------------------

	private IEnumerator ArrowSpawner()
	{
		// Spawn Arrows from left
		if (ArrowSpawnSide == false)
		{
			// Find spawnlocation
			SpawnlocationArrows = Camera.main.ViewportToWorldPoint(new Vector2 (0,0));
			// One world unit past the left screen edge so the arrow enters from off screen;
			// viewport (0,0) is the bottom-left corner.
			SpawnlocationArrows.x = SpawnlocationArrows.x - 1;
			SpawnlocationArrows.y = Random.Range(ArrowsLowY, ArrowsHighY);
			SpawnlocationArrows.z = 1;
			// Spawn
			SpawnedArrow = (GameObject) Instantiate (Arrow, SpawnlocationArrows, Quaternion.identity);
			// Get script
			Arrowscript = SpawnedArrow.GetComponentInChildren<ArrowController>();
			// Left-side arrows fly right and right-side arrows fly left.
			Arrowscript.DirectionRight = true;
		}
		// Spawn Arrows from right
		else
		{
			// Find spawnlocation
			SpawnlocationArrows = Camera.main.ViewportToWorldPoint(new Vector2 (1,0));
			SpawnlocationArrows.x = SpawnlocationArrows.x + 1;
			SpawnlocationArrows.y = Random.Range(ArrowsLowY, ArrowsHighY);
			SpawnlocationArrows.z = 1;
			// Spawn
			SpawnedArrow = (GameObject) Instantiate (Arrow, SpawnlocationArrows, Quaternion.identity);
			// Get script
			Arrowscript = SpawnedArrow.GetComponentInChildren<ArrowController>();
			Arrowscript.DirectionRight = false;
		}
		// Shrink obstacles if Shrinking
		if (ObstacleShrink == true)
		{
			// Arrows spawned while the shrink power-up is active are shrunk on arrival with mode
			// 2, unlike the mode 1 used for arrows already on screen.
			Arrowscript.Shrinked(2);
			Arrowscript.Shrunk = true;
		}
		// Wait till can spawn again
		yield return new WaitForSeconds(ArrowShotTime);
		// Allow spawn again
		ArrowSpawned = false;
	} // end of ArrowSpawner
	
	
	private IEnumerator CannonballSpawner()
	{
		// Cannonball shot sound
		soundcontroller.PlaySound("CannonShot");
		// Spawn Cannonballs from left
		if (CannonballSpawnSide == false)
		{
			// Find spawnlocation
			SpawnlocationCannonballs = Camera.main.ViewportToWorldPoint(new Vector2 (0,0));
			// Cannonballs start two units outside the edge, one further than arrows.
			SpawnlocationCannonballs.x = SpawnlocationCannonballs.x - 2;
			SpawnlocationCannonballs.y = Random.Range(CannonballsLowY, CannonballsHighY);
			SpawnlocationCannonballs.z = 1;
			// Spawn
			SpawnedCannonball = (GameObject) Instantiate (Cannonball, SpawnlocationCannonballs, Quaternion.identity);
			// Get script
			Cannonballscript = SpawnedCannonball.GetComponentInChildren<CannonballController>();
			Cannonballscript.DirectionRight = true;
		}
		// Spawn Cannonballs from right
		else
		{
			// Find spawnlocation
			SpawnlocationCannonballs = Camera.main.ViewportToWorldPoint(new Vector2 (1,0));
			SpawnlocationCannonballs.x = SpawnlocationCannonballs.x + 2;
			SpawnlocationCannonballs.y = Random.Range(CannonballsLowY, CannonballsHighY);
			SpawnlocationCannonballs.z = 1;
			// Spawn
			SpawnedCannonball = (GameObject) Instantiate (Cannonball, SpawnlocationCannonballs, Quaternion.identity);
			// Get script
			Cannonballscript = SpawnedCannonball.GetComponentInChildren<CannonballController>();
			Cannonballscript.DirectionRight = false;
		}
		// Shrink obstacles if Shrinking
		if (ObstacleShrink == true)
		{
			Cannonballscript.Shrinked(2);
			Cannonballscript.Shrunk = true;
		}
		// Change Speed of Cannonballs
		Cannonballscript.ShootingSpeed = CannonballShootingSpeed;
		// Wait till can spawn again
		yield return new WaitForSeconds(CannonballShotTime);
		// Allow spawn again
		CannonballSpawned = false;
	} // end of CannonballSpawner
	
	// ------------------------------------------- Public Functions -------------------------------------------

	public void ChangeObstacleSpeed (float SpeedChange)
	{
		// Cannonballs
		foreach (GameObject CurrentObstacle in ActiveCannonballs)
		{
			// Cannonballs get 0.8 of the change and arrows 0.3, e.g. a change of 10 gives 8 and 3.
			CurrentObstacle.GetComponent<CannonballController>().ChangeSpeed(0.8f * SpeedChange);
		}
		// Arrows
		foreach (GameObject CurrentObstacle in ActiveArrows)
		{
			CurrentObstacle.GetComponent<ArrowController>().ChangeSpeed(0.3f * SpeedChange);
		}
	} // end of ChangeObstacleSpeed
	
	
	public void GameOver()
	{
		// Deactivate Arrows
		ActivateArrows = false;
		// Deactivate Cannonballs
		ActivateCannonballs = false;
		// Destroy new level effect object if GameOver
		if(NewLevelEffectCreated != null)
		{
			Destroy (NewLevelEffectCreated);
		}
	} // end of GameOver
	
	// ---------------------------------------------------- L e v e l   E f f e c t ----------------------------------------------------

	void NewLevel(int Levelnr)
	{
		// Level Effect Audio
		soundcontroller.PlaySound("LevelUp");
		// Delete new level effect object if new level before effect was done
		if(NewLevelEffectCreated != null)
		{
			// Replaces an effect still on screen so two level labels never overlap.
			Destroy (NewLevelEffectCreated);
		}
		// Create new level effect
		NewLevelEffectCreated = (GameObject) Instantiate(NewLevelEffect);
		// Set text of level effect
		NewLevelEffectCreated.guiText.text = "Level " + Levelnr;
		// Timer for effect deletion
		StartCoroutine(NewLevelEffectTimer(NewLevelEffectCreated));
	} // End of NewLevel
	
	
	/// <summary>
	/// Destroys the effect it was started for after 5 s.
	/// </summary>
	IEnumerator NewLevelEffectTimer(GameObject Effect)
	{
		yield return new WaitForSeconds(5);
		Destroy (Effect);
	} // End of NewLevelEffectTimer
	
	// ---------------------------------------------------- P o w e r u p s ----------------------------------------------------

	public void ShrinkObstacles(bool ShrinkOn)
	{
		// Activate Shrink
		if (ShrinkOn == true)
		{
			soundcontroller.PlaySound("ShrinkActivate");
			// Obstacles shrink
			ObstacleShrink = true;
			// Shrink Arrows
			Obstacles = GameObject.FindGameObjectsWithTag("Arrow");
			for (int ArrowShrink = 0; ArrowShrink < Obstacles.Length; ArrowShrink ++)
			{
				Obstacles[ArrowShrink].GetComponent<ArrowController>().Shrinked(1);
			}
			// Shrink Cannonballs
			Obstacles = GameObject.FindGameObjectsWithTag("Cannonball");
			for (int CannonballShrink = 0; CannonballShrink < Obstacles.Length; CannonballShrink ++)
			{
				Obstacles[CannonballShrink].GetComponent<CannonballController>().Shrinked(1);
			}
		}
		// Deactivate Shrink
		else
		{
			soundcontroller.PlaySound("ShrinkDeactivate");
			// Obstacles grow back
			ObstacleShrink = false;
			// Grow back Arrows
			Obstacles = GameObject.FindGameObjectsWithTag("Arrow");
			for (int ArrowGrow = 0; ArrowGrow < Obstacles.Length; ArrowGrow ++)
			{
				Obstacles[ArrowGrow].GetComponent<ArrowController>().Shrinked(0);
			}
			// Grow back Cannonballs
			Obstacles = GameObject.FindGameObjectsWithTag("Cannonball");
			for (int CannonballGrow = 0; CannonballGrow < Obstacles.Length; CannonballGrow ++)
			{
				Obstacles[CannonballGrow].GetComponent<CannonballController>().Shrinked(0);
			}
		}
		// Pause the game if there are obstacles in game
		if (GameObject.FindGameObjectsWithTag("Arrow").Length != 0 || GameObject.FindGameObjectsWithTag("Cannonball").Length != 0)
		{
			StartCoroutine(PauseWait());
		}
	} // end of ShrinkObstacles
	
	
	/// <summary>
	/// Sets Pause to 1 for 3 seconds of scaled time, then clears it, even if a hand pause began
	/// meanwhile.
	/// </summary>
	IEnumerator PauseWait()
	{
		PlayerPrefs.SetInt("Pause", 1);
		yield return new WaitForSeconds(3.0f);
		PlayerPrefs.SetInt("Pause", 0);
	} // end of PauseWait

	// ---------------------------------------------------- E x t r a   P o i n t s ----------------------------------------------------
	
	public void SpawnBonusPoints(bool Spawning, bool RainMode)
	{
		BonusPointSpawning = Spawning;
		StartCoroutine(BonusSpawnTimer(RainMode));
	} // end of SpawnBonusPoints
	
	
	/// <summary>
	/// Loops until SpawnBonusPoints is called with false; each call starts another coroutine, so
	/// repeated true calls run several spawners at once.
	/// </summary>
	IEnumerator BonusSpawnTimer(bool RainMode)
	{
		while(BonusPointSpawning == true)
		{
			// Timer
			while (PlayerPrefs.GetInt("Pause") == 1)
			{
				yield return null;
			}
			if (RainMode == false)
			{
				yield return new WaitForSeconds(Random.Range(1, 2.5f));
			}
			else
			{
				yield return new WaitForSeconds(Random.Range(0.5f, 2.0f));
			}
			// Select spawn side
			if (Random.value < 0.5f)
			{
				// Find spawnlocation
				SpawnLocationBonus = Camera.main.ViewportToWorldPoint(new Vector2 (0,0));
				SpawnLocationBonus.x = SpawnLocationBonus.x - 1;
				// Bonus points use the arrow height range.
				SpawnLocationBonus.y = Random.Range(ArrowsLowY, ArrowsHighY);
				SpawnLocationBonus.z = 1;
				// Spawn
				SpawnedBonus = (GameObject) Instantiate (BonusPointObject, SpawnLocationBonus, Quaternion.identity);
				SpawnedBonus.rigidbody2D.AddForce(new Vector2(1,0) * 400);
			}
			else
			{
				// Find spawnlocation
				SpawnLocationBonus = Camera.main.ViewportToWorldPoint(new Vector2 (1,0));
				SpawnLocationBonus.x = SpawnLocationBonus.x + 1;
				SpawnLocationBonus.y = Random.Range(ArrowsLowY, ArrowsHighY);
				SpawnLocationBonus.z = 1;
				// Spawn
				SpawnedBonus = (GameObject) Instantiate (BonusPointObject, SpawnLocationBonus, Quaternion.identity);
				SpawnedBonus.rigidbody2D.AddForce(new Vector2(-1,0) * 400);
			}
		}
	} // end of BonusSpawnTimer
	
	
	public void SpawnMegaBonus()
	{
		// Find spawnlocation
		SpawnLocationBonus = Camera.main.ViewportToWorldPoint(new Vector2 (1,1));
		// Spawned four units above the top-right corner, outside the view.
		SpawnLocationBonus.y = SpawnLocationBonus.y + 4;
		SpawnLocationBonus.z = 1;
		// Spawn
		SpawnedBonus = (GameObject) Instantiate (BonusPointObject, SpawnLocationBonus, Quaternion.identity);
		// Change size
		SpawnedBonus.transform.localScale = new Vector3 (15.0f, 15.0f, 1.0f);
		// Change bonus points
		SpawnedBonus.GetComponent<BonusPointScript>().BonusPoints = 150;
		// Go into Mega Mode
		SpawnedBonus.GetComponent<BonusPointScript>().MegaMode = true;
	} // end of SpawnMegaBonus
} // end of class
