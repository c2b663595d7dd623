using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Drives one round: slide the crane, drop and close the claw, raise it, roll a 50/50 win, then
/// show results and hand the outcome to GameOver.
/// </summary>
public class ClawGameManager : MiniGameBase
{
	#region Storage
	Transform _cachedCraneTransform;
	float _velocityX;
	float _velocityY;

	public string startPopupText;
	public string retryPopupText;
	public string resultsLoseText;
	public string resultsWinText;
	
	public float moveSpeed;
	public float boundsX;
	
	public float clawDropDistY;
	public float clawDropSpeed;
	public float clawDropDelay;
	public float clawHoldDelay;

	public float moveToXPos;
	public bool setToMove;
	public bool setMoveLeft;
	public bool setMoveRight;
	public bool moveLeft;
	public bool moveRight;

	bool  _winnerCheck;
	bool _isWinner;
	bool _gameActive;

	public GameObject menuPopUp;
	public UILabel menuPopLabel;

	public GameObject groupButtonFX;
	public GameObject groupCraneStarted;

	public GameObject winnerPopUp;
	public UILabel prizeNameLabel;
	public string prizeName;

	public GameObject resultsObj;
	public UILabel resultsLabel;

	public GameObject winFX;
	public GameObject goTextObj;

	public UIButton dropButton;
	public UIButton leftButton;
	public UIButton rightButton;

	public BoxCollider touchArea;
	public Transform crane;

	public GameObject giftObj;

	bool _canDropClaw;
	bool _clawDropping;
	bool _clawDropped;
	
	float _clawStartPosY;
	float _clawDelayCounter;

	public Transform craneClaw;

	public UITweener clawLeft;
	public UITweener clawRight;
	#endregion

	#region Overrides
	public override void MStart ()
	{
		base.MStart ();
		
		Dbg.LogWarning("Start: ClawGameManager");
		
		_cachedCraneTransform = crane.transform;
		
		_clawStartPosY = craneClaw.localPosition.y;
		// The hold delay counts down only after the claw reaches the bottom, so it sets how long
		// the closed claw waits before rising.
		_clawDelayCounter = clawHoldDelay;
		InitGame();
	}
	#endregion

	#region Menu
	// Claw Control Panel Buttons
	public void DropCrane() 
	{
		// From the next MUpdate the sideways movement branch is skipped and the drop sequence runs
		// instead.
		_clawDropping = true;
		
		groupCraneStarted.SetActive(true);
		groupButtonFX.SetActive(false);
	}
	
	// Keeping Prize
	public void AcceptPrize() 
	{
		MiniGameBase.Prize prize = new MiniGameBase.Prize();
		prize.name = "prize";
		prize.icon = null;
		
		GivePrize(prize);
		// Returns to the start popup with the crane state cleared, ready for another round.
		InitGame();
	}
	
	// Give Up Prize
	public void DenyPrize() 
	{
		InitGame();
	}
	
	// Start the Game
	public void MenuYes() 
	{
		Replay();
		
		menuPopUp.SetActive(false);
		StartGame();
	}
	
	// Quit the Game
	public void MenuNo() 
	{
		ExitGame();
	}
	#endregion

	#region Game Methods
	void InitGame() 
	{
		menuPopLabel.text = startPopupText;
		_gameActive = false;
		
		ControlsEnabled(false);
	
		menuPopUp.SetActive(true);
		winnerPopUp.SetActive(false);
		resultsObj.SetActive(false);
		goTextObj.SetActive(false);
		winFX.SetActive(false);
		
		groupButtonFX.SetActive(false);
		groupCraneStarted.SetActive(false);
		// The crane's x position is left where it was; only flags, counters and the gift are
		// reset.
		ResetCrane();
	}
	
	public override void StartGame ()
	{
		base.StartGame ();
		_gameActive = true;

		ControlsEnabled(true);
		goTextObj.SetActive(true);
		
		groupCraneStarted.SetActive(false);

	}
	
	public override void Success ()
	{
		base.Success ();
		
		ControlsEnabled(false);
		
		// Show Winning state info
		prizeNameLabel.text = prizeName;
		winnerPopUp.SetActive(true);
	}
	
	public override void Failure ()
	{
		base.Failure ();
		
		// Show Losing State info
		menuPopLabel.text = retryPopupText;
		menuPopUp.SetActive(true);
		ControlsEnabled(false);
		
		// Clears the drop flags so that MUpdate goes back to sideways movement while the retry
		// popup is showing.
		ResetCrane();
	}
	
	void ControlsEnabled(bool inEnabled)
	{
		dropButton.enabled = inEnabled;
		leftButton.enabled = inEnabled;
		rightButton.enabled = inEnabled;
		touchArea.enabled = inEnabled;
	}
	
	void ResetCrane()
	{
		_canDropClaw = false;
		_clawDropping = false;
		_clawDropped = false;
		_winnerCheck = false;
		
		// Without this refill the counter would stay at or below zero and the next drop would
		// start rising with no hold.
		_clawDelayCounter = clawHoldDelay;
		
		setToMove = false;
		setMoveRight = false;
		setMoveLeft = false;
		
		giftObj.SetActive(false);
	}
	
	void CheckForWinner()
	{
	
		// The guard keeps the roll to once per drop, even though MUpdate calls this on every frame
		// while the claw rises.
		if(!_winnerCheck) 
		{
			_winnerCheck = true;
			// Random.Range with ints excludes the upper bound, so this gives 0 to 9, and values 0
			// to 4 make exactly half the outcomes wins.
			int rand = UnityEngine.Random.Range(0, 10);
			if(rand < 5) 
			{
				giftObj.SetActive(true);
				_isWinner = true;
			}
			else 
			{
				_isWinner = false;
			}
		}
		
	}
	
	// Code to set the animations Up Front
	void ShowResultsText()
	{	
		ControlsEnabled(false);
		
		setToMove = false;
		setMoveRight = false;
		// Clears any pending slide so the crane does not keep moving after the results appear.
		setMoveLeft = false;
		
		if(_isWinner) 
		{
			resultsLabel.text = resultsWinText;
			winFX.SetActive(true);
		}
		else 
		{
			resultsLabel.text = resultsLoseText;
		}
		
		resultsObj.SetActive(true);
	}
	
	// Real Logic is done with this after the drop
	public void ShowResultsTextFinished()
	{
		// Clearing this stops MUpdate from calling ShowResultsText again on later frames while the
		// claw stays at the top.
		_gameActive = false;
		resultsObj.SetActive(false);
		// Rewinds the tween so that it plays from its start the next time the results object is
		// shown.
		resultsObj.GetComponent<UITweener>().enabled = true;
		resultsObj.GetComponent<UITweener>().ResetToBeginning();
		winFX.SetActive(false);
	
		if(_isWinner) 
		{
			GameOver(EWinCondition.SUCCESS);
		}
		else 
		{
			GameOver(EWinCondition.FAILURE);
		}
	}
	
	public void GoTextFinished()
	{
		goTextObj.SetActive(false);
		// Rewinds the tween so that the next round's "go" text plays again.
		goTextObj.GetComponent<UITweener>().enabled = true;
		goTextObj.GetComponent<UITweener>().ResetToBeginning();
		
		groupButtonFX.SetActive(true);
	}
	
	// Handles Positioning of the Crane when slider is let go of (mouseup)
	public void SetClawPosition(float inX) 
	{		
		setToMove = true;
		
		moveToXPos = inX;
		
		// The target is clamped to plus or minus boundsX; with boundsX 3, an input of 5 becomes 3.
		if(moveToXPos > boundsX) 
		{
			moveToXPos = boundsX;
		}
		else if(moveToXPos < -boundsX) 
		{
			moveToXPos = -boundsX;
		}
		
		// A target equal to the crane's current x sets neither direction flag, so setToMove stays
		// true and the crane does not move.
		if(moveToXPos > _cachedCraneTransform.localPosition.x) 
		{
			setMoveRight = true;
			setMoveLeft = false;
		}
		else if(moveToXPos < _cachedCraneTransform.localPosition.x) 
		{
			setMoveLeft = true;
			setMoveRight = false;
		}
	}

	
	// Closes the claw by playing its animation in reverse
	void CloseClaw()
	{
		clawLeft.PlayReverse();
		clawRight.PlayReverse();
	}
	
	// Opens the claw by playing its animation forward
	void OpenClaw()
	{
		clawLeft.PlayForward();
		clawRight.PlayForward();
	}
	
	// Called when the open claw animation has finished
	public void OpenClawFinished()
	{
		// OpenClaw is called on every dropping frame, so this finish callback can fire more than
		// once; the flag check stops a second delay from starting after the first has completed.
		if(!_canDropClaw) 
		{
			StartCoroutine(DropClawOnDelay(clawDropDelay));
		}
	}
	
	// True Logic is done with this animation 
	IEnumerator DropClawOnDelay(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);

		_canDropClaw = true;
	}
	
	public override void MUpdate ()
	{
		base.MUpdate ();
		
		if(!_clawDropping) 
		{
			// Velocity Based Movement for Mouse
			if(moveLeft) 
			{
				_velocityX -= moveSpeed;
			}
			else if(moveRight) 
			{
				_velocityX += moveSpeed;
			}
			// The damping makes velocity settle instead of growing; holding moveSpeed 1 converges
			// to 9 units per second, which is 0.9 times 1 divided by 0.1.
			_velocityX *= 0.9f;
			
			// This Handles the SetClaw Position when moving left and right
			if(setToMove) 
			{
				if(setMoveRight) 
				{
					// Speed builds up while approaching the target, so the crane can pass it by
					// one frame; the bounds clamp below limits how far.
					if(_cachedCraneTransform.localPosition.x >= moveToXPos) 
					{
						setToMove = false;
						setMoveRight = false;
					}
					else 
					{
						_velocityX += moveSpeed;
						
						_cachedCraneTransform.Translate(_velocityX * Time.deltaTime, 0, 0);
					}
				}
				// Set Claw Move Left
				else if(setMoveLeft) 
				{	
					if(_cachedCraneTransform.localPosition.x <= moveToXPos) 
					{
						setToMove = false;
						setMoveLeft = false;
					}
					else
					{	
						_velocityX -= moveSpeed;
						_cachedCraneTransform.Translate(_velocityX * Time.deltaTime, 0, 0);
					}
				}	
			}
			// Base case to move the Crane Left and Right (LEFT and RIGHT Controls)
			else 
			{
				_cachedCraneTransform.Translate(_velocityX * Time.deltaTime, 0, 0);
			}
			
			//limit the claw x to be within the bounds
			if(_cachedCraneTransform.localPosition.x <= -boundsX) 
			{
				_cachedCraneTransform.localPosition = new Vector3(-boundsX, _cachedCraneTransform.localPosition.y, _cachedCraneTransform.localPosition.z);
			}
			else if(_cachedCraneTransform.localPosition.x >= boundsX) 
			{
				_cachedCraneTransform.localPosition = new Vector3(boundsX, _cachedCraneTransform.localPosition.y, _cachedCraneTransform.localPosition.z);
			}
		}
		// Claw Dropping is executed in here
		else 
		{
			// Open the Claw On the Drop
			OpenClaw();
			
			
			if(_canDropClaw) 
			{
				// Move the Crane Down if it's not at the DropDist
				if(craneClaw.localPosition.y >= clawDropDistY && !_clawDropped) 
				{	
					craneClaw.Translate(0, -clawDropSpeed * Time.deltaTime, 0);
				}
				else 
				{
					_clawDropped = true;
					
					CloseClaw();
					
					// Once the Claw Stops Dropping (after the LerpTime) Show Results
					if(_clawDelayCounter <= 0) 
					{
						// Flag for showing winner (this will trigger the 50/50 result)
						CheckForWinner();
						
						// Bring the Claw up on result
						if(craneClaw.localPosition.y <= _clawStartPosY) 
						{
							craneClaw.Translate(0, clawDropSpeed * Time.deltaTime, 0);
						}
						// Checks for Game Active and Close Claw has Occured ---- Show those results !!!
						else 
						{
							if(_gameActive) 
							{
								ShowResultsText();
							} // end game inActive
					
						} // end show results base case
						
					} // end delay counter
					else 
					{
						_clawDelayCounter -= Time.deltaTime;
					} // end clawDelayCounter
				}
			} // end droppable check
		}
	}
	#endregion
}
