// NGUI replacement: EventDelegate, UIEventListener, UICamera (event delivery, with Tap as the stand-in's input entry) and UIButton.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();
	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	public bool oneShot;
	[NonSerialized] Callback mCallback;

	public EventDelegate() { }
	public EventDelegate(Callback call) { Set(call); }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public MonoBehaviour target { get => mTarget; set { mTarget = value; mCallback = null; } }
	public string methodName { get => mMethodName; set { mMethodName = value; mCallback = null; } }
	public bool isValid
	{
		get
		{
			if (mCallback != null) return !(mCallback.Target is UnityEngine.Object o) || o != null;
			return mTarget != null && !string.IsNullOrEmpty(mMethodName);
		}
	}
	public bool isEnabled => isValid && (mTarget == null || mTarget.enabled);

	public void Set(Callback call)
	{
		mCallback = call;
		mTarget = call?.Target as MonoBehaviour;
		mMethodName = call?.Method.Name;
	}
	public void Set(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; mCallback = null; }

	public bool Execute()
	{
		if (!isValid) return false;
		if (mCallback != null) { mCallback(); return true; }
		// Only a method taking no arguments is found here, unlike NGUI's EventDelegate, which can
		// also call methods with parameters.
		for (Type t = mTarget.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (m != null) { m.Invoke(m.IsStatic ? null : mTarget, null); return true; }
		}
		Debug.LogError("EventDelegate: " + mTarget.GetType() + " has no method " + mMethodName);
		return false;
	}

	public override bool Equals(object obj)
	{
		if (obj == null) return !isValid;
		if (obj is Callback c) return c.Equals(mCallback) || c.Target == (object)mTarget && c.Method.Name == mMethodName;
		if (obj is EventDelegate d)
		{
			if (mCallback != null && d.mCallback != null) return mCallback.Equals(d.mCallback);
			return mTarget == d.mTarget && mMethodName == d.mMethodName;
		}
		return false;
	}
	public override int GetHashCode() => mMethodName != null ? mMethodName.GetHashCode() : 0;
	public override string ToString() => (mTarget != null ? mTarget.GetType().Name + "/" : "") + mMethodName;

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count;)
		{
			EventDelegate del = list[i];
			if (del == null) { i++; continue; }
			try { del.Execute(); }
			catch (Exception e) { Debug.LogException(e.InnerException ?? e); }
			if (i >= list.Count) break;
			if (list[i] != del) continue;
			if (del.oneShot) { list.RemoveAt(i); continue; }
			i++;
		}
	}
	public static bool IsValid(List<EventDelegate> list)
	{
		if (list != null) foreach (var d in list) if (d != null && d.isValid) return true;
		return false;
	}
	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		var d = new EventDelegate(callback);
		list.Clear(); list.Add(d);
		return d;
	}
	public static void Set(List<EventDelegate> list, EventDelegate del) { if (list == null) return; list.Clear(); list.Add(del); }
	public static EventDelegate Add(List<EventDelegate> list, Callback callback) => Add(list, callback, false);
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (var d in list) if (d != null && d.Equals(callback)) return d;
		var n = new EventDelegate(callback) { oneShot = oneShot };
		list.Add(n);
		return n;
	}
	public static void Add(List<EventDelegate> list, EventDelegate ev) => Add(list, ev, ev != null && ev.oneShot);
	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null) return;
		foreach (var d in list) if (d != null && d.Equals(ev)) return;
		ev.oneShot = oneShot;
		list.Add(ev);
	}
	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list != null) for (int i = 0; i < list.Count; i++) if (list[i] != null && list[i].Equals(callback)) { list.RemoveAt(i); return true; }
		return false;
	}
	public static bool Remove(List<EventDelegate> list, EventDelegate ev)
	{
		if (list != null) for (int i = 0; i < list.Count; i++) if (list[i] != null && list[i].Equals(ev)) { list.RemoveAt(i); return true; }
		return false;
	}
}

/// <summary>
/// Has fewer events than NGUI's UIEventListener: there are no double-click, scroll or key
/// delegates, so the OnDoubleClick that Tap can send reaches no listener here.
/// </summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);
	public delegate void ObjectDelegate(GameObject go, GameObject obj);
	public object parameter;
	public VoidDelegate onClick, onSubmit;
	public BoolDelegate onPress, onHover, onSelect;
	public VectorDelegate onDrag;
	public ObjectDelegate onDrop;
	void OnClick() { onClick?.Invoke(gameObject); }
	void OnSubmit() { onSubmit?.Invoke(gameObject); }
	void OnPress(bool b) { onPress?.Invoke(gameObject, b); }
	void OnHover(bool b) { onHover?.Invoke(gameObject, b); }
	void OnSelect(bool b) { onSelect?.Invoke(gameObject, b); }
	void OnDrag(Vector2 d) { onDrag?.Invoke(gameObject, d); }
	void OnDrop(GameObject g) { onDrop?.Invoke(gameObject, g); }
	public static UIEventListener Get(GameObject go) => go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();
}

public static class RealTime
{
	public static float time => Time.realtimeSinceStartup;
	public static float deltaTime => Time.unscaledDeltaTime;
}

/// <summary>
/// This UICamera has no Update and reads no mouse or touch input, unlike NGUI's, which raycasts and
/// sends events every frame. Events arrive here only through Tap, Press, Drag and Release.
/// </summary>
public class UICamera : MonoBehaviour
{
	public enum ControlScheme { Mouse, Touch, Controller }
	public enum ClickNotification { None, Always, BasedOnDelta }
	public class MouseOrTouch
	{
		public Vector2 pos, lastPos, delta, totalDelta;
		public GameObject last, current, pressed, dragged;
		public float pressTime, clickTime;
		public ClickNotification clickNotification = ClickNotification.Always;
		public bool touchBegan = true, pressStarted, dragStarted;
	}

	public static List<UICamera> list = new List<UICamera>();
	public static UICamera current;
	public static Camera currentCamera;
	public static ControlScheme currentScheme = ControlScheme.Touch;
	public static int currentTouchID = -100;
	public static MouseOrTouch currentTouch;
	public static Vector2 lastTouchPosition = Vector2.zero;
	public static RaycastHit lastHit;
	public static GameObject fallThrough, genericEventHandler, hoveredObject;
	static GameObject sSelected;
	static readonly Dictionary<int, MouseOrTouch> sTouches = new Dictionary<int, MouseOrTouch>();

	public LayerMask eventReceiverMask = -1;
	public float mouseDragThreshold = 4f, mouseClickThreshold = 10f, touchDragThreshold = 40f, touchClickThreshold = 40f;

	public Camera cachedCamera => GetComponent<Camera>();
	public static Camera mainCamera { get { foreach (var c in list) if (c != null && c.cachedCamera != null) return c.cachedCamera; return null; } }
	public static Ray currentRay => currentCamera != null && currentTouch != null ? currentCamera.ScreenPointToRay(currentTouch.pos) : default(Ray);
	public static int touchCount { get { int n = 0; foreach (var t in sTouches.Values) if (t.pressed != null) n++; return n; } }
	public static bool inputHasFocus => sSelected != null && sSelected.activeInHierarchy && sSelected.GetComponent<UIInput>() != null;
	public static GameObject selectedObject
	{
		get { return sSelected != null && sSelected.activeInHierarchy ? sSelected : null; }
		set
		{
			if (sSelected == value) return;
			GameObject old = sSelected;
			sSelected = value;
			if (old != null) Notify(old, "OnSelect", false);
			if (value != null && sSelected == value) Notify(value, "OnSelect", true);
		}
	}

	public static UICamera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		foreach (var c in list) { Camera cam = c != null ? c.cachedCamera : null; if (cam != null && (cam.cullingMask & mask) != 0) return c; }
		return null;
	}
	public static MouseOrTouch GetTouch(int id)
	{
		if (!sTouches.TryGetValue(id, out var t)) { t = new MouseOrTouch(); sTouches[id] = t; }
		return t;
	}
	public static bool IsPressed(GameObject go) { foreach (var t in sTouches.Values) if (t.pressed == go) return true; return false; }
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		// The generic handler gets the message even when go is null or inactive, unlike NGUI,
		// which sends to neither in that case.
		if (genericEventHandler != null && genericEventHandler != go) genericEventHandler.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	// Stand-in input entry: a player's tap on go, delivered as a real tap would be (press, select, release, click).
	public static void Tap(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) { Debug.LogWarning("UICamera.Tap: " + (go == null ? "null" : go.name) + " is not active"); return; }
		var col = go.GetComponent<Collider>();
		if (col != null && !col.enabled) { Debug.LogWarning("UICamera.Tap: " + go.name + " has its collider disabled"); return; }
		Vector3 ls = go.transform.lossyScale;
		if (ls.x == 0f || ls.y == 0f) { Debug.LogWarning("UICamera.Tap: " + go.name + " is scaled to nothing"); return; }
		current = FindCameraForLayer(go.layer) ?? (list.Count > 0 ? list[0] : null);
		currentCamera = current != null ? current.cachedCamera : null;
		currentScheme = ControlScheme.Touch;
		currentTouchID = 0;
		MouseOrTouch t = currentTouch = GetTouch(0);
		Vector2 pos = currentCamera != null ? (Vector2)currentCamera.WorldToScreenPoint(go.transform.position) : lastTouchPosition;
		t.pos = t.lastPos = lastTouchPosition = pos;
		t.delta = t.totalDelta = Vector2.zero;
		t.current = t.pressed = go;
		t.dragged = null;
		t.touchBegan = t.pressStarted = true;
		t.dragStarted = false;
		t.clickNotification = ClickNotification.Always;
		t.pressTime = RealTime.time;
		hoveredObject = go;
		Notify(go, "OnPress", true);
		selectedObject = go;
		t.touchBegan = t.pressStarted = false;
		Notify(go, "OnPress", false);
		if (t.clickNotification != ClickNotification.None)
		{
			float now = RealTime.time;
			Notify(go, "OnClick", null);
			if (t.clickTime + 0.35f > now) Notify(go, "OnDoubleClick", null);
			t.clickTime = now;
		}
		t.last = go;
		t.pressed = t.current = null;
		hoveredObject = null;
		currentTouch = null;
		currentTouchID = -100;
		current = null;
	}

	// Stand-in input entry: a finger held on go at a screen position (Press), moved (Drag) and lifted (Release).
	public static void Press(GameObject go, Vector2 pos)
	{
		MouseOrTouch t = GetTouch(0);
		t.pos = t.lastPos = lastTouchPosition = pos; t.delta = t.totalDelta = Vector2.zero;
		t.current = t.pressed = go; t.dragged = null; t.pressTime = RealTime.time;
		Send(t, go, "OnPress", true);
	}
	public static void Drag(Vector2 pos)
	{
		MouseOrTouch t = GetTouch(0);
		if (t.pressed == null) return;
		t.delta = pos - t.pos; t.totalDelta += t.delta; t.lastPos = t.pos; t.pos = lastTouchPosition = pos;
		if (t.dragged == null) { t.dragged = t.pressed; Send(t, t.dragged, "OnDragStart", null); }
		Send(t, t.dragged, "OnDrag", t.delta);
	}
	public static void Release()
	{
		MouseOrTouch t = GetTouch(0);
		GameObject go = t.pressed, dragged = t.dragged;
		t.pressed = t.current = t.dragged = null;
		if (go != null) Send(t, go, "OnPress", false);
		if (dragged != null) Send(t, dragged, "OnDragEnd", null);
	}
	static void Send(MouseOrTouch t, GameObject go, string func, object arg)
	{
		current = FindCameraForLayer(go.layer) ?? (list.Count > 0 ? list[0] : null);
		currentCamera = current != null ? current.cachedCamera : null;
		currentTouchID = 0; currentTouch = t;
		Notify(go, func, arg);
		currentTouch = null; currentTouchID = -100; current = null;
	}

	void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	void OnDisable() { list.Remove(this); }
}

public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;
	public float duration = 0.2f;
	[NonSerialized] protected UI2DSprite.State mState = UI2DSprite.State.NORMAL;
	[NonSerialized] protected Color mDefaultColor;
	[NonSerialized] protected bool mInitDone;
	[NonSerialized] protected UIWidget mWidget;

	public UI2DSprite.State state { get => mState; set => SetState(value, false); }
	public Color defaultColor { get { if (!mInitDone) OnInit(); return mDefaultColor; } set { if (!mInitDone) OnInit(); mDefaultColor = value; } }
	public virtual bool isEnabled { get => enabled; set => enabled = value; }

	protected virtual void OnInit()
	{
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		mWidget = tweenTarget.GetComponent<UIWidget>();
		mDefaultColor = mWidget != null ? mWidget.color : Color.white;
	}
	protected virtual void OnEnable() { if (!mInitDone) OnInit(); SetState(isEnabled ? UI2DSprite.State.NORMAL : UI2DSprite.State.DISABLED, true); }
	protected virtual void OnDisable() { if (mInitDone && mWidget != null) mWidget.color = mDefaultColor; mState = UI2DSprite.State.NORMAL; }
	protected virtual void OnHover(bool isOver) { if (isEnabled) SetState(isOver ? UI2DSprite.State.HOVER : UI2DSprite.State.NORMAL, false); }
	protected virtual void OnPress(bool isPressed) { if (isEnabled) SetState(isPressed ? UI2DSprite.State.PRESSED : UICamera.hoveredObject == gameObject && UICamera.currentScheme == UICamera.ControlScheme.Mouse ? UI2DSprite.State.HOVER : UI2DSprite.State.NORMAL, false); }
	public virtual void SetState(UI2DSprite.State s, bool instant)
	{
		if (!mInitDone) OnInit();
		if (mState == s) return;
		mState = s;
		if (mWidget == null) return;
		// Sets the colour at once and ignores duration and instant, unlike NGUI's UIButtonColor,
		// which tweens to the colour over duration.
		mWidget.color = s == UI2DSprite.State.HOVER ? hover : s == UI2DSprite.State.PRESSED ? pressed : s == UI2DSprite.State.DISABLED ? disabledColor : mDefaultColor;
	}
}

public class UIButton : UIButtonColor
{
	public static UIButton current;
	public string hoverSprite, pressedSprite, disabledSprite;
	[SerializeField] string mNormalSprite;
	public string clickSoundID;
	public List<EventDelegate> onClick = new List<EventDelegate>();
	[NonSerialized] UISprite mSprite;

	public override bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			var c = gameObject.GetComponent<Collider>();
			return c == null || c.enabled;
		}
		set
		{
			if (isEnabled == value) return;
			var c = gameObject.GetComponent<Collider>();
			if (c != null) { c.enabled = value; SetState(value ? UI2DSprite.State.NORMAL : UI2DSprite.State.DISABLED, false); }
			else enabled = value;
		}
	}
	public string normalSprite
	{
		get { if (!mInitDone) OnInit(); return mNormalSprite; }
		set { if (!mInitDone) OnInit(); mNormalSprite = value; if (mState == UI2DSprite.State.NORMAL && mSprite != null) mSprite.spriteName = value; }
	}
	protected override void OnInit()
	{
		base.OnInit();
		mSprite = mWidget as UISprite;
		if (mSprite != null && string.IsNullOrEmpty(mNormalSprite)) mNormalSprite = mSprite.spriteName;
	}
	protected virtual void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); } finally { current = null; }
	}
	public override void SetState(UI2DSprite.State s, bool instant)
	{
		bool same = mState == s;
		base.SetState(s, instant);
		if (same || mSprite == null) return;
		string n = s == UI2DSprite.State.HOVER ? hoverSprite : s == UI2DSprite.State.PRESSED ? pressedSprite : s == UI2DSprite.State.DISABLED ? disabledSprite : null;
		mSprite.spriteName = string.IsNullOrEmpty(n) ? mNormalSprite : n;
	}
}
