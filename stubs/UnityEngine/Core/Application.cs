// Engine stand-in: Application, SceneManagement, AsyncOperation, PlayerPrefs (file-backed).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;
namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, tvOS = 31 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian = 18, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;
		internal static void Raise(string c, string s, LogType t) { logMessageReceived?.Invoke(c, s, t); logMessageReceivedThreaded?.Invoke(c, s, t); }
		public static void RegisterLogCallback(LogCallback cb) { logMessageReceived += cb; }
		static string s_pdp;
		/// <summary>
		/// Unity picks this folder by platform; here it comes from UNITY_PERSISTENT_DATA_PATH, else
		/// a PlayerData folder under the working directory, created whenever the path changes.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				var env = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				var p = !string.IsNullOrEmpty(env) ? env : Path.Combine(Directory.GetCurrentDirectory(), "PlayerData");
				if (p != s_pdp) { Directory.CreateDirectory(p); s_pdp = p; }
				return p;
			}
		}
		public static string dataPath => Path.Combine(Directory.GetCurrentDirectory(), "Data");
		public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
		public static string temporaryCachePath { get { var p = Path.Combine(persistentDataPath, "Cache"); Directory.CreateDirectory(p); return p; } }
		/// <summary>
		/// Always Android whatever the host, where Unity reports the platform actually running;
		/// isEditor, isFocused and systemLanguage below are fixed in the same way.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isPlaying => true;
		public static bool isEditor => false;
		public static bool isMobilePlatform => true;
		public static bool isConsolePlatform => false;
		public static bool isFocused => true;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static string version => "1.0";
		public static string unityVersion => "5.6.0f1";
		public static string bundleIdentifier => "com.game.app";
		public static string identifier => bundleIdentifier;
		public static string productName => "Game";
		public static string companyName => "Company";
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; }
		public static int levelCount => EngineLoop.s_scenes.Count;
		/// <summary>
		/// Fixed to false, where Unity reports true while a level load is in progress.
		/// </summary>
		public static bool isLoadingLevel => false;
		public static void LoadLevel(string name) => EngineLoop.QueueLoad(Idx(name), false);
		public static void LoadLevel(int index) => EngineLoop.QueueLoad(index, false);
		public static void LoadLevelAdditive(string name) => EngineLoop.QueueLoad(Idx(name), true);
		public static void LoadLevelAdditive(int index) => EngineLoop.QueueLoad(index, true);
		public static AsyncOperation LoadLevelAsync(string name) => EngineLoop.QueueLoad(Idx(name), false);
		public static AsyncOperation LoadLevelAsync(int index) => EngineLoop.QueueLoad(index, false);
		public static AsyncOperation LoadLevelAdditiveAsync(string name) => EngineLoop.QueueLoad(Idx(name), true);
		static int Idx(string name) { int i = EngineLoop.SceneIndex(name); if (i < 0) Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings"); return i; }
		/// <summary>
		/// Only logs the address, where Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
		/// <summary>
		/// Unlike Unity, which shuts the player down, this only broadcasts OnApplicationQuit once
		/// and sets EngineLoop.quitRequested; later calls return at once.
		/// </summary>
		public static void Quit()
		{
			if (EngineLoop.quitRequested) return;
			EngineLoop.quitRequested = true;
			EngineLoop.Broadcast("OnApplicationQuit", null);
			Debug.Log("Application.Quit");
		}
		/// <summary>
		/// Does nothing here, whereas Unity cancels a quit in progress.
		/// </summary>
		public static void CancelQuit() { }
		/// <summary>
		/// Does nothing here, whereas Unity calls the named function in the hosting web page.
		/// </summary>
		public static void ExternalCall(string f, params object[] a) { }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_done; internal float m_progress;
		public bool isDone => m_done;
		public float progress => m_done ? 1 : m_progress;
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;
		public event Action<AsyncOperation> completed;
		internal void Complete() => completed?.Invoke(this);
	}

	/// <summary>
	/// Kept in PlayerPrefs.txt under persistentDataPath, one escaped key and type-tagged value per
	/// tab-separated line; unlike Unity, every set or delete rewrites the file at once, and the
	/// file is read again when persistentDataPath changes.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_data;
		static string s_file;
		internal static void Forget() { s_data = null; s_file = null; }
		static Dictionary<string, string> D
		{
			get
			{
				var f = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
				if (s_data != null && f == s_file) return s_data;
				s_file = f; s_data = new Dictionary<string, string>();
				if (File.Exists(f))
					foreach (var line in File.ReadAllLines(f))
					{
						int i = line.IndexOf('\t'); if (i <= 0) continue;
						s_data[Unesc(line.Substring(0, i))] = Unesc(line.Substring(i + 1));
					}
				return s_data;
			}
		}
		static string Esc(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unesc(string s)
		{
			var b = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 >= s.Length) { b.Append(s[i]); continue; }
				char c = s[++i]; b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}
		static void Set(string k, string v) { D[k] = v; Save(); }
		public static void Save()
		{
			var d = D; var l = new List<string>();
			foreach (var kv in d) l.Add(Esc(kv.Key) + "\t" + Esc(kv.Value));
			File.WriteAllLines(s_file, l);
		}
		public static void SetInt(string k, int v) => Set(k, "i" + v.ToString(System.Globalization.CultureInfo.InvariantCulture));
		public static void SetFloat(string k, float v) => Set(k, "f" + v.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
		public static void SetString(string k, string v) => Set(k, "s" + (v ?? ""));
		public static int GetInt(string k, int def = 0) => D.TryGetValue(k, out var v) && v.StartsWith("i") && int.TryParse(v.Substring(1), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var r) ? r : def;
		public static float GetFloat(string k, float def = 0) => D.TryGetValue(k, out var v) && v.StartsWith("f") && float.TryParse(v.Substring(1), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var r) ? r : def;
		public static string GetString(string k, string def = "") => D.TryGetValue(k, out var v) && v.StartsWith("s") ? v.Substring(1) : def;
		public static bool HasKey(string k) => D.ContainsKey(k);
		public static void DeleteKey(string k) { if (D.Remove(k)) Save(); }
		public static void DeleteAll() { D.Clear(); Save(); }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }
	public struct Scene
	{
		internal int m_index; internal string m_name;
		internal Scene(int i, string n) { m_index = i; m_name = n; }
		public string name => m_name;
		public int buildIndex => m_name == null ? -1 : m_index;
		public bool isLoaded => m_name != null;
		public bool IsValid() => m_name != null;
		/// <summary>
		/// Built from the name alone, where Unity gives the scene asset's real path.
		/// </summary>
		public string path => m_name == null ? "" : "Assets/Scenes/" + m_name + ".unity";
		public int rootCount => GetRootGameObjects().Length;
		public GameObject[] GetRootGameObjects() { var l = new List<GameObject>(); foreach (var g in GameObject.SceneObjects()) if (g.transform.parent == null) l.Add(g); return l.ToArray(); }
		public static bool operator ==(Scene a, Scene b) => a.m_index == b.m_index && a.m_name == b.m_name;
		public static bool operator !=(Scene a, Scene b) => !(a == b);
		public override bool Equals(object o) => o is Scene s && s == this;
		public override int GetHashCode() => m_index;
	}
	public static class SceneManager
	{
		internal static Scene s_active;
		public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
		internal static void RaiseLoaded(Scene s, LoadSceneMode m) => sceneLoaded?.Invoke(s, m);
		/// <summary>
		/// Fixed at 1 here, where Unity counts every loaded scene, additive ones included.
		/// </summary>
		public static int sceneCount => 1;
		public static int sceneCountInBuildSettings => EngineLoop.s_scenes.Count;
		public static Scene GetActiveScene() => s_active;
		public static Scene GetSceneByName(string n) { int i = EngineLoop.SceneIndex(n); return i < 0 ? default : new Scene(i, n); }
		public static void LoadScene(string name) => LoadScene(name, LoadSceneMode.Single);
		public static void LoadScene(string name, LoadSceneMode mode) => EngineLoop.QueueLoad(Idx(name), mode == LoadSceneMode.Additive);
		public static void LoadScene(int index) => LoadScene(index, LoadSceneMode.Single);
		public static void LoadScene(int index, LoadSceneMode mode) => EngineLoop.QueueLoad(index, mode == LoadSceneMode.Additive);
		public static AsyncOperation LoadSceneAsync(string name) => LoadSceneAsync(name, LoadSceneMode.Single);
		public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode) => EngineLoop.QueueLoad(Idx(name), mode == LoadSceneMode.Additive);
		public static AsyncOperation LoadSceneAsync(int index, LoadSceneMode mode = LoadSceneMode.Single) => EngineLoop.QueueLoad(index, mode == LoadSceneMode.Additive);
		static int Idx(string name) { int i = EngineLoop.SceneIndex(name); if (i < 0) Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings"); return i; }
	}
}
