/*
 * One daily gift entry: the month and day it applies to, the user variable bit that records
 * redemption, and its gem and accessory rewards.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DailyGiftDef : BaseDef 
{
	public int month;
	public int day;
	public string userVarDefId;
	public int userVarBit;

	public List<string> defNames = new List<string>();

	public int gems;
	public string avatarAccessoryDefId;
	public string denAccessoryDefId;

	public override void LoadEntry()
	{
		base.LoadEntry();
		// Date must read month/day; "12/25" gives month 12 and day 25, while a value without '/'
		// or with non-numeric parts throws during parsing.
		string[] date = LoadString("Date").Split('/');
		month = int.Parse(date[0]);
		day = int.Parse(date[1]);
		userVarDefId = LoadString ("UserVar");
		userVarBit = LoadInt("UserVarBit");
		defNames = LoadStringList("DefNames");
        gems = LoadInt("Gems");
		avatarAccessoryDefId = LoadString("AvatarAccessory");
		denAccessoryDefId = LoadString("DenAccessory");
	}
		
	/// <summary>
	/// The year is ignored, so the entry matches that day in every year.
	/// </summary>
	public bool IsToday { get { return day == SharedUtils.GetDate().Day && month == SharedUtils.GetDate().Month; } }
    /// <summary>
    /// Redemption is read from the current user's stored bit rather than kept on this def.
    /// </summary>
    public bool IsRedeemed { get { return UserInfo.Me.GetUserVarBit(userVarDefId, userVarBit); } }
}
