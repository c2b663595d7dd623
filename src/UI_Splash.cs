/*
 * Shows loading progress and an error popup on the startup screen. Each frame, Update turns the
 * progress bar value into a whole percentage and shows the bar only when that percentage is above
 * 0. The enum overload of ShowErrorPopup fills the popup with texts from SplashManager and stores
 * the error. BtnClicked_Retry acts on that stored error and then resets the core through
 * SharedUtils.CoreReset.
 */
using UnityEngine;

/// <summary>
/// Startup screen. instance is set in Awake and OnEnable and cleared in OnDisable, so it is null while the
/// screen is disabled.
/// </summary>
public class UI_Splash : MonoBehaviour
{
	public static UI_Splash instance;
	
	public GameObject groupError;
	public UILabel labelErrorMessage;
	public UILabel labelButton;
	
	/// <summary>
	/// Set by the enum overload so the popup button can act on it; set back to NONE after the
	/// button is pressed.
	/// </summary>
	public SplashError _currentError;
	
	[Header ("Progress Bar")]
	public GameObject groupProgressBar;
	public UIProgressBar progressBar;
	public UILabel labelPercentage;
	public UILabel labelProgressText;
	
	private void Update()
	{
		// A value of 0.004 rounds to 0 and hides the bar; 0.37 shows "37%".
		int val = Mathf.RoundToInt(progressBar.value * 100);
		labelPercentage.text = val.ToString() + "%";

		SharedUtils.SetActiveUI(groupProgressBar, val > 0);
	}

	private void Awake()
	{
		instance = this;
	}
	
	private void OnEnable()
	{
		instance = this;
	}
	
	private void OnDisable()
	{
		instance = null;
	}
		
	public void ShowErrorPopup(string inBody, string inButtonText = "")
	{
		SharedUtils.SetActiveUI(groupError, true);
		
		labelErrorMessage.text = inBody;
		
		// Empty or omitted button text falls back to the retry label.
		if(inButtonText == string.Empty)
		{
			inButtonText = SingletonManagerBase<SplashManager>.instance.btnRetry;
		}
		labelButton.text = inButtonText;
	}

	public void ShowErrorPopup(SplashError inError)
	{
		_currentError = inError;
		SharedUtils.SetActiveUI(groupError, true);
		
		string body = string.Empty;
		string button = string.Empty;
		string wrongUnity = string.Empty;
		switch(inError)
		{
		case SplashError.SUSPENDED:
			body = SingletonManagerBase<SplashManager>.instance.errorSuspended;
			button = SingletonManagerBase<SplashManager>.instance.btnOk;
			break;
		case SplashError.SUSPENDED_PERMANENT:
			body = SingletonManagerBase<SplashManager>.instance.errorSuspendedPermanent;
			button = SingletonManagerBase<SplashManager>.instance.btnOk;
			break;
		case SplashError.CHART_ERROR:
			body = SingletonManagerBase<SplashManager>.instance.errorChart;
			button = SingletonManagerBase<SplashManager>.instance.btnRetry;
			break;
		case SplashError.TIMEOUT:
			body = SingletonManagerBase<SplashManager>.instance.errorTimeout;
			button = SingletonManagerBase<SplashManager>.instance.btnOk;
			break;
		case SplashError.NO_CHARTS:
			body = SingletonManagerBase<SplashManager>.instance.errorNoCharts;
			button = SingletonManagerBase<SplashManager>.instance.btnRetry;
			break;
		case SplashError.NO_INTERNET:
			body = SingletonManagerBase<SplashManager>.instance.errorNoInternet;
			button = SingletonManagerBase<SplashManager>.instance.btnRetry;
			break;
		case SplashError.OUT_OF_SPACE:
			body = SingletonManagerBase<SplashManager>.instance.errorOutOfSpace;
			button = SingletonManagerBase<SplashManager>.instance.btnRetry;
			break;
		case SplashError.UNENCRYPTED_CHART:
			body = SingletonManagerBase<SplashManager>.instance.errorUnencryptedCharts;
			button = SingletonManagerBase<SplashManager>.instance.btnRetry;
			break;
		case SplashError.UPDATING:
			body = SingletonManagerBase<SplashManager>.instance.errorUpdating;
			button = SingletonManagerBase<SplashManager>.instance.btnRetry;
			break;
		case SplashError.WRONG_UNITY:
			wrongUnity = SingletonManagerBase<SplashManager>.instance.errorWrongUnity;
			// The {0} placeholder receives the running Unity version.
			wrongUnity = string.Format(wrongUnity, SingletonManagerBase<SplashManager>.instance.currentUnityVersion);
			body = wrongUnity;
			// button stays empty in this case, so the label is still blank after the switch.
			labelButton.text = string.Empty;
			break;
		case SplashError.WRONG_VERSION:
			wrongUnity = SingletonManagerBase<SplashManager>.instance.errorWrongVersion;
			// {0} receives the current app version and {1} the store version.
			wrongUnity = string.Format(wrongUnity, SingletonManagerBase<SplashManager>.instance.currentVersion, SingletonManagerBase<SplashManager>.instance.storeVersion);
			body = wrongUnity;
			button = SingletonManagerBase<SplashManager>.instance.btnUpdate;
			break;
		default:
			// Other values, such as NONE, show an empty body with the retry label.
			button = SingletonManagerBase<SplashManager>.instance.btnRetry;
			break;
		}
		labelErrorMessage.text = body;
		labelButton.text = button;
	}
	
	/// <summary>
	/// Hides the popup whatever inError is; _currentError keeps its value.
	/// </summary>
	public void HideErrorPopup(SplashError inError)
	{
		SharedUtils.SetActiveUI(groupError, false);
	}
	
	public void BtnClicked_Retry()
	{
		switch(_currentError)
		{
		default:
			break;
		// Only WRONG_VERSION does extra work, opening the URL from GetAppUpdateURL before the
		// reset.
		case SplashError.WRONG_VERSION:
			Application.OpenURL (SharedUtils.GetAppUpdateURL());
			SharedUtils.CoreReset(SplashError.NONE);
			break;
		}

		// Every case ends here, clearing the stored error and resetting the core.
		_currentError = SplashError.NONE;
		SharedUtils.CoreReset(SplashError.NONE);
	}
}
