/*
 * In-game HUD that mirrors the manager each frame. It shows the hit count and the score with the
 * bonus, eases a slider toward the manager's meter, and toggles the close button and the meter
 * effect. Reset fills the labels once from the manager. Startup runs the instructions, only on
 * level order 0, then a ready/go countdown; CloseInstructions ends the instruction wait. A static
 * instance is set in MAwake and cleared in OnDestroy so other UI can reach the HUD. Fireworks are
 * switched through the manager only when the slider value changes.
 */
using UnityEngine;
using System.Collections;

public class UI_PillBugs_HUD : MiniGameObject
{    
    PillBugsGameManager gameManager;

    public UISlider sliderMeter;
    public UILabel labelScore;
    public UILabel labelHighScore;
    public UILabel labelPillBugs;
    public UILabel labelLevel;
    public UILabel labelDifficulty;

    public UITexture border;
    public Color[] borderColors;

    public bool playFireworks;

    public GameObject btnClose;   

    public float sliderMeterSpeed = 1f;

    public UILabel labelInstructions;

    public UILabel labelReady;
    public UILabel labelGo;

    public ParticleSystem fxMeter;

    bool _instructionsOpen = false;
    bool _gameStarted = false;

    public bool gameStarted
    {
        get
        {
            return _gameStarted;
        }
    }

    static UI_PillBugs_HUD _instance;
    public static UI_PillBugs_HUD instance
    {
        get
        {            
            return _instance;
        }
    }   

    public override void MAwake()
    {
        base.MAwake();
        _instance = this;
        gameManager = (PillBugsGameManager)MiniGameBase.instance;
    }

    public void Reset()
    {   
        labelPillBugs.text = gameManager.pillBugs.ToString();
        labelLevel.text = gameManager.levelName;

        string strColor = string.Empty;
        // A difficulty outside 1–3 matches no case and leaves strColor unset.
        switch((UI_PillBugs_DifficultySelect.EDifficulty)gameManager.difficulty)
        {
            case UI_PillBugs_DifficultySelect.EDifficulty.EASY:
                strColor = "17643";
                break;
            case UI_PillBugs_DifficultySelect.EDifficulty.MEDIUM:
                strColor = "17641";
                break;
            case UI_PillBugs_DifficultySelect.EDifficulty.HARD:
                strColor = "17642";
                break;
        }   
        string difficulty = LocalizationChartData.GetString(strColor);
        labelDifficulty.text = difficulty;

        labelHighScore.text = SharedUtils.FormatNumber(gameManager.highScore);

        sliderMeter.value = gameManager.meter;

        Dbg.Log("levelIndex: " + gameManager.levelIndex);

		if(border != null)
		{
	        for(int i = 0; i < borderColors.Length; i++)
	        {
	        	// borderColors[i] belongs to levelIndex i+1. For example, level 2 uses
	        	// borderColors[1]; index 0, or one past the array, keeps the current color.
	        	if(gameManager.levelIndex == i + 1)
	        	{
	        		border.color = borderColors[i];
	        		break;
	        	}
	        }
	    }
    }

    void OnDestroy()
    {
        _instance = null;
    }    

    public override void MUpdate()
    {
        base.MUpdate();

        // update number of pillbugs hit
        int hit = gameManager.pillBugs - gameManager.countedBonusPillBugs;
        // Bonus pill bugs are subtracted, so the label counts only normal hits.
        labelPillBugs.text = hit.ToString();

        // update score
        int bonusPillbugScore = gameManager.countedBonusPillBugs * gameManager.bonusPillbugMultiplier;
        // Example: score 1200 with 3 bonus bugs at multiplier 50 shows 1350.
        labelScore.text = SharedUtils.FormatNumber(gameManager.score + bonusPillbugScore);

        // update meter
        float delta = gameManager.meter - sliderMeter.value;
        // Rises by at most sliderMeterSpeed per second. A drop gives a negative delta, which Min
        // picks, so the slider falls instantly. Example: meter 0.2 with slider 0.5 snaps to 0.2.
        float speed = Mathf.Min(delta, sliderMeterSpeed * Time.deltaTime);        
        sliderMeter.value += speed;        

        SharedUtils.SetActiveUI(btnClose, gameManager.playLevel);

        SharedUtils.SetActiveUI(fxMeter.gameObject, !gameManager.UI_Results.gameObject.activeSelf);
        // The lifetime follows the slider, from 0.1 s when empty to 1.1 s when full.
        fxMeter.startLifetime = sliderMeter.value + 0.1f;

        PlayFireworks();
    }

    // set when the value changes
    float _priorSliderValue;

    // when slider value changes
    void PlayFireworks()
    {
        if(_priorSliderValue != sliderMeter.value)
        {
            // if its at 100%, turn it on, else PlayFireworks pauses it
            bool value = sliderMeter.value == 1f && !gameManager.UI_Results.gameObject.activeSelf;
            gameManager.PlayFireworks(value);
            
            _priorSliderValue = sliderMeter.value;
        }        
    }

    public void BtnClicked_Close()
    {        
        // Fireworks are stopped before the game pauses and the retry popup opens.
        gameManager.PlayFireworks(false);
        SharedUtils.PlaySound("1862");
        gameManager.Pause();
        MiniGamePopupUIManager.PopupAlertChoiceRetryMenuX(null, null, null);
    }   
    
    public IEnumerator Startup()
    {
        if(gameManager.levelOrder == 0)
        {
            yield return new WaitForEndOfFrame();            
            yield return StartCoroutine(WaitForInstructions());
        }
        
        yield return new WaitForEndOfFrame();        
        SharedUtils.PlaySound("17355");
        SharedUtils.SetActiveUI(labelReady.gameObject, true);
        // Ready shows for 2 s and Go for 1 s, so the countdown takes about 3 s after any
        // instructions.
        yield return new WaitForSeconds(2f);
        
        SharedUtils.PlaySound("17354");
        SharedUtils.SetActiveUI(labelReady.gameObject, false);
        SharedUtils.SetActiveUI(labelGo.gameObject, true);
        yield return new WaitForSeconds(1f);
        
        SharedUtils.SetActiveUI(labelGo.gameObject, false);
    }

    public void SpinLogo()
    {        
        UIUtils.PlayTweenGroup(gameObject, 88);
    }

    public void CloseInstructions()
    {
        _instructionsOpen = false;
    }

    IEnumerator WaitForInstructions()
    {
        SharedUtils.PlaySound("17355");        
        SharedUtils.SetActiveUI(labelInstructions.gameObject, true);

        RuntimeAudioObject howToPlayAudio = null;
        float howToPlayTimer = 0f;
        _instructionsOpen = true;
        // The loop ends only when CloseInstructions is called. Because the timer starts at 0, the
        // audio plays on the first frame.
        while( _instructionsOpen )
        {
            // start HOW TO PLAY audio
            howToPlayTimer -= Time.deltaTime;
            if( howToPlayTimer <= 0f )
            {
                howToPlayAudio = SingletonManagerBase<AudioManager>.instance.PlaySound( "20630" );
                // Adding the interval keeps the replay rhythm steady. Only the latest audio handle
                // is kept, and that one is stopped when the loop ends.
                howToPlayTimer += 3.333f;
            }
            yield return null;
        }

        // stop HOW TO PLAY audio
        if( howToPlayAudio )
        {
            howToPlayAudio.Stop();
        }        
        SharedUtils.SetActiveUI(labelInstructions.gameObject, false);

    }    
}
