/*
 * Lays out the action button grid in one of two ways, depending on whether the chat keyboard is
 * open: as a single column anchored to the chat keyboard background, or as a horizontal row under
 * a separate parent. A static key record links the window to a keyboard key, so opening from the
 * key swaps its icon and closing swaps it back.
 */
using UnityEngine;


public class UI_Window_Actions : global::FENSANOR.NGUI.UIWindow
{
    public UIGrid grid;
    public UnityEngine.Transform parentChatNotOpen;
    public UIWidget parentChatOpen;
    
    /// <summary>
    /// Static, so it outlives each window instance; it is non-null only while a window opened from
    /// a keyboard key is showing.
    /// </summary>
    static KeyboardKeyInfo _keyboardKeyInfo = null;

    protected override void OnOpen() 
    {
        base.OnOpen();
        if (SingletonManagerBase<KeyboardManager>.instance != null && SingletonManagerBase<KeyboardManager>.instance.IsOpen)
        {
            // attach this UI grid under chat background.
            if (SingletonManagerBase<KeyboardManager>.instance.chatchatKeyboardBackground != null)
            {
                Transform dad = SingletonManagerBase<KeyboardManager>.instance.chatchatKeyboardBackground.transform;
                // Anchors the parent to the chat background with zero offsets, except 121 on the
                // bottom edge.
                parentChatOpen.SetAnchor(dad);
                parentChatOpen.leftAnchor.absolute = 0;
                parentChatOpen.rightAnchor.absolute = 0;
                parentChatOpen.bottomAnchor.absolute = 121;
                parentChatOpen.topAnchor.absolute = 0;
            }
            grid.transform.parent = parentChatOpen.transform;
            grid.transform.localPosition = SharedUtils.Zero;
            grid.arrangement = UIGrid.Arrangement.Vertical;
            grid.maxPerLine = 1;
            grid.Reposition();
        }
        else
        {
            grid.transform.parent = parentChatNotOpen;
            grid.transform.localPosition = SharedUtils.Zero;
            grid.arrangement = UIGrid.Arrangement.Horizontal;
            // Without the chat keyboard, the grid lays out up to six buttons per line.
            grid.maxPerLine = 6;
            grid.Reposition();
        }
    }

    public static void OpenFromKeyboard(KeyboardKeyInfo inInfo)
    {
        Dbg.LogError("Actions Opened from keyboard");
        WindowManager.OpenWindow("Window_Actions", null);
        // Set after OpenWindow; inInfo must be non-null because its icon is changed right away.
        _keyboardKeyInfo = inInfo;
        _keyboardKeyInfo.skinIconID = KeyboardSkinID.MenuCloseIcon;
        SingletonManagerBase<KeyboardManager>.instance.ApplyActiveSkin();
    }

    public void BtnClicked_HostPVP()
    {
        UI_HUD.instance.Loading(true);
        WindowManager.OpenWindow("UI_Window_PVPGames", null);
    }


    protected override void OnClose() 
    {
        base.OnClose();
        // Only a keyboard-opened window restores the action icon, and clearing the field keeps a
        // later close from touching the key.
        if (_keyboardKeyInfo != null)
        {
            _keyboardKeyInfo.skinIconID = KeyboardSkinID.ActionIcon;
            SingletonManagerBase<KeyboardManager>.instance.ApplyActiveSkin();
            _keyboardKeyInfo = null;
        }
    }
}
