using UnityEngine;

public class PhantomRunUIActions : MiniGameUIActions 
{
	private PhantomRunGameManager _game;
	private PhantomRunUIManager _ui;
	
	void Start ()
	{
		// The cast assumes the running minigame is a PhantomRunGameManager; if it is not, the cast
		// throws and the popup handlers below will have no _game or _ui.
		_game = (PhantomRunGameManager)MiniGameBase.instance;
		if (_game)
		{
			_ui = _game.uiManager;			
		}
	}
	
	#region ALERT POPUP BUTTON RESPONSES
    //***************************************

    private void PopupClosed()
    {
		_game.UnPause();			
		_ui.ShowCloseButton();
    }			
	
    /// <summary>
    /// Called when the player presses the green button for common MiniGamePopupTypes. For complex options the inType is used to distiguish which popup is being closed
    /// </summary>		
    public override void ButtonGreen(MiniGamePopupType inType)
    {
       PopupClosed();
		
	   // Closing the fun-fact result only clears the flag; any other green press starts a replay.
	   if (inType == MiniGamePopupType.ResultSingleRoundFunFact)
	   {
		   _game.FactUIOpen = false;
	   }
	   else
	   {
			_ui.BtnClicked_Replay();
	   }
    }			
    
    /// <summary>
    /// Called when the player presses the red button for common MiniGamePopupTypes. For complex options the inType is used to distiguish which popup is being closed
    /// </summary>			
    public override void ButtonRed(MiniGamePopupType inType)
    {
		PopupClosed();
     	_ui.BtnClicked_Closed();

    }			
    /// <summary>
    /// Called when the player presses the blue button for common MiniGamePopupTypes. For complex options the inType is used to distiguish which popup is being closed
    /// </summary>	
    public override void ButtonBlue(MiniGamePopupType inType)
    {
		PopupClosed();
    }
			
    /// <summary>
    /// Called when the player presses the X button for common MiniGamePopupTypes. For complex options the inType is used to distiguish which popup is being closed
    /// </summary>
    public override void ButtonX(MiniGamePopupType inType)
    {
	PopupClosed();	  		
    }
	#endregion	
}
