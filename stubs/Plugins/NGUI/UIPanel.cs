// NGUI replacement: UIPanel, UIRoot, UIAnchor. They keep depth, clipping, alpha and the root's scale; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
	public static List<UIPanel> list = new List<UIPanel>();
	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth;
	[SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public override float alpha { get => mAlpha; set => mAlpha = Mathf.Clamp01(value); }
	public override float finalAlpha
	{
		get
		{
			for (Transform t = transform.parent; t != null; t = t.parent) { var p = t.GetComponent<UIPanel>(); if (p != null) return mAlpha * p.finalAlpha; }
			return mAlpha;
		}
	}
	public int depth { get => mDepth; set => mDepth = value; }
	public UIDrawCall.Clipping clipping { get => mClipping; set => mClipping = value; }
	public bool hasClipping => mClipping == UIDrawCall.Clipping.SoftClip || mClipping == UIDrawCall.Clipping.TextureMask;
	public Vector4 baseClipRegion { get => mClipRange; set => mClipRange = value; }
	public Vector2 clipOffset { get => mClipOffset; set => mClipOffset = value; }
	public Vector4 finalClipRegion
	{
		get
		{
			if (mClipping != UIDrawCall.Clipping.None) return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
			Vector2 s = GetViewSize();
			return new Vector4(mClipOffset.x, mClipOffset.y, s.x, s.y);
		}
	}
	public Vector2 GetViewSize()
	{
		if (mClipping != UIDrawCall.Clipping.None) return new Vector2(mClipRange.z, mClipRange.w);
		var r = root; float h = r != null ? r.activeHeight : Screen.height;
		return new Vector2(h * Screen.width / Mathf.Max(1f, Screen.height), h);
	}
	public override Vector3[] localCorners
	{
		get
		{
			Vector4 c = finalClipRegion;
			float x0 = c.x - c.z * 0.5f, y0 = c.y - c.w * 0.5f, x1 = x0 + c.z, y1 = y0 + c.w;
			return new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
		}
	}
	public override Vector3[] worldCorners { get { var c = localCorners; for (int i = 0; i < 4; i++) c[i] = transform.TransformPoint(c[i]); return c; } }
	public static UIPanel Find(Transform trans) => Find(trans, false, -1);
	public static UIPanel Find(Transform trans, bool createIfMissing) => Find(trans, createIfMissing, -1);
	/// <summary>
	/// In this stub the layer argument is ignored. When no panel is found above trans and
	/// createIfMissing is set, a UIPanel is added to trans's own object. NGUI instead builds a new
	/// UI hierarchy for the given layer.
	/// </summary>
	public static UIPanel Find(Transform trans, bool createIfMissing, int layer)
	{
		UIPanel p = trans != null ? NGUITools.FindInParents<UIPanel>(trans) : null;
		if (p == null && createIfMissing && trans != null) p = trans.gameObject.AddComponent<UIPanel>();
		return p;
	}
	protected override void OnEnable() { if (!list.Contains(this)) list.Add(this); base.OnEnable(); }
	protected virtual void OnDisable() { list.Remove(this); }
}

public class UIRoot : MonoBehaviour
{
	public enum Scaling { PixelPerfect, FixedSize, FixedSizeOnMobiles }
	public static List<UIRoot> list = new List<UIRoot>();
	public Scaling scalingStyle = Scaling.PixelPerfect;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;
	public int activeHeight
	{
		get
		{
			if (scalingStyle == Scaling.FixedSize || scalingStyle == Scaling.FixedSizeOnMobiles && Application.isMobilePlatform) return Mathf.Max(2, manualHeight);
			int h = Mathf.Max(2, Screen.height);
			return h < minimumHeight ? minimumHeight : h > maximumHeight ? maximumHeight : h;
		}
	}
	public float pixelSizeAdjustment => GetPixelSizeAdjustment(Screen.height);
	public float GetPixelSizeAdjustment(int h) => scalingStyle == Scaling.PixelPerfect ? 1f : activeHeight / (float)Mathf.Max(1, h);
	protected virtual void OnEnable() { list.Add(this); }
	protected virtual void OnDisable() { list.Remove(this); }
	protected virtual void Start() { UpdateScale(); }
	void Update() { UpdateScale(); }
	public void UpdateScale()
	{
		float s = 2f / activeHeight;
		Vector3 ls = transform.localScale;
		if (Mathf.Abs(ls.x - s) > 1e-6f || Mathf.Abs(ls.y - s) > 1e-6f || Mathf.Abs(ls.z - s) > 1e-6f) transform.localScale = new Vector3(s, s, s);
	}
}

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }
	public Camera uiCamera;
	public GameObject container;
	public Side side = Side.Center;
	public bool runOnlyOnce = true;
	public Vector2 relativeOffset = Vector2.zero;
	public Vector2 pixelOffset = Vector2.zero;
	[System.NonSerialized] bool mDone;
	void Start() { if (uiCamera == null) uiCamera = NGUITools.FindCameraForLayer(gameObject.layer); Update(); }
	void Update()
	{
		if (mDone && runOnlyOnce) return;
		mDone = true;
		Vector2 v = new Vector2(0.5f, 0.5f);
		if (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft) v.x = 0f;
		else if (side == Side.BottomRight || side == Side.Right || side == Side.TopRight) v.x = 1f;
		if (side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight) v.y = 0f;
		else if (side == Side.TopLeft || side == Side.Top || side == Side.TopRight) v.y = 1f;
		Vector3 p;
		if (container != null)
		{
			var w = container.GetComponent<UIRect>();
			if (w == null) return;
			Vector3[] c = w.worldCorners;
			p = new Vector3(Mathf.Lerp(c[0].x, c[2].x, v.x + relativeOffset.x), Mathf.Lerp(c[0].y, c[2].y, v.y + relativeOffset.y), transform.position.z);
		}
		else if (uiCamera != null)
		{
			p = uiCamera.ViewportToWorldPoint(new Vector3(v.x + relativeOffset.x, v.y + relativeOffset.y, uiCamera.nearClipPlane));
			p.z = transform.position.z;
		}
		else return;
		transform.position = p;
		if (pixelOffset != Vector2.zero) transform.localPosition += new Vector3(pixelOffset.x, pixelOffset.y, 0f);
	}
}

