// Stand-in for the Unity engine: a plain replacement, written from its callers in this project, of the
// few UnityEngine and UnityEngine.UI members that the game's scripts, the example host and the tests use.
// It is not Unity; Engine.cs beside it runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public GameObject gameObject => this;
		public void SetActive(bool value) => activeSelf = value;

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation;
		internal Transform parent;
		readonly List<Transform> children = new List<Transform>();

		public void SetParent(Transform newParent)
		{
			parent?.children.Remove(this);
			parent = newParent;
			newParent?.children.Add(this);
		}

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		/// <summary>
		/// Any index other than 0 or 1 gives z here; Unity's Vector3 throws for an index outside 0
		/// to 2.
		/// </summary>
		public float this[int index] => index == 0 ? x : index == 1 ? y : z;
		public static Vector3 down => new Vector3(0, -1, 0);
	}

	public struct Quaternion { }

	public class MonoBehaviour : Component
	{
		internal bool started;

		/// <summary>
		/// Returns nothing here, where Unity returns a Coroutine; as in Unity, the routine runs to
		/// its first yield at once.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) => Engine.Resume(new Engine.Routine { owner = this, routine = routine });
		public void StopCoroutine(IEnumerator routine) => Engine.routines.RemoveAll(r => r.routine == routine);
		public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.clock + time));
		public static void print(object message) => Console.WriteLine(message);
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime { get; internal set; }
	}

	public static class Screen
	{
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	/// <summary>Kept in PlayerPrefs.txt in the working folder, a line a key: the key, a tab, the value.</summary>
	public static class PlayerPrefs
	{
		const string file = "PlayerPrefs.txt";
		static SortedDictionary<string, string> prefs;

		/// <summary>The stand-in's own: every stored key, for the host to show.</summary>
		public static SortedDictionary<string, string> All
		{
			get
			{
				if (prefs == null) {
					prefs = new SortedDictionary<string, string>();
					if (File.Exists(file))
						foreach (var line in File.ReadAllLines(file)) {
							var pair = line.Split('\t', 2);
							prefs[pair[0]] = pair[1];
						}
				}
				return prefs;
			}
		}

		/// <summary>
		/// A value stored with SetString that reads as a whole number also comes back from GetInt
		/// here, where Unity keeps the value types apart.
		/// </summary>
		public static int GetInt(string key) => All.TryGetValue(key, out var value) && int.TryParse(value, out var number) ? number : 0;
		public static string GetString(string key) => All.TryGetValue(key, out var value) ? value : "";
		public static void SetInt(string key, int value) => SetString(key, value.ToString());

		/// <summary>
		/// Every change is written to the file at once, where Unity writes its prefs to disk on
		/// quit or on PlayerPrefs.Save.
		/// </summary>
		public static void SetString(string key, string value)
		{
			All[key] = value;
			Save();
		}

		public static void DeleteAll()
		{
			All.Clear();
			Save();
		}

		static void Save() => File.WriteAllLines(file, All.Select(pair => pair.Key + "\t" + pair.Value));
	}

	public static class QualitySettings
	{
		static int level;
		public static void SetQualityLevel(int index) => level = index;
		public static int GetQualityLevel() => level;
	}

	public enum RuntimePlatform { Android, WindowsPlayer }

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }
		/// <summary>
		/// Always Android here, whatever the program runs on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static void LoadLevel(string name) => Engine.loading = name;
		/// <summary>
		/// Only writes the address to the console instead of opening it.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
	}

	public enum KeyCode { Escape, Home, Menu }

	public static class Input
	{
		public static Vector3 mousePosition;
		/// <summary>The stand-in's own: the host sets these for the frame in which they hold.</summary>
		public static bool mouseButtonUp;
		public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

		/// <summary>
		/// Only button 0 can report a release here.
		/// </summary>
		public static bool GetMouseButtonUp(int button) => button == 0 && mouseButtonUp;
		public static bool GetKey(KeyCode key) => keys.Contains(key);
	}

	/// <summary>Looks along +z from its own x and y, one unit a pixel.</summary>
	public class Camera : Component
	{
		public static Camera main => Engine.objects.Where(o => o.activeInHierarchy && o.tag == "MainCamera")
			.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

		/// <summary>
		/// A straight ray along +z from the camera's x and y shifted by the point, without Unity's
		/// camera projection.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 point) => new Ray(
			new Vector3(transform.position.x + point.x, transform.position.y + point.y, transform.position.z), new Vector3(0, 0, 1));
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public static class Physics
	{
		/// <summary>The nearest box of an active collider ahead of the ray; one the ray starts in is not hit.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = default;
			var nearest = float.MaxValue;
			foreach (var collider in Engine.Colliders()) {
				float enter = float.MinValue, exit = float.MaxValue;
				for (int i = 0; i < 3; i++) {
					float low = collider.transform.position[i] - collider.size[i] / 2, high = low + collider.size[i];
					if (ray.direction[i] == 0) {
						if (ray.origin[i] < low || ray.origin[i] > high)
							exit = float.MinValue;
						continue;
					}
					float a = (low - ray.origin[i]) / ray.direction[i], b = (high - ray.origin[i]) / ray.direction[i];
					enter = Math.Max(enter, Math.Min(a, b));
					exit = Math.Min(exit, Math.Max(a, b));
				}
				if (enter > 0 && enter <= exit && enter < nearest) {
					nearest = enter;
					hit.collider = collider;
				}
			}
			return hit.collider != null;
		}
	}

	/// <summary>A box of this size around its object's position.</summary>
	public class Collider : Component
	{
		public Vector3 size;
	}

	public class Collision
	{
		public Collider collider;
	}

	public enum RigidbodyConstraints { None, FreezeAll }

	public class Rigidbody : Component
	{
		public RigidbodyConstraints constraints;
	}

	public class AudioClip : Object { }

	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true once Play is called, where in Unity it turns false when the clip
		/// ends.
		/// </summary>
		public void Play() => isPlaying = true;
	}

	public struct Touch { }
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = "";
	}
}
