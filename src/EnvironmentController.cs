/*
 * Generates and scrolls an endless strip of ground tiles for a side-scroller, with random trees,
 * rocks, powerups, hills, bridges and background clouds. Start fills the screen with type-1 tiles
 * placed leftward from the right edge. Each physics step, FixedUpdate gathers every object tagged
 * "Ground", NewGroundCheck appends one tile past the rightmost one once it nears the screen edge,
 * and then all tiles are translated left. A new tile is either flat (CreateGoundtype) or part of a
 * hill (SpawnHill), and both read the shared CurrentGroundType and hill-state fields. Update picks
 * the next ground type and run length, spawns clouds on a timer, and passes the current speed
 * ratio to the score and obstacle scripts. The PlayerPrefs keys "Pause" and "Game Stage" gate
 * movement and spawning.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnvironmentController : MonoBehaviour {
	/// <summary>
	/// Ground_1 to Ground_5 are the flat tiles for ground types 1 to 5 in CreateGoundtype; each
	/// _HillLeft, _HillRight and _UnderHill set belongs to the same type number in SpawnHill.
	/// </summary>
	public GameObject Ground_1;
	public GameObject Ground_2;
	public GameObject Ground_3;
	public GameObject Ground_4;
	public GameObject Ground_5;
	public GameObject Ground_1_HillLeft;
	public GameObject Ground_1_HillRight;
	public GameObject Ground_1_UnderHill;
	
	public GameObject Ground_2_HillLeft;
	public GameObject Ground_2_HillRight;
	public GameObject Ground_2_UnderHill;
	
	public GameObject Ground_3_HillLeft;
	public GameObject Ground_3_HillRight;
	public GameObject Ground_3_UnderHill;
	
	public GameObject Ground_4_HillLeft;
	public GameObject Ground_4_HillRight;
	public GameObject Ground_4_UnderHill;
	
	public GameObject Ground_5_HillLeft;
	public GameObject Ground_5_HillRight;
	public GameObject Ground_5_UnderHill;
	
	public GameObject Rock;
	public GameObject SnowRock;
	public GameObject Powerup;
	/// <summary>
	/// Used as the tile for ground type 100, and Water is hung beneath it.
	/// </summary>
	public GameObject Bridge;
	public GameObject Water;
	/// <summary>
	/// Horizontal spacing between neighbouring tile centres, used both for placement and for the
	/// spawn threshold.
	/// </summary>
	public float GroundWidth;
	public float GroundYPos;
	/// <summary>
	/// Upper bound for the random type pick in Update. Values above 5 produce types with no case,
	/// which only log a message.
	/// </summary>
	public int NrOfGroundTypes;
	/// <summary>
	/// Inclusive range for how many tiles one ground type lasts, counted down by GroundsToCreate.
	/// </summary>
	public int TypeDurationMin;
	public int TypeDurationMax;
	/// <summary>
	/// Percent chance for each new tile to start a hill, checked only after at least 5 flat tiles.
	/// </summary>
	public float HillSpawnChance;
	public int HillLengthMin;
	/// <summary>
	/// Random.Range on ints excludes the max, so HillLengthMin 3 and HillLengthMax 6 give hill tops
	/// of 3 to 5 tiles.
	/// </summary>
	public int HillLengthMax;
	/// <summary>
	/// Recomputed every physics step, and set to 0 while paused or stopped. Tiles move 0.01 *
	/// GroundSpeed per step.
	/// </summary>
	public float GroundSpeed;
	public bool StopGround;
	
	public GameObject Tree_Grass;
	public GameObject Tree_Sand;
	public GameObject Tree_Snow;
	public GameObject Boulder;
	/// <summary>
	/// These chances are percentages. They are scaled by 0.01 before being compared with
	/// Random.value.
	/// </summary>
	public float TreeSpawnChance;
	public float RockSpawnChance;
	/// <summary>
	/// After a rock, at least this many following tiles get no rock. With 2, a rock on tile 0
	/// blocks tiles 1 and 2, and tile 3 can have one again.
	/// </summary>
	public int MinRockSpacing;
	public bool RockSpawnEnabled;
	public float PowerupSpawnChance;
	/// <summary>
	/// Seconds after a powerup spawns during which no further powerup can appear.
	/// </summary>
	public float PowerupTimeLimit;
		
	public GameObject Cloud_1;
	public GameObject Cloud_2;
	public GameObject Cloud_3;
	/// <summary>
	/// Seconds between clouds, drawn at random from this float range after each cloud.
	/// </summary>
	public float CloudSpawnTimeMin;
	public float CloudSpawnTimeMax;	
	public float CloudYPosMin;
	public float CloudYPosMax;
	
	/// <summary>
	/// Inclusive range for how many bridge tiles one bridge run lasts.
	/// </summary>
	public int BridgeDurationMin;
	public int BridgeDurationMax;
	/// <summary>
	/// Percent chance for a bridge when a run ends, considered only while a hill top is being built
	/// (HillStage 1).
	/// </summary>
	public float BridgespawnChance;
	
	/// <summary>
	/// Base speed captured in Start. It is the reference for the speed ratio sent to other scripts
	/// and for the sprint bonus.
	/// </summary>
	private float InitialGroundSpeed;
	private float InitialRockSpawnChance;
	private float InitialPowerupSpawnChance;
	private float RightEdgeScreen;
	private float ScreenWidth;
	/// <summary>
	/// Tile count needed to span the screen width, rounded up.
	/// </summary>
	private float Nr_NeccGroundsInScreen;
	private float CalcXPos;
	/// <summary>
	/// 1 to 5 selects a ground set and 100 selects the bridge.
	/// </summary>
	private int CurrentGroundType;
	/// <summary>
	/// Tiles left in the current run. It is decremented only in CreateGoundtype, so hill slopes
	/// don't consume it.
	/// </summary>
	private int GroundsToCreate;
	private GameObject[] GroundsInScene;
	private Vector3 CurrentGroundPos;
	private Vector3 MostRightGroundPos;

	private GameObject LastInstantiatedGround;
	private GameObject InstantiatedRock;
	private GameObject InstantiatedPowerup;
	private GameObject InstantiatedTree;
	private GameObject InstantiatedUnderGround;
	/// <summary>
	/// True from a rock spawn until MinRockSpacing + 1 tiles have been counted. While true it also
	/// blocks powerups.
	/// </summary>
	private bool RockSpawned;
	private bool TutorialRockSpawned;
	private bool TutorialPowerupSpawned;
	private int RockSpawnedCounter;
	private bool PowerupStop;
	
	private GameObject Background;
	private bool SpawnCloud;
	private GameObject LastSpawnedCloud;
	private float CloudYPos;
	private float CloudTypeChance;
	private CloudController[] CloudScripts;
	
	private float SprintSpeed;
	private float AdditionalWalkSpeed;
	private ScoreController ScoreScript;
	private bool HillSpawning;
	/// <summary>
	/// Hill phase: 0 places a rising slope, 1 places top tiles, 2 places falling slopes.
	/// </summary>
	private int HillStage;
	/// <summary>
	/// Number of 0.7-unit steps the current hill level sits above GroundYPos.
	/// </summary>
	private int CurrentHeight;
	private int CurrentLength;
	private int HillHeight;
	private int HillLength;
	/// <summary>
	/// Index along the hill top where a height-2 hill steps up a second time. It is set to -1 once
	/// used.
	/// </summary>
	private int SecondLevelStart;
	private bool SecondLevelStartChosen;
	/// <summary>
	/// Flat tiles since the last hill. A new hill needs at least 5.
	/// </summary>
	private int NormalGroundsCreated;
	
	
	void Start () {				
		// World x of the right screen edge at the camera's bottom row. New tiles and clouds are
		// positioned from it.
		RightEdgeScreen = Camera.main.ViewportToWorldPoint (new Vector2 (1, 0)).x;
		ScreenWidth = Camera.main.ViewportToWorldPoint (new Vector2 (1, 0)).x - Camera.main.ViewportToWorldPoint (new Vector2 (0, 0)).x;

		if (NrOfGroundTypes > 5) {
			Debug.Log ("NrOfGroundTypes is filled in wrong");
		}
		
		// Example: a screen 17.8 units wide with GroundWidth 2 gives 8.9, which rounds up to 9
		// tiles.
		Nr_NeccGroundsInScreen = ScreenWidth / GroundWidth;
		Nr_NeccGroundsInScreen = Mathf.Ceil (Nr_NeccGroundsInScreen);
		
		for (int i = 0; i < Nr_NeccGroundsInScreen; i++) {
			// Tile centres run leftward from half a tile inside the right edge: right - 1, right -
			// 3, and so on for width 2.
			CalcXPos = RightEdgeScreen - (GroundWidth / 2) - (i * GroundWidth);
			LastInstantiatedGround = Instantiate(Ground_1, new Vector3 (CalcXPos, GroundYPos, 0.5f), Quaternion.identity) as GameObject;
			
			// The opening tiles use a fixed 15% tree chance instead of TreeSpawnChance. Each tree
			// is parented to its tile so it scrolls with it.
			if (Random.value <= 0.15f) {
				InstantiatedTree = Instantiate(Tree_Grass, new Vector3 (CalcXPos, GroundYPos + 1.7f, 2f), Quaternion.identity) as GameObject;
				InstantiatedTree.transform.parent = LastInstantiatedGround.transform;
			}
		}	
		
		InitialGroundSpeed = GroundSpeed;
		InitialRockSpawnChance = RockSpawnChance;
		InitialPowerupSpawnChance = PowerupSpawnChance;
		
		Background = GameObject.FindGameObjectWithTag("Background");
		
		// The score script is looked up only outside the menu scene. It stays null there, and
		// Update then skips the score update.
		if (Application.loadedLevelName != "S01 Menu") {
			ScoreScript = GameObject.FindGameObjectWithTag("GameController").GetComponentInChildren<ScoreController>();
		}	
		
		SpawnCloud = true;
		RockSpawnEnabled = true;
		// The first run is type 1 and lasts TypeDurationMin tiles.
		GroundsToCreate = TypeDurationMin;
		CurrentGroundType = 1;
	}
	
	void Update () {
		if (GroundsToCreate <= 0) {
			// A bridge can only start while a hill top is being laid, which makes SpawnHill build
			// the bridge as raised top tiles.
			if (Random.value <= (BridgespawnChance / 100) && HillStage == 1) {
				CurrentGroundType = 100;
				GroundsToCreate = Random.Range (BridgeDurationMin, BridgeDurationMax + 1);
			} else {
				CurrentGroundType = Random.Range (1, NrOfGroundTypes + 1);
				GroundsToCreate = Random.Range (TypeDurationMin, TypeDurationMax + 1);
			}
			
		} 
		
		// While paused SpawnCloud stays true, so a cloud appears as soon as the game resumes.
		if (SpawnCloud && PlayerPrefs.GetInt ("Pause") == 0) {
			CloudYPos = Random.Range (CloudYPosMin, CloudYPosMax);
			CloudTypeChance = Random.value;
			
			// Random.value is split into thirds to choose among the three cloud prefabs, each
			// spawned one unit past the right edge.
			if (CloudTypeChance <= 0.33f) {
				LastSpawnedCloud = Instantiate(Cloud_1, new Vector3 (RightEdgeScreen + 1, CloudYPos, 0), Quaternion.identity) as GameObject;
			} 
			
			if (CloudTypeChance > 0.33f && CloudTypeChance <= 0.66f) {
				LastSpawnedCloud = Instantiate(Cloud_2, new Vector3 (RightEdgeScreen + 1, CloudYPos, 0), Quaternion.identity) as GameObject;
			}
			
			if (CloudTypeChance > 0.66f) {
				LastSpawnedCloud = Instantiate(Cloud_3, new Vector3 (RightEdgeScreen + 1, CloudYPos, 0), Quaternion.identity) as GameObject;
			}
			
			// Clouds go under Background, so SpeedChange can find their CloudController components
			// there.
			LastSpawnedCloud.transform.parent = Background.transform;
			SpawnCloud = false;
			// Prevents further clouds until CloudSpawnTimer sets SpawnCloud back after a random
			// delay.
			StartCoroutine("CloudSpawnTimer");
		}

		if (ScoreScript != null) {
			// Sends the relative speed gain. Example: initial 4 and current 6 give 0.5, so the
			// score receives 0.175 and obstacles receive 1.5. When GroundSpeed is 0, the values
			// become -0.35 and -3.
			ScoreScript.CountingSpeedChange ( ((GroundSpeed - InitialGroundSpeed) / InitialGroundSpeed) * 0.35f);
		}
	
		if (GetComponentInChildren<ObstacleController>() != null) {
			GetComponentInChildren<ObstacleController>().ChangeObstacleSpeed ( ((GroundSpeed - InitialGroundSpeed) / InitialGroundSpeed) * 3f);
		}	
	}
	
	IEnumerator CloudSpawnTimer() {
		yield return new WaitForSeconds(Random.Range (CloudSpawnTimeMin,CloudSpawnTimeMax));
		SpawnCloud = true;
	}
	
	void FixedUpdate () {
	// The tile list must be fresh before NewGroundCheck looks for the rightmost tile.
	GroundsInScene = GameObject.FindGameObjectsWithTag ("Ground");
	
		NewGroundCheck();
	
		if (!StopGround && PlayerPrefs.GetInt ("Pause") == 0) {		
			// Queried again so the move loop also sees the tile NewGroundCheck may have just
			// added.
			GroundsInScene = GameObject.FindGameObjectsWithTag ("Ground");
			// Walk and sprint bonuses are added to the base speed here. They come from SpeedChange
			// and SprintMode.
			GroundSpeed = InitialGroundSpeed + AdditionalWalkSpeed + SprintSpeed;
			
			for (var i = 0; i < GroundsInScene.Length; i++ ) 
			{
				if (GroundsInScene[i] != null) {
					// Translate moves each tile in its local space, and its trees, rocks and
					// underfill children follow it.
					GroundsInScene[i].transform.Translate( (new Vector3 (-0.01f,0,0)) * GroundSpeed);	
				}	
			}
		} else {
			GroundSpeed = 0;
		}
	}
	
	void NewGroundCheck () {
		// Finds the tile with the largest x. If no tile is tagged Ground, the previous value is
		// kept.
		for (int i = 0; i < GroundsInScene.Length; i++ ) 
		{
			if (i == 0) {
				MostRightGroundPos = GroundsInScene[i].transform.position;
			} else {
				CurrentGroundPos = GroundsInScene[i].transform.position;
				if (CurrentGroundPos.x > MostRightGroundPos.x) {
					MostRightGroundPos = CurrentGroundPos;
				}
			}
		}
		
		// Tile centres are on the grid, so this is true once the rightmost tile's right edge has
		// scrolled inside the screen edge. At most one tile is added per physics step.
		if (MostRightGroundPos.x < RightEdgeScreen + (0.5 * GroundWidth)) {
			// HillSpawning keeps routing every new tile to SpawnHill until the hill is finished.
			if ((Random.value < HillSpawnChance / 100 && NormalGroundsCreated >= 5) || HillSpawning) {
				if (!HillSpawning) {
					// Height is 1 or 2 because the int max of Random.Range is exclusive.
					HillHeight = Random.Range (1,3);	
					HillLength = Random.Range (HillLengthMin,HillLengthMax);
					NormalGroundsCreated = 0;
				}
				HillSpawning = true;
				SpawnHill(MostRightGroundPos.x + GroundWidth, GroundYPos, HillHeight, HillLength);
			
			} else if (!HillSpawning) {
				
				CreateGoundtype (MostRightGroundPos.x + GroundWidth, GroundYPos);			
				NormalGroundsCreated++;
				
			}		
		}
	}
	
	void CreateGoundtype (float LocationX, float LocationY) {
		// Each case places the flat tile for the current type and counts it against the run. Type
		// 100 places the bridge 0.45 units higher.
		switch (CurrentGroundType) {
			case 1:	
				LastInstantiatedGround = Instantiate(Ground_1, new Vector3 (LocationX, LocationY, 0.5f), Quaternion.identity) as GameObject;	
				GroundsToCreate--;
				break;
			case 2:	
				LastInstantiatedGround = Instantiate(Ground_2, new Vector3 (LocationX, LocationY, 0.5f), Quaternion.identity) as GameObject;	
				GroundsToCreate--;
				break;
			case 3:	
				LastInstantiatedGround = Instantiate(Ground_3, new Vector3 (LocationX, LocationY, 0.5f), Quaternion.identity) as GameObject;	
				GroundsToCreate--;
				break;
			case 4:	
				LastInstantiatedGround = Instantiate(Ground_4, new Vector3 (LocationX, LocationY, 0.5f), Quaternion.identity) as GameObject;	
				GroundsToCreate--;
				break;
			case 5:	
				LastInstantiatedGround = Instantiate(Ground_5, new Vector3 (LocationX, LocationY, 0.5f), Quaternion.identity) as GameObject;	
				GroundsToCreate--;
				break;
			case 100:	
				LastInstantiatedGround = Instantiate(Bridge, new Vector3 (LocationX, LocationY + 0.45f, 0.5f), Quaternion.identity) as GameObject;	
				GroundsToCreate--;
				break;
			default: Debug.Log ("No groundtype has been given");
				break;
		}
		
		//spawn rock
		if (PlayerPrefs.GetInt("Game Stage") == 1 && TutorialRockSpawned == false) {
			RockSpawnChance = 100;
		}
		
		if (Random.value <= RockSpawnChance * 0.01f && RockSpawned == false) {
			// Rocks spawn only in stage 1 or from stage 4 on. They never spawn on bridge tiles,
			// and type 5 uses the snow variant.
			if (PlayerPrefs.GetInt("Game Stage") == 1 || PlayerPrefs.GetInt("Game Stage") >= 4) {
				if (RockSpawnEnabled == true && CurrentGroundType != 100) {
					if (CurrentGroundType != 5) {
						InstantiatedRock = Instantiate(Rock, new Vector3 (LocationX, LocationY + 0.7f, 0.4f), Quaternion.identity) as GameObject;
					} else {
						InstantiatedRock = Instantiate(SnowRock, new Vector3 (LocationX, LocationY + 0.7f, 0.4f), Quaternion.identity) as GameObject;
					}
					InstantiatedRock.transform.parent = LastInstantiatedGround.transform;
					
					RockSpawned = true;
				}
			}
		}
		
		if (RockSpawned) {
			// The counter increments on the spawning tile too, which is why the reset waits for
			// MinRockSpacing + 1.
			RockSpawnedCounter++;
			if (PlayerPrefs.GetInt("Game Stage") == 1) {
				// The forced chance is restored once the tutorial rock has appeared.
				RockSpawnChance = InitialRockSpawnChance;
				TutorialRockSpawned = true;
				}
		}
		
		if (RockSpawnedCounter >= MinRockSpacing + 1) {
			RockSpawned = false;
			RockSpawnedCounter = 0;
		}
			
		//spawn powerup
		if (PlayerPrefs.GetInt("Game Stage") == 4 && TutorialPowerupSpawned == false) {
			PowerupSpawnChance = 100;
		}
		
		// A powerup needs stage 4 or later, no rock spacing in progress, and PowerupTimer not
		// running.
		if (Random.value <= PowerupSpawnChance * 0.01f && RockSpawned == false && PowerupStop == false && PlayerPrefs.GetInt("Game Stage") >= 4) {
			InstantiatedPowerup = Instantiate(Powerup, new Vector3 (LocationX, LocationY + 0.8f, 0.4f), Quaternion.identity) as GameObject;
			InstantiatedPowerup.transform.parent = LastInstantiatedGround.transform;
			
			StartCoroutine("PowerupTimer");
			
			
			if (PlayerPrefs.GetInt("Game Stage") == 4) {
				PowerupSpawnChance = InitialPowerupSpawnChance;
				TutorialPowerupSpawned = true;
			}
		}
		
		//spawn tree
		if (Random.value <= TreeSpawnChance * 0.01f) {
			if (CurrentGroundType == 1) {
				InstantiatedTree = Instantiate(Tree_Grass, new Vector3 (LocationX,LocationY + 1.7f, 2f), Quaternion.identity) as GameObject;
			}
			if (CurrentGroundType == 2) {
				InstantiatedTree = Instantiate(Tree_Sand, new Vector3 (LocationX,LocationY + 1.75f, 2f), Quaternion.identity) as GameObject;
			}
			if (CurrentGroundType == 3 || CurrentGroundType == 4) {
				InstantiatedTree = Instantiate(Boulder, new Vector3 (LocationX,LocationY + 1.35f, 2f), Quaternion.identity) as GameObject;
			}
			if (CurrentGroundType == 5) {
				InstantiatedTree = Instantiate(Tree_Snow, new Vector3 (LocationX,LocationY + 1.75f, 2f), Quaternion.identity) as GameObject;
			}
			
			if (InstantiatedTree != null) {
				InstantiatedTree.transform.parent = LastInstantiatedGround.transform;
			}
			
		}
		
	}
	
	IEnumerator PowerupTimer() {
		// PowerupStop blocks further powerups for PowerupTimeLimit seconds.
		PowerupStop = true;
		yield return new WaitForSeconds(PowerupTimeLimit);
		PowerupStop = false;
	}
	
	void SpawnHill (float LocationX, float LocationY, int HillHeight, int HillLength) {
		// For two-level hills the second step-up index is chosen once per hill. HillLength 6 gives
		// indices 0 to 3.
		if ( HillHeight > 1 && !SecondLevelStartChosen) {
			SecondLevelStart = Random.Range(0, HillLength - 2);
			SecondLevelStartChosen = true;
		}
					
		// Returning to stage 0 makes the next tile another rising slope one level higher. Setting
		// -1 keeps this from happening twice.
		if (HillStage == 1 && CurrentLength == SecondLevelStart) {
			HillStage = 0;
			SecondLevelStart = -1;
		}
		
		
		// Bridge tiles skip the slope stages and are always handled as top tiles.
		if (HillStage == 0 && CurrentGroundType != 100) {
			switch (CurrentGroundType) {
			case 1:	
				// Example at CurrentHeight 0: the slope sits at GroundYPos + 0.35 with no
				// underfill. At height 1 it sits at GroundYPos + 1.05 with one underfill block at
				// GroundYPos.
				LastInstantiatedGround = Instantiate(Ground_1_HillLeft, new Vector3 (LocationX, LocationY + 0.35f + (CurrentHeight * 0.7f), 0.5f), Quaternion.identity) as GameObject;
				
				for (int k = 0; k < CurrentHeight; k++) {
					InstantiatedUnderGround = Instantiate (Ground_1_UnderHill, new Vector3 (LocationX, LocationY - 0.7f + (CurrentHeight * 0.7f) + k * (-0.7f), 0.5f), Quaternion.identity) as GameObject;
					InstantiatedUnderGround.transform.parent = LastInstantiatedGround.transform;
				}
				
				break;
			case 2:	
				LastInstantiatedGround = Instantiate(Ground_2_HillLeft, new Vector3 (LocationX, LocationY + 0.35f + (CurrentHeight * 0.7f), 0.5f), Quaternion.identity) as GameObject;	
				
				for (int k = 0; k < CurrentHeight; k++) {
					InstantiatedUnderGround = Instantiate (Ground_2_UnderHill, new Vector3 (LocationX, LocationY - 0.7f + (CurrentHeight * 0.7f) + k * (-0.7f), 0.5f), Quaternion.identity) as GameObject;
					InstantiatedUnderGround.transform.parent = LastInstantiatedGround.transform;
				}
				
				break;
			case 3:	
				LastInstantiatedGround = Instantiate(Ground_3_HillLeft, new Vector3 (LocationX, LocationY + 0.35f + (CurrentHeight * 0.7f), 0.5f), Quaternion.identity) as GameObject;	
				
				for (int k = 0; k < CurrentHeight; k++) {
					InstantiatedUnderGround = Instantiate (Ground_3_UnderHill, new Vector3 (LocationX, LocationY - 0.7f + (CurrentHeight * 0.7f) + k * (-0.7f), 0.5f), Quaternion.identity) as GameObject;
					InstantiatedUnderGround.transform.parent = LastInstantiatedGround.transform;
				}
				
				break;
			case 4:	
				LastInstantiatedGround = Instantiate(Ground_4_HillLeft, new Vector3 (LocationX, LocationY + 0.35f + (CurrentHeight * 0.7f), 0.5f), Quaternion.identity) as GameObject;	
				
				for (int k = 0; k < CurrentHeight; k++) {
					InstantiatedUnderGround = Instantiate (Ground_4_UnderHill, new Vector3 (LocationX, LocationY - 0.7f + (CurrentHeight * 0.7f) + k * (-0.7f), 0.5f), Quaternion.identity) as GameObject;
					InstantiatedUnderGround.transform.parent = LastInstantiatedGround.transform;
				}
				
				break;
			case 5:	
				LastInstantiatedGround = Instantiate(Ground_5_HillLeft, new Vector3 (LocationX, LocationY + 0.35f + (CurrentHeight * 0.7f), 0.5f), Quaternion.identity) as GameObject;
				
				for (int k = 0; k < CurrentHeight; k++) {
					InstantiatedUnderGround = Instantiate (Ground_5_UnderHill, new Vector3 (LocationX, LocationY - 0.7f + (CurrentHeight * 0.7f) + k * (-0.7f), 0.5f), Quaternion.identity) as GameObject;
					InstantiatedUnderGround.transform.parent = LastInstantiatedGround.transform;
				}
				
				break;
			default: Debug.Log ("No groundtype has been given");
				break;
			}
			// Raises the level so the following top tiles are placed one 0.7 step higher.
			CurrentHeight++;
			HillStage = 1;
		} else if (HillStage == 1 && (CurrentLength != SecondLevelStart || HillHeight == 1) || CurrentGroundType == 100) {				
			
			// Top tiles go through CreateGoundtype, so they can get rocks, powerups and trees and
			// they count down the run, which can change the type mid-hill.
			CreateGoundtype(LocationX, LocationY + (CurrentHeight * 0.7f));

			switch (CurrentGroundType) {
			case 1:
				
				// Fills the column under the raised tile. Example at height 1: one block at
				// GroundYPos directly beneath a top tile at GroundYPos + 0.7.
				for (int k = 0; k < CurrentHeight; k++) {
					InstantiatedUnderGround = Instantiate (Ground_1_UnderHill, new Vector3 (LocationX, LocationY - 0.7f + (CurrentHeight * 0.7f) + k * (-0.7f), 0.5f), Quaternion.identity) as GameObject;
					InstantiatedUnderGround.transform.parent = LastInstantiatedGround.transform;
				}
				
				break;
			case 2:	

				for (int k = 0; k < CurrentHeight; k++) {
					InstantiatedUnderGround = Instantiate (Ground_2_UnderHill, new Vector3 (LocationX, LocationY - 0.7f + (CurrentHeight * 0.7f) + k * (-0.7f), 0.5f), Quaternion.identity) as GameObject;
					InstantiatedUnderGround.transform.parent = LastInstantiatedGround.transform;
				}
				
				break;
			case 3:	

				for (int k = 0; k < CurrentHeight; k++) {
					InstantiatedUnderGround = Instantiate (Ground_3_UnderHill, new Vector3 (LocationX, LocationY - 0.7f + (CurrentHeight * 0.7f) + k * (-0.7f), 0.5f), Quaternion.identity) as GameObject;
					InstantiatedUnderGround.transform.parent = LastInstantiatedGround.transform;
				}
				
				break;
			case 4:	

				for (int k = 0; k < CurrentHeight; k++) {
					InstantiatedUnderGround = Instantiate (Ground_4_UnderHill, new Vector3 (LocationX, LocationY - 0.7f + (CurrentHeight * 0.7f) + k * (-0.7f), 0.5f), Quaternion.identity) as GameObject;
					InstantiatedUnderGround.transform.parent = LastInstantiatedGround.transform;
				}
				
				break;
			case 5:	

				for (int k = 0; k < CurrentHeight; k++) {
					InstantiatedUnderGround = Instantiate (Ground_5_UnderHill, new Vector3 (LocationX, LocationY - 0.7f + (CurrentHeight * 0.7f) + k * (-0.7f), 0.5f), Quaternion.identity) as GameObject;
					InstantiatedUnderGround.transform.parent = LastInstantiatedGround.transform;
				}
				
				break;
			case 100:	
				
				// Water is hung under the bridge at the bottom of the view, 0.35 units up, so it
				// scrolls with the bridge.
				Vector2 BottomLeft = Camera.main.ViewportToWorldPoint (new Vector2 (0, 0));
				
				InstantiatedUnderGround = Instantiate (Water, new Vector3 (LocationX, BottomLeft.y + 0.35f), Quaternion.identity) as GameObject;
				InstantiatedUnderGround.transform.parent = LastInstantiatedGround.transform;
				
				break;
			default: Debug.Log ("No groundtype has been given");
				break;
			}
			
			CurrentLength++;
			// Once the top reaches HillLength tiles, the descent begins.
			if (CurrentLength >= HillLength) {
				HillStage = 2;
			}
		} else if (HillStage == 2 && CurrentGroundType != 100) {
			switch (CurrentGroundType) {
			case 1:	
				// Falling slopes sit half a step below the current level. At height 1 this is
				// GroundYPos + 0.35 with one underfill block at GroundYPos - 0.7.
				LastInstantiatedGround = Instantiate(Ground_1_HillRight, new Vector3 (LocationX, LocationY - 0.35f + (CurrentHeight * 0.7f), 0.5f), Quaternion.identity) as GameObject;
				
				for (int k = 0; k < CurrentHeight; k++) {
					InstantiatedUnderGround = Instantiate (Ground_1_UnderHill, new Vector3 (LocationX, LocationY - 1.4f + (CurrentHeight * 0.7f) + k * (-0.7f), 0.5f), Quaternion.identity) as GameObject;
					InstantiatedUnderGround.transform.parent = LastInstantiatedGround.transform;
				}
				
				CurrentHeight--;
				break;
			case 2:	
				LastInstantiatedGround = Instantiate(Ground_2_HillRight, new Vector3 (LocationX, LocationY - 0.35f + (CurrentHeight * 0.7f), 0.5f), Quaternion.identity) as GameObject;
				
				for (int k = 0; k < CurrentHeight; k++) {
					InstantiatedUnderGround = Instantiate (Ground_2_UnderHill, new Vector3 (LocationX, LocationY - 1.4f + (CurrentHeight * 0.7f) + k * (-0.7f), 0.5f), Quaternion.identity) as GameObject;
					InstantiatedUnderGround.transform.parent = LastInstantiatedGround.transform;
				}
				
				CurrentHeight--;
				break;
			case 3:	
				LastInstantiatedGround = Instantiate(Ground_3_HillRight, new Vector3 (LocationX, LocationY - 0.35f + (CurrentHeight * 0.7f), 0.5f), Quaternion.identity) as GameObject;
	
				for (int k = 0; k < CurrentHeight; k++) {
					InstantiatedUnderGround = Instantiate (Ground_3_UnderHill, new Vector3 (LocationX, LocationY - 1.4f + (CurrentHeight * 0.7f) + k * (-0.7f), 0.5f), Quaternion.identity) as GameObject;
					InstantiatedUnderGround.transform.parent = LastInstantiatedGround.transform;
				}
				
				CurrentHeight--;
				break;
			case 4:	
				LastInstantiatedGround = Instantiate(Ground_4_HillRight, new Vector3 (LocationX, LocationY - 0.35f + (CurrentHeight * 0.7f), 0.5f), Quaternion.identity) as GameObject;	
				
				for (int k = 0; k < CurrentHeight; k++) {
					InstantiatedUnderGround = Instantiate (Ground_4_UnderHill, new Vector3 (LocationX, LocationY - 1.4f + (CurrentHeight * 0.7f) + k * (-0.7f), 0.5f), Quaternion.identity) as GameObject;
					InstantiatedUnderGround.transform.parent = LastInstantiatedGround.transform;
				}
				
				CurrentHeight--;
				break;
			case 5:	
				LastInstantiatedGround = Instantiate(Ground_5_HillRight, new Vector3 (LocationX, LocationY - 0.35f + (CurrentHeight * 0.7f), 0.5f), Quaternion.identity) as GameObject;
				
				for (int k = 0; k < CurrentHeight; k++) {
					InstantiatedUnderGround = Instantiate (Ground_5_UnderHill, new Vector3 (LocationX, LocationY - 1.4f + (CurrentHeight * 0.7f) + k * (-0.7f), 0.5f), Quaternion.identity) as GameObject;
					InstantiatedUnderGround.transform.parent = LastInstantiatedGround.transform;
				}
				
				CurrentHeight--;
				break;
			default: Debug.Log ("No groundtype has been given");
				break;
			}
			
			// Back at ground level, all hill state is cleared so NewGroundCheck returns to flat
			// tiles and may choose a fresh SecondLevelStart for the next hill.
			if (CurrentHeight <= 0) {
				CurrentLength = 0;
				CurrentHeight = 0;
				HillSpawning = false;
				HillStage = 0;
				SecondLevelStartChosen = false;
			}
		}
	
		
	}
	
	public void SpeedChange (float GroundSpeedChange, float CloudSpeedChange) {
		// Stored here and applied at the next FixedUpdate through the GroundSpeed sum.
		AdditionalWalkSpeed = GroundSpeedChange;
		// Re-queried on each call, so only clouds currently under Background get the new speed.
		CloudScripts = Background.GetComponentsInChildren<CloudController>();
		
		
		for (int i = 0; i < CloudScripts.Length; i++ ) {			
				CloudScripts[i].ChangeSpeed (CloudSpeedChange);
		}
	}
	
	public void SprintMode (bool Activated, float NewSprintSpeed) {
		if (Activated) {
			// The sprint bonus scales with the initial speed. Example: a multiplier of 0.5 on a
			// base of 4 adds 2. A fade-out still running from the last sprint is stopped.
			StopCoroutine("SprintSpeedDecrease");
			SprintSpeed = InitialGroundSpeed * NewSprintSpeed;
		} else {
			// Ending a sprint restores the normal rock chance before the bonus fades out.
			RockSpawnChance = InitialRockSpawnChance;
			
			StartCoroutine("SprintSpeedDecrease");
		}
	}

	IEnumerator SprintSpeedDecrease() {
		// The fade is frame-based: progress rises by 0.01 per frame, so the bonus reaches zero
		// after about 100 frames whatever the frame rate. It ends immediately if the bonus is
		// already 0.
		float InitialSprintSpeed = SprintSpeed;
		float DecreasingProgress = 0;
		
		while (SprintSpeed > 0) {
			SprintSpeed = Mathf.Lerp(InitialSprintSpeed, 0, DecreasingProgress);
			DecreasingProgress = DecreasingProgress + (0.01f);
			yield return null;
		}
		// Rocks are allowed again only after the sprint bonus has fully faded.
		RockSpawnEnabled = true;
	}
	
}
