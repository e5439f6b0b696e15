// Stand-in for the Unity engine: a plain version of the members that the game's scripts, the
// example and the tests use, doing what Unity does with them. Engine.cs does the host's part.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		/// <summary>
		/// Unity copies the whole object with its components and children. This stub makes a bare
		/// GameObject named with "(Clone)", copies only position and scale, and ignores the
		/// rotation.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject clone = new GameObject(original.name + "(Clone)");
			clone.transform.position = position;
			clone.transform.localScale = ((GameObject)original).transform.localScale;
			return clone;
		}

		/// <summary>
		/// Unity also accepts components and destroys at the end of the frame. Here a component
		/// fails the cast, and an object goes at once.
		/// </summary>
		public static void Destroy(Object obj)
		{
			GameObject gameObject = (GameObject)obj;
			gameObject.destroyed = true;
			Engine.objects.Remove(gameObject);
			foreach (Transform child in gameObject.transform.children.ToList())
			{
				Destroy(child.gameObject);
			}
			foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>())
			{
				behaviour.Send("OnDestroy");
			}
			gameObject.transform.parent = null;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			((GameObject)target).kept = true;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add((this, methodName, Time.time + time));
		}

		public void CancelInvoke(string methodName)
		{
			Engine.invokes.RemoveAll(i => i.behaviour == this && i.method == methodName);
		}

		internal void Send(string message, params object[] args)
		{
			MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null)
			{
				method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
		}
	}

	public class GameObject : Object
	{
		public Transform transform;
		internal List<Component> components = new List<Component>();
		internal bool kept;
		private bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public static GameObject Find(string name)
		{
			return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}

		/// <summary>
		/// Unity also sends OnEnable or OnDisable to the object's behaviours; here only the flag
		/// changes.
		/// </summary>
		public void SetActive(bool value)
		{
			active = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			// Unity calls OnEnable after Awake; this stub sends only Awake.
			if (component is MonoBehaviour behaviour && activeInHierarchy)
			{
				behaviour.Send("Awake");
			}
			return component;
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			if (activeInHierarchy)
			{
				found.AddRange(components.OfType<T>());
				foreach (Transform child in transform.children)
				{
					found.AddRange(child.gameObject.GetComponentsInChildren<T>());
				}
			}
			return found.ToArray();
		}
	}

	// Position only: a parent moves its children, its rotation and scale don't.
	public class Transform : Component
	{
		public Vector3 eulerAngles;
		public Vector3 localScale = new Vector3(1, 1, 1);
		internal List<Transform> children = new List<Transform>();
		private Vector3 localPosition;
		private Transform parentTransform;

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 world = position;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				parentTransform?.children.Add(this);
				position = world;
			}
		}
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

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

		public override string ToString()
		{
			return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public struct Quaternion
	{
		public static Quaternion identity;
	}

	public enum RuntimePlatform { LinuxPlayer, IPhonePlayer, Android }

	public enum KeyCode { Escape }

	public static class Application
	{
		public static RuntimePlatform platform;
		public static int targetFrameRate;
		public static string loadedLevelName;

		public static void LoadLevel(string name)
		{
			foreach (GameObject root in Engine.objects.Where(o => o.transform.parent == null && !o.kept).ToList())
			{
				Object.Destroy(root);
			}
			int index = Engine.scenes.FindIndex(s => s.name == name);
			loadedLevelName = name;
			Engine.scenes[index].build();
			Engine.Send("OnLevelWasLoaded", index);
		}

		public static void Quit()
		{
			Engine.Send("OnApplicationQuit");
			Engine.quit = true;
		}
	}

	public static class Input
	{
		internal static KeyCode? keyUp;

		public static bool GetKeyUp(KeyCode key)
		{
			return keyUp == key;
		}
	}

	public class BoxCollider : Component
	{
		public bool enabled = true;
	}

	public static class AudioListener
	{
		public static float volume = 1;
		public static bool pause;
	}

	public static class Time
	{
		public static float time, deltaTime, timeScale = 1;
	}

	public static class Random
	{
		private static System.Random random = new System.Random();

		public static void InitState(int seed)
		{
			random = new System.Random(seed);
		}

		public static int Range(int min, int max)
		{
			return random.Next(min, max);
		}

		public static float Range(float min, float max)
		{
			return min + (max - min) * random.Next(1000001) / 1000000f;
		}
	}

	public static class Mathf
	{
		public static float Sin(float f)
		{
			return (float)Math.Sin(f);
		}
	}

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	public static class PlayerPrefs
	{
		private static readonly string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		internal static readonly Dictionary<string, int> values = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue)
		{
			return values.TryGetValue(key, out int value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			values[key] = value;
		}

		/// <summary>
		/// Unity also writes preferences when the app quits; here the file changes only through
		/// this call.
		/// </summary>
		public static void Save()
		{
			File.WriteAllLines(path, values.Select(v => v.Key + "=" + v.Value));
		}

		internal static void DeleteSaved()
		{
			values.Clear();
			File.Delete(path);
		}
	}
}

namespace UnityEngine.iOS
{
	public enum DeviceGeneration { Unknown, iPhone4, iPhone4S, iPhone5, iPhone5C, iPhone5S, iPhone6, iPhone6Plus, iPhone6S, iPhone6SPlus, iPad1Gen, iPad2Gen, iPad3Gen, iPad4Gen, iPad5Gen, iPadMini1Gen, iPadMini2Gen, iPadMini3Gen, iPadAir2 }

	public static class Device
	{
		public static DeviceGeneration generation;
	}
}
