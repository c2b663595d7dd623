/*
 * Owns the mini-game popups and the 3-2-1 countdown object, and exposes them through static
 * helpers that go through a single instance registered in Awake and cleared in OnDestroy. A helper
 * picks a popup type, and PopupMiniGameResult or PopupMiniGameAlert maps it to the matching panel
 * field, activates it, stamps its popupType and fills its text. When a button on a panel is
 * pressed, the panel calls back into the static Button methods here, which pass the type on to
 * actionObject. Every static method returns without effect while no instance exists.
 */
using UnityEngine;

public class MiniGamePopupUIManager : MonoBehaviour
{
	/// <summary>
	/// Receives every button press from the popups, tagged with the popup type; if unset, presses
	/// are dropped.
	/// </summary>
	public MiniGameUIActions	actionObject;
	public GameObject			miniGameUICamera;	// the camera for this popup UI
	
	[Space(10)]
	public GameObject			countdown321;
	
	[Header("Popups")]
	public MiniGamePopup		popupSimplePVP;
	public MiniGamePopup		popupMultiRoundResult;
	public MiniGamePopup		popupSingleRoundResult;
	public MiniGamePopup		popupMultiLevelResult;
	public MiniGamePopup		popupMultiLevelNoQuitResult;
	public MiniGamePopup		popupSingleRoundResultMP;
	public MiniGamePopup		popupSingleRoundResultMP8up;
	public MiniGamePopup		popupMultiLevelFunFactHoriz;
	public MiniGamePopup		popupMultiLevelFunFactVert;
	public MiniGamePopup		popupSingleRoundFunFact;
	
	public MiniGamePopup		popupAlertSimple;
	public MiniGamePopup		popupAlertSimpleX;
	public MiniGamePopup		popupAlertChoice;
	public MiniGamePopup		popupAlertChoiceX;
	public MiniGamePopup		popupAlertChoiceRetryMenu;
	public MiniGamePopup		popupAlertChoiceRetryMenuX;
	public MiniGamePopup		popupAlertThreeChoiceX;
	public MiniGamePopup		popupPVPRematchYesNo;

	/// <summary>
	/// Set by whichever manager woke last; the static API reads all its panels from it.
	/// </summary>
	private static MiniGamePopupUIManager _instance = null;

	private void Awake()
	{
		_instance = this;
	}

	private void OnDestroy()
	{
		// Clearing here makes the static helpers do nothing once the manager is destroyed, instead
		// of touching destroyed objects.
		_instance = null;
	}
	
	public static void UseMiniGameUICamera(bool inUse)
	{
		if (_instance == null) return;
		_instance.miniGameUICamera.SetActive(inUse);
	}
	
	public static void ButtonGreen(MiniGamePopupType inType)
	{
		// Both checks matter: a press after the manager is gone, or with no action object
		// assigned, does nothing.
		if (_instance != null && _instance.actionObject != null)
			_instance.actionObject.ButtonGreen(inType);
	}

	public static void ButtonRed(MiniGamePopupType inType)
	{
		if (_instance != null && _instance.actionObject != null)
			_instance.actionObject.ButtonRed(inType);
	}

	public static void ButtonBlue(MiniGamePopupType inType)
	{
		if (_instance != null && _instance.actionObject != null)
			_instance.actionObject.ButtonBlue(inType);
	}
	
	public static void ButtonX(MiniGamePopupType inType)
	{
		if (_instance != null && _instance.actionObject != null)
			_instance.actionObject.ButtonX(inType);
	}
	
	/// <summary>
	/// Returns the panel it showed, or null when inResultType is not a result type (alert types
	/// match no case) or that panel field is unassigned. Gems and score default to 0, so callers
	/// that pass only the type show zeros.
	/// </summary>
	public MiniGamePopup PopupMiniGameResult(MiniGamePopupType inResultType, int inGems = 0, int inScore = 0, bool inIsHighScore = false)
	{
		MiniGamePopup popupResult = null;
		bool showFunFact = false;

		switch (inResultType)
		{
		case MiniGamePopupType.ResultSimplePVP:
			popupResult = this.popupSimplePVP;
			break;
		case MiniGamePopupType.ResultMultiRound:
			popupResult = this.popupMultiRoundResult;
			break;
		case MiniGamePopupType.ResultSingleRound:
			popupResult = this.popupSingleRoundResult;
			break;
		case MiniGamePopupType.ResultMultiLevel:
			popupResult = this.popupMultiLevelResult;
			break;
		case MiniGamePopupType.ResultMultiLevelNoQuit:
			popupResult = this.popupMultiLevelNoQuitResult;
			break;
		case MiniGamePopupType.ResultSingleRoundMultiplayer:
			popupResult = this.popupSingleRoundResultMP;
			break;
		case MiniGamePopupType.ResultSingleRoundMultiplayer8up:
			popupResult = this.popupSingleRoundResultMP8up;
			break;
		// The three fun-fact layouts are the only cases that also call ShowFunFact.
		case MiniGamePopupType.ResultMultiLevelFunFactHoriz:
			popupResult = this.popupMultiLevelFunFactHoriz;
			showFunFact = true;
			break;
		case MiniGamePopupType.ResultMultiLevelFunFactVert:
			popupResult = this.popupMultiLevelFunFactVert;
			showFunFact = true;
			break;
		case MiniGamePopupType.ResultSingleRoundFunFact:
			popupResult = this.popupSingleRoundFunFact;
			showFunFact = true;
			break;
		}
		
		// Turn on the result popup
		if (popupResult != null)
		{
			popupResult.gameObject.SetActive(true);
			// Stamped on every show so that the panel's button handlers report the type it was
			// shown as.
			popupResult.popupType = inResultType;
			popupResult.SetScoreText(inGems, inScore);
			// Called with false too, so a high-score group left on from an earlier result is
			// turned off.
			popupResult.SetHighScoreGroupVisible(inIsHighScore);
			
			if(showFunFact)
			{
				popupResult.ShowFunFact();
			}
		}
		
		return popupResult;
	}

	/// <summary>
	/// Unlike the result version this returns nothing; non-alert types match no case and nothing is
	/// shown. Null text arguments keep the panel's current texts.
	/// </summary>
	public void PopupMiniGameAlert(MiniGamePopupType inAlertType, string inMessage = null, string inTitle = null,
	                               string inGreenBtnText = null, string inRedBtnText = null, string inBlueBtnText = null)
	{
		MiniGamePopup popupAlert = null;

		switch (inAlertType)
		{
		case MiniGamePopupType.AlertSimple:
			popupAlert = this.popupAlertSimple;
			break;
		case MiniGamePopupType.AlertSimpleX:
			popupAlert = this.popupAlertSimpleX;
			break;
		case MiniGamePopupType.AlertChoice:
			popupAlert = this.popupAlertChoice;
			break;
		case MiniGamePopupType.AlertChoiceX:
			popupAlert = this.popupAlertChoiceX;
			break;
		case MiniGamePopupType.AlertChoiceRetryMenu:
			popupAlert = this.popupAlertChoiceRetryMenu;
			break;
		case MiniGamePopupType.AlertChoiceRetryMenuX:
			popupAlert = this.popupAlertChoiceRetryMenuX;
			break;
		case MiniGamePopupType.AlertChoiceThreeX:
			popupAlert = this.popupAlertThreeChoiceX;
			break;
		}

		// Turn on the alert popup
		if (popupAlert != null)
		{
			popupAlert.gameObject.SetActive(true);
			popupAlert.popupType = inAlertType;
			popupAlert.SetMessageTitleText(inMessage, inTitle);
			popupAlert.SetButtonText(inGreenBtnText, inRedBtnText, inBlueBtnText);
		}
	}
	
	// The LabelCountdown will call back into this when done
	public void OnCountdownDone()
	{
		if (this.countdown321)
		{
			this.countdown321.SetActive(false);
		}
	}
	
#region --- Static Helper Methods ---
	/// <summary>
	/// Score stays at its default 0. The message and green button text are applied after the popup
	/// is shown, and nulls keep the panel's own text.
	/// </summary>
	public static void PopupResultSimplePVP(int inGems, string inMessage = null, string inGreenBtnText = null)
	{
		if (_instance == null) return;
		MiniGamePopup popup = _instance.PopupMiniGameResult(MiniGamePopupType.ResultSimplePVP, inGems);
		if (popup)
		{
			popup.SetButtonText(inGreenBtnText, null, null);
			popup.SetMessageTitleText(inMessage, null);
		}
	}

	public static void PopupResultMultiRound(int inGems, int inScore, bool inIsHighScore = false)
	{
		if (_instance == null) return;
		_instance.PopupMiniGameResult(MiniGamePopupType.ResultMultiRound, inGems, inScore, inIsHighScore);
	}
	
	public static void PopupResultSingleRound(int inGems, int inScore, bool inIsHighScore = false)
	{
		if (_instance == null) return;
		_instance.PopupMiniGameResult(MiniGamePopupType.ResultSingleRound, inGems, inScore, inIsHighScore);
	}
	
	/// <summary>
	/// showRedButton false swaps in the NoQuit panel. A null inTitle keeps that panel's existing
	/// title. Returns the popup, or null if there is no instance or panel.
	/// </summary>
	public static MiniGamePopup PopupResultMultiLevel(int inGems, int inScore, bool inIsHighScore = false, string inTitle = null, bool showRedButton = true)
	{
		if (_instance == null) return null;
		MiniGamePopup popup = null;
		if (showRedButton)
		{
			popup = _instance.PopupMiniGameResult(MiniGamePopupType.ResultMultiLevel, inGems, inScore, inIsHighScore);
		}
		else
		{
			popup = _instance.PopupMiniGameResult(MiniGamePopupType.ResultMultiLevelNoQuit, inGems, inScore, inIsHighScore);
		}
		if(popup)
		{
			popup.SetMessageTitleText(null, inTitle);
		}
		return popup;
	}
	
	public static void PopupResultSingleRoundMultiplayer(int[] inGemArray, string[] inNameArray, int[] inRanks, int inPlayerIndex = -1)
	{
		if (_instance == null) return;
		MiniGamePopupType popupToUse = MiniGamePopupType.ResultSingleRoundMultiplayer;
		// More than six names switches to the larger layout: six names use the regular panel, and
		// seven or more use the 8up one.
		if (inNameArray.Length > 6)
			popupToUse = MiniGamePopupType.ResultSingleRoundMultiplayer8up;
		// Gems and score stay at 0 here. The per-player values come from the arrays, which
		// SetMultiplayerArrays trims to the shortest array and the panel's row count.
		MiniGamePopup popup = _instance.PopupMiniGameResult(popupToUse);
		popup.SetMultiplayerArrays(inGemArray, inNameArray, inRanks, inPlayerIndex);
	}
	
	public static void PopupResultMultiLevelFunFact(int inGems, int inScore, bool inIsVertical = false, bool inIsHighScore = false)
	{
		if (_instance == null) return;
		// inIsVertical only selects between the two layouts; both get the same values and a fun
		// fact.
		MiniGamePopupType popupToUse = inIsVertical ? MiniGamePopupType.ResultMultiLevelFunFactVert : MiniGamePopupType.ResultMultiLevelFunFactHoriz;

		_instance.PopupMiniGameResult(popupToUse, inGems, inScore, inIsHighScore);
	}
	
	public static void PopupResultSingleLevelFunFact()
	{
		if (_instance == null) return;
		_instance.PopupMiniGameResult(MiniGamePopupType.ResultSingleRoundFunFact);
	}
	
	public static void PopupAlertSimple(string inMessage = null, string inButtonText = null)
	{
		if (_instance == null) return;
		// A single-button alert puts its button text on the green label, and the title is always
		// left unchanged.
		_instance.PopupMiniGameAlert(MiniGamePopupType.AlertSimple, inMessage, null, inButtonText);
	}
	
	public static void PopupAlertSimpleX(string inMessage = null, string inButtonText = null)
	{
		if (_instance == null) return;
		_instance.PopupMiniGameAlert(MiniGamePopupType.AlertSimpleX, inMessage, null, inButtonText);
	}
	
	public static void PopupAlertChoice(string inMessage = null, string inGreenButtonText = null, string inRedButtonText = null)
	{
		if (_instance == null) return;
		_instance.PopupMiniGameAlert(MiniGamePopupType.AlertChoice, inMessage, null, inGreenButtonText, inRedButtonText);
	}
	
	public static void PopupAlertChoiceX(string inMessage = null, string inGreenButtonText = null, string inRedButtonText = null)
	{
		if (_instance == null) return;
		_instance.PopupMiniGameAlert(MiniGamePopupType.AlertChoiceX, inMessage, null, inGreenButtonText, inRedButtonText);
	}
	
	public static void PopupAlertChoiceRetryMenu(string inMessage = null, string inGreenButtonText = null, string inBlueButtonText = null)
	{
		if (_instance == null) return;
		// Retry-menu alerts use green and blue; red is passed null so its text is untouched.
		_instance.PopupMiniGameAlert(MiniGamePopupType.AlertChoiceRetryMenu, inMessage, null, inGreenButtonText, null, inBlueButtonText);
	}
	
	public static void PopupAlertChoiceRetryMenuX(string inMessage = null, string inGreenButtonText = null, string inBlueButtonText = null)
	{
		if (_instance == null) return;
		_instance.PopupMiniGameAlert(MiniGamePopupType.AlertChoiceRetryMenuX, inMessage, null, inGreenButtonText, null, inBlueButtonText);
	}
	
	public static void PopupAlertChoiceThreeX(string inMessage = null, string inGreenButtonText = null, string inRedButtonText = null, string inBlueButtonText = null)
	{
		if (_instance == null) return;
		_instance.PopupMiniGameAlert(MiniGamePopupType.AlertChoiceThreeX, inMessage, null, inGreenButtonText, inRedButtonText, inBlueButtonText);
	}
	
	public static void Show321Countdown()
	{
		// Unlike UseMiniGameUICamera, the countdown helpers also tolerate an unassigned countdown
		// object.
		if(_instance == null || _instance.countdown321 == null)	return;
		_instance.countdown321.SetActive(true);
	}

	public static void Hide321Countdown()
	{
		if(_instance == null || _instance.countdown321 == null)	return;
		_instance.countdown321.SetActive(false);
	}
#endregion
}
