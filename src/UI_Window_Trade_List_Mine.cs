/*
 * Shows the current user's saved trade items and records edits in two pending lists instead of
 * changing the saved list at once. Adding or removing a tile cancels the opposite pending entry,
 * and it queues a new entry only when the change differs from the saved list. On disable the
 * pending changes are applied to the user's saved trade items, sent in one request, then cleared.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ManagedBehaviourManager("WindowManager")]
public class UI_Window_Trade_List_Mine : UI_Window_Trade_List_Base
{
	protected List<TradeItem> _itemsToAdd = new List<TradeItem>();
	protected List<TradeItem> _itemsToRemove = new List<TradeItem>();
	
	public override void OnEnable()
	{
		base.OnEnable();
		
		// The coroutine runs on SYBEVAN.instance, so its lifetime follows that object rather than
		// this list.
		SYBEVAN.instance.StartCoroutine(Fill());
	}
	
	public override void MOnDisable()
	{
		// Example: the saved list is [A] and the user removes A, then adds it again. The add
		// cancels the pending removal and, since A is saved, queues nothing, so no request is
		// sent.
		for (int i = 0; i < _itemsToAdd.Count; i++)
			UserInfo.Me.User.tradeItems.Add(_itemsToAdd[i]);
		
		for (int i = 0; i < _itemsToRemove.Count; i++)
			UserInfo.Me.User.tradeItems.Remove(UserInfo.Me.User.tradeItems.Find(t => t.type == _itemsToRemove[i].type && t.invIndex == _itemsToRemove[i].invIndex));

		bool sendMessage = _itemsToAdd.Count > 0 || _itemsToRemove.Count > 0;

		if (sendMessage)
			TradeXtHandler.RequestSetTrade(_itemsToAdd, _itemsToRemove);

		_itemsToAdd.Clear();
		_itemsToRemove.Clear();

		base.MOnDisable();
	}
	
	protected override void OnTradeItemAdded(UI_Trade_Item inItem)
	{
		base.OnTradeItemAdded(inItem);
		
		if (_itemsToRemove.Contains(inItem.item))
			_itemsToRemove.Remove(inItem.item);
		
		int i = 0;
		for (; i < UserInfo.Me.User.tradeItems.Count; i++)
		{
			if (UserInfo.Me.User.tradeItems[i].type == inItem.item.type &&
			    UserInfo.Me.User.tradeItems[i].invIndex == inItem.item.invIndex)
			{
				break;
			}
		}
		// The loop ran to the end only when no saved item matches by type and inventory index.
		if (i >= UserInfo.Me.User.tradeItems.Count)
		{
			if (_itemsToAdd.Contains(inItem.item) == false)
				_itemsToAdd.Add(inItem.item);
		}

		scrollView.ResetPosition();
	}
	
	protected override void OnTradeItemRemoved(UI_Trade_Item inItem)
	{
		base.OnTradeItemRemoved(inItem);
		
		if (_itemsToAdd.Contains(inItem.item))
			_itemsToAdd.Remove(inItem.item);
		
		int i = 0;
		for (; i < UserInfo.Me.User.tradeItems.Count; i++)
		{
			// Both type and invIndex are compared here, as in the add path.
			if (UserInfo.Me.User.tradeItems[i].type == inItem.item.type &&
			    UserInfo.Me.User.tradeItems[i].invIndex == inItem.item.invIndex)
			{
				break;
			}
		}
		if (i < UserInfo.Me.User.tradeItems.Count)
		{
			if (_itemsToRemove.Contains(inItem.item) == false)
				_itemsToRemove.Add(inItem.item);
		}
		
		scrollView.ResetPosition();
	}

	protected virtual IEnumerator Fill()
	{
		if (UserInfo.Me.User != null && UserInfo.Me.User.tradeItems != null)
		{
			// remove from the grid
			for (int i = 0; i < grid.transform.childCount; i++)
			{
				Transform child = grid.transform.GetChild(i);
				GameObject.Destroy(child.gameObject);
			}
			
			// clear the list
			tradeItems.Clear();
			
			for (int i = 0; i < UserInfo.Me.User.tradeItems.Count; i++)
			{
				PurchasableDef purchaseDef = SharedUtils.GetPurchasableDefFromDefID(UserInfo.Me.User.tradeItems[i].defId);
				// Items with no def or an IAP def are logged and not shown, but they stay in the
				// user's saved list.
				if(purchaseDef == null)
				{
					Dbg.LogError("purchaseDef is NULL for: " + this.gameObject.name);
				}
				else if(purchaseDef.isIAP == true)
				{
					Dbg.LogError("Removing: " + purchaseDef.defName + ". It is an IAP");
				}
				else
				{
					
					TradeItem tItem = UserInfo.Me.User.tradeItems[i];
					UI_Trade_Item item = SharedUtils.Instantiate(tradeItemPrefab);
					
					tradeItems.Add(item);
					
					item.transform.parent = grid.transform;
					item.transform.localPosition = SharedUtils.Zero;
					item.transform.localScale = SharedUtils.One;
					item.transform.localRotation = SharedUtils.Identity;
					
					item.mode = UI_Trade_Item.Mode.Edit;
					
					// Names count down by index: the first item is "1000", the second "999".
					int indx = 1000 - i;
					item.name = indx.ToString();
					
					item.SetListener(OnTradeItemClicked);
					item.SetAssigned(tItem);
				}
			}
			
			grid.repositionNow = true;
			
			// Waits one frame and then for the end of the next, so the scroll reset runs after the
			// new tiles have been through a frame.
			yield return null;
			yield return new WaitForEndOfFrame();
			scrollView.ResetPosition();				
		}
	}
}
