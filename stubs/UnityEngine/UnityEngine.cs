// Stand-in for the Unity engine, written from what the scripts in src/ call. The engine cannot run
// here and is not rebuilt: this keeps a scene of GameObjects and steps it frame by frame
// (Engine.Step), sending the scripts their messages. No renderer, no scene files; colliders are
// spheres that report contacts without pushing bodies apart.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;
		internal bool Dead => destroyed || this is Component c && c.gameObject.destroyed;

		// A destroyed object compares equal to null, as in the engine.
		public static bool operator ==(Object a, Object b) => a is null || a.Dead ? b is null || b.Dead : (object)a == b;
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static void Destroy(Object obj) {
			Engine.dying.Add(obj);
		}

		/// <summary>
		/// Only a GameObject can be copied here: passing a component throws InvalidCastException,
		/// while Unity copies that component's whole GameObject and returns the copied component.
		/// Awake on the copy also waits for the next Engine.Step, whereas Unity runs it inside
		/// Instantiate.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			var prefab = (GameObject)original;
			var copy = new GameObject(prefab.name + "(Clone)");
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			var copies = new Dictionary<object, object> { [prefab] = copy, [prefab.transform] = copy.transform };
			foreach (var c in prefab.components.Skip(1))
				copies[c] = copy.Add((Component)c.MemberwiseClone());
			// References that pointed into the original point into the copy.
			foreach (var c in copy.components)
				for (var t = c.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue(c) is object value && copies.TryGetValue(value, out var inCopy))
							f.SetValue(c, inCopy);
			return copy;
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		bool inScene;

		public GameObject(string name) : this(name, true) { }

		GameObject(string name, bool inScene) {
			this.name = name;
			this.inScene = inScene;
			AddComponent<Transform>();
		}

		/// <summary>A GameObject kept out of the scene, for Instantiate to copy.</summary>
		public static GameObject Prefab(string name) => new GameObject(name, false);

		public Transform transform => (Transform)components[0];

		public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

		internal Component Add(Component c) {
			c.gameObject = this;
			components.Add(c);
			if (inScene)
				Engine.scene.Add(c);
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

		public static GameObject Find(string name) => Engine.scene.OfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
	}

	public class Behaviour : Component { }

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public static void print(object message) => Console.WriteLine(message);

		// Messages are found by name, private or public.
		internal void Send(string message, params object[] args) =>
			GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;

		public Vector3 forward {
			get => rotation * new Vector3(0, 0, 1);
			set => rotation = Quaternion.LookRotation(value);
		}

		public void LookAt(Transform target) => forward = target.position - position;

		/// <summary>Degrees about its own axes.</summary>
		public void Rotate(float xAngle, float yAngle, float zAngle) => rotation = rotation * Quaternion.Euler(xAngle, yAngle, zAngle);
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float magnitude => MathF.Sqrt(Dot(this, this));
		public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : new Vector3();
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public struct Quaternion {
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		static Quaternion AngleAxis(float angle, Vector3 axis) {
			float half = angle * MathF.PI / 360;
			var v = axis * MathF.Sin(half);
			return new Quaternion(v.x, v.y, v.z, MathF.Cos(half));
		}

		/// <summary>Degrees; about z, then x, then y, as the engine turns.</summary>
		public static Quaternion Euler(float x, float y, float z) =>
			AngleAxis(y, new Vector3(0, 1, 0)) * AngleAxis(x, new Vector3(1, 0, 0)) * AngleAxis(z, new Vector3(0, 0, 1));

		/// <summary>Faces forward with no roll; a zero vector gives identity.</summary>
		public static Quaternion LookRotation(Vector3 forward) {
			var f = forward.normalized;
			return Euler(-MathF.Asin(Math.Clamp(f.y, -1, 1)) * 180 / MathF.PI, MathF.Atan2(f.x, f.z) * 180 / MathF.PI, 0);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v) {
			var u = new Vector3(q.x, q.y, q.z);
			var t = Vector3.Cross(u, v) * 2;
			return v + t * q.w + Vector3.Cross(u, t);
		}
	}

	public struct Color {
		public float r, g, b, a;
		public static Color red => new Color { r = 1, a = 1 };
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public float mass = 1;
		internal Vector3 force;

		/// <summary>A force in the body's own axes; it changes velocity at the next physics step.</summary>
		public void AddRelativeForce(Vector3 force) => this.force += transform.rotation * force;
	}

	/// <summary>A sphere about its object's position.</summary>
	public class Collider : Component {
		public float radius = 0.5f;
		public bool isTrigger;
	}

	public class Collision {
		public GameObject gameObject { get; internal set; }
	}

	public struct RaycastHit {
		public Vector3 point;
	}

	public static class Physics {
		/// <summary>Nearest sphere collider on the ray, leaving out one that holds the origin.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) {
			hit = new RaycastHit();
			var d = direction.normalized;
			float nearest = float.MaxValue;
			foreach (var c in Engine.scene.OfType<Collider>()) {
				var to = c.transform.position - origin;
				float along = Vector3.Dot(to, d), r2 = c.radius * c.radius, distance2 = Vector3.Dot(to, to), miss = distance2 - along * along;
				if (distance2 <= r2 || along < 0 || miss > r2)
					continue;
				float at = along - MathF.Sqrt(r2 - miss);
				if (at < nearest) {
					nearest = at;
					hit.point = origin + d * at;
				}
			}
			return nearest < float.MaxValue;
		}
	}

	public static class Debug {
		/// <summary>There is no renderer: draws nothing.</summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}

	public class Material : Object { }

	public class Renderer : Component {
		/// <summary>
		/// This starts false in this stub, while in Unity a renderer is enabled as soon as it is
		/// added.
		/// </summary>
		public bool enabled;
		public Material sharedMaterial;
	}

	public static class Time {
		public static float time { get; internal set; }
	}

	public static class Random {
		/// <summary>
		/// The seed is fixed, so every run and every Engine.Reset gives the same sequence, unlike
		/// Unity, which seeds differently on each run.
		/// </summary>
		internal static System.Random generator = new System.Random(1);
		/// <summary>
		/// NextDouble stays below 1, so maxInclusive itself never comes back here, though Unity's
		/// float Range can return it.
		/// </summary>
		public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);
	}

	public enum KeyCode { Space, A, D, S, W }

	public static class Input {
		/// <summary>Keys held and axis values, set by host code.</summary>
		public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static bool GetKey(KeyCode key) => keys.Contains(key);
		/// <summary>
		/// An axis name that was never set gives 0 in this stub, whereas Unity throws an
		/// ArgumentException for an axis that is not set up.
		/// </summary>
		public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
	}

	/// <summary>The engine's own part: the scene and its frame loop.</summary>
	public static class Engine {
		public static readonly List<Component> scene = new List<Component>();
		internal static readonly List<Object> dying = new List<Object>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static HashSet<Collider> present = new HashSet<Collider>();
		const float fixedStep = 0.02f;
		static float physicsTime;

		public static void Reset() {
			scene.Clear();
			dying.Clear();
			touching.Clear();
			present.Clear();
			Time.time = 0;
			physicsTime = 0;
			Input.keys.Clear();
			Input.axes.Clear();
			Random.generator = new System.Random(1);
			SceneManagement.SceneManager.active = new SceneManagement.Scene { name = "Scene0" };
			SceneManagement.SceneManager.pending = null;
		}

		/// <summary>Runs one frame, with as many physics steps of fixedStep as its time holds; true
		/// when a scene load was carried out at its end.</summary>
		public static bool Step(float seconds) {
			Time.time += seconds;
			var fresh = Scripts().Where(s => !s.started).ToList();
			foreach (var s in fresh)
				s.Send("Awake");
			foreach (var s in fresh) {
				s.started = true;
				s.Send("Start");
			}
			for (physicsTime += seconds; physicsTime >= fixedStep; physicsTime -= fixedStep) {
				Send("FixedUpdate");
				// Bodies get no gravity here, unlike Unity, where a Rigidbody uses gravity by
				// default; only forces added through AddRelativeForce change their velocity.
				foreach (var body in scene.OfType<Rigidbody>()) {
					body.velocity += body.force * (fixedStep / body.mass);
					body.force = new Vector3();
					body.transform.position += body.velocity * fixedStep;
				}
				Contacts();
			}
			Send("Update");
			foreach (var o in dying)
				o.destroyed = true;
			dying.Clear();
			scene.RemoveAll(c => c.Dead);
			if (SceneManagement.SceneManager.pending is not SceneManagement.Scene next)
				return false;
			foreach (var c in scene)
				c.gameObject.destroyed = true;
			scene.Clear();
			SceneManagement.SceneManager.active = next;
			SceneManagement.SceneManager.pending = null;
			return true;
		}

		static List<MonoBehaviour> Scripts() => scene.OfType<MonoBehaviour>().ToList();

		static void Send(string message) {
			foreach (var s in Scripts())
				if (s.started)
					s.Send(message);
		}

		// Pairs that have just begun to overlap; a pair already overlapping when one of them
		// appears does not count.
		static void Contacts() {
			var colliders = scene.OfType<Collider>().ToList();
			var overlapping = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider a = colliders[i], b = colliders[j];
					if ((a.transform.position - b.transform.position).magnitude >= a.radius + b.radius)
						continue;
					overlapping.Add((a, b));
					if (touching.Contains((a, b)) || !present.Contains(a) || !present.Contains(b))
						continue;
					// Contact messages go out even when neither object has a Rigidbody, whereas
					// Unity sends them only when at least one of the pair has one.
					Tell(a, b, a.isTrigger || b.isTrigger);
					Tell(b, a, a.isTrigger || b.isTrigger);
				}
			touching = overlapping;
			present = colliders.ToHashSet();
		}

		static void Tell(Collider to, Collider other, bool trigger) {
			foreach (var s in to.gameObject.components.OfType<MonoBehaviour>().ToList())
				if (trigger)
					s.Send("OnTriggerEnter", other);
				else
					s.Send("OnCollisionEnter", new Collision { gameObject = other.gameObject });
		}
	}
}

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public string name;
		public int buildIndex;
	}

	/// <summary>No scene files exist: a loaded scene starts empty.</summary>
	public static class SceneManager {
		internal static Scene active = new Scene { name = "Scene0" };
		internal static Scene? pending;

		public static Scene GetActiveScene() => active;

		public static void LoadScene(string sceneName) =>
			Load(new Scene { name = sceneName, buildIndex = sceneName == active.name ? active.buildIndex : -1 });

		public static void LoadScene(int sceneBuildIndex) => Load(new Scene { name = "Scene" + sceneBuildIndex, buildIndex = sceneBuildIndex });

		// Carried out at the end of the frame.
		static void Load(Scene scene) {
			Console.WriteLine($"LoadScene {scene.name} (build index {scene.buildIndex})");
			pending = scene;
		}
	}
}

namespace UnityEngine.UI {
	public class Image : Behaviour {
		public float fillAmount = 1;
	}
}
