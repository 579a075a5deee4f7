// Stands in for the engine: objects, components, the frame loop, time, the log, the screen, the
// app's folder and prefs, and scenes. The engine cannot run here; this keeps just what the scripts
// call, and PlayerLoop.Frame is the host's frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal static readonly List<Object> alive = new List<Object>();

		public string name = "";

		public Object()
		{
			alive.Add(this);
		}

		public static void Destroy(Object obj)
		{
			alive.Remove(obj);
			if (obj is GameObject gameObject)
			{
				gameObject.components.ForEach(component => alive.Remove(component));
			}
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
		}

		public Transform transform { get; }

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
	}

	public class Transform : Component
	{
		public Vector3 localScale = new Vector3(1, 1, 1);
	}

	public class MonoBehaviour : Component
	{
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			PlayerLoop.invokes.Add(new PlayerLoop.Invoke { target = this, methodName = methodName, due = Time.time + time, repeatRate = repeatRate });
		}
	}

	/// <summary>
	/// The engine's frame. Awake then Start go to behaviours on their first frame, then Update to
	/// all, then the repeating invokes that have fallen due, then OnGUI.
	/// </summary>
	public static class PlayerLoop
	{
		internal class Invoke
		{
			public MonoBehaviour target;
			public string methodName;
			public float due;
			public float repeatRate;
		}

		internal static readonly List<Invoke> invokes = new List<Invoke>();
		static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

		/// <summary>
		/// click is the text of the button that this frame's click lands on.
		/// </summary>
		public static void Frame(float deltaTime, string click = null)
		{
			GUI.click = click;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			List<MonoBehaviour> fresh = Behaviours().Where(started.Add).ToList();
			Send(fresh, "Awake");
			Send(fresh, "Start");
			Send(Behaviours(), "Update");
			invokes.RemoveAll(invoke => !alive(invoke.target));
			foreach (Invoke invoke in invokes.ToList())
			{
				if (Time.time >= invoke.due && alive(invoke.target))
				{
					invoke.due += invoke.repeatRate;
					Send(invoke.target, invoke.methodName);
				}
			}
			Send(Behaviours(), "OnGUI");
		}

		static bool alive(MonoBehaviour behaviour) => Object.alive.Contains(behaviour);

		static List<MonoBehaviour> Behaviours() => Object.alive.OfType<MonoBehaviour>().ToList();

		static void Send(List<MonoBehaviour> behaviours, string message)
		{
			foreach (MonoBehaviour behaviour in behaviours)
			{
				if (alive(behaviour))
				{
					Send(behaviour, message);
				}
			}
		}

		static void Send(MonoBehaviour behaviour, string message)
		{
			MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
			method?.Invoke(behaviour, null);
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine(message);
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
	}

	public static class Mathf
	{
		public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
	}

	public struct Vector2
	{
		public static readonly Vector2 zero = new Vector2(0, 0);
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	/// <summary>
	/// A phone held upright.
	/// </summary>
	public static class Screen
	{
		public static int width => 1080;
		public static int height => 1920;
	}

	public enum RuntimePlatform
	{
		Android,
		IPhonePlayer,
		LinuxPlayer
	}

	public static class Application
	{
		public static bool isEditor = false;
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CameraCaptureDemo");

		public static string persistentDataPath
		{
			get => Directory.CreateDirectory(dataPath).FullName;
			set => dataPath = value;
		}
	}

	/// <summary>
	/// Kept in a file in persistentDataPath, so that they last from one run to the next.
	/// </summary>
	public static class PlayerPrefs
	{
		static string path => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

		static Dictionary<string, string> Load()
		{
			return File.Exists(path) ? File.ReadAllLines(path).Select(line => line.Split('\t', 2)).ToDictionary(pair => pair[0], pair => pair[1]) : new Dictionary<string, string>();
		}

		public static string GetString(string key, string defaultValue)
		{
			return Load().TryGetValue(key, out string value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Dictionary<string, string> prefs = Load();
			prefs[key] = value;
			File.WriteAllLines(path, prefs.Select(pair => pair.Key + "\t" + pair.Value));
		}
	}

	public static class Resources
	{
		public static Object[] FindObjectsOfTypeAll(Type type) => Object.alive.Where(type.IsInstanceOfType).ToArray();
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// The scenes are not written: loading one prints its name and, as a change of scene does,
	/// destroys every object alive.
	/// </summary>
	public static class SceneManager
	{
		public static void LoadScene(string sceneName)
		{
			Console.WriteLine("LoadScene " + sceneName);
			Object.alive.ToList().ForEach(Object.Destroy);
		}
	}
}
