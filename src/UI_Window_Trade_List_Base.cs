/*
 * Holds the scrolling grid of trade item tiles that the trade list windows share. Items enter
 * through the public AddTradeItem, which checks a configured cap and whether the item can be
 * traded. Clicking an assigned tile removes it and hands the item back to the open trade window's
 * inventory. Subclasses react to both changes through the OnTradeItemAdded and OnTradeItemRemoved
 * hooks, and MUpdate shows the empty-state group whenever the list has no items.
 */
using UnityEngine;
using System.Collections.Generic;

[ManagedBehaviourManager("WindowManager")]
public class UI_Window_Trade_List_Base : ManagedBehaviour
{
	[RootSelector("Max Trade Items", "GlobalChartData", false, false)]
	public string MaxTradeItemsDefId;

	[RootSelector("Trade Limit Error", "LocalizationChartData", false, false)]
	public string MaxTradeItemsErrorDefId;
	
	public UI_Trade_Item tradeItemPrefab;
	
	public UIScrollView scrollView;
	public UIGrid grid;
	public GameObject groupNoItems;
	public UILabel labelItemCount;

	protected Camera mainCamera;
	
	/// <summary>
	/// Decremented before each add, so added tiles get unique names counting down: first 9999, then
	/// 9998.
	/// </summary>
	private int _tradeItemNumber = 10000;
	
	/// <summary>
	/// Stays 0 when MStart finds no configured def, and then AddTradeItem rejects every item
	/// because Count &gt;= 0 is always true.
	/// </summary>
	protected int _maxTradeItems;
	
	private List<UI_Trade_Item> _tradeItems = new List<UI_Trade_Item>();
	public List<UI_Trade_Item> tradeItems
	{
		get
		{
			return _tradeItems;
		}
	}
	
	//-------------------------------------------------
	public override void MStart()
	{
		base.MStart();
		GlobalDef def = ChartDataObject<GlobalDef, GlobalChartData>.GetDefWithDefID(MaxTradeItemsDefId, true);
		if (def != null)
		{
			_maxTradeItems = def.intValue;
		}
	}
	
	//-------------------------------------------------
	public override void MOnEnable()
	{
		base.MOnEnable();
	}

	//-------------------------------------------------
	public override void MOnDisable()
	{
		base.MOnDisable();
	}

	//-------------------------------------------------
	public override void MUpdate()
	{
		base.MUpdate();

		SharedUtils.SetActiveUI(groupNoItems, tradeItems.Count <= 0);
	}

	//-----------------------------------------------
	protected void OnTradeItemClicked(UI_Trade_Item inItem)
	{
		if (inItem.assigned)
			RemoveItem(inItem);
	}

	//-----------------------------------------------
	// used to add from the trade window
	//-----------------------------------------------	
	public bool AddTradeItem(PurchasedItemInfo inItem, UI_Trade_Item.Mode inMode)
	{
		// The cap check comes first: with a cap of 6 and six tiles shown, the seventh add shows
		// the limit popup and returns false before tradability is checked.
		if (tradeItems.Count >= _maxTradeItems)
		{
			string body = LocalizationChartData.GetString(MaxTradeItemsErrorDefId);
			WindowManager.QueuePopupOK(body, LocalizationChartData.GetString("18154"));
			return false;
		}

		PurchasableDef pDef = inItem.def as PurchasableDef;
		if (pDef == null || !pDef.canTrade)
		{
			WindowManager.QueuePopupOK(LocalizationChartData.GetString("21820"), LocalizationChartData.GetString("18154"));
			return false;
		}
		
		AddTradeItem(TradeItem.CreateFromInfo(inItem), UI_Trade_Item.Mode.Edit);
		return true;
	}

	//-----------------------------------------------
	private void AddTradeItem(TradeItem inItem, UI_Trade_Item.Mode inMode)
	{
		_tradeItemNumber--;

		UI_Trade_Item item = SharedUtils.Instance(tradeItemPrefab) as UI_Trade_Item;
		
		tradeItems.Add(item);
		
		item.transform.parent = grid.transform;
		item.transform.localPosition = SharedUtils.Zero;
		item.transform.localScale = SharedUtils.One;
		item.transform.localRotation = SharedUtils.Identity;
		
		item.name = _tradeItemNumber.ToString();
	
		item.mode = inMode;
		// Clicks go to OnTradeItemClicked, which removes the tile only while it is assigned.
		item.SetListener(OnTradeItemClicked);
		item.SetAssigned(inItem);
		OnTradeItemAdded (item);
		grid.repositionNow = true;
		// Invoke finds ResetScroll by its name, so renaming that method silently stops the delayed
		// scroll reset.
		Invoke ("ResetScroll", 0.1f);
	}

	protected virtual void OnTradeItemAdded(UI_Trade_Item inItem)
	{
	}

	void ResetScroll()
	{
		Dbg.LogError("ResetScroll On TradeList");
		scrollView.ResetPosition ();
	}

	//-----------------------------------------------
	public void RemoveItem(UI_Trade_Item inItem)
	{
		_tradeItems.Remove(inItem);
		// Unity defers Destroy to the end of the frame, so the hook and the trade window lookup
		// below can still read inItem and its item data.
		GameObject.Destroy(inItem.gameObject);
		
		grid.repositionNow = true;
		OnTradeItemRemoved(inItem);

		UI_Window_Trade _tradeWin = WindowManager.GetWindow("UI_Window_Trade") as UI_Window_Trade;
		if (_tradeWin)
		{
			// The removed item goes back to the trade window's inventory. It is looked up by
			// inventory index among avatar accessories or, for every other type, among den
			// accessories.
			bool isAcc = inItem.item.type == TradeItemType.AvatarAccessory;
			int avIndex = inItem.item.invIndex;

			if (isAcc)
				_tradeWin.AddItem(UserInfo.Me.User.GetAvatarAccessoryByInvIndex(avIndex));
			else
				_tradeWin.AddItem(UserInfo.Me.GetDenAccessoryByInvIndex(avIndex));
		}
		
		scrollView.ResetPosition();
	}

	protected virtual void OnTradeItemRemoved(UI_Trade_Item inItem)
	{
	}
}
