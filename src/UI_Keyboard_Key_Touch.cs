/*
 * Turns raw NGUI touches into key events for up to five touches at once, each with its own slot in
 * parallel lists. Each frame it raycasts every touch onto a UI_Keyboard_Key and tracks which key
 * the touch is over and for how long. Keys fire when the touch leaves them or lifts. Holds drive
 * shift and the popup keys, and held backspace repeats. When the keyboard is closed, every slot
 * and any stale NGUI press state is cleared.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Keyboard_Key_Touch : MonoBehaviour
{
	UI_Keyboard_Key 						_lastPopupKey;
	/// <summary>
	/// Sets how many entries each per-touch list gets in Awake, and the loops in Update run over
	/// that many slots.
	/// </summary>
	int 									_touchCount 			= 5;

    public static UI_Keyboard_Key_Touch instance = null;

	List<UI_Keyboard_Key> 					_hoverKeys 				= new List<UI_Keyboard_Key>();
	List<UI_Keyboard_Key> 					_lastHoverKeys 			= new List<UI_Keyboard_Key>();
	List<float> 							_hoverKeysDownTime 		= new List<float>();
	List<float> 							_hoverKeysRepeatTime 	= new List<float>();
	List<float> 							_hoverKeysLastClickTime	= new List<float>();
	/// <summary>
	/// A non-letter key locks its touch, so sliding off it does not change the hovered key until
	/// the touch lifts.
	/// </summary>
	List<UI_Keyboard_Key> 					_lockedKeys 			= new List<UI_Keyboard_Key>();

	/// <summary>
	/// Holds the command of the first key the touch landed on, with null meaning no lock. A touch
	/// that starts on a letter can then only slide onto other letters.
	/// </summary>
	List<KeyboardKeyCommand?> 				_lockedKeyCommand 		= new List<KeyboardKeyCommand?>();

    public void Awake()
    {
        instance = this;
		for (int i = 0; i < _touchCount; i++)
		{
			_hoverKeys.Add(null);
			_lastHoverKeys.Add(null);
			_lockedKeys.Add(null);
			_hoverKeysDownTime.Add(0.0f);
			_hoverKeysRepeatTime.Add(0.0f);
			_hoverKeysLastClickTime.Add(0.0f);
			_lockedKeyCommand.Add(null);
		}
    }
	
	// Update is called once per frame
	public void Update ()
	{
		if (SingletonManagerBase<KeyboardManager>.instance == null)
		{
			return;
		}
		if (!SingletonManagerBase<KeyboardManager>.instance.KeyboardOpen)
		{
			for (int i = 0; i < _touchCount; i++)
			{
				// Clears this slot so no press carries over into the next time the keyboard opens.
				_hoverKeys[i]					= null;
				_lastHoverKeys[i]				= null;
				_lockedKeys[i]					= null;
				_hoverKeysDownTime[i]			= 0.0f;
				_hoverKeysRepeatTime[i]			= 0.0f;
				_hoverKeysLastClickTime[i]		= 0.0f;
				_lockedKeyCommand[i]			= null;

				UICamera.MouseOrTouch touch 	= GetTouch(i);
				if (touch != null)
				{
					if (touch.pressStarted)
					{
						touch.pressStarted 	= false;
						Dbg.LogWarning("Resetting PressStarted");
					}
					else if (touch.pressed != null)
					{
						touch.pressed 		= null;
						Dbg.LogWarning("Resetting Pressed");
					}
				}
			}
			return;
		}

		for (int i = 0, k = _touchCount; i < k; i++)
		{
			UI_Keyboard_Key key 					= TouchedKey(i);
			if (key != null)
			{
				if (key.keyInfo.command == KeyboardKeyCommand.InputField)
				{
					continue;
				}
			}
			// A touch that has lifted or moved off every key releases its lock.
			if (GetTouch(i).pressStarted == false || GetTouch(i).pressStarted == true && key == null)
			{
				_lockedKeys[i]								= null;
				_lockedKeyCommand[i]						= null;
			}

			// Runs when the hovered key changes and the touch is not locked.
			if (_hoverKeys[i] != key && _lockedKeys[i] == null)
			{
				if (_hoverKeys[i] != null)
				{
					_hoverKeys[i].ScaleDwn();
					if (_lastPopupKey != null && key != null && !key.keyInfo.isPopupKey)
					{
						_lastPopupKey.OnHoldRelease(10.0f);
						_lastPopupKey				= null;
					}
					if (_lockedKeyCommand[i] != null && key != null && key.keyInfo.command != _lockedKeyCommand[i])
					{
						_lastHoverKeys[i] 			= _hoverKeys[i];
						_hoverKeys[i]				= null;
					}

					// Keys fire on leaving or lifting, not on press. A non-holdable key clicks at
					// once. A holdable key reports a hold release after at least 0.1 s held; a
					// shorter tap is a double click if it comes within 0.25 s of the last tap in
					// this slot, otherwise a click.
					if (GetTouch(i).pressStarted == false || GetTouch(i).pressStarted == true && key == null)
					{
						if (!_hoverKeys[i].keyInfo.IsHoldable)
						{
							_hoverKeys[i].OnClick();
						}

						if (_lastPopupKey != null)
						{
							_lastPopupKey.OnHoldRelease(10.0f);
							_lastPopupKey			= null;
						}

						if (_hoverKeys[i].keyInfo.IsHoldable)
						{
							if (_hoverKeysDownTime[i] >= 0.1f)
							{
								_hoverKeys[i].OnHoldRelease(_hoverKeysDownTime[i]);
							}
							else
							{
								if (_hoverKeys[i].keyInfo.IsDoubleTappable && Time.realtimeSinceStartup - _hoverKeysLastClickTime[i] <= 0.25f)
								{
									_hoverKeys[i].OnDoubleClick();
								}
								else
								{
									_hoverKeys[i].OnClick();
								}
								_hoverKeysLastClickTime[i]  = Time.realtimeSinceStartup;
							}
						}
					}
				}
				_hoverKeysDownTime[i]			= 0.0f;
				_hoverKeysRepeatTime[i]			= 0.0f;
				if (key != null && _lockedKeyCommand[i] == null)
				{
					_lockedKeyCommand[i] 		= key.keyInfo.command;
				}

				if (_lockedKeys[i] == null || _lockedKeys[i] == key)
				{
					// A touch locked to the Letter command ignores non-letter keys it slides over.
					if (key == null || _lockedKeyCommand[i] != KeyboardKeyCommand.Letter || key.keyInfo.IsLetter)
					{
						_lastHoverKeys[i] 			= _hoverKeys[i];
						_hoverKeys[i]				= key;
						if (_hoverKeys[i] != null)
						{
							_hoverKeys[i].ScaleUp();
							if (_hoverKeys[i].keyInfo.IsLetter == false)
							{
								_lockedKeys[i]		= key;
							}
						}
					}
				}
				else
				{
					_lastHoverKeys[i] 			= _hoverKeys[i];
					_hoverKeys[i]				= null;
				}
			}
			else
			{
				// A locked holdable key keeps getting OnHold every frame once it has been down 0.1
				// s.
				if (_lockedKeys[i] != null && _lockedKeys[i].keyInfo.IsHoldable && _hoverKeysDownTime[i] >= 0.1f)
				{
					_lockedKeys[i].OnHold(_hoverKeysDownTime[i]);
				}

				if (_hoverKeys[i] != null)
				{
					// A popup key opens its popup after 0.5 s and is remembered so a later slide
					// or release can close it.
					if (_hoverKeys[i].keyInfo.IsPopup && _hoverKeysDownTime[i] >= 0.5f)
					{
						_hoverKeys[i].OnHold(_hoverKeysDownTime[i]);
						_lastPopupKey 			= _hoverKeys[i];
					}
					// A repeater starts after 0.25 s and then clicks each time 0.1 s of repeat
					// time builds up. At 60 fps that is roughly every sixth frame.
					if (_hoverKeys[i].keyInfo.IsRepeater && _hoverKeysDownTime[i] >= 0.25f)
					{
						_hoverKeysRepeatTime[i] += Time.deltaTime;
						if (_hoverKeysRepeatTime[i] >= 0.1f)
						{
							_hoverKeysRepeatTime[i] = 0.0f;
							_hoverKeys[i].OnClick();
						}
					}
				}

				if (_hoverKeys[i] != null || _lockedKeys[i] != null)
				{
					_hoverKeysDownTime[i] 		+= Time.deltaTime;
				}
			}
		}
	}

	UICamera.MouseOrTouch GetTouch(int inTouchID)
	{
		UICamera.MouseOrTouch touch 			= null;
		touch 									= UICamera.GetTouch(inTouchID);
		return touch;
	}

	/// <summary>
	/// By default it returns a key only while the touch is pressed, and with inReleased only once
	/// it has lifted. The key is found by raycasting from the touch position against the Keyboard
	/// and UIPopups layers and taking the UI_Keyboard_Key above the hit collider.
	/// </summary>
	UI_Keyboard_Key TouchedKey(int inTouchID, bool inReleased = false)
	{
		UICamera.MouseOrTouch touch 			= GetTouch(inTouchID);
		if (touch == null)
		{
			return null;
		}

		if (inReleased)
		{
			if (touch.pressStarted)
			{
				return null;
			}
		}
		else
		{
			if (!touch.pressStarted)
			{
				return null;
			}
		}
	
		Vector2			mousePos 						= touch.pos;
		Ray				mouseRay 						= UICamera.currentCamera.ScreenPointToRay((Vector3)mousePos);
		int 			layerMask 						= GetLayer.Keyboard();
				layerMask								= layerMask | GetLayer.UIPopups();
		RaycastHit 		hitInfo;
		if (Physics.Raycast(mouseRay, out hitInfo, Mathf.Infinity, layerMask))
		{
			UI_Keyboard_Key keyInfo 					= hitInfo.collider.gameObject.GetComponentInParent<UI_Keyboard_Key>();
			if (keyInfo != null)	
			{
				return keyInfo;
			}
		}

		return null;
	}
}
