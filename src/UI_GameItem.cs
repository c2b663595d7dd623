/*
 * A list entry for a minigame. Setup shows the localized name and loads the level's icon splash
 * from a bundle while a loading group is visible. A click sends a PvP invite to the stored user
 * when invites are allowed and a buddy card is open. If that buddy is on this server, any hosted
 * PvP is closed first and the waiting window opens after the cancel message arrives. Otherwise the
 * player is offered to join the buddy's room.
 */
using UnityEngine;
using System.Collections;
using FENSANOR.NGUI;

[ManagedBehaviourManager("WindowManager")]
public class UI_GameItem : ManagedBehaviour 
{
	public UILabel labelGameName;
	public UITexture textureGameIcon;
	
	private MiniGameDef def;
	private UserInfo _user;

	public GameObject groupLoading;
		
	public void Setup(MiniGameDef inDef, UserInfo inUser)
	{
		Loading(true);
		def 							= inDef;
		_user							= inUser;
		
		labelGameName.text				= LocalizationChartData.GetString(def.localizedNameID);
		
		SYBEVAN.instance.StartCoroutine(SetTexture(inDef));
	}
	
	private void Loading(bool inValue)
	{
		SharedUtils.SetActiveUI(groupLoading, inValue);
	}
	
	private IEnumerator SetTexture(MiniGameDef inDef)
	{
		LevelDef levelDef = ChartDataObject<LevelDef, LevelChartData>.GetDefWithDefID(inDef.levelRef);
		
		if (levelDef == null)
		{
			// With no level definition the coroutine ends here, leaving the loading group visible
			// and the icon unset.
			yield break;
		}
		
		string pathToTexture = "Levels/" + levelDef.defName + "/_IconSplash";
		
		Texture textureAsset = null;
		
		yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<Texture>(
				pathToTexture, 
			delegate(Texture loadedAsset)
			{
				textureAsset	= loadedAsset;
		}));
		
		// If the bundle callback delivered nothing, null is assigned and loading still ends.
		textureGameIcon.mainTexture		= textureAsset;
		
		Loading(false);
	}
	
	public void BtnClicked_Game()
	{
		if (MinigameXtHandler.canSendPvpInvite() && UI_BuddyCard.instance != null)
		{
			if (UI_BuddyCard.instance.IsOnMyServer)
			{
				if (Avatar_Local.instance.info.hostPvpDef != null)
				{
					Avatar_Local.instance.actorUI.CloseHostPVP();
					// The waiting window opens only after the server confirms the cancel through
					// this listener, which removes itself once it sees the matching message.
					MessageDispatcher.AddListener("Network.ucpvp", OnHostPVPCanceled);
				}
				else
				{
					SYBEVAN.instance.StartCoroutine(WindowManager.OpenBundledWindow("UI_Window_WaitingForPlayer", OnWaitingForPlayerLoaded));
				}
			}
			else
			{
				WindowManager.QueuePopupYesNo(LocalizationChartData.GetString("21559"), string.Empty, 
					delegate(string button)
					{
						if (button == "btn_yes" && UI_BuddyCard.instance)
						{
							UI_BuddyCard.instance.BtnClicked_JoinRoom();
						}
					}, LocalizationChartData.GetString("20491"), LocalizationChartData.GetString("2551"));
			}
		}
		else
		{
			// Reached when invites are not allowed or no buddy card is open.
			WindowManager.QueuePopupOK(LocalizationChartData.GetString("19731"));
		}
	}

	private void OnHostPVPCanceled(IMessage message)
	{
		DictionaryMessage dMsg = message as DictionaryMessage;

		int sfsUserId = (int)dMsg["sfsUserId"];
		string defID = (string)dMsg["defID"];

		// Only a cancel for the local user with defID "0" counts; other ucpvp messages are ignored
		// and the listener stays registered.
		if (sfsUserId == Avatar_Local.instance.userInfo.sfsUserId && defID == "0")
		{
			SYBEVAN.instance.StartCoroutine(WindowManager.OpenBundledWindow("UI_Window_WaitingForPlayer", OnWaitingForPlayerLoaded));
			MessageDispatcher.RemoveListener("Network.ucpvp", OnHostPVPCanceled);
		}
	}

	private void OnWaitingForPlayerLoaded(UIWindow inWindow)
	{
		UI_Window_WaitingForPlayer windowPvpHost = WindowManager.GetWindow("UI_Window_WaitingForPlayer") as UI_Window_WaitingForPlayer;

		if (windowPvpHost != null)
		{
			windowPvpHost.Setup(def, _user);
			WindowManager.CloseAll();
			// Uses def and _user stored by Setup, so Setup must have run before any click leads
			// here.
			MinigameXtHandler.sendMinigamePvpInvite(def.defID, _user.GetUserName(false));
		}
	}
}
