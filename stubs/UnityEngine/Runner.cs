// Stand-in for Unity's player loop: not Unity API. The example and the tests drive the game with it:
// frames of a fixed deltaTime run the starts, the coroutines, the invokes, then a pending scene load,
// which builds the layout registered for that scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Runner
	{
		public static readonly Dictionary<string, Action> layouts = new Dictionary<string, Action>();
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> starts = new List<MonoBehaviour>();
		internal static readonly List<Routine> routines = new List<Routine>();
		internal static readonly List<Call> invokes = new List<Call>();
		internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
		internal static string activeScene = string.Empty;
		internal static string pendingScene;
		static int frame;

		internal class Routine
		{
			public MonoBehaviour owner;
			public string name;
			public IEnumerator body;
			public float wakeAt;
			public int lastFrame;
		}

		internal class Call
		{
			public MonoBehaviour owner;
			public string method;
			public float time;
		}

		/// <summary>
		/// Ends every object, routine and invoke, and the game time, as a new launch would.
		/// </summary>
		public static void Reset()
		{
			objects.ToList().ForEach(Object.DestroyImmediate);
			starts.Clear();
			routines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			pendingScene = null;
			frame = 0;
			Time.time = 0;
		}

		public static void Load(string sceneName)
		{
			pendingScene = sceneName;
			LoadPending();
		}

		public static void Run(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++)
			{
				Frame();
			}
		}

		/// <summary>
		/// The first enabled component of that type in the loaded scenes.
		/// </summary>
		public static Component Find(Type type)
		{
			return objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).FirstOrDefault(type.IsInstanceOfType);
		}

		static void Frame()
		{
			frame++;
			Time.time = frame * Time.deltaTime;
			while (starts.Count > 0)
			{
				MonoBehaviour[] pending = starts.ToArray();
				starts.Clear();
				foreach (MonoBehaviour behaviour in pending.Where(b => b != null && !b.started && b.gameObject.activeInHierarchy))
				{
					behaviour.started = true;
					behaviour.Send("Start");
				}
			}
			foreach (Routine routine in routines.ToArray())
			{
				if (routines.Contains(routine) && routine.lastFrame < frame && Time.time >= routine.wakeAt - 0.001f)
				{
					Step(routine);
				}
			}
			foreach (Call call in invokes.ToArray())
			{
				if (call.time <= Time.time + 0.001f && invokes.Remove(call))
				{
					call.owner.Send(call.method);
				}
			}
			destroyQueue.ToList().ForEach(Object.DestroyImmediate);
			destroyQueue.Clear();
			LoadPending();
		}

		internal static void Step(Routine routine)
		{
			routine.lastFrame = frame;
			bool more = false;
			if (routine.owner != null && routine.owner.gameObject.activeInHierarchy)
			{
				Guard(() => more = routine.body.MoveNext());
			}
			WaitForSeconds wait = more ? routine.body.Current as WaitForSeconds : null;
			routine.wakeAt = wait == null ? 0 : Time.time + wait.seconds;
			if (!more)
			{
				routines.Remove(routine);
			}
		}

		/// <summary>
		/// Coroutines and invokes end with their object's deactivation or destruction.
		/// </summary>
		internal static void EndInactive()
		{
			routines.RemoveAll(r => r.owner == null || !r.owner.gameObject.activeInHierarchy);
			invokes.RemoveAll(c => c.owner == null || !c.owner.gameObject.activeInHierarchy);
		}

		/// <summary>
		/// An exception in a callback is logged and the frame goes on.
		/// </summary>
		internal static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Exception inner = e is TargetInvocationException ? e.InnerException : e;
				Debug.LogError(inner.GetType().Name + ": " + inner.Message + " " + inner.StackTrace.Split('\n')[0].Trim());
			}
		}

		/// <summary>
		/// All but DontDestroyOnLoad objects are destroyed before the scene's layout builds its
		/// objects; a load asked for while building follows at once.
		/// </summary>
		static void LoadPending()
		{
			while (pendingScene != null)
			{
				string sceneName = pendingScene;
				pendingScene = null;
				objects.Where(go => go.transform.parent == null && !go.keepOnLoad).ToList().ForEach(Object.DestroyImmediate);
				activeScene = sceneName;
				Debug.Log("=== Scene " + sceneName + " ===");
				layouts[sceneName]();
			}
		}
	}
}
