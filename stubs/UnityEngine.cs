// Stand-in for the game engine, which can't be had here: a plain object model (objects, components,
// transforms), the player loop run by the host through Engine.Frame, a ground plane for the character
// controller, a ray cast, input that the host sets, settings kept in memory, scenes and the social
// leaderboard. Only what the game's scripts use, plus the few members the host needs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static implicit operator bool(Object o) {
			return o != null && !o.destroyed;
		}

		/// <summary>
		/// Destroys at once here, children and components included; Unity defers destruction until
		/// after the current update loop.
		/// </summary>
		public static void Destroy(Object o) {
			GameObject go = o as GameObject;
			if (go != null) {
				foreach (Transform child in go.transform.children.ToArray()) {
					Destroy(child.gameObject);
				}
				go.transform.SetParent(null);
				GameObject.all.Remove(go);
				foreach (Component c in go.components) {
					c.destroyed = true;
				}
			}
			o.destroyed = true;
		}

		/// <summary>
		/// Copies a GameObject with its components and children under parent.
		/// </summary>
		public static GameObject Instantiate(GameObject original, Transform parent) {
			// The copy keeps the original's name, where Unity appends "(Clone)". Its behaviours
			// get no Awake call, and MemberwiseClone leaves fields pointing at the original's
			// objects; Unity runs Awake on an active copy and remaps such references to the copy.
			GameObject copy = new GameObject(original.name);
			copy.tag = original.tag;
			copy.SetActive(original.activeSelf);
			copy.transform.SetParent(parent);
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			foreach (Component c in original.components) {
				if (!(c is Transform)) {
					copy.components.Add(c.CopyTo(copy));
				}
			}
			foreach (Transform child in original.transform.children) {
				Instantiate(child.gameObject, copy.transform);
			}
			return copy;
		}
	}

	public class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		bool active = true;
		public string tag = "Untagged";
		public Transform transform;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			all.Add(this);
		}

		public bool activeSelf { get { return active; } }

		internal bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			active = value;
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			// Awake is called here even on an inactive object; Unity holds Awake back until the
			// object becomes active.
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null) {
				b.Call("Awake", null);
			}
			return c;
		}

		public T GetComponent<T>() where T : Component {
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type) {
			return components.FirstOrDefault(type.IsInstanceOfType);
		}

		/// <summary>
		/// Calls the named method on each behaviour of this object, with the argument, or without it
		/// where the method takes none.
		/// </summary>
		public void SendMessage(string methodName, object value = null) {
			// A message with no receiver is passed over silently here; by default Unity logs an
			// error when no behaviour receives it.
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) {
				b.Call(methodName, value);
			}
		}

		/// <summary>
		/// Finds an active object by name, or by a "parent/child" path from a root object.
		/// </summary>
		public static GameObject Find(string name) {
			string[] path = name.Split(new[] { '/' }, 2);
			foreach (GameObject go in all) {
				if (!go.activeInHierarchy || go.name != path[0] || (path.Length > 1 && go.transform.parent != null)) {
					continue;
				}
				Transform found = path.Length > 1 ? go.transform.Find(path[1]) : go.transform;
				if (found && found.gameObject.activeInHierarchy) {
					return found.gameObject;
				}
			}
			return null;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public bool CompareTag(string value) {
			return gameObject.tag == value;
		}

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}

		internal Component CopyTo(GameObject go) {
			Component c = (Component)MemberwiseClone();
			c.gameObject = go;
			return c;
		}
	}

	public class Behaviour : Component {
		/// <summary>
		/// A plain field here, so changing it calls no OnEnable or OnDisable, as Unity does.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		public static void print(object message) {
			Console.WriteLine(message);
		}

		/// <summary>
		/// Runs the named coroutine to its first yield; the player loop goes on with it.
		/// </summary>
		public void StartCoroutine(string methodName) {
			Engine.StartCoroutine(this, (IEnumerator)Call(methodName, null));
		}

		internal object Call(string methodName, object value) {
			MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (m == null) {
				return null;
			}
			return m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	/// <summary>
	/// The player loop. The host calls Frame once per frame with the real seconds it took.
	/// </summary>
	public static class Engine {
		class Routine {
			public MonoBehaviour owner;
			public IEnumerator steps;
			public float wait;
		}

		static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		static List<Routine> routines = new List<Routine>();
		static float fixedTime = 0.0f;

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps) {
			Routine r = new Routine { owner = owner, steps = steps };
			if (Step(r)) {
				routines.Add(r);
			}
		}

		static bool Step(Routine r) {
			if (!r.steps.MoveNext()) {
				return false;
			}
			WaitForSeconds w = r.steps.Current as WaitForSeconds;
			r.wait = w != null ? w.seconds : 0.0f;
			return true;
		}

		static MonoBehaviour[] Behaviours() {
			return GameObject.all.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToArray();
		}

		/// <summary>
		/// Frame never calls Update. Unity calls each enabled behaviour's Update every frame, after
		/// FixedUpdate and before coroutines resume.
		/// </summary>
		public static void Frame(float seconds) {
			Time.deltaTime = seconds * Time.timeScale;
			foreach (MonoBehaviour b in Behaviours()) {
				if (started.Add(b)) {
					b.Call("Start", null);
				}
			}
			for (fixedTime += Time.deltaTime; fixedTime >= 0.02f; fixedTime -= 0.02f) {
				foreach (MonoBehaviour b in Behaviours()) {
					b.Call("FixedUpdate", null);
				}
			}
			foreach (Routine r in routines.ToArray()) {
				if (r.owner.destroyed) {
					routines.Remove(r);
				} else if (r.owner.gameObject.activeInHierarchy && (r.wait -= Time.deltaTime) <= 0.0f && !Step(r)) {
					routines.Remove(r);
				}
			}
			foreach (MonoBehaviour b in Behaviours()) {
				b.Call("LateUpdate", null);
			}
		}
	}

	public class Transform : Component {
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent { get { return parentTransform; } }

		public void SetParent(Transform p) {
			if (parentTransform != null) {
				parentTransform.children.Remove(this);
			}
			parentTransform = p;
			if (p != null) {
				p.children.Add(this);
			}
		}

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
			set { localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		/// <summary>
		/// Rotates by Euler angles in degrees about this transform's own axes.
		/// </summary>
		public void Rotate(float x, float y, float z) {
			localRotation = localRotation * Quaternion.Euler(x, y, z);
		}

		public Vector3 TransformDirection(Vector3 direction) {
			return rotation * direction;
		}

		public void Translate(Vector3 translation) {
			position = position + rotation * translation;
		}

		public void SetPositionAndRotation(Vector3 p, Quaternion r) {
			position = p;
			rotation = r;
		}

		public Transform Find(string path) {
			Transform t = this;
			foreach (string part in path.Split('/')) {
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) {
					return null;
				}
			}
			return t;
		}
	}

	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0.0f, 0.0f, 0.0f); } }
		public static Vector3 forward { get { return new Vector3(0.0f, 0.0f, 1.0f); } }
		public static Vector3 up { get { return new Vector3(0.0f, 1.0f, 0.0f); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

		internal static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		internal float magnitude { get { return (float)Math.Sqrt(Dot(this, this)); } }

		public override string ToString() {
			return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z);
		}
	}

	public struct Quaternion {
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0.0f, 0.0f, 0.0f, 1.0f); } }

		/// <summary>
		/// Rotates z degrees about the z axis, then x about the x axis, then y about the y axis.
		/// </summary>
		public static Quaternion Euler(float x, float y, float z) {
			return Axis(new Vector3(0.0f, 1.0f, 0.0f), y) * Axis(new Vector3(1.0f, 0.0f, 0.0f), x) * Axis(new Vector3(0.0f, 0.0f, 1.0f), z);
		}

		static Quaternion Axis(Vector3 axis, float degrees) {
			double half = degrees * Math.PI / 360.0;
			Vector3 v = axis * (float)Math.Sin(half);
			return new Quaternion(v.x, v.y, v.z, (float)Math.Cos(half));
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) {
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v) {
			Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0.0f) * Inverse(q);
			return new Vector3(r.x, r.y, r.z);
		}

		public static Quaternion Inverse(Quaternion q) {
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}
	}

	public struct Ray {
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) {
			this.origin = origin;
			this.direction = direction / direction.magnitude;
		}
	}

	public struct RaycastHit {
		public Collider collider;
	}

	public class Collider : Component {
	}

	public static class Physics {
		/// <summary>
		/// Hits the nearest active collider whose centre lies within 0.5 of the ray, ahead of the origin
		/// and within maxDistance. A collider centred within 0.5 of the origin, the caster's own, is
		/// passed over.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) {
			hit = new RaycastHit();
			float nearest = maxDistance;
			foreach (GameObject go in GameObject.all) {
				Collider c = go.GetComponent<Collider>();
				if (c == null || !go.activeInHierarchy) {
					continue;
				}
				Vector3 to = go.transform.position - ray.origin;
				float along = Vector3.Dot(to, ray.direction);
				// Only the collider's centre is tested; Unity tests the ray against each
				// collider's actual shape.
				if (to.magnitude > 0.5f && along > 0.0f && along <= nearest && (to - ray.direction * along).magnitude <= 0.5f) {
					nearest = along;
					hit.collider = c;
				}
			}
			return hit.collider != null;
		}
	}

	/// <summary>
	/// Stands on a ground plane at y = 0; nothing else blocks it.
	/// </summary>
	public class CharacterController : Collider {
		public bool isGrounded { get; private set; }

		/// <summary>
		/// Move never sends OnControllerColliderHit here, whereas Unity's Move sends it for each
		/// collider touched.
		/// </summary>
		public void Move(Vector3 motion) {
			Vector3 p = transform.position + motion;
			isGrounded = p.y <= 0.0f;
			if (isGrounded) {
				p.y = 0.0f;
			}
			transform.position = p;
		}
	}

	/// <summary>
	/// Made by the host, which hands collisions over with SendMessage("OnControllerColliderHit", hit).
	/// </summary>
	public class ControllerColliderHit {
		public Collider collider;
		public Vector3 normal = Vector3.up;
	}

	public static class Time {
		public static float timeScale = 1.0f;
		public static float deltaTime { get; internal set; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public TouchPhase phase;
		public Vector2 position;
		public Vector2 deltaPosition;
	}

	public class Gyroscope {
		public bool enabled;
		public Quaternion attitude = Quaternion.identity;
	}

	/// <summary>
	/// The host sets touches, leftButtonDown and gyro.attitude before a frame.
	/// </summary>
	public static class Input {
		public static Touch[] touches = new Touch[0];
		public static bool leftButtonDown = false;
		public static bool multiTouchEnabled = false;
		public static Gyroscope gyro = new Gyroscope();

		public static int touchCount { get { return touches.Length; } }

		public static Touch GetTouch(int index) {
			return touches[index];
		}

		public static bool GetMouseButtonDown(int button) {
			return button == 0 && leftButtonDown;
		}
	}

	public static class Screen {
		public static int width = 1280;
	}

	public enum RuntimePlatform { Android, WindowsEditor }

	public static class Application {
		public static RuntimePlatform platform = RuntimePlatform.Android;
	}

	public static class Handheld {
		public static int vibrations = 0;

		public static void Vibrate() {
			vibrations++;
			Console.WriteLine("(the phone vibrates)");
		}
	}

	/// <summary>
	/// Kept in memory for the process; a missing key reads 0.
	/// </summary>
	public static class PlayerPrefs {
		static Dictionary<string, object> values = new Dictionary<string, object>();

		public static int GetInt(string key) {
			object v;
			return values.TryGetValue(key, out v) && v is int ? (int)v : 0;
		}

		public static float GetFloat(string key) {
			object v;
			return values.TryGetValue(key, out v) && v is float ? (float)v : 0.0f;
		}

		public static void SetInt(string key, int value) {
			values[key] = value;
		}

		public static void SetFloat(string key, float value) {
			values[key] = value;
		}

		public static void Save() {
		}

		public static void DeleteAll() {
			values.Clear();
		}
	}

	public class LocalUser {
		public bool authenticated = false;
	}

	/// <summary>
	/// The leaderboard service: the host signs in by setting localUser.authenticated.
	/// </summary>
	public static class Social {
		public static LocalUser localUser = new LocalUser();
		public static Dictionary<string, long> scores = new Dictionary<string, long>();

		public static void ReportScore(long score, string board, Action<bool> callback) {
			scores[board] = score;
			Console.WriteLine("score " + score + " reported to " + board);
			callback(true);
		}
	}

	public class Material : Object {
	}

	public class Sprite : Object {
	}

	public class AudioClip : Object {
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60.0f;
	}

	public class TextMesh : Component {
		public string text;
	}

	public class SkinnedMeshRenderer : Component {
		Material[] shared = new Material[0];

		/// <summary>
		/// Hands back a copy; the setter stores a copy of what it is given.
		/// </summary>
		public Material[] materials {
			// Only the array is copied and the same Material objects come back, whereas Unity's
			// materials getter hands back new Material instances.
			get { return (Material[])shared.Clone(); }
			set { shared = (Material[])value.Clone(); }
		}
	}

	public class SpriteRenderer : Component {
		public Sprite sprite;
	}

	public class AudioSource : Behaviour {
		public AudioClip lastPlayed;

		public void PlayOneShot(AudioClip clip) {
			lastPlayed = clip;
			Console.WriteLine("(sound: " + clip.name + ")");
		}
	}

	public class AudioListener : Behaviour {
	}

	public class Animator : Behaviour {
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text = string.Empty;
	}

	public class Image : Component {
		public Sprite sprite;
	}
}

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public string name;
	}

	public static class SceneManager {
		static Scene active;

		public static Scene GetActiveScene() {
			return active;
		}

		/// <summary>
		/// Makes the named scene the active one; the last scene's objects are destroyed.
		/// </summary>
		public static void LoadScene(string sceneName) {
			// The old objects go at once, and the new name is set straight away; Unity completes
			// LoadScene in the next frame.
			foreach (GameObject go in GameObject.all.ToArray()) {
				Object.Destroy(go);
			}
			active.name = sceneName;
		}
	}
}
