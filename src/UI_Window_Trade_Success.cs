/*
 * Shows the items received in a finished trade. Open loads the popup as a bundle, and its callback
 * stores the item count in a static field and adds one tile per item, sized by that count. Closing
 * destroys the tiles so the next opening starts empty.
 */
using UnityEngine;
using System.Collections.Generic;
using FENSANOR.NGUI;

public class UI_Window_Trade_Success : UIWindow
{
	public UI_Trade_Item tradeItemPrefab;
	public UIGrid itemsParent;

	static int _itemCount;
	
	protected override void OnClose()
	{
		base.OnClose();
		
		foreach (Transform t in itemsParent.transform)
		{
			Destroy(t.gameObject);
		}
	}

	//-------------------------------------------------
	public void BtnClicked_OK()
	{
		WindowManager.CloseWindow("UI_Window_Trade");

		Close();
	}

	//-------------------------------------------------
	public void AddItem(TradeItem inTradeItem)
	{
		UI_Trade_Item item = SharedUtils.Instance(tradeItemPrefab) as UI_Trade_Item;
		
		item.transform.parent = itemsParent.transform;
		item.transform.localPosition = SharedUtils.Zero;
		item.transform.localScale = SharedUtils.One;
		item.transform.localRotation = SharedUtils.Identity;

		// Moves the tile onto the grid's layer so it shares the layer of the rest of the popup.
		TransExtensions.SetLayer(item.transform, itemsParent.gameObject.layer);
		
		item.mode = UI_Trade_Item.Mode.NoButton;
		
		// 1 item gives scale 0.9 and 400-wide cells, 2 give 0.7 and 400, and any other count gives
		// 0.5 and 300.
		if(_itemCount == 1)
		{
			item.inventoryItemScale = 0.9f;
			itemsParent.cellWidth = 400;
		}
		else if (_itemCount == 2)
		{
			item.inventoryItemScale = 0.7f;
			itemsParent.cellWidth = 400;
		}
		else
		{
			item.inventoryItemScale = 0.5f;	
			itemsParent.cellWidth = 300;
		}
		
		item.SetAssigned(inTradeItem);
		
		itemsParent.repositionNow = true;
	}
	
	//-------------------------------------------------
	public static void Open(List<TradeItem> inItems)
	{
		System.Action<UIWindow> callback = (UIWindow window) =>
		{
			// The window is looked up by name rather than taken from the callback argument.
			UI_Window_Trade_Success tSucc = WindowManager.GetWindow("UI_Popup_Trade_Success") as UI_Window_Trade_Success;
			if (tSucc)
			{
				_itemCount = inItems.Count;
				
				foreach (TradeItem item in inItems)
				{
					tSucc.AddItem(item);
				}
			}
		};
	
		SYBEVAN.instance.StartCoroutine(WindowManager.OpenBundledWindow("UI_Popup_Trade_Success", callback));
	}
}
