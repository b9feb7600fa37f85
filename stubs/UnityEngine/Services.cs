// Stand-in for the game engine's input, stored preferences, application and log services (Unity 4
// generation). The host sets each frame's input and loads and saves the preferences file.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public enum KeyCode { A, D, W, Escape }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum RuntimePlatform { Android, IPhonePlayer }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	/// <summary>Input of the current frame. The host sets what the next frame sees; presses and taps last one frame.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly List<Touch> touches = new List<Touch>();
		static bool mouseDown;

		public static Vector3 acceleration;
		public static Vector3 mousePosition;

		public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
		public static bool GetKey(KeyCode key) { return pressed.Contains(key) || held.Contains(key); }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }

		public static void PressKey(KeyCode key) { pressed.Add(key); }
		public static void HoldKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }

		/// <summary>A touch that begins at a screen point; the engine reports it as a mouse click too.</summary>
		public static void Tap(Vector2 screenPoint)
		{
			touches.Add(new Touch { phase = TouchPhase.Began, position = screenPoint });
			mousePosition = screenPoint;
			mouseDown = true;
		}

		internal static void EndFrame()
		{
			pressed.Clear();
			touches.Clear();
			mouseDown = false;
		}
	}

	/// <summary>Stored preferences; a missing key gives 0 or "".</summary>
	public static class PlayerPrefs
	{
		static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>();

		public static int GetInt(string key) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : 0; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static string GetString(string key) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : ""; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static void DeleteAll() { values.Clear(); }

		/// <summary>Lines of <c>key=i:number</c> or <c>key=s:text</c>; a missing file leaves no keys.</summary>
		public static void Load(string path)
		{
			values.Clear();
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				int split = line.IndexOf('=');
				if (split < 0 || line.Length < split + 3) continue;
				string key = line.Substring(0, split), value = line.Substring(split + 3);
				if (line[split + 1] == 'i') values[key] = int.Parse(value, CultureInfo.InvariantCulture);
				else values[key] = value;
			}
		}

		public static void Save(string path)
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> kv in values)
				lines.Add(kv.Key + "=" + (kv.Value is int ? "i:" : "s:") + kv.Value);
			File.WriteAllLines(path, lines);
		}

		public static string Describe()
		{
			List<string> parts = new List<string>();
			foreach (KeyValuePair<string, object> kv in values) parts.Add(kv.Key + "=" + kv.Value);
			return string.Join(", ", parts);
		}
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static string loadedLevelName { get; internal set; }

		/// <summary>Loads a level the host registered, at the end of the frame.</summary>
		public static void LoadLevel(int index) { Engine.pendingLevel = index; }
	}

	public static class Debug
	{
		public static System.Action<string> output = System.Console.WriteLine;
		public static void Log(object message) { output(message == null ? "Null" : message.ToString()); }
	}
}
