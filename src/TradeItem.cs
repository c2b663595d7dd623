/*
 * Describes an inventory item offered in a trade: its kind, def ID, inventory index and four color
 * def IDs. An item is built either field by field through the full constructor or from a
 * purchased-item record through CreateFromInfo. CreateFromInfo always copies the def ID and
 * inventory index, and copies the colors only when the record is an avatar or den accessory.
 */
using UnityEngine;

public class TradeItem
{
	public TradeItemType	type;
	public string		defId;
	public int			invIndex;
	public string		color1DefID;
	public string		color2DefID;
	public string		color3DefID;
	public string		color4DefID;
	
	public TradeItem()
	{
	}
	
	public TradeItem(TradeItemType inType, string inDefID, int inInvIndex, string inColor1DefID, string inColor2DefID, string inColor3DefID, string inColor4DefID)
	{
		type = inType;
		defId = inDefID;
		invIndex = inInvIndex;
		color1DefID = inColor1DefID;
		color2DefID = inColor2DefID;
		color3DefID = inColor3DefID;
		color4DefID = inColor4DefID;
	}
	
	/// <summary>
	/// For any other PurchasedItemInfo subtype, type stays at its enum default and all four color
	/// IDs stay null.
	/// </summary>
	public	static TradeItem CreateFromInfo(PurchasedItemInfo inInfo)
	{
		TradeItem	item = new TradeItem();
		item.defId =  inInfo.def.defID;
		item.invIndex = inInfo.invIndex;
		
		AvatarAccessoryInfo a = inInfo as AvatarAccessoryInfo;
		if (a != null)
		{
			item.type = TradeItemType.AvatarAccessory;
			item.color1DefID = a.color1DefID;
			item.color2DefID = a.color2DefID;
			item.color3DefID = a.color3DefID;
			item.color4DefID = a.color4DefID;
		}
		else
		{
			DenAccessoryInfo d = inInfo as DenAccessoryInfo;
			if (d != null)
			{
				item.type = TradeItemType.DenAccessory;
				item.color1DefID = d.color1DefID;
				item.color2DefID = d.color2DefID;
				item.color3DefID = d.color3DefID;
				item.color4DefID = d.color4DefID;
			}
		}
		
		return item;
	}
}
