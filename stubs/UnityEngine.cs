// Stand-in for the game engine: only the calls that src/ and example/ make, and a plain frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public virtual string name { get; set; }

		// Takes effect at the end of the frame; the object's children go with it
		public static void Destroy (GameObject obj) {
			Application.destroyed.Add(obj);
		}

		// Copies the object with its components and their field values
		public static GameObject Instantiate (GameObject original, Vector3 position, Quaternion rotation) {
			// The copy is always active and the rotation argument is ignored, unlike Unity, where
			// a clone keeps the original's active state and gets the given rotation.
			GameObject copy = new GameObject(original.name + "(Clone)");
			// Only the object's own components are copied, not its children, while Unity clones
			// the whole hierarchy.
			foreach (Component c in original.components.Where(c => !(c is Transform)))
				copy.components.Add(c.CopyTo(copy));
			copy.transform.position = position;
			return copy;
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		public Transform transform;
		public bool activeSelf { get; private set; } = true;

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Application.objects.Add(this);
		}

		// The active object of that name, or null
		public static GameObject Find (string name) {
			return Application.objects.FirstOrDefault(o => o.activeSelf && o.name == name);
		}

		public void SetActive (bool value) {
			activeSelf = value;
		}

		public T GetComponent<T> () {
			return components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T> () where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T> () {
			return gameObject.GetComponent<T>();
		}

		internal Component CopyTo (GameObject obj) {
			Component c = (Component)MemberwiseClone();
			c.gameObject = obj;
			return c;
		}
	}

	public class MonoBehaviour : Component {
		public static void print (object message) {
			Console.WriteLine(message);
		}

		internal void Call (string method, params object[] args) {
			GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
	}

	public class Transform : Component {
		Transform parentTransform;
		Vector3 local;
		public Quaternion rotation;

		// A child keeps its place relative to its parent
		public Vector3 position {
			get { return parentTransform == null ? local : parentTransform.position + local; }
			set { local = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Transform parent {
			get { return parentTransform; }
			set { Vector3 p = position; parentTransform = value; position = p; }
		}

		public void Translate (float x, float y, float z) {
			position += new Vector3(x, y, z);
		}
	}

	public class Collider : Component {
		public float radius = 0.5f;

		internal bool Touches (Collider other) {
			Vector3 d = transform.position - other.transform.position;
			return d.x * d.x + d.y * d.y + d.z * d.z < (radius + other.radius) * (radius + other.radius);
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x; this.y = y; this.z = z;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}
	}

	public struct Quaternion {
	}

	public enum KeyCode { Space, W, S }

	public static class Input {
		// Held keys and fingers on the screen, set by whoever feeds the game its input
		public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static int touchCount;

		public static bool GetKey (KeyCode key) {
			return keys.Contains(key);
		}
	}

	public static class Time {
		public static float time;
		/// <summary>
		/// A fixed step here, unlike Unity, where deltaTime is the measured length of the last
		/// frame.
		/// </summary>
		public static readonly float deltaTime = 1 / 60f;
	}

	public static class Mathf {
		public static float Abs (float f) {
			return Math.Abs(f);
		}
	}

	public static class Random {
		static System.Random generator = new System.Random();

		public static float Range (float min, float max) {
			return min + (float)generator.NextDouble() * (max - min);
		}

		public static int Range (int min, int max) {
			return generator.Next(min, max);
		}
	}

	// The engine's own part: the objects of the level, and the frame loop
	public static class Application {
		public static List<GameObject> objects = new List<GameObject>();
		internal static List<GameObject> destroyed = new List<GameObject>();
		static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static Action[] levels;
		static int pendingLevel = -1;

		public static void LoadLevel (int level) {
			pendingLevel = level;
		}

		// Starts the game afresh at a level, as launching it does
		public static void Launch (Action[] levelBuilders, int level) {
			levels = levelBuilders;
			Time.time = 0;
			Input.keys.Clear();
			Input.touchCount = 0;
			Load(level);
		}

		static void Load (int level) {
			objects.Clear();
			destroyed.Clear();
			started.Clear();
			touching.Clear();
			pendingLevel = -1;
			levels[level]();
		}

		public static void Frame () {
			List<GameObject> active = objects.Where(o => o.activeSelf).ToList();
			List<MonoBehaviour> behaviours = active.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour b in behaviours.Where(b => started.Add(b)))
				b.Call("Start");
			// FixedUpdate runs exactly once per frame here, while Unity may run it zero or several
			// times per frame.
			foreach (MonoBehaviour b in behaviours)
				b.Call("FixedUpdate");

			// Triggers fire once, when two colliders start to touch
			List<Collider> colliders = active.Select(o => o.GetComponent<Collider>()).Where(c => c != null).ToList();
			HashSet<(Collider, Collider)> touchingNow = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider a = colliders[i], b = colliders[j];
					// Any two touching colliders fire OnTriggerEnter here, while Unity needs a
					// Rigidbody on one of them and a collider marked as trigger.
					if (!a.Touches(b))
						continue;
					touchingNow.Add((a, b));
					if (!touching.Contains((a, b))) {
						Trigger(a, b);
						Trigger(b, a);
					}
				}
			}
			touching = touchingNow;

			foreach (MonoBehaviour b in behaviours)
				b.Call("Update");

			objects.RemoveAll(o => destroyed.Any(d => Within(o.transform, d.transform)));
			destroyed.Clear();
			if (pendingLevel >= 0)
				Load(pendingLevel);
			Time.time += Time.deltaTime;
		}

		static void Trigger (Collider c, Collider other) {
			foreach (MonoBehaviour b in c.gameObject.components.OfType<MonoBehaviour>())
				b.Call("OnTriggerEnter", other);
		}

		static bool Within (Transform t, Transform root) {
			return t != null && (t == root || Within(t.parent, root));
		}
	}
}

namespace UnityEngine.UI {

	public class Text : Component {
		public string text;
	}
}
