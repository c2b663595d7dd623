/*
 * Holds inspector references for a two-player scoop game screen. These cover name labels and five
 * cone sprites per player, plus popups for a departed player, info text, draws, waiting,
 * how-to-play and end-game results. The class changes none of them itself, and Start and Update
 * are empty.
 */
using UnityEngine;
using Minigames.Scooped;

public class PVP_Scooped_UI_Controller : MonoBehaviour 
{
	public UIButton			btn_closeGame;
	
	public GameObject		obj_Player1UI;
	public GameObject		obj_Player1Name_Winning;
	public UILabel			lbl_Player1Name;
	public UILabel			lbl_Player1Name_Winning;

	/// <summary>
	/// Five separately named sprite fields rather than an array, so code addressing a player's
	/// cones must name each one.
	/// </summary>
	public UISprite			spr_Player1Cone_1;
	public UISprite			spr_Player1Cone_2;
	public UISprite			spr_Player1Cone_3;
	public UISprite			spr_Player1Cone_4;
	public UISprite			spr_Player1Cone_5;
	
	public GameObject		obj_Player2UI;
	public GameObject		obj_Player2Name_Winning;
	public UILabel			lbl_Player2Name;
	public UILabel			lbl_Player2Name_Winning;
	
	public UISprite			spr_Player2Cone_1;
	public UISprite			spr_Player2Cone_2;
	public UISprite			spr_Player2Cone_3;
	public UISprite			spr_Player2Cone_4;
	public UISprite			spr_Player2Cone_5;
	
	public GameObject		obj_playerHasLeft;
	/// <summary>
	/// Text and shadow labels are separate UILabels, and this class copies nothing between them.
	/// </summary>
	public UILabel			lbl_playerHasLeft;
	public UILabel			lbl_playerHasLeftShadow;
	
	public GameObject		obj_infoText;
	public UILabel			lbl_infoText;
	public UILabel			lbl_infoTextShadow;

	public GameObject		obj_draw;
	public UILabel			lbl_draw;
	public UILabel			lbl_drawShadow;
	
	public GameObject		obj_infoText_Left;
	public  UILabel			lbl_infoText_Left;
	public  GameObject		obj_infoText_Right;
	public  UILabel			lbl_infoText_Right;
	
	public  GameObject		obj_negativeExclaim_Left;
	public  UILabel			lbl_negativeExclaim_Left;
	public  GameObject		obj_negativeExclaim_Right;
	public  UILabel			lbl_negativeExclaim_Right;
	
	public  GameObject		obj_waitingForOtherPlayer;
	public  UILabel			lbl_waitingForOtherPlayer;
	public  UILabel			lbl_waitingForOtherPlayerShadow;
	public GameObject		obj_youMarker;
	public  UILabel			lbl_youMarker;

	public GameObject		obj_howToPlay;
	public UIButton			btn_closeHowToPlay;
	public UILabel			lbl_howToPlayHeader;
	public UILabel			lbl_howToPlayInstructions;
	
	public GameObject		obj_endGamePopup;
	public  UIButton		btn_closeEndGamePopup;
	public UILabel			lbl_closeEndGamePopupButton;
	
	public  UILabel			lbl_endGameHeader;
	public  UILabel			lbl_gemsEarned;
	public  UILabel			lbl_numGemsEarned;

	/// <summary>
	/// Empty, so these callbacks do nothing on start or each frame.
	/// </summary>
	void Start () 
	{
		
	}
	
	void Update () 
	{
		
	}
}
