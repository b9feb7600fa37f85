// Stand-in for the game engine's built-in components (Unity 4 generation): camera, 2D physics
// bodies and box colliders, sprites, texts, sound and animator. Their public fields are the
// settings a scene gives them; Engine.cs does the simulation. Nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	/// <summary>An orthographic camera looking along z at its transform's position.</summary>
	public sealed class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public Color backgroundColor;

		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		float halfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (v.x * 2 - 1) * halfWidth, c.y + (v.y * 2 - 1) * orthographicSize, c.z + v.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(((p.x - c.x) / halfWidth + 1) / 2, ((p.y - c.y) / orthographicSize + 1) / 2, p.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
		}
	}

	public sealed class Rigidbody2D : Component
	{
		public float mass = 1;
		public float gravityScale = 1;
		public bool isKinematic;
		public Vector2 velocity;
		public float angularVelocity;
		internal Vector2 force;
		internal float torque;

		// A force acts over the next physics step.
		public void AddForce(Vector2 f) { force += f; }
		public void AddTorque(float t) { torque += t; }
	}

	public class Collider2D : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
	}

	public struct ContactPoint2D
	{
		public Vector2 point;
	}

	public sealed class Collision2D
	{
		internal Collider2D other;
		internal ContactPoint2D[] points;
		public GameObject gameObject { get { return other.gameObject; } }
		public Transform transform { get { return other.transform; } }
		public ContactPoint2D[] contacts { get { return points; } }
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);

		/// <summary>The enabled collider under the point; of several, the one with the lowest z.</summary>
		public static Collider2D OverlapPoint(Vector2 point)
		{
			Collider2D best = null;
			foreach (Collider2D c in Engine.Live<Collider2D>())
			{
				Vector2 min, max;
				Engine.Box(c, out min, out max);
				if (c.enabled && point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y
				    && (best == null || c.transform.position.z < best.transform.position.z))
					best = c;
			}
			return best;
		}
	}

	public sealed class Material
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material ownMaterial;
		internal bool visible;
		public Material material { get { return ownMaterial ?? (ownMaterial = new Material()); } }
		internal virtual Vector2 size { get { return new Vector2(0, 0); } }
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		internal override Vector2 size { get { return sprite == null ? new Vector2(0, 0) : (Vector2)sprite.bounds.size; } }
	}

	public struct Bounds
	{
		public Vector3 size;
	}

	/// <summary>A blank placeholder of the given size in world units; no image.</summary>
	public sealed class Sprite : Object
	{
		public Bounds bounds;
		public Sprite(string name, float width, float height) { this.name = name; bounds.size = new Vector3(width, height, 0); }
	}

	public sealed class GUIText : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
	}

	/// <summary>A silent clip: only its name.</summary>
	public sealed class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public sealed class AudioSource : Behaviour
	{
		/// <summary>Names of the clips played, in order, for the host to read and clear.</summary>
		public static readonly List<string> played = new List<string>();
		public void PlayOneShot(AudioClip clip) { played.Add(clip.name); }
	}

	public struct AnimatorStateInfo
	{
		public int nameHash;
	}

	/// <summary>Holds parameters and speed; its current state is the one the scene gives it.</summary>
	public sealed class Animator : Behaviour
	{
		public float speed = 1;
		public string currentState = "";
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void SetBool(string parameter, bool value) { bools[parameter] = value; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { nameHash = StringToHash(currentState) }; }

		public static int StringToHash(string name)
		{
			uint hash = 2166136261;
			foreach (char c in name) hash = (hash ^ c) * 16777619;
			return (int)hash;
		}
	}
}
