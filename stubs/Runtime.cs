// Stand-in for the Unity engine's runtime services (Time, Input, Screen, Application, PlayerPrefs, Resources, coroutines, Debug) and the host's few controls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { Android, IPhonePlayer, WindowsEditor }
	public enum KeyCode { None, Escape }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public static class Time
	{
		public static float time;
		/// <summary>
		/// Fixed at 0.02 s in this stub, unlike Unity, which measures each frame's real duration.
		/// </summary>
		public static float deltaTime = 0.02f;
		public static int frameCount;
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	// The host sets the input of the next frame; it holds for that frame only.
	public static class Input
	{
		static HashSet<int> mouseUp = new HashSet<int>(), nextMouseUp = new HashSet<int>();
		static HashSet<KeyCode> keyDown = new HashSet<KeyCode>(), nextKeyDown = new HashSet<KeyCode>();
		static List<Touch> touches = new List<Touch>(), nextTouches = new List<Touch>();

		public static bool GetMouseButtonUp(int button) { return mouseUp.Contains(button); }
		public static bool GetKeyDown(KeyCode key) { return keyDown.Contains(key); }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }

		internal static void SetMouseUp(int button) { nextMouseUp.Add(button); }
		internal static void SetKeyDown(KeyCode key) { nextKeyDown.Add(key); }
		internal static void SetTouch(Touch t) { nextTouches.Add(t); }

		internal static void BeginFrame()
		{
			mouseUp = nextMouseUp; keyDown = nextKeyDown; touches = nextTouches;
			nextMouseUp = new HashSet<int>(); nextKeyDown = new HashSet<KeyCode>(); nextTouches = new List<Touch>();
		}
		internal static void EndFrame() { mouseUp.Clear(); keyDown.Clear(); touches.Clear(); }
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 720 by 1280 screen, unlike Unity, which reports the device's actual resolution.
		/// </summary>
		public static int width = 720;
		public static int height = 1280;
	}

	public static class Application
	{
		/// <summary>
		/// Always Android here, whatever the machine, unlike Unity, which reports the platform
		/// actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string persistentDataPath = ".";
		public static string loadedLevelName = "";
		public static bool isPlaying = true;
		public static void LoadLevel(string name) { Engine.Load(name); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.Load(name); }
	}

	// Kept as key=value lines in a plain text file in the data folder, written on Save and at quit.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }
		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath).Where(l => l.Contains('=')))
							values[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
				}
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static int GetInt(string key) { int v; return Values.ContainsKey(key) && int.TryParse(Values[key], out v) ? v : 0; }
		public static string GetString(string key) { return Values.ContainsKey(key) ? Values[key] : ""; }
		public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static void Save() { File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value)); }
		internal static void Reset() { values = null; }
	}

	public class TextAsset : Object
	{
		public byte[] bytes;
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
	}

	public class Texture : Object { }
	public class AudioClip : Object { }

	// A TextAsset, placeholder Texture or AudioClip from the Resources folder, or a prefab the host registered; anything else is null.
	public static class Resources
	{
		public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
		internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type type)
		{
			GameObject prefab;
			if (prefabs.TryGetValue(path, out prefab) && type.IsAssignableFrom(typeof(GameObject)))
				return prefab;
			string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			if (file == null)
				return null;
			string ext = Path.GetExtension(file).ToLowerInvariant();
			Object o = ext == ".png" || ext == ".jpg" ? new Texture() : ext == ".wav" || ext == ".ogg" || ext == ".mp3" ? new AudioClip() : (Object)new TextAsset { bytes = File.ReadAllBytes(file) };
			o.name = Path.GetFileName(path);
			return type.IsInstanceOfType(o) ? o : null;
		}

		/// <summary>
		/// Empty body: it frees nothing, unlike Unity, which unloads the asset from memory.
		/// </summary>
		public static void UnloadAsset(Object asset) { }
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}
	public sealed class Coroutine : YieldInstruction { internal Engine.Routine routine; }

	public static class Debug
	{
		// The engine's log goes to standard error, apart from what the game and the stand-ins print.
		public static void Log(object message) { Console.Error.WriteLine("[log] " + message); }
	}

	public static class Handheld
	{
		/// <summary>
		/// Prints a line instead of vibrating the device as Unity does.
		/// </summary>
		public static void Vibrate() { Console.WriteLine("[device] vibrate"); }
	}

	// A device stand-in: each call into the Android side prints a line.
	public class AndroidJavaObject
	{
		protected string className;
		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			Console.WriteLine("[device] new " + className);
		}
		/// <summary>
		/// Prints the call instead of invoking the Java method; the arguments only appear in the
		/// printed text.
		/// </summary>
		public void Call(string method, params object[] args) { Console.WriteLine("[device] " + className + "." + method + "(" + string.Join(", ", args) + ")"); }
		public T GetStatic<T>(string field)
		{
			// Reads no Java field: for AndroidJavaObject it returns a new object named
			// className.field, and for any other type it returns the default value.
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + field) : default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	// What the program that hosts the engine does: scenes, prefabs, frames, the app's life and the player's input and contacts.
	public static class EngineHost
	{
		public static void SetDataPath(string path)
		{
			Directory.CreateDirectory(path);
			Application.persistentDataPath = path;
			PlayerPrefs.Reset();
		}

		public static void RegisterScene(string name, Action build) { Engine.scenes[name] = build; }

		// Takes an object out of the scene as a prefab: it wakes only in its copies.
		public static GameObject MakePrefab(GameObject go)
		{
			Engine.MarkAsset(go);
			return go;
		}

		public static void RegisterPrefab(string path, GameObject go) { Resources.prefabs[path] = MakePrefab(go); }
		public static IDisposable Building() { return Engine.Defer(); }

		public static void Frame() { Engine.Frame(); }
		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds - 1e-4f; t += Time.deltaTime)
				Engine.Frame();
		}

		public static void Pause(bool paused) { Engine.SendToAll("OnApplicationPause", paused); Engine.Flush(); }

		public static void Quit()
		{
			Engine.SendToAll("OnApplicationQuit");
			Engine.DestroyAll();
			PlayerPrefs.Save();
		}

		public static void MouseUp(int button) { Input.SetMouseUp(button); }
		public static void KeyDown(KeyCode key) { Input.SetKeyDown(key); }
		public static void Touch(TouchPhase phase, float x, float dx)
		{
			Input.SetTouch(new Touch { phase = phase, position = new Vector2(x, Screen.height / 2), deltaPosition = new Vector2(dx, 0) });
		}

		public static IEnumerable<GameObject> LiveObjects() { return Engine.Live(); }
		public static object Call(Component c, string method, params object[] args) { return Engine.Send(c, method, args); }
		public static void Flush() { Engine.Flush(); }

		// The physics engine's contacts: an object enters a trigger or touches a collider of an object with that tag.
		public static void Trigger(GameObject target, GameObject other)
		{
			Collider col = other.GetComponent<Collider>() ?? other.AddComponent<Collider>();
			foreach (MonoBehaviour mb in target.components.OfType<MonoBehaviour>().ToList())
				Engine.Send(mb, "OnTriggerEnter", col);
		}

		public static void Collide(GameObject target, GameObject other)
		{
			Collider col = other.GetComponent<Collider>() ?? other.AddComponent<Collider>();
			Collider2D col2 = other.GetComponent<Collider2D>() ?? other.AddComponent<Collider2D>();
			foreach (MonoBehaviour mb in target.components.OfType<MonoBehaviour>().ToList())
			{
				Engine.Send(mb, "OnCollisionEnter", new Collision { collider = col });
				Engine.Send(mb, "OnCollisionEnter2D", new Collision2D { collider = col2 });
			}
		}
	}
}
