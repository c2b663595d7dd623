// NGUI replacement: NGUITools, NGUIMath and PropertyReference helpers.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent) => AddChild(parent, (GameObject)null);
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = prefab != null ? (GameObject)UnityEngine.Object.Instantiate(prefab) : new GameObject();
		if (prefab != null) go.name = prefab.name;
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}
	public static T AddChild<T>(GameObject parent) where T : Component
	{
		GameObject go = AddChild(parent);
		go.name = typeof(T).Name;
		return go.AddComponent<T>();
	}
	public static int CalculateNextDepth(GameObject go)
	{
		int depth = -1;
		foreach (var w in go.GetComponentsInChildren<UIWidget>(true)) depth = Mathf.Max(depth, w.depth);
		return depth + 1;
	}
	public static T AddWidget<T>(GameObject go) where T : UIWidget
	{
		int depth = CalculateNextDepth(go);
		T w = AddChild<T>(go);
		w.width = 100;
		w.height = 100;
		w.depth = depth;
		return w;
	}
	public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }
	public static bool GetActive(Behaviour mb) => mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
	public static bool GetActive(GameObject go) => go != null && go.activeInHierarchy;
	public static T FindInParents<T>(GameObject go) where T : Component => go != null ? FindInParents<T>(go.transform) : null;
	public static T FindInParents<T>(Transform trans) where T : Component
	{
		for (Transform t = trans; t != null; t = t.parent) { T c = t.GetComponent<T>(); if (c != null) return c; }
		return null;
	}
	/// <summary>
	/// Always calls Object.Destroy, unlike NGUI's NGUITools.Destroy, which destroys immediately
	/// outside play mode.
	/// </summary>
	public static void Destroy(UnityEngine.Object obj)
	{
		if (obj == null) return;
		if (obj is GameObject go) go.transform.parent = null;
		UnityEngine.Object.Destroy(obj);
	}
	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		Camera cam = Camera.main;
		if (cam != null && (cam.cullingMask & mask) != 0) return cam;
		foreach (Camera c in Camera.allCameras) if (c != null && (c.cullingMask & mask) != 0) return c;
		return null;
	}
	public static void MarkParentAsChanged(GameObject go)
	{
		foreach (var w in go.GetComponentsInChildren<UIWidget>()) { w.panel = UIPanel.Find(w.transform); w.ResetAnchors(); }
	}
	public static void StableSort<T>(List<T> list, Comparison<T> cmp)
	{
		var keyed = new List<KeyValuePair<int, T>>();
		for (int i = 0; i < list.Count; i++) keyed.Add(new KeyValuePair<int, T>(i, list[i]));
		keyed.Sort((a, b) => { int r = cmp(a.Value, b.Value); return r != 0 ? r : a.Key.CompareTo(b.Key); });
		for (int i = 0; i < list.Count; i++) list[i] = keyed[i].Value;
	}
}

public static class NGUIMath
{
	public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		Vector2 v = Vector2.zero;
		if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
		else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
		if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
		else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
		return v;
	}
	public static UIWidget.Pivot GetPivot(Vector2 offset)
	{
		int col = offset.x < 1f / 3f ? 0 : offset.x > 2f / 3f ? 2 : 1;
		int row = offset.y < 1f / 3f ? 2 : offset.y > 2f / 3f ? 0 : 1;
		return (UIWidget.Pivot)(row * 3 + col);
	}
	public static Bounds CalculateRelativeWidgetBounds(Transform trans) => CalculateRelativeWidgetBounds(trans, trans, false);
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content) => CalculateRelativeWidgetBounds(relativeTo, content, false);
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive)
	{
		if (relativeTo == null || content == null) return new Bounds(Vector3.zero, Vector3.zero);
		bool any = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>(considerInactive))
		{
			if (!considerInactive && !w.enabled) continue;
			foreach (Vector3 c in w.worldCorners)
			{
				Vector3 p = relativeTo.InverseTransformPoint(c);
				if (!any) { min = max = p; any = true; }
				else { min = Vector3.Min(min, p); max = Vector3.Max(max, p); }
			}
		}
		if (!any) return new Bounds(Vector3.zero, Vector3.zero);
		var b = new Bounds((min + max) * 0.5f, Vector3.zero);
		b.Encapsulate(min); b.Encapsulate(max);
		return b;
	}
	public static Vector3 WorldToLocalPoint(Vector3 worldPos, Camera worldCam, Camera uiCam, Transform relativeTo)
	{
		worldPos = worldCam.WorldToViewportPoint(worldPos);
		worldPos = uiCam.ViewportToWorldPoint(worldPos);
		if (relativeTo == null || relativeTo.parent == null) return worldPos;
		return relativeTo.parent.InverseTransformPoint(worldPos);
	}
}

[Serializable]
public class PropertyReference
{
	[SerializeField] Component mTarget;
	[SerializeField] string mName;
	public PropertyReference() { }
	public PropertyReference(Component target, string fieldName) { mTarget = target; mName = fieldName; }
	public Component target { get => mTarget; set => mTarget = value; }
	public string name { get => mName; set => mName = value; }
	public bool isValid => mTarget != null && !string.IsNullOrEmpty(mName);
	public object Get()
	{
		if (!isValid) return null;
		const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		Type t = mTarget.GetType();
		PropertyInfo p = t.GetProperty(mName, F);
		if (p != null && p.CanRead) return p.GetValue(mTarget, null);
		FieldInfo f = t.GetField(mName, F);
		return f != null ? f.GetValue(mTarget) : null;
	}
}
