// Stand-in for the Unity engine: time, input, screen, application, player prefs, resources and the log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float smoothDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale = 1f;
		/// <summary>Advances by the host's frames, unscaled.</summary>
		public static float realtimeSinceStartup { get; private set; }

		internal static void Advance(float dt)
		{
			deltaTime = dt * timeScale;
			smoothDeltaTime = frameCount == 0 ? deltaTime : smoothDeltaTime * 0.8f + deltaTime * 0.2f;
			time += deltaTime;
			realtimeSinceStartup += dt;
			frameCount++;
		}
	}

	public enum KeyCode { None = 0, Escape = 27, Space = 32, Return = 13, Menu = 319 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	/// <summary>The host sets the touches, mouse and keys of each frame.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static Touch[] touches = new Touch[0];
		public static Vector3 mousePosition;
		public static bool multiTouchEnabled = true;
		static bool mouseDown;

		/// <summary>
		/// Only button 0 is tracked, while Unity also reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouseDown; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		public static void Set(Touch[] current, bool mouseButton, Vector3 mouse, params KeyCode[] pressed)
		{
			touches = multiTouchEnabled ? current : current.Take(1).ToArray();
			mouseDown = mouseButton;
			mousePosition = mouse;
			keysDown.Clear();
			foreach (KeyCode k in pressed) if (!keys.Contains(k)) keysDown.Add(k);
			keys.Clear();
			foreach (KeyCode k in pressed) keys.Add(k);
		}
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft }

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
		public static float dpi = 132f;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
	}

	public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

	public enum SystemLanguage { English, German, French, Spanish, Italian, Dutch, Portuguese, Swedish, Norwegian, Danish, Finnish, Japanese, Chinese, Korean, Russian, Unknown }

	public static class Application
	{
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// Always Android, whatever the machine. Unity reports the platform that is actually
		/// running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int targetFrameRate = 30;
		public static string version = "1.0";
		/// <summary>Set by GAME_BUNDLE_ID.</summary>
		public static string identifier = Environment.GetEnvironmentVariable("GAME_BUNDLE_ID") ?? "com.example.hairsalon";

		public static SystemLanguage systemLanguage
		{
			get
			{
				string lang = System.Globalization.CultureInfo.CurrentCulture.EnglishName.Split(' ')[0];
				return Enum.TryParse(lang, out SystemLanguage l) ? l : SystemLanguage.English;
			}
		}

		/// <summary>Set by GAME_DATA_PATH; by default a folder under the user's home.</summary>
		public static string persistentDataPath { get { return Folder("GAME_DATA_PATH", "data"); } }
		public static string temporaryCachePath { get { return Folder("GAME_CACHE_PATH", "cache"); } }

		static string Folder(string variable, string leaf)
		{
			string path = Environment.GetEnvironmentVariable(variable);
			if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".hairsalon", leaf);
			Directory.CreateDirectory(path);
			return path;
		}

		public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }

		public static void Quit()
		{
			Engine.Broadcast("OnApplicationQuit");
			Engine.QuitRequested = true;
		}

		/// <summary>
		/// Only logs the address, while Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string File { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (System.IO.File.Exists(File))
					foreach (string line in System.IO.File.ReadAllLines(File))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
					}
				return values;
			}
		}

		/// <summary>Forgets what is held in memory, so the next read comes from the file again.</summary>
		public static void Reload() { values = null; }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void Save()
		{
			System.IO.File.WriteAllLines(File, Values.Select(p => p.Key + "\t" + p.Value.Replace("\n", " ")));
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset(byte[] data) { this.data = data; }
		public byte[] bytes { get { return data; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
	}

	/// <summary>What the host registered for a path, else a file under Resources/ beside the game.</summary>
	public static class Resources
	{
		static readonly Dictionary<string, Func<Object>> registered = new Dictionary<string, Func<Object>>();
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		static readonly Dictionary<string, Func<string, Object>> folders = new Dictionary<string, Func<string, Object>>();

		public static void Register(string path, Func<Object> make) { registered[path] = make; loaded.Remove(path); }

		/// <summary>Answers every path under the folder that has nothing of its own (blank placeholders).</summary>
		public static void RegisterFolder(string folder, Func<string, Object> make) { folders[folder.TrimEnd('/') + "/"] = make; }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type type)
		{
			if (!loaded.TryGetValue(path, out Object o) || !o)
			{
				o = null;
				if (registered.TryGetValue(path, out Func<Object> make)) o = make();
				else
				{
					string dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
					string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
					if (file != null) o = new TextAsset(System.IO.File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
					else
					{
						Func<string, Object> folder = folders.Where(f => path.StartsWith(f.Key)).Select(f => f.Value).FirstOrDefault();
						if (folder != null) o = folder(path);
					}
				}
				if (o is GameObject go) go.name = Path.GetFileName(path);
				if (o != null) loaded[path] = o;
			}
			if (o == null || type.IsInstanceOfType(o)) return o;
			return o is GameObject g && typeof(Component).IsAssignableFrom(type) ? g.GetComponent(type) : null;
		}

		/// <summary>
		/// Unloads nothing and returns an operation that is already done. Unity frees assets that
		/// are no longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
	}

	public static class Debug
	{
		/// <summary>Every error and exception logged, for the tests to read.</summary>
		public static readonly List<string> Errors = new List<string>();
		public static bool Quiet = Environment.GetEnvironmentVariable("GAME_LOG") != "1";

		public static void Log(object message) { if (!Quiet) Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { if (!Quiet) Console.Error.WriteLine("warning: " + message); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogError(object message) { Errors.Add(message?.ToString()); Console.Error.WriteLine("error: " + message); }
		public static void LogException(Exception e) { Errors.Add(e.ToString()); Console.Error.WriteLine("exception: " + e); }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static void LoadScene(string name) { Engine.LoadScene(name); }
		public static AsyncOperation LoadSceneAsync(string name) { return Engine.LoadSceneAsync(name); }
		public static Scene GetActiveScene() { return new Scene { name = Engine.ActiveScene }; }
	}
}

namespace UnityEngine
{
	public static class SystemInfo
	{
		/// <summary>This machine's memory in megabytes, or GAME_MEMORY_MB when set.</summary>
		public static int systemMemorySize
		{
			get
			{
				if (int.TryParse(Environment.GetEnvironmentVariable("GAME_MEMORY_MB"), out int set)) return set;
				string line = File.Exists("/proc/meminfo") ? File.ReadLines("/proc/meminfo").FirstOrDefault(l => l.StartsWith("MemTotal:")) : null;
				return line != null && long.TryParse(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)[1], out long kb) ? (int)(kb / 1024) : 2048;
			}
		}

		public static string deviceModel { get { return Environment.MachineName; } }
		public static string deviceUniqueIdentifier { get { return Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant(); } }
	}
}
