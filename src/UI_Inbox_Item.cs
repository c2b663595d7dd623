/*
 * One inbox row: it holds its message data and loaded textures, and styles itself as read, unread
 * or selected with inspector colors. The owning UI_Inbox must be set through SetMessageWindow
 * before a click, since OnClick first restyles every row through it, then marks this row selected
 * and has the window show it. Selecting writes the window's static selection and asks the server
 * to mark an unread message read.
 */
using UnityEngine;
using System.Collections;

[ManagedBehaviourManager("WindowManager")]
public class UI_Inbox_Item : ManagedBehaviour
{
    private UI_Inbox _messageWindow;
    public Color unreadMessageColor;
    public Color selectedMessageColor;
    public Color unselectedMessageColor;
    public Color nameLabelSelectedColor;
    public Color nameLabelUnselectedColor;
    public Color nameLabelUnreadColor;
    public GameObject newMailIcon;
    public UILabel labelMessageFrom;
    public UILabel labelMessageDate;
    public UILabel labelMessagePreview;
    public UISprite spriteBG;
    public Texture2D messageTexture;
    public Texture2D stampTexture;
    public UITexture textureIcon;
    public UIWidget btnWidget;
    public JagInfo jagInfo;

    public override void MStart()
    {
        base.MStart();
        SharedUtils.SetActiveUI(gameObject, false);
        SharedUtils.SetActiveUI(gameObject, true);
    }

    public override void MUpdate()
    {
        base.MUpdate();
    }

    public void SetMessageWindow(UI_Inbox inMessageWindow)
    {
        _messageWindow = inMessageWindow;
    }

    /// <summary>
    /// Buddy-type messages get their own icon and a localized preview in place of the text
    /// CreateRow set; others keep that text. The icon load runs on SYBEVAN, so it is not tied to
    /// this row's own coroutines.
    /// </summary>
    public void SetJagInfo(JagInfo inJag)
    {
        jagInfo = inJag;
        if (jagInfo.Type == JagInfo.JagType.BUDDY)
        {
            SYBEVAN.instance.StartCoroutine(SetIconTexture("18990"));
            labelMessagePreview.text = LocalizationChartData.GetString("17521");
        }
        else
        {
            SYBEVAN.instance.StartCoroutine(SetIconTexture("18989"));
        }
    }

    /// <summary>
    /// Sets the icon even when the def is missing, leaving it null.
    /// </summary>
    public IEnumerator SetIconTexture(string inImageDef)
    {
        Texture2D myTex = null;
        ImageDef setImageDef = ChartDataObject<ImageDef, ImageChartData>.GetDefWithDefID(inImageDef, true);
        if (setImageDef != null)
        {
            yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<Texture2D>(setImageDef.bundleID, loadedTex =>
            {
                myTex = loadedTex;
            }, null, QualityLevel.Default, false, false, false));
        }
        textureIcon.mainTexture = myTex;
        textureIcon.MakePixelPerfect();
    }

    public override void MOnDestroy()
    {
        base.MOnDestroy();
        messageTexture = null;
        stampTexture = null;
        textureIcon = null;
    }

    /// <summary>
    /// Restyles all rows first so the old highlight is cleared before this row marks itself.
    /// </summary>
    public void OnClick()
    {
        _messageWindow.ResetSelected();
        MarkSelected();
        _messageWindow.UpdateMessage(this);
        _messageWindow.UpdateMessageStamp(this);
    }

    public void MarkRead()
    {
        spriteBG.color = unselectedMessageColor;
        labelMessageFrom.color = nameLabelUnselectedColor;
        SharedUtils.SetActiveUI(newMailIcon, false);
    }

    public void MarkUnread()
    {
        spriteBG.color = unreadMessageColor;
        labelMessageFrom.color = nameLabelUnreadColor;
        // The new-mail icon follows the stored read state rather than always showing.
        SharedUtils.SetActiveUI(newMailIcon, !jagInfo.IsRead);
    }

    /// <summary>
    /// Only sends a read request for unread messages; it does not change jagInfo.IsRead itself.
    /// </summary>
    public void MarkSelected()
    {
        if (!jagInfo.IsRead)
        {
            JagXtHandler.RequestJagRead(jagInfo.MessageID);
        }
        UI_Inbox.selectedInboxItem = this;
        labelMessageFrom.color = nameLabelSelectedColor;
        spriteBG.color = selectedMessageColor;
    }
}
