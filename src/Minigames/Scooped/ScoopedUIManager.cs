/*
 * Drives the Scooped mini-game's screens: the close prompt, the how-to-play, waiting and results
 * panels, the info banner, and each player's name, cone and exclamation displays. The game manager
 * is fetched from MiniGameBase.instance in Start, and the close handlers call back into it. Most
 * Show methods activate a panel and replay a tween group chosen by index. Exclamation texts are
 * localized from two chart lists on first use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Minigames.Scooped
{
	public class ScoopedUIManager : MonoBehaviour
	{
		/// <summary>
		/// Per-player HUD references; each tweenGroup field is an index for UIUtils.PlayTweenGroup,
		/// and tweenGroupCones is the first of a run of consecutive cone groups.
		/// </summary>
		[Serializable]
		public class PlayerHud
		{
			public UILabel      playerName;
			public UILabel      playerNameWinning;
			public int          tweenGroupCones;

			public GameObject   positiveExclamation;
			public UILabel      positiveExclamationText;
			public int          tweenGroupPositiveExclamation;

			public GameObject   negativeExclamation;
			public UILabel      negativeExclamationText;
			public int          tweenGroupNegativeExclamation;
		}

		[Header("HUD")]
		public GameObject closeButton;
		public PlayerHud player1Hud;
		public PlayerHud player2Hud;

		[Header("How To Play")]
		public GameObject howToPlay;
		public int        tweenGroupHowToPlay;

		[Header("WaitingForPlayer")]
		public GameObject waitingForPlayer;
		public int        tweenGroupWaitingForPlayer;

		[Header("Results")]
		public GameObject results;
		public UI_Tick    resultsGemTick;
		public int        tweenGroupResults;

		[Header("Info Text")]
		public GameObject info;
		public UILabel    infoTextFront;
		public UILabel    infoTextBack;
		public int        tweenGroupInfoText;

		[RootSelector("Ready Text", "LocalizationChartData", false, false)]
		public string readyTextDefID;
		[RootSelector("Winner Text", "LocalizationChartData", false, false)]
		public string winnerTextDefID;
		[RootSelector("Loser Text", "LocalizationChartData", false, false)]
		public string loserTextDefID;

		[RootSelector("Positive Text List", "ListChartData", false, false)]
		public string positiveTextListDef;
		[RootSelector("Negative Text List", "ListChartData", false, false)]
		public string negativeTextListDef;
		/// <summary>
		/// Localized exclamation texts; null until the first exclamation is requested.
		/// </summary>
		string[] _positives;
		string[] _negatives;


		ScoopedGameManager _game;


		void Start()
		{
			// The cast throws if the running mini-game is of another type.
			_game = (ScoopedGameManager)MiniGameBase.instance;
		}


		public void BtnClicked_TryClose()
		{
			// Pauses first so play is halted while the localized choice popup is shown.
			_game.Pause();

			string titleText = LocalizationChartData.GetString("27069");
			string field1 = LocalizationChartData.GetString("2550");
			string field2 = LocalizationChartData.GetString("2551");
			MiniGamePopupUIManager.PopupAlertChoice(titleText, field1, field2);
		}

		public void BtnClicked_CloseHowToPlay()
		{
			// Each step is guarded separately, so the game is still notified when no panel is
			// assigned.
			if(howToPlay)
			{
				howToPlay.SetActive(false);
			}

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
			if(closeButton)
				closeButton.SetActive(false);
		}

		/// <summary>
		/// The same name goes to both labels, so the winning label never shows a stale name when
		/// SetPlayerWinning switches it on.
		/// </summary>
		public void SetPlayer1Name(string inName)
		{
			SetLabel(player1Hud.playerName, inName);
			SetLabel(player1Hud.playerNameWinning, inName);
		}

		public void SetPlayer2Name(string inName)
		{
			SetLabel(player2Hud.playerName, inName);
			SetLabel(player2Hud.playerNameWinning, inName);
		}

		public void SetLabel(UILabel inLabel, string inText)
		{
			if(inLabel)
			{
				inLabel.text = inText;
			}
		}

		public void SetPlayerWinning(int inPlayerIndex)
		{
			// Indices other than 0 and 1 leave targetHud null, so both winning labels end up
			// hidden.
			PlayerHud targetHud = null;
			if(inPlayerIndex == 0)
			{
				targetHud = player1Hud;
			}
			else if(inPlayerIndex == 1)
			{
				targetHud = player2Hud;
			}

			// Both are cleared first, so at most one winning label stays visible; unlike the name
			// setters, these labels must be assigned.
			player1Hud.playerNameWinning.gameObject.SetActive(false);
			player2Hud.playerNameWinning.gameObject.SetActive(false);

			if(targetHud != null)
			{
				targetHud.playerNameWinning.gameObject.SetActive(true);
			}
		}

		public void ShowConeComlete(int inPlayerIndex, int inConeCount)
		{
			// Any index other than 0 selects player 2. For example, with tweenGroupCones 10, a
			// count of 3 plays group 12, and counts of 0 or 1 both play group 10.
			int offset = (inPlayerIndex == 0) ? player1Hud.tweenGroupCones : player2Hud.tweenGroupCones;
			offset += Mathf.Max(0, inConeCount - 1);

			UIUtils.PlayTweenGroup(gameObject, offset, true, true);
		}

		public void ShowHowToPlay()
		{
			if(howToPlay)
			{
				howToPlay.SetActive(true);
				UIUtils.PlayTweenGroup(howToPlay, tweenGroupHowToPlay, true, true);

				ScoopedAudio.PlayHowToPlayPopup();
			}
		}

		/// <summary>
		/// Ready, winner and loser banners share ShowInfoText and differ only in text id and sound;
		/// the sound plays even when no info panel is assigned.
		/// </summary>
		public void ShowReadyText()
		{
			string text = LocalizationChartData.GetString(readyTextDefID);
			ShowInfoText(text);

			ScoopedAudio.PlayReady();
		}

		public void ShowWinnerText()
		{
			string text = LocalizationChartData.GetString(winnerTextDefID);
			ShowInfoText(text);

			ScoopedAudio.PlayFirstPlace();
		}

		public void ShowLoserText()
		{
			string text = LocalizationChartData.GetString(loserTextDefID);
			ShowInfoText(text);

			ScoopedAudio.PlaySecondPlace();
		}

		public void ShowInfoText(string inText)
		{
			if(info)
			{
				// Both labels get the same text, so both must be assigned whenever info is.
				infoTextFront.text = inText;
				infoTextBack.text = inText;

				info.SetActive(true);
				UIUtils.PlayTweenGroup(info, tweenGroupInfoText, true, true);
			}
		}

		public void ShowWaitingForPlayer()
		{
			if(waitingForPlayer)
			{
				waitingForPlayer.SetActive(true);
				UIUtils.PlayTweenGroup(waitingForPlayer, tweenGroupWaitingForPlayer, true, true);
			}
		}

		public void HideWaitingForPlayer()
		{
			if(waitingForPlayer)
			{
				waitingForPlayer.SetActive(false);
			}
		}

		public void ShowResults(int inGemsWon)
		{
			if(results)
			{
				if(resultsGemTick)
				{
					// Range and reset are applied before activation, so each showing starts from a
					// freshly reset tick.
					resultsGemTick.m_min = 0;
					resultsGemTick.m_max = inGemsWon;
					resultsGemTick.Reset();
				}

				results.SetActive(true);
				UIUtils.PlayTweenGroup(results, tweenGroupResults, true, true);
			}
		}

		public void HideResults()
		{
			if(results)
			{
				results.SetActive(false);
			}
		}

		public void SetupExclamationLists()
		{
			// Each list holds localization ids resolved to display text once; calling this again
			// rebuilds both arrays.
			List<string> positives = ListChartData.GetListWithDefID(positiveTextListDef);
			_positives = new string[positives.Count];
			for(int i = 0; i < positives.Count; ++i)
			{
				_positives[i] = LocalizationChartData.GetString(positives[i]);
			}

			List<string> negatives = ListChartData.GetListWithDefID(negativeTextListDef);
			_negatives = new string[negatives.Count];
			for(int i = 0; i < negatives.Count; ++i)
			{
				_negatives[i] = LocalizationChartData.GetString(negatives[i]);
			}
		}

		public void ShowPositiveExclamation(int inPlayerIndex)
		{
			// Setup fills both arrays together, so whichever exclamation comes first prepares the
			// other as well.
			if(_positives == null)
			{
				SetupExclamationLists();
			}

			PlayerHud targetHud = (inPlayerIndex == 0) ? player1Hud : player2Hud;
			// Integer Random.Range excludes its max, so any entry can be picked; the list must be
			// non-empty.
			targetHud.positiveExclamationText.text = _positives[UnityEngine.Random.Range(0, _positives.Length)];
			targetHud.positiveExclamation.SetActive(true);
			UIUtils.PlayTweenGroup(targetHud.positiveExclamation, targetHud.tweenGroupPositiveExclamation, true, true);
		}

		public void ShowNegativeExclamation(int inPlayerIndex)
		{
			if(_negatives == null)
			{
				SetupExclamationLists();
			}

			PlayerHud targetHud = (inPlayerIndex == 0) ? player1Hud : player2Hud;
			targetHud.negativeExclamationText.text = _negatives[UnityEngine.Random.Range(0, _negatives.Length)];
			targetHud.negativeExclamation.SetActive(true);
			UIUtils.PlayTweenGroup(targetHud.negativeExclamation, targetHud.tweenGroupNegativeExclamation, true, true);
		}
	}
}
