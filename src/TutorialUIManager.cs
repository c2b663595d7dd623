using System.Collections;
using System.Collections.Generic;
using FENSANOR.NGUI;
using UnityEngine;

/// <summary>
/// Drives the tutorial's on-screen guidance. It locks the HUD buttons, unlocks them one at a time,
/// and moves one shared focus circle and arrow onto the control the player should use next.
/// </summary>
public class TutorialUIManager : MonoBehaviour
{
    //PUBLIC FIELDS
    #region
    public UIButton skipBtn;
    public GameObject customizationGUI;
    public Transform peckHolder;
    public GameObject textBubble;
    public UIButton nextBtn;
    public PeckTracker peckTracker;
    public GameObject FocusCircle, FocusArrow;
    [RootSelector("Focus Circle Sound", "AudioChartData")]
    public string focusCircleSound;
    [RootSelector("Focus Arrow Sound", "AudioChartData")]
    public string focusArrowSound;
    #endregion

    /// <summary>
    /// Buttons the tutorial holds disabled. Enable*Btn removes a button from this list and
    /// Disable*Btn adds it back, so later DisableHudButtons calls leave unlocked buttons alone.
    /// </summary>
    private List<UIButton> HUDButtons = new List<UIButton>();
    /// <summary>
    /// Ring menus opened by the tab steps, kept so a later step can close them. Entries are never
    /// removed here.
    /// </summary>
    private List<FENSANOR.NGUI.UIRingMenu> activeRingMenus = new List<FENSANOR.NGUI.UIRingMenu>();
    private Actor customizationPeck;
    /// <summary>
    /// Kept so a new line of dialogue, or a click on the exit button, can stop the clip still
    /// playing.
    /// </summary>
    private RuntimeAudioObject currentDialogue = null;

    public void Initialize()
    {
        // The HUD may not exist yet, so the coroutine waits for it before collecting and disabling
        // its buttons.
        StartCoroutine(InitHudColliders());
        // Whenever this message is dispatched, every button still in HUDButtons is disabled again.
        MessageDispatcher.AddListener(EventID.OnHUDToggleColliders, DisableHudButtons);
        MakeCustomizationPeck();
    }

    #region UI Configuring
    /// <summary>
    /// Loads the skip button into the HUD.
    /// </summary>
    /// <param name="startOfScene">Is this being called at the start of the scene?</param>
    public void ShowSkipBtn(bool startOfScene = true)
    {
        if (skipBtn != null)
        {
            // Reparenting under the HUD's bottom-right group makes the local positions below
            // relative to that group.
            skipBtn.transform.parent = UI_HUD.instance.transform.FindChildByName("botRight_grp");
            skipBtn.transform.localScale = new Vector3(0.8f, 0.8f, 1);
            // Mid-scene the button starts at x 200 and tweens in. At scene start it is placed at x
            // -250 directly.
            if (!startOfScene)
            {
                skipBtn.transform.localPosition = new Vector3(200, 375, 0);
                skipBtn.GetComponent<TweenPosition>().PlayForward();
            }
            else
            {
                skipBtn.transform.localPosition = new Vector3(-250, 375, 0);
                SharedUtils.SetActiveUI(skipBtn.transform, false);
                SharedUtils.SetActiveUI(skipBtn.transform, true);

                // The click handler is added only on the start-of-scene path, so later calls with
                // false do not add it again.
                skipBtn.onClick.Add(new EventDelegate(TutorialManager.instance.SkipTutorial));
            }
        }
    }

    /// <summary>
    /// Turns on the PeckTracker indicator.
    /// </summary>
    /// <param name="peck">The peck the player will seek</param>
   public void StartPeckTracker(Peck peck)
    {
        peckTracker.setTarget(peck.transform);
        peckTracker.toggleTracking(true);
    }

    /// <summary>
    /// Hides the PeckTracker.
    /// </summary>
    public void StopPeckTracker()
    {
        peckTracker.toggleTracking(false);
    }

    /// <summary>
    /// Enables the avatar button and adds a delegate to the TutorialManager.
    /// </summary>
    public void EnableAvatarBtn()
    {
        UIButton currentBtn = UI_HUD.instance.avatarButton;
        // Once out of the list, this button stays enabled when the HUD buttons are disabled again.
        HUDButtons.Remove(currentBtn);
        currentBtn.isEnabled = true;
        currentBtn.onClick.Add(new EventDelegate(TutorialManager.instance.OnAvatarBtnPressed));

        UIUtils.PlayTweenGroup(UI_HUD.instance.gameObject, 2000, true, bDiscardIfPlaying: true);
        HighlightAvatarIcon();
    }

    /// <summary>
    /// Disables the avatar button and removes the delegate to the TutorialManager.
    /// </summary>
    public void DisableAvatarBtn()
    {
        UIButton currentBtn = UI_HUD.instance.avatarButton;
        HUDButtons.Add(currentBtn);
        currentBtn.isEnabled = false;
        // A new EventDelegate for the same method is passed here. NGUI matches delegates by target
        // and method, so this removes the handler added in EnableAvatarBtn.
        currentBtn.onClick.Remove(new EventDelegate(TutorialManager.instance.OnAvatarBtnPressed));
    }

    /// <summary>
    /// Enables the emote button and adds a delegate to the TutorialManager.
    /// </summary>
    public void EnableEmoteBtn()
    {
        var currentBtn = UI_HUD.instance.emoteButton;
        HUDButtons.Remove(currentBtn);
        currentBtn.isEnabled = true;
        UIUtils.PlayTweenGroup(UI_HUD.instance.gameObject, 2001, true, bDiscardIfPlaying: true);
        HighlightEmoteIcon();
        // Emote completion arrives through the avatar's OnEmote event, not a button click.
        // DisableEmoteBtn must unsubscribe this same handler.
        Avatar_Local.instance.OnEmote += TutorialManager.instance.OnPlayerEmote;
    }

    /// <summary>
    /// Disables the emote button and removes the delegate to the TutorialManager.
    /// </summary>
    public void DisableEmoteBtn()
    {
        var currentBtn = UI_HUD.instance.emoteButton;
        HUDButtons.Add(currentBtn);
        currentBtn.isEnabled = false;
        Avatar_Local.instance.OnEmote -= TutorialManager.instance.OnPlayerEmote;
    }

    /// <summary>
    /// Enables the currency button and adds a delegate to the TutorialManager.
    /// </summary>
    public void EnableCurrencyBtn()
    {
        var currentBtn = UI_HUD.instance.currencyButton;
        HUDButtons.Remove(currentBtn);
        currentBtn.isEnabled = true;
        UIUtils.PlayTweenGroup(UI_HUD.instance.gameObject, 2002, true, bDiscardIfPlaying: true);
        HighlightCurrencyIcon();
        currentBtn.onClick.Add(new EventDelegate(TutorialManager.instance.OnCurrencyChecked));
    }

    /// <summary>
    /// Disables the currency button and removes the delegate to the TutorialManager.
    /// </summary>
    public void DisableCurrencyBtn()
    {
        var currentBtn = UI_HUD.instance.currencyButton;
        HUDButtons.Add(currentBtn);
        currentBtn.isEnabled = false;
        currentBtn.onClick.Remove(new EventDelegate(TutorialManager.instance.OnCurrencyChecked));
    }

    /// <summary>
    /// Highlights and readies the necessary avatar customization elements of the UI.
    /// </summary>
    public void PrepareCustomizationMenu()
    {
        // Runs as a coroutine because the avatar customizer may not exist yet when this is called.
        StartCoroutine(WaitAndPrepareCustomizationMenu());
    }
    #endregion //UI COnfiguring

    #region Peck interaction
    /// <summary>
    /// Executes the peck's speech and displays it to the player.
    /// </summary>
    /// <param name="dialogue">The chat to be played</param>
    /// <param name="isLastMessage">Is this the last chat the peck should say?</param>
    public IEnumerator DoPeckUIChat(DialogueItem dialogue, bool isLastMessage = false)
    {
        // Stops the previous clip so that two lines of dialogue never overlap.
        if (currentDialogue != null)
            currentDialogue.Stop();
        
        textBubble.SetActive(true);

        if (isLastMessage)
        {
            // On the last message the first button under the customization GUI is hidden and the
            // bubble is set to 270 high. The player then leaves through the exit button.
            customizationGUI.GetComponentInChildren<UIButton>().gameObject.SetActive(false);
            textBubble.transform.FindChild("bg").GetComponent<UITexture>().height = 270;
            EnableExitButton();
        }

        UILabel label = customizationGUI.GetComponentInChildren<UILabel>();
        label.text = LocalizationChartData.GetString(dialogue.textID);
        currentDialogue = AudioManager.instance.PlaySound(dialogue.audioID);
        customizationPeck.PlayAnim("Talk");
        
        // Talk plays until the clip has played once. Then the peck returns to Idle and the caller
        // waits another half second.
        yield return SYBEVAN.instance.StartCoroutine(currentDialogue.WaitForOnePlay());
        customizationPeck.PlayAnim("Idle");
        yield return new WaitForSeconds(0.5f);
    }
    #endregion

    #region Customization Menu Interaction
    /// <summary>
    /// Highlights and readies the color tab.
    /// </summary>
    private void OpenColorTab()
    {
        // Both color wheels share one handler. OnColorWheelOpened removes it from both, so opening
        // either wheel first ends this step.
        UI_AvatarCustomizer.instance.m_colorWheel_Color1.RingMenu.OpenButton.onClick.Add(new EventDelegate(OnColorWheelOpened));
        UI_AvatarCustomizer.instance.m_colorWheel_Color2.RingMenu.OpenButton.onClick.Add(new EventDelegate(OnColorWheelOpened));
        HighlightPrimaryColor();
        // Registered so that OpenEyeTab or OpenFurTab can close these menus later.
        activeRingMenus.AddRange(new List<UIRingMenu>(UI_AvatarCustomizer.instance.m_colorGroup.GetComponentsInChildren<UIRingMenu>()));
    }

    /// <summary>
    /// Highlights and readies the eye tab.
    /// </summary>
    public IEnumerator OpenEyeTab()
    {
        // Menus from the previous tab are closed before switching tabs.
        CloseRingMenus();
        
        //Wait for the appropriate game object to come into existence
        UIButton tabBtn = UI_AvatarCustomizer.instance.m_eyesTab.GetComponentInParent<UIButton>();
        // The tab button may not be in the parent chain yet. This polls once per frame until it is
        // found.
        while (tabBtn == null)
        {
            yield return null;
            tabBtn = UI_AvatarCustomizer.instance.m_eyesTab.GetComponentInParent<UIButton>();
        }

        // Re-enabled here because WaitAndPrepareCustomizationMenu disabled this tab.
        UI_AvatarCustomizer.instance.m_eyesTab.GetComponentInParent<UIButton>().isEnabled = true;
        UI_AvatarCustomizer.instance.TabClicked_Eyes();

        //Wait for the elements to be loaded into view before proceeding to the next step
        UIRingMenu[] menus = UI_AvatarCustomizer.instance.m_eyesGroup.GetComponentsInChildren<UIRingMenu>();
            // The ring menus only appear after the tab click, so this waits until at least one
            // exists before registering them.
            while (menus.Length == 0)
            {
                yield return null;
                menus = UI_AvatarCustomizer.instance.m_eyesGroup.GetComponentsInChildren<UIRingMenu>();
            }

        activeRingMenus.AddRange(new List<UIRingMenu>(menus));
    }

    /// <summary>
    /// Highlights and readies the fur tab.
    /// </summary>
    public IEnumerator OpenFurTab()
    {
        // Same sequence as OpenEyeTab, applied to the patterns tab.
        CloseRingMenus();

        //Wait for the appropriate game object to come into existence
        UIButton tabBtn = UI_AvatarCustomizer.instance.m_patternsTab.GetComponentInParent<UIButton>();
        while (tabBtn == null)
        {
            yield return null;
            tabBtn = UI_AvatarCustomizer.instance.m_patternsTab.GetComponentInParent<UIButton>();
        }

        UI_AvatarCustomizer.instance.m_patternsTab.GetComponentInParent<UIButton>().isEnabled = true;
        UI_AvatarCustomizer.instance.TabClicked_Patterns();

        //Wait for the elements to be loaded into view before proceeding to the next step
        UIRingMenu[] menus = UI_AvatarCustomizer.instance.m_patternsGroup.GetComponentsInChildren<UIRingMenu>();
        // Polls once per frame until the patterns group has created its ring menus.
        while (menus.Length == 0)
        {
            yield return null;
            menus = UI_AvatarCustomizer.instance.m_patternsGroup.GetComponentsInChildren<UIRingMenu>();
        }
        
        activeRingMenus.AddRange(new List<UIRingMenu>(menus));
    }

    private void HighlightAvatarIcon()
    {
        // Unlike the other highlights, these are placed by world position and are not reparented,
        // so they do not follow the button if it moves.
        FocusCircle.transform.position = UI_HUD.instance.avatarButton.transform.position;
        FocusCircle.SetActive(true);

        FocusArrow.transform.position = UI_HUD.instance.avatarButton.transform.position;
        // Arrow rotation about z for each target: avatar and emote -180, primary color 90, exit
        // -90, currency 0.
        FocusArrow.transform.eulerAngles = new Vector3(0, 0, -180);
        FocusArrow.SetActive(true);

        // Both cues play every time a highlight is shown.
        AudioManager.instance.PlaySound(focusCircleSound);
        AudioManager.instance.PlaySound(focusArrowSound);
    }

    /// <summary>
    /// Assists the player by highlighting the item that needs to be changed.
    /// </summary>
    private void HighlightPrimaryColor()
    {
        // Parenting and then zeroing the local position puts the circle at the wheel's origin and
        // makes it follow the wheel.
        FocusCircle.transform.parent = UI_AvatarCustomizer.instance.m_colorWheel_Color1.transform;
        FocusCircle.transform.localPosition = Vector3.zero;
        FocusCircle.SetActive(true);

        // The arrow sits at the group background's origin, not on the wheel that the circle marks.
        FocusArrow.transform.parent = UI_AvatarCustomizer.instance.groupBackground.transform;
        FocusArrow.transform.localPosition = Vector3.zero;
        FocusArrow.transform.eulerAngles = new Vector3(0, 0, 90);
        FocusArrow.SetActive(true);

        AudioManager.instance.PlaySound(focusCircleSound);
        AudioManager.instance.PlaySound(focusArrowSound);
    }

    /// <summary>
    /// Assists the player by highlighting the item that needs to be changed.
    /// </summary>
    public void EnableExitButton()
    {
        var exitBtn = UI_AvatarCustomizer.instance.customizeCloseBtn.GetComponent<UIButton>();
        exitBtn.isEnabled = true;
        exitBtn.onClick.Add(new EventDelegate(TutorialManager.instance.OnExitCustomization));
        // The lambda reads currentDialogue at click time, so it stops whichever line is playing
        // then.
        exitBtn.onClick.Add(new EventDelegate(() => { currentDialogue.Stop();}));
        CloseRingMenus();
        HighlightExitButton();
    }

    /// <summary>
    /// Highlights the exit button.
    /// </summary>
    private void HighlightExitButton()
    {
        FocusCircle.transform.parent = UI_AvatarCustomizer.instance.customizeCloseBtn.transform;
        FocusCircle.transform.localPosition = Vector3.zero;
        FocusCircle.SetActive(true);

        FocusArrow.transform.parent = UI_AvatarCustomizer.instance.customizeCloseBtn.transform;
        FocusArrow.transform.localPosition = Vector3.zero;
        FocusArrow.transform.eulerAngles = new Vector3(0, 0, -90);
        FocusArrow.SetActive(true);

        AudioManager.instance.PlaySound(focusCircleSound);
        AudioManager.instance.PlaySound(focusArrowSound);
    }

    /// <summary>
    /// Assists the player by highlighting the item that needs to be changed.
    /// </summary>
    private void HighlightEmoteIcon()
    {
        FocusCircle.transform.parent = UI_HUD.instance.emoteButton.transform;
        FocusCircle.transform.localPosition = Vector3.zero;
        FocusCircle.SetActive(true);

        FocusArrow.transform.parent = UI_HUD.instance.emoteButton.transform;
        FocusArrow.transform.localPosition = Vector3.zero;
        FocusArrow.transform.eulerAngles = new Vector3(0, 0, -180);
        FocusArrow.SetActive(true);

        AudioManager.instance.PlaySound(focusCircleSound);
        AudioManager.instance.PlaySound(focusArrowSound);
    }

    /// <summary>
    /// Assists the player by highlighting the item that needs to be changed.
    /// </summary>
    private void HighlightCurrencyIcon()
    {
        FocusCircle.transform.parent = UI_HUD.instance.currencyButton.transform;
        FocusCircle.transform.localPosition = Vector3.zero;
        FocusCircle.SetActive(true);

        FocusArrow.transform.parent = UI_HUD.instance.currencyButton.transform;
        FocusArrow.transform.localPosition = Vector3.zero;
        FocusArrow.transform.eulerAngles = new Vector3(0, 0, 0);
        FocusArrow.SetActive(true);

        AudioManager.instance.PlaySound(focusCircleSound);
        AudioManager.instance.PlaySound(focusArrowSound);
    }

    public void HideFocusElements()
    {
        // Detaching them means they no longer follow, or get destroyed with, the control they last
        // highlighted.
        FocusCircle.transform.parent = null;
        FocusCircle.SetActive(false);

        FocusArrow.transform.parent = null;
        FocusArrow.SetActive(false);
    }

    //DELEGATES
    /// <summary>
    /// Hides the focus circle.
    /// </summary>
    private void HideFocusCircle()
    {
        FocusCircle.transform.parent = null;
        FocusCircle.SetActive(false);
        // Single-use handler that removes itself from the next button after its first run.
        nextBtn.onClick.Remove(new EventDelegate(HideFocusCircle));
    }
    #endregion

    #region UI Peculiarities
    /// <summary>
    /// Readies the customization UI.
    /// </summary>
    private IEnumerator WaitAndPrepareCustomizationMenu()
    {
        // Clears any HUD highlight left over before the customizer opens.
        HideFocusElements();
        // The customizer singleton appears only after the menu opens. This polls once per frame.
        while (UI_AvatarCustomizer.instance == null)
        {
            yield return null;
        }

        //Temporary Fix: Removes the skip button from the UI so that it will not be within view when the customization menu is open
        skipBtn.GetComponent<TweenPosition>().PlayReverse();

        ShowMenuPeck();
        // The next button both advances the tutorial and hides the focus circle. HideFocusCircle
        // then removes itself.
        nextBtn.onClick.Add(new EventDelegate(TutorialManager.instance.OnNextBtnPressed));
        nextBtn.onClick.Add(new EventDelegate(HideFocusCircle));
        // Hides the clothing group for the length of the tutorial.
        UI_AvatarCustomizer.instance.groupAvatarClothing.SetActive(false);

        // Close, eyes and patterns stay locked until their own steps: EnableExitButton, OpenEyeTab
        // and OpenFurTab re-enable them.
        UI_AvatarCustomizer.instance.customizeCloseBtn.GetComponent<UIButton>().isEnabled = false;
        UI_AvatarCustomizer.instance.m_eyesTab.GetComponentInParent<UIButton>().isEnabled = false;
        UI_AvatarCustomizer.instance.m_patternsTab.GetComponentInParent<UIButton>().isEnabled = false;

        OpenColorTab();
        // After a one-second pause the tutorial advances once without a click.
        yield return new WaitForSeconds(1.0f);
        TutorialManager.instance.OnNextBtnPressed();
    }

    /// <summary>
    /// Plays the show animation on the clothing customization tips menu.
    /// </summary>
    public void ShowMenuPeck()
    {
        customizationPeck.PlayAnim("Idle");
        customizationGUI.GetComponent<TweenPosition>().PlayForward();
        AudioManager.instance.PlaySound("19891");   //Plays sound effect to signal the UI becoming visible
    }

    /// <summary>
    /// Removes the clothing customization tips.
    /// </summary>
    public void HideMenuPeck()
    {
        // Hides the GUI immediately. Unlike ShowMenuPeck, no tween is played.
        customizationGUI.SetActive(false);
    }

    /// <summary>
    /// Closes all of the color ring menus that should be closed.
    /// </summary>
    private void CloseRingMenus()
    {
        foreach (UIRingMenu ringMenu in activeRingMenus)
        {
            // Only open menus are closed. Closed ones stay in the list and are checked again next
            // time.
            if (ringMenu.IsOpen)
            {
                ringMenu.Close();
            }
        }
    }

    //DELEGATES
    /// <summary>
    /// Executes when a color wheel is opened.
    /// </summary>
    private void OnColorWheelOpened()
    {
        HideFocusCircle();
        UI_AvatarCustomizer.instance.m_colorWheel_Color1.RingMenu.OpenButton.onClick.Remove(new EventDelegate(OnColorWheelOpened));
        UI_AvatarCustomizer.instance.m_colorWheel_Color2.RingMenu.OpenButton.onClick.Remove(new EventDelegate(OnColorWheelOpened));
    }

    /// <summary>
    /// Creates the avatar to be controlled by the customization menu.
    /// </summary>
    private void MakeCustomizationPeck()
    {
        // The avatar is created as an NPC and registered in AvatarManager.avatars under its
        // UserId, like any other avatar.
        AvatarInfo avatarInfo = AvatarInfo.CreateNPC("Peck", "19752");
        
        AvatarBase avatar = AvatarManager.CreateAvatarNow("22197", avatarInfo, SharedUtils.Zero, SharedUtils.Identity, OnCustomizationPeckCreated);
        
        avatar.name = "CustomizationPeck";

        // Placed under peckHolder, turned 180 degrees about y, and given the holder's layer so
        // that the same cameras render it.
        avatar.transform.parent = peckHolder;
        avatar.transform.localPosition = Vector3.zero;
        avatar.transform.localScale = Vector3.one;
        avatar.transform.localEulerAngles = new Vector3(0, 180, 0);
        avatar.gameObject.layer = avatar.transform.parent.gameObject.layer;

        customizationPeck = avatar.actor;
    }

    //Placeholder for the event delegate.
    private void OnCustomizationPeckCreated(AvatarInfo obj)
    {
        Dbg.Log("Customization Peck Avatar Created.");
    }
    #endregion
    
    #region colliders
    /// <summary>
    /// Disables the functionality of all buttons within the HUD except the skip button.
    /// </summary>
    private IEnumerator InitHudColliders()
    {
        // Waits for both the HUD and its buttons. Only buttons that exist at that moment are
        // locked; any added later are not in HUDButtons.
        while (UI_HUD.instance == null)
        {
            yield return null;
        }

        while (UI_HUD.instance.GetComponentsInChildren<UIButton>().Length == 0)
        {
           yield return null;
        }

        foreach (UIButton button in UI_HUD.instance.GetComponentsInChildren<UIButton>())
        {
            HUDButtons.Add(button);
        }
        // ShowSkipBtn reparents the skip button under the HUD. Removing it here keeps it
        // clickable. Removing an absent item does nothing.
        HUDButtons.Remove(skipBtn);
        DisableHudButtons(null);
    }

    /// <summary>
    /// The parameter is unused. The signature has to match a MessageDispatcher listener.
    /// </summary>
    private void DisableHudButtons(IMessage inMessage)
    {
        foreach (UIButton button in HUDButtons)
        {
            button.isEnabled = false;
        }
    }

    /// <summary>
    /// Enables the functionality of all buttons within the HUD (that were enabled prior to this function being called).
    /// </summary>
    public void EnableHudButtons()
    {
        foreach (UIButton button in HUDButtons)
        {
            button.isEnabled = true;
        }
    }

    /// <summary>
    /// Removes residual UI elements after the tutorial completes.
    /// </summary>
    public void CleanupUI()
    {
        // The listener is removed first so that no later message disables the buttons re-enabled
        // on the next line.
        MessageDispatcher.RemoveListener(EventID.OnHUDToggleColliders, DisableHudButtons);
        EnableHudButtons();
        UI_HUD.instance.UpdateGuestLockedButtons();
        // These objects are destroyed, not hidden. The show and highlight methods cannot run after
        // cleanup.
        Destroy(skipBtn.gameObject);
        Destroy(FocusArrow);
        Destroy(FocusCircle);
    }
    #endregion
}
