// NGUI replacement: UIInput (with Insert as the stand-in's typing entry), UIToggle, UIProgressBar, UISlider (set by a finger's press and drag), UIScrollBar. They keep values and fire their events.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum InputType { Standard, AutoCorrect, Password }
	public enum Validation { None, Integer, Float, Alphanumeric, Username, Name }
	public delegate char OnValidate(string text, int charIndex, char addedChar);
	public static UIInput current, selection;

	public UILabel label;
	public InputType inputType = InputType.Standard;
	public Validation validation = Validation.None;
	public int characterLimit;
	public Color activeTextColor = Color.white;
	public Color caretColor = new Color(1f, 1f, 1f, 0.8f);
	public OnValidate onValidate;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] protected string mValue = "";
	[NonSerialized] protected string mDefaultText = "";
	[NonSerialized] protected Color mDefaultColor = new Color(1f, 1f, 1f, 0.5f);
	[NonSerialized] protected int mSelectionStart, mSelectionEnd;
	[NonSerialized] bool mInit;

	public string defaultText { get { Init(); return mDefaultText; } set { Init(); mDefaultText = value ?? ""; UpdateLabel(); } }
	public string value { get { Init(); return mValue; } set => Set(value, true); }
	public bool isSelected
	{
		get => selection == this;
		set { if (!value) { if (isSelected) UICamera.selectedObject = null; } else UICamera.selectedObject = gameObject; }
	}
	public int cursorPosition { get => isSelected ? mSelectionEnd : value.Length; set { if (!isSelected) return; mSelectionEnd = Mathf.Clamp(value, 0, mValue.Length); UpdateLabel(); } }
	public int selectionStart { get => isSelected ? mSelectionStart : value.Length; set { if (!isSelected) return; mSelectionStart = Mathf.Clamp(value, 0, mValue.Length); UpdateLabel(); } }
	public int selectionEnd { get => isSelected ? mSelectionEnd : value.Length; set { if (!isSelected) return; mSelectionEnd = Mathf.Clamp(value, 0, mValue.Length); UpdateLabel(); } }

	protected void Init()
	{
		if (mInit || label == null) return;
		mInit = true;
		mDefaultText = label.text;
		mDefaultColor = label.color;
		if (mValue == null) mValue = "";
	}
	protected virtual void Start() { Init(); UpdateLabel(); }

	public void Set(string v, bool notify)
	{
		Init();
		v = (v ?? "").Replace("\\n", "\n");
		if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
		if (v == mValue) return;
		mValue = v;
		mSelectionStart = mSelectionEnd = v.Length;
		if (notify) ExecuteOnChange();
		UpdateLabel();
	}

	// Stand-in typing entry: inserts typed text at the cursor as the keyboard would; "\n" submits.
	public void Insert(string text)
	{
		Init();
		if (string.IsNullOrEmpty(text)) return;
		var sb = new StringBuilder(mValue);
		int start = Mathf.Clamp(isSelected ? Mathf.Min(mSelectionStart, mSelectionEnd) : sb.Length, 0, sb.Length);
		int end = Mathf.Clamp(isSelected ? Mathf.Max(mSelectionStart, mSelectionEnd) : sb.Length, 0, sb.Length);
		string before = mValue;
		sb.Remove(start, end - start);
		foreach (char ch in text)
		{
			if (ch == '\n' || ch == '\r')
			{
				Commit(sb.ToString(), start, before);
				before = mValue;
				Submit();
				sb = new StringBuilder(mValue);
				start = Mathf.Clamp(start, 0, sb.Length);
				continue;
			}
			if (characterLimit > 0 && sb.Length >= characterLimit) continue;
			char c = Validate(sb.ToString(), start, ch);
			if (c == 0) continue;
			sb.Insert(start++, c);
		}
		Commit(sb.ToString(), start, before);
	}
	void Commit(string v, int cursor, string before)
	{
		mValue = v;
		mSelectionStart = mSelectionEnd = Mathf.Clamp(cursor, 0, v.Length);
		if (v != before) ExecuteOnChange();
		UpdateLabel();
	}
	protected char Validate(string text, int pos, char ch)
	{
		if (onValidate != null) return onValidate(text, pos, ch);
		switch (validation)
		{
			case Validation.Integer: return ch >= '0' && ch <= '9' || ch == '-' && pos == 0 && !text.Contains("-") ? ch : (char)0;
			case Validation.Float: return ch >= '0' && ch <= '9' || ch == '-' && pos == 0 && !text.Contains("-") || ch == '.' && !text.Contains(".") ? ch : (char)0;
			case Validation.Alphanumeric: return char.IsLetterOrDigit(ch) && ch < 128 ? ch : (char)0;
			case Validation.Username: return char.IsLetterOrDigit(ch) && ch < 128 ? char.ToLowerInvariant(ch) : (char)0;
			case Validation.Name:
				if (char.IsLetter(ch)) return pos == 0 || text[pos - 1] == ' ' ? char.ToUpperInvariant(ch) : char.ToLowerInvariant(ch);
				return ch == ' ' && pos > 0 && text[pos - 1] != ' ' || ch == '\'' ? ch : (char)0;
		}
		return ch;
	}

	public void Submit()
	{
		if (!NGUITools.GetActive(this)) return;
		UIInput before = current;
		current = this;
		EventDelegate.Execute(onSubmit);
		current = before;
	}
	/// <summary>
	/// While the input is selected, NGUI also draws a caret and a selection highlight in
	/// caretColor. This stub only sets the label's text and colour, so caretColor is never read.
	/// </summary>
	public void UpdateLabel()
	{
		if (label == null) return;
		Init();
		bool empty = string.IsNullOrEmpty(mValue);
		if (empty && !isSelected) { label.text = mDefaultText; label.color = mDefaultColor; return; }
		label.text = inputType == InputType.Password ? new string('*', mValue.Length) : mValue;
		label.color = activeTextColor;
	}
	public void RemoveFocus() { isSelected = false; }
	protected void ExecuteOnChange()
	{
		if (current != null || !EventDelegate.IsValid(onChange)) return;
		current = this;
		EventDelegate.Execute(onChange);
		current = null;
	}
	protected virtual void OnSelect(bool selected)
	{
		Init();
		if (selected) { selection = this; mSelectionStart = mSelectionEnd = mValue.Length; }
		else if (selection == this) selection = null;
		UpdateLabel();
	}
	protected virtual void OnDisable() { if (isSelected) { selection = null; UICamera.selectedObject = null; } }
}

public class UIToggle : MonoBehaviour
{
	public static List<UIToggle> list = new List<UIToggle>();
	public static UIToggle current;
	public int group;
	public UIWidget activeSprite;
	public bool startsActive;
	public bool optionCanBeNone;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[NonSerialized] bool mIsActive = true;
	[NonSerialized] bool mStarted;

	public bool value
	{
		get => mStarted ? mIsActive : startsActive;
		set { if (!mStarted) startsActive = value; else if (group == 0 || value || optionCanBeNone) Set(value); }
	}
	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }
	void Start()
	{
		if (mStarted) return;
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}
	void OnClick() { if (enabled) value = !value; }
	void Set(bool state)
	{
		if (!mStarted) { mIsActive = startsActive = state; if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f; return; }
		if (mIsActive == state) return;
		if (group != 0 && state)
			foreach (var t in list.ToArray()) if (t != this && t != null && t.group == group) t.Set(false);
		mIsActive = state;
		if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
		if (current == null)
		{
			current = this;
			try { EventDelegate.Execute(onChange); } finally { current = null; }
		}
	}
}

public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;
	public Transform thumb;
	[SerializeField] protected UIWidget mFG;
	[SerializeField] protected float mValue = 1f;
	public int numberOfSteps;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public UIWidget foregroundWidget { get => mFG; set => mFG = value; }
	public float value
	{
		get => numberOfSteps > 1 ? Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1) : mValue;
		set
		{
			float before = this.value;
			mValue = Mathf.Clamp01(value);
			float now = this.value;
			// On each change NGUI also resizes a foreground that is not filled and moves the
			// thumb. This stub only updates the fillAmount of a Filled sprite and never moves
			// thumb.
			if (mFG is UIBasicSprite s && s.type == UIBasicSprite.Type.Filled) s.fillAmount = now;
			if (before != now && current == null)
			{
				current = this;
				try { EventDelegate.Execute(onChange); } finally { current = null; }
			}
		}
	}
}

// A finger pressed or dragged on the slider puts its value where the touch is along the foreground, left to right.
public class UISlider : UIProgressBar
{
	void OnPress(bool pressed) { if (pressed) SetFromTouch(); }
	void OnDrag(Vector2 delta) { SetFromTouch(); }
	void SetFromTouch()
	{
		Camera cam = UICamera.currentCamera;
		if (mFG == null || cam == null) return;
		Vector3[] c = mFG.worldCorners;
		// NGUI maps the touch through the bar's fill direction, so vertical and right-to-left
		// sliders work there, but this stub always reads the screen x only.
		float left = cam.WorldToScreenPoint(c[0]).x, right = cam.WorldToScreenPoint(c[2]).x;
		if (right != left) value = (UICamera.lastTouchPosition.x - left) / (right - left);
	}
}

public class UIScrollBar : UIProgressBar
{
	/// <summary>
	/// NGUI sizes the scroll bar's foreground from barSize, but this stub only stores it and never
	/// reads it.
	/// </summary>
	public float barSize = 1f;
}
