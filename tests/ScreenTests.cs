/*
 * Checks the screens around a run: death, the game-over texts and restart, the back key and the
 * sound pref. It also makes direct public calls on the knight, the obstacle spawner and the sound
 * controller. Scene loads are counted through Play.Loads, and ad calls are read from the trace's
 * log lines.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Game over and restart, back, sound, and the public calls no script in this code makes.</summary>
public class ScreenTests
{
	[Fact]
	public void TwoSecondsAfterDeathTheGameOverScreenShowsAndRestartLoadsAFreshRunAfterTheFadeOut()
	{
		Runner run = Play.Start(7);
		Play.Quiet();
		run.Wait(1);
		Play.Damage.CharacterDied(true);
		// On the next frame after death, the banner shows and one interstitial has been requested.
		run.Frame();
		Assert.True(Play.Ads.BannerShown);
		Assert.Equal(1, Play.Ads.InterstitialRequests);
		// No text shows 1.9 seconds after death. By 2.1 seconds the game-over texts are up, with a
		// new high score, since the prefs started empty.
		run.Wait(1.9f);
		Assert.Empty(Runner.TextsShowing());
		run.Wait(0.2f);
		string score = Play.Score.CurrentScore.ToString();
		Assert.Equal(new[] { "NewHighscore", score, "Highscore: " + score }, Runner.TextsShowing());
		// After the restart tap, Loads stays at 1 for 0.2 seconds while the fade runs and reaches
		// 2 by 0.5 seconds. The last ad log line is then the banner being hidden.
		run.Tap(0.5f, 0.38f);
		run.Wait(0.2f);
		Assert.Equal(1, Play.Loads());
		Assert.Empty(Runner.TextsShowing());
		run.Wait(0.3f);
		Assert.Equal(2, Play.Loads());
		Assert.EndsWith("log: Ad banner hidden", Play.Trace.ToString().Split('\n').Where(l => l.Contains("log:")).Last().Trim());
		run.Wait(1);
		Assert.NotNull(Play.Knight);
		Assert.InRange(Play.Score.CurrentScore, 1, 5);
	}

	[Fact]
	public void BackFadesOutThenHidesTheBannerAndLoadsTheMenu()
	{
		Runner run = Play.Start(7);
		Play.Quiet();
		run.Wait(0.5f);
		// Escape ends the run only after the fade, between 0.2 and 0.5 seconds in. A banner-hide
		// line must come after the first one and before the menu loads.
		run.Key(KeyCode.Escape);
		run.Wait(0.2f);
		Assert.False(run.Ended);
		run.Wait(0.3f);
		Assert.True(run.Ended);
		string trace = Play.Trace.ToString();
		Assert.True(trace.LastIndexOf("log: Ad banner hidden", trace.IndexOf("level 1 (the menu)")) > trace.IndexOf("log: Ad banner hidden"));
	}

	[Fact]
	public void SoundsPlayOnlyWhenTheSoundPrefIsOneAndAnUnknownNameIsLogged()
	{
		// With the sound pref at 0 a jump plays nothing; once it is 1, the next jump plays its
		// jump and landing sounds.
		Runner run = Play.Start(7, 0);
		Play.Quiet();
		run.Wait(0.5f);
		run.Tap(0.5f, 0.5f);
		run.Wait(2);
		Assert.Empty(run.Sounds);
		PlayerPrefs.SetInt("Sound", 1);
		run.Tap(0.5f, 0.5f);
		run.Wait(2);
		Assert.Equal(new[] { "KnightJump", "KnightLanding" }, run.Sounds.Where(s => s.StartsWith("Knight")));
		// An unknown name plays nothing and writes a log line.
		Play.Find<SoundController>("SoundController").PlaySound("Trumpet");
		Assert.Contains("log: The sound: Trumpet has not been found", Play.Trace.ToString());
	}

	[Fact]
	public void EnlargingDoublesTheKnightBehindASmokeCurtainAndShrinksHimBack()
	{
		Runner run = Play.Start(7);
		Play.Quiet();
		run.Wait(0.5f);
		// Enlarging pauses the game behind one smoke animation; 3.2 seconds later the knight is at
		// scale 2 and play has resumed.
		Play.Knight.Enlarging(true);
		run.Frame();
		Assert.Equal(1, PlayerPrefs.GetInt("Pause"));
		Assert.Single(Engine.Live<SingleAnimationScript>());
		run.Wait(3.2f);
		Assert.True(Play.Knight.Enlarged);
		Assert.Equal(2, Play.Knight.transform.localScale.x);
		Assert.Equal(0, PlayerPrefs.GetInt("Pause"));
		// Shrinking back is done within 4.3 seconds, and the smoke is gone one second after.
		Play.Knight.Enlarging(false);
		run.Wait(4.3f);
		Assert.False(Play.Knight.Enlarged);
		Assert.Equal(1, Play.Knight.transform.localScale.x);
		run.Wait(1);
		Assert.Empty(Engine.Live<SingleAnimationScript>());
	}

	[Fact]
	public void FlameSprintMakesTheKnightImmortalBehindAFlameAndRushesTheGroundUntilItEnds()
	{
		Runner run = Play.Start(7);
		Play.Quiet();
		run.Wait(0.5f);
		// Flame sprint makes the knight immortal, adds a flame child and drives the ground above
		// 40.
		Play.Knight.FlameSprint(true);
		run.Wait(2.2f);
		Assert.True(Play.Damage.Immortal);
		Assert.Contains(Play.Knight.GetComponentsInChildren<SpriteRenderer>(), r => r.name == "SpeedFlame(Clone)");
		Assert.True(Play.Environment.GroundSpeed > 40);
		Play.Knight.FlameSprint(false);
		run.Wait(1.8f);
		// The green channel is back above 0.5 at 1.8 seconds. By 5 seconds the immortality, the
		// flame and the high ground speed are gone.
		Assert.True(Play.Knight.GetComponent<SpriteRenderer>().color.g > 0.5f, "the colour fades back");
		run.Wait(3.2f);
		Assert.False(Play.Damage.Immortal);
		Assert.DoesNotContain(Play.Knight.GetComponentsInChildren<SpriteRenderer>(), r => r.name == "SpeedFlame(Clone)");
		Assert.True(Play.Environment.GroundSpeed < 10);
	}

	[Fact]
	public void TheForceFieldOfSprintStepThreeBreaksARockBeforeItReachesTheKnight()
	{
		Runner run = Play.Start(7);
		Play.Quiet();
		run.Frame();
		// Sprint step 3 adds a force field at once, and it must break the rock into four pieces
		// while the knight stays alive.
		Play.Knight.Sprinting(3);
		Assert.NotNull(Play.Knight.GetComponentInChildren<ForceFieldScript>());
		GameObject rock = Play.RockAhead();
		run.Wait(2);
		Assert.NotNull(Play.Knight);
		Assert.False(rock.collider2D.enabled);
		Assert.Equal(4, Engine.Live<Rigidbody2D>().Count(b => b.name == "RockPiece(Clone)"));
	}

	[Fact]
	public void AMegaBonusFallsShakesTheCameraWhenItLandsAndIsWorth150()
	{
		Runner run = Play.Start(7);
		Play.Quiet();
		run.Frame();
		Play.Obstacles.SpawnMegaBonus();
		Transform camera = Camera.main.transform;
		float cameraX = camera.position.x;
		bool shook = false;
		// Runs until the mega bonus has paid its 150 points, at most 500 frames, and notes any
		// camera shift over 0.05 along the way; afterwards the camera is back where it started.
		for (int frame = 0; frame < 500 && Play.Score.CurrentScore < 150; frame++)
		{
			run.Frame();
			shook |= System.Math.Abs(camera.position.x - cameraX) > 0.05f;
		}
		Assert.True(shook);
		Assert.Contains("150", Runner.TextsShowing());
		Assert.Equal(cameraX, camera.position.x);
	}
}
