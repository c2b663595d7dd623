using UnityEngine;
using FENSANOR.NGUI;

public class UI_Window_ParentChallenge : UIWindow
{
    public enum EChallengeType
    {
        URL,
        ACCESS
    };

    //--------------------------------------------------------------------------
    #region Inspector References

	[SerializeField]
	private UIInputAJ inputChallengeAJ;
	[SerializeField]
	private UIInput inputChallenge;	// for PC

    public UILabel labelNum1;
    public UILabel labelNum2;
    public UILabel labelNum3;

	public GameObject groupDisclaimer;		// messaging that appears only when challenge is for an external URL

    #endregion

    //--------------------------------------------------------------------------
    #region private and protected members

	public string Answer	
	{ 
		get 
		{
			if (KeyboardManager.CustomKeyboardAvailable)
			{
				return inputChallengeAJ.value;
			}
			else
			{
				return inputChallenge.value;
			}
		}
		set 
		{
			if (KeyboardManager.CustomKeyboardAvailable)
			{
				inputChallengeAJ.value = value;
			}
			else
			{
				inputChallenge.value = value;
			}
		}
	}

    private int _rnd1;
    private int _rnd2;
    private int _rnd3;
    private int _answer;

    private EChallengeType _challengeType = EChallengeType.URL;
    private UIWindow _accessWindow;

    #endregion

    //--------------------------------------------------------------------------
    #region public static members

    /// <summary>
    /// Open the Parent Challenge window in preparation
    /// of opening an external website.
    /// Generates a random 3-number sum math problem for submittal.
    /// The window accepts an argument for the type of challenge.
    /// If the challenge is successfully answered, the URL will be
    /// called as appropriate for the current tier.
    /// </summary>
    public static void Open(EChallengeType inChallengeType, UIWindow inWindow)
    {
        System.Action<UIWindow> OnLoaded = delegate(UIWindow window)
        {
            UI_Window_ParentChallenge ParentChallengeWindow = WindowManager.GetWindow("UI_Window_ParentChallenge") as UI_Window_ParentChallenge;
            ParentChallengeWindow.Setup(inChallengeType, inWindow);
        };
        // Setup runs only after the bundled window has loaded, so the challenge type defaults to
        // URL until the callback fires.
        SYBEVAN.instance.StartCoroutine(WindowManager.OpenBundledWindow("UI_Window_ParentChallenge", OnLoaded));
    }

    /// <summary>
    /// Setup the Parent Challenge window per the call to open it
    /// </summary>
    private void Setup(EChallengeType inChallengeType, UIWindow inWindow)
    {
        _challengeType = inChallengeType;
        _accessWindow = inWindow;
    }

    #endregion

    //--------------------------------------------------------------------------
    #region overridden functions
    public override void MUpdate()
    {
        base.MUpdate();

        // decide whether to enable/disable the no-external-website disclaimer
        SharedUtils.SetActiveUI(groupDisclaimer, (_challengeType == EChallengeType.URL));
    }

    public override void MOnEnable()
    {
        base.MOnEnable();

        // Each addend comes from SharedUtils.Randomize(1, 10); for example 3, 7 and 5 give an
        // expected answer of 15.
        _rnd1 = SharedUtils.Randomize(1, 10);
        labelNum1.text = _rnd1.ToString();
        _rnd2 = SharedUtils.Randomize(1, 10);
        labelNum2.text = _rnd2.ToString();
        _rnd3 = SharedUtils.Randomize(1, 10);
        labelNum3.text = _rnd3.ToString();

        // The sum is rolled again every time the window is enabled, so reopening it always shows a
        // new problem.
        _answer = _rnd1 + _rnd2 + _rnd3;
    }
    #endregion

    //--------------------------------------------------------------------------
    #region functions

	/// <summary>
	/// A button such as the ok button was clicked (input name uses PascalCase)
	/// NOTE - NEW!!! Common name for all buttons that link to functions should be
	/// 'BtnClicked_Whatevername' - similar but different form than we used for scenes.
	/// This is a contract the button names have with scripts that map Clicked functions
	/// to Prefab buttons in teh editor.  This allows any and all game objects (buttons or
	/// otherwise) to select functions in the Event associated with a button; any script can
	/// include this script and get access to all functions within it.
	/// </summary>
	public void BtnClicked_SubmitAnswer()
	{
		bool isCorrect = false;
		int playerAnswer;
		// Input that does not parse as an integer, including empty input, falls through to the
		// failure popup below.
		if (int.TryParse(Answer, out playerAnswer))
		{
			if (playerAnswer == _answer)
			{
				isCorrect = true;
				
				switch (_challengeType)
				{
				case EChallengeType.URL:
					// Player solved the parent challenge model
					string purchaseURLToLaunch = URLChartData.GetUrlForCurrTierWithDefID("20302");
					// The language code is appended as a query string, so the chart URL must not
					// already carry a "?" part.
					purchaseURLToLaunch += "?lang=" + LocalizationChartData.GetCurrentLanguageAbbreviation();
					Application.OpenURL(purchaseURLToLaunch);
					break;
				case EChallengeType.ACCESS:
					// The follow-up purchase runs only when the window passed to Open is an IAP
					// details window; any other window type is ignored, though the challenge still
					// closes.
					UI_Window_IAP_Details accessWindow = _accessWindow as UI_Window_IAP_Details;
					if (accessWindow != null)
					{
						UI_Window_IAP.instance.windowIAPDetails.ParentChallengeSuccess_Purchase();
					}
					break;
				}
				
				// only close the window if correct
				Close();
			}
		}
		
		// On a wrong answer the window stays open with the same numbers, so the player can try
		// again.
		if (!isCorrect)
		{
			// Player lost the parent challenge model
			string title = LocalizationChartData.GetString("20930");
			string msg = LocalizationChartData.GetString("20931");
			
			WindowManager.QueuePopupOK(msg, title, null, null);
		}
	}

	/// <summary>
	/// A button such as the back button was clicked (input name uses PascalCase)
	/// NOTE - NEW!!! Common name for all buttons that link to functions should be
	/// 'BtnClicked_Whatevername' - similar but different form than we used for scenes.
	/// This is a contract the button names have with scripts that map Clicked functions
	/// to Prefab buttons in teh editor.  This allows any and all game objects (buttons or
	/// otherwise) to select functions in the Event associated with a button; any script can
	/// include this script and get access to all functions within it.
	/// </summary>
	public void BtnClicked_Close()
	{
		// Closing an ACCESS challenge also closes the window that asked for it, so backing out
		// cancels the purchase flow as well.
		switch (_challengeType)
		{
		case EChallengeType.ACCESS:
			if (_accessWindow != null)
			{
				_accessWindow.Close(true, false);
			}
			else
			{
				Dbg.LogError("_accessWindow is NULL");
			}
			break;
		}

		Close();
	}
	#endregion
}
