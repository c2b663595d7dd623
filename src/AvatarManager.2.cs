/*
 * Keeps a static registry of avatars keyed by user id, plus one DataItemsPositionIndex record per
 * user holding the indices of that user's data sets. The Create methods build an Avatar from
 * AvatarInfo unless CreateAvatar_Mock supplies one, run dependency injection, then register the
 * avatar in avatars and append its id to avatarIds. LoadAvatarDataSet and
 * LoadPlayerActorAttachIndex create or update records. FinalizeAvatarDataLoading updates records
 * further, switches special effects on and off in AvatarEffectsManager, and asks an already
 * registered avatar to rebuild from its data and gear sets. AvatarData is a separate plain holder.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;


public static partial class AvatarManager
{
	/// <summary>
	/// Create methods assign by UserId, so creating an avatar for an id already present replaces
	/// the old entry.
	/// </summary>
	public static Dictionary<int, AvatarBase> avatars = new Dictionary<int, AvatarBase>(67);

	/// <summary>
	/// One index record per user. The get*ForUserId methods return -1 when a user has no record,
	/// while a new record's fields start at 0, except specialEffectsIndex at -1.
	/// </summary>
	public static Dictionary<int, AvatarManager.DataItemsPositionIndex> DataSetIndicesByUserId = new Dictionary<int, AvatarManager.DataItemsPositionIndex>();

	/// <summary>
	/// Every Create call appends here, so creating the same user again adds a second copy of the id
	/// while avatars keeps one entry.
	/// </summary>
	private static List<int> avatarIds = new List<int>();

	/// <summary>
	/// Each getter checks ContainsKey first because the Dictionary indexer throws
	/// KeyNotFoundException for an absent key.
	/// </summary>
	public static int getIndexForUserId(int userId)
	{
		if (DataSetIndicesByUserId.ContainsKey(userId))
		{
			return DataSetIndicesByUserId[userId].avatarDataIndex;
		}
		return -1;
	}

	public static int getAccessoryIndexForUserId(int userId)
	{
		if (DataSetIndicesByUserId.ContainsKey(userId))
		{
			return DataSetIndicesByUserId[userId].avatarDataAccessoryIndex;
		}
		return -1;
	}

	public static int getPlayerActorAttachIndexForUserId(int userId)
	{
		if (DataSetIndicesByUserId.ContainsKey(userId))
		{
			return DataSetIndicesByUserId[userId].playerActorAttachIndex;
		}
		return -1;
	}

	public static int getGearIndexForUserId(int userId)
	{
		if (DataSetIndicesByUserId.ContainsKey(userId))
		{
			return DataSetIndicesByUserId[userId].avatarGearIndex;
		}
		return -1;
	}

	public static int getVisibleIndexForUserId(int userId)
	{
		if (DataSetIndicesByUserId.ContainsKey(userId))
		{
			return DataSetIndicesByUserId[userId].visibleIndex;
		}
		return -1;
	}

	/// <summary>
	/// Counts dictionary entries, so a replaced avatar is counted once.
	/// </summary>
	public static int debug_AvatarCount
	{
		get { return avatars.Count; }
	}

	/// <summary>
	/// Creates the record if it is absent. Only avatarDataIndex is set; every other index keeps its default.
	/// </summary>
	public static void LoadAvatarDataSet(int userId, int currentDataSetIndex)
	{
		if (DataSetIndicesByUserId.ContainsKey(userId))
		{
			DataSetIndicesByUserId[userId].avatarDataIndex = currentDataSetIndex;
		}
		else
		{
			DataSetIndicesByUserId[userId] = new AvatarManager.DataItemsPositionIndex();
			DataSetIndicesByUserId[userId].avatarDataIndex = currentDataSetIndex;
			DataSetIndicesByUserId[userId].avatarDataAccessoryIndex = 0;
		}
	}

	public static void FinalizeAvatarDataLoading(int userId, AvatarDataSet theCurrentSet, AvatarGearDataSet currentGearSet)
	{
		// The set index comes from the data set's own UserId through CmdBase.GetIndex, not from
		// the userId parameter; the gear index stays 0 when there is no gear set.
		int theSetIndex = CmdBase.GetIndex(theCurrentSet.info.UserId);
		int currentGearSetIndex = 0;
		if(currentGearSet != null)
		{
			currentGearSetIndex = CmdBase.GetIndex(currentGearSet.info.UserId);
		}

		// FullItemList is requested when either set's first accessory set has a null or empty item
		// map, or when no gear set is given; otherwise the request stays NoItemList. Example: a
		// data set with items and a null gear set still yields FullItemList.
		AvatarDataItemListRequest getItemRequest = AvatarDataItemListRequest.NoItemList;

			if (theCurrentSet != null)
			{
				var currAccessories = theCurrentSet.accessorySets[0];
				if (currAccessories.items_KeyToItem == null || currAccessories.items_KeyToItem.Count == 0 )
				{
					getItemRequest = AvatarDataItemListRequest.FullItemList;
				}
			}
			if (currentGearSet != null)
			{
				var currAccessories = currentGearSet.accessorySets[0];
				if (currAccessories.items_KeyToItem == null || currAccessories.items_KeyToItem.Count == 0 )
				{
					getItemRequest = AvatarDataItemListRequest.FullItemList;
				}
			}
			else
			{
				if (getItemRequest == AvatarDataItemListRequest.NoItemList)
				{
					getItemRequest = AvatarDataItemListRequest.FullItemList;            
				}
			}

		// For an existing record only specialEffectsIndex can change here; avatarDataIndex is left
		// as it was.
		if (DataSetIndicesByUserId.ContainsKey(userId))
		{
			DataItemsPositionIndex tempIndex = DataSetIndicesByUserId[userId];
			
			// Effects switch only for non-default eyes and a changed index. A record created
			// elsewhere holds -1 here, so no effect is deactivated on the first switch.
			if(theCurrentSet.info.hasNonDefaultEyes && theSetIndex != tempIndex.specialEffectsIndex)
			{
				// Example: a record with specialEffectsIndex 4 and a new non-default-eyes set at
				// index 7 turns effect 4 off, turns effect 7 on, and stores 7.
				if (tempIndex.specialEffectsIndex > -1)
				{
					AvatarSpecialEffects updateCImInactive = (AvatarSpecialEffects)AvatarEffectsManager.avatarSpecialEffects[tempIndex.specialEffectsIndex];
					updateCImInactive.isActive = false;
				}
				AvatarSpecialEffects cIm = (AvatarSpecialEffects)AvatarEffectsManager.avatarSpecialEffects[theSetIndex];
				cIm.isActive = true;
				tempIndex.specialEffectsIndex = theSetIndex;
			}
		}
        else
        {
            // A new record takes theSetIndex as its data index; without non-default eyes its
            // specialEffectsIndex stays -1.
            var newSet = new AvatarManager.DataItemsPositionIndex();
            newSet.avatarDataIndex = theSetIndex;
            newSet.avatarDataAccessoryIndex = 0;
            DataSetIndicesByUserId[userId] = newSet;
            if(theCurrentSet.info.hasNonDefaultEyes)
            {
				AvatarSpecialEffects cIm = (AvatarSpecialEffects)AvatarEffectsManager.avatarSpecialEffects[theSetIndex];
				cIm.isActive = true;
				DataSetIndicesByUserId[userId].specialEffectsIndex = theSetIndex;
			}
        }
        
        AvatarDataSet currentSet = theCurrentSet;
        
        // Only an avatar already registered under userId is rebuilt, using the item request chosen
        // above.
        if(currentSet != null)
        {
			if(avatars.ContainsKey(userId))
			{
				avatars[userId].getAvatarDataSetWithCurrentGearSet(theCurrentSet,
                                                                   currentGearSet,
                                                                   true,
                                                                   TutorialPeckController.nonLocalPeckAccessories,
                                                                   TutorialPeckController.nonLocalPeckAccessories_gearOverride,
                                                                   false,
                                                                   getItemRequest);
			}
		}
	}

	/// <summary>
	/// Finds the first set whose UserId matches and maps its CatalogId to an index, or -1 if none
	/// matches. This overload never creates a record, and on a mismatch it logs both values and
	/// keeps the old one. Example: a stored 3 and a found 5 log OLD:3, NEW:5, and the record stays
	/// 3.
	/// </summary>
	public static void FinalizeAvatarDataLoading(int userId, IEnumerable<AvatarDataSet> theCurrentSet)
	{
		int index = -1;
		foreach (AvatarDataSet set in theCurrentSet)
		{
			if (set.info.UserId == userId)
			{
				index = AvatarManager.AvatarDataUtil.GetIndex(set.info.CatalogId);
				break;
			}
		}

		if (DataSetIndicesByUserId.ContainsKey(userId))
		{
			if (  DataSetIndicesByUserId[userId].avatarDataIndex != index )
			{
				Debug.LogError( "AvatarDataIndex changed. Finalizing in two steps might be the issue?  OLD:" + DataSetIndicesByUserId[userId].avatarDataIndex + ", NEW:" + index );
			}
			else{
				DataSetIndicesByUserId[userId].avatarDataIndex = index;
			}
			return;
		}
	}

	/// <summary>
	/// A record created here holds the attach index, with every other field at its default,
	/// including avatarDataIndex 0.
	/// </summary>
	public static void LoadPlayerActorAttachIndex(int userId, int currentDataSetIndex)
	{
		if (DataSetIndicesByUserId.ContainsKey(userId))
		{
			DataSetIndicesByUserId[userId].playerActorAttachIndex = currentDataSetIndex;
		}
		else
		{
			DataSetIndicesByUserId[userId] = new AvatarManager.DataItemsPositionIndex();
			DataSetIndicesByUserId[userId].playerActorAttachIndex = currentDataSetIndex;
		}
	}

	/// <summary>
	/// Linear scan using case-sensitive ordinal string equality; Dictionary order is unspecified,
	/// so with duplicate names any matching avatar may be returned.
	/// </summary>
	public static AvatarBase GetAvatar(string userName)
	{
		foreach (KeyValuePair<int, AvatarBase> kvp in avatars)
		{
			if (kvp.Value.info.Name.Equals(userName))
			{
				return kvp.Value;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Returns null rather than throwing when the id is absent.
	/// </summary>
	public static AvatarBase GetAvatar(int userId)
	{
		if (avatars.ContainsKey(userId))
			return avatars[userId];
		return null;
	}

	public static AvatarBase CreateAvatar(string avatarId, AvatarInfo info, Vector3 position, Quaternion rotation)
	{
		return CreateAvatarNow(avatarId, info, position, rotation, null);
	}

	public static AvatarBase CreateAvatar(string avatarId, AvatarInfo info, Vector3 position, Quaternion rotation, System.Action<AvatarInfo> callBack)
	{
		return CreateAvatarNow(avatarId, info, position, rotation, callBack);
	}

	/// <summary>
	/// Dependency injection runs before the avatar is registered, and the method returns the entry
	/// registered under info.UserId.
	/// </summary>
	public static AvatarBase CreateAvatarNow(string avatarCatalogId, AvatarInfo info, Vector3 position, Quaternion rotation, System.Action<AvatarInfo> callBack)
	{
		AvatarBase avatar;
		if ((avatar = CreateAvatar_Mock(info, position, rotation, callBack)) == null)
		{
			avatar = new Avatar();
			((Avatar)avatar).ApplyAvatarInfo(info);
			((Avatar)avatar).avatarCatalogId = avatarCatalogId;
		}
		avatar.MyCallBack = callBack;
		DependencyInjector.InitializeInstance(avatar);
		avatars[info.UserId] = avatar;
		AvatarManager.avatarIds.Add(info.UserId);
		return avatars[info.UserId];
	}

	/// <summary>
	/// Same flow as CreateAvatarNow, with zero position, identity rotation, no catalog id and no
	/// callback.
	/// </summary>
	public static AvatarBase CreateAvatar(AvatarInfo info)
	{
		AvatarBase avatar;
		if ((avatar = CreateAvatar_Mock(info, Vector3.zero, Quaternion.identity, null)) == null)
		{
			avatar = new Avatar();
			((Avatar)avatar).ApplyAvatarInfo(info);
			((Avatar)avatar).avatarCatalogId = null;
		}
		avatar.MyCallBack = null;
		DependencyInjector.InitializeInstance(avatar);
		avatars[info.UserId] = avatar;
		AvatarManager.avatarIds.Add(info.UserId);
		return avatars[info.UserId];
	}

	public static AvatarBase CreateAvatar(AvatarInfo info, Vector3 position, Quaternion rotation)
	{
		return CreateAvatar(info, position, rotation, null);
	}

	/// <summary>
	/// Same flow as CreateAvatarNow, except that a newly built Avatar gets no catalog id.
	/// </summary>
	public static AvatarBase CreateAvatar(AvatarInfo info, Vector3 position, Quaternion rotation, System.Action<AvatarInfo> callBack)
	{
		AvatarBase avatar;
		if ((avatar = CreateAvatar_Mock(info, position, rotation, callBack)) == null)
		{
			avatar = new Avatar();
			((Avatar)avatar).ApplyAvatarInfo(info);
			((Avatar)avatar).avatarCatalogId = null;
		}
		
		avatar.MyCallBack = callBack;
		DependencyInjector.InitializeInstance(avatar);
		avatars[info.UserId] = avatar;
		AvatarManager.avatarIds.Add(info.UserId);
		return avatars[info.UserId];
	}

	/// <summary>
	/// All indices start at 0 except specialEffectsIndex, which starts at -1. The getters signal a missing record with -1 instead.
	/// </summary>
	public class DataItemsPositionIndex	{
		public int avatarDataIndex = 0;
		public int avatarDataAccessoryIndex = 0;
		
		public int playerActorAttachIndex = 0;
        
        public int avatarGearIndex = 0;
        
        public int visibleIndex = 0;
        
        public int specialEffectsIndex = -1;
		
		/// <summary>
		/// Lists four indices separated by spaces and leaves out avatarGearIndex and
		/// specialEffectsIndex; a fresh record prints 0 0 0 0.
		/// </summary>
		public override string ToString()
		{
			return this.avatarDataIndex + " " + this.avatarDataAccessoryIndex + " " + this.playerActorAttachIndex +
                " " + this.visibleIndex;
		}
	}

}

/// <summary>
/// Plain holder with no validation; a new instance has UserId -1 and status Offline.
/// </summary>
public class AvatarData
{
	// private backing fields
	private int userId = -1;
	private string name;
	private AvatarGetStatus status = AvatarGetStatus.Offline;
	private int adminLevel;
	private StringBuilder searchTerm = new StringBuilder(1024);

	public int UserId									{get { return this.userId; }						set{ this.userId = value; }}
	public string Name									{get { return this.name; }						set{ this.name = value; }}
	public AvatarGetStatus Status						{get { return this.status; }						set{ this.status = value; }}
	public int AdminLevel								{get { return this.adminLevel; }					set{ this.adminLevel = value; }}

	/// <summary>
	/// The getter hands out the builder itself, so callers change this object's search term in
	/// place.
	/// </summary>
	public StringBuilder SearchTerm						{get { return this.searchTerm; }					set{ this.searchTerm = value; }}
}
