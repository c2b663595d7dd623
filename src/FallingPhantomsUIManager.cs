/*
 * Drives the mini game's NGUI interface: countdown labels, instructions, the new game and close
 * buttons, a personal results panel and a floating bonus gem label. Start looks up the running
 * game manager and calls ResetUI. Panels that carry a TweenPosition slide in with PlayForward and
 * out with PlayReverse. Round results go to the shared popup manager, and the button handlers call
 * back into the game manager to pause, replay or exit.
 */
using System.Collections;
using UnityEngine;

public class FallingPhantomsUIManager : MonoBehaviour
{
        public UIRoot uiRoot;
        public Camera uiCamera;
        public UIButton newGameButton;
        public UIButton closeButton;
        public GameObject instructions;
        public GameObject clock;
        public UILabel bonusGemFlashup;

        [Header("Personal Results UI")]
        public GameObject personalResultsContainer;

        public UILabel personalResultsRank;
        public UILabel personalResultsReward;

        [Header("Countdown UI")]
        public float countdownInterval = 1f;
        public UILabel[] countdownStrings;


        private FallingPhantomsGameManager _game;

        void Start()
        {
                _game = MiniGameBase.instance as FallingPhantomsGameManager;
                ResetUI();
        }

		/// <summary>
		/// Runs only when iterated as a coroutine. It shows each countdown label in turn for
		/// countdownInterval seconds and hides it before showing the next. The last label plays a
		/// different sound from the others. With three labels and an interval of 1, the countdown
		/// lasts three seconds.
		/// </summary>
		public IEnumerator StartCountdown()
		{
				// A single wait object serves every step, because the interval does not change
				// during a countdown.
				WaitForSeconds wait = new WaitForSeconds(countdownInterval);
                
				int count = 0;
				while (count < countdownStrings.Length)
				{
						countdownStrings[count].gameObject.SetActive(true);
                        
						// play salutation sound
						SingletonManagerBase<AudioManager>.instance.PlaySound(count == countdownStrings.Length - 1 ? "1896" : "1906");

						yield return wait;
						countdownStrings[count].gameObject.SetActive(false);
						++count;
				}					
		}
        
		public void HideCountdownUI()
		{
				for (int i = 0; i < countdownStrings.Length; ++i)
				{
						// Skips empty slots in the label array.
						if (countdownStrings[i] != null)
						{
								countdownStrings[i].gameObject.SetActive(false);
						}
				}
		}

		public void ShowNewGameButton()
        {
                // Enables the button before it slides in. The slide plays only if a TweenPosition
                // is attached.
                newGameButton.isEnabled = true;
                TweenPosition tp = newGameButton.gameObject.GetComponent<TweenPosition>();
                if (tp)
                {
                        tp.PlayForward();
                }
        }

        public void HideNewGameButton()
        {
                newGameButton.isEnabled = false;
                TweenPosition tp = newGameButton.gameObject.GetComponent<TweenPosition>();
                if (tp)
                {
                        tp.PlayReverse();
                }
        }

        public void ShowPersonalResults(int place, int reward)
        {
                SetPersonalResultsText(place, reward);

                TweenPosition tp = personalResultsContainer.GetComponent<TweenPosition>();
                if (tp)
                {
                        tp.PlayForward();
                }
        }

        public void HidePersonalResults()
        {
                TweenPosition tp = personalResultsContainer.GetComponent<TweenPosition>();
                if (tp)
                {
                        tp.PlayReverse();
                }
        }

        public void ShowRoundResults(int[] ranks, string[] players, int[] rewards, int playerIndex, int playerBonusGems)
        {
                // Adds the bonus straight into the caller's rewards array, so the popup shows base
                // and bonus as one number and the caller's array changes too. For example, a
                // reward of 30 with 5 bonus gems shows 35.
                rewards[playerIndex] += playerBonusGems;
                MiniGamePopupUIManager.PopupResultSingleRoundMultiplayer(rewards, players, ranks, playerIndex);
                // The new game and close buttons stay hidden while the popup is open.
                // OnPopupClosed in the popup actions shows them again.
                newGameButton.gameObject.SetActive(false);

                HideCloseButton();

                // play result sound
                SingletonManagerBase<AudioManager>.instance.PlaySound("1895");
        }

        public void HideRoundResults()
        {
        }

        public void ShowInstructions()
        {
                instructions.SetActive(true);
        }

        public void HideInstructions()
        {
                instructions.SetActive(false);
        }

        public void ShowClockUI()
        {
        }

        public void HideClockUI()
        {
        }


        public void ShowBonusGemFlashup(int inGems, Vector3 inWorldPos)
        {
                if (bonusGemFlashup)
                {
                        bonusGemFlashup.gameObject.SetActive(true);

                        // world 2 screen
                        Vector3 playerPos = _game.gameCamera.WorldToViewportPoint(inWorldPos);
                        // Converts the game camera's viewport position to a pixel position on the
                        // UI camera, so the label lines up with the world point.
                        Vector3 gemPos = uiCamera.ViewportToScreenPoint(playerPos);

                        // screen 2 ui
                        float uiScaler = (float)uiRoot.manualHeight / (float)Screen.height;
                        float uiWidth = uiCamera.aspect * uiRoot.manualHeight;

                        // Moves the origin from the bottom-left corner to the centre. Example:
                        // with manualHeight 720 on a 2560 by 1440 screen, the scale is 0.5 and the
                        // width is 1280, so pixel (1440, 720) becomes (80, 0).
                        gemPos.x = (gemPos.x * uiScaler) - (uiWidth * 0.5f);
                        gemPos.y = (gemPos.y * uiScaler) - (uiRoot.manualHeight * 0.5f);
                        gemPos.z = 0f;
                        bonusGemFlashup.gameObject.transform.localPosition = gemPos;

                        // set text
                        bonusGemFlashup.text = "+" + inGems + "!";
                }
        }

        public void HideBonusGemFlashup()
        {
                bonusGemFlashup.gameObject.SetActive(false);
        }

        /// <summary>
        /// Called from Start. It leaves the instructions untouched, and the clock and round result
        /// hides do nothing.
        /// </summary>
        public void ResetUI()
        {
                HideCloseButton();
                HideClockUI();
                HidePersonalResults();
                HideRoundResults();
                HideNewGameButton();
                HideBonusGemFlashup();
                HideCountdownUI();
        }

        private void SetPersonalResultsText(int place, int reward)
        {
                personalResultsRank.text = SharedUtils.Ordinal(place);
                personalResultsReward.text = reward.ToString();
        }

        private void SetRoundResultsText(int[] ranks, string[] playerNames, int[] rewards, int playerIndex, int playerBonusGems)
        {
                // These are NGUI colour tags: a bracketed hex code opens a colour, and [-] closes
                // the most recent one.
                string colorBlue = "[664619]";
                string colorHighLight = "[536DE3]";

                string rankStr = colorBlue;
                string nameStr = colorBlue;
                string rewardStr = colorBlue;

                // Builds three parallel columns with one line per player, joined by newlines,
                // taking rank, name and reward from the same index of each array.
                for (int i = 0; i < playerNames.Length; ++i)
                {
                        if( i > 0 )
                        {
                                rankStr += "\n";
                                nameStr += "\n";
                                rewardStr += "\n";
                        }

                        // The local player's row gets a nested highlight tag, which is closed
                        // after the row so later rows return to the outer colour. Example: with
                        // playerIndex 1 and 3 bonus gems, that row's reward line reads as the
                        // highlight tag, 15 + 3, then [-].
                        if( i == playerIndex )
                        {
                                rankStr += colorHighLight;
                                nameStr += colorHighLight;
                                rewardStr += colorHighLight;
                        }

                        rankStr += SharedUtils.Ordinal(ranks[i]);
                        nameStr += playerNames[i];
                        rewardStr += rewards[i].ToString();

                        if (i == playerIndex && playerBonusGems > 0)
                        {
                                rewardStr += " + " + playerBonusGems.ToString();
                        }

                        if( i == playerIndex )
                        {
                                rankStr += "[-]";
                                nameStr += "[-]";
                                rewardStr += "[-]";
                        }
                }

                // Closes the outer colour opened before the loop.
                rankStr += "[-]";
                nameStr += "[-]";
                rewardStr += "[-]";
        }

        //-------------------------------------------------------------------------
        //     ___ _ _      _   ___      __ _             _   _           
        //    / __| (_) ___| |_| __|_ __ / _(_)_ _  ___   | |_(_)___ _ _  
        //   | (__| | |/ -_) / / _|\ V /|  _| | ' \/ -_)  |  _| (_-< '_| 
        //    \___|_|_|\___|_\_\___|\_/ |_| |_|_||_\___|   \.__|_/__/_|  
        //                                                               
        //-------------------------------------------------------------------------
        public void BtnClicked_TryClose()
        {
                // "are you sure you want to close"
                _game.Pause();
                // OnPopupClosed in the popup actions unpauses the game and brings these buttons
                // back when any popup button is pressed.
                HideCloseButton();
                newGameButton.gameObject.SetActive(false);

                MiniGamePopupUIManager.PopupAlertChoiceX(null, null, null);
        }

        public void BtnClicked_Closed()
        {
                _game.ExitGame();
        }

        public void BtnClicked_Replay()
        {
                _game.Replay();
        }

        public void HideCloseButton()
        {
                closeButton.gameObject.SetActive(false);
        }

        public void ShowCloseButton()
        {
                closeButton.gameObject.SetActive(true);
        }
}
