/*
 * Sets up and drives one bubble chat button. Setup stores the label, category, ID, owning
 * UI_BubbleChat and button type, copies the text onto same-named child labels, and derives widget
 * depths and the entrance tween delay from the ID. A click is routed by ButtonType: category
 * buttons tell the bubble chat which category is active and mark themselves selected, chat buttons
 * send a message to the server, echo it over the local avatar and close the window, and Jag
 * buttons hand themselves to the mail compose window. Category 0 shows the blue group and any
 * other category shows the submit group.
 */
using System;
using UnityEngine;

/// <summary>
/// Bubble chat button.
/// manages bubble chat buttons, bubble chat, and commands
/// </summary>
[ManagedBehaviourManager("WindowManager")]
public class UI_Btn_ChatBubble : ManagedBehaviour {
    public UILabel label;
    public UISprite spriteButtonBG;
    [Serializable]
    public struct Depth {
        public UIWidget[] bgs;
        public UIWidget[] fgs;
        public UIWidget[] labels;
        public UIWidget[] icons;
    }
    public Depth depth;

    public UITweener tween;

    public UI_BubbleChat bubbleChat;
    public GameObject groupSelected;
    public GameObject groupBlue;
    public GameObject groupSubmit;

    public int Category { get; private set; }
    public int ID { get; private set; }

    public bool PrependCategory { get; private set; }
    public UI_BubbleChat.BubbleButtonType ButtonType { get; private set; }

    public void Setup(string inLabel, int inCategory, int inID, UI_BubbleChat inBubbleChat, bool inPrependCategory, UI_BubbleChat.BubbleButtonType inButtonType) {
        // The "..." prefix is added only when prepending is asked for and the category is nonzero,
        // so "Hi" with category 2 becomes "...Hi" while category 0 stays "Hi".
        label.text = (inPrependCategory && inCategory != 0 ? "..." : String.Empty) + inLabel;

        Category = inCategory;
        ID = inID;
        bubbleChat = inBubbleChat;
        name = inLabel;
        PrependCategory = inPrependCategory;
        ButtonType = inButtonType;

        // Runs after label.text is set so the copies get the final text, prefix included.
        FindAndSetDuplicateLabel(label);

        // Each button gets its own band of ten depths: ID 3 puts backgrounds at 30, foregrounds at
        // 31 and labels and icons at 32, so a higher ID draws above a lower one.
        int depthBase = inID * 10;
        SetDepth(depth.bgs, depthBase);
        SetDepth(depth.fgs, depthBase + 1);
        SetDepth(depth.labels, depthBase + 2);
        SetDepth(depth.icons, depthBase + 2);

        // Staggers the entrance animation by ID, for example ID 0 waits 0.3s and ID 3 waits 0.45s.
        tween.delay = inID * 0.05f + 0.3f;

        SharedUtils.SetActiveUI(groupBlue, Category == 0);
        SharedUtils.SetActiveUI(groupSubmit, Category != 0);

        SharedUtils.SetActiveUI(groupSelected, false);
    }

    public void BtnClicked_ChatBubble() {
        Dbg.Log("BtnClicked_ChatBubble: " + Category + "," + ID + "(" + ButtonType + ")");
        switch (ButtonType) {
            case UI_BubbleChat.BubbleButtonType.ChatCategory:
                // A chat category that is already selected ignores further clicks, unlike a Jag
                // category below, which reselects on every click.
                if (!groupSelected.activeSelf) {
                    bubbleChat.SetCategory(ID, this);
                    SingletonManagerBase<AudioManager>.instance.PlaySound("17895", Vector3.zero, null);
                    SetSelected(true);
                }
                break;
			case UI_BubbleChat.BubbleButtonType.JagCategory:
                bubbleChat.SetCategory(ID, this);
                SingletonManagerBase<AudioManager>.instance.PlaySound("17895", Vector3.zero, null);
                SetSelected(true);
                break;
			case UI_BubbleChat.BubbleButtonType.Chat:
                OnClicked_Chat();
                break;
			case UI_BubbleChat.BubbleButtonType.Jag:
                OnClicked_Jag();
                break;
        }
    }

    public void OnClicked_Chat() {
        // play blip sound
        SingletonManagerBase<AudioManager>.instance.PlaySound("17893", Vector3.zero, null);

        // A category button sends its own ID as the index with 0 as the second value, while other
        // buttons send their category index and their ID.
        if (ButtonType == UI_BubbleChat.BubbleButtonType.ChatCategory) {
            // send the bubblechat message to server
            UserCommXtHandler.SendBubbleChatMessage(ID - 1, 0); // bubblechat index tags in gde are zero indexed! so we have to -1 this
        } else {
            // Send Bubble Chat - Command chat
            UserCommXtHandler.SendBubbleChatMessage(Category - 1, ID);
        }

        // disable this window stuff
        UI_Window_BubbleChat window = WindowManager.GetWindow("UI_Window_BubbleChat") as UI_Window_BubbleChat;
        // This local hides the field set in Setup, so the UI_BubbleChat is looked up on the window
        // instead.
        UI_BubbleChat bubbleChat = null;
        if (window != null) {
            bubbleChat = window.gameObject.GetComponent<UI_BubbleChat>();
        } else {
            Dbg.LogError("UI_Window_BubbleChat could not be found!");
        }

        if (bubbleChat != null) {
            // Add our new message to our chat window (this is a local version since we saved it locally)
            AvatarManager.AddAvatarMessage(BubbleChat.GetChatStringFromCode(Category - 1, ID), UserInfo.Me.User.sfsUserId);

            bubbleChat.DeselectAll();
        } else {
            Dbg.LogError("No UI_BubbleChat is present on " + (window != null ? window.name : "null") + " please attach one.");
        }

        // The window is closed even when no UI_BubbleChat was found on it.
        if (window != null) {
            window.Close();
        }
    }

	public void OnClicked_Jag() {
		// play blip sound
		SingletonManagerBase<AudioManager>.instance.PlaySound("17893", Vector3.zero, null);

		// close the bubble chat window
		UI_Window_Mail_Compose window = WindowManager.GetWindow("UI_Window_Mail_Compose") as UI_Window_Mail_Compose;
		// The compose window is given this button before the bubble chat picker is closed.
		window.SetSelectedBubbleButton(this);
		window.BtnClicked_BubbleChatClose();
    }

    public void PlayScaleTween() {
        tween.ResetToBeginning();
        tween.Play(true);
    }

    /// <summary>
    /// The selected and blue groups are always shown opposite to each other.
    /// </summary>
    public void SetSelected(bool inBool) {
        SharedUtils.SetActiveUI(groupSelected, inBool);
        SharedUtils.SetActiveUI(groupBlue, !inBool);
    }

    /// <summary>
    /// Matches by GameObject name and includes inactive children, so every copy sharing the label's
    /// name, the label itself included, gets the same text.
    /// </summary>
    private void FindAndSetDuplicateLabel(UILabel inLabel) {
        UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>(true);
        for (int i = 0; i < labels.Length; i++) {
            if (labels[i].name == inLabel.name) {
                labels[i].text = inLabel.text;
            }
        }
    }

    private void SetDepth(UIWidget[] sprites, int inDepth) {
        for (int i = 0; i < sprites.Length; i++) {
            sprites[i].depth = inDepth;
        }
    }
}
