// Stand-in for the Unity engine, which can't run here: only the members that this project's
// scripts, example and tests call. Physics is axis-aligned boxes; no rendering, no input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 down => new Vector3(0, -1, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		/// <summary>
		/// Any index but 0 or 1 gives z here, whereas Unity throws for indexes outside 0 to 2.
		/// </summary>
		public float this[int i] => i == 0 ? x : i == 1 ? y : z;
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	}

	/// <summary>A turn about the vertical axis only, which is all the project needs.</summary>
	public struct Quaternion
	{
		internal float yaw;
		/// <summary>
		/// Keeps only the y angle and drops x and z, unlike Unity's Euler, which keeps all three.
		/// </summary>
		public static Quaternion Euler(float x, float y, float z) => new Quaternion { yaw = y };
		public static Quaternion LookRotation(Vector3 forward) => Euler(0, (float)(Math.Atan2(forward.x, forward.z) * 180 / Math.PI), 0);
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			double r = q.yaw * Math.PI / 180, c = Math.Cos(r), s = Math.Sin(r);
			return new Vector3((float)(v.x * c + v.z * s), v.y, (float)(v.z * c - v.x * s));
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public static Color red => new Color { r = 1, a = 1 };
	}

	public class Component
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public string name => gameObject.name;
		public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component { public bool enabled = true; }

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		/// <summary>
		/// A routine started during Start or Update that yields anything but WaitForSeconds resumes
		/// again later in the same frame, whereas Unity waits for the next frame.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) => Engine.Resume(routine);
	}

	public class GameObject
	{
		internal static readonly List<GameObject> all = new();
		internal readonly List<Component> components = new();
		public string name;
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }
		public GameObject gameObject => this;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			all.Add(this);
		}
		/// <summary>
		/// Only sets the flag; no OnEnable or OnDisable is sent, as Unity would send.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			if (component is MonoBehaviour script)
				Engine.Call(script, "Awake");
			return component;
		}

		public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
		public T GetComponentInParent<T>() where T : class => GetComponent<T>() ?? transform.parent?.gameObject.GetComponentInParent<T>();
		public static GameObject Find(string name) => all.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject[] FindGameObjectsWithTag(string tag) => all.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
	}

	/// <summary>Children keep their own position: they don't move with their parent.</summary>
	public class Transform : Component
	{
		readonly List<Transform> children = new();
		Transform parentTransform;
		public Vector3 position;
		public Quaternion rotation;
		/// <summary>
		/// Same as position here, whereas Unity's localPosition is relative to the parent.
		/// </summary>
		public Vector3 localPosition { get => position; set => position = value; }
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 up => rotation * Vector3.up;

		public Transform parent
		{
			get => parentTransform;
			set { parentTransform?.children.Remove(this); (parentTransform = value)?.children.Add(this); }
		}

		public Transform GetChild(int index) => children[index];
		public Transform FindChild(string name) => children.FirstOrDefault(c => c.name == name);
		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
		public void Translate(Vector3 translation) => position += rotation * translation;
		public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
		/// <summary>
		/// Ignores xAngle and zAngle, which Unity applies.
		/// </summary>
		public void Rotate(float xAngle, float yAngle, float zAngle) => rotation.yaw += yAngle;
	}

	public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

	public class Rigidbody : Component
	{
		public bool useGravity = true;
		public bool isKinematic;
		public RigidbodyConstraints constraints;
		public Vector3 velocity;
	}

	public class Animator : Behaviour
	{
		public string state; // the state last played: the stand-in's own, to be read afterwards
		public void Play(string stateName) => state = stateName;
	}

	public class SkinnedMeshRenderer : Behaviour { }

	public class Collider : Component { public bool isTrigger; }

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);
		internal Vector3 min => transform.position + center - size * 0.5f;
		internal Vector3 max => transform.position + center + size * 0.5f;
	}

	public class Collision { public Collider collider; }

	public class ControllerColliderHit { }

	public struct RaycastHit { public Collider collider; }

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
		{
			hitInfo = default;
			float length = direction.magnitude;
			if (length == 0)
				return false;
			Vector3 d = direction * (1 / length);
			foreach (var box in Engine.Boxes())
			{
				Vector3 min = box.min, max = box.max;
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				for (int i = 0; i < 3; i++)
				{
					// Along an axis that the ray doesn't move on, a and b are infinite, of one sign outside the box.
					float a = (min[i] - origin[i]) / d[i], b = (max[i] - origin[i]) / d[i];
					near = Math.Max(near, Math.Min(a, b));
					far = Math.Min(far, Math.Max(a, b));
				}
				if (near > 0 && near <= far && near <= maxDistance)
				{
					maxDistance = near;
					hitInfo.collider = box;
				}
			}
			return hitInfo.collider != null;
		}
	}

	public struct LayerMask
	{
		public static int NameToLayer(string layerName) => Array.IndexOf(new[] { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" }, layerName);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		/// <summary>
		/// Draws nothing; in Unity it draws a line in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public static class Random
	{
		static readonly System.Random random = new();
		public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Kept in memory only and cleared by Engine.Clear, whereas Unity saves PlayerPrefs between
		/// runs.
		/// </summary>
		internal static readonly Dictionary<string, int> values = new();
		public static int GetInt(string key) => values.GetValueOrDefault(key);
		public static void SetInt(string key, int value) => values[key] = value;
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	/// <summary>The frame loop that Unity runs itself: here the example and the tests call it.</summary>
	public static class Engine
	{
		static readonly List<(IEnumerator routine, float at)> waiting = new();
		static Dictionary<(BoxCollider, BoxCollider), bool> contacts = new();

		public static void Clear()
		{
			GameObject.all.Clear();
			waiting.Clear();
			contacts.Clear();
			PlayerPrefs.values.Clear();
			Time.time = Time.deltaTime = 0;
		}

		public static void RunFrame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Each(null);
			Simulate(deltaTime);
			Each("Update");
			var due = waiting.Where(c => Time.time >= c.at).ToList();
			waiting.RemoveAll(due.Contains);
			due.ForEach(c => Resume(c.routine));
			Each("LateUpdate");
		}

		internal static void Resume(IEnumerator routine)
		{
			if (routine.MoveNext())
				waiting.Add((routine, Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0)));
		}

		internal static void Call(MonoBehaviour script, string message, params object[] arguments) =>
			script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, arguments);

		internal static List<BoxCollider> Boxes() =>
			GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<BoxCollider>()).ToList();

		// Start comes once before a script's first message of the frame.
		static void Each(string message)
		{
			foreach (var script in GameObject.all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
			{
				if (!script.enabled || !script.gameObject.activeInHierarchy)
					continue;
				if (!script.started)
				{
					script.started = true;
					Call(script, "Start");
				}
				if (message != null)
					Call(script, message);
			}
		}

		static bool Touch(BoxCollider a, BoxCollider b)
		{
			for (int i = 0; i < 3; i++)
				if (a.min[i] > b.max[i] || b.min[i] > a.max[i])
					return false;
			return true;
		}

		static void Simulate(float deltaTime)
		{
			var boxes = Boxes();
			// Constraints are never read here, so FreezeAll does not hold a body still as it does
			// in Unity.
			foreach (var body in boxes.Select(b => b.GetComponent<Rigidbody>()).Where(b => b != null && b.useGravity && !b.isKinematic).Distinct())
			{
				var own = body.GetComponent<BoxCollider>();
				if (boxes.Any(b => b.gameObject != body.gameObject && !b.isTrigger && Touch(own, b)))
					body.velocity = default;
				else
				{
					body.velocity.y -= 9.81f * deltaTime;
					body.transform.position += body.velocity * deltaTime;
				}
			}
			var now = new Dictionary<(BoxCollider, BoxCollider), bool>();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++)
				{
					BoxCollider a = boxes[i], b = boxes[j];
					if (a.gameObject != b.gameObject && (a.GetComponent<Rigidbody>() != null || b.GetComponent<Rigidbody>() != null) && Touch(a, b))
						now[(a, b)] = a.isTrigger || b.isTrigger;
				}
			foreach (var ((a, b), trigger) in now)
			{
				bool was = contacts.TryGetValue((a, b), out bool wasTrigger) && wasTrigger == trigger;
				// Triggers get OnTriggerEnter only when a contact begins, and never OnTriggerStay
				// or OnTriggerExit, which Unity sends.
				if (!trigger || !was)
					Both(a, b, trigger ? "OnTriggerEnter" : was ? "OnCollisionStay" : "OnCollisionEnter", trigger);
			}
			foreach (var ((a, b), trigger) in contacts)
				if (!trigger && !(now.TryGetValue((a, b), out bool nowTrigger) && !nowTrigger))
					Both(a, b, "OnCollisionExit", false);
			contacts = now;
		}

		// Triggers hand each object the other's collider; collisions hand a Collision.
		static void Both(BoxCollider a, BoxCollider b, string message, bool trigger)
		{
			foreach (var (self, other) in new[] { (a, b), (b, a) })
				foreach (var script in self.gameObject.components.OfType<MonoBehaviour>().ToList())
					Call(script, message, trigger ? other : new Collision { collider = other });
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour { public string text; }
}
