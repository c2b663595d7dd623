/*
 * Holds the treasure hunt's NGUI widgets and handles their buttons. Start links to the running
 * TreasureHuntsGameManager, hides the close button, and shows the instructions popup with its
 * sound only while bit 4 of a user var is clear. The bit is set before the popup is shown.
 */
using UnityEngine;

public class TreasureHunts_UI_Manager : MonoBehaviour
{
	public UIRoot uiRoot;
	public Camera uiCamera;
	public UIButton closeButton;
	public UILabel labelKeys;

	public GameObject popup_treasureHuntInstructions;

	public UILabel label_treasureHuntBeginning;
	public UILabel label_instructionalText;

	public UIButton closeInstructionsPopup;

	//Congratulations Window
	public GameObject popup_treasureHuntCongratulations;
	
	public UILabel label_treasureHuntCongratulations;
	public UILabel label_greatJob;

	public UIButton closeCongratulationsPopup;

	private TreasureHuntsGameManager _game;

	void Start()
	{
		_game = MiniGameBase.instance as TreasureHuntsGameManager;
		
		HideCloseButton();

		if (UserInfo.Me.GetUserVarBit("20515", 4) == false)
		{
			UserInfo.Me.SetUserVar("20515", 4, true);
			
			SharedUtils.SetActiveUI(popup_treasureHuntInstructions, true);
			
			_game.PlaySound(_game.THtapBoxesPopUpSFX);
		}
	}
	
	void Update()
	{
	}
	
	public void HideCloseButton()
	{
		closeButton.gameObject.SetActive(false);
	}
	
	public void ShowCloseButton()
	{
	}
	
	/// <summary>
	/// The close button also exits through the game manager, which removes its network listeners
	/// and ends the play loop.
	/// </summary>
	public void BtnClicked_Closed()
	{
		HideCloseButton();
		_game.ExitGame();
	}

	/// <summary>
	/// This only hides the instructions popup. The game's state is unchanged.
	/// </summary>
	public void BtnClicked_ClosedInstructions()
	{
		SharedUtils.SetActiveUI(popup_treasureHuntInstructions, false);
	}
}
