/*
 * Den room entry in a selection list. Setup builds an inventory item display for the den, flagged
 * when it is the user's active den. Clicking another den sends the current den state and requests
 * the change.
 */
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_Btn_DenSelectItem : ManagedBehaviour
{
	private DenRoomItemInfo _denRoomItemInfo;
	public void Setup(DenRoomItemInfo inInfo)
	{
		_denRoomItemInfo = inInfo;
		bool isActiveDen = inInfo.invIndex == UserInfo.Me.ActiveDenRoomInvId;
		UI_InventoryItem.Create(_denRoomItemInfo.def as PurchasableDef, UI_InventoryItem.Mode.Inventory, "-1", "-1", "-1", "-1", this.gameObject.transform, .85f, isActiveDen);
	}
	
	public void BtnClicked_DenSelectedItem()
	{
		// Clicking the den that is already active does nothing.
		if (_denRoomItemInfo != null && _denRoomItemInfo.invIndex == UserInfo.Me.ActiveDenRoomInvId)
		{
			return;
		}
		
		if (DenItemManager.instance != null)
		{
			DenItemManager.instance.SendDenStateChange();
		}
		DenXtHandler.RequestChangeDen(_denRoomItemInfo.invIndex, null);
		// Shows the chat history panel again after the change request is sent.
		SharedUtils.SetActiveUI(UI_ChatHistory.instance.chatHistory.panelChatHistoryPanel.gameObject, true);
	}
}
