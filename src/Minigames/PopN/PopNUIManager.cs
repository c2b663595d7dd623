/*
 * Drives the PopN screens: the player name HUD, the how-to-play panel, the waiting-for-player
 * notice, the ready, win and lose banner, and the gem results panel. PopNGameManager calls the
 * Show and Hide methods as a match advances, while the BtnClicked methods are wired to buttons and
 * report back to the game manager fetched in Start. Panels are shown by activating them and
 * playing their tween group, and the ready, win and lose banners also trigger the matching
 * PopNAudio cue. Most methods skip their work when the referenced object is unassigned, so a scene
 * can leave parts of the UI out.
 */
using System;
using UnityEngine;

namespace Minigames.PopN
{
    public class PopNUIManager : MonoBehaviour
    {
        [Serializable]
        public class PlayerHud
        {
            public UILabel playerName;
            public UILabel playerMatches;
        }

        [Header("HUD")]
        public GameObject closeButton;
        public PlayerHud player1Hud;
        public PlayerHud player2Hud;

        [Header("How To Play")]
        public GameObject howToPlay;
        /// <summary>
        /// Each tween group number is passed to UIUtils.PlayTweenGroup together with its panel when
        /// that panel is shown.
        /// </summary>
        public int tweenGroupHowToPlay;

        [Header("WaitingForPlayer")]
        public GameObject waitingForPlayer;
        public int tweenGroupWaitingForPlayer;
        
        [Header("Results")]
        public GameObject results;
        public UI_Tick resultsGemTick;
        public int tweenGroupResults;

        [Header("Info Text")]
        public GameObject info;
        public UILabel infoTextFront;
        public UILabel infoTextBack;
        public int tweenGroupInfoText;

        /// <summary>
        /// These localization ids are looked up each time a banner is shown rather than cached.
        /// </summary>
        [RootSelector("Ready Text", "LocalizationChartData")]
        public string readyTextDefID;

        [RootSelector("Winner Text", "LocalizationChartData")]
        public string winnerTextDefID;

        [RootSelector("Loser Text", "LocalizationChartData")]

        public string loserTextDefID;
        private PopNGameManager _game;

        void Start()
        {
            // The cast assumes the running minigame is a PopNGameManager; the handlers below rely
            // on _game being set here.
            _game = (PopNGameManager) MiniGameBase.instance;
        }

        public void BtnClicked_TryClose()
        {
            // Play is paused behind the confirm popup; PopNUIActions unpauses when either popup
            // button is pressed, and exits the game on confirm.
            _game.Pause();

            string promptText = LocalizationChartData.GetString("27069");
            string confirmText = LocalizationChartData.GetString("2550");
            string denyText = LocalizationChartData.GetString("2551");

            MiniGamePopupUIManager.PopupAlertChoice(promptText, confirmText, denyText);
        }

        public void BtnClicked_CloseHowToPlay()
        {
            if (howToPlay)
            {
                howToPlay.SetActive(false);
            }
            
            // Closing the panel, whether by button or by the game manager's auto-close timer,
            // reports back so the manager can send its ready message and show the waiting notice.
            if(_game)
            {
                _game.OnHowToPlayClosed();
            }
        }
        
        public void BtnClicked_CloseResults()
        {
            HideResults();

            if(_game)
            {
                _game.OnResultsClosed();
            }
        }

        public void HideCloseButton()
        {
            if (closeButton)
            {
                closeButton.SetActive(false);               
            }
        }

        public void SetPlayer1Name(string inName)
        {
            SetLabel(player1Hud.playerName, inName);
        }

        public void SetPlayer2Name(string inName)
        {
            SetLabel(player2Hud.playerName, inName);
        }

        public void SetLabel(UILabel inLabel, string inText)
        {
            if (inLabel)
            {
                inLabel.text = inText;
            }
        }

        public void SetPlayerWinning(int inPlayerIndex)
        {          
            PlayerHud hud = null;

            if (inPlayerIndex == 0)
            {
                hud = player1Hud;
            }
            else if(inPlayerIndex == 1)
            {
                hud = player2Hud;
            }
        }

        public void ShowHowToPlay()
        {
            if (howToPlay)
            {
                howToPlay.SetActive(true);
                UIUtils.PlayTweenGroup(howToPlay, tweenGroupHowToPlay, true);
                PopNAudio.PlayHowToPlayPopup();
            }
        }
        public void ShowReadyText()
        {
            string inText = LocalizationChartData.GetString(readyTextDefID);
            ShowInfoText(inText);
            
            PopNAudio.PlayReady();
        }

        public void ShowWinnerText()
        {
            string inText = LocalizationChartData.GetString(winnerTextDefID);
            ShowInfoText(inText);

            PopNAudio.PlayFirstPlace();
        }

        public void ShowLoserText()
        {
            string inText = LocalizationChartData.GetString(loserTextDefID);
            ShowInfoText(inText);

            PopNAudio.PlaySecondPlace();
        }

        public void ShowInfoText(string inText)
        {
            if(info)
            {
                // Both labels get the same text; only info is checked, so the two labels must be
                // assigned whenever info is.
                infoTextFront.text = inText;
                infoTextBack.text = inText;
                info.SetActive(true);
                UIUtils.PlayTweenGroup(info, tweenGroupInfoText, true);
            }
        }

        public void ShowWaitingForPlayer()
        {
            if (waitingForPlayer)
            {
                waitingForPlayer.SetActive(true);
                UIUtils.PlayTweenGroup(waitingForPlayer, tweenGroupWaitingForPlayer, true);
            }
        }

        public void HideWaitingForPlayer()
        {
            if (waitingForPlayer)
            {
                waitingForPlayer.SetActive(false);
            }
        }
        
        public void ShowResults(int inGemsWon)
        {
            if (results)
            {
                if (resultsGemTick)
                {
                    // The tick range runs from 0 to the gems won, for example 0 to 5 for five
                    // gems; it is set and Reset before the panel is activated and tweened in.
                    resultsGemTick.m_min = 0;
                    resultsGemTick.m_max = inGemsWon;
                    resultsGemTick.Reset();
                }

                results.SetActive(true);
                UIUtils.PlayTweenGroup(results, tweenGroupResults, true);
            }
        }
        
        public void HideResults()
        {
            if (results)
            {
                results.SetActive(false);
            }
        }
    }
}
