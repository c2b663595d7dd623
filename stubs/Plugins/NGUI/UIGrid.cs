// NGUI replacement: UIGrid and UITable (reposition their children for real), UIScrollView, UICenterOnChild/OnClick, UIDragScrollView, UIDragDropItem/Container.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical, CellSnap }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }
	public delegate void OnReposition();

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive;
	public OnReposition onReposition;
	public Comparison<Transform> onCustomSort;
	[NonSerialized] public bool repositionNow;

	public static int SortByName(Transform a, Transform b) => string.CompareOrdinal(a.name, b.name);
	public static int SortHorizontal(Transform a, Transform b) => a.localPosition.x.CompareTo(b.localPosition.x);
	public static int SortVertical(Transform a, Transform b) => b.localPosition.y.CompareTo(a.localPosition.y);

	public List<Transform> GetChildList()
	{
		var list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		Comparison<Transform> cmp = sorting == Sorting.Alphabetic ? SortByName : sorting == Sorting.Horizontal ? SortHorizontal : sorting == Sorting.Vertical ? SortVertical : sorting == Sorting.Custom ? onCustomSort : null;
		if (cmp != null) NGUITools.StableSort(list, cmp);
		return list;
	}
	protected virtual void Start() { Reposition(); }
	protected virtual void Update() { if (repositionNow) { repositionNow = false; Reposition(); } }

	public virtual void Reposition()
	{
		List<Transform> list = GetChildList();
		int x = 0, y = 0, maxX = 0, maxY = 0;
		foreach (Transform t in list)
		{
			Vector3 pos = t.localPosition;
			if (arrangement == Arrangement.CellSnap)
			{
				if (cellWidth > 0f) pos.x = Mathf.Round(pos.x / cellWidth) * cellWidth;
				if (cellHeight > 0f) pos.y = Mathf.Round(pos.y / cellHeight) * cellHeight;
			}
			else if (arrangement == Arrangement.Horizontal) pos = new Vector3(cellWidth * x, -cellHeight * y, pos.z);
			else pos = new Vector3(cellWidth * y, -cellHeight * x, pos.z);
			t.localPosition = pos;
			maxX = Mathf.Max(maxX, x); maxY = Mathf.Max(maxY, y);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
		if (pivot != UIWidget.Pivot.TopLeft && arrangement != Arrangement.CellSnap)
		{
			Vector2 po = NGUIMath.GetPivotOffset(pivot);
			float fx, fy;
			if (arrangement == Arrangement.Horizontal) { fx = Mathf.Lerp(0f, maxX * cellWidth, po.x); fy = Mathf.Lerp(-maxY * cellHeight, 0f, po.y); }
			else { fx = Mathf.Lerp(0f, maxY * cellWidth, po.x); fy = Mathf.Lerp(-maxX * cellHeight, 0f, po.y); }
			foreach (Transform t in list) { Vector3 p = t.localPosition; p.x -= fx; p.y -= fy; t.localPosition = p; }
		}
		onReposition?.Invoke();
	}
}

public class UITable : MonoBehaviour
{
	public enum Direction { Down, Up }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }
	public int columns;
	public Direction direction = Direction.Down;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public bool hideInactive = true;
	public Vector2 padding = Vector2.zero;
	public UIGrid.OnReposition onReposition;
	public Comparison<Transform> onCustomSort;
	[NonSerialized] public bool repositionNow;

	public List<Transform> children => GetChildList();
	public List<Transform> GetChildList()
	{
		var list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		Comparison<Transform> cmp = sorting == Sorting.Alphabetic ? UIGrid.SortByName : sorting == Sorting.Horizontal ? UIGrid.SortHorizontal : sorting == Sorting.Vertical ? UIGrid.SortVertical : sorting == Sorting.Custom ? onCustomSort : null;
		if (cmp != null) NGUITools.StableSort(list, cmp);
		return list;
	}
	protected virtual void Start() { Reposition(); }
	protected virtual void LateUpdate() { if (repositionNow) { repositionNow = false; Reposition(); } }

	public virtual void Reposition()
	{
		List<Transform> list = GetChildList();
		int n = list.Count;
		if (n > 0)
		{
			int cols = columns > 0 ? columns : n, rows = (n + cols - 1) / cols;
			var bounds = new Bounds[n];
			var colW = new float[cols];
			var rowH = new float[rows];
			for (int i = 0; i < n; i++)
			{
				bounds[i] = NGUIMath.CalculateRelativeWidgetBounds(list[i], list[i], !hideInactive);
				Vector3 s = bounds[i].size, sc = list[i].localScale;
				colW[i % cols] = Mathf.Max(colW[i % cols], s.x * sc.x);
				rowH[i / cols] = Mathf.Max(rowH[i / cols], s.y * sc.y);
			}
			float xOff = 0f, yOff = 0f;
			for (int i = 0; i < n; i++)
			{
				int c = i % cols;
				if (c == 0 && i > 0) { xOff = 0f; yOff += rowH[i / cols - 1] + padding.y * 2f; }
				Transform t = list[i];
				Bounds b = bounds[i];
				Vector3 sc = t.localScale, pos = t.localPosition;
				pos.x = xOff + padding.x + (b.extents.x - b.center.x) * sc.x;
				pos.y = direction == Direction.Down ? -(yOff + padding.y + (b.extents.y + b.center.y) * sc.y) : yOff + padding.y + (b.extents.y - b.center.y) * sc.y;
				t.localPosition = pos;
				xOff += colW[c] + padding.x * 2f;
			}
			if (pivot != UIWidget.Pivot.TopLeft)
			{
				Bounds all = NGUIMath.CalculateRelativeWidgetBounds(transform);
				Vector2 po = NGUIMath.GetPivotOffset(pivot);
				float fx = Mathf.Lerp(0f, all.size.x, po.x), fy = Mathf.Lerp(-all.size.y, 0f, po.y);
				if (direction == Direction.Up) fy += all.size.y;
				foreach (Transform t in list) { Vector3 p = t.localPosition; p.x -= fx; p.y -= fy; t.localPosition = p; }
			}
		}
		onReposition?.Invoke();
	}
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
	public Movement movement = Movement.Horizontal;
	public bool restrictWithinPanel = true;
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	[NonSerialized] bool mIgnoreCallbacks;

	public UIPanel panel => GetComponent<UIPanel>();
	public Bounds bounds => NGUIMath.CalculateRelativeWidgetBounds(transform, transform);
	public bool canMoveHorizontally => movement == Movement.Horizontal || movement == Movement.Unrestricted;
	public bool canMoveVertically => movement == Movement.Vertical || movement == Movement.Unrestricted;

	void Start()
	{
		if (horizontalScrollBar != null) EventDelegate.Add(horizontalScrollBar.onChange, OnScrollBar);
		if (verticalScrollBar != null) EventDelegate.Add(verticalScrollBar.onChange, OnScrollBar);
		UpdateScrollbars();
	}
	void OnScrollBar()
	{
		if (mIgnoreCallbacks) return;
		Vector4 c = ClipCenter();
		SetDragAmount(horizontalScrollBar != null ? horizontalScrollBar.value : Frac(c.x, true), verticalScrollBar != null ? verticalScrollBar.value : Frac(c.y, false), false);
	}
	Vector4 ClipCenter() { var p = panel; return p == null ? Vector4.zero : new Vector4(p.baseClipRegion.x + p.clipOffset.x, p.baseClipRegion.y + p.clipOffset.y, p.baseClipRegion.z, p.baseClipRegion.w); }
	float Frac(float center, bool horiz)
	{
		Bounds b = bounds; Vector4 c = ClipCenter();
		float half = (horiz ? c.z : c.w) * 0.5f, min = (horiz ? b.min.x : b.min.y) + half, max = (horiz ? b.max.x : b.max.y) - half;
		if (Mathf.Abs(max - min) < 0.001f) return 0f;
		return horiz ? (center - min) / (max - min) : (max - center) / (max - min);
	}
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		UIPanel p = panel;
		if (p == null) return;
		Bounds b = bounds;
		Vector4 c = ClipCenter();
		float hx = c.z * 0.5f, hy = c.w * 0.5f;
		float ox = canMoveHorizontally ? Mathf.Lerp(b.min.x + hx, b.max.x - hx, x) : c.x;
		float oy = canMoveVertically ? Mathf.Lerp(b.max.y - hy, b.min.y + hy, y) : c.y;
		float dx = ox - c.x, dy = oy - c.y;
		transform.localPosition -= new Vector3(dx, dy, 0f);
		p.clipOffset += new Vector2(dx, dy);
		if (updateScrollbars) UpdateScrollbars();
	}
	public void ResetPosition()
	{
		Vector2 po = NGUIMath.GetPivotOffset(contentPivot);
		SetDragAmount(po.x, 1f - po.y, false);
		SetDragAmount(po.x, 1f - po.y, true);
	}
	public void UpdateScrollbars()
	{
		mIgnoreCallbacks = true;
		Vector4 c = ClipCenter();
		if (horizontalScrollBar != null) horizontalScrollBar.value = Mathf.Clamp01(Frac(c.x, true));
		if (verticalScrollBar != null) verticalScrollBar.value = Mathf.Clamp01(Frac(c.y, false));
		mIgnoreCallbacks = false;
	}
	public void MoveRelative(Vector3 relative)
	{
		if (!canMoveHorizontally) relative.x = 0f;
		if (!canMoveVertically) relative.y = 0f;
		relative.z = 0f;
		transform.localPosition += relative;
		var p = panel; if (p != null) p.clipOffset -= new Vector2(relative.x, relative.y);
		UpdateScrollbars();
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
	void Start() { if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject); }
	/// <summary>
	/// NGUI sends this drag through UIScrollView's own press and drag handling, which adds momentum
	/// and keeps the content inside the panel when restrictWithinPanel is set. This stub instead
	/// moves the content by the raw delta through MoveRelative, with no momentum and no
	/// restriction, so restrictWithinPanel has no effect here.
	/// </summary>
	void OnDrag(Vector2 delta) { if (scrollView != null && enabled && NGUITools.GetActive(scrollView)) scrollView.MoveRelative(delta); }
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);
	public OnCenterCallback onCenter;
	[NonSerialized] GameObject mCenteredObject;
	public GameObject centeredObject => mCenteredObject;

	void Start() { Recenter(); }
	public void Recenter()
	{
		var sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (sv == null || sv.panel == null) return;
		Vector3[] c = sv.panel.worldCorners;
		Vector3 center = (c[0] + c[2]) * 0.5f;
		Transform best = null; float bestD = float.MaxValue;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			float d = (t.position - center).sqrMagnitude;
			if (d < bestD) { bestD = d; best = t; }
		}
		if (best != null) CenterOn(best);
	}
	public void CenterOn(Transform target)
	{
		if (target == null) return;
		var sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		UIPanel p = sv != null ? sv.panel : null;
		if (p != null)
		{
			Vector3[] c = p.worldCorners;
			Vector3 offset = p.transform.InverseTransformPoint(target.position) - p.transform.InverseTransformPoint((c[0] + c[2]) * 0.5f);
			if (!sv.canMoveHorizontally) offset.x = 0f;
			if (!sv.canMoveVertically) offset.y = 0f;
			offset.z = 0f;
			// NGUI animates this move with SpringPanel over several frames, but this stub jumps
			// the panel and its clip offset to the target at once.
			p.transform.localPosition -= offset;
			p.clipOffset += new Vector2(offset.x, offset.y);
			sv.UpdateScrollbars();
		}
		mCenteredObject = target.gameObject;
		onCenter?.Invoke(mCenteredObject);
	}
}

public class UICenterOnClick : MonoBehaviour
{
	public void OnClick()
	{
		var center = NGUITools.FindInParents<UICenterOnChild>(gameObject);
		if (center != null && center.enabled) center.CenterOn(transform);
	}
}

public class UIDragDropContainer : MonoBehaviour
{
	public Transform reparentTarget;
}

public class UIDragDropItem : MonoBehaviour
{
	public enum Restriction { None, Horizontal, Vertical, PressAndHold }
	public Restriction restriction = Restriction.None;
	public bool cloneOnDrag;
	[NonSerialized] protected Transform mTrans, mParent;
	[NonSerialized] protected Collider mCollider;
	[NonSerialized] protected UIButton mButton;
	[NonSerialized] protected UIRoot mRoot;
	[NonSerialized] protected UIGrid mGrid;
	[NonSerialized] protected UITable mTable;
	[NonSerialized] protected UIDragScrollView mDragScrollView;
	[NonSerialized] protected int mTouchID = int.MinValue;

	protected virtual void Start()
	{
		mTrans = transform;
		mCollider = GetComponent<Collider>();
		mButton = GetComponent<UIButton>();
		mDragScrollView = GetComponent<UIDragScrollView>();
	}
	protected virtual void OnDragStart()
	{
		if (!enabled || mTouchID != int.MinValue) return;
		// NGUI holds off a PressAndHold drag until the press has lasted a while, but this stub
		// tests only Horizontal and Vertical, so PressAndHold starts at once like None.
		if (restriction != Restriction.None && UICamera.currentTouch != null)
		{
			Vector2 d = UICamera.currentTouch.totalDelta;
			if (restriction == Restriction.Horizontal && Mathf.Abs(d.x) < Mathf.Abs(d.y)) return;
			if (restriction == Restriction.Vertical && Mathf.Abs(d.x) > Mathf.Abs(d.y)) return;
		}
		if (mDragScrollView != null) mDragScrollView.enabled = false;
		if (cloneOnDrag)
		{
			GameObject clone = NGUITools.AddChild(transform.parent.gameObject, gameObject);
			clone.transform.localPosition = transform.localPosition;
			var item = clone.GetComponent<UIDragDropItem>();
			item.cloneOnDrag = false;
			item.Start();
			item.StartDragging();
		}
		else StartDragging();
	}
	protected void StartDragging()
	{
		mTouchID = UICamera.currentTouchID;
		// NGUI moves the dragged item under a UIDragDropRoot while it is dragged, when one exists,
		// but this stub leaves it under its own parent until release.
		mParent = mTrans.parent;
		mRoot = NGUITools.FindInParents<UIRoot>(mParent);
		mGrid = NGUITools.FindInParents<UIGrid>(mParent);
		mTable = NGUITools.FindInParents<UITable>(mParent);
		if (mButton != null) mButton.isEnabled = false;
		else if (mCollider != null) mCollider.enabled = false;
		OnDragDropStart();
	}
	protected virtual void OnDrag(Vector2 delta)
	{
		if (!enabled || mTouchID != UICamera.currentTouchID) return;
		OnDragDropMove((Vector3)delta * (mRoot != null ? mRoot.pixelSizeAdjustment : 1f));
	}
	protected virtual void OnDragEnd()
	{
		if (!enabled || mTouchID != UICamera.currentTouchID) return;
		OnDragDropRelease(UICamera.hoveredObject);
	}
	protected virtual void OnDragDropStart() { NGUITools.MarkParentAsChanged(gameObject); }
	protected virtual void OnDragDropMove(Vector3 delta) { mTrans.localPosition += delta; }
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		if (cloneOnDrag) { NGUITools.Destroy(gameObject); return; }
		mTouchID = int.MinValue;
		if (mButton != null) mButton.isEnabled = true;
		else if (mCollider != null) mCollider.enabled = true;
		UIDragDropContainer container = surface ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
		if (container != null)
		{
			mTrans.parent = container.reparentTarget != null ? container.reparentTarget : container.transform;
			Vector3 pos = mTrans.localPosition; pos.z = 0f; mTrans.localPosition = pos;
		}
		else mTrans.parent = mParent;
		mParent = mTrans.parent;
		mGrid = NGUITools.FindInParents<UIGrid>(mParent);
		mTable = NGUITools.FindInParents<UITable>(mParent);
		if (mDragScrollView != null) StartCoroutine(EnableDragScrollView());
		NGUITools.MarkParentAsChanged(gameObject);
		if (mTable != null) mTable.repositionNow = true;
		if (mGrid != null) mGrid.repositionNow = true;
	}
	protected IEnumerator EnableDragScrollView()
	{
		yield return new WaitForEndOfFrame();
		if (mDragScrollView != null) mDragScrollView.enabled = true;
	}
}
