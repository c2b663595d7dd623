/*
 * Runs a minigame in which the player builds a drink through four choices, as one coroutine,
 * GameFlow, that steps through cup, cocoa, primary-topping and secondary-topping stages. Each
 * stage shows a selector and then polls a flag every frame; the selectors report back through
 * CupSelected, CocoaSelected, Topping1Selected and Topping2Selected, which set those flags and
 * store the choice. Between stages it drives lights, animators, steam and sounds. At the end it
 * packs the choices into a persistent emote value, reports game over and exits. Init resets the
 * flags and visuals and starts GameFlow, and RestartGame stops the running flow before calling
 * Init again.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class HCMGameManager : MiniGameBase 
{
    // Reference to the cup that gets displayed to the player once they select it
	public HCMCup selectedCup;

	// References to the mix components
	public HCMCupSelector cupSelector;
	public HCMCocoaSelector cocoaSelector;
	public HCMPrimaryToppingSelector toppingSelector1;
	public HCMSecondaryToppingSelector toppingSelector2;
    public HCMPourEffect pourEffect;

	public GameObject temperatureHotEffect;
	public GameObject temperatureWarmEffect;
	public GameObject topping1EffectCream;
	public GameObject topping1EffectMarshmallows;

	public GameObject[] cocoaSelections;

	public HCMLever lever;
    public HCMLights machineLights;

    public ParticleSystem steamWorkingFX;
    public ParticleSystem steamTemperatureFX;


	/// <summary>
	/// Set by the selection callbacks and polled by GameFlow; Init clears all four so a restart
	/// waits for fresh choices.
	/// </summary>
	private bool _cupSelected;
	private bool _cocoaSelected;
	private bool _topping1Selected;
	private bool _topping2Selected;
	private HCMCocoaSelector.CocoaType _cocoaSelection;
	private HCMPrimaryToppingSelector.PrimaryToppingType _primaryToppingSelection;
	private HCMSecondaryToppingSelector.SecondaryToppingType _secondaryToppingSelection;

    public Animator cocoaMachineAnimator;
    public Animator liquidAnimator;
    public GameObject toppings2Parent;
    public TweenPosition finalSelectionTween;
    public GameObject enjoyText;
    public GameObject closeButton;
    public GameObject[] secondaryToppingsCream;
    public GameObject[] secondaryToppingsMarshmallows;

	/// <summary>
	/// A direct cast of MiniGameBase.instance: it yields null when no instance exists and throws if
	/// the instance is another game type.
	/// </summary>
	public static HCMGameManager Instance
	{
		get
		{
			return (HCMGameManager)MiniGameBase.instance;
		}
	}

    public override void MStart()
    {
        base.MStart();
        // The audio listener follows this object for the game's lifetime; MOnDestroy clears it
        // again.
        SingletonManagerBase<AudioManager>.instance.ListenerTarget = this.transform;
        Init();
    }

    public override void MOnDestroy()
    {
        base.MOnDestroy();
        SingletonManagerBase<AudioManager>.instance.ListenerTarget = null;
    }

    private void Init()
    {
        selectedCup.gameObject.SetActive(false);
        _cupSelected = false;
        _cocoaSelected = false;
        _topping1Selected = false;
        _topping2Selected = false;
        temperatureHotEffect.SetActive(false);
        temperatureWarmEffect.SetActive(false);
        topping1EffectCream.SetActive(false);
        topping1EffectMarshmallows.SetActive(false);
        _primaryToppingSelection = HCMPrimaryToppingSelector.PrimaryToppingType.WhipCream;
        liquidAnimator.gameObject.SetActive(false);
        toppings2Parent.SetActive(false);
        enjoyText.SetActive(false);

        if (steamWorkingFX)
        {
            steamWorkingFX.gameObject.SetActive(false);
        }

        // The temperature steam is left active but stopped and cleared, so GameFlow can Play it on
        // each lever change without activating it first.
        if (steamTemperatureFX)
        {
            steamTemperatureFX.gameObject.SetActive(true);
            steamTemperatureFX.Stop();
            steamTemperatureFX.Clear();
        }

        ShowCloseButton();

        // Init is the only place GameFlow is started, so every call to Init begins a new run
        // through the stages.
        StartCoroutine(GameFlow());
    }

	private IEnumerator GameFlow()
    {
        // One slot per emote part; slots 0 to 3 are filled at the end of each stage, and slot 4
        // stays 0.
        int[] choicesForEmote = new int[5];

        if (machineLights)
        {
            machineLights.sequence = HCMLights.LightSequence.None;
            machineLights.showLeverLight = false;
        }

		// Nothing is shown until both the main scene and Core report loaded.
		while (!LevelManager.mainSceneLoaded || !Core.loaded)
			yield return 0;

		yield return new WaitForSeconds(0.5f);

		// cup selection stage
		cupSelector.Show();

	    // Checks the flag before yielding, so a choice made before this point ends the wait in the
	    // same frame.
	    while (true)
	    {
            if (_cupSelected)
                break;
			yield return 0;
		}
        choicesForEmote[0] = cupSelector.GetChoiceIndexForEmote();
        if (machineLights)
        {
            machineLights.UpdateSelectedCup();
        }

		yield return new WaitForSeconds(1f);

		if (machineLights)
		{
			machineLights.MainLightOn();
		}
        SingletonManagerBase<AudioManager>.instance.PlaySound("1942");
		
		yield return new WaitForSeconds(1f);

		// cocoa selection stage

        cocoaSelector.Show();
        SingletonManagerBase<AudioManager>.instance.PlaySound("1929");
		
		yield return new WaitForSeconds(0.25f);

        if (machineLights)
        {
            machineLights.sequence = HCMLights.LightSequence.Four;
            machineLights.showLeverLight = true;
        }

        // While waiting for the cocoa pick, any change in lever state plays a sound and runs the
        // temperature steam for about 0.5 seconds, counted down with Time.deltaTime.
        int lastLeverState = lever.LeverState;
        float temperatureFXTimer = 0;

        while (true)
	    {
	        if (_cocoaSelected)
	            break;

	        yield return 0;

	        if (lever.LeverState != lastLeverState)
	        {
                SingletonManagerBase<AudioManager>.instance.PlaySound("21714");
                temperatureFXTimer = 0.5f;
                steamTemperatureFX.Play();
	        }

	        temperatureFXTimer -= Time.deltaTime;
	        if (temperatureFXTimer <= 0)
	        {
	            steamTemperatureFX.Stop();
	        }

	        // Stored after the check so each lever change triggers only once.
	        lastLeverState = lever.LeverState;
	    }

        choicesForEmote[1] = (int)_cocoaSelection;

        if (machineLights)
        {
            machineLights.sequence = HCMLights.LightSequence.Three;
            machineLights.showLeverLight = false;
        }

        yield return new WaitForSeconds(0.5f);

        // the cocoa machine goes now!

        SingletonManagerBase<AudioManager>.instance.PlaySound("1923");
        cocoaMachineAnimator.SetBool("Working", true);
        if (steamWorkingFX)
        {
            steamWorkingFX.gameObject.SetActive(true);
        }

		yield return new WaitForSeconds(1f);

        liquidAnimator.gameObject.SetActive(true);
        liquidAnimator.SetInteger("CupType", selectedCup.cupType);
		liquidAnimator.SetInteger("CocoaType", (int)_cocoaSelection);

        pourEffect.StartPour((int)_cocoaSelection);

        yield return new WaitForSeconds(1f);
        cocoaMachineAnimator.SetBool("Working", false);
        pourEffect.StopPour();

		// Lever state 0 shows the hot effect and 1 shows the warm effect; any other state shows
		// neither.
		if (lever.LeverState == 0)
		{
			temperatureHotEffect.SetActive(true);
		}
		else if (lever.LeverState == 1)
		{
			temperatureWarmEffect.SetActive(true);
		}
		
		yield return new WaitForSeconds(0.5f);

		// primary topping selection

        toppingSelector1.Show();
        SingletonManagerBase<AudioManager>.instance.PlaySound("21715");

	    while (true)
	    {
	        if (_topping1Selected)
	            break;
			yield return 0;
		}

        choicesForEmote[2] = (int)_primaryToppingSelection;
        if (machineLights)
        {
            machineLights.sequence = HCMLights.LightSequence.Four;
        }

		// The topping effect follows the primary choice: WhipCream gets the cream effect, and
		// every other type gets the marshmallow one.
		if (_primaryToppingSelection == HCMPrimaryToppingSelector.PrimaryToppingType.WhipCream)
		{
			topping1EffectCream.SetActive(true);
		}
		else
		{
			topping1EffectMarshmallows.SetActive(true);
		}

		// secondary topping

		toppingSelector2.Show();

        while (true)
	    {
	        if (_topping2Selected)
	            break;
			yield return 0;
		}

        // Maps the pair of toppings to one emote index. Secondary values below 4 take two slots
        // each, cream even and marshmallow odd, and values from 4 on come after those eight. For
        // example, secondary 2 with marshmallow gives 2 * 2 + 1 = 5, and secondary 4 gives 4 + 4 =
        // 8.
        int topping2Index = (int)_secondaryToppingSelection;
        if (topping2Index < 4)
        {
            topping2Index *= 2;
            if (_primaryToppingSelection == HCMPrimaryToppingSelector.PrimaryToppingType.Marshmallow)
            {
                topping2Index += 1;
            }
        }
        else
        {
            topping2Index += 4;
        }
        choicesForEmote[3] = topping2Index;
        if (machineLights)
        {
            machineLights.sequence = HCMLights.LightSequence.Three;
        }

		toppings2Parent.SetActive(true);

        // Only the object whose position matches the secondary choice is shown, in the list that
        // matches the primary choice.
        GameObject[] toppingList = _primaryToppingSelection == HCMPrimaryToppingSelector.PrimaryToppingType.WhipCream ? secondaryToppingsCream : secondaryToppingsMarshmallows;
        for (int i = 0; i < toppingList.Length; ++i)
        {
            toppingList[i].SetActive((i == (int)_secondaryToppingSelection));
        }

        // The close button is hidden and game over is reported before the final tween and the
        // 2.5-second wait that leads to ExitGame.
        HideCloseButton();
        GameOver(EWinCondition.NOT_AVAILABLE);

        SingletonManagerBase<AudioManager>.instance.PlaySound("1925");
		yield return new WaitForSeconds(0.25f);
        finalSelectionTween.PlayForward();
        enjoyText.SetActive(true);

        // SharedUtils packs the five choice slots into one int, which is stored with
        // SetPersistentEmote.
        int emoteData = SharedUtils.GetIntFromPersistentEmoteIndices(choicesForEmote);
        SetPersistentEmote("3578", emoteData);

		yield return new WaitForSeconds(2.5f);

		ExitGame();
	}

    public override void ExitGame()
    {
        base.ExitGame();
    }

	/// <summary>
	/// Stores the choice on the displayed cup and redraws it; setting _cupSelected releases
	/// GameFlow's wait on its next frame.
	/// </summary>
	public void CupSelected(int inCupIndex, int inColorIndex)
	{
		_cupSelected = true;
        selectedCup.gameObject.SetActive(true);
		selectedCup.cupType = inCupIndex;
		selectedCup.cupColorIndex = inColorIndex;
		selectedCup.UpdateCupGraphics();
	}

	public void CocoaSelected(HCMCocoaSelector.CocoaType inCocoaType)
	{
		_cocoaSelected = true;
		_cocoaSelection = inCocoaType;

	    // cocoaSelections is ordered like CocoaType: only the entry at the chosen type's index
	    // stays active.
	    for (int i = 0; i < cocoaSelections.Length; ++i)
	    {
	        cocoaSelections[i].SetActive(i == (int)inCocoaType);
	    }

        SingletonManagerBase<AudioManager>.instance.PlaySound("1922");
        
	}

	public void Topping1Selected(HCMPrimaryToppingSelector.PrimaryToppingType inToppingType)
	{
		_topping1Selected = true;
		_primaryToppingSelection = inToppingType;

        if (_primaryToppingSelection == HCMPrimaryToppingSelector.PrimaryToppingType.WhipCream)
        {
            SingletonManagerBase<AudioManager>.instance.PlaySound("21716");
        }
        else
        {
            SingletonManagerBase<AudioManager>.instance.PlaySound("1928");
        }
	}

	public void Topping2Selected(HCMSecondaryToppingSelector.SecondaryToppingType inToppingType)
	{
		_topping2Selected = true;
		_secondaryToppingSelection = inToppingType;
	}
	
	#region CLOSE GAME FUNCTIONS
	/// <summary>
	/// Pauses the game and hides the close button before asking MiniGamePopupUIManager for the
	/// close choice.
	/// </summary>
	public void BtnClicked_TryClose()
	{
		Pause();
		HideCloseButton();

		
		MiniGamePopupUIManager.PopupAlertChoiceX();
	}
	public void HideCloseButton()
	{
		if (closeButton)
		closeButton.SetActive (false);
	}
	public void ShowCloseButton()
	{
        if (closeButton)
        closeButton.SetActive (true);
	}
	#endregion CLOSE GAME FUNCTIONS

    public void RestartGame()
    {
        // Stopping coroutines first ensures the old GameFlow is gone before Init starts a new one;
        // otherwise two flows would poll the same flags.
        StopAllCoroutines();
        cocoaMachineAnimator.SetBool("Working", false);

        // restart all the various subcomponents
        cupSelector.Restart();
        cocoaSelector.Hide();
        toppingSelector1.Hide();
        toppingSelector2.Hide();

        machineLights.Restart();

        Init();
    }
}
