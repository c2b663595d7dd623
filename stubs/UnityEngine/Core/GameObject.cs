// Engine stand-in: GameObject (components, activation, tags, layers, find, messages).
using System;
using System.Collections.Generic;
namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> s_all = new List<GameObject>();
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true, m_dontDestroy, m_asset;
		internal Transform m_transform;
		string m_tag = "Untagged";
		public int layer { get; set; }
		public bool isStatic { get; set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) { this.name = name; m_asset = EngineLoop.assetMode; s_all.Add(this); AddInternal(typeof(Transform), false); }
		public GameObject(string name, params Type[] components) : this(name) { foreach (var t in components) AddComponent(t); }

		public GameObject gameObject => this;
		public Transform transform => m_transform;
		/// <summary>
		/// Any string is accepted and null becomes "Untagged", unlike Unity, which throws a
		/// UnityException when the tag is not defined in the tag manager.
		/// </summary>
		public string tag { get => m_tag; set => m_tag = value ?? "Untagged"; }
		public bool CompareTag(string t) => m_tag == t;
		public bool activeSelf => m_activeSelf;
		public bool active { get => activeInHierarchy; set => SetActive(value); }
		public bool activeInHierarchy { get { if (m_asset || m_destroyed) return false; for (var t = m_transform; t != null; t = t.m_parent) if (!t.m_go.m_activeSelf) return false; return true; } }

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			var before = Activation.Snapshot(m_transform);
			m_activeSelf = value;
			Activation.Apply(before);
		}
		public void SetActiveRecursively(bool v) { foreach (var t in m_transform.GetComponentsInChildren<Transform>(true)) t.gameObject.SetActive(v); }

		public Component AddComponent(Type type) => AddInternal(type, true);
		public T AddComponent<T>() where T : Component => (T)AddInternal(typeof(T), true);
		internal Component AddInternal(Type type, bool awaken)
		{
			if (type == null || type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError("AddComponent: bad type " + type); return null; }
			if (type == typeof(Transform) && m_transform != null) return m_transform;
			if (typeof(Transform).IsAssignableFrom(type) && m_transform != null) return m_transform.ReplaceWith(type);
			if (Attribute.IsDefined(type, typeof(DisallowMultipleComponent), true) && GetComponent(type) != null) return GetComponent(type);
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var rt in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 }) if (rt != null && GetComponent(rt) == null) AddInternal(rt, awaken);
			var c = (Component)Activator.CreateInstance(type, true);
			if (type.Assembly != typeof(GameObject).Assembly) Cloner.InitSerialized(c);
			return Attach(c, awaken);
		}
		internal Component Attach(Component c, bool awaken)
		{
			c.m_go = this;
			if (c is Transform tr) { m_transform = tr; tr.m_go = this; m_components.Insert(0, c); }
			else m_components.Add(c);
			if (c is MonoBehaviour mb) EngineLoop.s_behaviours.Add(mb);
			if (awaken && activeInHierarchy) Activation.Awaken(c);
			return c;
		}

		public Component GetComponent(Type type) { foreach (var c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) return c; return null; }
		public T GetComponent<T>() { foreach (var c in m_components) if (!c.m_destroyed && c is T t) return t; return default; }
		public Component GetComponent(string type) { foreach (var c in m_components) if (!c.m_destroyed && c.GetType().Name == type) return c; return null; }
		public bool TryGetComponent<T>(out T r) { r = GetComponent<T>(); return r != null; }
		public Component[] GetComponents(Type type) { var l = new List<Component>(); foreach (var c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) l.Add(c); return l.ToArray(); }
		public T[] GetComponents<T>() { var l = new List<T>(); GetComponents(l); return l.ToArray(); }
		public void GetComponents<T>(List<T> r) { r.Clear(); foreach (var c in m_components) if (!c.m_destroyed && c is T t) r.Add(t); }
		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool inactive) { var l = new List<T>(); Collect(this, typeof(T), inactive, l, true); return l.Count > 0 ? l[0] : default; }
		public Component GetComponentInChildren(Type t) => GetComponentInChildren(t, false);
		public Component GetComponentInChildren(Type t, bool inactive) { var l = new List<Component>(); Collect(this, t, inactive, l, true); return l.Count > 0 ? l[0] : null; }
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool inactive) { var l = new List<T>(); Collect(this, typeof(T), inactive, l, false); return l.ToArray(); }
		public void GetComponentsInChildren<T>(List<T> r) => GetComponentsInChildren(false, r);
		public void GetComponentsInChildren<T>(bool inactive, List<T> r) { r.Clear(); Collect(this, typeof(T), inactive, r, false); }
		public Component[] GetComponentsInChildren(Type t) => GetComponentsInChildren(t, false);
		public Component[] GetComponentsInChildren(Type t, bool inactive) { var l = new List<Component>(); Collect(this, t, inactive, l, false); return l.ToArray(); }
		public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
		public T GetComponentInParent<T>(bool inactive) { for (var t = m_transform; t != null; t = t.m_parent) if (inactive || t.m_go.activeInHierarchy) { var c = t.m_go.GetComponent<T>(); if (c != null) return c; } return default; }
		public Component GetComponentInParent(Type type) { for (var t = m_transform; t != null; t = t.m_parent) if (t.m_go.activeInHierarchy) { var c = t.m_go.GetComponent(type); if (c != null) return c; } return null; }
		public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
		public T[] GetComponentsInParent<T>(bool inactive) { var l = new List<T>(); for (var t = m_transform; t != null; t = t.m_parent) if (inactive || t.m_go.activeInHierarchy) foreach (var c in t.m_go.m_components) if (!c.m_destroyed && c is T x) l.Add(x); return l.ToArray(); }
		public Component[] GetComponentsInParent(Type type, bool inactive = false) { var l = new List<Component>(); for (var t = m_transform; t != null; t = t.m_parent) if (inactive || t.m_go.activeInHierarchy) l.AddRange(t.m_go.GetComponents(type)); return l.ToArray(); }
		static void Collect<T>(GameObject go, Type type, bool inactive, List<T> r, bool first)
		{
			if (!inactive && !go.activeInHierarchy) return;
			foreach (var c in go.m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) { r.Add((T)(object)c); if (first) return; }
			foreach (var ch in go.m_transform.m_children.ToArray()) { Collect(ch.m_go, type, inactive, r, first); if (first && r.Count > 0) return; }
		}

		public void SendMessage(string m) => SendMessage(m, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string m, object v) => SendMessage(m, v, SendMessageOptions.RequireReceiver);
		public void SendMessage(string m, SendMessageOptions o) => SendMessage(m, null, o);
		public void SendMessage(string m, object v, SendMessageOptions o) { if (!Messages.Send(this, m, v, false) && o == SendMessageOptions.RequireReceiver) Debug.LogError($"SendMessage {m} has no receiver!"); }
		public void SendMessageUpwards(string m) => SendMessageUpwards(m, null, SendMessageOptions.RequireReceiver);
		public void SendMessageUpwards(string m, object v) => SendMessageUpwards(m, v, SendMessageOptions.RequireReceiver);
		public void SendMessageUpwards(string m, SendMessageOptions o) => SendMessageUpwards(m, null, o);
		public void SendMessageUpwards(string m, object v, SendMessageOptions o)
		{
			bool any = false; for (var t = m_transform; t != null; t = t.m_parent) any |= Messages.Send(t.m_go, m, v, false);
			if (!any && o == SendMessageOptions.RequireReceiver) Debug.LogError($"SendMessage {m} has no receiver!");
		}
		public void BroadcastMessage(string m) => BroadcastMessage(m, null, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string m, object v) => BroadcastMessage(m, v, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string m, SendMessageOptions o) => BroadcastMessage(m, null, o);
		public void BroadcastMessage(string m, object v, SendMessageOptions o)
		{
			bool any = false; foreach (var t in m_transform.GetComponentsInChildren<Transform>()) any |= Messages.Send(t.m_go, m, v, false);
			if (!any && o == SendMessageOptions.RequireReceiver) Debug.LogError($"BroadcastMessage {m} has no receiver!");
		}

		internal static IEnumerable<GameObject> SceneObjects() { foreach (var g in s_all.ToArray()) if (!g.m_destroyed && !g.m_asset) yield return g; }
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			if (name.Contains("/"))
			{
				bool abs = name.StartsWith("/"); string p = name.TrimStart('/'); int i = p.IndexOf('/');
				string head = i < 0 ? p : p.Substring(0, i), rest = i < 0 ? null : p.Substring(i + 1);
				foreach (var g in SceneObjects()) if (g.name == head && (!abs || g.m_transform.m_parent == null) && g.activeInHierarchy)
				{ if (rest == null) return g; var t = g.m_transform.Find(rest); if (t != null && t.gameObject.activeInHierarchy) return t.gameObject; }
				if (abs) return null;
				foreach (var g in SceneObjects()) if (g.activeInHierarchy) { var t = g.m_transform.Find(p); if (t != null && t.gameObject.activeInHierarchy) return t.gameObject; }
				return null;
			}
			foreach (var g in SceneObjects()) if (g.name == name && g.activeInHierarchy) return g;
			return null;
		}
		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
		/// <summary>
		/// A tag that has never been defined just yields null here, unlike Unity, which throws a
		/// UnityException for an undefined tag.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { foreach (var g in SceneObjects()) if (g.m_tag == tag && g.activeInHierarchy) return g; return null; }
		/// <summary>
		/// An undefined tag gives an empty array here rather than the UnityException that Unity
		/// throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { var l = new List<GameObject>(); foreach (var g in SceneObjects()) if (g.m_tag == tag && g.activeInHierarchy) l.Add(g); return l.ToArray(); }

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			var go = new GameObject(type.ToString());
			// A component whose type is not found in this assembly is skipped without any message,
			// and nothing here assigns a mesh or material, unlike Unity, which gives the primitive
			// its built-in mesh and the default material.
			foreach (var n in new[] { "MeshFilter", "MeshRenderer", type == PrimitiveType.Sphere ? "SphereCollider" : type == PrimitiveType.Capsule || type == PrimitiveType.Cylinder ? "CapsuleCollider" : type == PrimitiveType.Cube ? "BoxCollider" : "MeshCollider" })
			{ var t = typeof(GameObject).Assembly.GetType("UnityEngine." + n); if (t != null) go.AddComponent(t); }
			return go;
		}
	}
}
