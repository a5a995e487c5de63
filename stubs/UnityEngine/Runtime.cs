// Stand-in for the Unity engine (UnityEngine): not Unity's code; just enough for the game's scripts to run.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Returns the raw frame delta, unlike Unity, which smooths it over recent frames.
	/// </summary>
	public static class Time
	{
		public static float time { get { return (float)Engine.now; } }
		public static int frameCount { get { return Engine.frame; } }
		public static float deltaTime { get { return Engine.deltaTime; } }
		public static float smoothDeltaTime { get { return Engine.deltaTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
	}

	public static class Screen
	{
		public static int width { get { return Host.screenWidth; } }
		public static int height { get { return Host.screenHeight; } }
		public static float dpi { get { return Host.dpi; } }
	}

	public sealed class Display
	{
		static readonly Display[] all = { new Display() };
		/// <summary>
		/// Always holds exactly one display sized to the host screen, unlike Unity, which lists
		/// every connected display.
		/// </summary>
		public static Display[] displays { get { return all; } }
		public static Display main { get { return all[0]; } }
		public int systemWidth { get { return Host.screenWidth; } }
		public int systemHeight { get { return Host.screenHeight; } }
	}

	public static class Input
	{
		public static float GetAxis(string axisName)
		{
			float v;
			// An axis name that was never set gives 0 here, unlike Unity, which throws an
			// ArgumentException for an axis not defined in its input settings.
			return Engine.axes.TryGetValue(axisName, out v) ? v : 0;
		}
		public static Vector3 mousePosition { get { return Host.mousePosition; } }
	}

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Always "PC", unlike Unity, which reports the model of the device it runs on.
		/// </summary>
		public static string deviceModel { get { return "PC"; } }
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

	public static class Handheld
	{
		// no movie is played here
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { return false; }
	}

	public static class Application
	{
		public static bool isMobilePlatform { get { return Host.mobile; } }
		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(Host.persistentDataPath);
				return Host.persistentDataPath;
			}
		}
		public static string streamingAssetsPath { get { return Path.Combine(Path.GetDirectoryName(typeof(Host).Assembly.Location), "StreamingAssets"); } }
		public static void Quit() { Host.quit = true; }
		/// <summary>
		/// Only logs the address, unlike Unity, which opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	public static class Debug
	{
		static void Write(string prefix, object message)
		{
			if (Host.log != null)
				Host.log(prefix + (message == null ? "Null" : message.ToString()));
		}
		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
		public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
		public static void LogWarningFormat(string format, params object[] args) { Write("Warning: ", string.Format(format, args)); }
		public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal System.Collections.IEnumerator first;
		internal Stack<System.Collections.IEnumerator> stack = new Stack<System.Collections.IEnumerator>();
		internal bool done, endOfFrame;
		internal int frame;
		internal double wake;
		internal Coroutine waitFor;
		internal Coroutine() { }
	}
	public class AsyncOperation : YieldInstruction
	{
	}

	public class WWW
	{
		byte[] data;
		public WWW(string url)
		{
			try
			{
				data = File.ReadAllBytes(url.StartsWith("file://") ? url.Substring(7) : url);
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}
		/// <summary>
		/// The constructor has already read a local file, so the request is always done; unlike
		/// Unity's WWW, nothing is fetched over the network, and an http address ends up as an
		/// error.
		/// </summary>
		public bool isDone { get { return true; } }
		public string error { get; private set; }
		public byte[] bytes { get { return data ?? new byte[0]; } }
		public string text { get { return data == null ? "" : new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd(); } }
	}

	public class TextAsset : Object
	{
		byte[] data;
		string str;
		public TextAsset() : this("") { }
		public TextAsset(string text)
		{
			str = text;
			data = Encoding.UTF8.GetBytes(text);
		}
		internal TextAsset(byte[] bytes) { data = bytes; }
		public string text
		{
			get
			{
				if (str == null)
					str = new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd();
				return str;
			}
		}
		public byte[] bytes { get { return data; } }
		public override string ToString() { return text; }
	}

	// Assets from the Resources folder beside the assembly (Host.resourcesPath): text files as TextAsset, images as a
	// blank Sprite of the image's size; prefabs registered by the host come first. Names match case-insensitively.
	public static class Resources
	{
		static readonly string[] textTypes = { ".txt", ".xml", ".bytes", ".json" };
		static readonly string[] imageTypes = { ".png", ".jpg", ".jpeg" };
		static Dictionary<string, Object> cache = new Dictionary<string, Object>();
		internal static void ClearCache() { cache.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			GameObject prefab;
			if (Engine.prefabs.TryGetValue(path, out prefab))
			{
				if (systemTypeInstance.IsInstanceOfType(prefab))
					return prefab;
				if (typeof(Component).IsAssignableFrom(systemTypeInstance))
					return prefab.GetComponent(systemTypeInstance);
			}
			int slash = path.LastIndexOf('/');
			var dir = Folder(slash < 0 ? "" : path.Substring(0, slash));
			if (dir == null)
				return null;
			string file = Path.GetFileName(path);
			foreach (var ext in textTypes.Concat(imageTypes))
				foreach (var f in Directory.GetFiles(dir))
					if (string.Equals(Path.GetFileName(f), file + ext, StringComparison.OrdinalIgnoreCase))
					{
						var asset = LoadFile(f, systemTypeInstance);
						if (asset != null)
							return asset;
					}
			return null;
		}
		public static T[] LoadAll<T>(string path) where T : Object
		{
			var dir = Folder(path);
			if (dir == null)
				return new T[0];
			var list = new List<T>();
			foreach (var f in Directory.GetFiles(dir).OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal))
			{
				var asset = LoadFile(f, typeof(T)) as T;
				if (asset != null)
					list.Add(asset);
			}
			return list.ToArray();
		}
		/// <summary>
		/// Unloads nothing and returns a new operation, unlike Unity, which frees assets that
		/// nothing references any more.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		static string Folder(string path)
		{
			string dir = Host.resourcesPath;
			foreach (var part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (!Directory.Exists(dir))
					return null;
				var exact = Path.Combine(dir, part);
				dir = Directory.Exists(exact) ? exact : Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase));
				if (dir == null)
					return null;
			}
			return Directory.Exists(dir) ? dir : null;
		}
		static Object LoadFile(string file, Type type)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			bool text = textTypes.Contains(ext), image = imageTypes.Contains(ext);
			if (!(text && type.IsAssignableFrom(typeof(TextAsset))) && !(image && (type.IsAssignableFrom(typeof(Sprite)) || type.IsAssignableFrom(typeof(Texture2D)))))
				return null;
			Object asset;
			if (!cache.TryGetValue(file, out asset))
			{
				string name = Path.GetFileNameWithoutExtension(file);
				var bytes = File.ReadAllBytes(file);
				if (text)
					asset = new TextAsset(bytes) { name = name };
				else
				{
					int w, h;
					Png.Size(bytes, out w, out h);
					var tex = new Texture2D(w, h) { name = name };
					asset = Sprite.Create(tex, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f), 100);
					asset.name = name;
				}
				cache[file] = asset;
			}
			var sprite = asset as Sprite;
			return sprite != null && !type.IsAssignableFrom(typeof(Sprite)) ? sprite.texture : asset;
		}
	}

	// Kept in <persistentDataPath>/PlayerPrefs.txt: one "type<TAB>key<TAB>value" line each, saved on every change.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();
		static string loadedFrom;

		internal static void Reload() { loadedFrom = null; }
		static string FilePath { get { return Path.Combine(Host.persistentDataPath, "PlayerPrefs.txt"); } }
		static Dictionary<string, object> Values
		{
			get
			{
				var file = FilePath;
				if (file != loadedFrom)
				{
					loadedFrom = file;
					values.Clear();
					if (File.Exists(file))
						foreach (var line in File.ReadAllLines(file))
						{
							var parts = line.Split('\t');
							if (parts.Length != 3)
								continue;
							string key = Unescape(parts[1]), value = Unescape(parts[2]);
							if (parts[0] == "int")
								values[key] = int.Parse(value, CultureInfo.InvariantCulture);
							else if (parts[0] == "float")
								values[key] = float.Parse(value, CultureInfo.InvariantCulture);
							else
								values[key] = value;
						}
				}
				return values;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			var b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length)
				{
					b.Append(s[i]);
					continue;
				}
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}
		/// <summary>
		/// Every set writes the whole file at once, unlike Unity, which writes PlayerPrefs to disk
		/// only on Save or on quit.
		/// </summary>
		static void Set(string key, object value)
		{
			Values[key] = value;
			Save();
		}
		static T Get<T>(string key, T defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void Save()
		{
			var lines = new List<string>();
			foreach (var pair in Values)
			{
				string type = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
				string value = pair.Value is float ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				lines.Add(type + "\t" + Escape(pair.Key) + "\t" + Escape(value));
			}
			Directory.CreateDirectory(Host.persistentDataPath);
			File.WriteAllLines(FilePath, lines);
		}
	}
}
