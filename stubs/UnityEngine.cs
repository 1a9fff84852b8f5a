// Stand-in for the Unity engine (namespace UnityEngine). It is not the engine: it holds only the
// members that the game's scripts, the start program and the tests call, with the life cycle,
// level loading and saved prefs that the scripts rely on. Physics and rendering are not rebuilt:
// a Rigidbody keeps its fields, a Renderer its material, and nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }
	public enum KeyCode { None, Escape }
	public enum Space { Self }

	public class Object
	{
		public string name;

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = (GameObject)original;
			GameObject clone = new GameObject(source.name + "(Clone)");
			clone.activeSelf = source.activeSelf;
			clone.components.Clear();
			foreach (Component component in source.components)
			{
				Component copy = component.Clone();
				copy.gameObject = clone;
				clone.components.Add(copy);
			}
			clone.transform = clone.GetComponent<Transform>();
			clone.transform.parent = null;
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			if (clone.activeInHierarchy)
				clone.SendMessage("OnEnable");
			return clone;
		}

		// Destroys a GameObject and its children; with a delay, on the first frame step at or after it.
		public static void Destroy (Object obj, float t = 0f)
		{
			GameObject target = (GameObject)obj;
			if (t > 0f)
			{
				target.destroyAt = Time.time + t;
				return;
			}
			foreach (GameObject go in GameObject.all.FindAll(o => o.IsInside(target)))
			{
				if (go.activeInHierarchy)
					go.SendMessage("OnDisable");
				go.SendMessage("OnDestroy");
				GameObject.all.Remove(go);
			}
		}

		public static void DontDestroyOnLoad (Object target)
		{
			((GameObject)target).kept = true;
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		internal bool kept;
		internal float destroyAt = float.PositiveInfinity;
		public Transform transform;

		public GameObject (string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			all.Add(this);
		}

		public bool activeSelf { get; internal set; } = true;
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		internal bool Kept { get { return transform.parent == null ? kept : transform.parent.gameObject.Kept; } }

		public static GameObject Find (string name)
		{
			return all.Find(o => o.name == name && o.activeInHierarchy);
		}

		public T AddComponent<T> () where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			if (component is MonoBehaviour && activeInHierarchy)
				Call(component, "OnEnable", null);
			return component;
		}

		public T GetComponent<T> ()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		// The object and its active children only, as the engine's default does.
		public T[] GetComponentsInChildren<T> ()
		{
			return all.Where(o => o.activeInHierarchy && o.IsInside(this)).SelectMany(o => o.components.OfType<T>()).ToArray();
		}

		public void SetActive (bool value)
		{
			List<GameObject> tree = all.FindAll(o => o.IsInside(this));
			List<bool> before = tree.ConvertAll(o => o.activeInHierarchy);
			activeSelf = value;
			for (int i = 0; i < tree.Count; i++)
				if (tree[i].activeInHierarchy != before[i])
					tree[i].SendMessage(value ? "OnEnable" : "OnDisable");
		}

		// Calls the method of that name, private ones too, on every script of the object.
		public void SendMessage (string methodName, object value = null)
		{
			foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToArray())
				Call(script, methodName, value);
		}

		internal bool IsInside (GameObject ancestor)
		{
			for (Transform t = transform; t != null; t = t.parent)
				if (t.gameObject == ancestor)
					return true;
			return false;
		}

		internal static void Call (object target, string methodName, object value)
		{
			MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null)
				method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public ParticleSystem particleSystem { get { return gameObject.particleSystem; } }

		public T GetComponent<T> ()
		{
			return gameObject.GetComponent<T>();
		}

		internal virtual Component Clone ()
		{
			return (Component)MemberwiseClone();
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		internal override Component Clone ()
		{
			MonoBehaviour copy = (MonoBehaviour)base.Clone();
			copy.started = false;
			return copy;
		}
	}

	public class Transform : Component
	{
		public Transform parent;
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;

		// Moves along the world axes; the scripts turn objects only about z, which keeps -z motion as it is.
		public void Translate (Vector3 translation)
		{
			position = position + translation;
		}

		public void Rotate (Vector3 axis, float angle, Space relativeTo)
		{
			rotation = rotation * Quaternion.AngleAxis(angle, axis);
		}
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
		public Vector3 velocity;
		public Vector3 angularVelocity;

		// A body of mass 1: the force changes its velocity at once; the turn it would give is not simulated.
		public void AddForceAtPosition (Vector3 force, Vector3 position)
		{
			if (!isKinematic)
				velocity = velocity + force;
		}
	}

	public class Renderer : Component
	{
		public Material material = new Material();

		// Each copy gets a material of its own, as the engine gives each renderer its own instance.
		internal override Component Clone ()
		{
			Renderer copy = (Renderer)base.Clone();
			copy.material = new Material { mainTexture = material.mainTexture, color = material.color };
			return copy;
		}
	}

	public class Material : Object
	{
		public Texture mainTexture;
		public Color color;
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }

	public class ParticleSystem : Component
	{
		public float duration = 5f;
	}

	public class BoxCollider : Component
	{
		public bool enabled = true;
	}

	public class AudioSource : Component
	{
		public bool isPlaying;

		public void Play ()
		{
			isPlaying = true;
		}
	}

	public class AudioListener : Component
	{
		public static bool pause;
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a)
		{
			this.r = r; this.g = g; this.b = b; this.a = a;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x; this.y = y; this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		public override string ToString ()
		{
			return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w)
		{
			this.x = x; this.y = y; this.z = z; this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public static Quaternion AngleAxis (float angle, Vector3 axis)
		{
			float half = angle * (float)Math.PI / 360f, s = Mathf.Sin(half);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
		}

		public static Quaternion operator * (Quaternion a, Quaternion b)
		{
			return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			                      a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			                      a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			                      a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
	}

	public static class Mathf
	{
		public static float Sin (float f) { return (float)Math.Sin(f); }
		public static float Clamp01 (float value) { return Math.Clamp(value, 0f, 1f); }
		public static float Lerp (float a, float b, float t) { return a + (b - a) * Clamp01(t); }
	}

	public static class Random
	{
		private static System.Random generator = new System.Random();

		public static int Range (int min, int max)
		{
			return generator.Next(min, max);
		}
	}

	public static class Time
	{
		public static float deltaTime;
		public static float time;
		public static float timeScale = 1f;
	}

	public static class Input
	{
		internal static KeyCode released;

		public static bool GetKeyUp (KeyCode key)
		{
			return key == released;
		}

		// Releases the key during the next frame step only.
		public static void ReleaseKey (KeyCode key)
		{
			released = key;
		}
	}

	public static class Application
	{
		public static int targetFrameRate;
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static string loadedLevelName = "";
		public static bool hasQuit;
		// Scenes are not written: this builds a level's objects once it is loaded (the start program sets it).
		public static Action<string> sceneBuilder;

		public static void LoadLevel (string name)
		{
			loadedLevelName = name;
			foreach (GameObject go in GameObject.all.FindAll(o => !o.Kept))
				Object.Destroy(go);
			sceneBuilder?.Invoke(name);
		}

		public static void Quit ()
		{
			foreach (GameObject go in GameObject.all.ToArray())
				go.SendMessage("OnApplicationQuit");
			hasQuit = true;
		}
	}

	// Ints kept by key; Save() writes them to a file in the working folder, read back by the next run.
	public static class PlayerPrefs
	{
		public const string path = "PlayerPrefs.txt";
		private static Dictionary<string, int> values = new Dictionary<string, int>();

		static PlayerPrefs ()
		{
			if (File.Exists(path))
				foreach (string[] pair in File.ReadAllLines(path).Select(line => line.Split('=')))
					values[pair[0]] = int.Parse(pair[1]);
		}

		public static int GetInt (string key, int defaultValue = 0)
		{
			int value;
			return values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt (string key, int value)
		{
			values[key] = value;
		}

		public static void Save ()
		{
			File.WriteAllLines(path, values.Select(pair => pair.Key + "=" + pair.Value));
		}
	}

	// Plays the engine's frame loop: the start program and the tests call Step once a frame.
	public static class Engine
	{
		public static void Step (float seconds)
		{
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (GameObject go in GameObject.all.ToArray())
				foreach (MonoBehaviour script in go.components.OfType<MonoBehaviour>().ToArray())
				{
					if (!GameObject.all.Contains(go) || !go.activeInHierarchy)
						break;
					if (!script.started)
					{
						script.started = true;
						GameObject.Call(script, "Start", null);
					}
					GameObject.Call(script, "Update", null);
				}
			foreach (GameObject go in GameObject.all.FindAll(o => o.destroyAt <= Time.time))
				Object.Destroy(go);
			Input.released = KeyCode.None;
		}
	}
}
