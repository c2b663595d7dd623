/*
 * Each frame it refreshes the HUD from the game manager: distance as the score, the higher of
 * score and stored high score, earned gems, and a health bar that eases to the new health ratio
 * over 0.5 s. It also fades the phantom frame in or out. Other methods switch between the start
 * screen and HUD, open the close and results popups, and toggle tutorial objects by type. It also
 * spawns pooled gem flashups that despawn after their display time. Start needs the game manager
 * instance and its pool manager, because it registers the flashup template there.
 */
using UnityEngine;
using System.Collections;

public class PhantomRunUIManager : MonoBehaviour 
{
	#region Public UI GameObject References
		public Camera uiCamera;
	
		[Header("Start Screen")]
		public GameObject startScreen;
		public GameObject groupTutorialOn;
		public GameObject groupTutorialOff;
	
		[Header("HUD")]
		public GameObject HUD;
		public UILabel hudGemLabel;
		public UILabel hudScoreLabel;
		public UILabel hudHighScoreLabel;	
		public UISlider hudHealthSlider;	
		public UITexture hudAvatarIcon;		
		public GameObject hudGemIcon;
		public GameObject hudGemFlashup;
		public GameObject closeButton;
		
		[Header("Tutorials")]
		public GameObject boomseedTutorial;
		public GameObject bridgeTutorial;
		public GameObject crateTutorial;
		public GameObject protoTutorialIntro;
		public GameObject protoTutorialReminder;
		public GameObject treasureTutorial;
		public GameObject watcherTutorial;
		public GameObject webTutorialIntro;
		public GameObject webTutorialReminder;
	
		[Header("Phantom Frame")]
		public GameObject phantomFrame;
		public AnimationCurve fadeInCurve;
		public float fadeInTime = 1f;
	#endregion
	
	#region Private Members
		private PhantomRunGameManager _game;
		private int _lastPlayerHealth;
	
		private float _targetHealthPercent;
		private float _lastHealthPercent;
		private float _healthTimer;
	
		private Renderer[] _phantomFrameRenderers;
		private float _phantomFrameFadeTimer;
		private float _fadeDirection;
	#endregion	
	
	#region Public members
		public enum UITutorialType
		{
			None 			= 0,
			Treasure		= 1,
			Boomseed		= 2,
			Wall_intro		= 3,
			Wall_reminder	= 4,
			Bridge			= 5,
			Cage			= 6,
			Watcher			= 7,
			Proto_intro		= 8,
			Proto_reminder	= 9,
			TutorialComplete = 10 // For level 1 ONLY!!
		}
		public int defaultFlashupFontSize = 48;
	#endregion
	
	// Use this for initialization
	void Start () 
	{
		_game = (PhantomRunGameManager)MiniGameBase.instance;
		_targetHealthPercent = 1f;
		_lastHealthPercent = 1f;
		_healthTimer = 0f;
		
		_phantomFrameRenderers = phantomFrame.GetComponentsInChildren<Renderer>();
		_fadeDirection = 0f;
		
		InitGemFlashup();
		HideAllScreens();
	}
	
	// Update is called once per frame
	void Update () 
	{
		UpdateHUD();
		UpdatePhantomFrame();
	}
	
	#region HUD
		private void UpdateHUD()
		{
			UpdateHUDScore();
			UpdateHUDGemCount();
			UpdateHUDHealthSlider();
		}
		
		private void UpdateHUDScore()
		{
			// Negative distances show as 0, and the high score label shows the current run once it
			// passes the stored one.
			int score = Mathf.Max((int)_game.GetPlayerDistance(), 0);
			int highScore = Mathf.Max(score, _game.highScore);
			if (hudScoreLabel)
			{
				hudScoreLabel.text = score.ToString();
			}
			if (hudHighScoreLabel)
			{
				hudHighScoreLabel.text = highScore.ToString();
			}
			
		}
		
		private void UpdateHUDGemCount()
		{
			if (hudGemLabel != null)
			{
				hudGemLabel.text = _game.EarnedGems.ToString();
			}
		}
		
		private void UpdateHUDHealthSlider()
		{
			if (hudHealthSlider)
			{
				if (_healthTimer > 0f)
				{
					_healthTimer -= Time.deltaTime;
				}
				
				// The bar eases linearly from the value saved at the last change to the target
				// over 0.5 s; going from 1.0 to 0.5, it shows 0.75 after 0.25 s.
				float displayPercent = Mathf.Lerp(_lastHealthPercent, _targetHealthPercent, 1f - Mathf.Clamp01(_healthTimer / 0.5f));
				hudHealthSlider.value = displayPercent;
				
				int currentPlayerHealth = _game.player.health;
				
				// _lastPlayerHealth starts at 0, so the first update with nonzero health starts an
				// ease to the current ratio. A change found here shows on the bar from the next
				// frame.
				if (_lastPlayerHealth != _game.player.health)
				{
					SetHUDHealth(currentPlayerHealth, _game.startHealth);
				}
				
				_lastPlayerHealth = currentPlayerHealth;
			}	
		}
		
		public void SetHUDAvatarIcon(Texture2D inIcon)
		{
			if (inIcon != null)
			{	
				hudAvatarIcon.mainTexture = inIcon;
				
			}
		}
		
		public void SetHUDHealth(int inCurrentHealth, int inMaxHealth)
		{
			if (hudHealthSlider)
			{
				// Starting from the bar's displayed value keeps a change made during an ease from
				// jumping.
				_lastHealthPercent = hudHealthSlider.value;
				// Float casts avoid integer division, so 3 of 4 gives 0.75.
				_targetHealthPercent = (float)inCurrentHealth / (float) inMaxHealth;
				_healthTimer = 0.5f;
			}
		}
	
		#region HUD Button Responses
		public void BtnClicked_TryClose()
		{
			// PopupClosed in PhantomRunUIActions, which every popup button calls, undoes both the
			// pause and the hidden button.
			_game.Pause();
			HideCloseButton();
			
			MiniGamePopupUIManager.PopupAlertChoiceThreeX(null, null, null, null);
		}
		
		public void BtnClicked_Closed()
		{
			if (_game)
			{
				_game.ExitGame();
			}
		}
		
		public void BtnClicked_Replay()
		{
			if (_game)
			{
				_game.Replay();
			}
		}
		
		public void BtnClicked_TutorialToggle()
		{
			// Flips the game's current tutorial flag, updates the toggle's two groups, then forces
			// the game flag to match.
			bool tutorialOn = !_game.DoTutorial;
			SetTutorialToggle(tutorialOn);
	
			if (tutorialOn)
			{
				_game.ForceTutorialOn();
			}
			else
			{
				_game.ForceTutorialOff();
			}
		}
		
		public void SetTutorialToggle(bool inOn)
		{
			// Exactly one of the two groups is active.
			groupTutorialOn.SetActive(inOn);
			groupTutorialOff.SetActive(!inOn);
		}
		
		#endregion
	#endregion
	
	#region Screens
	public void BtnClicked_BeginRun()
	{
		if (_game)
		{
			_game.BeginRun();
		}
	}
	
	/// <summary>
	/// Only the start screen and HUD are hidden; tutorials, popups and the phantom frame are left
	/// as they are.
	/// </summary>
	private void HideAllScreens()
	{
		if (startScreen)
		{
			startScreen.SetActive(false);
		}
		if (HUD)
		{
			HUD.SetActive(false);
		}
	}
	
	public void ShowStartScreen()
	{
		HideAllScreens();
		if (startScreen)
		{
			startScreen.SetActive(true);
		}
		SetTutorialToggle(_game.DoTutorial);
		// Sets the frame to fade in over the following frames.
		ShowPhantomFrame();	
	}
	
	public void ShowHUD()
	{
		HideAllScreens();
		
		if (HUD)
		{
			HUD.SetActive(true);
			// Refreshes the labels right away instead of waiting for the next Update.
			UpdateHUD();
		}
	}
	
	public void ShowResultsPopup(int inDistance, int inPrevHighDistance, int inGems)
	{
		// The results popup flags a new record only when the distance strictly beats the previous
		// best, so a tie does not count.
		HideAllScreens();
		
		//Show the results screen
		MiniGamePopupUIManager.PopupResultMultiRound((int)inGems, (int)inDistance, inDistance > inPrevHighDistance);
	}
	#endregion
	
	#region Tutorials
		
	/// <summary>
	/// Convenience wrapper around SetTutorialVisible()
	/// </summary>
	/// <param name="inTutorial">In tutorial.</param>
	public void TutorialShow(UITutorialType inTutorial)
	{
		SetTutorialVisible(true, inTutorial);
	}	
	/// <summary>
	/// Convenience wrapper around SetTutorialVisible()
	/// </summary>
	/// <param name="inTutorial">In tutorial.</param>
	public void TutorialHide(UITutorialType inTutorial)
	{
		SetTutorialVisible(false, inTutorial);
	}		
	
	/// <summary>
	/// Enables/disables the corrsponding Rive GameObject for the tutorial of the given type
	/// </summary>
	/// <param name="inVisible">If set to <c>true</c> in visible.</param>
	/// <param name="inTutorial">In tutorial.</param>
	private void				SetTutorialVisible(bool inVisible, UITutorialType inTutorial)
	{
		// Wall types map to the web tutorial objects and Cage to the crate one. None and
		// TutorialComplete match no case and change nothing.
		switch (inTutorial)
		{
			case UITutorialType.Treasure:
				treasureTutorial.SetActive(inVisible);
				break;
			case UITutorialType.Boomseed:
				boomseedTutorial.SetActive(inVisible);
				break;
			case UITutorialType.Bridge:
				bridgeTutorial.SetActive(inVisible);
				break;
			case UITutorialType.Wall_intro:
				webTutorialIntro.SetActive(inVisible);
				break;
			case UITutorialType.Wall_reminder:
				webTutorialReminder.SetActive(inVisible);
				break;
			case UITutorialType.Cage:
				crateTutorial.SetActive(inVisible);
				break;	
			case UITutorialType.Watcher:
				watcherTutorial.SetActive(inVisible);
				break;
			case UITutorialType.Proto_intro:
				protoTutorialIntro.SetActive(inVisible);
				break;
			case UITutorialType.Proto_reminder:			
				protoTutorialReminder.SetActive(inVisible);
				break;
			default:
				break;
		}
	}	
	
	/// <summary>
	/// Hides all tutorial Rive movies, convenience function for level1 ONLY
	/// </summary>
	public void TutorialHideAll()
	{
		// Covers all nine tutorial objects that SetTutorialVisible can toggle.
		treasureTutorial.SetActive(false);
		boomseedTutorial.SetActive(false);
		bridgeTutorial.SetActive(false);
		webTutorialIntro.SetActive(false);
		webTutorialReminder.SetActive(false);
		crateTutorial.SetActive(false);
		watcherTutorial.SetActive(false);
		protoTutorialIntro.SetActive(false);
		protoTutorialReminder.SetActive(false);
		
	}
	#endregion
	
	#region Gem flashup responses
	private void InitGemFlashup()
	{
		// Registers the flashup template with the pool manager so ShowGemFlashup can spawn copies
		// of it.
		_game.poolManager.CreatePool(hudGemFlashup, 2, false);
	}
	
	public void ShowGemFlashup(int inGemCount, Vector3 inWorldPos, int fontSize = -1)
	{
		GameObject gemFlashup = _game.poolManager.Spawn(hudGemFlashup, Vector3.zero, hudGemFlashup.transform.rotation);
		// Each copy is placed under the template's parent at its local origin with unit scale.
		gemFlashup.transform.parent = hudGemFlashup.transform.parent;
		gemFlashup.transform.localPosition = Vector3.zero;
		gemFlashup.transform.localScale = Vector3.one;
		
		UILabel_Flashup uLabelFlashup = gemFlashup.GetComponent<UILabel_Flashup>();
		if (uLabelFlashup)
		{
			uLabelFlashup.ShowFlashup("+" + inGemCount, inWorldPos);
		}
		
		UILabel uLabel = gemFlashup.GetComponent<UILabel>();
		if (uLabel)
		{
			// A fontSize of 0 or less, including the default -1, falls back to
			// defaultFlashupFontSize.
			if (fontSize > 0)
			{
				uLabel.fontSize = fontSize;
			}
			else
			{
				uLabel.fontSize = defaultFlashupFontSize;	
			}
		}
		    
		StartCoroutine(DespawnFlashup(uLabelFlashup));		
	}
	
	private IEnumerator DespawnFlashup(UILabel_Flashup inFlashup)
	{
		// Waits 0.1 s beyond the flashup's display time before returning it to the pool.
		WaitForSeconds waitTime = new WaitForSeconds(inFlashup.displayTime + 0.1f);
		yield return waitTime;
		
		_game.poolManager.Despawn(inFlashup.gameObject);
	}
	#endregion
	
	#region PhantomFrame
	
	public void ShowPhantomFrame()
	{
		_fadeDirection = 1f;
	}
	
	public void HidePhantomFrame()
	{
		_fadeDirection = -1f;
	}
	
	private void UpdatePhantomFrame()
	{
		// The timer moves toward fadeInTime or 0 depending on the direction and is clamped there,
		// so calling Show or Hide mid-fade reverses from the current point. A direction of 0, as
		// set in Start, holds the fade still. With fadeInTime 1, half a second after
		// ShowPhantomFrame the curve is sampled at 0.5.
		_phantomFrameFadeTimer += (_fadeDirection * Time.deltaTime);
		_phantomFrameFadeTimer = Mathf.Clamp(_phantomFrameFadeTimer, 0f, fadeInTime);
		
		float fadePct = _phantomFrameFadeTimer / fadeInTime;
		
		float effectsPct = fadeInCurve.Evaluate(fadePct);
		
		if (_phantomFrameRenderers != null)
		{
			foreach (var thisRenderer in _phantomFrameRenderers)
			{
				// Renderer.material gives each renderer its own material instance, so changing the
				// alpha of _Color here leaves shared material assets unchanged.
				Color thisColor = thisRenderer.material.GetColor("_Color");
				thisColor.a = effectsPct;
				thisRenderer.material.SetColor("_Color", thisColor);
			}
		}
	}
	
	public void HideCloseButton()
	{
		closeButton.SetActive(false);
	}
	
	public void ShowCloseButton()
	{
		closeButton.SetActive(true);
	}
	
	#endregion
}
