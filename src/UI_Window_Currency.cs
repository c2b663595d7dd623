/*
 * Shows the player's gem and sapphire counts through SharedUtils.FormatNumber, refreshing them on
 * opening and on each OnCurrencyUpdate message.
 */
using UnityEngine;

	public class UI_Window_Currency : FENSANOR.NGUI.UIWindow
	{
		public UILabel labelGems;
		public UILabel labelSapphires;
		public static UI_Window_Currency instance = null;
		
    /// <summary>
    /// The listener is added at wake and removed on destroy, so the labels also update while the
    /// window is closed.
    /// </summary>
    public override void MAwake()
    {
        base.MAwake();
        MessageDispatcher.AddListener( "OnCurrencyUpdate", OnCurrencyUpdate );
    }
    
    public override void MOnDestroy()
    {
        base.MOnDestroy();
        MessageDispatcher.RemoveListener( "OnCurrencyUpdate", OnCurrencyUpdate );
    }
		
		protected override void OnOpen()
		{			
			base.OnOpen();

			instance = this;

			UpdateCurrency();
		}
		protected override void OnClose() 
		{
			base.OnClose();

			instance = null;
		}
		
		public void UpdateCurrency()
		{
			labelGems.text = SharedUtils.FormatNumber(UserInfo.Me.Gems);
			labelSapphires.text = SharedUtils.FormatNumber(UserInfo.Me.Sapphires);
		}
		
    void OnCurrencyUpdate(IMessage inMsg)
    {
        UpdateCurrency();
    }
}
