/*
 * Shows an incoming trade request: the item another user wants and the items they offer, with
 * buttons to view details, accept or reject. The static Open loads the window as a bundle and
 * fills it in a callback, asking for the sender's avatar when it isn't loaded yet. The static
 * _itemCount is set to the offer size before the items are added, so every tile is sized by that
 * total. While the window is open, any "Network.tr" message closes it.
 */
using UnityEngine;
using System.Collections.Generic;
using FENSANOR.NGUI;

public class UI_Window_Trade_Requested : UIWindow
{
	public UIWindow windowTradeDetails;
	public UILabel labelCountdown;
	public Transform tradeForItemParent;
	public UIGrid gridIncomingItems;
	public UI_Trade_Item tradeItemPrefab;

	public UILabel labelNotificationFromUser;
	public UILabel labelFromUser;
	
	/// <summary>
	/// Static, so every instance shares it and it keeps the last offer's count between opens.
	/// </summary>
	static int _itemCount;

	List<UI_Trade_Item> tradeItems = null;

	UI_Trade_Item _tradeForItem;

	public UserInfo FromUser { get; private set; }
	
	protected override void OnOpen()
	{
		base.OnOpen();
		MessageDispatcher.AddListener("Network.tr", OnTradeResponse);	
	}
	
	protected override void OnClose()
	{
		base.OnClose();
		windowTradeDetails.Close();

		// The listener added in OnOpen is removed here, so a closed window no longer reacts to
		// replies.
		MessageDispatcher.RemoveListener("Network.tr", OnTradeResponse);
	}
	
	//-------------------------------------------------
	public void BtnClicked_ViewTradeRequest()
	{
		windowTradeDetails.Open();
		UIUtils.PlayTweenGroup (gameObject, 10 , true, true);
		SingletonManagerBase<AudioManager>.instance.PlaySound("21094");
		
		WindowManager.CloseWindow("UI_Window_AvatarCustomize");
		WindowManager.CloseWindow("UI_Window_Trade");
	}

	//-------------------------------------------------
	public void BtnClicked_IgnoreTradeRequest()
	{
		TradeXtHandler.RejectTrade();
		SingletonManagerBase<AudioManager>.instance.PlaySound("21093");
		Close();
	}
	
	//-------------------------------------------------
	public void BtnClicked_Yes()
	{
		TradeXtHandler.AcceptTrade();
		Close();
	}
	
	//-------------------------------------------------
	public void BtnClicked_No()
	{
		TradeXtHandler.RejectTrade();
		SingletonManagerBase<AudioManager>.instance.PlaySound("21093");
		Close();
	}

	//-------------------------------------------------
	public void SetTradeForItem(TradeItem inTradeItem)
	{
		if (_tradeForItem)
			Destroy(_tradeForItem.gameObject);
				
		_tradeForItem = SharedUtils.Instance(tradeItemPrefab) as UI_Trade_Item;
		
		Transform t = _tradeForItem.transform;
		
		t.parent = tradeForItemParent;	
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;

		_tradeForItem.inventoryItemScale = 0.9f;
		_tradeForItem.mode = UI_Trade_Item.Mode.NoButton;
		
		_tradeForItem.SetAssigned(inTradeItem);
	}

	//-------------------------------------------------
	public void AddItem(TradeItem inTradeItem)
	{
		UI_Trade_Item item = SharedUtils.Instance(tradeItemPrefab) as UI_Trade_Item;

		item.transform.parent = gridIncomingItems.transform;
		item.transform.localPosition = SharedUtils.Zero;
		item.transform.localScale = SharedUtils.One;
		item.transform.localRotation = SharedUtils.Identity;

		item.mode = UI_Trade_Item.Mode.NoButton;
		
		if (tradeItems == null) tradeItems = new List<UI_Trade_Item>();
		tradeItems.Add(item);

		// Sizing follows the whole offer, not this item's position. 1 item gives scale 0.9 and
		// cells 400 wide, 2 give 0.6 and 330, and any other count, 0 or 3 and up, gives 0.5 and
		// 330.
		if(_itemCount == 1)
		{
			item.inventoryItemScale = 0.9f;
			gridIncomingItems.cellWidth = 400;
		}
		else if (_itemCount == 2)
		{
			item.inventoryItemScale = 0.6f;
			gridIncomingItems.cellWidth = 330;
		}
		else
		{
			item.inventoryItemScale = 0.5f;	
			gridIncomingItems.cellWidth = 330;
		}

		item.SetAssigned(inTradeItem);
		
		gridIncomingItems.repositionNow = true;
	}
	
	//-------------------------------------------------
	public void ClearTrades()
	{
		if (tradeItems != null)
		{
			tradeItems.Clear();
		}
		
		// Destroy is deferred, so the tiles stay in the grid until the end of the frame.
		foreach (Transform t in gridIncomingItems.transform)
		{
			Destroy(t.gameObject);
		}
	}

	//-------------------------------------------------
	public static void Open(string inUserName, UserNameStatus inUserNameStatus, TradeItem inTradeItem, List<TradeItem> inOfferItems)
	{	
		System.Action<UIWindow> callback = (UIWindow window) =>
		{
			UI_Window_Trade_Requested reqWin = window as UI_Window_Trade_Requested;
			if (reqWin)
			{
				UserInfo user = UserInfo.GetByUserName(inUserName);
				// The avatar is fetched when the user is unknown or has no loaded avatar data; the
				// reply arrives on "Network.ag".
				if (user == null || user.CurrentAvInfo == null || !user.CurrentAvInfo.HasData)
				{
					AvatarXtHandler.RequestAvatarGet(inUserName, false);
					MessageDispatcher.AddListener("Network.ag", reqWin.OnAvatarGet);
				}
				string sForm = SharedUtils.GetDisplayUserName(inUserName, inUserNameStatus);
				string msg =  LocalizationChartData.GetString("19021");
				string desc = string.Format(msg, sForm);
				reqWin.labelNotificationFromUser.text = desc;
				reqWin.labelFromUser.text = sForm;
				
				// Set before ClearTrades and AddItem, because AddItem reads it to size each tile.
				_itemCount = inOfferItems.Count;
				reqWin.ClearTrades();
				reqWin.SetTradeForItem(inTradeItem);
				
				foreach (TradeItem item in inOfferItems)
				{
					reqWin.AddItem(item);
				}
			}
		};
	
		// The window is loaded by a coroutine on SYBEVAN.instance. The callback fills it only once
		// it has loaded, and only if the loaded window is this type.
		SYBEVAN.instance.StartCoroutine(WindowManager.OpenBundledWindow("UI_Window_Trade_Requested", callback));
	}
	
	//-------------------------------------------------
	void OnAvatarGet(IMessage inMsg)
	{		
	}
	
	//-------------------------------------------------
	void OnTradeResponse(IMessage inMsg)
	{		
		Dbg.Log("OnTradeResponse");
		Close();
	}
}
