namespace FENSANOR.NGUI
{
	using System;
	using UnityEngine;

	/// <summary>
	/// Window with a title, a message and buttons; a button click reports the button's name through
	/// OnConfirmEvent and closes the popup.
	/// </summary>
	public class UIPopup : UIWindow
	{
		[SerializeField] protected UILabel _title;
		[SerializeField] protected UILabel _message;
		[SerializeField] protected UIButton[] _buttons;

		string _ownTitle, _ownMessage;
		string[] _ownButtons;

		public event Action<string> OnConfirmEvent;

		public string Message { get { return _message != null ? _message.text : null; } set { if (_message != null) _message.text = value; } }

		public override void MAwake()
		{
			base.MAwake();
			_ownTitle = _title != null ? _title.text : null;
			_ownMessage = _message != null ? _message.text : null;
			if (_buttons == null || _buttons.Length == 0)
				_buttons = GetComponentsInChildren<UIButton>(true);
			_ownButtons = new string[_buttons.Length];
			for (int i = 0; i < _buttons.Length; ++i)
			{
				UILabel label = _buttons[i].GetComponentInChildren<UILabel>(true);
				_ownButtons[i] = label != null ? label.text : null;
			}
			foreach (UIButton button in _buttons)
			{
				string buttonName = button.name;
				EventDelegate.Add(button.onClick, () => OnConfirmButton(buttonName));
			}
		}

		/// <summary>
		/// A null or empty title or message shows the view's own text (kept at awake), not an earlier
		/// caller's, since one popup window serves every caller; button texts go to the buttons in order,
		/// and a null, empty or missing one likewise shows the button's own text.
		/// </summary>
		public void Open(string inTitle, string inMessage, params string[] inButtons)
		{
			if (_title != null) _title.text = !string.IsNullOrEmpty(inTitle) ? inTitle : _ownTitle;
			if (_message != null) _message.text = !string.IsNullOrEmpty(inMessage) ? inMessage : _ownMessage;
			for (int i = 0; _buttons != null && i < _buttons.Length; ++i)
			{
				UILabel label = _buttons[i].GetComponentInChildren<UILabel>(true);
				string text = inButtons != null && i < inButtons.Length ? inButtons[i] : null;
				if (label != null) label.text = !string.IsNullOrEmpty(text) ? text : _ownButtons[i];
			}
			Open();
		}

		public void Close(bool invokeOnCloseImmediately)
		{
			Close(invokeOnCloseImmediately, !invokeOnCloseImmediately);
		}

		protected virtual void OnConfirmButton(string button)
		{
			Action<string> confirm = OnConfirmEvent;
			OnConfirmEvent = null;
			if (confirm != null)
				confirm(button);
			Close();
		}
	}
}
