/*
 * Runs a claw crane minigame in which the server, not the physics, decides the outcome. MenuYes
 * sends a "cp" play request, and the reply arrives through the "Network.mm" listener. That reply
 * either shows the not-enough-gems popup or stores the win flag and prize and calls StartGame.
 * While controls are active, MUpdate steers the crane inside the bounds until DropCrane is
 * pressed. The claw then opens, waits, descends, closes and holds at the bottom. After that,
 * CheckForWinner reads the stored server flag, GetPrize spawns the prize under the claw, the claw
 * rises, and the results lead to GameOver. A later "cw" reply returns to the menu through
 * InitGame, either at once or after the gift popup closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FENSANOR.NGUI;

public class Claw3DGameManager : MiniGameBase
{
    /// <summary>
    /// When true, MStart keeps the clawType set in the inspector instead of deriving it from the
    /// minigame definition.
    /// </summary>
    public bool forceGameMode = false;
    public CLAWTYPE clawType;
    public enum CLAWTYPE
    {
        PLUSHIE,
        PRIZE,
    };
    /// <summary>
    /// Set in MStart from crane; MUpdate moves this transform while steering.
    /// </summary>
    private Transform _cachedCraneTransform;
    /// <summary>
    /// Horizontal speeds; HandleInput adds moveSpeed each frame and MUpdate damps them by 0.9 per
    /// frame.
    /// </summary>
    float _velocityX;
    float _velocityY;
    float _velocityZ;

    /// <summary>
    /// Read only by GetPrize: when true, the plushie model load is skipped and prizeName becomes
    /// "Prize!". Whether the player wins still comes from the server flag.
    /// </summary>
    public bool alwayWin = false;

    //crane
    public float moveSpeed;

    /// <summary>
    /// Claw timing: it descends to local Y clawDropDistY at clawDropSpeed units per second, and
    /// rises at the same speed. It starts descending clawDropDelay seconds after the open animation
    /// finishes, and waits clawHoldDelay seconds closed at the bottom.
    /// </summary>
    public float clawDropDistY;
    public float clawDropSpeed;
    public float clawDropDelay;
    public float clawHoldDelay;

    /// <summary>
    /// Crane X is clamped to [-boundsX, boundsX] and Z to [boundsFrontZ, boundsBackZ]. The same
    /// limits apply to both the crane's local position and the rigidbody's world position.
    /// </summary>
    public float boundsX;
    public float boundsFrontZ;
    public float boundsBackZ;
    public float moveToXPos;

    /// <summary>
    /// Parent for the spawned prize, which is placed at its local origin.
    /// </summary>
    public Transform giftTrans;

    /// <summary>
    /// Instance created by GetPrize and destroyed by ResetCrane before the next round.
    /// </summary>
    public GameObject prize;

    /// <summary>
    /// Guards CheckForWinner so it runs once per drop; ResetCrane clears it. _isWinner copies the
    /// server flag and drives the results display and GameOver.
    /// </summary>
    bool _winnerCheck;
    bool _isWinner;

    /// <summary>
    /// Set by StartGame and cleared by InitGame and ShowResultsTextFinished; it also stops
    /// StartGame from running twice.
    /// </summary>
    bool _gameActive;

    /// <summary>
    /// Mirrors the last ControlsEnabled call; both MUpdate and DropCrane require it.
    /// </summary>
    bool _controlsActive;

	//gameObject
    public GameObject menuPopUp;
    public GameObject notEnoughGemsPopUp;
    public UILabel menuPopLabel;
    public GameObject groupButtonFX;
    public GameObject groupCraneStarted;
    public GameObject winnerPopUp;
    public GameObject exitButton;
    public string prizeName;
    public GameObject resultsObj;
    public GameObject resultsLabelLose;
    public GameObject resultsLabelWin;

    public GameObject winFX;
    public GameObject goTextObj;

    public GameObject dropButton;

    public Transform crane;
    public Transform craneClaw;

    /// <summary>
    /// True while GetPrize is loading the prize; MUpdate keeps the claw at the bottom until it
    /// clears.
    /// </summary>
    bool clawPause;

    /// <summary>
    /// Drop sequence state. _clawDropping is set by DropCrane, and _canDropClaw is set after the
    /// open delay. _clawDropped latches at the bottom so the claw never descends again while
    /// rising. ResetCrane clears all three.
    /// </summary>
    bool _canDropClaw;
    bool _clawDropping;
    bool _clawDropped;

    /// <summary>
    /// _clawStartPosY is the resting height that ends the rise; _clawDelayCounter counts the hold
    /// time down from clawHoldDelay.
    /// </summary>
    float _clawStartPosY;
    float _clawDelayCounter;

    public ClawButtonBlink buttonBlink; //blink on button
    
    public UITweener clawLeft;
    public UITweener clawRight;
    public Rigidbody clawBaseRigidBody;
    /// <summary>
    /// The sign of each component picks a movement direction alongside the keyboard axes, and its
    /// size scales the visual tilt of the joystick.
    /// </summary>
    public Vector2 joystickPos;

    public Transform joystick;
    public float maxJoystickAngle;

    /// <summary>
    /// At most one loop plays at a time; PlayLoopingSound ignores requests while this is set.
    /// </summary>
    public RuntimeAudioObject currentLoopingSound;
    
    /// <summary>
    /// Latches that make the open and close animations and sounds fire once per drop; ResetCrane
    /// clears them.
    /// </summary>
    bool clawOpen;
    bool clawClose;

    /// <summary>
    /// Filled from the "cp" reply; GetPrize uses the type and def ID to choose which chart to look
    /// up.
    /// </summary>
    bool _serverSaysWin;
    string _serverPrizeDefId;
    int _serverPrizeType;

    /// <summary>
    /// defaultPrize replaces a null entry picked from randomPrizeObjects. prizeTypes needs index 0
    /// for plushie mode and index 1 for prize mode.
    /// </summary>
    public GameObject defaultPrize;
    public GameObject[] prizeTypes;
    public GameObject[] randomPrizeObjects;

    public override void MAwake() 
    {
        base.MAwake();
        // The ID must be set here, before MStart and InitGame use it for the cost lookup and for
        // server messages.
        miniGameID = lastLoadMinigameID;
    }

    public override void MStart()
    {
        base.MStart();

        Dbg.Log("Claw: Start ClawGameManager");
        _cachedCraneTransform = crane.transform;
        // Recorded before any drop, because the rise ends once the claw passes back above this
        // height.
        _clawStartPosY = craneClaw.localPosition.y;
        _clawDelayCounter = clawHoldDelay;
        // Unless forced, definition "2931" selects PLUSHIE mode and every other definition selects
        // PRIZE.
        if (!forceGameMode)
        {
            switch (miniGameDef.defID)
            {
                case "2931":
                    clawType = CLAWTYPE.PLUSHIE;
                    break;
                default:
                    clawType = CLAWTYPE.PRIZE;
                    break;
            }
        }
        SwitchPrizeType(clawType);
        // Registered here and removed in ExitGame; InitGame then opens the play menu.
        MessageDispatcher.AddListener("Network.mm", OnMinigameMessage);
        InitGame();
    }

    /// <summary>
    /// Hides every entry, then shows index 0 for PLUSHIE or index 1 for PRIZE, so the array needs
    /// at least two entries.
    /// </summary>
    public void SwitchPrizeType(CLAWTYPE inType)
    {
        for ( int i = 0; i < prizeTypes.Length; i++ )
        {
            prizeTypes[i].SetActive(false);
        }
        switch (inType)
        {
            case CLAWTYPE.PLUSHIE:
                prizeTypes[0].SetActive(true);
                break;
            case CLAWTYPE.PRIZE:
                prizeTypes[1].SetActive(true);
                break;
        }
    }

    void OnMinigameMessage(IMessage inMessage)
    {
        // Parameters gets passed here as a Dictionary
        DictionaryMessage eventObj = inMessage as DictionaryMessage;
        string[] message = eventObj["message"] as string[];
        int i = 2; // because the first item (index 0) is "mm" and the second (index 1) is the minigame ID
        string messageString = message[i++];
        // message[i] is the first argument after the command, so every handled message has at
        // least four elements.
        Dbg.Log("Claw Server Message: " + messageString + " : " + message[i]);
        // For example, {"mm", id, "cp", "1", "2", "abc"} gives a win with prize type 2 and def ID
        // "abc". A "cp" reply with "0" is a loss that carries no prize fields.
        switch (messageString)
        {
            case "cp":
                // play request: -1 means not enough gems, otherwise the win flag and the prize follow
                if ( message[i] == "-1" )
                {
                    SharedUtils.SetActiveUI(menuPopUp, false);
                    SharedUtils.SetActiveUI(notEnoughGemsPopUp, true);
                }
                else
                {
                    // grant Prize
                    _serverSaysWin = message[i++] == "1";
                    if (_serverSaysWin)
                    {
                        // przType = 1 avatar. 2 den.
                        _serverPrizeType = int.Parse(message[i++]);
                        _serverPrizeDefId = message[i++];
                    }
                    // The game starts even on a loss; the result only appears after the drop.
                    StartGame();
                    
                }
                break;
            case "cw":
                ControlsEnabled(false);
                // "0" returns to the menu at once; any other value waits for the gift popup to
                // finish first.
                if (message[i++] == "0")
                {
                    InitGame();
                }
                else
                {
                    SYBEVAN.instance.StartCoroutine(WaitForGiftToRetry());
                }
                Dbg.Log("Claw: PRIZE WON!");
                break;
        }
    }

    /// <summary>
    /// Polls once per frame, first until the gift window exists and then until it is closed and no
    /// gift is queued, before reopening the menu.
    /// </summary>
    IEnumerator WaitForGiftToRetry()
    {
        UIWindow window = null;
        while ((window = WindowManager.GetWindow("UI_Popup_Gift")) == null)
        {
            yield return null;
        }

        while (window.IsOpen || UI_Popup_Gift.IsGiftQueued)
        {
            yield return null;
        }

        InitGame();
    }
    
    void InitGame()
    {
        // The cost label shows the absolute value of def.Int; for example, -50 is formatted as 50.
        // With no definition, the label keeps its previous text.
        MiniGameBalanceDef def = MiniGameBalanceChartData.GetMiniGameCostDef(miniGameID);
        if ( def != null )
        {
            int intID = def.Int;
            string s = LocalizationChartData.GetString("27785");
            string cost = string.Format(s, Mathf.Abs(intID));
            menuPopLabel.text = cost;
        }
        _gameActive = false;
        ControlsEnabled(false);
        SharedUtils.SetActiveUI(menuPopUp, true);
        Dbg.Log("Claw: Menu Pop Up!");
        PlaySound("20590"); //menu open sound

        SharedUtils.SetActiveUI(notEnoughGemsPopUp, false);
        SharedUtils.SetActiveUI(winnerPopUp, false);
        SharedUtils.SetActiveUI(resultsObj, false);
        SharedUtils.SetActiveUI(goTextObj, false);
        SharedUtils.SetActiveUI(winFX, false);
        SharedUtils.SetActiveUI(groupButtonFX, false);
        SharedUtils.SetActiveUI(groupCraneStarted, false);
        SharedUtils.SetActiveUI(exitButton, false);
        SharedUtils.SetActiveUI(resultsLabelWin, false);
        SharedUtils.SetActiveUI(resultsLabelLose, false);

        // Clears drop state and destroys the previous prize so the next round starts clean.
        ResetCrane();
    }

    public override void StartGame()
    {
        // Ignores repeat calls while a round is active.
        if (!_gameActive)
        {
            base.StartGame();
            Dbg.Log("Claw: Start Game");
            _gameActive = true;

            ControlsEnabled(true);

            SharedUtils.SetActiveUI(goTextObj, true);
            SharedUtils.SetActiveUI(groupCraneStarted, false);
            PlaySound("1952");
        }
        Dbg.Log("Claw: Finish Start");
    }

    public override void Success()
    {
        base.Success();
        ControlsEnabled(false);
        // Reports the win to the server; the "cw" reply then drives the return to the menu.
        MinigameXtHandler.SendMessage(miniGameID, new string[] { "cw" });
        PlaySound("1948");
    }

    public override void Failure()
    {
        base.Failure();
        // Unlike Success, this sends no message and reopens the menu directly.
        menuPopUp.SetActive(true);
        PlaySound("20590");
        ControlsEnabled(false);
        ResetCrane();
    }


    void ControlsEnabled(bool inEnabled)
    {
        _controlsActive = inEnabled;

        SharedUtils.SetActiveUI(dropButton, inEnabled);
        SharedUtils.SetActiveUI(exitButton, inEnabled);

        // The claw base is kinematic whenever controls are off, so forces don't move it. When
        // steering, MUpdate moves it with MovePosition.
        clawBaseRigidBody.isKinematic = !inEnabled;
    }

    void ResetCrane()
    {
        clawClose = false;
        clawOpen = false;
        _canDropClaw = false;
        _clawDropping = false;
        _clawDropped = false;
        _winnerCheck = false;
        _clawDelayCounter = clawHoldDelay;
       
        buttonBlink.SetButtonLight(false);

        if (prize != null)
        {
            Destroy(prize);
        }
    }

    /// <summary>
    /// The outcome is the stored server flag, whatever the claw physically touched.
    /// </summary>
    void CheckForWinner()
    {
        if (!_winnerCheck)
        {
            _winnerCheck = true;
            _isWinner = _serverSaysWin;

            if ( _isWinner )
            GivePrize();
        }
    }

    /// <summary>
    /// Loads and attaches the prize while clawPause holds the claw down. The def comes from the
    /// avatar or den chart depending on the server type. Plushie mode loads the den accessory model
    /// and removes its MeshCollider; prize mode spawns a random object. The result is tinted with
    /// the first colour set, parented to giftTrans, and turned 180 degrees for plushies. If the
    /// model fails to load, the pause clears and the claw rises empty.
    /// </summary>
    IEnumerator GetPrize()
    {
        // StartCoroutine runs this up to the first yield before returning, so the pause is already
        // set when CheckForWinner returns. In prize mode nothing yields, so the whole method
        // completes within that call.
        clawPause = true;
        BundledDef def = null;
        DenAccessoryDef denAccDef = null;
        AvatarAccessoryDef avAccDef = null;
        switch(_serverPrizeType)
        {
            case 1:
                avAccDef = ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID(_serverPrizeDefId, true);
                def = avAccDef;
                break;
            case 2:
                denAccDef = ChartDataObject<DenAccessoryDef, DenAccessoryChartData>.GetDefWithDefID(_serverPrizeDefId, true);
                def = denAccDef;
                break;
        }

        float yAngle = 0;

        if ( clawType == CLAWTYPE.PLUSHIE && !alwayWin )
        {
            GameObject loadedPrize = null;
            // Waits for the asynchronous model load; the callback stores the loaded asset.
            yield return StartCoroutine(SharedUtils.GetDenAccessoryModel(def.defID, (loadedAsset) =>
            {
                loadedPrize = loadedAsset;
            }));

            if ( loadedPrize == null )
            {
                clawPause = false;
                yield break;
            }

            if ( loadedPrize != null )
            {
                prize = SharedUtils.Instance(loadedPrize) as GameObject;

                MeshCollider mc = prize.GetComponent<MeshCollider>();
                if (mc != null)
                {
                    Destroy(mc);
                }
            }
            
            yAngle = 180.0f;
        }
        else if ( clawType == CLAWTYPE.PRIZE )
        {
            if(randomPrizeObjects.Length > 0 )
            {
                // The integer Range excludes its upper bound, so 3 entries yield indices 0 to 2.
                int randomObj = UnityEngine.Random.Range(0, randomPrizeObjects.Length);
                GameObject prizeObj;
                if ( randomPrizeObjects[randomObj] != null )
                {
                    prizeObj = randomPrizeObjects[randomObj];
                }
                else
                {
                    prizeObj = defaultPrize;
                }
                prize = SharedUtils.Instance(prizeObj, Vector3.zero, Quaternion.identity) as GameObject;
            }   
        }
        else
        {
            Dbg.LogError("Prize type: " + clawType.ToString() + " not supported");
        }
        TransExtensions.SplitAllMaterials(prize.transform);
        // Only the four IDs of the first colour set, colorDefIDs[0], are applied.
        if ( denAccDef != null )
        {
            SharedUtils.ChangeColor(prize, denAccDef.colorDefIDs[0][0], denAccDef.colorDefIDs[0][1], denAccDef.colorDefIDs[0][2], denAccDef.colorDefIDs[0][3]);
        }
        else if ( avAccDef != null )
        {
            SharedUtils.ChangeColor(prize, avAccDef.colorDefIDs[0][0], avAccDef.colorDefIDs[0][1], avAccDef.colorDefIDs[0][2], avAccDef.colorDefIDs[0][3]);
        }
        prize.transform.parent = giftTrans;
        prize.transform.localPosition = Vector3.zero;
        prize.transform.localEulerAngles = new Vector3(0, yAngle, 0);

        if(!alwayWin)
        {
            // prizeName changes only when the def is purchasable; otherwise it keeps its previous
            // value.
            PurchasableDef purchaseDef = def as PurchasableDef;
            if(purchaseDef != null)
            {
                prizeName = LocalizationChartData.GetString(purchaseDef.localizedNameID);
            }                    
        }
        else
        {
            prizeName = "Prize!";
        }

        clawPause = false;
    }

    void GivePrize()
    {        
        PlaySound("1951");
        StartCoroutine(GetPrize());
    }


    void ShowResultsText()
    {
        // Disabling controls also stops the drop branch in MUpdate, so the results are shown once.
        ControlsEnabled(false);

        if (_isWinner)
        {
            SharedUtils.SetActiveUI(resultsLabelWin, true);
            SharedUtils.SetActiveUI(resultsLabelLose, false);
            SharedUtils.SetActiveUI(winFX, true);
            PlaySound("1954");
        }
        else
        {
            SharedUtils.SetActiveUI(resultsLabelWin, false);
            SharedUtils.SetActiveUI(resultsLabelLose, true);
            PlaySound("1953");
        }
        
        SharedUtils.SetActiveUI(resultsObj, true);
    }

    /// <summary>
    /// Hides the results and rewinds their tween so the next round replays it, then ends the game
    /// according to _isWinner.
    /// </summary>
    public void ShowResultsTextFinished()
    {
        _gameActive = false;
        SharedUtils.SetActiveUI(resultsObj, false);
        resultsObj.GetComponent<UITweener>().enabled = true;
        resultsObj.GetComponent<UITweener>().ResetToBeginning();
        SharedUtils.SetActiveUI(winFX, false);

        if (_isWinner)
        {
            GameOver(EWinCondition.SUCCESS);
        }
        else
        {
            GameOver(EWinCondition.FAILURE);
        }
    }


    /// <summary>
    /// Rewinds the "go" text tween the same way and shows the drop button effects.
    /// </summary>
    public void GoTextFinished()
    {
        Dbg.Log("Claw: Finished");
        SharedUtils.SetActiveUI(goTextObj, false);
        goTextObj.GetComponent<UITweener>().enabled = true;
        goTextObj.GetComponent<UITweener>().ResetToBeginning();
        SharedUtils.SetActiveUI(groupButtonFX, true);
    }


    #region Buttons
    public void DropCrane()
    {
        // Ignored while a drop is running or controls are off. Once set, MUpdate stops steering
        // and runs the drop until ResetCrane clears it.
        if (!_clawDropping  && _controlsActive)
        {
            _clawDropping = true;
            SharedUtils.SetActiveUI(groupCraneStarted, true);
            SharedUtils.SetActiveUI(groupButtonFX, false);
            PlaySound("1950");
        }
    }

    public void AcceptPrize()
    {
        Dbg.Log("Claw: ACCEPT PRIZE!");
    }

    public void DenyPrize()
    {
    }

    /// <summary>
    /// The round doesn't start here; it waits for the server's "cp" reply.
    /// </summary>
    public void MenuYes()
    {
        Replay();
        SharedUtils.SetActiveUI(menuPopUp, false);

        PlaySound("3128");
        MinigameXtHandler.SendMessage(miniGameID, new string[] { "cp" });
    }
    public void MenuNo()
    {
        ExitGame();
    }


    public override void ExitGame()
    {
        // Removed before the base exit so no further server replies reach this instance.
        MessageDispatcher.RemoveListener("Network.mm", OnMinigameMessage);

        base.ExitGame();
    }

    public void LeaveGame()
    {
        // A time scale of 0 makes Time.deltaTime zero, so all MUpdate motion freezes until
        // CancelExit restores 1.
        Time.timeScale = 0;
        SharedUtils.SetActiveUI(exitButton, false);
        ControlsEnabled(false);

        string message = LocalizationChartData.GetString("2575");
        string firstOption = LocalizationChartData.GetString("2550");
        string secondOption = LocalizationChartData.GetString("2551");
        Dbg.Log("Localization Text is: " + message + " With Choices " + firstOption + " and " + secondOption );
        if (String.IsNullOrEmpty(message))
            message = "Exit Game?";

        MiniGamePopupUIManager.PopupAlertChoice(message, firstOption, secondOption);
    }

    public void CancelExit()
    {
        Time.timeScale = 1;
        SharedUtils.SetActiveUI(exitButton, true);
        ControlsEnabled(true);
    }
    #endregion


    /// <summary>
    /// Plays the open animations in reverse to close; the latch limits this to once per drop.
    /// </summary>
    void CloseClaw()
    {
        if (!clawClose)
        {
            clawClose = true;
            StopLoopingSound();
            clawLeft.PlayReverse();
            clawRight.PlayReverse();
            PlaySound("1946");
        }
    }

    /// <summary>
    /// MUpdate calls this every frame during a drop, so the latch keeps it to one animation and one
    /// sound.
    /// </summary>
    void OpenClaw()
    {
        if (!clawOpen)
        {
            clawOpen = true;
            clawLeft.PlayForward();
            clawRight.PlayForward();
            PlaySound("1949");
        }
    }

    public void OpenClawFinished()
    {
        // Starts the clawDropDelay countdown unless the descent is already allowed.
        if (!_canDropClaw)
        {
            StartCoroutine(DropClawOnDelay(clawDropDelay));
        }
    }

    IEnumerator DropClawOnDelay(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        _canDropClaw = true;
    }

    /// <summary>
    /// For each axis, the keyboard or the joystick adds moveSpeed per frame, with the positive
    /// direction checked first. Combined with MUpdate's 0.9 damping, holding one direction with
    /// moveSpeed 1 gives 0.9, then 1.71, and so on, settling near 9.
    /// </summary>
    void HandleInput()
    {
        Vector2 eulerAngleToRotate = Vector2.zero;

        //axis x
        if (Input.GetAxis("Horizontal") > 0 || joystickPos.x > 0)
        {
            _velocityX += moveSpeed;
            // The tilt angle only comes from joystickPos: Z tilt is -maxJoystickAngle * x, and X
            // tilt is maxJoystickAngle * y. For example, an angle of 30 with x 0.5 gives -15
            // degrees.
            eulerAngleToRotate = new Vector2(eulerAngleToRotate.x, -maxJoystickAngle * joystickPos.x);
            PlayLoopingSound("1947");
        }
        else if (Input.GetAxis("Horizontal") < 0 || joystickPos.x < 0)
        {
            _velocityX -= moveSpeed;
            eulerAngleToRotate = new Vector2(eulerAngleToRotate.x, -maxJoystickAngle * joystickPos.x);
            PlayLoopingSound("1947");
        }


        //axis y
        if (Input.GetAxis("Vertical") > 0 || joystickPos.y > 0)
        {
            _velocityZ += moveSpeed;
            eulerAngleToRotate = new Vector2(maxJoystickAngle * joystickPos.y, eulerAngleToRotate.y);
            PlayLoopingSound("1947");
        }
        else if (Input.GetAxis("Vertical") < 0 || joystickPos.y < 0)
        {
            _velocityZ -= moveSpeed;
            eulerAngleToRotate = new Vector2(maxJoystickAngle * joystickPos.y, eulerAngleToRotate.y);
            PlayLoopingSound("1947");
        }

        joystick.eulerAngles = new Vector3(eulerAngleToRotate.x, 0, eulerAngleToRotate.y);

        // Zero tilt means no joystick deflection, so the movement loop stops.
        if (joystick.eulerAngles == Vector3.zero)
        {
            StopLoopingSound();
        }
    }

    public void StopClaw()
    {
        _velocityX = 0;
        _velocityZ = 0;
    }

    public void PlaySound(string inDefine)
    {
        if (AudioManager.instance != null)
        {
            AudioManager.instance.PlaySound(inDefine, new Vector3());
        }
    }

    public void PlayLoopingSound(string inDefine)
    {
        if (AudioManager.instance != null)
        {
            if (currentLoopingSound == null)
            {
                // The handle is kept so StopLoopingSound can end this loop later.
                currentLoopingSound = AudioManager.instance.PlaySound(inDefine, new Vector3());
            }
        }
    }

    public void StopLoopingSound()
    {
        if (currentLoopingSound != null)
        {
            currentLoopingSound.Stop();
            currentLoopingSound = null;
        }
    }

    public override void MUpdate()
    {
        base.MUpdate();
        // MUpdate has two phases: steering until a drop starts, and then the drop, hold, prize and
        // rise sequence.
        if (_gameActive && _controlsActive)
        {
            if (!_clawDropping)
            {
                buttonBlink.SetButtonLight(true);
                HandleInput();

                if (_velocityX != 0 || _velocityZ != 0)
                {
                    // Damping 0.9 per frame lets the crane coast to a stop once input ends.
                    _velocityX *= .9f;
                    _velocityZ *= .9f;
                }

                // Translate moves along the crane's own axes, and the clamps below check its local
                // position.
                _cachedCraneTransform.Translate(_velocityX * Time.deltaTime, 0, _velocityZ * Time.deltaTime);

                if (_cachedCraneTransform.localPosition.x <= -boundsX)
                {
                    _cachedCraneTransform.localPosition = new Vector3(-boundsX, _cachedCraneTransform.localPosition.y, _cachedCraneTransform.localPosition.z);
                    _velocityX = 0;
                }
                else if (_cachedCraneTransform.localPosition.x >= boundsX)
                {
                    _cachedCraneTransform.localPosition = new Vector3(boundsX, _cachedCraneTransform.localPosition.y, _cachedCraneTransform.localPosition.z);
                    _velocityX = 0;
                }

                if (_cachedCraneTransform.localPosition.z <= boundsFrontZ)
                {
                    _cachedCraneTransform.localPosition = new Vector3(_cachedCraneTransform.localPosition.x, _cachedCraneTransform.localPosition.y, boundsFrontZ);
                    _velocityZ = 0;
                }
                else if (_cachedCraneTransform.localPosition.z >= boundsBackZ)
                {
                    _cachedCraneTransform.localPosition = new Vector3(_cachedCraneTransform.localPosition.x, _cachedCraneTransform.localPosition.y, boundsBackZ);
                    _velocityZ = 0;
                }
                // The claw base moves by the same step in world space and is clamped separately
                // against the same bounds.
                clawBaseRigidBody.MovePosition(clawBaseRigidBody.position + new Vector3(_velocityX * Time.deltaTime, 0, _velocityZ * Time.deltaTime));

                if (clawBaseRigidBody.position.x <= -boundsX)
                {
                    clawBaseRigidBody.MovePosition(new Vector3(-boundsX, clawBaseRigidBody.position.y, clawBaseRigidBody.position.z));
                    
                }
                else if (clawBaseRigidBody.position.x >= boundsX)
                {
                    clawBaseRigidBody.MovePosition(new Vector3(boundsX, clawBaseRigidBody.position.y, clawBaseRigidBody.position.z));
                }

                if (clawBaseRigidBody.position.z <= boundsFrontZ)
                {
                    clawBaseRigidBody.MovePosition(new Vector3(clawBaseRigidBody.position.x, clawBaseRigidBody.position.y, boundsFrontZ));
                }
                else if (clawBaseRigidBody.position.z >= boundsBackZ)
                {
                    clawBaseRigidBody.MovePosition(new Vector3(clawBaseRigidBody.position.x, clawBaseRigidBody.position.y, boundsBackZ));
                }
            }
            else
            {
                // Drop phase: center the joystick, stop steering, and start opening the claw.
                joystick.eulerAngles = new Vector3(0, 0, 0);
                buttonBlink.SetButtonLight(false);
                StopClaw();
                OpenClaw();

                if (_canDropClaw)
                {
                    // For example, starting at Y 2 with a drop distance of 0.5 and a speed of 1,
                    // the descent takes about 1.5 seconds.
                    if (craneClaw.localPosition.y >= clawDropDistY && !_clawDropped)
                    {
                        craneClaw.Translate(0, -clawDropSpeed * Time.deltaTime, 0);
                        PlayLoopingSound("1944");
                    }
                    else
                    {
                        _clawDropped = true;
                        CloseClaw();

                        // After the hold time, the winner check starts GetPrize; the rise waits
                        // until clawPause clears.
                        if (_clawDelayCounter <= 0)
                        {
                            CheckForWinner();

                            if (!clawPause)
                            {
                                // Rises until the claw is back above its start height, then shows
                                // the results.
                                if (craneClaw.localPosition.y <= _clawStartPosY)
                                {
                                    craneClaw.Translate(0, clawDropSpeed * Time.deltaTime, 0);
                                    PlayLoopingSound("1945");
                                }
                                else
                                {
                                    StopLoopingSound();
                                    if(_gameActive)
                                    ShowResultsText();
                                }
                            }
                        }
                        else
                        {
                            _clawDelayCounter -= Time.deltaTime;
                        }

                        
                    }
                }
            }
        }
    }
}
