using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads the example's game scene as the example does, from given prefs, and looks into it.</summary>
static class Play
{
	public static StringWriter Trace;

	public static Runner Start(int stage, int sound = 1)
	{
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("Game Stage", stage);
		PlayerPrefs.SetInt("Sound", sound);
		Trace = new StringWriter();
		return new Runner(Trace);
	}

	public static T Find<T>(string tag) where T : Component
	{
		GameObject go = GameObject.FindGameObjectWithTag(tag);
		return go == null ? null : go.GetComponentInChildren<T>();
	}

	public static KnightController Knight { get { return Find<KnightController>("Player"); } }
	public static DamageController Damage { get { return Find<DamageController>("Player"); } }
	public static EnvironmentController Environment { get { return Find<EnvironmentController>("EnvironmentController"); } }
	public static ObstacleController Obstacles { get { return Find<ObstacleController>("EnvironmentController"); } }
	public static ScoreController Score { get { return Find<ScoreController>("GameController"); } }
	public static PowerupSlotsController Slots { get { return Find<PowerupSlotsController>("PowerupSlots"); } }
	public static AdController Ads { get { return Find<AdController>("MainCamera"); } }

	/// <summary>No shots and no rocks, so a test meets only what it makes.</summary>
	public static void Quiet()
	{
		Obstacles.ActivateArrows = false;
		Obstacles.ActivateCannonballs = false;
		Environment.RockSpawnChance = 0;
	}

	/// <summary>An arrow or cannonball from the spawner's prefab, placed and aimed as the spawner does.</summary>
	public static GameObject Shoot(bool arrow, float x, float y, bool right)
	{
		GameObject shot = (GameObject)Object.Instantiate(arrow ? Obstacles.Arrow : Obstacles.Cannonball, new Vector3(x, y, 1), Quaternion.identity);
		if (arrow) shot.GetComponentInChildren<ArrowController>().DirectionRight = right;
		else
		{
			shot.GetComponentInChildren<CannonballController>().DirectionRight = right;
			shot.GetComponentInChildren<CannonballController>().ShootingSpeed = Obstacles.CannonballShootingSpeed;
		}
		return shot;
	}

	/// <summary>A rock on the tile at the middle of the view, as the environment places one.</summary>
	public static GameObject RockAhead()
	{
		GameObject tile = GameObject.FindGameObjectsWithTag("Ground").OrderBy(t => System.Math.Abs(t.transform.position.x)).First();
		GameObject rock = (GameObject)Object.Instantiate(Environment.Rock, tile.transform.position + new Vector3(0, 0.7f, -0.1f), Quaternion.identity);
		rock.transform.parent = tile.transform;
		return rock;
	}

	/// <summary>How often the game scene was loaded since the run started.</summary>
	public static int Loads() { return Regex.Matches(Trace.ToString(), "level 3 loaded").Count; }

	public static Vector3 View(float x, float y) { return Camera.main.ViewportToWorldPoint(new Vector3(x, y, 0)); }
}
