/*
 * Drives an outgoing trade request: it shows the other user's item being asked for, reads the
 * offered items from requestList and sizes the offer grid by how many there are. Open sets User
 * and TradeItem before opening, so OnOpen can label the list with that user. Sending the request
 * opens the waiting sub-window and listens for the "Network.tr" reply, which closes this window
 * and the trade window. When a player camera exists, it is disabled while the window is open and
 * re-enabled on close.
 */
using UnityEngine;
using System.Collections.Generic;
using FENSANOR.NGUI;

public class UI_Window_Trade_Request : UIWindow
{
	public Transform tradeForItemParent;
	public UIGrid tradeItemsParent;
	
	public UI_Trade_Item tradeItemPrefab;

	public UILabel labelMakeOfferButton;
	public GameObject groupMakeOfferButton;
	public UIWindow windowWaitForPlayer;
	public UI_Window_Trade_List_Request requestList;
	public UILabel labelWaitingFor;

	List<UI_Trade_Item> tradeItems;

	UI_Trade_Item tradeForItem;
	
	Vector3 small = new Vector3(0.9f, 0.9f, 0.9f);
	Vector3 med = SharedUtils.One;
	Vector3 large = new Vector3(1.5f, 1.5f, 1.5f);

	public UserInfo User { get; private set; }

	public List<UI_Trade_Item> TradeItems { get { return tradeItems; } }

	public TradeItem TradeItem
	{
		// Throws NullReferenceException if read before any item has been assigned, because
		// tradeForItem is only created in the setter.
		get { return tradeForItem.item; }
		set
		{
			// Replacing the item destroys the previous tile, so only one target tile sits under
			// tradeForItemParent.
			if (tradeForItem != null)
				Destroy(tradeForItem.gameObject);

			tradeForItem = SharedUtils.Instance(tradeItemPrefab) as UI_Trade_Item;
			
			Transform t = tradeForItem.transform;
			
			t.parent = tradeForItemParent;	
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			tradeForItem.mode = UI_Trade_Item.Mode.NoButton;
			tradeForItem.SetListener(BtnClicked_RequestTrade);
			
			tradeForItem.SetAssigned(value);		
		}
	}
	
	//-------------------------------------------------
	public static void Open(UserInfo inOwner, TradeItem inTradeItem)
	{
		if (PlayerCamera.instance)
			PlayerCamera.instance.cachedCamera.enabled = false;
		
		UI_Window_Trade_Request window = WindowManager.GetWindow("UI_Window_Trade_Request") as UI_Window_Trade_Request;
		if (window)
		{
			window.User = inOwner;		
			window.TradeItem = inTradeItem;		
			window.Open();
		}

		WindowManager.CloseAll();
	}

	//-------------------------------------------------
	public override void MUpdate()
	{
		base.MUpdate();

		// With no offered items the grid keeps whatever scale it last had.
		if (requestList.tradeItems == null || requestList.tradeItems.Count <= 0) return;
		
		// Fewer items get larger tiles: 1 item uses 1.5, 2 use SharedUtils.One, and 3 or more use
		// 0.9. Each branch writes only when the scale differs.
		if (requestList.tradeItems.Count == 1 && tradeItemsParent.transform.localScale != large)
		{
			tradeItemsParent.transform.localScale = large;
		}
		else if (requestList.tradeItems.Count == 2 && tradeItemsParent.transform.localScale != med)
		{
			tradeItemsParent.transform.localScale = med;
		}
		else if (requestList.tradeItems.Count >= 3 && tradeItemsParent.transform.localScale != small)
		{
			tradeItemsParent.transform.localScale = small;
		}

	}

	//-------------------------------------------------
	protected override void OnOpen()
	{
		base.OnOpen();
		
		if (PlayerCamera.instance)
			PlayerCamera.instance.cachedCamera.enabled = false;
					
		if (tradeItemsParent != null)
		{
			foreach (Transform t in tradeItemsParent.transform)
			{
				Destroy(t.gameObject);
			}
		}

		if (tradeItems == null)
			tradeItems = new List<UI_Trade_Item>();

		// This can also empty requestList's list, because BtnClicked_RequestTrade makes this field
		// refer to it.
		tradeItems.Clear();

		if (windowWaitForPlayer.IsOpen)
			windowWaitForPlayer.Close();

		requestList.Setup(User);
	}
	
	//-------------------------------------------------
	protected override void OnClose()
	{
		base.OnClose();

		if (PlayerCamera.instance)
			PlayerCamera.instance.cachedCamera.enabled = true;

		if (windowWaitForPlayer.IsOpen)
			windowWaitForPlayer.Close();		
	}
	
	//-------------------------------------------------
	public void AddEmptyItem()
	{
		UI_Trade_Item item = SharedUtils.Instance(tradeItemPrefab) as UI_Trade_Item;
		
		tradeItems.Add(item);
		
		item.transform.parent = tradeItemsParent.transform;
		item.transform.localPosition = SharedUtils.Zero;
		item.transform.localScale = SharedUtils.One;
		item.transform.localRotation = SharedUtils.Identity;

		// Offer slots are drawn at half inventory scale, and clicking one opens the trade window
		// in Request mode.
		item.inventoryItemScale = 0.5f;
		item.mode = UI_Trade_Item.Mode.Request;
		item.SetListener(OnTradeItemClicked);
		item.SetUnassigned();
		
		tradeItemsParent.repositionNow = true;
	}
	
	//-------------------------------------------------
	private void OnTradeItemClicked(UI_Trade_Item inItem)
	{
		OpenTradeWindow();
	}

	//-------------------------------------------------
	private void OpenTradeWindow()
	{
		UI_Window_Trade window = WindowManager.OpenWindow("UI_Window_Trade", null) as UI_Window_Trade;
		if (window != null)
		{
			window.SetMode(UI_Window_Trade.Mode.Request);
		}
	}
	
	//-------------------------------------------------
	public void SetTradeItems(List<TradeItem> inItems)
	{
		Dbg.LogError("Set Trade Items");
		// Existing tiles are destroyed and replaced by one Request-mode tile per item in inItems,
		// in order.
		tradeItems.Clear();
		
		foreach (Transform t in tradeItemsParent.transform)
		{
			Destroy(t.gameObject);
		}
		
		for (int i = 0; i < inItems.Count; i++)
		{
			UI_Trade_Item item = SharedUtils.Instance(tradeItemPrefab) as UI_Trade_Item;
			
			tradeItems.Add(item);
			
			item.transform.parent = tradeItemsParent.transform;
			item.transform.localPosition = SharedUtils.Zero;
			item.transform.localScale = SharedUtils.One;
			item.transform.localRotation = SharedUtils.Identity;
			
			item.mode = UI_Trade_Item.Mode.Request;
			item.inventoryItemScale = 0.5f;
			item.SetListener(OnTradeItemClicked);
			item.SetAssigned(inItems[i]);
		}
		
		tradeItemsParent.repositionNow = true;
	}
	
	//-------------------------------------------------
	public void BtnClicked_Trade()
	{
		BtnClicked_RequestTrade(tradeForItem);
	}

	//-------------------------------------------------
	public void BtnClicked_RequestTrade(UI_Trade_Item inItem)
	{
		List<int> avatarItems = new List<int>();
		List<int> denItems = new List<int>();
		int vcPremium = 0;

		// get number of items
		tradeItems = requestList.tradeItems;

		for(int i = 0; i < tradeItems.Count; i++)
		{
			// Only assigned tiles with item data count, and they are split by type: avatar
			// accessories go in one list and every other type in the den list. Example: avatar
			// items at inventory indexes 3 and 7 plus a den item at 5 give [3, 7] and [5].
			if(tradeItems[i].assigned == true && tradeItems[i].item != null)
			{
				TradeItem item = tradeItems[i].item; 
				
				if (item.type == TradeItemType.AvatarAccessory)
					avatarItems.Add(item.invIndex);
				else
					denItems.Add(item.invIndex);
			}
		}

		// With nothing offered, no request is sent and a popup is shown instead.
		if (avatarItems.Count > 0 || denItems.Count > 0)
		{
			windowWaitForPlayer.Open();
			MessageDispatcher.AddListener("Network.tr", OnTradeResponse);
			// The requested item's own index and type go with the two offer lists; the premium
			// amount is always 0 here.
			TradeXtHandler.RequestTrade(User.GetUserName(false), this.TradeItem.invIndex,  this.TradeItem.type == TradeItemType.AvatarAccessory, avatarItems, denItems, vcPremium);
			string d = LocalizationChartData.GetString("19022");
			string desc = string.Format(d, User.GetUserName(true));
			labelWaitingFor.text = desc;
		}
		else
		{
			WindowManager.QueuePopupOK(LocalizationChartData.GetString("17639"), LocalizationChartData.GetString("17640"));
		}
	}

	private void OnTradeResponse(IMessage inMsg)
	{
		// Any reply on "Network.tr" closes both windows; the message content is not read.
		Close();

		UI_Window_Trade trade = WindowManager.GetWindow("UI_Window_Trade") as UI_Window_Trade;
		if (trade)
			trade.Close();
	}

	//-------------------------------------------------
	public void BtnClicked_SuccessfulOK()
	{
		Close();
	}

	//-------------------------------------------------
	public void BtnClicked_CancelTrade()
	{
		// The cancel request is sent first, then the trade window and this one are closed.
		TradeXtHandler.CancelTradeRequest();

		WindowManager.CloseWindow("UI_Window_Trade");

		Close();
	}

	//-------------------------------------------------
	public void BtnClicked_MakeEditOffer()
	{
		WindowManager.OpenWindow("UI_Window_Trade", null);
	}

}
