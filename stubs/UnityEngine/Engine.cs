// Stand-in for the host side of the Unity engine, not a Unity class: scenes (not written, so
// each builds its objects), frames, keys, pause and resume, and a reset for tests.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 64;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<(MonoBehaviour behaviour, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
		internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		internal static bool quit;

		public static void AddScene(string name, Action build)
		{
			scenes.Add((name, build));
		}

		// Each frame: Start before a behaviour's first Update, then time goes on, scaled, and due Invokes run.
		public static void Run(float seconds)
		{
			for (int frame = 0; frame < Math.Round(seconds / FrameTime) && !quit; frame++)
			{
				Time.deltaTime = FrameTime * Time.timeScale;
				Each(behaviour =>
				{
					if (!behaviour.started)
					{
						behaviour.started = true;
						behaviour.Send("Start");
					}
					if (behaviour.gameObject.activeInHierarchy)
					{
						behaviour.Send("Update");
					}
				});
				Input.keyUp = null;
				Time.time += Time.deltaTime;
				foreach (var invoke in invokes.Where(i => i.time <= Time.time).OrderBy(i => i.time).ToList())
				{
					invokes.Remove(invoke);
					if (!invoke.behaviour.gameObject.destroyed)
					{
						invoke.behaviour.Send(invoke.method);
					}
				}
			}
		}

		public static void ReleaseKey(KeyCode key)
		{
			Input.keyUp = key;
		}

		public static void Pause(bool paused)
		{
			Send("OnApplicationPause", paused);
		}

		public static void Reset()
		{
			foreach (GameObject root in objects.Where(o => o.transform.parent == null).ToList())
			{
				Object.Destroy(root);
			}
			invokes.Clear();
			scenes.Clear();
			quit = false;
			Input.keyUp = null;
			Time.time = 0;
			Time.timeScale = 1;
			AudioListener.volume = 1;
			AudioListener.pause = false;
			Application.loadedLevelName = null;
			Application.targetFrameRate = 0;
			PlayerPrefs.DeleteSaved();
			Random.InitState(0);
		}

		internal static void Send(string message, params object[] args)
		{
			Each(behaviour => behaviour.Send(message, args));
		}

		private static void Each(Action<MonoBehaviour> act)
		{
			foreach (MonoBehaviour behaviour in objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList())
			{
				if (!behaviour.gameObject.destroyed && behaviour.gameObject.activeInHierarchy)
				{
					act(behaviour);
				}
			}
		}
	}
}
