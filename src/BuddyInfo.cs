/*
 * Pairs a UserInfo with an online status for one buddy, and BuddyEvent carries a single BuddyInfo.
 * Both read user names through the wrapped UserInfo on each access, so they reflect its current
 * name rather than a stored copy.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/*
================================================================
BuddyInfo - a BuddyInfo is a description of a single user
================================================================
*/
[Serializable]
public class BuddyInfo
{
	private UserInfo _userInfo;

	// Data...
	private OnlineStatus onlineStatus;

	public string currentAvatarName;

	public long currentAvatarDbId;

    public int numDaysSinceLastLogin;
	
	// Getters
	public bool IsOnline { get {return (onlineStatus == OnlineStatus.ONLINE);} private set{onlineStatus = value? OnlineStatus.ONLINE: OnlineStatus.OFFLINE_ACTIVE;}}
	public UserInfo UserInfo { get { return _userInfo; } }
	/// <summary>
	/// Passing true asks GetUserName for the moderated form of the same name.
	/// </summary>
	public string UserName { get { return UserInfo.GetUserName(); } }
	public string moderatedUserName { get { return UserInfo.GetUserName(true); } }

	public BuddyInfo(UserInfo inUserInfo, OnlineStatus inOnlineStatus)
	{
		//Set Buddy Info
		_userInfo = inUserInfo;
		this.onlineStatus = inOnlineStatus;
	}

	/// <summary>
	/// Any false becomes OFFLINE_ACTIVE. The private IsOnline setter maps values the same way, so
	/// IsOnline is true only for ONLINE.
	/// </summary>
	public void SetOnlineStatus(bool isOnline)
	{
		if (isOnline)
		{
			onlineStatus = OnlineStatus.ONLINE;
		}
		else
		{
			onlineStatus = OnlineStatus.OFFLINE_ACTIVE;
		}
	}
}

public struct BuddyEvent
{
	public BuddyInfo buddy;
	public string userName { get { return buddy.UserInfo.GetUserName(); } }

	public BuddyEvent(BuddyInfo inBuddy)
	{
		buddy = inBuddy;
	}
}
