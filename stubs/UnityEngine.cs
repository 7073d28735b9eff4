// Stand-in for the part of the Unity engine that the game calls, with the engine's frame loop (Engine.Step).
// No renderer: objects, transforms and the camera's mapping are kept, nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		/// <summary>
		/// Removes only GameObjects, and does so at once; Unity also destroys components and does
		/// it at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			GameObject go = obj as GameObject;
			if(go != null)
			{
				go.transform.parent = null;
				Engine.objects.Remove(go);
				Engine.behaviours.RemoveAll(b => b.gameObject == go);
			}
		}

		// the components of the active objects, as Unity finds them
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach(GameObject go in Engine.objects)
			{
				if(!go.activeInHierarchy) continue;
				foreach(Component c in go.components)
				{
					T t = c as T;
					if(t != null) found.Add(t);
				}
			}
			return found.ToArray();
		}
	}

	public class GameObject : Object
	{
		public string name;
		public Transform transform;
		internal List<Component> components = new List<Component>();
		bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		/// <summary>
		/// Only sets the flag; Unity also calls OnEnable or OnDisable on the object's behaviours.
		/// </summary>
		public void SetActive(bool value) { active = value; }

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			MonoBehaviour b = c as MonoBehaviour;
			if(b != null) Engine.behaviours.Add(b);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach(Component c in components)
			{
				T t = c as T;
				if(t != null) return t;
			}
			return null;
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<Renderer>();
			return go;
		}
	}

	public enum PrimitiveType { Cube }

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			List<Transform> open = new List<Transform>();
			open.Add(transform);
			for(int i = 0; i < open.Count; i++)
			{
				T t = open[i].GetComponent<T>();
				if(t != null) found.Add(t);
				open.AddRange(open[i].children);
			}
			return found.ToArray();
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if(parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if(value != null) value.children.Add(this);
			}
		}

		/// <summary>
		/// Adds up the parents' local positions only; Unity also applies their rotation and scale.
		/// </summary>
		public Vector3 position { get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; } }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		// runs to the first yield now, then on with the frames
		public void StartCoroutine(IEnumerator routine) { Engine.StartRoutine(routine); }
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public class Material
	{
		/// <summary>
		/// Does nothing here; Unity sets the shader property on the material.
		/// </summary>
		public void SetFloat(int id, float value) { }
	}

	public static class Shader
	{
		/// <summary>
		/// A hash of the name, so two names can share an id; Unity gives each name its own.
		/// </summary>
		public static int PropertyToID(string name) { return name.GetHashCode() & int.MaxValue; }
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public class WaitForSeconds
	{
		public float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// a camera above the maze looking straight down: the screen's x is the world's x, the screen's y the world's z
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main
		{
			// Takes the first camera on an active object; Unity takes the first enabled camera
			// tagged MainCamera.
			get
			{
				Camera[] cameras = FindObjectsOfType<Camera>();
				return cameras.Length > 0 ? cameras[0] : null;
			}
		}

		float worldPerPixel { get { return 2 * orthographicSize / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 eye = transform.position;
			return new Vector3(eye.x + (p.x - Screen.width / 2f) * worldPerPixel, eye.y - p.z, eye.z + (p.y - Screen.height / 2f) * worldPerPixel);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 eye = transform.position;
			return new Vector3((p.x - eye.x) / worldPerPixel + Screen.width / 2f, (p.z - eye.z) / worldPerPixel + Screen.height / 2f, eye.y - p.y);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 640 by 960 screen; Unity reports the real screen's size.
		/// </summary>
		public const int width = 640;
		public const int height = 960;
	}

	public static class Time
	{
		public static float deltaTime;
	}

	public static class Input
	{
		// set by the host
		public static Vector3 mousePosition;
		public static bool mouseButton;
		static bool wasHeld;
		static bool pressed;

		internal static void NextFrame()
		{
			pressed = mouseButton && !wasHeld;
			wasHeld = mouseButton;
		}

		/// <summary>
		/// The button number is ignored here, unlike Unity, which tracks each button separately.
		/// </summary>
		public static bool GetMouseButton(int button) { return mouseButton; }
		public static bool GetMouseButtonDown(int button) { return pressed; }
	}

	// kept in playerprefs.txt in the working folder, a key and its value a line
	public static class PlayerPrefs
	{
		const string fileName = "playerprefs.txt";
		static Dictionary<string, string> prefs;

		static Dictionary<string, string> all
		{
			get
			{
				if(prefs == null)
				{
					prefs = new Dictionary<string, string>();
					if(File.Exists(fileName))
					{
						foreach(string line in File.ReadAllLines(fileName))
						{
							int tab = line.IndexOf('\t');
							if(tab > 0) prefs[line.Substring(0, tab)] = line.Substring(tab + 1);
						}
					}
				}
				return prefs;
			}
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return all.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return int.TryParse(GetString(key, ""), out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value) { all[key] = value; }
		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
		public static void DeleteAll() { prefs = new Dictionary<string, string>(); }

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach(KeyValuePair<string, string> pref in all) lines.Add(pref.Key + "\t" + pref.Value);
			File.WriteAllLines(fileName, lines);
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
	}

	// the engine's own part: the frames that call Awake, Start and Update, and the coroutines
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static List<Routine> routines = new List<Routine>();

		class Routine
		{
			public IEnumerator steps;
			public float wait;
		}

		// as a new scene: no objects, no coroutines, the mouse let go
		public static void Reset()
		{
			objects.Clear();
			behaviours.Clear();
			routines.Clear();
			Input.mouseButton = false;
			Input.NextFrame();
		}

		public static void Step(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Input.NextFrame();
			Routine[] running = routines.ToArray();
			foreach(MonoBehaviour b in behaviours.ToArray())
			{
				if(!b.awoken && b.gameObject.activeInHierarchy)
				{
					b.awoken = true;
					Call(b, "Awake");
				}
			}
			foreach(MonoBehaviour b in behaviours.ToArray())
			{
				if(!b.started && b.enabled && b.gameObject.activeInHierarchy)
				{
					b.started = true;
					Call(b, "Start");
				}
			}
			foreach(MonoBehaviour b in behaviours.ToArray())
			{
				if(b.started && b.enabled && b.gameObject.activeInHierarchy) Call(b, "Update");
			}
			foreach(Routine r in running)
			{
				r.wait -= deltaTime;
				if(r.wait <= 0 && !Advance(r)) routines.Remove(r);
			}
		}

		internal static void StartRoutine(IEnumerator steps)
		{
			Routine r = new Routine();
			r.steps = steps;
			if(Advance(r)) routines.Add(r);
		}

		static bool Advance(Routine r)
		{
			if(!r.steps.MoveNext()) return false;
			WaitForSeconds wait = r.steps.Current as WaitForSeconds;
			r.wait = wait == null ? 0 : wait.seconds;
			return true;
		}

		static void Call(MonoBehaviour b, string name)
		{
			MethodInfo method = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if(method != null) method.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
		}
	}
}
