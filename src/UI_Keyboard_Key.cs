/*
 * Drives one on-screen key. Setup binds a KeyboardKeyInfo and caches the sprite depths and label
 * color, and ApplySkin then styles the key from a UI_Keyboard_Skin. UI_Keyboard_Key_Touch later
 * calls OnClick, OnHold, OnHoldRelease and ScaleUp or ScaleDwn, which forward to the static
 * KeyboardManager methods and play the press tweens. A key with the InputField command becomes an
 * inline chat field instead. Holding a popup key builds child keys from its popup list and
 * destroys them on release.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class UI_Keyboard_Key : MonoBehaviour
{
	public UISprite 			bgSprite;
	public UILabel 				label;
	public UISprite 			textureSprite;
	public UIButton 			button;
	public BoxCollider 		boxCollider;
	public Transform			scale;
	[System.NonSerialized]
	public KeyboardKeyInfo 		keyInfo;
	public UI_Keyboard_Skin 	keySkin;

	/// <summary>
	/// Depth and color caches filled by Setup, so ScaleDwn can restore what ScaleUp raised.
	/// </summary>
	float 						_holdScale;
	int 						_bgDepth;
	int 						_labelDepth;
	int 						_textureDepth;
	Color						_defaultLabelColor;
	bool 						_isShiftKey;
	bool						_isTexture;
	bool 						_isInput;
	/// <summary>
	/// True for keys that only play the special tap-scale tween and never change depth or color.
	/// </summary>
	bool						_isSpecialCommand;
	Color 						_colorKeyPressed;
	Color 						_colorInlineInputText;
	UIInputAJ 					_input;

	#region PopUp
	[Header("Popup Keys")]
	public GameObject 			groupPopupKeys;
	public UITable 				gridPopupKeys;
	bool 						_popupKeysOn;
	public UISprite				spritePopupKeysBG;
	#endregion


	public void ResizeHeight(float inHeight)
	{
		bgSprite.height 				= (int) inHeight;
		// The icon sprite is kept 20 units shorter than the background, so a height of 100 gives
		// an icon of 80.
		textureSprite.height 			= (int) inHeight - 20;
	}

	public void ResizeWidth(float inWidth)
	{
		float oldWidth 				= bgSprite.width;

		bgSprite.width 									= (int) inWidth;
		// Integer division, so a width of 141 puts the background at local x -70.
		bgSprite.transform.localPosition 				= new Vector3(-bgSprite.width / 2, 0f, 0f);

		UIRoot root										= GetComponentInParent<UIRoot>();
		TweenPosition tweenPosition 					= bgSprite.GetComponent<TweenPosition>();;
		// Both ends of the background's position tween get the new x, so the tap tween does not
		// snap it back to the old offset.
		tweenPosition.from.x 							= bgSprite.transform.localPosition.x;
		tweenPosition.to.x 								= bgSprite.transform.localPosition.x;

		// The transform moves by half the width change, scaled by the root, while the background's
		// local x moves the other way: growing from 100 to 140 shifts the transform +20 root units
		// and the background from -50 to -70.
		transform.position 				= transform.position + new Vector3((bgSprite.width - oldWidth) / 2 * root.transform.localScale.x, 0f);
	
		label.width 									= bgSprite.width - 30;

		boxCollider.size 								= new Vector3(bgSprite.width, bgSprite.height, 1.0f);

		textureSprite.width 	= (int) inWidth;
	}

	public void Setup(KeyboardKeyInfo inKeySetup)
	{
		keyInfo 					= inKeySetup;
		label.text 					= keyInfo.keyString;
		_bgDepth 					= bgSprite.depth;
		_labelDepth 				= label.depth;
		_textureDepth 				= textureSprite.depth;
		_defaultLabelColor 			= label.color;
		// Popup keys keep the collider size of their prefab.
		if (!keyInfo.isPopupKey)
		{
			boxCollider.size = new Vector3(bgSprite.width, bgSprite.height, 1.0f);
		}

		name 						= "Keyboard Key (" + keyInfo.keyString + ")";
		_isShiftKey 				= keyInfo.command == KeyboardKeyCommand.Shift;

		#region Inline Input
		// For inline input, a UIInputAJ is added to the collider object and registered as
		// KeyboardManager.chatInputField. Submit and change events are routed to the manager, and
		// the key is restyled as a left-aligned text field.
		_isInput 							= inKeySetup.command == KeyboardKeyCommand.InputField;
		if (_isInput)
		{
            // Pulling the collider to z -1 puts it in front of the key's other colliders.
            boxCollider.transform.localPosition = new Vector3(0f, 0f, -1f);
			_input 							= boxCollider.gameObject.AddComponent<UIInputAJ>();
			_input.label 					= label;
			_input.label.effectStyle 		= UILabel.Effect.None;
			_input.Init();
			_input.returnType				= KeyboardReturnType.Submit;	
			_input.keyboardType				= KeyboardType.Chat;
			KeyboardManager.chatInputField 	= _input;
			_input.text 					= string.Empty;
			EventDelegate.Add(_input.onSubmit, delegate
			{
				SingletonManagerBase<KeyboardManager>.instance.OnSubmitChat();
			});
			EventDelegate.Add(_input.onChange, delegate
			{
				SingletonManagerBase<KeyboardManager>.instance.OnChatInputChanged(CommunicationMethod.Chat);
			});
			bgSprite.height 						= 50;
			bgSprite.flip 							= UIBasicSprite.Flip.Nothing;
			label.text 								= string.Empty;
			label.alignment 						= NGUIText.Alignment.Left;
			SharedUtils.SetActiveUI(label.gameObject, true);
		}
		#endregion

		// Keys that are not letters, that use an icon, or whose label is empty are treated as
		// special commands.
		_isSpecialCommand 				= (!inKeySetup.IsLetter || _isTexture || (inKeySetup.IsLetter && label.text == string.Empty));
    }

	public void OnHoldRelease(float inHoldTime)
	{
		KeyboardManager.KeyHoldRelease(keyInfo, inHoldTime);
		if (keyInfo.IsPopup)
		{
			ClearPopupKeys();
		}
	}

	public void OnHold(float inHoldTime)
	{
		KeyboardManager.KeyHold(keyInfo, inHoldTime);
		if (keyInfo.IsPopup)
		{
			ShowPopupKeys();
		}
	}

	public void OnClick()
	{
		KeyboardManager.KeyPress(keyInfo);
	}

	public void OnDoubleClick()
	{
		KeyboardManager.DoubleKeyPress(keyInfo);
	}

	/// <summary>
	/// Used for presses that do not come from touch: the key scales up at once, is sent to
	/// KeyboardManager with an explicit shift flag, and scales back down after two end-of-frame
	/// waits.
	/// </summary>
	public void SimulateClick(bool inShifted)
	{
		StartCoroutine(SimulateClickRoutine());
		ScaleUp();
		KeyboardManager.KeyPress(keyInfo, inShifted);
	}

	IEnumerator SimulateClickRoutine()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		ScaleDwn();
	}

	public void ScaleUp()
	{
		if (!_isSpecialCommand)
		{
			// Depths of 100 to 102 lift the pressed key above its neighbours while its tap tweens
			// play.
			bgSprite.depth 								= 100;
			label.depth 								= 101;
			textureSprite.depth 						= 102;
			label.color 								= _colorKeyPressed;

			UIUtils.PlayTweenGroup(gameObject, UIUtils.TweenGroupID.Keyboard_Key_TapDown);
			UIUtils.PlayTweenGroup(gameObject, UIUtils.TweenGroupID.Keyboard_Key_TapScale);
		}
		else
		{
			UIUtils.PlayTweenGroup(gameObject, UIUtils.TweenGroupID.Keyboard_Key_TapScaleSpecial);
		}
	}

	public void ScaleDwn()
	{
		if (!_isSpecialCommand)
		{
			bgSprite.depth 								= _bgDepth;
			label.depth 								= _labelDepth;
			textureSprite.depth 						= _textureDepth;
			label.color 								= _defaultLabelColor;

			UIUtils.PlayTweenGroup(gameObject, UIUtils.TweenGroupID.Keyboard_Key_TapDown, false);
			UIUtils.PlayTweenGroup(gameObject, UIUtils.TweenGroupID.Keyboard_Key_TapScale, false);
		}
		else
		{
			UIUtils.PlayTweenGroup(gameObject, UIUtils.TweenGroupID.Keyboard_Key_TapScaleSpecial, false);
		}
	}

	public void SetShiftState(bool inShiftState)
	{
		// The label switches between keyString and keyString_alt with the shift state, except on
		// the shift key itself and on icon keys.
		if (!_isShiftKey && !_isTexture)
		{
			if (inShiftState)
			{
				label.text 	= keyInfo.keyString_alt;
			}
			else
			{
				label.text 	= keyInfo.keyString;
			}
		}
	}

	public void ApplySkin(UI_Keyboard_Skin inSkin)
	{
		keySkin 					        = inSkin;
		bgSprite.atlas 				        = inSkin.skinAtlas;
		bgSprite.spriteName 		        = inSkin.GetTextureForSkinID(KeyboardSkinID.KeyBackground).name;
		_defaultLabelColor 			        = inSkin.colorKeyDefault;
		label.color 				        = _defaultLabelColor;
		_colorKeyPressed 			        = inSkin.colorKeyPressed;
		label.effectColor 			        = inSkin.colorKeyOutline;
		// A key that has a skin icon shows the icon sprite and hides its label, and any other key
		// does the reverse.
		_isTexture					        = keyInfo.skinIconID != KeyboardSkinID.None;
		SharedUtils.SetActiveUI(textureSprite.gameObject, _isTexture);
		SharedUtils.SetActiveUI(label.gameObject, !_isTexture);
		if (_isTexture)
		{
			textureSprite.atlas 	= inSkin.skinAtlas;
			textureSprite.spriteName = inSkin.GetTextureForSkinID(keyInfo.skinIconID).name;
		}
		#region Inline input
		// The inline input key overrides the normal styling with the text-field background, a
		// visible label and the skin's caret color.
		if (_input != null)
		{
			bgSprite.spriteName 				= inSkin.GetTextureForSkinID(KeyboardSkinID.TextField).name;
			SharedUtils.SetActiveUI(textureSprite.gameObject, false);
			SharedUtils.SetActiveUI(label.gameObject, true);

			_colorInlineInputText 				= inSkin.colorInlineInputText;
			_input.activeTextColor				= Color.white;
			_input.caretColor 					= _colorInlineInputText;
		}
		#endregion
	}

	#region Popup Keys
	void ShowPopupKeys()
	{
		// Does nothing while shift is on or when the key has no popup grid.
		if (gridPopupKeys != null && !SingletonManagerBase<KeyboardManager>.instance.shiftState)
		{
			int count 											= keyInfo.popupKeyList.Count;

			spritePopupKeysBG.width								= 220;
			float height										= (float) count / 2;
			// The background is 220 wide, with 110 per row of two keys: 3 or 4 popup entries both
			// give 2 rows, so a height of 220.
			spritePopupKeysBG.height							= Mathf.RoundToInt(height) * 110;

			// A key with a local x below 100 has its popup group moved to local x 110.
			if (gameObject.transform.localPosition.x < 100.0f)
			{
				groupPopupKeys.transform.localPosition 			= new Vector3(110.0f, groupPopupKeys.transform.localPosition.y, groupPopupKeys.transform.localPosition.z);
			}

			// OnHold arrives every frame while the key is held, so the flag stops the popup keys
			// from being created more than once.
			if (!_popupKeysOn)
			{
				for (int i = 0; i < count; i++)
				{
					UI_Keyboard_Key key 						= SharedUtils.Instance(SingletonManagerBase<KeyboardManager>.instance.keyPrefabPopup) as UI_Keyboard_Key;
					key.transform.parent 						= gridPopupKeys.transform;
					key.transform.localPosition 				= SharedUtils.Zero;
					key.transform.localScale 					= SharedUtils.One;
					key.gameObject.SetLayerRecursively(gridPopupKeys.gameObject.layer);
					KeyboardKeyInfo keyInfo 					= new KeyboardKeyInfo();
					keyInfo.keyString							= this.keyInfo.popupKeyList[i];
					keyInfo.command 							= KeyboardKeyCommand.Letter;
					keyInfo.sizeMult 							= 1.0f;
					// isPopupKey marks these keys so that sliding onto them does not close the
					// popup, and so that Setup leaves their collider size alone.
					keyInfo.isPopupKey 							= true;
					key.Setup(keyInfo);
					key.ApplySkin(keySkin);
				}

				gridPopupKeys.repositionNow 					= true;
			}
			SharedUtils.SetActiveUI(groupPopupKeys, true);
			// Hides this key's own label while its popup is shown.
			SharedUtils.SetActiveUI(label.gameObject, keyInfo.isPopupKey);
			_popupKeysOn 										= true;
		}
	}

	void ClearPopupKeys()
	{
		if (gridPopupKeys != null)
		{
			for (int i = 0; i < gridPopupKeys.transform.childCount; i++)
			{
				Transform key 	= gridPopupKeys.transform.GetChild(i);
				// NOTE: work-around for bug where children of a grid are only "deactivated", not "destroyed"
				Object.Destroy(key.gameObject);
			}

			SharedUtils.SetActiveUI(groupPopupKeys, false);
			SharedUtils.SetActiveUI(label.gameObject, !keyInfo.isPopupKey);
			_popupKeysOn 	= false;
		}
	}
	#endregion
}
