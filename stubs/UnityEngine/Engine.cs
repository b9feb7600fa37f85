// Stand-in for the game engine's player loop (Unity 4 generation), driven by a host: one call of
// Step() is one frame of one fixed physics step. It calls the scripts' messages, runs coroutines,
// plain 2D box physics and visibility, destroys objects at the end of the frame and loads the
// levels the host registered. Not the engine: no rendering, no editor, no asset files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FixedStep = 0.02f;
		const float Touching = 0.001f;

		/// <summary>Where an exception thrown by a script is printed; the frame goes on, as in the engine.</summary>
		public static Action<string> errorOutput = Console.Error.WriteLine;

		internal static int nextSerial;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static int pendingLevel = -1;
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static readonly Dictionary<int, KeyValuePair<string, Action>> levels = new Dictionary<int, KeyValuePair<string, Action>>();
		static Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();

		sealed class Contact
		{
			public Collider2D a, b;
			public Vector2 point;
		}

		public static int frame { get; private set; }
		public static double time { get { return frame * 0.02; } }

		// ---------------------------------------------------------------- host

		public static void RegisterLevel(int index, string name, Action build)
		{
			levels[index] = new KeyValuePair<string, Action>(name, build);
		}

		/// <summary>Empties the scene and builds the level afresh.</summary>
		public static void LoadLevel(int index)
		{
			// Objects are only marked destroyed, with no OnDisable or OnDestroy sent, unlike
			// Unity. The scene is also emptied before the index is looked up, so an unregistered
			// level leaves an empty scene, where Unity keeps the current one and only logs an
			// error.
			foreach (GameObject go in objects) DestroyTree(go);
			objects.Clear();
			components.Clear();
			coroutines.Clear();
			contacts.Clear();
			pendingDestroy.Clear();
			KeyValuePair<string, Action> level;
			if (!levels.TryGetValue(index, out level))
			{
				errorOutput("Level " + index + " couldn't be loaded: it is not registered");
				return;
			}
			Application.loadedLevelName = level.Key;
			level.Value();
		}

		/// <summary>Keeps an object and its children out of the scene, to be instantiated from.</summary>
		public static GameObject MakePrefab(GameObject go)
		{
			go.isPrefab = true;
			return go;
		}

		public static List<T> Live<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
				if (c is T && !c.destroyed && c.owner.live) found.Add((T)c);
			return found;
		}

		public static void Step()
		{
			frame++;
			RunStarts();
			Broadcast("FixedUpdate");
			RunStarts();
			Physics();
			RunStarts();
			// Only FixedUpdate and Update are broadcast; LateUpdate and OnGUI, which Unity calls
			// every frame, are never called in this stub.
			Broadcast("Update");
			RunCoroutines();
			Visibility();
			Input.EndFrame();
			foreach (Object o in pendingDestroy.ToArray())
			{
				if (o is GameObject)
				{
					GameObject go = (GameObject)o;
					if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
					DestroyTree(go);
				}
				else o.destroyed = true;
			}
			pendingDestroy.Clear();
			objects.RemoveAll(go => go.destroyed);
			components.RemoveAll(c => c.destroyed);
			coroutines.RemoveAll(co => co.owner.destroyed);
			if (pendingLevel >= 0)
			{
				int level = pendingLevel;
				pendingLevel = -1;
				LoadLevel(level);
			}
		}

		// ---------------------------------------------------------------- messages

		internal static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			string key = type.FullName + "." + name + "/" + parameters;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; found == null && t != null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == parameters) found = m;
			methods[key] = found;
			return found;
		}

		static void Call(MonoBehaviour target, string message, params object[] args)
		{
			MethodInfo method = FindMethod(target.GetType(), message, args.Length);
			if (method == null) return;
			try { method.Invoke(target, args); }
			catch (TargetInvocationException e) { Report(e.InnerException, target, message); }
		}

		static void Report(Exception e, MonoBehaviour target, string where)
		{
			errorOutput(e.GetType().Name + ": " + e.Message + " (" + target.GetType().Name + "." + where + ")");
		}

		static void RunStarts()
		{
			List<MonoBehaviour> waiting = Live<MonoBehaviour>().FindAll(b => !b.started && b.enabled);
			while (waiting.Count > 0)
			{
				foreach (MonoBehaviour b in waiting)
				{
					b.started = true;
					// Start is the only start-up message here: Awake and OnEnable, which Unity
					// sends before it, are never called.
					Call(b, "Start");
				}
				waiting = Live<MonoBehaviour>().FindAll(b => !b.started && b.enabled);
			}
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour b in Live<MonoBehaviour>())
				if (b.started && b.enabled && !b.destroyed) Call(b, message);
		}

		static void SendTo(GameObject go, string message, params object[] args)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) Call((MonoBehaviour)c, message, args);
		}

		// ---------------------------------------------------------------- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == owner && co.methodName == methodName) co.done = true;
		}

		// Runs to the next yield: WaitForSeconds resumes after that much game time, anything else
		// next frame.
		static void Advance(Coroutine co)
		{
			co.lastFrame = frame;
			try
			{
				if (!co.routine.MoveNext()) { co.done = true; return; }
			}
			catch (Exception e)
			{
				co.done = true;
				Report(e, co.owner, "coroutine");
				return;
			}
			WaitForSeconds wait = co.routine.Current as WaitForSeconds;
			// Any yield other than WaitForSeconds resumes next frame, including a nested
			// coroutine, which Unity waits on until it finishes.
			co.wakeTime = wait == null ? 0 : time + wait.seconds;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.done && !co.owner.destroyed && co.lastFrame < frame && time >= co.wakeTime - 1e-6) Advance(co);
			coroutines.RemoveAll(co => co.done);
		}

		// ---------------------------------------------------------------- destruction and cloning

		static void DestroyTree(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			foreach (Transform child in go.transform.children) DestroyTree(child.gameObject);
		}

		// Clones the hierarchy; public fields are copied, others start fresh, and references into
		// the original hierarchy point at the clone's parts.
		internal static GameObject Clone(GameObject original, Vector3? position, Quaternion rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(original, null, map);
			copy.name = original.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> kv in map)
			{
				if (!(kv.Key is Component) || kv.Key is Transform) continue;
				// Only public fields are copied, and a List is shared with the original; Unity's
				// Instantiate also copies private [SerializeField] fields and gives the clone its
				// own copy of serialized lists.
				for (Type t = kv.Key.GetType(); t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
						f.SetValue(kv.Value, Remap(f.GetValue(kv.Key), map));
			}
			if (position.HasValue)
			{
				copy.transform.position = position.Value;
				copy.transform.rotation = rotation;
			}
			return copy;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			Transform from = source.transform, to = copy.transform;
			map[source] = copy;
			map[from] = to;
			to.parentTransform = parent;
			if (parent != null) parent.children.Add(to);
			to.localPosition = parent == null ? from.position : from.localPosition;
			to.localAngle = parent == null ? from.worldAngle : from.localAngle;
			to.localScale = parent == null ? from.lossyScale : from.localScale;
			foreach (Component c in source.components)
			{
				if (c == from || c.destroyed) continue;
				Component made = (Component)Activator.CreateInstance(c.GetType());
				copy.Attach(made);
				map[c] = made;
			}
			foreach (Transform child in from.children.ToArray()) CloneTree(child.gameObject, to, map);
			return copy;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object mapped;
			if (value is Object && map.TryGetValue((Object)value, out mapped)) return mapped;
			Array array = value as Array;
			if (array == null || !typeof(Object).IsAssignableFrom(array.GetType().GetElementType())) return value;
			Array copy = (Array)array.Clone();
			for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
			return copy;
		}

		// ---------------------------------------------------------------- physics

		static Rigidbody2D BodyOf(Collider2D c)
		{
			for (Transform t = c.transform; t != null; t = t.parentTransform)
			{
				Rigidbody2D body = t.gameObject.GetComponent<Rigidbody2D>();
				if (body != null) return body;
			}
			return null;
		}

		static bool Dynamic(Rigidbody2D body) { return body != null && !body.isKinematic; }

		// The box of a collider or a sprite in world space, scaled and, if turned, its bounding box.
		internal static void Box(Component c, out Vector2 min, out Vector2 max)
		{
			Vector2 size = c is BoxCollider2D ? ((BoxCollider2D)c).size : c is Renderer ? ((Renderer)c).size : new Vector2(0, 0);
			Vector3 scale = c.transform.lossyScale;
			float w = Math.Abs(size.x * scale.x), h = Math.Abs(size.y * scale.y);
			double r = c.transform.worldAngle * Math.PI / 180;
			float cos = (float)Math.Abs(Math.Cos(r)), sin = (float)Math.Abs(Math.Sin(r));
			Vector2 half = new Vector2((cos * w + sin * h) / 2, (sin * w + cos * h) / 2);
			Vector2 centre = c.transform.position;
			min = centre - half;
			max = centre + half;
		}

		static void Physics()
		{
			Dictionary<Rigidbody2D, Vector3> before = new Dictionary<Rigidbody2D, Vector3>();
			foreach (Rigidbody2D body in Live<Rigidbody2D>())
			{
				if (!body.isKinematic)
				{
					before[body] = body.transform.position;
					body.velocity += (Physics2D.gravity * body.gravityScale + body.force * (1 / body.mass)) * FixedStep;
					body.angularVelocity += body.torque / body.mass * FixedStep;
					body.transform.position += (Vector3)(body.velocity * FixedStep);
					body.transform.Rotate(0, 0, body.angularVelocity * FixedStep);
				}
				body.force = new Vector2(0, 0);
				body.torque = 0;
			}

			List<Collider2D> colliders = Live<Collider2D>().FindAll(c => c.enabled);
			Dictionary<long, Contact> now = new Dictionary<long, Contact>();
			for (int i = 0; i < colliders.Count; i++)
			{
				Collider2D a = colliders[i];
				Rigidbody2D bodyA = BodyOf(a);
				if (!Dynamic(bodyA)) continue;
				for (int j = 0; j < colliders.Count; j++)
				{
					Collider2D b = colliders[j];
					Rigidbody2D bodyB = BodyOf(b);
					if (bodyB == bodyA || (Dynamic(bodyB) && j < i)) continue;
					Vector2 minA, maxA, minB, maxB;
					Box(a, out minA, out maxA);
					Box(b, out minB, out maxB);
					float overlapX = Math.Min(maxA.x, maxB.x) - Math.Max(minA.x, minB.x);
					float overlapY = Math.Min(maxA.y, maxB.y) - Math.Max(minA.y, minB.y);
					if (overlapX < -Touching || overlapY < -Touching) continue;
					Vector2 point = new Vector2((Math.Max(minA.x, minB.x) + Math.Min(maxA.x, maxB.x)) / 2, (Math.Max(minA.y, minB.y) + Math.Min(maxA.y, maxB.y)) / 2);
					now[a.serial < b.serial ? ((long)a.serial << 32) | (uint)b.serial : ((long)b.serial << 32) | (uint)a.serial] = new Contact { a = a, b = b, point = point };
					if (a.isTrigger || b.isTrigger || overlapX <= 0 || overlapY <= 0) continue;
					// A body that was clear of the other along an axis before this step meets it
					// along that axis; otherwise it is pushed out along the shallower one.
					Vector2 moved = bodyA.transform.position - before[bodyA];
					bool fromBelow = maxA.y - moved.y <= minB.y + Touching, fromAbove = minA.y - moved.y >= maxB.y - Touching;
					bool fromLeft = maxA.x - moved.x <= minB.x + Touching, fromRight = minA.x - moved.x >= maxB.x - Touching;
					bool alongY = fromAbove || fromBelow || (!fromLeft && !fromRight && overlapY <= overlapX);
					float sign = alongY ? (fromAbove ? 1 : fromBelow ? -1 : Math.Sign(maxA.y + minA.y - maxB.y - minB.y))
						: (fromRight ? 1 : fromLeft ? -1 : Math.Sign(maxA.x + minA.x - maxB.x - minB.x));
					float depth = alongY ? overlapY : overlapX;
					if (Dynamic(bodyB))
					{
						Push(bodyA, alongY, sign, depth / 2);
						Push(bodyB, alongY, -sign, depth / 2);
					}
					else Push(bodyA, alongY, sign, depth);
				}
			}

			foreach (KeyValuePair<long, Contact> kv in now)
				if (!contacts.ContainsKey(kv.Key)) Touch(kv.Value, "Enter");
			foreach (KeyValuePair<long, Contact> kv in contacts)
				if (!now.ContainsKey(kv.Key)) Touch(kv.Value, "Exit");
			contacts = now;
		}

		static void Push(Rigidbody2D body, bool alongY, float sign, float depth)
		{
			body.transform.position += alongY ? new Vector3(0, sign * depth, 0) : new Vector3(sign * depth, 0, 0);
			if (alongY && body.velocity.y * sign < 0) body.velocity.y = 0;
			if (!alongY && body.velocity.x * sign < 0) body.velocity.x = 0;
		}

		// Sends the contact's message to the scripts of each collider's object and of its body's
		// object. A collider that an earlier message disabled or destroyed gets no more.
		static void Touch(Contact contact, string phase)
		{
			bool trigger = contact.a.isTrigger || contact.b.isTrigger;
			// OnTriggerExit2D, OnTriggerStay2D and OnCollisionStay2D, all sent by Unity, never
			// reach a script in this stub.
			if (trigger && phase == "Exit") return;
			Collider2D[] sides = { contact.a, contact.b };
			for (int s = 0; s < 2; s++)
			{
				Collider2D self = sides[s], other = sides[1 - s];
				object arg = trigger ? (object)other : new Collision2D { other = other, points = new[] { new ContactPoint2D { point = contact.point } } };
				string message = trigger ? "OnTriggerEnter2D" : "OnCollision" + phase + "2D";
				Rigidbody2D body = BodyOf(self);
				GameObject[] receivers = { self.gameObject, body != null && body.gameObject != self.gameObject ? body.gameObject : null };
				foreach (GameObject receiver in receivers)
				{
					if (!contact.a.enabled || !contact.b.enabled || !contact.a.owner.live || !contact.b.owner.live) return;
					if (receiver != null) SendTo(receiver, message, arg);
				}
			}
		}

		// ---------------------------------------------------------------- visibility

		static void Visibility()
		{
			Camera camera = Camera.main;
			if (camera == null) return;
			Vector2 viewMin = camera.ViewportToWorldPoint(new Vector3(0, 0, 0)), viewMax = camera.ViewportToWorldPoint(new Vector3(1, 1, 0));
			foreach (Renderer r in Live<Renderer>())
			{
				Vector2 min, max;
				Box(r, out min, out max);
				bool visible = r.enabled && max.x > min.x && max.x >= viewMin.x && min.x <= viewMax.x && max.y >= viewMin.y && min.y <= viewMax.y;
				if (visible == r.visible) continue;
				r.visible = visible;
				SendTo(r.gameObject, visible ? "OnBecameVisible" : "OnBecameInvisible");
			}
		}
	}
}
