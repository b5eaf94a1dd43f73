// Stand-in for UnityEngine's static services: Application, Resources, WWW, Caching, PlayerPrefs, Input, Screen, Time, Debug,
// Random, Physics, SystemInfo, TouchScreenKeyboard. No device: files, the host's input and a seeded System.Random stand in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>
		/// Always reports Android in this stub, whatever the host runs on, where Unity reports the
		/// real platform.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static int targetFrameRate { get; set; } = -1;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		public static string persistentDataPath => Environment.GetEnvironmentVariable("GAME_SAVE_DIR") is string d && d != "" ? d : Path.Combine(Directory.GetCurrentDirectory(), "save");
		/// <summary>The last URL given to OpenURL (no browser here).</summary>
		public static string lastOpenedURL { get; internal set; }
		public static void OpenURL(string url) { lastOpenedURL = url; Debug.Log("OpenURL " + url); }
		public static void Quit() { PlayerPrefs.Save(); Engine.QuitRequested = true; }
		public static void LoadLevel(string name) => Engine.RequestLoad(name, null);
		public static AsyncOperation LoadLevelAsync(string name) { var op = new AsyncOperation(); Engine.RequestLoad(name, op); return op; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		internal static void Reset() => loaded.Clear();

		public static Object Load(string path) => Load(path, typeof(Object));
		// The scene's objects of that type, shown or hidden (the stand-in's prefabs are not among them).
		public static Object[] FindObjectsOfTypeAll(Type type) => Engine.Find(type, true).ToArray();
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type type)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if (type == typeof(TextAsset) || (type == typeof(Object) && File.Exists(file)))
				return File.Exists(file) ? new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } : null;
			if (Engine.Prefabs.TryGetValue(path, out var build) && !loaded.ContainsKey(path + "|"))
			{
				var root = Engine.BuildAsset(build);
				root.name = Path.GetFileName(path);
				loaded[path + "|"] = root;
			}
			if (loaded.TryGetValue(path + "|", out var prefab))
			{
				var go = (GameObject)prefab;
				return typeof(Component).IsAssignableFrom(type) ? (go.GetComponent(type) ?? Placeholder(path, type)) : go;
			}
			// A path with no text file, prefab or loaded entry still gives a blank placeholder
			// (null only for an abstract type), where Unity's Resources.Load returns null for a
			// missing asset.
			return Placeholder(path, type);
		}

		// A blank stand-in for art the host does not describe: a GameObject template (with the component asked for), or a new asset.
		internal static Object Placeholder(string path, Type type)
		{
			string key = path + "|" + type.FullName;
			if (loaded.TryGetValue(key, out var o)) return o;
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				if (type.IsAbstract && type != typeof(Object)) return null;
				var go = Engine.BuildAsset(() => new GameObject(Path.GetFileName(path)));
				if (typeof(Component).IsAssignableFrom(type)) { var c = go.GetComponent(type) ?? go.AddComponent(type); Engine.Fill(go); o = c; }
				else o = go;
			}
			else if (!type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
			{
				o = (Object)Activator.CreateInstance(type);
				o.name = Path.GetFileName(path);
			}
			return loaded[key] = o;
		}

		/// <summary>
		/// Does nothing here, where Unity frees the asset's memory.
		/// </summary>
		public static void UnloadAsset(Object asset) { }
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1 };
	}

	public sealed class WWW : IDisposable
	{
		readonly int readyFrame = Time.frameCount + 1;
		readonly string url;
		public string error { get; }
		internal readonly byte[] bytes;
		public bool isDone => Time.frameCount >= readyFrame;

		public WWW(string url)
		{
			this.url = url;
			string path = url.StartsWith("file://") ? Uri.UnescapeDataString(url.Substring(7)) : url;
			if (path.Contains("://")) error = "no network: " + url;
			else if (!File.Exists(path)) error = "Couldn't open file " + path;
			else bytes = File.ReadAllBytes(path);
		}
		public static WWW LoadFromCacheOrDownload(string url, int version) { Caching.cached.Add(url + "#" + version); return new WWW(url); }
		/// <summary>
		/// Leaves the texture unchanged, where Unity fills it with the downloaded image.
		/// </summary>
		public void LoadImageIntoTexture(Texture2D tex) { }
		public AssetBundle assetBundle => error == null ? new AssetBundle { name = Path.GetFileNameWithoutExtension(url) } : null;
		public void Dispose() { }
	}

	public static class Caching
	{
		internal static readonly HashSet<string> cached = new HashSet<string>();
		public static bool IsVersionCached(string url, int version) => cached.Contains(url + "#" + version);
		public static bool CleanCache() { cached.Clear(); return true; }
	}

	// Values live in <persistentDataPath>/prefs.txt, one "key<TAB>type<TAB>value" a line; Save writes the file.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;
		static string File => Path.Combine(Application.persistentDataPath, "prefs.txt");
		internal static void Reset() { values = null; loadedFrom = null; }

		static Dictionary<string, object> Values
		{
			get
			{
				string file = File;
				if (values != null && loadedFrom == file) return values;
				values = new Dictionary<string, object>();
				loadedFrom = file;
				if (System.IO.File.Exists(file))
					foreach (var line in System.IO.File.ReadAllLines(file))
					{
						var p = line.Split('\t');
						if (p.Length != 3) continue;
						string key = Unescape(p[0]), v = Unescape(p[2]);
						values[key] = p[1] == "i" ? int.Parse(v) : p[1] == "f" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : (object)v;
					}
				return values;
			}
		}
		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) => Values[key] = value;
		public static void SetFloat(string key, float value) => Values[key] = value;
		public static void SetString(string key, string value) => Values[key] = value ?? "";
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void DeleteKey(string key) => Values.Remove(key);
		public static void DeleteAll() => Values.Clear();
		public static void Save()
		{
			var lines = Values.ToList().Select(p => Escape(p.Key) + "\t" + (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" +
				Escape(p.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : p.Value.ToString()));
			Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
			System.IO.File.WriteAllLines(loadedFrom, lines);
		}
	}

	// Mouse and keys as the host sets them; Down/Up compare with the state of the previous frame.
	public static class Input
	{
		static readonly bool[] mouse = new bool[3], mousePrev = new bool[3];
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysPrev = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; private set; }
		public static bool GetMouseButton(int button) => mouse[button];
		public static bool GetMouseButtonDown(int button) => mouse[button] && !mousePrev[button];
		public static bool GetMouseButtonUp(int button) => !mouse[button] && mousePrev[button];
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !keysPrev.Contains(key);

		/// <summary>Host: the left button (the touch) down or up at a screen position.</summary>
		public static void SetMouse(bool down, Vector3 position, int button = 0) { mouse[button] = down; mousePosition = position; }
		/// <summary>Host: a key held or released.</summary>
		public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
		internal static void EndFrame() { Array.Copy(mouse, mousePrev, 3); keysPrev.Clear(); keysPrev.UnionWith(keys); }
		internal static void Reset() { Array.Clear(mouse); Array.Clear(mousePrev); keys.Clear(); keysPrev.Clear(); mousePosition = Vector3.zero; }
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; } = Engine.FixedStep;
		public static float time { get; internal set; }
		public static float timeScale { get; set; } = 1;
		public static int frameCount { get; internal set; }
	}

	// Log goes to stderr only when GAME_DEBUG_LOG=1 (stdout belongs to the host's console); errors always go to stderr.
	public static class Debug
	{
		/// <summary>
		/// Always false here, where Unity gives true in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild => false;
		static bool On => Environment.GetEnvironmentVariable("GAME_DEBUG_LOG") == "1";
		public static void Log(object message) { if (On) Console.Error.WriteLine(message); }
		public static void Log(object message, Object context) => Log(message);
		public static void LogWarning(object message) { if (On) Console.Error.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
		public static void LogError(object message, Object context) => LogError(message);
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		static int seedValue;
		/// <summary>Seeds the generator (tests make chance repeatable with it).</summary>
		public static void InitState(int seed) { seedValue = seed; rng = new System.Random(seed); }
		public static int seed { get => seedValue; set => InitState(value); }
		/// <summary>
		/// NextDouble never returns 1, so max itself is never produced, where Unity's float Range
		/// can return max.
		/// </summary>
		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => Raycast(ray, out _, maxDistance, layerMask);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default;
			var hits = RaycastAll(ray, maxDistance, layerMask);
			if (hits.Length == 0) return false;
			hitInfo = hits[0];
			return true;
		}
		// Colliders are boxes without rotation; rays come from orthographic cameras along +z.
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<RaycastHit>();
			foreach (Collider c in Engine.Find(typeof(Collider), false))
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				var box = c as BoxCollider;
				Vector3 s = Vector3.Scale(box?.size ?? Vector3.one, c.transform.lossyScale);
				Vector3 mid = c.transform.position + Vector3.Scale(box?.center ?? Vector3.zero, c.transform.lossyScale);
				Vector3 o = ray.origin;
				if (Math.Abs(o.x - mid.x) > Math.Abs(s.x) / 2 || Math.Abs(o.y - mid.y) > Math.Abs(s.y) / 2 || mid.z + Math.Abs(s.z) / 2 < o.z) continue;
				// A ray that starts inside a box hits it at distance 0 here, where Unity does not
				// detect colliders the ray starts inside.
				float d = Math.Max(0, mid.z - Math.Abs(s.z) / 2 - o.z);
				if (d <= maxDistance) hits.Add(new RaycastHit { collider = c, distance = d, point = new Vector3(o.x, o.y, o.z + d) });
			}
			// Hits come back nearest first here, where Unity's RaycastAll promises no order.
			return hits.OrderBy(h => h.distance).ToArray();
		}
	}

	public static class SystemInfo
	{
		// One device per save folder, so two profiles on this machine are two devices.
		public static string deviceUniqueIdentifier => "device-" + Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(
			System.Text.Encoding.UTF8.GetBytes(Path.GetFullPath(Application.persistentDataPath)))).Substring(0, 16).ToLowerInvariant();
	}

	// No on-screen keyboard: the host (or a test) answers the open one with Answer.
	public sealed class TouchScreenKeyboard
	{
		static TouchScreenKeyboard open;
		public static bool hideInput { get; set; }
		public static bool visible => open != null && open.active;
		public string text { get; set; }
		// The frame from which it is closed: an answered keyboard stays open, holding its text, for one more frame.
		int closesAt = int.MaxValue;
		public bool active => Time.frameCount < closesAt;
		public bool done { get; private set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true,
			bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "") => open = new TouchScreenKeyboard { text = text ?? "" };

		/// <summary>Host: types text into the open keyboard and presses done (null cancels). False when none is open.</summary>
		public static bool Answer(string text)
		{
			if (!visible) return false;
			if (text != null) { open.text = text; open.done = true; }
			open.closesAt = Time.frameCount + 2;
			return true;
		}
		internal static void Reset() => open = null;
	}
}
