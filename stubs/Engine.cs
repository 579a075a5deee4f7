// Stands in for the engine: objects, components, the frame loop, time and the log. The engine
// cannot run here; this keeps just what the scripts call, and PlayerLoop.Frame is the host's frame.
using System;
using System.Collections.Generic;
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

		public static void Frame(float deltaTime)
		{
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
}
