// Stand-in for the game engine (UnityEngine, UnityEngine.SceneManagement): not the engine, only the
// members that the scripts call, plus Engine, the host's frame loop, taps and scene loading. Sound and
// vibration print a line to standard output; Debug.Log writes to standard error.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;

		// Copies the original's whole object, every component as it stands, and returns the copy's
		// component of the original's type.
		public static T Instantiate<T>(T original) where T : Object {
			// Unity's Instantiate also accepts a GameObject or any other Object, but here an
			// original that is not a Component fails this cast.
			GameObject source = ((Component)(Object)original).gameObject;
			GameObject copy = new GameObject();
			copy.components.Clear();
			foreach (Component c in source.components) {
				Component k = (Component)c.MemberwiseClone();
				k.gameObject = copy;
				copy.components.Add(k);
			}
			copy.SetActive(source.activeSelf);
			return (T)(Object)copy.components[source.components.IndexOf((Component)(Object)original)];
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		public bool activeSelf { get; private set; } = true;

		public GameObject() {
			AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public Transform transform => GetComponent<Transform>();

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		/// <summary>
		/// Only the flag is set, while Unity also sends OnEnable or OnDisable to the object's
		/// scripts.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class MonoBehaviour : Component {}

	public class Transform : Component {
		public Vector3 position;
		public Vector3 localScale = Vector3.one;
	}

	public class Camera : Component {
		public float orthographicSize;
		/// <summary>
		/// This takes the first camera on any object, active or not, whereas Unity's Camera.main is
		/// the first enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main => Engine.objects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
	}

	public class SpriteRenderer : Component {
		public Sprite sprite;
	}

	public class Sprite : Object {
		public Rect rect;
		public Bounds bounds;

		public Sprite(string name, float width, float height, float pixelsPerUnit = 100) {
			this.name = name;
			rect = new Rect(0, 0, width, height);
			bounds.size = new Vector3(width / pixelsPerUnit, height / pixelsPerUnit, 0);
		}
	}

	public class AudioClip : Object {
		public float length;

		public AudioClip(string name, float length) {
			this.name = name;
			this.length = length;
		}
	}

	public class AudioSource : Component {
		public AudioClip clip;
		float playsUntil;
		public bool isPlaying => Time.time < playsUntil;

		public void Play() {
			playsUntil = Time.time + clip.length;
			Console.WriteLine("sound: " + clip.name);
		}
	}

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
		public static Vector3 operator /(Vector3 v, float f) => new Vector3(v.x / f, v.y / f, v.z / f);
	}

	public struct Bounds {
		public Vector3 size;
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public Vector2 size => new Vector2(width, height);
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public enum TextAnchor { UpperLeft }

	public class GUIStyleState {
		public Color textColor;
	}

	public class GUIStyle {
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	public static class GUI {
		// The texts labelled in the last OnGUI pass; the host shows them.
		public static readonly List<string> labels = new List<string>();
		public static void Label(Rect position, string text, GUIStyle style) => labels.Add(text);
	}

	public static class Screen {
		public static int width, height;
		public static float dpi;
	}

	public static class Time {
		public static float time, deltaTime;
	}

	public static class Random {
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Mathf {
		public static float Sqrt(float f) => MathF.Sqrt(f);
		public static float Pow(float f, float p) => MathF.Pow(f, p);
		public static float Floor(float f) => MathF.Floor(f);
		public static int FloorToInt(float f) => (int)MathF.Floor(f);
	}

	public static class Debug {
		public static void Log(object message) => Console.Error.WriteLine(message);
	}

	public static class Handheld {
		public static void Vibrate() => Console.WriteLine("vibrate");
	}

	// The host's part, not an engine API: scenes, the frame loop and taps.
	public static class Engine {
		public static readonly List<GameObject> objects = new List<GameObject>();
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		internal static string sceneToLoad;

		public static void LoadScene(string name) {
			objects.Clear();
			started.Clear();
			scenes[name]();
		}

		static IEnumerable<MonoBehaviour> Behaviours(GameObject o) =>
			o.activeSelf ? o.components.OfType<MonoBehaviour>() : Enumerable.Empty<MonoBehaviour>();

		// Messages are found by name, private ones too.
		static void Send(MonoBehaviour b, string message) =>
			b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(b, null);

		static void Send(GameObject o, string message) {
			foreach (MonoBehaviour b in Behaviours(o))
				Send(b, message);
		}

		public static void RunFrame() {
			Time.time += Time.deltaTime;
			// Objects made during a Start are started in the same pass.
			for (int i = 0; i < objects.Count; i++)
				foreach (MonoBehaviour b in Behaviours(objects[i]))
					if (started.Add(b))
						Send(b, "Start");
			foreach (GameObject o in objects.ToList())
				Send(o, "Update");
			GUI.labels.Clear();
			foreach (GameObject o in objects.ToList())
				Send(o, "OnGUI");
			if (sceneToLoad != null) {
				string name = sceneToLoad;
				sceneToLoad = null;
				LoadScene(name);
			}
		}

		// A tap at a screen pixel, origin bottom-left: the front sprite under it gets the mouse messages.
		public static void Tap(float px, float py) {
			float worldHeight = Camera.main.orthographicSize * 2, worldWidth = worldHeight / Screen.height * Screen.width;
			float wx = (px / Screen.width - 0.5f) * worldWidth, wy = (py / Screen.height - 0.5f) * worldHeight;
			GameObject hit = null;
			foreach (GameObject o in objects) {
				SpriteRenderer r = o.GetComponent<SpriteRenderer>();
				if (!o.activeSelf || r == null || r.sprite == null)
					continue;
				Vector3 p = o.transform.position, s = o.transform.localScale, size = r.sprite.bounds.size;
				// A hit is tested against the sprite's bounds scaled by localScale, whereas Unity
				// sends mouse messages only to objects with a collider.
				if (Math.Abs(wx - p.x) <= size.x * s.x / 2 && Math.Abs(wy - p.y) <= size.y * s.y / 2
					&& (hit == null || p.z < hit.transform.position.z))
					hit = o;
			}
			if (hit != null) {
				Send(hit, "OnMouseDown");
				Send(hit, "OnMouseUp");
			}
		}
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		// Takes effect at the end of the frame, as in the engine.
		public static void LoadScene(string sceneName) => Engine.sceneToLoad = sceneName;
	}
}
