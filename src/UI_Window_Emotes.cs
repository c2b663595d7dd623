/*
 * Builds and places an emote picker. On wake it creates one button for each user emote in the
 * chart data and puts them all in one grid. Each time the window opens, the grid is moved: if the
 * keyboard is open, it goes into a two-per-line vertical layout anchored to the chat keyboard
 * background, and otherwise into a six-per-line horizontal layout under parentChatNotOpen. When
 * OpenFromKeyboard opens the window, it keeps the keyboard key and switches that key's icon to the
 * close icon. OnClose switches the icon back to the emote icon and drops the key, so the same key
 * opens and closes the picker.
 */
using UnityEngine;

using FENSANOR.NGUI;

public class UI_Window_Emotes : UIWindow
{
	//----------------------------------------------
	// Inspector
	//----------------------------------------------
	public UI_Btn_Emoticon		prefabEmote;
	public UIGrid				gridEmote;

	public Transform			parentChatNotOpen;
	public UIWidget				parentChatOpen;

	/// <summary>
	/// Static, so it is shared by every instance. Only OpenFromKeyboard sets it, and it is non-null
	/// only while a window opened from the keyboard key has not yet closed.
	/// </summary>
	private static KeyboardKeyInfo _keyboardKeyInfo;

	//----------------------------------------------
	// MonoBehaviour methods
	//----------------------------------------------
	public override void MAwake(){
		base.MAwake();
		// Buttons are spawned once per wake, not once per open, so OnOpen only rearranges children
		// that already exist.
		SpawnEmotes();
	}

	//----------------------------------------------
	// Window methods
	//----------------------------------------------
	protected override void OnOpen () {
		base.OnOpen ();

        if (SingletonManagerBase<KeyboardManager>.instance != null && SingletonManagerBase<KeyboardManager>.instance.IsOpen)
        {
			if(SingletonManagerBase<KeyboardManager>.instance.chatchatKeyboardBackground != null)
			{
				Transform t = SingletonManagerBase<KeyboardManager>.instance.chatchatKeyboardBackground.transform;
				// Anchoring to the keyboard background makes the open-chat container follow the
				// keyboard. The zero offsets keep it flush with the left, right and top edges.
				parentChatOpen.SetAnchor( t );
				parentChatOpen.leftAnchor.absolute = 0;
				parentChatOpen.rightAnchor.absolute = 0;
				parentChatOpen.bottomAnchor.absolute = 240; // this keeps the sprite from overlapping the chat window
				parentChatOpen.topAnchor.absolute = 0;
			}

            // Reparenting the grid carries every spawned button with it. The local position is
            // reset so the grid sits at the new parent's origin whatever its old offset was.
            gridEmote.transform.parent = parentChatOpen.transform;
            gridEmote.transform.localPosition = SharedUtils.Zero;
            gridEmote.arrangement = UIGrid.Arrangement.Vertical;
            gridEmote.maxPerLine = 2;
            // Reposition is called after arrangement and maxPerLine change so the buttons are laid
            // out again at once in the new shape.
            gridEmote.Reposition();
        }
        else
        {
            // With no keyboard open, the grid goes back under the fixed parent as a wide row of up
            // to six buttons per line.
            gridEmote.transform.parent = parentChatNotOpen;
            gridEmote.transform.localPosition = SharedUtils.Zero;
            gridEmote.arrangement = UIGrid.Arrangement.Horizontal;
            gridEmote.maxPerLine = 6;
            gridEmote.Reposition();
        }
    }

    public static void OpenFromKeyboard(KeyboardKeyInfo inInfo)
    {
        Dbg.LogError("Emotes Opened from keyboard");
        // The window is opened before the key is stored. The key's icon is then changed, and
        // ApplyActiveSkin refreshes the keyboard so the new icon shows.
        WindowManager.OpenWindow("Window_Emotes", null);

        _keyboardKeyInfo = inInfo;
        // This changes the caller's key object itself, not a copy, which is why OnClose can
        // restore it later through the stored reference.
        _keyboardKeyInfo.skinIconID = KeyboardSkinID.MenuCloseIcon;
        SingletonManagerBase<KeyboardManager>.instance.ApplyActiveSkin();
    }

    protected override void OnClose()
    {
        base.OnClose();
        // The field is null when the window was opened some other way, and then the keyboard is
        // left untouched.
        if (_keyboardKeyInfo != null)
        {
            _keyboardKeyInfo.skinIconID = KeyboardSkinID.EmoteIcon;
            SingletonManagerBase<KeyboardManager>.instance.ApplyActiveSkin();
            // Clearing the field stops a later close of a window opened elsewhere from resetting a
            // key it never changed.
            _keyboardKeyInfo = null;
        }
    }

    //----------------------------------------------
    // Private methods
    //----------------------------------------------
    private void SpawnEmotes(){
		// The count is read again on each pass over the shared emote list. An empty list leaves
		// the grid with no buttons.
		for(int i = 0; i < ChartDataObject<AvatarEmoteDef, AvatarEmoteChartData>.instance.AvatarUserEmoteList.Count; i++){
			AvatarEmoteDef def = ChartDataObject<AvatarEmoteDef, AvatarEmoteChartData>.instance.AvatarUserEmoteList[i];
			SpawnEmote( def );
		}

		// This asks the grid to lay out the new children rather than doing it in this call.
		gridEmote.repositionNow = true;
		InitTweens();
	}

	private void SpawnEmote( AvatarEmoteDef inDef ){
		UI_Btn_Emoticon	btn	= SharedUtils.Instance(prefabEmote) as UI_Btn_Emoticon;
		btn.transform.parent		= gridEmote.transform;
		btn.transform.localPosition	= SharedUtils.Zero;
		btn.transform.localRotation	= SharedUtils.Identity;
		// Each button starts at zero scale, so it is not visible until something scales it up.
		btn.transform.localScale	= SharedUtils.Zero;
		// The object is named after the emote definition, so each child in the grid can be told
		// apart by emote name.
		btn.gameObject.name			= inDef.defName;

		btn.Setup( inDef, this );
	}

	//----------------------------------------------
	// Events
	//----------------------------------------------
	public void BtnClicked_Close(){
        Close();
	}
}
