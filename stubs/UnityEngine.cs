// Stands in for the Unity engine: a plain stand-in, not the engine. No rendering and no real physics.
// It keeps the scene's objects, runs the scripts' messages, coroutines and invokes frame by frame on
// scaled time (Engine.Frame), and keeps the state that the scripts set, for host/ and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
	/// <summary>
	/// The stand-in's own frame loop. A frame is 0.02 s of real time and 0.02 × Time.timeScale of
	/// scaled time (clock).
	/// </summary>
	public static class Engine {
		public static readonly List<GameObject> Objects = new List<GameObject> ();
		public static bool quit;
		public static KeyCode? heldKey;
		static double clock;
		static int pendingScene = -1;
		static AsyncOperation pendingOperation;
		static readonly List<Routine> routines = new List<Routine> ();
		static readonly List<Repeat> repeats = new List<Repeat> ();

		class Routine { public MonoBehaviour owner; public IEnumerator body; public double since; }
		class Repeat { public MonoBehaviour owner; public string method; public double next; public float rate; }

		public static void Run (float seconds) {
			for (int i = 0; i < Math.Max (1, (int)Math.Round (seconds / 0.02f)); i++)
				Frame ();
		}

		public static void Frame () {
			// An asynchronous load stalls at 0.9 for one frame before the scene is switched, as in the engine.
			if (pendingOperation != null && pendingOperation.progress < 0.9f)
				pendingOperation.progress = 0.9f;
			else if (pendingScene >= 0)
				Load ();
			clock += 0.02 * Time.timeScale;
			var behaviours = Objects.Where (o => o.activeInHierarchy).SelectMany (o => o.GetComponents<MonoBehaviour> ()).ToList ();
			// Awake runs here, in the first frame that finds the object active, even for a
			// disabled script; Unity calls Awake at once when an active object is created, gets
			// the component or is first activated.
			foreach (var b in behaviours.Where (b => !b.awoken && b.gameObject.activeInHierarchy)) {
				b.awoken = true;
				b.Message ("Awake");
			}
			foreach (var b in behaviours.Where (b => !b.started && Live (b))) {
				b.started = true;
				b.Message ("Start");
			}
			if (Time.timeScale > 0)
				Send (behaviours, "FixedUpdate");
			Send (behaviours, "Update");
			routines.RemoveAll (r => !r.owner.gameObject.activeInHierarchy);
			repeats.RemoveAll (r => !r.owner.gameObject.activeInHierarchy);
			foreach (var r in routines.ToList ())
				if (routines.Contains (r) && Due (r))
					Resume (r);
			foreach (var r in repeats.ToList ())
				if (repeats.Contains (r) && clock >= r.next - 1e-6) {
					r.next += r.rate;
					r.owner.Message (r.method);
				}
			heldKey = null;
		}

		static bool Live (MonoBehaviour b) => b.enabled && b.gameObject.activeInHierarchy;

		static void Send (List<MonoBehaviour> behaviours, string message) {
			foreach (var b in behaviours)
				if (b.started && Live (b))
					b.Message (message);
		}

		static void Load () {
			Objects.Clear ();
			routines.Clear ();
			repeats.Clear ();
			Application.loadedLevel = pendingScene;
			pendingScene = -1;
			if (pendingOperation != null)
				pendingOperation.progress = 1;
			pendingOperation = null;
			SceneManager.Loaded (Application.loadedLevel);
		}

		internal static void Request (int index, AsyncOperation operation = null) {
			pendingScene = index;
			pendingOperation = operation;
		}

		internal static void StartRoutine (MonoBehaviour owner, IEnumerator body) {
			var routine = new Routine { owner = owner, body = body };
			routines.Add (routine);
			Resume (routine);
		}

		static void Resume (Routine routine) {
			if (routine.body.MoveNext ())
				routine.since = clock;
			else
				routines.Remove (routine);
		}

		static bool Due (Routine routine) => routine.body.Current switch {
			WaitForSeconds wait => clock >= routine.since + wait.seconds - 1e-6,
			AsyncOperation operation => operation.progress >= 1,
			_ => true
		};

		internal static void InvokeRepeating (MonoBehaviour owner, string method, float delay, float rate) {
			repeats.Add (new Repeat { owner = owner, method = method, next = clock + delay, rate = rate });
		}

		internal static void CancelInvoke (MonoBehaviour owner) {
			repeats.RemoveAll (r => r.owner == owner);
		}
	}

	public class Object {
		public string name;

		/// <summary>
		/// The copy gets only the name with (Clone), the tag, the active flag and the given pose,
		/// with no components or children; Unity's Instantiate clones every component and child.
		/// </summary>
		public static GameObject Instantiate (GameObject original, Vector3 position, Quaternion rotation) {
			var copy = new GameObject (original.name + "(Clone)") { tag = original.tag };
			copy.SetActive (original.activeSelf);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		public static T[] FindObjectsOfType<T> () where T : Object =>
			Engine.Objects.Where (o => o.activeInHierarchy).SelectMany (o => o.GetComponents<T> ()).ToArray ();

		public static T FindObjectOfType<T> () where T : Object => FindObjectsOfType<T> ().FirstOrDefault ();
	}

	public class GameObject : Object {
		readonly List<Component> components = new List<Component> ();
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.Objects.Add (this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive (bool value) { activeSelf = value; }

		public T GetComponent<T> () => GetComponents<T> ().FirstOrDefault ();

		public T[] GetComponents<T> () => components.OfType<T> ().ToArray ();

		public T AddComponent<T> () where T : Component, new () {
			var component = new T { gameObject = this };
			components.Add (component);
			return component;
		}

		/// <summary>
		/// Any tag string is accepted and no match gives null; Unity throws for a tag not defined
		/// in the project.
		/// </summary>
		public static GameObject FindGameObjectWithTag (string tag) => Engine.Objects.Find (o => o.tag == tag && o.activeInHierarchy);

		public static GameObject FindWithTag (string tag) => FindGameObjectWithTag (tag);

		/// <summary>
		/// A missing receiver is ignored here; Unity's default options log an error when no script
		/// on the object has the method.
		/// </summary>
		public void SendMessage (string methodName, object value) {
			foreach (var b in GetComponents<MonoBehaviour> ())
				b.Message (methodName, value);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public T GetComponent<T> () => gameObject.GetComponent<T> ();
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public void StartCoroutine (IEnumerator routine) { Engine.StartRoutine (this, routine); }

		public void InvokeRepeating (string methodName, float time, float repeatRate) { Engine.InvokeRepeating (this, methodName, time, repeatRate); }

		public void CancelInvoke () { Engine.CancelInvoke (this); }

		public static void print (object message) { Debug.Log (message); }

		/// <summary>Calls the named method, public or private, as the engine sends its messages.</summary>
		internal void Message (string methodName, object value = null) {
			var method = GetType ().GetMethod (methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			method?.Invoke (this, BindingFlags.DoNotWrapExceptions, null, method.GetParameters ().Length == 0 ? null : new [] { value }, null);
		}
	}

	public class Transform : Component {
		/// <summary>
		/// A plain field: moving a parent does not move its children, unlike Unity, where a child's
		/// world position follows its parent.
		/// </summary>
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform> ();

		public Transform parent {
			get { return parentTransform; }
			set {
				parentTransform?.children.Remove (this);
				parentTransform = value;
				value?.children.Add (this);
			}
		}

		public Vector3 forward => rotation * new Vector3 (0, 0, 1);

		public Transform GetChild (int index) => children [index];

		public Transform Find (string name) => children.Find (c => c.gameObject.name == name);
	}

	public class Rigidbody : Component {
		public bool isKinematic;
		public Vector3 velocity;
		public float mass = 1;

		/// <summary>
		/// Velocity changes at once by force × fixedDeltaTime ÷ mass; Unity gathers the force and
		/// applies it in the next physics step.
		/// </summary>
		public void AddForce (Vector3 force) {
			if (!isKinematic)
				velocity = velocity + force * (Time.fixedDeltaTime / mass);
		}
	}

	public class Collider : Component {
		public bool enabled = true;
	}

	public class MeshCollider : Collider { }

	public class Collision {
		public Transform transform { get; }
		public Collision (Transform transform) { this.transform = transform; }
	}

	public class Camera : Behaviour { }

	public class Animator : Behaviour {
		public string state;
		public void Play (string stateName) { state = stateName; }
	}

	public class AudioSource : Behaviour {
		public bool isPlaying;
		public AudioClip lastOneShot;
		public void Play () { isPlaying = true; }
		public void PlayOneShot (AudioClip clip) { lastOneShot = clip; }
	}

	public class AudioClip : Object { }

	public static class AudioListener {
		public static bool pause;
	}

	public static class Time {
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
	}

	public class WaitForSeconds {
		public readonly float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation {
		public float progress;
	}

	public enum RuntimePlatform { Android }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum KeyCode { Escape }

	public static class Application {
		// The game's build target.
		public static RuntimePlatform platform = RuntimePlatform.Android;
		/// <summary>
		/// A settable field that tests change; in Unity this is a read-only property reporting the
		/// device's connection.
		/// </summary>
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate;
		public static int loadedLevel;

		/// <summary>
		/// Only logs and sets Engine.quit, which the host loop checks; Unity closes the player.
		/// </summary>
		public static void Quit () {
			Debug.Log ("Application.Quit");
			Engine.quit = true;
		}

		public static void OpenURL (string url) { Debug.Log ("Application.OpenURL " + url); }

		public static void LoadLevel (int index) { Engine.Request (index); }

		public static AsyncOperation LoadLevelAsync (int index) {
			var operation = new AsyncOperation ();
			Engine.Request (index, operation);
			return operation;
		}
	}

	public static class Input {
		public static bool GetKey (KeyCode key) => Engine.heldKey == key;
	}

	public static class PlayerPrefs {
		/// <summary>
		/// Held in memory only, so values are lost when the process ends; Unity saves them to disk
		/// between sessions.
		/// </summary>
		static readonly Dictionary<string, int> values = new Dictionary<string, int> ();
		public static int GetInt (string key, int defaultValue = 0) => values.TryGetValue (key, out var value) ? value : defaultValue;
		public static void SetInt (string key, int value) { values [key] = value; }
		public static void DeleteAll () { values.Clear (); }
	}

	public static class Debug {
		public static void Log (object message) { Console.WriteLine (message); }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 up => new Vector3 (0, 1, 0);
		public static Vector3 right => new Vector3 (1, 0, 0);
		public float magnitude => (float)Math.Sqrt (x * x + y * y + z * z);
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public static Vector3 Cross (Vector3 a, Vector3 b) => new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
	}

	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion (0, 0, 0, 1);

		public static Vector3 operator * (Quaternion q, Vector3 v) {
			var axis = new Vector3 (q.x, q.y, q.z);
			var twice = Vector3.Cross (axis, v) * 2;
			return v + twice * q.w + Vector3.Cross (axis, twice);
		}
	}

	public struct Color {
		public float r, g, b, a;
		public Color (float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color red => new Color (1, 0, 0);
		public static Color white => new Color (1, 1, 1);
	}

	public class HeaderAttribute : Attribute {
		public int order;
		public HeaderAttribute (string header) { }
	}

	public class RangeAttribute : Attribute {
		public RangeAttribute (float min, float max) { }
	}

	public static class Social {
		public static ISocialPlatform Active;
		public static ILocalUser localUser => Active.localUser;
		public static void ReportScore (long score, string board, Action<bool> callback) { Active.ReportScore (score, board, callback); }
	}
}

namespace UnityEngine.SocialPlatforms {
	public interface ISocialPlatform {
		ILocalUser localUser { get; }
		void ReportScore (long score, string board, Action<bool> callback);
	}

	public interface ILocalUser {
		bool authenticated { get; }
	}
}

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public int buildIndex;
	}

	public static class SceneManager {
		/// <summary>Raised when a scene is switched to, so that host/ builds its objects.</summary>
		public static event Action<Scene> sceneLoaded;
		public static void LoadScene (int index) { Engine.Request (index); }
		public static Scene GetActiveScene () => new Scene { buildIndex = Application.loadedLevel };
		internal static void Loaded (int index) { sceneLoaded?.Invoke (new Scene { buildIndex = index }); }
	}
}

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text;
		public Color color = Color.white;
	}

	public class Image : Behaviour { }

	public class Slider : Behaviour {
		public float value;
	}

	public class Button : Behaviour {
		public bool interactable = true;
		public readonly ButtonClickedEvent onClick = new ButtonClickedEvent ();

		/// <summary>The listeners that a scene wires to the button.</summary>
		public class ButtonClickedEvent {
			Action listeners;
			public void AddListener (Action call) { listeners += call; }
			public void Invoke () { listeners?.Invoke (); }
		}
	}
}

namespace UnityEngine.Advertisements { }
