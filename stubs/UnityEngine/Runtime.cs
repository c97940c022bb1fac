// Stand-in for Unity's runtime services (Time, Input, Screen, Application, Debug, PlayerPrefs,
// Resources, Physics, Collider, Camera, Animation, WaitForSeconds): only the members the game's
// scripts call, plus the calls marked "stand-in's own" that the example program uses to feed
// input and register prefabs. Not Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		internal static double exactTime, exactUnscaledTime;
		public static float timeScale = 1f;
		public static float time { get { return (float)exactTime; } }
		public static float unscaledTime { get { return (float)exactUnscaledTime; } }

		internal static void Advance(float seconds)
		{
			exactTime += seconds * timeScale;
			exactUnscaledTime += seconds;
		}
	}

	public static class Input
	{
		static bool mouseUp;
		static KeyCode keyUp;
		public static Vector3 mousePosition { get; private set; }

		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		public static bool GetKeyUp(KeyCode key) { return key != KeyCode.None && keyUp == key; }

		/// <summary>Stand-in's own: the finger leaves the screen at this point during the next frame.</summary>
		public static void SetMouseButtonUp(Vector3 position)
		{
			mousePosition = position;
			mouseUp = true;
		}

		/// <summary>Stand-in's own: this key is released during the next frame.</summary>
		public static void SetKeyUp(KeyCode key) { keyUp = key; }

		internal static void Clear()
		{
			mouseUp = false;
			keyUp = KeyCode.None;
		}
	}

	public static class Screen
	{
		public static int width { get; private set; }
		public static int height { get; private set; }
		public static ScreenOrientation orientation { get; set; }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class Application
	{
		public static bool isPlaying { get { return true; } }

		/// <summary>The folder named by GAME_DATA_DIR, or a per-user folder.</summary>
		public static string persistentDataPath
		{
			get
			{
				var path = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "memory-game");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void OpenURL(string url) { Console.WriteLine("[open url] " + url); }

		public static void Quit()
		{
			Engine.SendToAll("OnApplicationQuit");
			Engine.quitRequested = true;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("[warning] " + message); }
		public static void LogError(object message) { Console.WriteLine("[error] " + message); }
	}

	/// <summary>Kept as JSON in a file under Application.persistentDataPath, written on every change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string file { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		static Dictionary<string, string> store
		{
			get
			{
				if (values == null)
					values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				return values;
			}
		}

		static string Get(string key, string type)
		{
			string value;
			return store.TryGetValue(key, out value) && value.StartsWith(type) ? value.Substring(type.Length) : null;
		}

		static void Save() { File.WriteAllText(file, JsonSerializer.Serialize(store)); }

		static void Set(string key, string value)
		{
			store[key] = value;
			Save();
		}

		public static string GetString(string key, string defaultValue = "") { return Get(key, "s:") ?? defaultValue; }
		public static void SetString(string key, string value) { Set(key, "s:" + value); }
		public static int GetInt(string key, int defaultValue = 0) { var v = Get(key, "i:"); return v == null ? defaultValue : int.Parse(v); }
		public static void SetInt(string key, int value) { Set(key, "i:" + value); }
		public static bool HasKey(string key) { return store.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			if (store.Remove(key)) Save();
		}
	}

	public static class Resources
	{
		static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		/// <summary>Stand-in's own: makes a built object a prefab, out of the scene, that Load finds by name.</summary>
		public static void Register(string name, GameObject prefab)
		{
			RemoveFromScene(prefab);
			prefabs[name] = prefab;
		}

		static void RemoveFromScene(GameObject go)
		{
			Engine.objects.Remove(go);
			foreach (Transform child in go.transform) RemoveFromScene(child.gameObject);
		}

		public static Object Load(string path) { return prefabs[path]; }
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
	}

	/// <summary>A box around its object's position: size times the object's own scale.</summary>
	public class Collider : Component
	{
		public Vector3 size = Vector3.one;

		internal bool Holds(Vector3 point)
		{
			var center = transform.position;
			var scale = transform.localScale;
			return Math.Abs(point.x - center.x) <= size.x * scale.x / 2 && Math.Abs(point.y - center.y) <= size.y * scale.y / 2;
		}
	}

	public static class Physics
	{
		/// <summary>Hits the topmost (latest made) active collider whose box holds the ray's point: a screen point is a world point in this 2D stand-in.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit { collider = Engine.Behaviours<Collider>().LastOrDefault(c => c.Holds(ray.origin)) };
			return hit.collider != null;
		}
	}

	public class Camera : Behaviour
	{
		public static Camera main { get { return Engine.Behaviours<Camera>().FirstOrDefault(c => c.tag == "MainCamera"); } }
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(position, Vector3.forward); }
	}

	public class Animation : Behaviour
	{
		/// <summary>Stand-in's own: the clip played last.</summary>
		public string playing;

		public bool Play(string clip)
		{
			playing = clip;
			return true;
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
