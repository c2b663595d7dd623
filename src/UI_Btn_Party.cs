/*
 * One entry in the party list that shows a name, a downloaded background, a countdown to the
 * start, and a go button once the party has started. Setup stores the party info and requests the
 * HQ background. When the download finishes, BackgroundDownloaded activates the child group named
 * after the party's defName and collects its tweeners. MUpdate compares the start time with the
 * current date every frame: before the start it shows the countdown, and from the start until 25
 * minutes later it shows the go button and runs the tweens. After that it asks the parties window
 * to refresh. Clicking go checks that the user owns an allowed avatar before loading the party
 * level.
 */
using System;
using FENSANOR.NGUI;
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_Btn_Party : ManagedBehaviour {
	private PartyManager.PartyInfo _partyInfo; // Party Data

    public UILabel labelPartyName;
    public UILabel labelTimeUntilPary;

    public UITexture background;

    public GameObject groupTimeUntilParty;
    public GameObject groupGoNowButton;
    public GameObject loading;

    private bool _partyAvailable;
    private bool _loading;

	private Transform partyGroup;
	private UITweener[] tweenedObjects;

	public void Setup(PartyManager.PartyInfo inPartyInfo) {
        _partyInfo = inPartyInfo;

        string partyName = LocalizationChartData.GetString(_partyInfo.partyDef.localizedName);
        labelPartyName.text = partyName;

        SharedUtils.SetIconUsingImageDefID(_partyInfo.partyDef.imageRef, background, SharedUtils.EImageQuality.HQ, BackgroundDownloaded);
		
		// Set font color
		if(_partyInfo != null && _partyInfo.partyDef != null )
		{
			// The timer label colour comes from the party def.
			labelTimeUntilPary.color = _partyInfo.partyDef.fontColorTimer;
		}
    }
	
	private void BackgroundDownloaded()
	{
		partyGroup = gameObject.transform.FindChildByName(_partyInfo.partyDef.defName);
		if(partyGroup != null)
		{
			SharedUtils.SetActiveUI(partyGroup.gameObject, true);
			tweenedObjects = partyGroup.gameObject.GetComponentsInChildren<UITweener>();
		}
		
		if(partyGroup == null)
		{
			SharedUtils.SetActiveUI(labelPartyName.gameObject, true);
			// If no matching group is found, the plain name label is shown instead and the miss is
			// logged.
			Dbg.LogError("Cannot Find Associated Party Group for " + labelPartyName.text);
		}
	}

	private void Loading(bool inLoading)
	{
		SharedUtils.SetActiveUI(loading, inLoading);
		_loading = inLoading;
	}

	
	public override void MOnDisable()
	{
		base.MOnDisable();
		
		if(background.mainTexture != null)
		{
			// Unloads the background texture on disable and clears the reference.
			Resources.UnloadAsset(background.mainTexture);
			background.mainTexture = null;
		}
	}
	
	public void BtnClicked_GotoParty()
	{
		// Clicks are ignored while loading is set.
		if(_loading)
		{
			return;
		}
		
		if(_partyAvailable)
		{
			bool foundAvatar = false;
			// An empty allowed list means any avatar may join; otherwise the nested search stops
			// at the first owned avatar that matches any allowed ID.
			if(_partyInfo.partyDef.allowedAvatarDefIDs.Count > 0)
			{
				for(int i = 0; i < _partyInfo.partyDef.allowedAvatarDefIDs.Count; i++)
				{
					for(int k = 0; k < UserInfo.Me.User.Avatars.Count; k++)
					{
						if(UserInfo.Me.User.Avatars[k].defID == _partyInfo.partyDef.allowedAvatarDefIDs[i])
						{
							foundAvatar = true;
							break;
						}
					}
					
					if(foundAvatar)
					{
						break;
					}
				}
			}
			else
			{
				foundAvatar = true;
			}
			
			if(foundAvatar)
			{
				SingletonManagerBase<LevelManager>.instance.LoadPartyLevel(_partyInfo.partyDef.defID);
			}
			else
			{
				WindowManager.OpenWindow("UI_Popup_RequiredAvatar", OnRequiredPopupDownloaded);
			}
		}
		else
		{
			WindowManager.QueuePopupOK(LocalizationChartData.GetString("18971"), LocalizationChartData.GetString("2571"));
		}
	}
	
	private void OnRequiredPopupDownloaded(FENSANOR.NGUI.UIWindow inWindow)
	{
		UI_Popup_RequiredAvatar popup = WindowManager.GetWindow("UI_Popup_RequiredAvatar") as UI_Popup_RequiredAvatar;
		// The popup names only the first allowed avatar, even when several are allowed.
		AvatarDef def = ChartDataObject<AvatarDef, AvatarChartData>.GetDefWithDefID(_partyInfo.partyDef.allowedAvatarDefIDs[0]);
		string name = LocalizationChartData.GetString(def.localizedNameID);
		string message = LocalizationChartData.Format("26385", name );
		
		popup.Setup(_partyInfo.partyDef, null, message);
	}
	
	public override void MUpdate() {
		base.MUpdate();

		DateTime currentTime = SharedUtils.GetDate();
		
		DateTime startTime = _partyInfo.startTime;
		// Positive before the start and negative after it. For example, a start at 10:00 with the
		// time now 10:30 gives -30, which is below -25, so the window is refreshed and this
		// frame's label update is skipped.
		double minutesBeforeStart = (startTime - currentTime).TotalMinutes;
		
		if (minutesBeforeStart <= 0.0) {
			if (minutesBeforeStart < -25.0) {
				UI_Window_Parties windowParties = WindowManager.GetWindow("UI_Window_Parties") as UI_Window_Parties;
				if(windowParties != null)
				{
					windowParties.UpdateButtons();
				}
				return;
			}
			
			_partyAvailable = true;
		}
		else {
			_partyAvailable = false;
		}

		if (!_partyAvailable) {
			// Only the Hours, Minutes and Seconds components are used, so whole days are not
			// shown. For example, 1:05:30 left gives "1 hr 5 mins ", and 0:00:42 left gives "42
			// seconds", because seconds appear only within the last minute.
			TimeSpan ts = startTime - currentTime;
			double h = ts.Hours;
			double m = ts.Minutes;
			double s = ts.Seconds;

			string timeText = string.Empty;
			
			if (h > 0.0) {
                if (h > 1) {
                    timeText += h.ToString("f0") + " hrs ";
                }
                else {
                    timeText += h.ToString("f0") + " hr ";
                }
            }
			
			if (m > 0.0) {
                if (m > 1) {
                    timeText += m.ToString("f0") + " mins ";
                }
                else {
                    timeText += m.ToString("f0") + " min ";
                }
            }

            if (minutesBeforeStart <= 1.0) {
				if (s > 1.0) {
					timeText += s.ToString("f0") + " seconds";
				}
				else {
					timeText += s.ToString("f0") + " second";
				}
			}
			
			labelTimeUntilPary.text = timeText;
		}

        SharedUtils.SetActiveUI(groupTimeUntilParty, !_partyAvailable);
        SharedUtils.SetActiveUI(groupGoNowButton, _partyAvailable);
		
		// The tweens are toggled only when the state changes, judged by whether the first tweener
		// is enabled.
		if(tweenedObjects != null && tweenedObjects.Length > 0)
		{
			if(_partyAvailable && tweenedObjects[0].enabled == false)
			{
				ToggleAnimationTweens(true);
			}
			else if(!_partyAvailable && tweenedObjects[0].enabled == true)
			{
				ToggleAnimationTweens(false);
			}
        }
    }
	
	private void ToggleAnimationTweens(bool inValue)
	{
		if(tweenedObjects != null)
		{
			for(int i = 0; i < tweenedObjects.Length; i++)
			{
				tweenedObjects[i].enabled = inValue;
			}
		}
	}
}
