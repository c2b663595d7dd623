/*
 * Parses gift records out of a flat string array. A cursor passed by reference is advanced past
 * each token, so the caller's index ends just after the record. Create reads the inventory type
 * token first and picks a subclass by that type. It then has Read consume the common fields and
 * any subclass extras in a fixed order. Read also looks up the item's def in chart data for the
 * inventory types it handles and sets it to null for the rest.
 */
using UnityEngine;

public class GiftInfo
{
	public GiftInfo()
	{
	}
	
	/// <summary>
	/// Unlike Create, this does not read a type token; itemInvType is still at its default when
	/// Read runs, so the def lookup is chosen by that default.
	/// </summary>
	public GiftInfo(string[] inData, ref int inStartIndex)
	{
		Read(inData, ref inStartIndex);
	}
	
	public InventoryType	itemInvType { get; protected set; }						// type of item gifted if valid
	public string			itemDefId { get; protected set; }						// if this is a valid gift item, def ID of the item
	public int				id { get; protected set; }								// gift ID
	public GiftFromType		fromType { get; protected set; }						// type of gift (from event, minigame, user, etc)
	public int				fromId { get; protected set; }							// id of object which gifted this gift (userId for GH_UserGift, eventObjectId for GH_EventGift, minigameId for GH_MinigameGift);
	public int				itemInvId { get; protected set; }						// inventory id of item gifted, 0 if not redeemed	
	public bool				isRedeemed { get { return itemInvId > 0; } }
	public string			color1DefId { get; protected set; }						// Clothing and DenItemGifts
	public string			color2DefId { get; protected set; }						// Clothing and DenItemGifts
	public string			color3DefId { get; protected set; }						// Clothing and DenItemGifts
	public string			color4DefId { get; protected set; }						// Clothing and DenItemGifts	
	public BaseDef itemDef { get; protected set; }
	
	/// <summary>
	/// Tokens per record: type, def ID, gift ID, from-type, from-ID, inventory ID, then four colors
	/// for clothing or den items, or one amount for currency. For example, a currency record
	/// starting at index 0 leaves the cursor at 7.
	/// </summary>
	public static GiftInfo Create(string[] inData, ref int inStartIndex)
	{
		GiftInfo	info = null;
		InventoryType	type = (InventoryType)(int.Parse(inData[inStartIndex++]));
		
		switch(type)
		{
		case InventoryType.AvatarAccessory:	info = new ClothingGiftInfo();
			break;
		case InventoryType.DenAccessory:	info = new DenItemGiftInfo();
			break;
		case InventoryType.Currency:		info = new CurrencyGiftInfo();
			break;
		default:							info = new GiftInfo();
			break;
		}
		
		if (info != null)
		{
			info.itemInvType = type;
			info.Read(inData, ref inStartIndex);
		}
		
		return info;
	}
	
	/// <summary>
	/// itemInvType must be set before this runs, because it chooses which chart supplies itemDef. A
	/// parse failure throws after the cursor and any earlier fields have already been updated.
	/// </summary>
	public virtual void Read(string[] inData, ref int inStartIndex)
	{
		itemDefId = inData[inStartIndex++];
		id = int.Parse(inData[inStartIndex++]);
		fromType = (GiftFromType)(int.Parse(inData[inStartIndex++]));
		fromId = int.Parse(inData[inStartIndex++]);
		itemInvId = int.Parse(inData[inStartIndex++]);
		
		switch(itemInvType)
		{
		case InventoryType.DenAccessory:
			itemDef = ChartDataObject<DenAccessoryDef, DenAccessoryChartData>.GetDefWithDefID(itemDefId, true);
			break;
		case InventoryType.AvatarAccessory:
			itemDef = ChartDataObject<AvatarAccessoryDef, AvatarAccessoryChartData>.GetDefWithDefID(itemDefId, true);
			break;
		case InventoryType.DenRoom:
			itemDef = ChartDataObject<DenDef, DenChartData>.GetDefWithDefID(itemDefId, true);
			break;
		case InventoryType.Avatar:
			itemDef = ChartDataObject<AvatarDef, AvatarChartData>.GetDefWithDefID(itemDefId, true);
			break;
		case InventoryType.EBook:
			itemDef = ChartDataObject<EBookDef, EBookChartData>.GetDefWithDefID(itemDefId, true);
			break;
		default:
			itemDef = null;
			break;
		}
	}
}

public class ClothingGiftInfo : GiftInfo
{
	public ClothingGiftInfo()
	{
	}
	
	/// <summary>
	/// Colors are read after the base fields, so the four color tokens must follow the inventory ID
	/// token.
	/// </summary>
	public override void Read(string[] inData, ref int inStartIndex)
	{
		base.Read(inData, ref inStartIndex);
		
		color1DefId = inData[inStartIndex++];
		color2DefId = inData[inStartIndex++];
		color3DefId = inData[inStartIndex++];
		color4DefId = inData[inStartIndex++];
	}
}

public class DenItemGiftInfo : GiftInfo
{
	public DenItemGiftInfo()
	{
	}
	
	public override void Read(string[] inData, ref int inStartIndex)
	{
		base.Read(inData, ref inStartIndex);
		
		color1DefId = inData[inStartIndex++];
		color2DefId = inData[inStartIndex++];
		color3DefId = inData[inStartIndex++];
		color4DefId = inData[inStartIndex++];
	}
}

public class CurrencyGiftInfo : GiftInfo
{
	public CurrencyGiftInfo()
	{
	}
	
	public int	amount { get; protected set; }
	
	public override void Read(string[] inData, ref int inStartIndex)
	{
		base.Read(inData, ref inStartIndex);
		
		amount = int.Parse(inData[inStartIndex++]);
	}
	
	/// <summary>
	/// Builds a gift without parsing, with id -1 and no def ID, def or inventory ID, so isRedeemed
	/// stays false.
	/// </summary>
	public static CurrencyGiftInfo CreateLocal(int inAmount, GiftFromType inFrom = GiftFromType.Minigame)
	{
		CurrencyGiftInfo	info = new CurrencyGiftInfo();	
		info.id = -1;
		info.fromType = inFrom;
		info.amount = inAmount;	
		info.itemInvType = InventoryType.Currency;
		return info;
	}
}
