/*
 * Drives the game scene frame by frame through the Play helpers and checks obstacles: terrain
 * tiles and what grows on them, arrows and cannonballs with their edge pointers, the levels that
 * scoring raises, shot speed against ground speed, and whether a hit ends in death or a
 * deflection. Most tests call Play.Quiet first, so only the shots and rocks a test makes itself
 * appear. Setting Immortal or Enlarged on the knight decides whether a contact kills.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Terrain, shots, levels, hits and death.</summary>
public class ObstacleTests
{
	/// <summary>
	/// Strips the "(Clone)" suffix so instantiated tiles and children compare by prefab name, e.g.
	/// "Ground_1(Clone)" becomes "Ground_1".
	/// </summary>
	static string Kind(GameObject go) { return go.name.Replace("(Clone)", ""); }

	[Fact]
	public void TerrainBringsGroundTypesHillsBridgesSpacedRocksTreesPowerupsAndCloudsAndTilesLeave()
	{
		Runner run = Play.Start(7);
		Play.Quiet();
		// Immortality keeps the knight alive for all 6000 frames, and a rock chance of 100 puts a
		// rock wherever one is allowed, which the spacing and placement checks below need.
		Play.Damage.Immortal = true;
		Play.Environment.RockSpawnChance = 100;
		HashSet<string> kinds = new HashSet<string>();
		HashSet<GameObject> powerups = new HashSet<GameObject>(), clouds = new HashSet<GameObject>();
		List<double> powerupTimes = new List<double>();
		float lowestKnight = 10, highestKnight = -10;
		for (int frame = 0; frame < 6000; frame++)
		{
			run.Frame();
			foreach (GameObject tile in GameObject.FindGameObjectsWithTag("Ground"))
			{
				kinds.Add(Kind(tile));
				// A tile that drifts past the left edge must be gone before it lies more than 2.1
				// units beyond it.
				Assert.True(tile.transform.position.x > Play.View(0, 0).x - 2.1f);
				// Children are recorded as "Tile/Child", so the checks below can tell which
				// decorations appear on which ground type.
				for (int i = 0; i < tile.transform.childCount; i++) kinds.Add(Kind(tile) + "/" + Kind(tile.transform.GetChild(i).gameObject));
			}
			List<float> rocks = GameObject.FindGameObjectsWithTag("Rock").Select(r => r.transform.position.x).OrderBy(x => x).ToList();
			// Neighbouring rocks must sit more than 5 × 1.2 − 0.01 = 5.99 units apart.
			for (int i = 1; i < rocks.Count; i++) Assert.True(rocks[i] - rocks[i - 1] > 5 * 1.2f - 0.01f);
			foreach (GameObject powerup in GameObject.FindGameObjectsWithTag("Powerup"))
				if (powerups.Add(powerup)) powerupTimes.Add(Engine.time);
			foreach (CloudController cloud in Engine.Live<CloudController>()) clouds.Add(cloud.gameObject);
			lowestKnight = System.Math.Min(lowestKnight, Play.Knight.transform.position.y);
			highestKnight = System.Math.Max(highestKnight, Play.Knight.transform.position.y);
		}
		Assert.Superset(new HashSet<string> { "Ground_1", "Ground_2", "Ground_3", "Ground_4", "Ground_5", "Ground_1/Tree_Grass", "Ground_5/SnowRock", "Bridge/Water" }, kinds);
		Assert.Contains(kinds, k => k.EndsWith("_HillLeft"));
		// Substring(0, 8) takes the ground type, so "Ground_3_HillRight/Ground_3_UnderHill"
		// passes: the right hill piece must carry an under-hill child of its own type.
		Assert.Contains(kinds, k => k.StartsWith("Ground_") && k.EndsWith("_HillRight/" + k.Substring(0, 8) + "_UnderHill"));
		// Rocks must never appear on the fifth ground type or on bridges.
		Assert.Empty(kinds.Intersect(new[] { "Ground_5/Rock", "Bridge/Rock", "Bridge/SnowRock" }));
		Assert.True(highestKnight - lowestKnight > 0.6f, "ramps lift the knight onto hills");
		Assert.NotEmpty(powerupTimes);
		for (int i = 1; i < powerupTimes.Count; i++) Assert.True(powerupTimes[i] - powerupTimes[i - 1] >= 20);
		// The number of distinct clouds seen must lie between 120 / 5 = 24 and 120 / 2 + 1 = 61.
		Assert.InRange(clouds.Count, 120 / 5, 120 / 2 + 1);
	}

	[Fact]
	public void ShotsComeFromBothSidesWithAnEdgePointerArrowsStickInTheGroundAndShotsThatLeaveAreRemoved()
	{
		Runner run = Play.Start(7);
		Play.Damage.Immortal = true;
		// With both Immortal and Enlarged set, hits are deflected rather than fatal, as the theory
		// test below shows, so shooting goes on for all 3000 frames.
		Play.Knight.Enlarged = true;
		HashSet<bool> arrowSides = new HashSet<bool>(), ballSides = new HashSet<bool>();
		bool stuck = false;
		HashSet<PointerController> placed = new HashSet<PointerController>();
		for (int frame = 0; frame < 3000; frame++)
		{
			run.Frame();
			float left = Play.View(0, 0).x, right = Play.View(1, 0).x;
			foreach (ArrowController arrow in Engine.Live<ArrowController>())
			{
				arrowSides.Add(arrow.DirectionRight);
				// An arrow counts as stuck once its collider is off and its parent's parent is a
				// tile tagged Ground.
				stuck |= !arrow.collider2D.enabled && arrow.transform.parent.parent != null && arrow.transform.parent.parent.tag == "Ground";
				Assert.InRange(arrow.transform.position.x, left - 3, right + 3);
			}
			foreach (CannonballController ball in Engine.Live<CannonballController>())
			{
				ballSides.Add(ball.DirectionRight);
				Assert.InRange(ball.transform.position.x, left - 3, right + 3);
			}
			foreach (PointerController pointer in Engine.Live<PointerController>())
			{
				float obstacleX = pointer.transform.parent.GetChild(0).position.x;
				// On the first frame an off-screen obstacle's pointer is seen, the pointer is only
				// recorded in placed. From the next frame on, it must sit at 5% of the view's
				// width for an obstacle past the left edge, or at 95% for one past the right edge,
				// to two decimal places.
				if ((obstacleX < left - 0.5f || obstacleX > right + 0.5f) && !placed.Add(pointer))
					Assert.Equal(obstacleX < left ? Play.View(0.05f, 0).x : Play.View(0.95f, 0).x, pointer.transform.position.x, 2);
			}
		}
		Assert.Equal(2, arrowSides.Count);
		Assert.Equal(2, ballSides.Count);
		Assert.True(stuck);
		Assert.Contains("ArrowHitGround", run.Sounds);
		Assert.Contains("CannonShot", run.Sounds);
	}

	[Fact]
	public void EveryHundredPointsIsALevelThatShortensTheShotTimes()
	{
		Runner run = Play.Start(7);
		Play.Quiet();
		run.Frame();
		// Setting the score directly crosses the threshold: at 100 the level is 1 and the arrow
		// time drops to 4.
		Play.Score.CurrentScore = 100;
		run.Wait(0.1f);
		Assert.Equal(1, Play.Obstacles.DifficultyLevel);
		Assert.Contains("Level 1", Runner.TextsShowing());
		Assert.Equal(4, Play.Obstacles.ArrowShotTime);
		// At 250 the level is 2, the arrow time 2 and the cannonball time 3. Only the newest
		// banner shows, but LevelUp has played twice in all.
		Play.Score.CurrentScore = 250;
		run.Wait(0.1f);
		Assert.Equal(2, Play.Obstacles.DifficultyLevel);
		Assert.Equal(2, Play.Obstacles.ArrowShotTime);
		Assert.Equal(3, Play.Obstacles.CannonballShotTime);
		Assert.Equal(new[] { "Level 2" }, Runner.TextsShowing());
		Assert.Equal(2, run.Sounds.Count(s => s == "LevelUp"));
		run.Wait(5.1f);
		Assert.Empty(Runner.TextsShowing());
	}

	[Fact]
	public void ObstacleSpeedFollowsTheGroundSpeed()
	{
		Runner run = Play.Start(7);
		Play.Quiet();
		// A leftward cannonball just inside the right edge, so its velocity can be read before it
		// leaves the view.
		GameObject shot = Play.Shoot(false, Play.View(1, 0).x - 1, 0, false);
		run.Wait(1.2f);
		Rigidbody2D ball = shot.GetComponentInChildren<Rigidbody2D>();
		// The spawner's speed less 0.8 of three times the ground's relative speed-up.
		Assert.Equal(-5 - 0.6f * (Play.Environment.GroundSpeed - 4), ball.velocity.x, 2);
		// Sprint lifts the ground speed above 8, and the ball's velocity must follow the same
		// formula: at a ground speed of 4 it is −5, and at 9 it is −5 − 0.6 × 5 = −8.
		Play.Environment.SprintMode(true, 1);
		run.Wait(0.1f);
		Assert.True(Play.Environment.GroundSpeed > 8);
		Assert.Equal(-5 - 0.6f * (Play.Environment.GroundSpeed - 4), ball.velocity.x, 2);
	}

	[Fact]
	public void AnArrowKillsTheKnightTheWreckFliesOffTheGroundStopsAndTheButtonsAreDisabled()
	{
		Runner run = Play.Start(7);
		Play.Quiet();
		run.Wait(0.5f);
		Play.Shoot(true, -5.5f, -1.4f, true);
		run.Wait(1.5f);
		// Play.Knight returns null once nothing tagged Player holds a KnightController.
		Assert.Null(Play.Knight);
		Assert.Contains("ArrowHitDeath", run.Sounds);
		Transform wreck = Engine.Live<DeadKnightController>().Single().transform;
		Transform princess = Engine.Live<PrincessFallScript>().Single().transform;
		Assert.Equal("DeadKnight(Clone)", wreck.name);
		Assert.True(Play.Environment.StopGround);
		Assert.Equal(0, Play.Environment.GroundSpeed);
		Assert.False(Play.Obstacles.ActivateArrows);
		Assert.True(Play.Find<PowerupButtonController>("PowerupSlots").ButtonDisabled);
		Assert.True(Play.Find<PauseButtonController>("PauseButton").ButtonDisabled);
		// The wreck and the princess must each move right by more than 0.5 units in half a second,
		// even though the ground has stopped.
		float wreckX = wreck.position.x, princessX = princess.position.x;
		run.Wait(0.5f);
		Assert.True(wreck.position.x > wreckX + 0.5f);
		Assert.True(princess.position.x > princessX + 0.5f);
	}

	[Fact]
	public void LeavingTheViewKillsTheKnight()
	{
		Runner run = Play.Start(7);
		Play.Quiet();
		run.Frame();
		// Moving the knight high and to the left puts him outside the view.
		Play.Knight.transform.position = new Vector3(-3, 9, 0);
		run.Wait(0.1f);
		Assert.Null(Play.Knight);
	}

	[Theory]
	[InlineData("shrunk arrow")]
	[InlineData("immortal, arrow")]
	[InlineData("enlarged, cannonball")]
	[InlineData("shrunk cannonball")]
	public void ShrunkShotsAndAnEnlargedOrImmortalKnightDeflectTheShotInsteadOfDying(string hit)
	{
		Runner run = Play.Start(7);
		Play.Quiet();
		run.Wait(0.5f);
		// The last word of the case name picks the shot kind, and the first word picks the
		// knight's state.
		GameObject shot = Play.Shoot(hit.EndsWith("arrow"), -5.5f, -1.4f, true);
		if (hit == "shrunk arrow") shot.GetComponentInChildren<ArrowController>().Shrinked(2);
		if (hit == "shrunk cannonball") shot.GetComponentInChildren<CannonballController>().Shrinked(2);
		Play.Damage.Immortal = hit.StartsWith("immortal");
		Play.Knight.Enlarged = hit.StartsWith("enlarged");
		Collider2D collider = shot.GetComponentInChildren<Collider2D>();
		Rigidbody2D body = shot.GetComponentInChildren<Rigidbody2D>();
		run.Wait(1.5f);
		Assert.NotNull(Play.Knight);
		// A deflected shot has its collider off and moves left, against the rightward direction it
		// was fired in.
		Assert.False(collider.enabled);
		Assert.True(body.velocity.x < 0);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ARockKillsTheKnightUnlessHeIsImmortalThenItBreaksIntoFourPieces(bool immortal)
	{
		Runner run = Play.Start(7);
		Play.Quiet();
		run.Frame();
		Play.Damage.Immortal = immortal;
		// The rock goes on the tile nearest x = 0, in the knight's path within the two-second
		// wait.
		Play.RockAhead();
		run.Wait(2);
		Assert.Equal(immortal, Play.Knight != null);
		// Only a broken rock leaves RockPiece bodies, four of them; a fatal hit leaves none.
		Assert.Equal(immortal ? 4 : 0, Engine.Live<Rigidbody2D>().Count(b => b.name == "RockPiece(Clone)"));
		Assert.Contains(immortal ? "RockBreak" : "ArrowHitDeath", run.Sounds);
	}
}
