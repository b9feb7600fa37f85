/*
 * Replays the scripted first session from first-run.txt on a fresh stage-0 profile. It then checks
 * the trace for every tutorial hint, for no error lines, for the level banner, the fatal arrow,
 * the game-over high score of 119, one interstitial request and a second scene load.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The README's example: a new player's first run, then a second run on the same prefs.</summary>
public class FirstRunTests
{
	[Fact]
	public void TheFirstRunGoesThroughTheTutorialScoresDiesRestartsAndTheNextRunKeepsStageAndHighScore()
	{
		Runner run = Play.Start(0);
		string[] lines = File.ReadAllLines("first-run.txt");
		for (int i = 0; i < lines.Length; i++) run.Execute(lines[i], i + 1);
		string trace = Play.Trace.ToString();
		foreach (string hint in new[] { "JumpHint", "DoubleJumpHint", "MovementHint", "RockHint", "ArrowHint", "CannonballHint", "PowerupHint", "PowerupButtonHint", "TutorialDoneHint" })
			Assert.Contains(hint, trace);
		Assert.DoesNotContain("error:", trace);
		Assert.Contains("stage=7 pause=0 score=\"99\"", trace);
		Assert.Contains("texts=[Level 1]", trace);
		Assert.Contains("ArrowHitDeath", run.Sounds);
		Assert.Contains("texts=[NewHighscore, 119, Highscore: 119]", trace);
		Assert.Contains("log: Ad interstitial requested (1)", trace);
		Assert.Equal(2, Play.Loads());
		Assert.Equal(7, PlayerPrefs.GetInt("Game Stage"));
		Assert.Equal("119", PlayerPrefs.GetString("High Score"));

		// Play.Start deletes all prefs, so building a Runner directly keeps the stage and high
		// score the first run stored.
		Runner next = new Runner(new StringWriter());
		next.Wait(1);
		Assert.Empty(Runner.TextsShowing());
		Assert.Equal(119, Play.Score.Highscore);
		Assert.True(Play.Score.CurrentScore > 0);
	}
}
