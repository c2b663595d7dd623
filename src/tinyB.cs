/*
 * Defines the item-record hierarchy. Every record carries a def, inventory records add the
 * account-specific instance index, and purchased records add currency and cost. Subtypes add four
 * color IDs, a value with a timestamp, or progress. Avatar accessories also track, per
 * environment, which avatars wear them, using one bit per avatar inventory index in 32-bit masks.
 */
using UnityEngine;
using System;

public class ItemInfo
{
	public BaseDef def;	// the corresponding def object for the item
}

public class InventoryItemInfo : ItemInfo
{
	public int 		invIndex;  	// the id for the item that the user has on their account (a specific instance)
								// Can be used with the "def" to fetch the correct image, etc
}

public class PurchasedItemInfo : InventoryItemInfo
{
	public CurrencyType currency;
	public int cost;
}

public class UserVarInfo : ItemInfo
{
	public string value; 
	public double timeStamp;
}

public class DenAccessoryInfo : PurchasedItemInfo
{
	public string color1DefID;
	public string color2DefID;
	public string color3DefID;
	public string color4DefID;
}

public class AvatarAccessoryInfo : PurchasedItemInfo
{
	/// <summary>
	/// Bit n set means the avatar with inventory index n has this accessory equipped on land; the
	/// ocean mask works the same way.
	/// </summary>
	private UInt32	_landEquippedFlags = 0;
	private	UInt32	_oceanEquippedFlags = 0;
	
	public string color1DefID;
	public string color2DefID;
	public string color3DefID;
	public string color4DefID;
	
	public UInt32 EquippedFlags { get { return _landEquippedFlags; } }
	public UInt32 OceanEquippedFlags { get { return _oceanEquippedFlags; } }
	
	public void SetEquipped(int inAvInvIndex, EnvironmentType inEnvType, bool inSet)
	{
		switch(inEnvType)
		{
		case EnvironmentType.Land:
			// For example, index 3 sets bit 1 << 3 = 8, and unsetting ANDs the mask with ~8;
			// environment types other than Land and Ocean change neither mask.
			if (inSet)	_landEquippedFlags |= (UInt32)(1 << inAvInvIndex);		// set
			else		_landEquippedFlags &= (UInt32)~(1 << inAvInvIndex);		// unset
			break;
		case EnvironmentType.Ocean:
			if (inSet)	_oceanEquippedFlags |= (UInt32)(1 << inAvInvIndex);		// set
			else		_oceanEquippedFlags &= (UInt32)~(1 << inAvInvIndex);		// unset
			break;
		}
		
	}
	
	/// <summary>
	/// Reads the same bit that SetEquipped writes and returns false for environment types other
	/// than Land and Ocean.
	/// </summary>
	public bool IsEquipped(int inAvInvIndex, EnvironmentType inEnvType)
	{
		switch(inEnvType)
		{
		case EnvironmentType.Land:	return (_landEquippedFlags & ((UInt32)1 << inAvInvIndex)) != 0;
		case EnvironmentType.Ocean:	return (_oceanEquippedFlags & ((UInt32)1 << inAvInvIndex)) != 0;
		}
		
		return false;
	}
	
	public void SetEquippedFlags(UInt32 inLandEquippedFlags, UInt32 inOceanEquippedFlags)
	{
		_landEquippedFlags = inLandEquippedFlags;
		_oceanEquippedFlags = inOceanEquippedFlags;
	}
	
	/// <summary>
	/// Sets every bit in both masks, so IsEquipped then reports true for any index in either
	/// environment.
	/// </summary>
	public void SetEquippedForOtherUser()
	{
		_landEquippedFlags = UInt32.MaxValue;
		_oceanEquippedFlags = UInt32.MaxValue;
	}
}

public class EyeAndPatternItemInfo : PurchasedItemInfo
{
}

public class DenRoomItemInfo : PurchasedItemInfo
{
}

public class AvatarItemInfo : PurchasedItemInfo
{
}

public class AchievementInfo : ItemInfo
{
	public int progress; 
}
