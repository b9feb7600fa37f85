/*
 * Checks scoring and power-ups in a stage-7 run with shots and rocks turned off. Points, the
 * multiplier, bonus pickups and the high-score pref are read from ScoreController and the prefs.
 * Power-ups go through PowerupSlotsController, whose Slot_FillingID indexes Names, and a tap near
 * the bottom-left corner starts them. A tap near the bottom-right corner pauses, and the result
 * shows in the "Pause" pref, the fader and frozen bodies.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Score, high score, power-ups and pause.</summary>
public class ScoreTests
{
	/// <summary>
	/// Index 0 is the empty slot; ids 1 to 5 match the ids used below, so Names[id] is the text a
	/// started power-up shows.
	/// </summary>
	static readonly string[] Names = { "", "Immortality", "Shrink obstacles", "Sprint", "Bonus Rain", "Score Multiplier" };

	[Fact]
	public void APointComesEveryQuarterSecondFasterWithTheGroundDoubleUnderTheMultiplierAndBonusPointsAdd()
	{
		Runner run = Play.Start(7);
		Play.Quiet();
		run.Wait(2);
		ScoreController score = Play.Score;
		// Two seconds at one point per quarter second give at most 8 points.
		Assert.InRange(score.CurrentScore, 6, 8);
		// The Google Plus component must have checked the latest score.
		Assert.Equal(score.CurrentScore, Play.Find<GooglePlusFeatures>("GooglePlusFeatures").HighestCheckedScore);
		int before = score.CurrentScore;
		score.ActivateMultiplier(true);
		run.Wait(1);
		// With the multiplier on, one second yields 6 to 8 points instead of about 4.
		Assert.InRange(score.CurrentScore - before, 6, 8);
		Assert.True(score.GetComponent<ColorChangeScript>().enabled);
		Color color = score.guiText.color;
		run.Wait(0.1f);
		// The colour-change script must alter the score text's colour within a tenth of a second.
		Assert.NotEqual(color, score.guiText.color);
		score.ActivateMultiplier(false);
		Play.Environment.SprintMode(true, 5);
		before = score.CurrentScore;
		run.Wait(1);
		// A sprint at 5 speeds up scoring to 7–12 points in one second.
		Assert.InRange(score.CurrentScore - before, 7, 12);
		// A bonus placed on the knight is picked up on the next frame; it adds 10 and shows "10".
		Object.Instantiate(Play.Obstacles.BonusPointObject, Play.Knight.transform.position, Quaternion.identity);
		before = score.CurrentScore;
		run.Frame();
		Assert.InRange(score.CurrentScore - before, 10, 11);
		Assert.Contains("BonusPickup", run.Sounds);
		Assert.Contains("10", Runner.TextsShowing());
	}

	[Theory]
	[InlineData("3", true)]
	[InlineData("1000", false)]
	public void TheHighScoreIsStoredOnlyWhenBeatenAndThenPulsesOnTheGameOverScreen(string stored, bool beaten)
	{
		Runner run = Play.Start(7);
		// The high score is stored after Play.Start so the pref reset there keeps it. Two seconds
		// of play beat "3" but not "1000".
		PlayerPrefs.SetString("High Score", stored);
		Play.Quiet();
		run.Wait(2);
		Play.Damage.CharacterDied(true);
		// The game-over texts show two seconds after death.
		run.Wait(2.1f);
		string high = beaten ? Play.Score.CurrentScore.ToString() : stored;
		Assert.Equal(high, PlayerPrefs.GetString("High Score"));
		Assert.Contains("Highscore: " + high, Runner.TextsShowing());
		Assert.Equal(beaten, Runner.TextsShowing().Contains("NewHighscore"));
		Transform text = Play.Find<NewHighscoreController>("GameController").transform;
		float scale = text.localScale.x;
		run.Frame();
		// Only a new high score pulses: its scale changes from one frame to the next.
		Assert.Equal(beaten, text.localScale.x != scale);
	}

	[Fact]
	public void APickedUpPowerupFliesIntoTheSlotTheButtonStartsItAndPressingAgainWhileItRunsFails()
	{
		Runner run = Play.Start(7);
		Play.Quiet();
		run.Wait(0.2f);
		Play.Slots.ActivatePowerup();
		run.Frame();
		Assert.Empty(Runner.TextsShowing());
		// A power-up placed on the knight is grabbed on the next frame and fills the slot with an
		// id from 1 to 4.
		Object.Instantiate(Play.Environment.Powerup, Play.Knight.transform.position, Quaternion.identity);
		run.Frame();
		Assert.Contains("PowerupGrab", run.Sounds);
		int id = Play.Slots.Slot_FillingID;
		Assert.InRange(id, 1, 4);
		Transform slot = Play.Slots.transform.GetChild(0), filling = Play.Slots.transform.GetChild(1);
		// The filling starts more than 5 units left of the slot and has flown into it two seconds
		// later.
		Assert.True(filling.position.x < slot.position.x - 5);
		run.Wait(2);
		Assert.Equal(slot.position.x, filling.position.x, 2);
		// Tapping the slot starts the power-up, shows its name and empties the slot to 0.
		run.Tap(0.06f, 0.1f);
		run.Frame();
		Assert.Contains(Names[id], Runner.TextsShowing());
		Assert.Equal(0, Play.Slots.Slot_FillingID);
		// Refilling the slot while the first power-up runs makes the next tap fail: the fail sound
		// plays and id 2 stays in the slot.
		Play.Slots.Slot_FillingID = 2;
		run.Frame();
		run.Tap(0.06f, 0.1f);
		run.Frame();
		Assert.Contains("PowerupFail", run.Sounds);
		Assert.Equal(2, Play.Slots.Slot_FillingID);
	}

	[Theory]
	[InlineData(1, 10)]
	[InlineData(2, 20)]
	[InlineData(3, 12)]
	[InlineData(4, 15)]
	[InlineData(5, 15)]
	public void EachPowerupWorksForItsTimeAndItsIndicationFlashesFasterNearTheEnd(int id, float seconds)
	{
		Runner run = Play.Start(7);
		Play.Quiet();
		run.Wait(0.2f);
		Play.Slots.Slot_FillingID = id;
		run.Frame();
		run.Tap(0.06f, 0.1f);
		run.Wait(3);
		Assert.Contains(Names[id], Runner.TextsShowing());
		Transform knight = Play.Knight.transform;
		switch (id)
		{
		case 1:
			Assert.True(Play.Damage.Immortal);
			Assert.Contains(knight.GetComponentsInChildren<WhiteFlareController>(), f => f.name == "WhiteFlare(Clone)");
			break;
		case 2:
			Assert.Contains("ShrinkActivate", run.Sounds);
			Play.Obstacles.ActivateArrows = true;
			run.Wait(0.1f);
			// With arrows turned back on, the one arrow spawned within a tenth of a second must
			// already be shrunk.
			Assert.True(Engine.Live<ArrowController>().Single().Shrunk);
			Play.Obstacles.ActivateArrows = false;
			break;
		case 3:
			Assert.NotNull(knight.GetComponentInChildren<SpinningFourFlareController>());
			// The sprint power-up drives the ground above 4 + 4 × 3.2 = 16.8.
			Assert.True(Play.Environment.GroundSpeed > 4 + 4 * 3.2f);
			break;
		case 4:
			Assert.Contains("BonusRound", run.Sounds);
			Assert.Equal("SunHappy", Play.Find<SpriteRenderer>("Background").sprite.name);
			Assert.True(run.Sounds.Contains("ArrowHitGround") || run.Sounds.Contains("BonusPickup"), "bonus points fall");
			break;
		case 5:
			Assert.Contains("Multiplier", run.Sounds);
			Assert.True(Play.Score.GetComponent<ColorChangeScript>().enabled);
			break;
		}
		FlashingScript indication = Play.Slots.GetComponentInChildren<FlashingScript>();
		// Waiting seconds − 5 more puts the check two seconds before the end. For id 1 that is 3 +
		// 5 = 8 of 10 seconds, when the indication flashes at 8. Four seconds later the power-up
		// is over, it flashes at 2 and every effect is undone.
		run.Wait(seconds - 3 - 2);
		Assert.Equal(8, indication.FlashSpeed);
		run.Wait(4);
		Assert.Equal(2, indication.FlashSpeed);
		Assert.False(Play.Damage.Immortal);
		Assert.Null(knight.GetComponentInChildren<SpinningFourFlareController>());
		Assert.False(Play.Score.GetComponent<ColorChangeScript>().enabled);
		Assert.Equal("Sun", Play.Find<SpriteRenderer>("Background").sprite.name);
	}

	[Theory]
	[InlineData(0, new[] { 1, 2, 3, 4 })]
	[InlineData(4, new[] { 1, 2, 4, 5 })]
	public void APickIsOneToFourAndTheMultiplierTakesSprintsPlaceFromLevel4(int level, int[] ids)
	{
		Runner run = Play.Start(7);
		Play.Quiet();
		run.Frame();
		// The difficulty level decides the pool, and 60 picks must together cover exactly the
		// expected ids.
		Play.Obstacles.DifficultyLevel = level;
		SortedSet<int> picked = new SortedSet<int>();
		for (int i = 0; i < 60; i++)
		{
			Play.Slots.ActivatePowerupSlot();
			run.Frame();
			picked.Add(Play.Slots.Slot_FillingID);
		}
		Assert.Equal(ids, picked);
	}

	[Theory]
	[InlineData(RuntimePlatform.Android)]
	[InlineData(RuntimePlatform.IPhonePlayer)]
	public void ThePauseButtonHoldsEverythingAndResumesWhereItWas(RuntimePlatform platform)
	{
		Runner run = Play.Start(7);
		// The platform is set after Play.Start, and both values must pause and resume the same
		// way.
		Application.platform = platform;
		Play.Quiet();
		run.Wait(0.5f);
		// An arrow fired leftward at height 2.5 that is still in flight when the pause starts.
		Rigidbody2D arrow = Play.Shoot(true, Play.View(1, 0).x - 1, 2.5f, false).GetComponentInChildren<Rigidbody2D>();
		run.Wait(1.2f);
		Vector2 flying = arrow.velocity;
		Transform knight = Play.Knight.transform, tile = GameObject.FindGameObjectWithTag("Ground").transform;
		float knightY = knight.position.y;
		// A tap near the bottom-right corner hits the pause button.
		run.Tap(0.94f, 0.1f);
		run.Frame();
		int score = Play.Score.CurrentScore;
		float tileX = tile.position.x, arrowX = arrow.transform.position.x;
		run.Wait(1);
		Assert.Equal(1, PlayerPrefs.GetInt("Pause"));
		Assert.Equal(0.2f, Play.Find<SpriteRenderer>("Fader").color.a, 2);
		Assert.True(GameObject.FindGameObjectWithTag("PauseButton").transform.parent.GetChild(1).renderer.enabled);
		Assert.True(Play.Find<PowerupButtonController>("PowerupSlots").ButtonDisabled);
		// While paused, the arrow turns kinematic and neither it nor the tile moves; the score may
		// still gain one point from the frame of the tap.
		Assert.True(arrow.isKinematic);
		Assert.Equal(arrowX, arrow.transform.position.x);
		Assert.Equal(tileX, tile.position.x);
		Assert.InRange(Play.Score.CurrentScore, score, score + 1);
		run.Tap(0.94f, 0.1f);
		run.Wait(0.04f);
		Assert.Equal(0, PlayerPrefs.GetInt("Pause"));
		Assert.False(Play.Find<PowerupButtonController>("PowerupSlots").ButtonDisabled);
		// Resuming restores the arrow's velocity, keeps the knight's height to two decimals and
		// sets the ground moving again.
		Assert.Equal(flying.x, arrow.velocity.x, 2);
		Assert.True(tile.position.x < tileX);
		Assert.Equal(knightY, knight.position.y, 2);
	}

	[Fact]
	public void ALandedArrowAndBonusStayOnTheGroundThroughAPause()
	{
		Runner run = Play.Start(7);
		Play.Quiet();
		run.Frame();
		Play.Obstacles.SpawnMegaBonus();
		Rigidbody2D arrow = Play.Shoot(true, Play.View(1, 0).x - 1, -1, false).GetComponentInChildren<Rigidbody2D>();
		Rigidbody2D bonus = Engine.Live<BonusPointScript>().Single().rigidbody2D;
		// Runs until both the arrow and the mega bonus have landed and turned kinematic, at most
		// 300 frames.
		for (int frame = 0; frame < 300 && !(arrow.isKinematic && bonus.isKinematic); frame++) run.Frame();
		float arrowY = arrow.transform.position.y;
		int landings = run.Sounds.Count(s => s == "ArrowHitGround");
		run.Tap(0.94f, 0.1f);
		run.Wait(0.5f);
		run.Tap(0.94f, 0.1f);
		run.Wait(1.5f);
		Assert.Equal(arrowY, arrow.transform.position.y, 2);
		Assert.True(bonus.isKinematic);
		// A pause and a resume must not wake the landed arrow: it keeps its height and no new
		// landing sound plays.
		Assert.Equal(landings, run.Sounds.Count(s => s == "ArrowHitGround"));
	}
}
