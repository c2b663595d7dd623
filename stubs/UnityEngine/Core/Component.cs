// Engine stand-in: Component and Behaviour.
using System;
using System.Collections.Generic;
namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject m_go;
		[NonSerialized] internal bool m_awoken;
		public GameObject gameObject => m_go;
		public Transform transform => m_go?.m_transform;
		public override string name { get => m_go != null ? m_go.name : base.name; set { if (m_go != null) m_go.name = value; else base.name = value; } }
		public string tag { get => m_go.tag; set => m_go.tag = value; }
		public bool CompareTag(string t) => m_go.CompareTag(t);
		public Component GetComponent(Type type) => m_go.GetComponent(type);
		public T GetComponent<T>() => m_go.GetComponent<T>();
		public Component GetComponent(string type) => m_go.GetComponent(type);
		public bool TryGetComponent<T>(out T r) => m_go.TryGetComponent(out r);
		public Component[] GetComponents(Type type) => m_go.GetComponents(type);
		public T[] GetComponents<T>() => m_go.GetComponents<T>();
		public void GetComponents<T>(List<T> r) => m_go.GetComponents(r);
		public T GetComponentInChildren<T>() => m_go.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool inactive) => m_go.GetComponentInChildren<T>(inactive);
		public Component GetComponentInChildren(Type t) => m_go.GetComponentInChildren(t);
		public Component GetComponentInChildren(Type t, bool inactive) => m_go.GetComponentInChildren(t, inactive);
		public T[] GetComponentsInChildren<T>() => m_go.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool inactive) => m_go.GetComponentsInChildren<T>(inactive);
		public void GetComponentsInChildren<T>(List<T> r) => m_go.GetComponentsInChildren(r);
		public void GetComponentsInChildren<T>(bool inactive, List<T> r) => m_go.GetComponentsInChildren(inactive, r);
		public Component[] GetComponentsInChildren(Type t) => m_go.GetComponentsInChildren(t);
		public Component[] GetComponentsInChildren(Type t, bool inactive) => m_go.GetComponentsInChildren(t, inactive);
		public T GetComponentInParent<T>() => m_go.GetComponentInParent<T>();
		public T GetComponentInParent<T>(bool inactive) => m_go.GetComponentInParent<T>(inactive);
		public Component GetComponentInParent(Type t) => m_go.GetComponentInParent(t);
		public T[] GetComponentsInParent<T>() => m_go.GetComponentsInParent<T>();
		public T[] GetComponentsInParent<T>(bool inactive) => m_go.GetComponentsInParent<T>(inactive);
		public Component[] GetComponentsInParent(Type t, bool inactive = false) => m_go.GetComponentsInParent(t, inactive);
		public void SendMessage(string m) => m_go.SendMessage(m);
		public void SendMessage(string m, object v) => m_go.SendMessage(m, v);
		public void SendMessage(string m, SendMessageOptions o) => m_go.SendMessage(m, o);
		public void SendMessage(string m, object v, SendMessageOptions o) => m_go.SendMessage(m, v, o);
		public void SendMessageUpwards(string m) => m_go.SendMessageUpwards(m);
		public void SendMessageUpwards(string m, object v) => m_go.SendMessageUpwards(m, v);
		public void SendMessageUpwards(string m, SendMessageOptions o) => m_go.SendMessageUpwards(m, o);
		public void SendMessageUpwards(string m, object v, SendMessageOptions o) => m_go.SendMessageUpwards(m, v, o);
		public void BroadcastMessage(string m) => m_go.BroadcastMessage(m);
		public void BroadcastMessage(string m, object v) => m_go.BroadcastMessage(m, v);
		public void BroadcastMessage(string m, SendMessageOptions o) => m_go.BroadcastMessage(m, o);
		public void BroadcastMessage(string m, object v, SendMessageOptions o) => m_go.BroadcastMessage(m, v, o);
	}

	public class Behaviour : Component
	{
		[NonSerialized] bool m_enabled = true;
		[NonSerialized] internal bool m_enabledCalled;
		public bool enabled
		{
			get => m_enabled;
			set { if (m_enabled == value) return; m_enabled = value; if (m_awoken && m_go != null && m_go.activeInHierarchy) { if (value) Activation.Enable(this); else Activation.Disable(this); } }
		}
		internal bool enabledRaw { get => m_enabled; set => m_enabled = value; }
		public bool isActiveAndEnabled => m_enabled && !m_destroyed && m_go != null && m_go.activeInHierarchy;
	}
}
