/*
 * A daily wheel-spin popup that awards gems, scaled by a multiplier for spinning on consecutive
 * days. The static OpenIfCanSpin reads a packed user variable and works out the multiplier. It
 * then loads the window bundle, or reuses a loaded instance, and queues the window as a popup. The
 * spin button subscribes to a network message; on a successful reply DoSpin finds the slot
 * matching the server's prize, kicks the wheel's Rigidbody with a torque impulse and sets
 * _autoSpin. MUpdate polls AutoSpin every frame until the wheel has slowed near the target angle,
 * then RewardCoroutine reveals the gems won, the multiplier and the server's total in timed steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using FENSANOR.NGUI;

public class UI_Window_DailySpin : UIWindow
{
	// ===========================================================
	// Public Enums
	// -----------------------------------------------------------
	public enum EDailySpinRewards
	{
		GemPileSmall = 1,
		GemPileLarge = 2,
		GemBagSmall = 3,
		GemBagLarge = 4,
		GemJackpot = 5,
		TreasureChest = 6
	}

	// ===========================================================
	// Public Members
	// -----------------------------------------------------------
	[Header("ResultReferences")]
	public UILabel labelGemsWon;
	public GameObject groupGemsWon;
	public UILabel labelDayMult;
	public GameObject groupDayMult;
	public UILabel labalTotalGemsEarned;
	public GameObject groupTotalGemsEarned;

	[Header("Day")]
	public GameObject groupX1;
	public GameObject groupX2;
	public GameObject groupX3;

	[Header("Pre/PostSpin")]
	public TweenAlpha tweenGlowPostSpin;
	public TweenAlpha tweenGlowPreSpin;
	public UIButton buttonSpin;
	public TweenPosition tweenArrowPreSpin;
	public TweenPosition tweenArrowPostSpin;
	public TweenScale tweenSpinButtonPostSpin;

	public GameObject groupOnOff;
	public Transform wheel;
	public List<UI_DailySpin_Slot> slots = new List<UI_DailySpin_Slot>();

	// ===========================================================
	// Private Members
	// -----------------------------------------------------------
	private Rigidbody _wheelRigidbody;
	/// <summary>
	/// Size of the impulse applied about the negative z axis in DoSpin; a larger value spins the
	/// wheel longer before the angular drag set in Setup brings it down.
	/// </summary>
	private float _initialTorque = 1500f;
	/// <summary>
	/// Target local z angle in degrees that AutoSpin compares the wheel against, set to the winning
	/// slot's angle by DoSpin.
	/// </summary>
	private float _rotateTo = 360f;
	/// <summary>
	/// True from the moment the wheel stops until the three result steps finish; BtnClicked_Spin
	/// refuses to spin while it is set.
	/// </summary>
	private bool _rewarding = false;
	/// <summary>
	/// True while the wheel is turning under physics; AutoSpin only checks for the stop condition
	/// while this is set.
	/// </summary>
	private bool _autoSpin = false;
    
	private float _rotationOfPrize = 0;
	private int _rndPrizeIdx = 0;
	/// <summary>
	/// Decremented once per successful spin in DoSpin; BtnClicked_Spin does nothing once it reaches
	/// zero.
	/// </summary>
	private int _spinsRemaining = 10;
	
	private bool _openWhenLoadingCloses;
	/// <summary>
	/// Day multiplier passed in by _OpenWithMultiplier; OnOpen uses it to pick the day markers and
	/// RewardCoroutine displays it.
	/// </summary>
	private int _multiplier = 0;
	private SpinResult _spinResult = null;
	
	// ===========================================================
	// Public Methods
	// -----------------------------------------------------------	
    public override void Awake()
    {
        base.Awake();
	    // Everything starts hidden: the day markers are shown in OnOpen and the result groups only
	    // during RewardCoroutine.
	    SharedUtils.SetActiveUI(groupOnOff , false);
		SharedUtils.SetActiveUI(groupX1    , false);
		SharedUtils.SetActiveUI(groupX2    , false);
		SharedUtils.SetActiveUI(groupX3    , false);
		SharedUtils.SetActiveUI(groupGemsWon , false);
		SharedUtils.SetActiveUI(groupTotalGemsEarned , false);
	    SharedUtils.SetActiveUI(groupDayMult , false);
    }

	public override void MOnEnable()
	{
		base.MOnEnable();
		// Setup runs on every enable, so the Rigidbody reference, its drag and the cleared labels
		// are refreshed each time the window is re-enabled.
		Setup();
	}
	
	// ===========================================================
	// Private Methods
	// -----------------------------------------------------------
    public static void OpenIfCanSpin()
	{
        // No spin is offered when the previous level was a tutorial.
        if (LevelManager.instance.previousLevelDef.levelType != ELevelType.TUTORIAL)
        {
            int spinData = UserInfo.Me.GetUserVar("21674");
            // The user variable packs two values: the low 24 bits hold the day of the last spin
            // and the top 8 bits hold the multiplier used then.
            int spinDay = spinData & 0x00FFFFFF;
            int day = NetworkManager.instance.GetCurrentJamaaTimeDay();
            int dayDif = day - spinDay;

            // A zero or negative difference means the player has already spun today, so nothing
            // opens.
            if (dayDif > 0)
            {
                // Worked example: last spin on day 100 with multiplier 2; today is day 101
                // (difference 1), so the multiplier rises to 3. If today were day 103 (difference
                // 3), it would drop back to 1. A stored 3 with difference 1 stays at 3.
                int multiplier = ((spinData >> 24) & 0xFF);
                
                if (dayDif > 1)//Day has been lost lets reset
                {
                    multiplier = 1;//3x reward will now only roll 1x instead a classic fail case
                }
                else if(multiplier < 3)
                {
                    multiplier++;
                }

                if (multiplier <= 0) multiplier = 1;

                // The window may already be loaded; otherwise it is fetched from its bundle and
                // the multiplier is handed over in the load callback.
                UI_Window_DailySpin spin = WindowManager.GetWindow("UI_Window_DailySpin") as UI_Window_DailySpin;

                if(spin == null)//Open Because needs to be able to open everywhere
                {
                    // The lambda captures the local multiplier, so the value computed above
                    // reaches the newly loaded instance.
                    SYBEVAN.instance.StartCoroutine(WindowManager.LoadBundledWindow("UI_Window_DailySpin", 
                        delegate (UIWindow downloadedWindow) {((UI_Window_DailySpin)downloadedWindow)._OpenWithMultiplier(multiplier); } ));
                }
                else  
                {
                    spin._OpenWithMultiplier(multiplier);
                }
            }
        }
	}
	private void _OpenWithMultiplier(int inMultiplier)
	{
		// The window is destroyed when closed, so the next OpenIfCanSpin call goes through the
		// bundle load again.
		DestroyOnClose = true;
		_multiplier = inMultiplier;

		// _multiplier is stored before queuing, so OnOpen can read it when the popup actually
		// opens.
		WindowManager.QueuePopup("UI_Window_DailySpin");
	}
	protected override void OnOpen()
	{
		base.OnOpen();
		
		// The markers accumulate: a multiplier of 2 shows groupX1 and groupX2, and 3 or more shows
		// all three.
		SharedUtils.SetActiveUI(groupX1 , _multiplier >= 1);
		SharedUtils.SetActiveUI(groupX2 , _multiplier >= 2);
		SharedUtils.SetActiveUI(groupX3 , _multiplier >= 3);
	}
	private void Setup()
	{
        _wheelRigidbody = wheel.GetComponent<Rigidbody>();
        // Low angular drag lets the impulse from DoSpin carry the wheel around several turns
        // before it slows down.
        _wheelRigidbody.angularDrag = 0.25f;
        ResetText();
	}
	public override void MUpdate()
	{
		base.MUpdate();

		// The window content is hidden while the loading window is open and comes back when it
		// closes.
		if(UI_Window_Loading.instance != null)
		{
			SharedUtils.SetActiveUI(groupOnOff , !UI_Window_Loading.instance.IsOpen);
		}
		
		// Polled every frame so the stop condition is caught as soon as the wheel slows near its
		// target.
		AutoSpin();	
	}
	public void BtnClicked_Spin()
	{
        // Spinning is blocked while the wheel is turning or the reward sequence is running, and
        // once no spins remain.
        if (!_autoSpin && !_rewarding)
        {
            if(_spinsRemaining > 0)
            {
		        // The wheel does not move here; it starts only when OnSpinResponse receives the
		        // server's reply and calls DoSpin.
		        MessageDispatcher.AddListener("Network.gs", OnSpinResponse);
		        AutoSpin();	
            }
        }
	}

	private void OnSpinResponse(IMessage inMsg)
	{
		DictionaryMessage dm = (DictionaryMessage)inMsg;
		bool success = (bool)dm["success"];

		// The spin result is stored before the success check; DoSpin and RewardCoroutine read it
		// later.
		_spinResult = (SpinResult)dm["spinResult"];

		if (success)
		{
	        DoSpin();
		}
		else
		{
			// A failed reply only queues an OK popup, and the wheel stays where it is.
			WindowManager.QueuePopupOK(string.Empty,string.Empty);
		}

		// The listener is removed after handling, so each button press is tied to a single reply.
		MessageDispatcher.RemoveListener("Network.gs", OnSpinResponse);
	}
	private void DoSpin()
	{
		ResetText();
		HandleUI();
		// The spin is counted only after the server has confirmed it.
		_spinsRemaining--;
		_autoSpin = true;

		// The index starts at -1 so that a prize matching no slot leaves the wheel unmoved; if
		// several slots match, the last one wins.
		_rndPrizeIdx = -1;
        for(int i = 0; i < slots.Count; i++)
        {
            if(slots[i].prizeChestDefID == _spinResult.prizeChestDefId)
            {
                _rndPrizeIdx = i;
            }
        }

        if(_rndPrizeIdx >= 0)
        {			
            // Slots are 60 degrees apart, so slot index 2, for example, targets a wheel angle of
            // 120 degrees.
            _rotationOfPrize = _rndPrizeIdx * 60;
            _rotateTo = _rotationOfPrize;

            // The wheel must be non-kinematic for AddTorque to have any effect; AutoSpin makes it
            // kinematic again once it stops.
            _wheelRigidbody.isKinematic = false;
            // The impulse is about the negative z axis, so the angular velocity is negative while
            // spinning and rises toward zero as drag slows it.
            _wheelRigidbody.AddTorque(Vector3.forward * -_initialTorque, ForceMode.Impulse);

            Dbg.LogWarning(" REWARD ----------> " + slots[_rndPrizeIdx].reward.ToString());
        }
	}
	private void AutoSpin()
	{
        if(_autoSpin)
        {
            float vel = _wheelRigidbody.angularVelocity.z; 
            Vector3 eulers = wheel.localEulerAngles;
            float currentRotation = Mathf.Abs(eulers.z - _rotateTo);

            // The wheel counts as stopped when its angular velocity is above -2 (slower than 2
            // rad/s in the spin direction) and its z angle is within 10 degrees of the target; the
            // physics is then frozen in place.
            if(vel > -2f && currentRotation < 10f)
            {
				_wheelRigidbody.angularVelocity = SharedUtils.Zero;
                _wheelRigidbody.isKinematic = true;

                StartCoroutine(RewardCoroutine());
            }
        }
	}
    private void ResetText()
    {
        labelGemsWon.text = string.Empty;
        labelDayMult.text = string.Empty;
        labalTotalGemsEarned.text = string.Empty;
    }
	private void OnGiftWindowClosed(UIWindow inWindow)
	{
		inWindow.OnCloseEvent.RemoveListener(OnGiftWindowClosed);
		Close();
	}
	private IEnumerator RewardCoroutine()
	{
		// Clearing _autoSpin first keeps AutoSpin from starting this coroutine again on the next
		// frame.
		_autoSpin = false;
		_rewarding = true;

		// Accessory chest types skip the gem display entirely.
		if (_spinResult.chestType == EChestType.AVATAR_ACCESSORY || _spinResult.chestType == EChestType.DEN_ACCESSORY)
		{
		}
		else
		{
			Dbg.LogWarning("------------ REWARD START --------------- ");

			// The first figure shown is the gem count from the prize chest definition; the total
			// shown last comes from the server's spin result.
			PrizeChestDef prizeChestDef = ChartDataObject<PrizeChestDef, PrizeChestChartData>.GetDefWithDefID(_spinResult.prizeChestDefId, true);
			int won = prizeChestDef.gems;
			string sWon = SharedUtils.FormatNumber(won);
			string sMultiplier = _multiplier.ToString();
			int total = _spinResult.gems;
			string sTotal = SharedUtils.FormatNumber(total);

			labelGemsWon.text = sWon;
			SharedUtils.SetActiveUI(groupGemsWon , true);
			// Each result group gets its own numbered tween group, played in order with pauses of
			// 0.5 s and 1.5 s between the steps.
			UIUtils.PlayTweenGroup(gameObject , 11 , true , true);
			yield return new WaitForSeconds(0.5f);

			labelDayMult.text = sMultiplier;
			SharedUtils.SetActiveUI(groupDayMult , true);
			UIUtils.PlayTweenGroup(gameObject , 12 , true , true);
			yield return new WaitForSeconds(1.5f);

			labalTotalGemsEarned.text = sTotal;
			SharedUtils.SetActiveUI(groupTotalGemsEarned , true);
			UIUtils.PlayTweenGroup(gameObject , 13 , true , true);

			Dbg.LogWarning("------------ REWARD COMPLETE --------------- ");

			// Clearing the flag at the end of the sequence lets BtnClicked_Spin accept input
			// again.
			_rewarding = false;
		}
	}
	private void HandleUI()
	{
        // Stops the idle pre-spin animations before the post-spin ones take over.
        tweenGlowPreSpin.enabled   = false;
        tweenArrowPreSpin.enabled  = false;
        
        // The pre-spin arrow's y is read before it is reset, because the post-spin target is
        // derived from it.
        float spin0HoleY                         = tweenArrowPreSpin.transform.localPosition.y;
        tweenArrowPostSpin.transform.localPosition = tweenArrowPreSpin.transform.localPosition;

        tweenArrowPreSpin.transform.localPosition = Vector3.zero;       
        tweenArrowPostSpin.from = tweenArrowPostSpin.transform.localPosition;
        // The post-spin arrow starts where the pre-spin arrow was and moves to y = 200 - that y;
        // for example, a pre-spin y of 50 gives a target y of 150.
        tweenArrowPostSpin.to.y = 200f - spin0HoleY;
        
        buttonSpin.isEnabled = false;

        // Rewinding before Play restarts the post-spin tweens from their first frame each time a
        // spin begins.
        tweenGlowPostSpin.ResetToBeginning();
        tweenSpinButtonPostSpin.ResetToBeginning();
        tweenArrowPostSpin.ResetToBeginning();

        tweenGlowPostSpin.Play(true);           
        tweenSpinButtonPostSpin.Play(true);     
        tweenArrowPostSpin.Play(true);
	}
    /// <summary>
    /// Puts the window back into its pre-spin state: hides the result groups, recentres both
    /// arrows, restarts the pre-spin animations and re-enables the button, scale and glow alpha.
    /// </summary>
    private void ResetUI()
    {
		SharedUtils.SetActiveUI(groupGemsWon , false);
		SharedUtils.SetActiveUI(groupDayMult , false);
		SharedUtils.SetActiveUI(groupTotalGemsEarned , false);

        tweenArrowPostSpin.transform.localPosition = Vector3.zero;
        tweenArrowPreSpin.transform.localPosition = Vector3.zero;
        tweenArrowPreSpin.enabled = true;

        buttonSpin.isEnabled = true;

        tweenSpinButtonPostSpin.transform.localScale = Vector3.one;
        UIWidget glow = tweenGlowPostSpin.gameObject.GetComponent<UIWidget>();
        if (glow != null)
            glow.alpha = 1f;

        tweenGlowPreSpin.enabled = true; 
    }
}
