/*
 * Spin outcome record: prize chest def ID, chest type, gem count and gift IDs.
 */
using UnityEngine;

public class SpinResult
{
	public string prizeChestDefId;
	public EChestType chestType;
	public int gems;	
	public int[] giftIds;
}
