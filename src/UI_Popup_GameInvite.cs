/*
 * Shows a minigame PvP invitation from another user and sends a single accept or decline reply.
 * Open asks WindowManager for the window and calls Setup. Setup registers two message listeners,
 * resets the reply guard, looks up the minigame def, starts the splash texture load and fills in
 * the notification text. Either incoming message closes the popup. The listeners are removed both
 * in that handler and in OnClose.
 */
using FENSANOR.NGUI;
using UnityEngine;
using System.Collections;

public class UI_Popup_GameInvite : UIWindow
{
	[RootSelector("Localization", "LocalizationChartData")]
	public string localizationDefID;

	public UILabel labelNotification;
	public UITexture imageSplash;

	private MiniGameDef _miniGameDef;
	/// <summary>
	/// Reset in Setup and set by the first button press, so Accept and Decline together send at
	/// most one reply per Setup.
	/// </summary>
	private bool _messageSent;

	public GameObject groupLoading;

	public void Setup(string inGameDefId, string inUserName)
	{
		// Both keys route to the same handler, so either a start or a cancel message closes the
		// invite.
		MessageDispatcher.AddListener("Nework.mpic", OnPvpStartOrCancel);
		MessageDispatcher.AddListener("Network.ms", OnPvpStartOrCancel);

		_messageSent = false;
		_miniGameDef = MiniGameChartData.GetDefWithDefID(inGameDefId, true);

		// Runs on SYBEVAN rather than this window, so the load keeps going even if the window is
		// deactivated mid-load.
		SYBEVAN.instance.StartCoroutine(SetTexture());

		// The localized format gets the sender as {0} and the minigame's localized name as {1}.
		var message = string.Format(LocalizationChartData.GetString(localizationDefID), inUserName, LocalizationChartData.GetString(_miniGameDef.localizedNameID));
		labelNotification.text = message;
	}

	protected override void OnClose()
	{
		base.OnClose();

		MessageDispatcher.RemoveListener("Nework.mpic", OnPvpStartOrCancel);
		MessageDispatcher.RemoveListener("Network.ms", OnPvpStartOrCancel);

		imageSplash.mainTexture = null;
	}

	public IEnumerator SetTexture()
	{
		Loading(true);
		LevelDef levelDef = LevelChartData.GetDefWithDefID(_miniGameDef.levelRef, true);
		// For a level def named "Forest", the path is "Levels/Forest/_IconSplash".
		string path = "Levels/" + levelDef.defName + "/_IconSplash";
		Texture asset = null;
		yield return SYBEVAN.instance.StartCoroutine(BundleManager.instance.LoadBundledAssetAtPath<Texture>(path, (loadedAsset) => { asset = loadedAsset; }));

		// The loading overlay turned on at the start is hidden only after the loaded texture is
		// assigned.
		imageSplash.mainTexture = asset;
		Loading(false);
	}

	public void BtnClicked_Accept()
	{
		if (!_messageSent)
		{
			_messageSent = true;
			MinigameXtHandler.sendMinigamePvpInviteReply(_miniGameDef.defID, true);
			// Accepting closes every window, while declining closes only this popup.
			WindowManager.CloseAll();
		}
	}

	public void BtnCliked_Decline()
	{
		if (!_messageSent)
		{
			_messageSent = true;
			MinigameXtHandler.sendMinigamePvpInviteReply(_miniGameDef.defID, false);
			Close();
		}
	}

	private void OnPvpStartOrCancel(IMessage inMessage)
	{
		MessageDispatcher.RemoveListener("Nework.mpic", OnPvpStartOrCancel);
		MessageDispatcher.RemoveListener("Network.ms", OnPvpStartOrCancel);
		Close();
	}

	static public void Open(string inMinigameDefId, string inUserName)
	{
		WindowManager.OpenWindow("UI_Popup_GameInvite", (downloadedWindow) =>
		{
			// If the loaded window is not this type, Setup is skipped and no listeners are
			// registered.
			var window = downloadedWindow as UI_Popup_GameInvite;
			if (window != null)
			{
				window.Setup(inMinigameDefId, inUserName);
			}
		});
	}

	private void Loading(bool inValue)
	{
		SharedUtils.SetActiveUI(groupLoading, inValue);
	}
}
