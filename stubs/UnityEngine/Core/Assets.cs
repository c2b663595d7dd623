// Engine stand-in: ScriptableObject, TextAsset, Resources (registry, then EngineLoop.assetLoader, then a blank placeholder for art types), AssetBundle.
using System;
using System.Collections.Generic;
using System.IO;
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(string className)
		{
			foreach (var a in AppDomain.CurrentDomain.GetAssemblies()) { var t = a.GetType(className) ?? a.GetType("UnityEngine." + className); if (t != null) return CreateInstance(t); }
			return null;
		}
		public static ScriptableObject CreateInstance(Type type)
		{
			var o = (ScriptableObject)Activator.CreateInstance(type, true);
			Messages.Invoke(o, "Awake"); Messages.Invoke(o, "OnEnable");
			return o;
		}
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
		public void SetDirty() { }
	}

	public class TextAsset : Object
	{
		readonly byte[] m_bytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_bytes = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
		public TextAsset(byte[] bytes) { m_bytes = bytes ?? new byte[0]; }
		public string text => System.Text.Encoding.UTF8.GetString(m_bytes);
		public byte[] bytes => m_bytes;
		public override string ToString() => text;
	}

	public sealed class ResourceRequest : AsyncOperation { internal Object m_asset; public Object asset => m_asset; }

	public static class Resources
	{
		static readonly string[] s_art = { "Texture2D", "Texture", "AudioClip", "Material", "Font", "Sprite", "Mesh", "Shader", "AnimationClip", "RuntimeAnimatorController", "PhysicMaterial", "Cubemap" };
		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type type)
		{
			var o = EngineLoop.LoadAsset(path, type);
			if (o is GameObject g && type != null && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
			if (o != null && (type == null || type.IsInstanceOfType(o))) return o;
			return Placeholder(path, type);
		}
		/// <summary>
		/// Where Unity's Resources.Load gives null for a missing asset, this returns a blank new
		/// instance of a listed engine art type, named after the file, and null for any other type.
		/// </summary>
		internal static Object Placeholder(string path, Type type)
		{
			if (type == null || type.IsAbstract || Array.IndexOf(s_art, type.Name) < 0 || type.Assembly != typeof(Object).Assembly) return null;
			try { var o = (Object)Activator.CreateInstance(type, true); o.name = Path.GetFileName(path ?? ""); return o; } catch { return null; }
		}
		public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
		public static T[] LoadAll<T>(string path) where T : Object => Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o);
		public static Object[] LoadAll(string path, Type type)
		{
			var pre = EngineLoop.Norm(path); var l = new List<Object>();
			foreach (var kv in EngineLoop.s_resources)
				if ((pre.Length == 0 || kv.Key.Equals(pre, StringComparison.OrdinalIgnoreCase) || kv.Key.StartsWith(pre + "/", StringComparison.OrdinalIgnoreCase)) && kv.Value && type.IsInstanceOfType(kv.Value)) l.Add(kv.Value);
			return l.ToArray();
		}
		public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
		public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
		/// <summary>
		/// Loads at once and returns a request that is already finished, where Unity loads in the
		/// background.
		/// </summary>
		public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest { m_asset = Load(path, type), m_done = true };
		/// <summary>
		/// Empty here, whereas Unity frees the asset from memory.
		/// </summary>
		public static void UnloadAsset(Object o) { }
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { m_done = true };
		public static Object[] FindObjectsOfTypeAll(Type type) => Object.FindAll(type, true).ToArray();
		public static T[] FindObjectsOfTypeAll<T>() where T : Object => Array.ConvertAll(FindObjectsOfTypeAll(typeof(T)), o => (T)o);
	}

	public class AssetBundleRequest : AsyncOperation { internal Object[] m_all; public Object asset => m_all != null && m_all.Length > 0 ? m_all[0] : null; public Object[] allAssets => m_all; }
	public class AssetBundleCreateRequest : AsyncOperation { internal AssetBundle m_b; public AssetBundle assetBundle => m_b; }

	public class AssetBundle : Object
	{
		internal string m_url;
		internal readonly List<string> m_names = new List<string>();
		static readonly List<AssetBundle> s_loaded = new List<AssetBundle>();
		public AssetBundle() { }
		/// <summary>
		/// The data is read as UTF-8 text with one asset name per line, not as a Unity bundle
		/// archive; lines that are blank, hold a NUL or reach 260 characters are skipped.
		/// </summary>
		internal AssetBundle(string url, byte[] data)
		{
			m_url = url; name = Path.GetFileNameWithoutExtension(url ?? "");
			if (data != null)
				foreach (var line in System.Text.Encoding.UTF8.GetString(data).Split('\n')) { var n = line.Trim(); if (n.Length > 0 && n.IndexOf('\0') < 0 && n.Length < 260) m_names.Add(n); }
			s_loaded.Add(this);
		}
		public bool isStreamedSceneAssetBundle => false;
		public Object mainAsset => m_names.Count > 0 ? LoadAsset(m_names[0]) : null;
		public string[] GetAllAssetNames() => m_names.ToArray();
		public string[] GetAllScenePaths() => new string[0];
		public bool Contains(string n) => m_names.Exists(x => Same(x, n)) || EngineLoop.s_resources.ContainsKey(EngineLoop.Norm(n));
		static bool Same(string a, string b) => string.Equals(EngineLoop.Norm(a), EngineLoop.Norm(b), StringComparison.OrdinalIgnoreCase) || string.Equals(Path.GetFileNameWithoutExtension(a), Path.GetFileNameWithoutExtension(b), StringComparison.OrdinalIgnoreCase);
		public Object LoadAsset(string n) => LoadAsset(n, typeof(Object));
		public T LoadAsset<T>(string n) where T : Object => LoadAsset(n, typeof(T)) as T;
		public Object LoadAsset(string n, Type type)
		{
			var o = EngineLoop.LoadAsset(n, type);
			if (o is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
			return o != null && type.IsInstanceOfType(o) ? o : Resources.Placeholder(n, type);
		}
		public AssetBundleRequest LoadAssetAsync(string n) => LoadAssetAsync(n, typeof(Object));
		public AssetBundleRequest LoadAssetAsync<T>(string n) => LoadAssetAsync(n, typeof(T));
		public AssetBundleRequest LoadAssetAsync(string n, Type t) { var o = LoadAsset(n, t); return new AssetBundleRequest { m_all = o != null ? new[] { o } : new Object[0], m_done = true }; }
		public Object[] LoadAllAssets() => LoadAllAssets(typeof(Object));
		public T[] LoadAllAssets<T>() where T : Object => Array.ConvertAll(LoadAllAssets(typeof(T)), o => (T)o);
		public Object[] LoadAllAssets(Type type) { var l = new List<Object>(); foreach (var n in m_names) { var o = LoadAsset(n, type); if (o != null) l.Add(o); } return l.ToArray(); }
		/// <summary>
		/// The argument is ignored and no asset loaded through the bundle is destroyed, even where
		/// Unity would destroy them for true.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { s_loaded.Remove(this); m_destroyed = true; }
		public static AssetBundle LoadFromFile(string path) { if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; } return new AssetBundle(path, File.ReadAllBytes(path)); }
		public static AssetBundleCreateRequest LoadFromFileAsync(string path) => new AssetBundleCreateRequest { m_b = LoadFromFile(path), m_done = true };
		public static AssetBundle LoadFromMemory(byte[] data) => new AssetBundle("memory", data);
		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] data) => new AssetBundleCreateRequest { m_b = LoadFromMemory(data), m_done = true };
		public static AssetBundle CreateFromMemoryImmediate(byte[] data) => LoadFromMemory(data);
		public static AssetBundle[] GetAllLoadedAssetBundles() => s_loaded.ToArray();
		public static void UnloadAllAssetBundles(bool all) { foreach (var b in s_loaded.ToArray()) b.Unload(all); }
	}
}
