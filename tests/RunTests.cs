/*
 * Checks the start of a run and the knight's controls through the Play helpers. It covers the
 * fade-in and the scrolling scene, the tutorial steps kept in the "Game Stage" pref and held by
 * the "Pause" pref, sprint speed, and jumps, keys and tilt. Tests that start at stage 0 go through
 * the tutorial, and those at stage 7 skip it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Starting a run, the tutorial and the knight's controls.</summary>
public class RunTests
{
	[Fact]
	public void StartFadesInFillsTheViewScrollsTheGroundDriftsCloudsAndHidesTheBanner()
	{
		Runner run = Play.Start(7);
		run.Frame();
		SpriteRenderer fader = Play.Find<SpriteRenderer>("Fader");
		Assert.True(fader.color.a > 0.9f);
		GameObject[] tiles = GameObject.FindGameObjectsWithTag("Ground");
		// On the first frame the tiles must reach within 0.6 of both view edges, so no gap shows.
		Assert.True(tiles.Min(t => t.transform.position.x) - 0.6f <= Play.View(0, 0).x);
		Assert.True(tiles.Max(t => t.transform.position.x) + 0.6f >= Play.View(1, 0).x);
		float tileX = tiles[0].transform.position.x;
		CloudController cloud = Play.Find<CloudController>("Background");
		float cloudX = cloud.transform.position.x;

		run.Wait(1);
		// One second in, the fader is fully transparent, the first tile has moved more than 1.5
		// units left and the cloud has drifted left.
		Assert.Equal(0, fader.color.a);
		Assert.True(tiles[0].transform.position.x < tileX - 1.5f);
		Assert.True(cloud.transform.position.x < cloudX);
		Assert.False(Play.Ads.BannerShown);
		Assert.Contains("log: Ad banner hidden", Play.Trace.ToString());
	}

	[Fact]
	public void TutorialGoesFromJumpToFlipJumpToMovementHintsAndOnToTheRock()
	{
		Runner run = Play.Start(0);
		run.Frame();
		Assert.Equal(new[] { "JumpHint" }, Runner.TextsShowing());
		// A jump and then a flip jump, half a second apart, move the tutorial from the jump hint
		// to the double-jump hint.
		run.Tap(0.5f, 0.5f);
		run.Wait(0.5f);
		run.Tap(0.5f, 0.5f);
		run.Wait(3.5f);
		Assert.Equal(new[] { "DoubleJumpHint" }, Runner.TextsShowing());
		run.Wait(4);
		Assert.Equal(new[] { "MovementHint" }, Runner.TextsShowing());
		// The pause button stays hidden during the tutorial.
		Assert.False(GameObject.FindGameObjectWithTag("PauseButton").renderer.enabled);
		run.Wait(10.5f);
		Assert.Equal(1, PlayerPrefs.GetInt("Game Stage"));
		Assert.Empty(Runner.TextsShowing());
	}

	[Fact]
	public void TutorialHintsWaitOutTheirLockThenGoOnWithWOrATap()
	{
		Runner run = Play.Start(0);
		run.Frame();
		PlayerPrefs.SetInt("Game Stage", 1);
		// After skipping to stage 1, runs up to 1500 frames until the tutorial pauses for its next
		// hint.
		for (int i = 0; i < 1500 && PlayerPrefs.GetInt("Pause") == 0; i++) run.Frame();
		Assert.Contains("RockHint", Runner.TextsShowing());
		// The first W comes while the hint's lock runs, so the game stays paused; a second W two
		// seconds later resumes it.
		run.Key(KeyCode.W);
		Assert.Equal(1, PlayerPrefs.GetInt("Pause"));
		run.Wait(2);
		run.Key(KeyCode.W);
		Assert.Equal(0, PlayerPrefs.GetInt("Pause"));
		Assert.DoesNotContain("RockHint", Runner.TextsShowing());
		// Stage 2 follows about five seconds after the hint is dismissed: the stage is still 1 at
		// 4.9 seconds and is 2 at 5.1.
		run.Wait(4.9f);
		Assert.Equal(1, PlayerPrefs.GetInt("Game Stage"));
		run.Wait(0.2f);
		Assert.Equal(2, PlayerPrefs.GetInt("Game Stage"));

		// Stage 6 shows the closing hint and pauses the game. A tap after its lock sets stage 7,
		// resumes play and enables the pause button's collider.
		PlayerPrefs.SetInt("Game Stage", 6);
		run.Frame();
		Assert.Contains("TutorialDoneHint", Runner.TextsShowing());
		Assert.Equal(1, PlayerPrefs.GetInt("Pause"));
		run.Wait(3);
		run.Tap(0.5f, 0.5f);
		run.Frame();
		Assert.Equal(7, PlayerPrefs.GetInt("Game Stage"));
		Assert.Equal(0, PlayerPrefs.GetInt("Pause"));
		Assert.True(GameObject.FindGameObjectWithTag("PauseButton").collider2D.enabled);
	}

	[Fact]
	public void TutorialStagesTwoToFourWaitWithoutErrorsForTheirFirstArrowCannonballAndPowerup()
	{
		Runner run = Play.Start(0);
		run.Frame();
		// Paused, as by the enlarging smoke: no shot is fired yet.
		PlayerPrefs.SetInt("Pause", 1);
		// Each of stages 2 to 4 runs a tenth of a second while paused, and the trace must hold no
		// error line.
		foreach (int stage in new[] { 2, 3, 4 })
		{
			PlayerPrefs.SetInt("Game Stage", stage);
			run.Wait(0.1f);
		}
		Assert.DoesNotContain("error:", Play.Trace.ToString());
	}

	[Fact]
	public void ASprintStartedWhileTheLastOneFadesOutKeepsItsSpeed()
	{
		Runner run = Play.Start(7);
		Play.Quiet();
		run.Frame();
		// A second sprint starts half a second into the first one's fade-out; two seconds later
		// the ground must run above 4 + 4 × 3 = 16.
		Play.Environment.SprintMode(true, 3);
		run.Wait(1);
		Play.Environment.SprintMode(false, 3);
		run.Wait(0.5f);
		Play.Environment.SprintMode(true, 3);
		run.Wait(2);
		Assert.True(Play.Environment.GroundSpeed > 4 + 4 * 3);
	}

	[Fact]
	public void AStoredStageOf7SkipsTheTutorialAndShowsThePauseButton()
	{
		Runner run = Play.Start(7);
		run.Wait(1);
		Assert.Empty(Runner.TextsShowing());
		Assert.Equal(7, PlayerPrefs.GetInt("Game Stage"));
		Assert.True(GameObject.FindGameObjectWithTag("PauseButton").renderer.enabled);
		Assert.True(Play.Score.CurrentScore > 0);
	}

	[Fact]
	public void ATapJumpsAndASecondTapInTheAirFlipJumpsOnce()
	{
		Runner run = Play.Start(7);
		Play.Quiet();
		run.Wait(0.5f);
		Rigidbody2D body = Play.Knight.rigidbody2D;
		run.Tap(0.5f, 0.5f);
		run.Wait(0.45f);
		Assert.True(body.transform.position.y > 0.1f);
		// The tap in the air must raise the upward velocity by more than 3 over the falling value.
		// The third tap must not, since only one flip jump is allowed per jump.
		float falling = body.velocity.y;
		run.Tap(0.5f, 0.5f);
		run.Wait(0.04f);
		Assert.True(body.velocity.y > falling + 3);
		run.Wait(0.3f);
		float again = body.velocity.y;
		run.Tap(0.5f, 0.5f);
		run.Wait(0.04f);
		Assert.True(body.velocity.y < again);
		// The camera's orthographic size must exceed 4.2 at this height.
		Assert.True(Camera.main.orthographicSize > 4.2f);
		run.Wait(3);
		// The whole jump, flip included, plays one jump sound and one landing sound.
		Assert.Equal(new[] { "KnightJump", "KnightLanding" }, run.Sounds.Where(s => s.StartsWith("Knight")));
	}

	[Fact]
	public void KeysAndTiltMoveTheKnightTheLeftBorderHoldsHimAndHisPlaceSetsTheGroundSpeed()
	{
		Runner run = Play.Start(7);
		Play.Quiet();
		Transform knight = Play.Knight.transform;
		float x = knight.position.x;
		run.Hold(KeyCode.D, 0.5f);
		Assert.True(knight.position.x > x + 1);
		// Moving right also raises the ground speed above 4.5.
		Assert.True(Play.Environment.GroundSpeed > 4.5f);
		x = knight.position.x;
		run.Tilt(-1, 0.5f);
		Assert.True(knight.position.x < x - 0.3f);
		run.Hold(KeyCode.A, 3);
		// Three seconds of A pin the knight at the left border, 5% of the view's width.
		Assert.Equal(Play.View(0.05f, 0).x, knight.position.x, 2);
	}
}
