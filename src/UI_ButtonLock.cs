/*
 * Gates a button behind account checks. CheckLock decides whether the user is locked and which
 * upsell type applies, then shows or hides groupLocked. BtnClicked reruns the check and either
 * opens the matching popup or window or runs onClick. For CHAT buttons, a "Network.fd" message
 * triggers the check again while the button is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using FENSANOR.NGUI;

[ManagedBehaviourManager("WindowManager")]
public class UI_ButtonLock : ManagedBehaviour
{
	public enum ECheck { GUEST, CHAT }
	public ECheck check = ECheck.GUEST;
	
	private bool isLocked;
	
	public bool dontLockIfDev = false;
	
	public UnityEngine.GameObject groupLocked;

	private UI_Window_Upsell.ETYPE _type;
	
	public EventDelegate onClick;

	public UI_Window_Upsell.ECreateAccountFocus createAccountFocus = UI_Window_Upsell.ECreateAccountFocus.GENERAL;
	private static System.Action<string> afs;

	public override void MOnEnable()
	{
		base.MOnEnable();
		// Started on SYBEVAN, not on this object, so the check can go on running after this object is
		// disabled.
		SYBEVAN.instance.StartCoroutine(CheckLock(false));
		if (check == ECheck.CHAT)
		{
			MessageDispatcher.AddListener("Network.fd", OnDisciplined);
		}
	}

	public override void MOnDisable()
	{
		base.MOnDisable();
		if (check == ECheck.CHAT)
		{
			MessageDispatcher.RemoveListener("Network.fd", OnDisciplined);
		}
	}

	public void BtnClicked()
	{
		// StartCoroutine runs CheckLock up to its first yield immediately, so isLocked and _type
		// are already updated when they are read below.
		SYBEVAN.instance.StartCoroutine(CheckLock(false));
		if (isLocked)
		{
			if(_type == UI_Window_Upsell.ETYPE.CHATDEGRADED)
			{
				WindowManager.QueuePopupOK(LocalizationChartData.GetString("20001"), null, lambda=>WindowManager.CloseWindow("UI_Window_Chat"));
			}
			else if(_type == UI_Window_Upsell.ETYPE.NEEDPARENTPERMISSION)
			{
				WindowManager.QueuePopup("UI_Window_ParentPermission");
			}
			else
			{
				// This branch covers the remaining locked types, CREATEACCOUNT and
				// PARENTCHANGECHATTYPE. The window is set up only after it has downloaded.
				SYBEVAN.instance.StartCoroutine(WindowManager.OpenBundledWindow("UI_Window_Upsell", OnWindowDownloaded));
			}
		}
		else
		{
			onClick.Execute();
		}
	}

	private void OnWindowDownloaded(FENSANOR.NGUI.UIWindow inWindow)
	{
		UI_Window_Upsell upsell = inWindow as UI_Window_Upsell;
		if (upsell != null)
		{
			SYBEVAN.instance.StartCoroutine(upsell.Setup(_type, createAccountFocus));
		}
	}
	
	public System.Collections.IEnumerator CheckLock(bool forceCheck = false)
	{
		// Fake server mode leaves the button unlocked and returns without touching groupLocked.
		isLocked = false;
		if (NetworkManager.IsFakeServerMode)
		{
			yield break;
		}
		bool isGuest = UserInfo.Me.IsGuest;
		switch (check)
		{
		case ECheck.GUEST:
			isLocked = isGuest;
			_type = UI_Window_Upsell.ETYPE.CREATEACCOUNT;
			break;
		case ECheck.CHAT:
			// A guest is shown the lock at once and skips both the other checks and the frame
			// waits below.
			if (isGuest)
			{
				isLocked = true;
				_type = UI_Window_Upsell.ETYPE.CREATEACCOUNT;
				SharedUtils.SetActiveUI(groupLocked, isLocked);
				yield break;
			}
			// These checks run in order and the first match wins: positive expiration days, then
			// degraded chat, then no typing rights.
			if (UserInfo.Me.AccountExpirationDaysLeft > 0)
			{
				isLocked = true;
				_type = UI_Window_Upsell.ETYPE.NEEDPARENTPERMISSION;
			}
			else if (UserInfo.Me.IsChatDegraded)
			{
				isLocked = true;
				_type = UI_Window_Upsell.ETYPE.CHATDEGRADED;
			}
			else if (!UserInfo.Me.CanTypeChat)
			{
				isLocked = true;
				_type = UI_Window_Upsell.ETYPE.PARENTCHANGECHATTYPE;
			}
			break;
		}
		yield return new UnityEngine.WaitForEndOfFrame();

		// On level "18713" the overlay is hidden whatever isLocked says. On any other level it is
		// updated one frame later.
		if(SingletonManagerBase<LevelManager>.instance.currentLevelID != "18713")
		{
			yield return new UnityEngine.WaitForEndOfFrame();
			SharedUtils.SetActiveUI(groupLocked, isLocked);
		}
		else
		{
			SharedUtils.SetActiveUI(groupLocked, false);
		}

		// With forceCheck, the lock state is applied once more after another frame.
		if (forceCheck)
		{
			yield return new UnityEngine.WaitForEndOfFrame();
			SharedUtils.SetActiveUI(groupLocked, isLocked);
		}
	}
	private void OnDisciplined(IMessage inMsg)
	{
		SYBEVAN.instance.StartCoroutine(CheckLock());
	}
}
