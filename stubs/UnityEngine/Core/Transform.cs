// Engine stand-in: Transform (parent/child hierarchy, local and world TRS) and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform m_parent;
		[NonSerialized] internal List<Transform> m_children = new List<Transform>();
		internal Vector3 m_lp, m_ls = Vector3.one;
		internal Quaternion m_lr = Quaternion.identity;
		protected Transform() { }
		public bool hasChanged { get; set; }
		public Vector3 localPosition { get => m_lp; set { m_lp = value; hasChanged = true; } }
		public Quaternion localRotation { get => m_lr; set { m_lr = Quaternion.Normalize(value); hasChanged = true; } }
		public Vector3 localScale { get => m_ls; set { m_ls = value; hasChanged = true; } }
		public Vector3 localEulerAngles { get => m_lr.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Matrix4x4 localToWorldMatrix { get { var m = Matrix4x4.TRS(m_lp, m_lr, m_ls); return m_parent == null ? m : m_parent.localToWorldMatrix * m; } }
		public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;
		public Vector3 position
		{
			get => m_parent == null ? m_lp : m_parent.localToWorldMatrix.MultiplyPoint3x4(m_lp);
			set => localPosition = m_parent == null ? value : m_parent.worldToLocalMatrix.MultiplyPoint3x4(value);
		}
		public Quaternion rotation
		{
			get => m_parent == null ? m_lr : m_parent.rotation * m_lr;
			set => localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		/// <summary>
		/// The scale is the component-wise product of the local scales and ignores rotation. With
		/// rotated parents under non-uniform scale it can therefore differ from Unity's lossyScale,
		/// which is derived from the world matrix.
		/// </summary>
		public Vector3 lossyScale => m_parent == null ? m_ls : Vector3.Scale(m_parent.lossyScale, m_ls);
		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
		public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
		public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
		public void SetPositionAndRotation(Vector3 p, Quaternion r) { position = p; rotation = r; }
		public void GetPositionAndRotation(out Vector3 p, out Quaternion r) { p = position; r = rotation; }
		public void SetLocalPositionAndRotation(Vector3 p, Quaternion r) { localPosition = p; localRotation = r; }

		public Vector3 TransformPoint(Vector3 p) => localToWorldMatrix.MultiplyPoint3x4(p);
		public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
		public Vector3 InverseTransformPoint(Vector3 p) => worldToLocalMatrix.MultiplyPoint3x4(p);
		public Vector3 InverseTransformPoint(float x, float y, float z) => InverseTransformPoint(new Vector3(x, y, z));
		public Vector3 TransformDirection(Vector3 d) => rotation * d;
		public Vector3 TransformDirection(float x, float y, float z) => TransformDirection(new Vector3(x, y, z));
		public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
		public Vector3 InverseTransformDirection(float x, float y, float z) => InverseTransformDirection(new Vector3(x, y, z));
		public Vector3 TransformVector(Vector3 v) => localToWorldMatrix.MultiplyVector(v);
		public Vector3 InverseTransformVector(Vector3 v) => worldToLocalMatrix.MultiplyVector(v);

		public void Translate(Vector3 t) => Translate(t, Space.Self);
		public void Translate(Vector3 t, Space s) { position += s == Space.World ? t : TransformDirection(t); }
		public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);
		public void Translate(float x, float y, float z, Space s) => Translate(new Vector3(x, y, z), s);
		public void Translate(Vector3 t, Transform relativeTo) { position += relativeTo != null ? relativeTo.TransformDirection(t) : t; }
		public void Translate(float x, float y, float z, Transform relativeTo) => Translate(new Vector3(x, y, z), relativeTo);
		public void Rotate(Vector3 euler) => Rotate(euler, Space.Self);
		public void Rotate(Vector3 euler, Space s) { var q = Quaternion.Euler(euler); if (s == Space.Self) localRotation = m_lr * q; else rotation = q * rotation; }
		public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);
		public void Rotate(float x, float y, float z, Space s) => Rotate(new Vector3(x, y, z), s);
		public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);
		public void Rotate(Vector3 axis, float angle, Space s) { var q = Quaternion.AngleAxis(angle, axis); if (s == Space.Self) localRotation = m_lr * q; else rotation = q * rotation; }
		public void RotateAround(Vector3 point, Vector3 axis, float angle) { var q = Quaternion.AngleAxis(angle, axis); position = point + q * (position - point); rotation = q * rotation; }
		public void RotateAround(Vector3 axis, float angle) => Rotate(axis, angle, Space.World);
		public void LookAt(Transform target) { if (target != null) LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { if (target != null) LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) { var d = worldPosition - position; if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp); }

		public Transform parent { get => m_parent; set => SetParent(value, true); }
		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_parent) return;
			if (p != null && p.IsChildOf(this)) { Debug.LogError("SetParent: cannot parent a transform to its own child"); return; }
			Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
			var before = Activation.Snapshot(this);
			m_parent?.m_children.Remove(this);
			m_parent = p;
			p?.m_children.Add(this);
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				var ps = p == null ? Vector3.one : p.lossyScale;
				m_ls = new Vector3(ps.x != 0 ? ws.x / ps.x : ws.x, ps.y != 0 ? ws.y / ps.y : ws.y, ps.z != 0 ? ws.z / ps.z : ws.z);
			}
			hasChanged = true;
			Activation.Apply(before);
		}
		public Transform root { get { var t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
		public int childCount => m_children.Count;
		public Transform GetChild(int i) => m_children[i];
		public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.m_parent) if (t == (object)p) return true; return false; }
		public void DetachChildren() { foreach (var c in m_children.ToArray()) c.SetParent(null, true); }
		/// <summary>
		/// A transform with no parent always reports 0 here, unlike Unity, which returns its index
		/// among the scene's root objects.
		/// </summary>
		public int GetSiblingIndex() => m_parent != null ? m_parent.m_children.IndexOf(this) : 0;
		/// <summary>
		/// Does nothing for a transform with no parent, whereas Unity reorders the scene's root
		/// objects.
		/// </summary>
		public void SetSiblingIndex(int i) { if (m_parent == null) return; var l = m_parent.m_children; l.Remove(this); l.Insert(Math.Max(0, Math.Min(i, l.Count)), this); }
		public void SetAsFirstSibling() => SetSiblingIndex(0);
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
		public Transform Find(string path)
		{
			if (path == null) return null;
			var t = this;
			foreach (var part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				if (part == "..") { t = t.m_parent; if (t == null) return null; continue; }
				Transform f = null; foreach (var c in t.m_children) if (c.name == part) { f = c; break; }
				if (f == null) return null; t = f;
			}
			return t;
		}
		public Transform FindChild(string path) => Find(path);
		public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();

		internal Transform ReplaceWith(Type type)
		{
			var n = (Transform)Activator.CreateInstance(type, true);
			n.m_lp = m_lp; n.m_lr = m_lr; n.m_ls = m_ls; n.m_parent = m_parent; n.m_children = m_children;
			if (m_parent != null) m_parent.m_children[m_parent.m_children.IndexOf(this)] = n;
			foreach (var c in m_children) c.m_parent = n;
			var go = m_go; go.m_components.Remove(this); m_destroyed = true;
			go.Attach(n, true);
			return n;
		}
	}

	public class RectTransform : Transform
	{
		public enum Edge { Left, Right, Top, Bottom }
		public enum Axis { Horizontal, Vertical }
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
		/// <summary>
		/// This is simply the local position. Unity measures anchoredPosition from the anchor
		/// reference point, so the two differ unless the anchors meet at the parent's pivot.
		/// </summary>
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
		public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
		public Vector2 offsetMin { get => anchoredPosition - Vector2.Scale(sizeDelta, pivot); set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); } }
		public Vector2 offsetMax { get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); } }
		/// <summary>
		/// The size comes from sizeDelta alone. Unity adds the anchor span times the parent's size,
		/// so with stretched anchors this rect is smaller than Unity's.
		/// </summary>
		public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
		public void SetSizeWithCurrentAnchors(Axis axis, float size) { var s = sizeDelta; s[(int)axis] = size; sizeDelta = s; }
		/// <summary>
		/// The edge only picks the axis, and inset is ignored; no anchors or position are changed.
		/// Unity anchors the rect to that edge and places it inset units from it.
		/// </summary>
		public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size) => SetSizeWithCurrentAnchors(edge <= Edge.Right ? Axis.Horizontal : Axis.Vertical, size);
		public void GetLocalCorners(Vector3[] c) { var r = rect; c[0] = new Vector3(r.xMin, r.yMin); c[1] = new Vector3(r.xMin, r.yMax); c[2] = new Vector3(r.xMax, r.yMax); c[3] = new Vector3(r.xMax, r.yMin); }
		public void GetWorldCorners(Vector3[] c) { GetLocalCorners(c); for (int i = 0; i < 4; i++) c[i] = TransformPoint(c[i]); }
	}
}
