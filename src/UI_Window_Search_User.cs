/*
 * Looks up a user by name and opens either that user's buddy card or, when the buddy select window
 * is open, a mail compose window addressed to them. The name is lower-cased and compared with the
 * player's own name first. A user already known locally is handled at once; otherwise an avatar
 * request is sent and a one-time listener on "Network.ag" handles the reply. The loading group
 * stays visible from the click until one of these paths finishes.
 */
using UnityEngine;
using FENSANOR.NGUI;
using System.Collections;

public class UI_Window_Search_User : UIWindow
{
    [SerializeField]
    UIInput inputSearch;

    public string SearchString
    {
        get { return inputSearch.value; }
        set { inputSearch.value = value; }
    }

    protected override void OnOpen()
    {
        base.OnOpen();
        UICamera.selectedObject = inputSearch.gameObject;
    }

    public GameObject groupLoadingUserSearch;
    public void LoadingUserSearch(bool InBool)
    {
        SharedUtils.SetActiveUI(groupLoadingUserSearch, InBool);
    }

    void BtnClicked_SearchErrorOK(string button)
    {
    }

    public void BtnClicked_SearchForUser()
    {
        LoadingUserSearch(true);
        string searchUserName = SearchString.ToLower();

        // Searching for your own name shows a popup and stops before any lookup.
        if (UserInfo.Me.UserName.ToLower() == searchUserName)
        {
            WindowManager.QueuePopupOK(LocalizationChartData.GetString("2579"));
            LoadingUserSearch(false);
            return; // then you are attempting to add yourself, which is prohibited
        }

        UserInfo info = UserInfo.GetByUserName(searchUserName);

        if (info == null)
        {
            AvatarXtHandler.RequestAvatarGet(searchUserName, true);

            MessageHandler onWindowsClosed = null;
            // The listener removes itself after the first "Network.ag" message, whatever it holds.
            // That reply only counts if it carries an avatar whose user name matches the search,
            // ignoring case; anything else shows the not-found popup.
            onWindowsClosed = new MessageHandler((message) =>
            {
                DictionaryMessage msg = (DictionaryMessage)message;
                AvatarInfo searchAvatar = (AvatarInfo)msg["avInfo"];
                if (searchAvatar != null && string.Compare(searchAvatar.userName, searchUserName, true) == 0)
                {
                    OnAvatarGet(searchAvatar);
                }
                else
                {
                    WindowManager.QueuePopupOK(LocalizationChartData.GetString("2578"));
                    LoadingUserSearch(false);
                }

                MessageDispatcher.RemoveListener("Network.ag", onWindowsClosed);
            });
            MessageDispatcher.AddListener("Network.ag", onWindowsClosed);
        }
        else
        {
            // If the buddy select window is open, it is closed and a mail compose window opens for
            // this user; otherwise the buddy card opens.
            UI_Window_BuddySelect BuddyWindowOpen = WindowManager.GetWindow("UI_Window_BuddySelect") as UI_Window_BuddySelect;
            if (BuddyWindowOpen == null)
            {
                UI_BuddyCard.Open(info);
            }
            else
            {
                WindowManager.CloseWindow("UI_Window_BuddySelect");
                SYBEVAN.instance.StartCoroutine(OpenComposeWindow(info));
            }
            
            LoadingUserSearch(false);
            Close();
        }
    }

    System.Collections.IEnumerator OpenComposeWindow(UserInfo user)
    {
        // Waits for the compose window's bundle to finish opening before fetching the window and
        // filling in the recipient.
        yield return SYBEVAN.instance.StartCoroutine(WindowManager.OpenBundledWindow("UI_Window_Mail_Compose"));
        UI_Window_Mail_Compose window = WindowManager.GetWindow("UI_Window_Mail_Compose") as UI_Window_Mail_Compose;
        window.SetMailComposeInfo(user.GetUserName());
    }

    void OnAvatarGet(AvatarInfo inAvInfo)
    {
        if (inAvInfo != null)
        {
            UI_Window_BuddySelect BuddyWindowOpen = WindowManager.GetWindow("UI_Window_BuddySelect") as UI_Window_BuddySelect;
            if (BuddyWindowOpen == null)
            {
                UI_BuddyCard.Open(inAvInfo.userInfo);
            }
            else
            {
                WindowManager.CloseWindow("UI_Window_BuddySelect");
                SYBEVAN.instance.StartCoroutine(OpenComposeWindow(inAvInfo.userInfo));
            }
            Close();
        }
        else
        {
            WindowManager.QueuePopupOK(LocalizationChartData.GetString("2578"), null, BtnClicked_SearchErrorOK);
        }
        LoadingUserSearch(false);
    }
}
