/*
 * Shows the splash screen for one mini-game and lets the player play it or download its level. The
 * screen holds the splash texture, localized how-to-play and hint text, a play-for-gems group and
 * a two-page rules/hint panel. UI_MiniGame opens this window and then calls Setup with a
 * MiniGameSplashInfo; MStart publishes the component through the static instance that UI_MiniGame
 * waits on. MUpdate redraws the rules panel every frame from rulePage and _rulesHintsOn, which the
 * page and rules buttons change. Setup must run before the play, download and page handlers, since
 * they read _miniGameSplashInfo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FENSANOR.NGUI;

public class UI_MiniGameSplash : UIWindow
{
	public class MiniGameSplashInfo
	{
		public Texture splash;
		public MiniGameDef miniGameDef;
	}

	/// <summary>
	/// Assigned in MStart; UI_MiniGame polls it after opening the window, and DownloadLevel checks
	/// it before starting play.
	/// </summary>
	public static UI_MiniGameSplash instance = null;

	public UITexture				imageSplash;

	public UILabel                  labelHowToPlay;
	public UILabel					labelHint;
	public UILabel					labelPlayToWinJems;

	public GameObject               groupPlayForGems;

	public GameObject				groupRules;
	public GameObject				groupHint;

	public GameObject				groupRulesHints;

	public TweenPosition			tweenPos;

	private enum ERulePage
	{
		RULES,
		HINT
	}

	/// <summary>
	/// Only RULES and HINT exist, so Next and Prev each switch to the other page.
	/// </summary>
	private ERulePage rulePage = ERulePage.RULES;
	private MiniGameSplashInfo _miniGameSplashInfo;
	private float	_downloadPercentage         = 0.0f;

	/// <summary>
	/// When false, MUpdate hides the rules group, the hint group and their wrapper together,
	/// whatever rulePage holds.
	/// </summary>
	private bool _rulesHintsOn = true;

	public UIButton                 buttonNext;
	public UIButton                 buttonPrev;

	#region Managed -
	
	public override void MStart()
	{
		base.MStart();

		instance = this;
	}
	
	public override void MOnEnable()
	{
		base.MOnEnable();

		// Reopening the window starts again on the rules page.
		rulePage = ERulePage.RULES;
	}

	protected override void OnOpenComplete()
	{
		base.OnOpenComplete();

		// Turn off loading wheel
		if(UI_HUD.instance != null)
		{
			UI_HUD.instance.Loading(false);
		}
	}

	public override void MOnDisable()
	{
		base.MOnDisable();

		// Optimizes memory when entering minigames
		Resources.UnloadAsset(imageSplash.mainTexture);
		// Clearing the reference after unloading keeps the widget from pointing at the unloaded
		// texture until the next Setup.
		imageSplash.mainTexture = null;
	}
	
	#endregion
	
	#region Methods -

	private void SetLevelBundleID()
	{

	}

    public override void MUpdate()
    {
        base.MUpdate();

		// Set every frame from state rather than in the handlers. For example, rulePage HINT with
		// _rulesHintsOn true shows groupHint, hides groupRules, enables Prev and disables Next.
		SharedUtils.SetActiveUI(groupRules, 	_rulesHintsOn && rulePage == ERulePage.RULES);
		SharedUtils.SetActiveUI(groupHint, 		_rulesHintsOn && rulePage == ERulePage.HINT);
		SharedUtils.SetActiveUI(groupRulesHints,	_rulesHintsOn);

		buttonNext.isEnabled = rulePage == ERulePage.RULES;
		buttonPrev.isEnabled = rulePage == ERulePage.HINT;
    }
	
	public void Setup(MiniGameSplashInfo inInfo, Transform buttonLoc)
	{
		this.rulePage = ERulePage.RULES;
		this._miniGameSplashInfo = inInfo;

		// The play-for-gems group shows only when the def's canWinGems is true.
		SharedUtils.SetActiveUI(groupPlayForGems, inInfo.miniGameDef.canWinGems);

		imageSplash.mainTexture = inInfo.splash;

		string strHint = LocalizationChartData.GetString(_miniGameSplashInfo.miniGameDef.localizedHintID);
		string strHowToPlay = LocalizationChartData.GetString(_miniGameSplashInfo.miniGameDef.localizedHowToPlayID);

		labelHowToPlay.text = strHowToPlay;
		labelHint.text = strHint;
		

		if (SingletonManagerBase<AnalyticsManager>.instance != null)
		{
			AnalyticsDef analyticsDef = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID("17462");
			// int.Parse throws if defID is not an integer string; Setup then stops before the
			// labelPlayToWinJems text below is set.
			SingletonManagerBase<AnalyticsManager>.instance.AJEvent(   analyticsDef,
			                                                        string.Empty,
			                                                        string.Empty,
			                                                        int.Parse(_miniGameSplashInfo.miniGameDef.defID));
		}
		
		SetLevelBundleID();

		string currentLanguageAbbreviation = LocalizationChartData.GetCurrentLanguageAbbreviation();
		currentLanguageAbbreviation = currentLanguageAbbreviation.ToLower();
		// The abbreviation is lower-cased first, so "EN" also takes the English branch. Other
		// languages show the mini-game's localized name, and this branch leaves the label's active
		// state untouched. English shows a fixed localized string, visible only when canWinGems is
		// true.
		if (currentLanguageAbbreviation != "en")
		{
			labelPlayToWinJems.text = LocalizationChartData.GetString(inInfo.miniGameDef.localizedNameID);
		}
		else
		{
			labelPlayToWinJems.text = LocalizationChartData.GetString("17567");
			SharedUtils.SetActiveUI(labelPlayToWinJems.gameObject, inInfo.miniGameDef.canWinGems);
		}

	}
	
	public void BtnClicked_MiniGame()
	{
		
	}

	public void BtnClicked_Download()
	{
		// Unlike the icon loads in UI_MiniGame and UI_PVPGameItem, this coroutine is started on
		// the window itself rather than on SYBEVAN.
		StartCoroutine(DownloadLevel());
	}

	IEnumerator DownloadLevel()
	{
		LevelDef levelDef = ChartDataObject<LevelDef, LevelChartData>.GetDefWithDefID(_miniGameSplashInfo.miniGameDef.levelRef);
		string levelPath = "/Levels/" + levelDef.bundleID;

		Dbg.LogError("Started DownloadLevel");
		// Loads the level bundle as a GameObject with no result callbacks; the yield only waits
		// for the load to finish before play.
		yield return SYBEVAN.instance.StartCoroutine(SingletonManagerBase<BundleManager>.instance.LoadBundledAssetAtPath<GameObject>(levelPath, null, null, QualityLevel.Default, false, true, false));
		Dbg.LogError("Finished DownloadLevel");

		// Play starts only if a splash instance still exists once the download ends; the static is
		// checked, not this object.
		if(UI_MiniGameSplash.instance != null)
		{
			BtnClicked_Play();
		}
	}

	public void BtnClicked_Play()
	{
		SharedUtils.LoadMiniGame(_miniGameSplashInfo.miniGameDef);
	}
	
	public void BtnClicked_Rules()
	{
		_rulesHintsOn = true;
		// Uses tween group 50, the same group that BtnClicked_CloseRules plays with the third
		// argument false.
		UIUtils.PlayTweenGroup(this.gameObject, 50, true, false);

		if (SingletonManagerBase<AnalyticsManager>.instance != null)
		{
			// The analytics page name is the enum name, RULES or HINT, of the page currently
			// shown.
			string pageName = rulePage.ToString();
			AnalyticsDef analyticsDef = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID("17463");
			SingletonManagerBase<AnalyticsManager>.instance.AJEvent(   analyticsDef,
			                                                        pageName,
			                                                        string.Empty,
			                                                        int.Parse(_miniGameSplashInfo.miniGameDef.defID));
		}
	}
	
	public void BtnClicked_CloseRules()
	{
		_rulesHintsOn = false;
		UIUtils.PlayTweenGroup(this.gameObject, 50, false, false);

        WindowManager.CloseWindow("UI_Window_MiniGameSplash");
	}

	public void BtnClicked_PageNext()
	{
		// Next only ever leads to HINT, and MUpdate disables buttonNext once this page is shown.
		rulePage = ERulePage.HINT;
		
		if (SingletonManagerBase<AnalyticsManager>.instance != null)
		{
			string pageName = rulePage.ToString();
			AnalyticsDef analyticsDef = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID("17463");
			SingletonManagerBase<AnalyticsManager>.instance.AJEvent(   analyticsDef,
			                                                        pageName,
			                                                        string.Empty,
			                                                        int.Parse(_miniGameSplashInfo.miniGameDef.defID));
		}
	}
	
	public void BtnClicked_PagePrior()
	{
		rulePage = ERulePage.RULES;
		
		if (SingletonManagerBase<AnalyticsManager>.instance != null)
		{
			string pageName = rulePage.ToString();
			AnalyticsDef analyticsDef = ChartDataObject<AnalyticsDef, AnalyticsChartData>.GetDefWithDefID("17463");
			SingletonManagerBase<AnalyticsManager>.instance.AJEvent(   analyticsDef,
			                                                        pageName,
			                                                        string.Empty,
			                                                        int.Parse(_miniGameSplashInfo.miniGameDef.defID));
		}
	}

	#endregion
}
