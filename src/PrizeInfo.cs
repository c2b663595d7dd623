/*
 * Plain data holder: a prize def ID with chest index, type and contents.
 */
using System;

public class PrizeInfo
{
	public String prizeDefId;
	public int chestIndex;
	public int chestType;
	public String chestContents;
}
