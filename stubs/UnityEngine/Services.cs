// Engine stand-in: the engine's services (Time, Application, Screen, Debug, PlayerPrefs, Resources,
// Random, SystemInfo, WWW) and the attributes the scripts carry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	#region Attributes
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
	#endregion

	/// Time on fixed frames of 1/40 s: time and deltaTime scaled, realtimeSinceStartup not.
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		internal static void Reset() { time = deltaTime = realtimeSinceStartup = 0f; timeScale = 1f; fixedDeltaTime = 0.02f; }
		internal static void Advance(float dt)
		{
			realtimeSinceStartup += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}
	}

	public enum RuntimePlatform { IPhonePlayer, Android, LinuxPlayer }
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; } = -1;
		/// <summary>
		/// Always LinuxPlayer in this stub, where Unity reports the platform the player is actually
		/// running on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static int targetFrameRate { get; set; } = -1;
		/// The save folder: GAME_DATA_PATH, or the working folder.
		public static string persistentDataPath
		{
			get { return Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Directory.GetCurrentDirectory(); }
		}
		/// GAME_OFFLINE=1 makes the network unreachable.
		public static NetworkReachability internetReachability
		{
			get { return Environment.GetEnvironmentVariable("GAME_OFFLINE") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
		}
		/// Loads the scene at the end of this frame.
		public static void LoadLevel(string name) { Engine.RequestLevel(name); }
		/// <summary>
		/// Only logs the address, unlike Unity, which opens it in the system's browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Engine.quitRequested = true;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1024x768 here, where Unity reports the current window or display size.
		/// </summary>
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
	}

	public static class SystemInfo
	{
		public static string graphicsDeviceName { get { return "Stand-in Renderer"; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Out.WriteLine(message); }
		public static void LogWarning(object message) { Engine.Out.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Engine.Out.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Engine.Out.WriteLine("Exception: " + exception); }
		/// <summary>
		/// Draws nothing; Unity shows the line in the Scene view for the given duration.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}

	public static class Random
	{
		/// <summary>
		/// Seeded with 0, so each run repeats the same sequence, while Unity seeds differently on
		/// each start.
		/// </summary>
		static System.Random random = new System.Random(0);
		public static void InitState(int seed) { random = new System.Random(seed); }
		public static float value { get { return (float)random.NextDouble(); } }
		/// Max exclusive, as the engine's.
		public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
		/// Max inclusive, as the engine's.
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
		public static Vector3 insideUnitSphere
		{
			get { Vector3 v; do { v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); } while (v.sqrMagnitude > 1f); return v; }
		}
	}

	/// PlayerPrefs kept in a file: GAME_PREFS, or PlayerPrefs.json in the working folder. Loaded at
	/// start, written on Save() and at quit.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();
		static string file;

		internal static void Load(string path)
		{
			file = path ?? Environment.GetEnvironmentVariable("GAME_PREFS") ?? "PlayerPrefs.json";
			values = new Dictionary<string, object>();
			if (!File.Exists(file) || new FileInfo(file).Length == 0) return;
			JsonElement root = JsonDocument.Parse(File.ReadAllText(file)).RootElement;
			JsonElement section;
			if (root.TryGetProperty("int", out section)) foreach (JsonProperty p in section.EnumerateObject()) values[p.Name] = p.Value.GetInt32();
			if (root.TryGetProperty("string", out section)) foreach (JsonProperty p in section.EnumerateObject()) values[p.Name] = p.Value.GetString();
		}
		public static void Save()
		{
			var byType = new Dictionary<string, Dictionary<string, object>> { { "int", new Dictionary<string, object>() }, { "string", new Dictionary<string, object>() } };
			foreach (KeyValuePair<string, object> kv in values)
				byType[kv.Value is int ? "int" : "string"][kv.Key] = kv.Value;
			File.WriteAllText(file, JsonSerializer.Serialize(byType, new JsonSerializerOptions { WriteIndented = true }));
		}
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return values.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return values.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void DeleteAll() { values.Clear(); }
		/// Every key and value, for the host's `prefs` command.
		public static IEnumerable<KeyValuePair<string, object>> All { get { return values.OrderBy(k => k.Key, StringComparer.Ordinal); } }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	/// Resources: text files under the build's Resources folder; blank placeholders for art
	/// (materials, textures); prefabs and other assets that the host registered under that path.
	public static class Resources
	{
		public static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset = Engine.Asset(path);
			if (asset != null)
			{
				if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
				if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
				return null;
			}
			if (systemTypeInstance == typeof(TextAsset) || systemTypeInstance == typeof(Object))
			{
				string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
				string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
				if (file != null) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			}
			// A material or texture path with no registered asset still gives a blank object here,
			// where Unity's Resources.Load gives null when nothing is at the path.
			if (systemTypeInstance == typeof(Material)) return new Material { name = Path.GetFileName(path) };
			if (systemTypeInstance == typeof(Texture) || systemTypeInstance == typeof(Texture2D)) return new Texture2D(1, 1) { name = Path.GetFileName(path) };
			return null;
		}
		/// <summary>
		/// Empty body: Unity unloads the asset from memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
	}

	/// The engine's download class, for file:// addresses: an error unless the file is there.
	public class WWW
	{
		public string error { get; private set; }
		public WWW(string url)
		{
			string path = url.StartsWith("file://") ? url.Substring("file://".Length) : null;
			if (path == null) error = "Couldn't resolve host";
			else if (!File.Exists(path)) error = "Couldn't open file " + path;
		}
		/// <summary>
		/// The version is ignored and nothing is cached, unlike Unity, which keeps a cached copy
		/// for each version.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
	}
}
