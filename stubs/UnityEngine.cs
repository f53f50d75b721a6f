// Stand-in for the game engine (UnityEngine and its UI), which is not on this machine: objects and
// components, the message loop on a fixed frame step, coroutines and Invoke by name, maths, the
// camera, mouse input fed by the start, PlayerPrefs in a text file, and Application. Only what this
// project calls is here. Engine is the stand-in's own driver, which the start calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static List<GameObject> objects = new List<GameObject>();

		internal static List<Routine> routines = new List<Routine>();

		static long frame;

		internal class Routine
		{
			public MonoBehaviour owner;
			public string name;
			public IEnumerator steps;
			public long due;
			public long repeat;
		}

		public static void Reset()
		{
			objects.Clear();
			routines.Clear();
			frame = 0;
			Application.quitRequested = false;
		}

		// One frame: Awake for behaviours newly active, then Start, then Update, then the coroutines
		// and Invokes that are due.
		public static void Frame()
		{
			frame++;
			// In Unity, Awake runs as soon as an active object is created or activated; here it
			// waits for the next Frame.
			Pass(b => !b.awoken, b => b.awoken = true, "Awake");
			Pass(b => b.awoken && !b.started, b => b.started = true, "Start");
			Pass(b => b.started, b => { }, "Update");
			foreach (Routine r in routines.ToArray())
			{
				if (r.due <= frame && routines.Contains(r))
				{
					Step(r);
				}
			}
		}

		// A behaviour that an earlier call of the same pass deactivated is passed over.
		static void Pass(Func<MonoBehaviour, bool> due, Action<MonoBehaviour> mark, string message)
		{
			foreach (MonoBehaviour b in Active().Where(due))
			{
				if (b.gameObject.activeInHierarchy)
				{
					mark(b);
					Call(b, message);
				}
			}
		}

		// Sends a message such as OnApplicationPause to every active behaviour that has woken.
		public static void Send(string message, params object[] args)
		{
			foreach (MonoBehaviour b in Active().Where(b => b.awoken))
			{
				Call(b, message, args);
			}
		}

		static MonoBehaviour[] Active()
		{
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray();
		}

		// Messages are found by name whatever their access; one that throws is logged.
		static object Call(MonoBehaviour b, string name, params object[] args)
		{
			MethodInfo method = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try
			{
				// A missing method does nothing here, whereas Unity's Invoke logs an error.
				return method?.Invoke(b, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.Log(b.GetType().Name + "." + name + ": " + e.InnerException);
				return null;
			}
		}

		internal static long Frames(float seconds)
		{
			return (long)Math.Round(seconds / Time.deltaTime);
		}

		internal static void Add(MonoBehaviour owner, string name, IEnumerator steps, float time, float repeat)
		{
			Routine r = new Routine { owner = owner, name = name, steps = steps, due = frame + Frames(time), repeat = Frames(repeat) };
			routines.Add(r);
			if (steps != null)
			{
				Step(r);
			}
		}

		static void Step(Routine r)
		{
			if (r.steps == null)
			{
				r.due += r.repeat;
				if (r.repeat == 0)
				{
					routines.Remove(r);
				}
				Call(r.owner, r.name);
				return;
			}
			try
			{
				if (r.steps.MoveNext())
				{
					r.due = frame + (r.steps.Current is WaitForSeconds wait ? Math.Max(1, Frames(wait.seconds)) : 1);
					return;
				}
			}
			catch (Exception e)
			{
				Debug.Log(r.owner.GetType().Name + "." + r.name + ": " + e);
			}
			routines.Remove(r);
		}
	}

	public class HideInInspector : Attribute
	{
	}

	public class Object
	{
		public string name;

		public static void Destroy(Object obj)
		{
			// Unity also destroys a component passed to it and waits until the end of the frame;
			// here anything that is not a GameObject fails the cast, and the removal happens at
			// once.
			GameObject gameObject = (GameObject)obj;
			gameObject.SetActive(false);
			Engine.objects.Remove(gameObject);
			Engine.routines.RemoveAll(r => r.owner.gameObject == gameObject);
		}
	}

	public class GameObject : Object
	{
		public Transform transform;

		public bool activeSelf = true;

		public List<Component> components = new List<Component>();

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			this.transform = this.AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			component.OnAdded();
			return component;
		}

		public T GetComponent<T>() where T : class
		{
			return components.OfType<T>().FirstOrDefault();
		}

		// Deactivating an object stops its coroutines, as the engine does.
		public void SetActive(bool value)
		{
			if (!value)
			{
				Engine.routines.RemoveAll(r => r.steps != null && r.owner.gameObject == this);
			}
			activeSelf = value;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform => gameObject.transform;

		public T GetComponent<T>() where T : class
		{
			return gameObject.GetComponent<T>();
		}

		internal virtual void OnAdded()
		{
		}
	}

	public class Transform : Component
	{
		public Vector3 position;

		public Vector3 eulerAngles;

		/// <summary>
		/// Setting a parent moves nothing here; in Unity, position is in world space and children
		/// move with their parent.
		/// </summary>
		public Transform parent;
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken, started;

		public void StartCoroutine(string methodName)
		{
			IEnumerator steps = (IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null);
			Engine.Add(this, methodName, steps, 0f, 0f);
		}

		public void StopCoroutine(string methodName)
		{
			Engine.routines.RemoveAll(r => r.owner == this && r.name == methodName && r.steps != null);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.Add(this, methodName, null, time, 0f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.Add(this, methodName, null, time, repeatRate);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.routines.RemoveAll(r => r.owner == this && r.name == methodName && r.steps == null);
		}
	}

	public class WaitForSeconds
	{
		public float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class WaitForEndOfFrame
	{
	}

	public static class Time
	{
		/// <summary>
		/// This is fixed here, while Unity measures it each frame.
		/// </summary>
		public static float deltaTime = 1f / 60f;
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static int Range(int min, int max) => random.Next(min, max);

		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public static class Mathf
	{
		public static float Abs(float f) => Math.Abs(f);
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero => new Vector2(0f, 0f);

		public float magnitude => (float)Math.Sqrt(x * x + y * y);

		public Vector2 normalized => magnitude > 0f ? this * (1f / magnitude) : zero;

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);

		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);

		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);

		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);

		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", x, y);
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0f, 0f, 0f);
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1f)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})", r, g, b, a);
	}

	public struct Color32
	{
		public byte r, g, b, a;

		public Color32(byte r, byte g, byte b, byte a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
	}

	public class Camera : Component
	{
		public static Camera main;

		public float orthographicSize;

		public int pixelWidth, pixelHeight;

		public float aspect => (float)pixelWidth / pixelHeight;

		internal override void OnAdded()
		{
			// Unity's Camera.main is the first enabled camera tagged MainCamera; here it is
			// whichever Camera was added last.
			main = this;
		}

		// Screen pixels from the bottom left to world units, for an orthographic camera.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			// The result's z is always 0 and the camera's rotation is ignored, unlike Unity.
			return new Vector3(c.x + (p.x / pixelWidth - 0.5f) * 2f * orthographicSize * aspect, c.y + (p.y / pixelHeight - 0.5f) * 2f * orthographicSize, 0f);
		}
	}

	// The mouse, fed by the start one frame at a time.
	public static class Input
	{
		public static Vector3 mousePosition;

		public static bool down, held, up;

		/// <summary>
		/// The button number is ignored; Unity tells the buttons apart.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => down;

		public static bool GetMouseButton(int button) => held;

		public static bool GetMouseButtonUp(int button) => up;
	}

	// Kept in a plain text file, a "key=value" line each, written on each change.
	public static class PlayerPrefs
	{
		static string path;

		static Dictionary<string, string> values;

		public static void Open(string file)
		{
			path = file;
			values = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
		}

		public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out string value) ? value : defaultValue;

		/// <summary>
		/// A stored value that is not a whole number throws here, where Unity returns the default.
		/// </summary>
		public static int GetInt(string key, int defaultValue = 0) => int.Parse(GetString(key, defaultValue.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);

		public static float GetFloat(string key, float defaultValue = 0f) => float.Parse(GetString(key, defaultValue.ToString("R", CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);

		public static void SetString(string key, string value)
		{
			values[key] = value;
			File.WriteAllLines(path, values.Select(p => p.Key + "=" + p.Value));
		}

		public static void SetInt(string key, int value) => SetString(key, value.ToString(CultureInfo.InvariantCulture));

		public static void SetFloat(string key, float value) => SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
	}

	public static class Application
	{
		// The build's own id; the start sets it, as a build's settings would.
		public static string identifier = "";

		public static bool quitRequested;

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			quitRequested = true;
		}

		// There is no browser: the address is printed.
		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL " + url);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public class Sprite : Object
	{
	}

	public class Material : Object
	{
	}

	public class Font : Object
	{
		public Material material;
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	// Plays nothing: there is no renderer.
	public class Animation : Component
	{
		public void Play()
		{
		}
	}

	public enum TextAnchor
	{
		MiddleCenter
	}

	public class TextMesh : Component
	{
		public string text = "";

		public Font font;

		public TextAnchor anchor;

		public int fontSize;

		public Color color;

		// A TextMesh comes with its renderer.
		internal override void OnAdded()
		{
			gameObject.AddComponent<MeshRenderer>();
		}
	}
}

namespace UnityEngine.UI
{
	public class Image : Component
	{
		public Sprite sprite;

		public Color color = new Color(1f, 1f, 1f);

		public float fillAmount = 1f;
	}

	public class Text : Component
	{
		public string text = "";
	}

	// onClick is what the scene wires the button to; the start calls it on a click.
	public class Button : Component
	{
		public bool interactable = true;

		public Action onClick;
	}
}
