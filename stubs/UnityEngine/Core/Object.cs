// Engine stand-in: base Object (names, ids, destroyed-equals-null, Destroy/Instantiate/Find).
using System;
using System.Collections.Generic;
namespace UnityEngine
{
	[Flags] public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	public class Object
	{
		static int s_nextId;
		[NonSerialized] internal int m_id = ++s_nextId;
		[NonSerialized] internal bool m_destroyed;
		[NonSerialized] string m_name = "";
		[NonSerialized] internal static readonly List<WeakReference<Object>> s_loose = new List<WeakReference<Object>>();
		public Object() { if (!(this is GameObject) && !(this is Component)) { s_loose.Add(new WeakReference<Object>(this)); if (s_loose.Count % 4096 == 0) s_loose.RemoveAll(w => !w.TryGetTarget(out var o) || o.m_destroyed); } }
		public virtual string name { get => m_name; set => m_name = value ?? ""; }
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() => m_id;
		public override int GetHashCode() => m_id;
		public override bool Equals(object o) => o is Object ob ? this == ob : o == null && m_destroyed;
		public override string ToString() => m_destroyed ? "null" : $"{name} ({GetType().FullName})";
		static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.m_destroyed;
		public static bool operator ==(Object a, Object b) { bool la = Alive(a), lb = Alive(b); if (!la || !lb) return la == lb; return ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => Alive(o);

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t) { if (Alive(obj)) EngineLoop.QueueDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (Alive(obj)) EngineLoop.DestroyNow(obj); }
		/// <summary>
		/// allowAssets is ignored here and the call is the same as the one-argument overload,
		/// whereas Unity refuses to destroy an asset and logs an error unless allowAssets is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowAssets) => DestroyImmediate(obj);
		public static void DestroyObject(Object obj) => Destroy(obj);
		public static void DestroyObject(Object obj, float t) => Destroy(obj, t);
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.m_dontDestroy = true;
		}

		public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, false, position, rotation);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Clone(original, parent, false, position, rotation);
		public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false, null, null);
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);
		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, false, position, rotation);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, position, rotation);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, null, null);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Clone(original, parent, worldPositionStays, null, null);

		public static Object FindObjectOfType(Type type) { var a = FindObjectsOfType(type); return a.Length > 0 ? a[0] : null; }
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static T[] FindObjectsOfType<T>() where T : Object => Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
		public static Object[] FindObjectsOfType(Type type) { var l = FindAll(type, false); if (!typeof(Object).IsAssignableFrom(type)) return l.ToArray(); var a = (Object[])Array.CreateInstance(type, l.Count); l.CopyTo(a); return a; }
		internal static List<Object> FindAll(Type type, bool all)
		{
			var r = new List<Object>();
			if (typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type.IsInterface || type == typeof(Object))
				foreach (var go in GameObject.s_all.ToArray())
				{
					if (go.m_destroyed || (!all && (go.m_asset || !go.activeInHierarchy))) continue;
					if (type.IsInstanceOfType(go)) r.Add(go);
					foreach (var c in go.m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) r.Add(c);
				}
			if (!typeof(GameObject).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type))
				foreach (var w in s_loose.ToArray()) if (w.TryGetTarget(out var o) && !o.m_destroyed && type.IsInstanceOfType(o)) r.Add(o);
			return r;
		}
	}
}
