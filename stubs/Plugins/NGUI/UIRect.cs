// NGUI replacement: UIRect, UIWidget and the widget kinds (labels, sprites, textures). They keep their values and anchors; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;
		[NonSerialized] public UIRect rect;
		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }
		public void Set(float relative, float absolute) { this.relative = relative; this.absolute = Mathf.FloorToInt(absolute + 0.5f); }
		public void Set(Transform target, float relative, float absolute) { this.target = target; Set(relative, absolute); }
		// Position of this anchor's side of the target, in relativeTo's local space; side 0 left, 1 top, 2 right, 3 bottom.
		public float Side(Transform relativeTo, int side)
		{
			if (target == null) return 0f;
			rect = target.GetComponent<UIRect>();
			Vector3[] c = rect != null ? rect.worldCorners : null;
			if (c == null) { Vector3 p = relativeTo != null ? relativeTo.InverseTransformPoint(target.position) : target.position; return (side & 1) == 0 ? p.x + absolute : p.y + absolute; }
			for (int i = 0; i < 4; i++) c[i] = relativeTo != null ? relativeTo.InverseTransformPoint(c[i]) : c[i];
			return (side & 1) == 0 ? Mathf.Lerp(c[0].x, c[2].x, relative) + absolute : Mathf.Lerp(c[0].y, c[2].y, relative) + absolute;
		}
	}
	public enum AnchorUpdate { OnEnable, OnUpdate, OnStart }

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint(1f);
	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;
	[NonSerialized] protected bool mAnchorsDone;

	public abstract float alpha { get; set; }
	public abstract float finalAlpha { get; }
	public abstract Vector3[] localCorners { get; }
	public abstract Vector3[] worldCorners { get; }
	public bool isAnchored => leftAnchor.target || rightAnchor.target || bottomAnchor.target || topAnchor.target;
	public Transform cachedTransform => transform;
	public GameObject cachedGameObject => gameObject;
	public UIRect parent => transform.parent != null ? NGUITools.FindInParents<UIRect>(transform.parent) : null;
	public UIRoot root => NGUITools.FindInParents<UIRoot>(transform);

	public void SetAnchor(Transform t)
	{
		leftAnchor.target = rightAnchor.target = bottomAnchor.target = topAnchor.target = t;
		leftAnchor.Set(0f, 0f); bottomAnchor.Set(0f, 0f); rightAnchor.Set(1f, 0f); topAnchor.Set(1f, 0f);
		ResetAndUpdateAnchors();
	}
	public void SetAnchor(GameObject go) => SetAnchor(go != null ? go.transform : null);
	public void ResetAnchors() { mAnchorsDone = false; foreach (var a in new[] { leftAnchor, rightAnchor, bottomAnchor, topAnchor }) a.rect = a.target != null ? a.target.GetComponent<UIRect>() : null; }
	public void UpdateAnchors() { if (isAnchored) OnAnchor(); mAnchorsDone = true; }
	public void ResetAndUpdateAnchors() { ResetAnchors(); UpdateAnchors(); }
	protected virtual void OnAnchor() { }
	public virtual void MarkAsChanged() { }
	protected virtual void OnEnable() { mAnchorsDone = false; if (updateAnchors == AnchorUpdate.OnEnable) UpdateAnchors(); }
	protected virtual void Start() { if (updateAnchors == AnchorUpdate.OnStart) UpdateAnchors(); }
	protected virtual void Update() { if (updateAnchors == AnchorUpdate.OnUpdate || !mAnchorsDone && updateAnchors != AnchorUpdate.OnStart) UpdateAnchors(); }
}

public class UIDrawCall
{
	public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }
	public int renderQueue = 3000;
}

public class UIGeometry
{
	public List<Vector3> verts = new List<Vector3>();
	public List<Vector2> uvs = new List<Vector2>();
	public List<Color> cols = new List<Color>();
	public bool hasVertices => verts.Count > 0;
	public void Clear() { verts.Clear(); uvs.Clear(); cols.Clear(); }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth;
	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
	[SerializeField] bool mAutoResize;
	public bool autoResizeBoxCollider { get => mAutoResize; set { mAutoResize = value; ResizeCollider(); } }
	public float aspectRatio = 1f;
	public bool fillGeometry = true;
	[NonSerialized] public UIGeometry geometry = new UIGeometry();
	[NonSerialized] public UIDrawCall drawCall;
	[NonSerialized] public UIPanel panel;

	public Color color { get => mColor; set => mColor = value; }
	public override float alpha { get => mColor.a; set => mColor.a = value; }
	public override float finalAlpha
	{
		get
		{
			float a = mColor.a;
			for (Transform t = transform.parent; t != null; t = t.parent)
			{
				var r = t.GetComponent<UIRect>();
				if (r != null) return a * r.finalAlpha;
			}
			return a;
		}
	}
	public bool isVisible => enabled && gameObject.activeInHierarchy && finalAlpha > 0.001f;
	public Pivot pivot { get => mPivot; set { if (mPivot == value) return; Vector3 c = worldCorners[0]; mPivot = value; Vector3 d = worldCorners[0]; transform.position += c - d; } }
	public Pivot rawPivot { get => mPivot; set => mPivot = value; }
	public int depth { get => mDepth; set => mDepth = value; }
	public int width
	{
		get => mWidth;
		set { mWidth = Mathf.Max(2, value); if (keepAspectRatio == AspectRatioSource.BasedOnWidth) mHeight = Mathf.RoundToInt(mWidth / aspectRatio); ResizeCollider(); }
	}
	public int height
	{
		get => mHeight;
		set { mHeight = Mathf.Max(2, value); if (keepAspectRatio == AspectRatioSource.BasedOnHeight) mWidth = Mathf.RoundToInt(mHeight * aspectRatio); ResizeCollider(); }
	}
	public Vector2 localSize => new Vector2(mWidth, mHeight);
	public Vector2 pivotOffset => NGUIMath.GetPivotOffset(mPivot);
	public virtual Texture mainTexture { get => null; set { } }
	public virtual Material material { get; set; }
	public void SetDimensions(int w, int h) { mWidth = w; mHeight = h; ResizeCollider(); }
	public void ResizeCollider()
	{
		if (!mAutoResize || (object)gameObject == null) return;
		var box = GetComponent<BoxCollider>();
		if (box == null) return;
		Vector3[] c = localCorners;
		box.center = new Vector3((c[0].x + c[2].x) * 0.5f, (c[0].y + c[2].y) * 0.5f, box.center.z);
		box.size = new Vector3(mWidth, mHeight, box.size.z);
	}
	public override Vector3[] localCorners
	{
		get
		{
			Vector2 o = pivotOffset;
			float x0 = -o.x * mWidth, y0 = -o.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
			return new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
		}
	}
	public override Vector3[] worldCorners
	{
		get { var c = localCorners; for (int i = 0; i < 4; i++) c[i] = transform.TransformPoint(c[i]); return c; }
	}
	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
	}
	protected override void OnAnchor()
	{
		Transform par = transform.parent;
		Vector3[] lc = localCorners;
		Vector3 pos = transform.localPosition;
		float l = pos.x + lc[0].x, b = pos.y + lc[0].y, r = pos.x + lc[2].x, t = pos.y + lc[2].y;
		if (leftAnchor.target) l = leftAnchor.Side(par, 0);
		if (rightAnchor.target) r = rightAnchor.Side(par, 2);
		if (bottomAnchor.target) b = bottomAnchor.Side(par, 3);
		if (topAnchor.target) t = topAnchor.Side(par, 1);
		Vector2 o = pivotOffset;
		mWidth = Mathf.Max(2, Mathf.RoundToInt(r - l));
		mHeight = Mathf.Max(2, Mathf.RoundToInt(t - b));
		ResizeCollider();
		transform.localPosition = new Vector3(Mathf.Lerp(l, r, o.x), Mathf.Lerp(b, t, o.y), pos.z);
	}
	protected override void OnEnable() { if (panel == null) panel = UIPanel.Find(transform); base.OnEnable(); }
}

public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }
}


public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	[SerializeField] string mText = "";
	public Font trueTypeFont;
	public int fontSize = 16;
	public NGUIText.Alignment alignment = NGUIText.Alignment.Automatic;
	public Effect effectStyle;
	public Color effectColor = Color.black;
	public bool applyGradient;
	public Color gradientTop = Color.white;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
	public int spacingX, spacingY;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;

	float CharWidth => fontSize * 0.5f + spacingX;
	public Overflow overflowMethod { get => mOverflow; set { mOverflow = value; ProcessText(); } }
	public string text { get => mText; set { mText = value ?? ""; ProcessText(); } }
	/// <summary>
	/// Measured on a fixed grid, unlike NGUI, which lays out the font's glyphs. Each character is
	/// fontSize * 0.5 + spacingX wide and each line is fontSize + spacingY tall. With fontSize 16
	/// and no spacing, "abc\nde" gives 24 by 32.
	/// </summary>
	public Vector2 printedSize
	{
		get
		{
			var lines = mText.Split('\n'); int m = 0;
			foreach (var s in lines) m = Math.Max(m, s.Length);
			return new Vector2(m * CharWidth, lines.Length * (fontSize + spacingY));
		}
	}
	/// <summary>
	/// Only ResizeFreely and ResizeHeight change the size here. ShrinkContent and ClampContent
	/// leave the widget and font as they are, whereas NGUI shrinks the font to fit or cuts the
	/// text. ResizeHeight counts wrapped lines by whole characters per line. A width of 40 at 8
	/// units per character holds 5, so a 12-character line takes 3 lines.
	/// </summary>
	public void ProcessText()
	{
		Vector2 s = printedSize;
		if (mOverflow == Overflow.ResizeFreely) { mWidth = Mathf.Max(2, Mathf.CeilToInt(s.x)); mHeight = Mathf.Max(2, Mathf.CeilToInt(s.y)); }
		else if (mOverflow == Overflow.ResizeHeight)
		{
			int lines = 0;
			int perLine = Mathf.Max(1, Mathf.FloorToInt(mWidth / CharWidth));
			foreach (var l in mText.Split('\n')) lines += Mathf.Max(1, Mathf.CeilToInt(l.Length / (float)perLine));
			mHeight = Mathf.Max(2, Mathf.CeilToInt(lines * (fontSize + spacingY)));
		}
	}
	/// <summary>
	/// Works on the same fixed character grid as printedSize rather than on glyph positions as NGUI
	/// does.
	/// </summary>
	public int GetCharacterIndexAtPosition(Vector3 worldPos)
	{
		Vector3 p = transform.InverseTransformPoint(worldPos);
		Vector3[] c = localCorners;
		int lineLen = (fontSize + spacingY);
		int line = Mathf.Clamp(Mathf.FloorToInt((c[1].y - p.y) / lineLen), 0, int.MaxValue);
		string[] lines = mText.Split('\n');
		int index = 0;
		for (int i = 0; i < lines.Length; i++)
		{
			if (i == line || i == lines.Length - 1) return index + Mathf.Clamp(Mathf.RoundToInt((p.x - c[0].x) / CharWidth), 0, lines[i].Length);
			index += lines[i].Length + 1;
		}
		return index;
	}
	/// <summary>
	/// Only the caret is built, as a quad one unit wide and fontSize tall at the start position on
	/// the fixed grid. highlight is cleared and left empty, whereas NGUI fills it with the
	/// selection from start to end.
	/// </summary>
	public void PrintOverlay(int start, int end, UIGeometry caret, UIGeometry highlight, Color caretColor, Color highlightColor)
	{
		if (caret != null)
		{
			caret.Clear();
			Vector3[] c = localCorners;
			string before = mText.Substring(0, Mathf.Clamp(start, 0, mText.Length));
			int line = before.Split('\n').Length - 1;
			int col = before.Length - before.LastIndexOf('\n') - 1;
			float x = c[0].x + col * CharWidth, y = c[1].y - line * (fontSize + spacingY);
			caret.verts.Add(new Vector3(x, y - fontSize)); caret.verts.Add(new Vector3(x, y)); caret.verts.Add(new Vector3(x + 1, y)); caret.verts.Add(new Vector3(x + 1, y - fontSize));
			for (int i = 0; i < 4; i++) { caret.uvs.Add(Vector2.zero); caret.cols.Add(caretColor); }
		}
		highlight?.Clear();
	}
	public override void MakePixelPerfect() { base.MakePixelPerfect(); ProcessText(); }
}

public class UISpriteData
{
	public string name = "Sprite";
	public int x, y, width, height;
	public int borderLeft, borderRight, borderTop, borderBottom;
	public int paddingLeft, paddingRight, paddingTop, paddingBottom;
}

public class UIAtlas : MonoBehaviour
{
	public Material spriteMaterial;
	public List<UISpriteData> spriteList = new List<UISpriteData>();
	public Texture texture => spriteMaterial != null ? spriteMaterial.mainTexture : null;
	public UISpriteData GetSprite(string name) { foreach (var s in spriteList) if (s.name == name) return s; return null; }
}

public abstract class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
	public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }
	public enum Flip { Nothing, Horizontally, Vertically, Both }
	public Type type = Type.Simple;
	public FillDirection fillDirection = FillDirection.Radial360;
	public Flip flip = Flip.Nothing;
	[SerializeField] float mFillAmount = 1f;
	public bool invert;
	public float fillAmount { get => mFillAmount; set => mFillAmount = Mathf.Clamp01(value); }
}

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;
	public string spriteName;
	public override Texture mainTexture { get => atlas != null ? atlas.texture : null; set { } }
	public override Material material { get => atlas != null ? atlas.spriteMaterial : null; set { } }
	public UISpriteData GetAtlasSprite() => atlas != null && !string.IsNullOrEmpty(spriteName) ? atlas.GetSprite(spriteName) : null;
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		var sp = GetAtlasSprite();
		if (sp != null && type != Type.Sliced && type != Type.Tiled) { width = sp.width + sp.paddingLeft + sp.paddingRight; height = sp.height + sp.paddingTop + sp.paddingBottom; }
	}
}

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;
	public Shader shader;
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
	public override Texture mainTexture { get => mTexture; set => mTexture = value; }
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mTexture != null && type != Type.Sliced && type != Type.Tiled) { width = mTexture.width; height = mTexture.height; }
	}
}

public class UI2DSprite : UIBasicSprite
{
	// State of a pressable control; UIButton.state reports it.
	public enum State { NORMAL, HOVER, PRESSED, DISABLED }
	public Sprite sprite2D;
	public override Texture mainTexture { get => sprite2D != null ? sprite2D.texture : null; set { } }
}
