// Stand-in for the Unity engine: only what the scripts call. Engine runs Awake and Start on every script, then a
// frame of Update and the coroutines due.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public static GameObject Instantiate (GameObject original, Vector3 position, Quaternion rotation)
		{
			// Unity clones the original with its components and applies the rotation; here the
			// copy is a bare object with only the name and position.
			GameObject copy = new GameObject (original.name);
			copy.transform.position = position;
			return copy;
		}

		public static T[] FindObjectsOfType<T> ()
		{
			// This stub checks only activeSelf, so an object under an inactive parent still
			// counts, unlike Unity.
			return Engine.objects.Where (o => o.activeSelf).SelectMany (o => o.components).OfType<T> ().ToArray ();
		}
	}

	public class GameObject : Object
	{
		public string name, tag;
		public bool activeSelf = true;
		public Transform transform;
		internal List<Component> components = new List<Component> ();

		public GameObject (string name)
		{
			this.name = name;
			Engine.objects.Add (this);
			transform = AddComponent<Transform> ();
		}

		public void SetActive (bool value)
		{
			activeSelf = value;
		}

		public T AddComponent<T> () where T : Component, new()
		{
			T component = new T ();
			component.gameObject = this;
			components.Add (component);
			return component;
		}

		public T GetComponent<T> ()
		{
			return components.OfType<T> ().FirstOrDefault ();
		}

		public bool CompareTag (string tag)
		{
			return this.tag == tag;
		}

		public void SendMessage (string methodName, object value)
		{
			// A message that no component handles is silently ignored here, whereas Unity by
			// default logs an error.
			foreach (Component component in components)
			{
				Engine.Call (component, methodName, value);
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;

		public T GetComponent<T> ()
		{
			return gameObject.GetComponent<T> ();
		}

		public bool CompareTag (string tag)
		{
			return gameObject.CompareTag (tag);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public void StartCoroutine (IEnumerator routine)
		{
			Engine.Resume (routine);
		}

		public void Invoke (string methodName, float seconds)
		{
			StartCoroutine (Later (methodName, seconds));
		}

		IEnumerator Later (string methodName, float seconds)
		{
			yield return new WaitForSeconds (seconds);
			Engine.Call (this, methodName);
		}

		public static void print (object message)
		{
			Console.WriteLine (message);
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation;
		public Transform parent;
		public Vector3 up => new Vector3 { y = 1f };

		public void SetParent (Transform parent)
		{
			this.parent = parent;
		}
	}

	public class Rigidbody : Component
	{
		public float mass = 1f;
		public Vector3 velocity;

		public void AddForce (Vector3 force)
		{
			velocity += force * (Time.deltaTime / mass);
		}
	}

	public class Collider : Component { }
	public class Animator : Behaviour { }
	public class AudioSource : Behaviour { }

	public class Collision
	{
		public GameObject gameObject;
	}

	public struct Vector3 (float x, float y, float z)
	{
		public float x = x, y = y, z = z;

		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
	}

	public struct Quaternion { }

	public static class Time
	{
		/// <summary>
		/// This stub fixes the step at 0.02 s; in Unity it varies from frame to frame.
		/// </summary>
		public static float deltaTime => 0.02f;
	}

	public class WaitForSeconds (float seconds)
	{
		public float seconds = seconds;
	}

	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject> ();
		static List<(IEnumerator routine, float due)> waits = new List<(IEnumerator, float)> ();
		static float now;

		public static void Start ()
		{
			foreach (string methodName in new[] { "Awake", "Start" })
			{
				foreach (MonoBehaviour script in Object.FindObjectsOfType<MonoBehaviour> ())
				{
					Call (script, methodName);
				}
			}
		}

		public static void Run ()
		{
			now += Time.deltaTime;
			foreach (MonoBehaviour script in Object.FindObjectsOfType<MonoBehaviour> ())
			{
				if (script.enabled)
				{
					Call (script, "Update");
				}
			}
			foreach (var wait in waits.ToArray ())
			{
				if (wait.due <= now)
				{
					waits.Remove (wait);
					Resume (wait.routine);
				}
			}
		}

		public static void Clear ()
		{
			objects.Clear ();
			waits.Clear ();
		}

		internal static void Resume (IEnumerator routine)
		{
			if (routine.MoveNext ())
			{
				waits.Add ((routine, now + ((routine.Current as WaitForSeconds)?.seconds ?? 0f)));
			}
		}

		internal static void Call (object target, string methodName, params object[] args)
		{
			target.GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				?.Invoke (target, args);
		}
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public float fillAmount;
	}

	public class Text : Behaviour
	{
		public string text;
	}
}
