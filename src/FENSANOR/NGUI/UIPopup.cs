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

		public event Action<string> OnConfirmEvent;

		public string Message { get { return _message != null ? _message.text : null; } set { if (_message != null) _message.text = value; } }

		public override void MAwake()
		{
			base.MAwake();
			if (_buttons == null || _buttons.Length == 0)
				_buttons = GetComponentsInChildren<UIButton>(true);
			foreach (UIButton button in _buttons)
			{
				string buttonName = button.name;
				EventDelegate.Add(button.onClick, () => OnConfirmButton(buttonName));
			}
		}

		/// <summary>
		/// Null or empty texts keep what the popup shows; button texts go to the buttons in order.
		/// </summary>
		public void Open(string inTitle, string inMessage, params string[] inButtons)
		{
			if (_title != null && !string.IsNullOrEmpty(inTitle)) _title.text = inTitle;
			if (_message != null && !string.IsNullOrEmpty(inMessage)) _message.text = inMessage;
			for (int i = 0; inButtons != null && _buttons != null && i < inButtons.Length && i < _buttons.Length; ++i)
			{
				UILabel label = _buttons[i].GetComponentInChildren<UILabel>();
				if (label != null && !string.IsNullOrEmpty(inButtons[i])) label.text = inButtons[i];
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
