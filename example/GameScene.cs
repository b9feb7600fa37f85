using UnityEngine;

/// <summary>
/// Builds the game scene (level 3, the level restart loads) as the engine would load it: every
/// object, tag, child name, component and inspector value the scripts look up, and the prefabs
/// their fields name. Art and sound are blank placeholders. Units: the camera shows 4.2 above and
/// below its centre; ground tiles are 1.2 wide and 1.4 high with their centre at y -2.8, so the knight
/// stands on y -2.1.
/// </summary>
public static class GameScene
{
	public const int Level = 3;
	public const string LevelName = "S03 Game";

	public static readonly string[] SoundNames = {
		"KnightJump", "KnightLanding", "CannonballHit", "SmallCannonballHit", "ArrowHitDeath", "CannonShot",
		"LevelUp", "ShrinkActivate", "ShrinkDeactivate", "ArrowHitGround", "ArrowHit", "ArrowSpawn", "BonusPickup",
		"DeadKnightHitGround", "PowerupGrab", "PowerupFail", "BonusRound", "Multiplier", "RockBreak"
	};

	/// <summary>
	/// Sets the position while the object has no parent yet, so x, y and z are world coordinates at
	/// that moment; the parent is attached only afterwards.
	/// </summary>
	static GameObject Make(string name, string tag, Transform parent, float x, float y, float z)
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.transform.position = new Vector3(x, y, z);
		if (parent != null) go.transform.parent = parent;
		return go;
	}

	static GameObject Make(string name, string tag = "Untagged") { return Make(name, tag, null, 0, 0, 0); }

	/// <summary>
	/// Marks the new object through Engine.MakePrefab so it serves as a template to instantiate
	/// from; every field below that names something to spawn receives one of these.
	/// </summary>
	static GameObject Prefab(string name, string tag = "Untagged") { return Engine.MakePrefab(Make(name, tag)); }

	/// <summary>
	/// The engine's visibility check uses this width and height: a renderer counts as visible while
	/// this box overlaps the camera view, so the size decides when OnBecameVisible and
	/// OnBecameInvisible fire.
	/// </summary>
	static SpriteRenderer Sprite(GameObject go, float width, float height)
	{
		SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
		renderer.sprite = new Sprite(go.name, width, height);
		return renderer;
	}

	/// <summary>
	/// A solid box (trigger false) is pushed apart from other solid boxes and gets collision
	/// messages; a trigger box only overlaps and gets OnTriggerEnter2D. Size is in world units
	/// before scaling.
	/// </summary>
	static void Box(GameObject go, float width, float height, bool trigger)
	{
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		box.isTrigger = trigger;
	}

	/// <summary>
	/// Gravity scale 0 gives a body that moves only by the velocity its script sets; 0.3, used for
	/// the bonus point, makes it sink at 0.3 × 9.81 ≈ 2.94 units per second squared.
	/// </summary>
	static Rigidbody2D Body(GameObject go, float gravityScale)
	{
		Rigidbody2D body = go.AddComponent<Rigidbody2D>();
		body.gravityScale = gravityScale;
		return body;
	}

	// Hints and texts carry a GUIText whose text is the field's name.
	static GameObject Text(string name, Transform parent = null)
	{
		// Without a parent the text becomes a prefab; with one it is a live child at the world
		// origin. The runner lists every enabled, non-empty GUIText, so these names are what a
		// trace shows.
		GameObject go = parent == null ? Prefab(name) : Make(name, "Untagged", parent, 0, 0, 0);
		go.AddComponent<GUIText>().text = name;
		return go;
	}

	static GameObject Scenery(string name, float width, float height)
	{
		GameObject go = Prefab(name);
		Sprite(go, width, height);
		return go;
	}

	/// <summary>
	/// Ground tiles are solid 1.2-wide boxes tagged Ground; of the calls below, only the HillLeft
	/// variants pass ramp true and so get a RampController.
	/// </summary>
	static GameObject Tile(string name, float height, bool ramp)
	{
		GameObject go = Prefab(name, "Ground");
		Sprite(go, 1.2f, height);
		Box(go, 1.2f, height, false);
		go.AddComponent<GroundController>();
		if (ramp) go.AddComponent<RampController>();
		return go;
	}

	static Sprite[] Sprites(string name, int count)
	{
		Sprite[] sprites = new Sprite[count];
		// Names run from name0 to name(count-1): Sprites("PowerupTexture", 6) gives
		// PowerupTexture0 to PowerupTexture5, each 0.5 square.
		for (int i = 0; i < count; i++) sprites[i] = new Sprite(name + i, 0.5f, 0.5f);
		return sprites;
	}

	// An arrow or a cannonball: a parent holding the flying body and its edge pointer.
	static GameObject Obstacle(string name, GameObject body)
	{
		GameObject root = Prefab(name);
		// The body is moved under the prefab root, so body and Pointer are cloned together when
		// the obstacle is instantiated; the body keeps its own tag, Arrow or Cannonball, which is
		// what the runner counts.
		body.transform.parent = root.transform;
		GameObject pointer = Make("Pointer", "Untagged", root.transform, 0, 0, 0);
		Sprite(pointer, 0.3f, 0.3f);
		PointerController pointerScript = pointer.AddComponent<PointerController>();
		pointerScript.SizeY = 0.5f;
		return root;
	}

	public static void Build()
	{
		// With orthographicSize 4.2 and the stub screen of 1280 by 720, the view reaches 4.2 ×
		// 1280 / 720 ≈ 7.47 to each side, so it covers x -7.47 to 7.47.
		GameObject camera = Make("Main Camera", "MainCamera", null, 0, 0, -10);
		Camera view = camera.AddComponent<Camera>();
		view.orthographicSize = 4.2f;
		view.backgroundColor = new Color(0.5f, 0.8f, 1f);
		CameraController shake = camera.AddComponent<CameraController>();
		shake.ShakeSpeed = 20;
		shake.ShakeWidth = 2;
		camera.AddComponent<AdController>();
		camera.AddComponent<TouchController>();

		GameObject sound = Make("SoundController", "SoundController");
		sound.AddComponent<AudioSource>();
		// Sounds gets one silent clip per entry of SoundNames at the same index, so a clip played
		// from Sounds[i] appears in the trace as SoundNames[i]; reordering SoundNames changes what
		// each index reports.
		SoundController sounds = sound.AddComponent<SoundController>();
		sounds.Sounds = new AudioClip[SoundNames.Length];
		for (int i = 0; i < SoundNames.Length; i++) sounds.Sounds[i] = new AudioClip(SoundNames[i]);

		Make("GooglePlusFeatures", "GooglePlusFeatures").AddComponent<GooglePlusFeatures>();

		// At z -5 the fader lies between the camera at -10 and the scene at 0, and its 20 by 10
		// sprite covers the 14.9 by 8.4 view. FadeSpeed 5 moves alpha 0.05 per physics step, so a
		// full fade takes 20 steps, 0.4 s.
		GameObject fader = Make("Fader", "Fader", null, 0, 0, -5);
		Sprite(fader, 20, 10).color = Color.black;
		fader.AddComponent<FadeController>().FadeSpeed = 5;

		GameObject background = Make("Background", "Background");
		background.AddComponent<BackgroundController>();
		// Placed at x 5.5 with a 1.5-wide sprite, the sun reaches x 6.25, inside the view's right
		// edge at 7.47.
		GameObject sun = Make("Sun", "Untagged", background.transform, 5.5f, 3, 5);
		SunController sunScript = sun.AddComponent<SunController>();
		sunScript.Sun = Sprite(sun, 1.5f, 1.5f).sprite;
		sunScript.SunHappy = new Sprite("SunHappy", 1.5f, 1.5f);
		RotationController sunTurn = sun.AddComponent<RotationController>();
		sunTurn.Enabled = true;
		sunTurn.RotationSpeed = 0.5f;
		sunTurn.LimitsActive = true;

		BuildEnvironment();
		BuildKnight();
		BuildHud();
	}

	static void BuildEnvironment()
	{
		// The spawner is made before the environment, so its Update refreshes the obstacle lists
		// before the environment hands them the ground speed.
		GameObject obstacles = Make("Obstacles");
		ObstacleController shots = obstacles.AddComponent<ObstacleController>();
		GameObject environment = Make("Environment", "EnvironmentController");
		obstacles.transform.parent = environment.transform;
		EnvironmentController ground = environment.AddComponent<EnvironmentController>();
		// Fills Ground_1 to Ground_5 and their variants by reflection, matching NrOfGroundTypes 5:
		// type 3 sets Ground_3, Ground_3_HillLeft, Ground_3_HillRight and Ground_3_UnderHill. A
		// misspelt field name makes GetField return null and SetValue throw.
		for (int type = 1; type <= 5; type++)
		{
			typeof(EnvironmentController).GetField("Ground_" + type).SetValue(ground, Tile("Ground_" + type, 1.4f, false));
			typeof(EnvironmentController).GetField("Ground_" + type + "_HillLeft").SetValue(ground, Tile("Ground_" + type + "_HillLeft", 1.4f, true));
			typeof(EnvironmentController).GetField("Ground_" + type + "_HillRight").SetValue(ground, Tile("Ground_" + type + "_HillRight", 1.4f, false));
			typeof(EnvironmentController).GetField("Ground_" + type + "_UnderHill").SetValue(ground, Scenery("Ground_" + type + "_UnderHill", 1.2f, 0.7f));
		}
		// The bridge is a solid Ground tile only 0.5 high, against 1.4 for the other tiles.
		ground.Bridge = Tile("Bridge", 0.5f, false);
		ground.Water = Scenery("Water", 1.2f, 0.7f);
		ground.Rock = Rock("Rock");
		ground.SnowRock = Rock("SnowRock");
		ground.Powerup = Prefab("Powerup", "Powerup");
		Sprite(ground.Powerup, 0.5f, 0.5f);
		Box(ground.Powerup, 0.5f, 0.5f, true);
		PowerupController powerup = ground.Powerup.AddComponent<PowerupController>();
		powerup.FloatSpeed = 0.2f;
		powerup.MaxHeight = 0.4f;
		powerup.BlinkSpeed = 5;
		ground.Tree_Grass = Scenery("Tree_Grass", 1, 2);
		ground.Tree_Sand = Scenery("Tree_Sand", 1, 2);
		ground.Tree_Snow = Scenery("Tree_Snow", 1, 2);
		ground.Boulder = Scenery("Boulder", 1.2f, 1.2f);
		ground.Cloud_1 = Cloud("Cloud_1");
		ground.Cloud_2 = Cloud("Cloud_2");
		ground.Cloud_3 = Cloud("Cloud_3");
		// These repeat the tile width used by Tile and the tiles' centre height, so change them
		// together with the tiles.
		ground.GroundWidth = 1.2f;
		ground.GroundYPos = -2.8f;
		ground.NrOfGroundTypes = 5;
		ground.TypeDurationMin = 5;
		ground.TypeDurationMax = 15;
		ground.HillSpawnChance = 10;
		ground.HillLengthMin = 3;
		ground.HillLengthMax = 7;
		ground.GroundSpeed = 4;
		ground.TreeSpawnChance = 15;
		ground.RockSpawnChance = 10;
		ground.MinRockSpacing = 4;
		ground.PowerupSpawnChance = 5;
		ground.PowerupTimeLimit = 20;
		ground.CloudSpawnTimeMin = 2;
		ground.CloudSpawnTimeMax = 5;
		ground.CloudYPosMin = 1.5f;
		ground.CloudYPosMax = 3.5f;
		ground.BridgeDurationMin = 2;
		ground.BridgeDurationMax = 3;
		ground.BridgespawnChance = 30;

		TutorialController tutorial = environment.AddComponent<TutorialController>();
		tutorial.JumpHint = Text("JumpHint");
		tutorial.DoubleJumpHint = Text("DoubleJumpHint");
		tutorial.MovementHint = Text("MovementHint");
		tutorial.MovementIndication = Scenery("MovementIndication", 2, 1);
		tutorial.RockHint = Text("RockHint");
		tutorial.ArrowHint = Text("ArrowHint");
		tutorial.CannonballHint = Text("CannonballHint");
		tutorial.PowerupHint = Text("PowerupHint");
		tutorial.PowerupButtonHint = Text("PowerupButtonHint");
		tutorial.TutorialDoneHint = Text("TutorialDoneHint");
		tutorial.IndicationArrow = Scenery("IndicationArrow", 1, 0.5f);

		// Stages 0 and 2 to 3 of the tutorial switch the shots; a run that starts at stage 7 keeps these.
		shots.ActivateArrows = true;
		shots.ActivateCannonballs = true;
		GameObject arrow = Make("ArrowBody", "Arrow");
		Sprite(arrow, 0.15f, 0.8f);
		Box(arrow, 0.15f, 0.8f, false);
		Body(arrow, 0);
		ArrowController arrowScript = arrow.AddComponent<ArrowController>();
		arrowScript.WaitingTime = 1;
		arrowScript.MinShootingSpeed = 7;
		arrowScript.MaxShootingSpeed = 10;
		shots.Arrow = Obstacle("Arrow", arrow);
		shots.ArrowShotTime = 4;
		// Beside the standing knight's box, y -2.1 to -1.1, the arrow range -1.2 to 0.3 starts
		// just inside its top and reaches 1.4 above it, while the cannonball range -1.9 to -1.4
		// lies wholly within it.
		shots.ArrowsLowY = -1.2f;
		shots.ArrowsHighY = 0.3f;
		GameObject ball = Make("Ball", "Cannonball");
		Sprite(ball, 0.4f, 0.4f);
		Box(ball, 0.4f, 0.4f, false);
		Body(ball, 0);
		ball.AddComponent<CannonballController>().WaitingTime = 1;
		shots.Cannonball = Obstacle("Cannonball", ball);
		shots.CannonballShotTime = 6;
		shots.CannonballShootingSpeed = 5;
		shots.CannonballsLowY = -1.9f;
		shots.CannonballsHighY = -1.4f;
		shots.NewLevelEffect = Text("NewLevelEffect");
		shots.BonusPointObject = Prefab("BonusPoint", "BonusPoint");
		Sprite(shots.BonusPointObject, 0.4f, 0.4f);
		Box(shots.BonusPointObject, 0.4f, 0.4f, true);
		// A trigger with a body: the engine resolves only pairs of solid boxes, so nothing stops
		// this slow fall, not even the ground.
		Body(shots.BonusPointObject, 0.3f);
		BonusPointScript bonus = shots.BonusPointObject.AddComponent<BonusPointScript>();
		bonus.BonusPoints = 10;
		bonus.FloatSpeed = 0.2f;
		bonus.MaxHeight = 0.4f;
		bonus.BlinkSpeed = 10;
		bonus.BonusPointPopupObject = Text("BonusPointPopup");
		bonus.BonusPointPopupObject.AddComponent<BonusPointPopUpScript>().FloatUpHeight = 1;
	}

	static GameObject Rock(string name)
	{
		GameObject rock = Prefab(name, "Rock");
		Sprite(rock, 0.6f, 0.6f);
		// Rocks are triggers, so they never block the knight and only send OnTriggerEnter2D; each
		// call also makes its own RockPiece prefab.
		Box(rock, 0.6f, 0.6f, true);
		RockScript script = rock.AddComponent<RockScript>();
		script.BreakForce = 4;
		script.RockPiece = Scenery("RockPiece", 0.3f, 0.3f);
		// The piece gets a falling body but no collider, so once spawned it drops through
		// everything.
		Body(script.RockPiece, 1);
		return rock;
	}

	static GameObject Cloud(string name)
	{
		GameObject cloud = Scenery(name, 2, 1);
		CloudController drift = cloud.AddComponent<CloudController>();
		drift.SpeedMin = 0.5f;
		drift.SpeedMax = 1.5f;
		drift.ScaleMin = 0.8f;
		drift.ScaleMax = 1.2f;
		return cloud;
	}

	static void BuildKnight()
	{
		// The knight's box is 1 high, so with its centre at y -1.6 its bottom is at -2.1, the
		// ground's top: it starts standing on the tiles at x -3.
		GameObject knight = Make("Knight", "Player", null, -3, -1.6f, 0);
		Sprite(knight, 0.8f, 1.2f);
		// The stub Animator never changes state by itself, so the state hash scripts read stays
		// this walk state unless currentState is set.
		knight.AddComponent<Animator>().currentState = "Base Layer.KnightwPr Walk Right";
		Body(knight, 1);
		Box(knight, 0.6f, 1, false);
		KnightController script = knight.AddComponent<KnightController>();
		script.JumpPower = 0.7f;
		script.MovementSpeedLeft = 2;
		script.MovementSpeedRight = 2;
		// The Damage trigger has no body of its own: the engine credits its contacts to the
		// knight's body, sends its messages to both Damage and the knight, and never pairs it with
		// the knight's own box.
		GameObject damage = Make("Damage", "Untagged", knight.transform, -3, -1.5f, 0);
		Box(damage, 0.9f, 0.9f, true);
		damage.AddComponent<DamageController>();

		script.FallingPrincessObject = Prefab("FallingPrincess");
		Sprite(script.FallingPrincessObject, 0.6f, 0.8f);
		Body(script.FallingPrincessObject, 1);
		Box(script.FallingPrincessObject, 0.4f, 0.4f, true);
		script.FallingPrincessObject.AddComponent<PrincessFallScript>();
		script.DeadKnightObject = Prefab("DeadKnight");
		Sprite(script.DeadKnightObject, 0.8f, 1.2f);
		Body(script.DeadKnightObject, 1);
		// The dead knight copies the live knight's sprite and solid box, so it lands on the ground
		// tiles.
		Box(script.DeadKnightObject, 0.6f, 1, false);
		script.DeadKnightObject.AddComponent<DeadKnightController>();
		script.SmokeCurtainObject = Scenery("SmokeCurtain", 2, 2);
		// The smoke sets AnimationDone after 2.5 s, hides, and is destroyed 2.5 s later, 5 s after
		// it starts.
		script.SmokeCurtainObject.AddComponent<SingleAnimationScript>().AnimationTime = 2.5f;
		script.SprintEffectObject = Scenery("SprintFlare", 1.5f, 0.5f);
		script.SprintEffectObject.AddComponent<RotationController>().RotationSpeed = 5;
		SpinningFourFlareController flares = script.SprintEffectObject.AddComponent<SpinningFourFlareController>();
		flares.SpinSpeed = 5;
		flares.SprintSpinSpeed = 20;
		// The four flares sit at x offsets i - 1.5, that is -1.5, -0.5, 0.5 and 1.5; each turns
		// about its own centre while RotationController turns the whole flare.
		for (int i = 0; i < 4; i++) Sprite(Make("Flare" + i, "Untagged", script.SprintEffectObject.transform, i - 1.5f, 0, 0), 0.4f, 0.4f);
		script.ForceFieldObject = Scenery("ForceField", 2, 2);
		Box(script.ForceFieldObject, 2, 2, true);
		script.ForceFieldObject.AddComponent<ForceFieldScript>();
		script.ForceFieldObject.AddComponent<RotationController>().RotationSpeed = 2;
		script.SpeedFlameObject = Scenery("SpeedFlame", 1, 3);
	}

	static void BuildHud()
	{
		GameObject slots = Make("PowerupSlots", "PowerupSlots");
		PowerupSlotsController slotScript = slots.AddComponent<PowerupSlotsController>();
		slotScript.PowerupTextures = Sprites("PowerupTexture", 6);
		// Six textures against seven indications; MixedAnimations is an empty array, not null.
		slotScript.PowerupIndications = Sprites("PowerupIndication", 7);
		slotScript.MixedAnimations = new GameObject[0];
		slotScript.SingleAnimations = new[] { Scenery("SingleAnimation", 1, 1), Scenery("WhiteFlare", 2, 2) };
		slotScript.SingleAnimations[1].AddComponent<WhiteFlareController>();
		slotScript.PowerupPickupAnimationSpeed = 2;
		slotScript.PowerupActivationText = Text("PowerupActivationText");
		Sprite(Make("SlotBackground", "Untagged", slots.transform, 0, 0, 0), 0.5f, 0.5f);
		Sprite(Make("PowerupSlot", "Untagged", slots.transform, 0, 0, 0), 0.5f, 0.5f);
		GameObject indication = Make("PowerupIndication", "Untagged", slots.transform, 0, 0, 0);
		// With no sprite the renderer has zero size, so the engine never counts it visible. At
		// speed 2 its alpha moves 0.02 a step, from 1 down to 0.25 in about 38 steps.
		indication.AddComponent<SpriteRenderer>();
		indication.AddComponent<FlashingScript>().FlashSpeed = 2;
		GameObject powerupButton = Make("PowerupButton", "Untagged", slots.transform, 0, 0, 0);
		Sprite(powerupButton, 0.5f, 0.5f);
		// A trigger blocks nothing in physics but still counts for Physics2D.OverlapPoint, which
		// takes the lowest z where colliders overlap.
		Box(powerupButton, 0.5f, 0.5f, true);
		powerupButton.AddComponent<PowerupButtonController>();

		GameObject pauseMenu = Make("PauseMenu");
		GameObject pauseButton = Make("PauseButton", "PauseButton", pauseMenu.transform, 0, 0, 0);
		PauseButtonController pauseScript = pauseButton.AddComponent<PauseButtonController>();
		pauseScript.PauseIcon = Sprite(pauseButton, 0.5f, 0.5f).sprite;
		pauseScript.PlayIcon = new Sprite("PlayIcon", 0.5f, 0.5f);
		Box(pauseButton, 0.5f, 0.5f, true);
		Sprite(Make("PauseIndication", "Untagged", pauseMenu.transform, 0, 0, 0), 3, 1);

		GameObject game = Make("GameController", "GameController");
		game.AddComponent<GameController>();
		GameObject score = Text("Score", game.transform);
		// Text gave the score its name; blanking it shows nothing until ScoreController writes.
		// The runner reads the score as this GameController's child and leaves it out of its text
		// list.
		score.guiText.text = "";
		score.AddComponent<ScoreController>();
		ColorChangeScript colors = score.AddComponent<ColorChangeScript>();
		// ChangeSpeed 5 adds 0.05 to the blend per frame, so each of the four colours takes 20
		// frames, 0.4 s, to reach the next, and a full cycle 1.6 s.
		colors.Colors = new[] { Color.black, new Color(1, 0, 0), new Color(1, 0.8f, 0), new Color(0, 0.6f, 1) };
		colors.ChangeSpeed = 5;
		GameObject gameover = Make("GameoverScreen", "Untagged", game.transform, 0, 0, 0);
		gameover.AddComponent<GameoverScreenController>();
		Text("NewHighscore", gameover.transform).AddComponent<NewHighscoreController>();
		GameObject board = Make("ScoreBoard", "Untagged", gameover.transform, 0, 0, 0);
		Text("GameoverScore", board.transform).AddComponent<GameoverScoreController>();
		Text("HighScore", board.transform).AddComponent<HighScoreController>();
		// At z -2 the restart button lies in front of the z 0 objects, so OverlapPoint picks it
		// where they overlap; its box covers x -1 to 1, y -1.5 to -0.5.
		GameObject restart = Make("RestartButton", "Untagged", gameover.transform, 0, -1, -2);
		Sprite(restart, 2, 1);
		Box(restart, 2, 1, true);
		restart.AddComponent<RestartButtonController>();
	}
}
