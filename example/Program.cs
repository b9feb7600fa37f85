using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Does the engine's part for the game's scripts: loads the game scene, runs frames with the
/// input a play script gives, and writes a trace. Platform Android: a tap is a touch, keys A, D,
/// W and Escape (the back button), tilt is acceleration.x.
/// </summary>
public class Runner
{
	readonly TextWriter output;
	int reportedSecond, soundsReported;
	readonly double startTime = Engine.time;

	/// <summary>Every sound played in the run, in order.</summary>
	public readonly List<string> Sounds = new List<string>();

	/// <summary>True once level 1 (the menu) was asked for: its scripts are not in this code.</summary>
	public bool Ended;

	public Runner(TextWriter output)
	{
		this.output = output;
		Application.platform = RuntimePlatform.Android;
		UnityEngine.Random.seed = 1;
		AudioSource.played.Clear();
		Debug.output = line => output.WriteLine(Stamp() + "log: " + line);
		Engine.errorOutput = line => output.WriteLine(Stamp() + "error: " + line);
		Engine.RegisterLevel(1, "S01 Menu", () => {
			Ended = true;
			output.WriteLine(Stamp() + "level 1 (the menu) asked for: its scripts are not in this code, the run ends");
		});
		Engine.RegisterLevel(GameScene.Level, GameScene.LevelName, () => {
			GameScene.Build();
			output.WriteLine(Stamp() + "level " + GameScene.Level + " loaded (" + GameScene.LevelName + ")");
		});
		Engine.LoadLevel(GameScene.Level);
	}

	/// <summary>Game time since this run started.</summary>
	public double Time { get { return Engine.time - startTime; } }

	string Stamp() { return string.Format(CultureInfo.InvariantCulture, "[{0,7:0.00}] ", Time); }

	public void Frame()
	{
		Engine.Step();
		Sounds.AddRange(AudioSource.played);
		AudioSource.played.Clear();
		if ((int)(Time + 1e-6) > reportedSecond)
		{
			reportedSecond = (int)(Time + 1e-6);
			output.WriteLine(Stamp() + Describe());
			soundsReported = Sounds.Count;
		}
	}

	public void Wait(float seconds)
	{
		for (int i = 0; i < Math.Round(seconds / Engine.FixedStep) && !Ended; i++) Frame();
	}

	/// <summary>A touch at a viewport point (0 to 1 across and up), seen by the next frame.</summary>
	public void Tap(float x, float y)
	{
		Input.Tap(new Vector2(x * Screen.width, y * Screen.height));
		Frame();
	}

	public void Key(KeyCode key)
	{
		Input.PressKey(key);
		Frame();
	}

	public void Hold(KeyCode key, float seconds)
	{
		Input.HoldKey(key, true);
		Wait(seconds);
		Input.HoldKey(key, false);
	}

	public void Tilt(float x, float seconds)
	{
		Input.acceleration = new Vector3(x, 0, 0);
		Wait(seconds);
		Input.acceleration = Vector3.zero;
	}

	/// <summary>One line of a play script; an unknown line is reported and skipped.</summary>
	public void Execute(string line, int number)
	{
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) return;
		float a = 0, b = 0;
		KeyCode key = KeyCode.W;
		bool numbers = words.Length > 1 && float.TryParse(words[words.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out b);
		bool keyed = words.Length > 1 && Enum.TryParse(words[1], true, out key);
		bool pair = words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out a);
		if (words[0] == "wait" && words.Length == 2 && numbers) Wait(b);
		else if (words[0] == "tap" && pair && numbers) Tap(a, b);
		else if (words[0] == "key" && words.Length == 2 && keyed) Key(key);
		else if (words[0] == "hold" && words.Length == 3 && keyed && numbers) Hold(key, b);
		else if (words[0] == "tilt" && pair && numbers) Tilt(a, b);
		else output.WriteLine(Stamp() + "line " + number + ": unknown, skipped: " + line.Trim());
	}

	public string Describe()
	{
		GameObject knight = GameObject.FindGameObjectWithTag("Player");
		GameObject score = GameObject.FindGameObjectWithTag("GameController");
		return "level=" + Application.loadedLevelName
			+ " stage=" + PlayerPrefs.GetInt("Game Stage") + " pause=" + PlayerPrefs.GetInt("Pause")
			+ " score=\"" + (score == null ? "" : score.GetComponentInChildren<ScoreController>().guiText.text) + "\""
			+ " knight=" + (knight == null ? "dead" : knight.transform.position.ToString())
			+ " arrows=" + Flying("Arrow") + " cannonballs=" + Flying("Cannonball")
			+ " texts=[" + string.Join(", ", TextsShowing()) + "] sounds=[" + string.Join(", ", Sounds.GetRange(soundsReported, Sounds.Count - soundsReported)) + "]";
	}

	/// <summary>The texts showing (hints, level and power-up names, the game-over screen), less the score.</summary>
	public static List<string> TextsShowing()
	{
		List<string> texts = new List<string>();
		foreach (GUIText text in Engine.Live<GUIText>())
			if (text.enabled && text.text != "" && text.GetComponent<ScoreController>() == null) texts.Add(text.text);
		return texts;
	}

	// Stuck or deflected obstacles have their collider off.
	static int Flying(string tag)
	{
		int count = 0;
		foreach (GameObject go in GameObject.FindGameObjectsWithTag(tag))
			if (go.collider2D.enabled) count++;
		return count;
	}

	public void Finish()
	{
		output.WriteLine(Stamp() + "end: " + Describe());
		output.WriteLine("prefs: " + PlayerPrefs.Describe());
	}

	/// <summary>
	/// Usage: [--prefs FILE] [--sound] [PLAY-SCRIPT]. Reads the play script from the file or
	/// standard input. Prefs are loaded from FILE (default prefs.txt) and saved back at the end.
	/// </summary>
	public static void Main(string[] args)
	{
		string prefs = "prefs.txt", script = null;
		bool sound = false;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
			else if (args[i] == "--sound") sound = true;
			else script = args[i];
		}
		PlayerPrefs.Load(prefs);
		if (sound) PlayerPrefs.SetInt("Sound", 1);
		Runner runner = new Runner(Console.Out);
		TextReader reader = script == null ? Console.In : new StreamReader(script);
		string line;
		for (int number = 1; !runner.Ended && (line = reader.ReadLine()) != null; number++) runner.Execute(line, number);
		runner.Finish();
		PlayerPrefs.Save(prefs);
	}
}
