/*
 * Shows incoming buddy requests one at a time from a static queue. QueueConfirmBuddyRequest stores
 * a name and status and asks WindowManager to queue the popup, so entries and queued popups are
 * added in pairs. On open, the popup reads the queue head, requests avatar data if it is missing,
 * and listens for the reply until it closes. The head leaves the queue on any button press or when
 * the chart-set timer runs out. Accepting sends a confirm (guests get an account upsell instead),
 * and denying sends a refusal.
 */
using System.Collections.Generic;
using System.Collections;
using System.Text;

using UnityEngine;
using FENSANOR.NGUI;

/// <summary>
/// Keeps the name and status together so UpdateAvatar can build the display name from both.
/// </summary>
public struct UserNameWithStatus
{
	public string userName;
	public UserNameStatus status;

	public UserNameWithStatus(string inUserName, UserNameStatus inStatus)
	{
		userName = inUserName;
		status = inStatus;
	}
}

public class UI_ConfirmBuddy : UIPopup
{
	/// <summary>
	/// Shared across popup instances; the head entry is the request on screen and leaves the queue
	/// in OnConfirmButton or when the auto-close timer expires.
	/// </summary>
	private static Queue<UserNameWithStatus> _userNameQueue = new Queue<UserNameWithStatus>();
	public static void QueueConfirmBuddyRequest(string inUserName, UserNameStatus inUserNameStatus)
	{
		_userNameQueue.Enqueue(new UserNameWithStatus(inUserName,inUserNameStatus));
		WindowManager.QueuePopup("UI_Popup_ConfirmBuddy");
	}

	public UITexture renderTexture;
	public UI_SpinWithMouse spinScript;
	public UILabel labelAvatarName;

	/// <summary>
	/// Seconds left before the popup dismisses itself. It is reloaded from the chart value on
	/// awake, open and close.
	/// </summary>
	private float _timerToClose = 0;

	public override void MAwake()
	{
		base.MAwake();
		ResetCloseTimer();
	}

	protected override void OnOpen()
	{
		base.OnOpen();
		ResetCloseTimer();
		MessageDispatcher.AddListener("Network.ag", OnNetworkAvatarGet);
		if (UI_BuddyCard.instance != null)
		{
			UI_BuddyCard.instance.otherAvatarShown = true;
		}

		// Precondition: a request must be queued, because Queue.Peek throws on an empty queue.
		UserNameWithStatus nameAndStatus = _userNameQueue.Peek();
		UserInfo confirmUserInfo = UserInfo.GetByUserName(nameAndStatus.userName);
		// Requests avatar data when the user is unknown locally or has no data yet. The reply
		// arrives through the listener added above.
		if (confirmUserInfo == null || confirmUserInfo.CurrentAvInfo == null || !confirmUserInfo.CurrentAvInfo.HasData)
		{
			AvatarXtHandler.RequestAvatarGet(nameAndStatus.userName);
		}
		UpdateAvatar();
	}

	public override void MUpdate()
	{
		base.MUpdate();
		// Counts down only from a positive value, so a chart value of 0 or less disables
		// auto-close. With 30, the head request is dropped and the popup closes about 30 s after
		// opening.
		if (_timerToClose > 0)
		{
			_timerToClose -= Time.deltaTime;
			if (_timerToClose <= 0)
			{
				_userNameQueue.Dequeue();
				Close();
				Dbg.LogError("Closed Request After " + GlobalChartData.GetFloatWithDefID("26393", 0) + " seconds (chart set)");
			}
		}
	}

	protected override void OnClose()
	{
		base.OnClose();
		ResetCloseTimer();
		MessageDispatcher.RemoveListener("Network.ag", OnNetworkAvatarGet);
	}

	protected override void OnCloseComplete()
	{
		base.OnCloseComplete();
		UI_BuddyViewer.instance.DestroyBuddyConfirmPlayer();
	}

	private void ResetCloseTimer()
	{
		_timerToClose = GlobalChartData.GetFloatWithDefID("26393", 0);
	}


	/// <summary>
	/// Ignores replies for any user other than the request currently on screen.
	/// </summary>
	private void OnNetworkAvatarGet(IMessage msg)
	{
		DictionaryMessage dictMsg = (DictionaryMessage)msg;
		AvatarInfo avInfo = (AvatarInfo)dictMsg["avInfo"];

		if (dictMsg == null)
		{
			Dbg.LogError("Confirm Buddy::OnNetworkAvatarGet->DictionaryMessage is null");
		}

		if (avInfo != null)
		{
			if (avInfo.userName == _userNameQueue.Peek().userName)
			{
				labelAvatarName.text = avInfo.avName;
				UI_BuddyViewer.instance.Refresh(avInfo, true, false, false, QualityLevel.High, QualityLevel.High, UI_BuddyViewer.SpawnedPlayerTransform.buddyConfirm);
			}
		}
		else
		{
			Dbg.LogError("Confirm Buddy::OnNetworkAvatarGet->AvatarInfo is null");
		}
	}

	protected override void OnConfirmButton(string button)
	{
		// Dequeues before branching, so every button consumes the head. A guest who accepts sends
		// no confirm to the server and sees the upsell instead.
		string requestUserName = _userNameQueue.Dequeue().userName;

		if (button == "btn_accept")
		{
			if (!UserInfo.Me.IsGuest)
			{
				BuddyXtHandler.RequestBuddyAddConfirm(requestUserName, true);
			}
			else
			{
				SYBEVAN.instance.StartCoroutine(WindowManager.OpenBundledWindow("UI_Window_Upsell", OnUpsellWindowDownloaded));
			}
		}
		else if (button == "btn_deny")
		{
			BuddyXtHandler.RequestBuddyAddConfirm(requestUserName, false);
		}
		// do the rest
		base.OnConfirmButton(button);
	}


	void OnUpsellWindowDownloaded(UIWindow inWindow)
	{
		UI_Window_Upsell win = inWindow as UI_Window_Upsell;
		if (win != null)
		{
			SYBEVAN.instance.StartCoroutine(win.Setup(UI_Window_Upsell.ETYPE.CREATEACCOUNT, UI_Window_Upsell.ECreateAccountFocus.BUDDIES_TREASUREHUNTS));
		}
	}


	/// <summary>
	/// Builds the prompt from the localized format and the display name. If avatar data is already
	/// local, the viewer refreshes and the spin control targets the spawned avatar; otherwise
	/// OnNetworkAvatarGet fills the name later.
	/// </summary>
	void UpdateAvatar()
	{
		UserNameWithStatus nameAndStatus = _userNameQueue.Peek();
		string displayName = SharedUtils.GetDisplayUserName(nameAndStatus.userName, nameAndStatus.status);
		this.Message = string.Format(LocalizationChartData.GetString("2548"), displayName);
		renderTexture.mainTexture = UI_BuddyViewer.instance.renderTextureBuddyConfirm;

		UserInfo confirmUserInfo = UserInfo.GetByUserName(nameAndStatus.userName);
		if (confirmUserInfo != null && confirmUserInfo.CurrentAvInfo != null)
		{
			labelAvatarName.text = confirmUserInfo.CurrentAvInfo.avName;
			UI_BuddyViewer.instance.Refresh(confirmUserInfo.CurrentAvInfo, true, false, false, QualityLevel.High, QualityLevel.High, UI_BuddyViewer.SpawnedPlayerTransform.buddyConfirm);
			spinScript.target = UI_BuddyViewer.instance._spawnedBuddyConfirmAvatar.transform;
		}
	}

}
