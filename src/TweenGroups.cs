/// <summary>
/// Tween group numbers of the PvP screens, shared by all their tweens (windows use 1 and 2).
/// </summary>
public static class TweenGroups
{
	/// <summary>
	/// Each group number is distinct and starts at 10, clear of the window groups 1 and 2. The
	/// highest in use is 31, so the next free number is 32.
	/// </summary>
	public const int Bowling_PVP_PlayerTurnTimer_5SecondsLeft = 10;
	public const int Bowling_PvP_ArrowStartTutorial = 11;
	public const int Bowling_PvP_EmoticonButtons_Appear = 12;
	public const int Bowling_PvP_Heading_LeftToCenter = 13;
	public const int Bowling_PvP_HowToPlayPopup_In = 14;
	public const int Bowling_PvP_HowToPlayPopup_Out = 15;
	public const int Bowling_PvP_InfoTextTween = 16;
	public const int Bowling_PvP_PlayerLeft = 17;
	public const int Bowling_PvP_PlayerTurnTimer_Appear = 18;
	public const int Bowling_PvP_PlayerTurnTimer_Reset = 19;
	public const int Bowling_PvP_PlayerTurn_In = 20;
	public const int Bowling_PvP_PlayerTurn_Out = 21;
	public const int Bowling_PvP_ScoreBoardName_LeftToCenter = 22;
	public const int Bowling_PvP_ThrowFrames_Appear = 23;
	/// <summary>
	/// The card hand's emoticon bubble groups share this numbering with the bowling groups, so
	/// their numbers must not collide with them.
	/// </summary>
	public const int Card_Hand_Player1_EmoBubble_In = 24;
	public const int Card_Hand_Player1_EmoBubble_Out = 25;
	public const int Card_Hand_Player2_EmoBubble_In = 26;
	public const int Card_Hand_Player2_EmoBubble_Out = 27;
	public const int PVP_Bowling_UI_GameSummaryPopupOn = 28;
	public const int PvP_Bowling_UI_DownTheLeneArrow = 29;
	public const int PvP_Bowling_UI_QuitConfirmationOut = 30;
	public const int PvP_Bowling_UI_ScoreBoardAppear = 31;
}
