/*
 * Lets the player report another user for one rule and optionally block them. Open reuses the
 * loaded window or loads its bundle in a coroutine, then sets the target user, which fills the
 * labels. The first time it opens, OnOpen builds one reason button per ReportPlayerRule value, and
 * a chosen button passes its selection back through SetReason. BtnClicked_Report sends at most one
 * report per user name, tracked in a static list, and then closes the window.
 */
using UnityEngine;
using System.Collections.Generic;
using FENSANOR.NGUI;

public class UI_Window_Report : UIWindow
{
    /// <summary>
    /// Static, so every instance of the window shares this button list; ClearContents destroys the
    /// buttons and empties it.
    /// </summary>
    private static List<UI_Btn_ReportReason> reportReasons = new List<UI_Btn_ReportReason>();
    /// <summary>
    /// User names already reported. Because it is static, it outlives each window and lasts as long
    /// as the class stays loaded.
    /// </summary>
    static List<string> _reportedPlayers = new List<string>();

    public UI_Btn_ReportReason buttonPrefab;

    public UIScrollView scrollView;
    public UIGrid grid;

    public UILabel labelReview;
    public UILabel labelReason;
    public GameObject groupBottomButtons;
    public UIToggle blockCheckbox;

    UI_Btn_ReportReason selectedReason;
    UserInfo userInfo;

    /// <summary>
    /// Per-instance flag set at the end of BuildList, so reopening the same window does not add
    /// duplicate buttons.
    /// </summary>
    bool hasBuiltReasonList;

    bool _blockPlayer
    {
        get
        {
            // True only when the checkbox exists and is ticked and the user is not already
            // blocked, so no block request goes out for someone already blocked.
            if (blockCheckbox != null && blockCheckbox.value && !SingletonManagerBase<BuddyManager>.instance.IsBlocked(userInfo.GetUserName(false)))
            {
                Dbg.Log("BlockPlayer: TRUE");
                return true;
            }
            Dbg.Log("BlockPlayer: FALSE");
            return false;
        }
    }

    public static void Open(UserInfo inUserInfo)
    {
        SYBEVAN.instance.StartCoroutine(OpenBundled(inUserInfo));
    }

    static System.Collections.IEnumerator OpenBundled(UserInfo inUserInfo)
    {
        UI_Window_Report window = WindowManager.GetWindow("UI_Window_Report") as UI_Window_Report;
        // When the window isn't loaded yet, its bundle is opened and the loaded instance is
        // captured through the callback. If loading yields no window, the user info is never set.
        if (window == null)
        {
            yield return SYBEVAN.instance.StartCoroutine(WindowManager.OpenBundledWindow("UI_Window_Report", delegate (UIWindow loadedWindow) { window = loadedWindow as UI_Window_Report; }));
        }
        if (window)
        {
            window.SetUserInfo(inUserInfo);
        }
    }

    void SetLabels()
    {
        labelReason.text = LocalizationChartData.GetString("2544");
        labelReview.text = LocalizationChartData.Format("2685", userInfo.GetUserName(true));
    }

    protected override void OnOpen()
    {
        base.OnOpen();

        if (!hasBuiltReasonList)
        {
            BuildList();
        }
    }

    void BuildList()
    {
        // Builds one button per enum value, in declaration order. A value with no case below logs
        // an error and gets an empty label.
        foreach (ReportPlayerRule reason in System.Enum.GetValues(typeof(ReportPlayerRule)))
        {
            UI_Btn_ReportReason btn = SharedUtils.Instance(buttonPrefab) as UI_Btn_ReportReason;
            btn.transform.parent = grid.transform;
            btn.transform.localPosition = SharedUtils.Zero;
            btn.transform.localScale = SharedUtils.One;
            btn.transform.localRotation = SharedUtils.Identity;

            string loc = string.Empty;

            switch (reason)
            {
                case ReportPlayerRule.Bully:
                    loc = LocalizationChartData.GetString("2687");
                    break;
                case ReportPlayerRule.Language:
                    loc = LocalizationChartData.GetString("2688");
                    break;
                case ReportPlayerRule.PersonalInfo:
                    loc = LocalizationChartData.GetString("2690");
                    break;
                case ReportPlayerRule.Security:
                    loc = LocalizationChartData.GetString("2691");
                    break;
                case ReportPlayerRule.BadDen:
                    loc = LocalizationChartData.GetString("2689");
                    break;
                case ReportPlayerRule.Scamming:
                    loc = LocalizationChartData.GetString("2692");
                    break;
                case ReportPlayerRule.Relationship:
                    loc = LocalizationChartData.GetString("2693");
                    break;
                case ReportPlayerRule.Username:
                    loc = LocalizationChartData.GetString("2694");
                    break;
                case ReportPlayerRule.JamAGram:
                    loc = LocalizationChartData.GetString("20494");
                    break;
                default:
                    Dbg.LogError("Illegal report type - Reporting player");
                    break;
            }

            btn.Setup(loc, reason, this);
            reportReasons.Add(btn);
        }

        hasBuiltReasonList = true;
    }

    void ClearContents()
    {
        foreach (UI_Btn_ReportReason btn in reportReasons)
        {
            Destroy(btn.gameObject);
        }
        reportReasons.Clear();
    }

    public void Reposition()
    {
        scrollView.ResetPosition();
    }

    public void SetReason(UI_Btn_ReportReason inReason)
    {
        selectedReason = inReason;
        labelReason.text = inReason.labelReason.text;
    }

    public void BtnClicked_Report()
    {
        if (selectedReason != null)
        {
            // A repeat report shows a different popup and sends nothing, but the block below still
            // applies and the window still closes.
            if (_reportedPlayers.Contains(userInfo.GetUserName()))
            {
                WindowManager.QueuePopupOK(LocalizationChartData.GetString("2524"));
            }
            else
            {
                _reportedPlayers.Add(userInfo.GetUserName());
                FacilitatorXtHandler.ReportPlayer(userInfo.GetUserName(), selectedReason.Rule);
                WindowManager.QueuePopupOK(LocalizationChartData.GetString("2523"));
            }

            if (_blockPlayer)
            {
                BuddyXtHandler.RequestBuddyBlock(userInfo.GetUserName());
            }
            Close(true, false);
        }
        else
        {
            // With no reason selected, the window stays open and only a popup is shown.
            WindowManager.QueuePopupOK(LocalizationChartData.GetString("17931"));
        }
    }

    public void TurnOffBottomButtons()
    {
        SharedUtils.SetActiveUI(groupBottomButtons, false);
    }

    public void TurnOnBottomButtons()
    {
        SharedUtils.SetActiveUI(groupBottomButtons, true);
    }

    void SetUserInfo(UserInfo inUserInfo)
    {
        userInfo = inUserInfo;
        SetLabels();
    }

    public void BtnClicked_SelectReason()
    {
        WindowManager.OpenWindow("window_selectReportReason");
        // Resets the scroll view after the reason picker is opened.
        Reposition();
    }
}
