// Stand-in for the Unity engine's player loop: the scene's objects, the messages the engine sends
// (Awake, OnEnable, Start, Update, OnDisable, OnApplicationPause, OnApplicationQuit), coroutines and
// the end-of-frame destroy. Engine is this stand-in's own class, not Unity API: the example program
// loads its scene with LoadScene and runs frames with RunFrame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Routine
		{
			public MonoBehaviour owner;
			public string name;
			public IEnumerator body;
			public int resumeFrame;
			public double resumeTime;
			public bool done;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Routine> routines = new List<Routine>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static bool loading;
		static int frameCount;
		static Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

		/// <summary>Exceptions the scripts threw; the engine logs them and carries on, as Unity does.</summary>
		public static List<Exception> exceptions = new List<Exception>();

		/// <summary>Set by Application.Quit: the frame driver stops.</summary>
		public static bool quitRequested { get; internal set; }

		/// <summary>Builds a scene: fields are wired before any Awake, then every active behaviour wakes.</summary>
		public static void LoadScene(Action build)
		{
			loading = true;
			try { build(); }
			finally { loading = false; }
			foreach (var o in objects.ToList()) if (o.transform.parent == null) o.WakeTree();
		}

		internal static IEnumerable<T> Behaviours<T>() where T : Component
		{
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).Where(c => !c.destroyed).ToList();
		}

		/// <summary>Runs one frame of the given length in seconds, with the input set for it.</summary>
		public static void RunFrame(float seconds)
		{
			frameCount++;
			Time.Advance(seconds);
			foreach (var b in Behaviours<MonoBehaviour>().Where(b => b.enabled && !b.started))
			{
				b.started = true;
				Send(b, "Start");
			}
			foreach (var b in Behaviours<MonoBehaviour>().Where(b => b.enabled && b.started))
				if (!b.destroyed && b.gameObject.activeInHierarchy) Send(b, "Update");
			foreach (var r in routines.ToList())
			{
				if (r.done || r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) r.done = true;
				else if (frameCount >= r.resumeFrame && Time.exactTime >= r.resumeTime) Step(r);
			}
			routines.RemoveAll(r => r.done);
			foreach (var o in destroyQueue.ToList()) DestroyNow(o);
			destroyQueue.Clear();
			Input.Clear();
		}

		/// <summary>The phone pauses or resumes the app.</summary>
		public static void Pause(bool paused) { SendToAll("OnApplicationPause", paused); }

		internal static void SendToAll(string message, params object[] args)
		{
			foreach (var b in Behaviours<MonoBehaviour>()) Send(b, message, args);
		}

		static void DestroyNow(Object o)
		{
			var component = o as Component;
			if (component != null)
			{
				component.destroyed = true;
				component.gameObject.components.Remove(component);
				return;
			}
			var go = (GameObject)o;
			if (go.destroyed) return;
			if (go.activeInHierarchy) foreach (var b in go.TreeBehaviours()) b.Disable();
			go.transform.parent = null;
			MarkDestroyed(go);
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			foreach (var c in go.components) c.destroyed = true;
			objects.Remove(go);
			foreach (Transform child in go.transform) MarkDestroyed(child.gameObject);
		}

		/// <summary>Calls a message method (public or not, declared anywhere in the class chain) if the script has it.</summary>
		internal static object Send(MonoBehaviour target, string message, params object[] args)
		{
			var key = target.GetType().FullName + "." + message;
			MethodInfo method;
			if (!messages.TryGetValue(key, out method))
			{
				for (var type = target.GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
					method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
				messages[key] = method;
			}
			if (method == null) return null;
			try { return method.Invoke(target, args); }
			catch (TargetInvocationException e) { Report(e.InnerException); return null; }
		}

		static void Report(Exception e)
		{
			exceptions.Add(e);
			Console.WriteLine("[exception] " + e);
		}

		internal static void StartRoutine(MonoBehaviour owner, IEnumerator body, string name)
		{
			if (body == null) return;
			var routine = new Routine { owner = owner, body = body, name = name };
			routines.Add(routine);
			Step(routine);
		}

		static void Step(Routine r)
		{
			try
			{
				if (!r.body.MoveNext())
				{
					r.done = true;
					return;
				}
			}
			catch (Exception e)
			{
				Report(e);
				r.done = true;
				return;
			}
			var wait = r.body.Current as WaitForSeconds;
			r.resumeFrame = frameCount + 1;
			r.resumeTime = wait == null ? 0 : Time.exactTime + wait.seconds;
		}
	}
}
