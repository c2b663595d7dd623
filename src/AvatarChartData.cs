/*
 * Holds the avatar defs and lazily builds lists from list defs referenced by fixed IDs: avatars
 * for account creation, avatars in the shop, and dynamically loaded animation bundle IDs with
 * their paths. Each list is built on first read and cached for the life of the instance.
 * GetRandomAvailableAvatarDef filters the shop list by calendar availability, caches that result
 * and draws one entry at random.
 */
using System;
using System.Collections.Generic;

public class AvatarChartData : ChartDataObject<AvatarDef, AvatarChartData>
{
	[NonSerialized]
	private List<AvatarDef> _avatarAccountCreationList;

	[NonSerialized]
	private List<AvatarDef> _avatarAccountShopList;

	[NonSerialized]
	private List<string> _avatarWorldDynamicallyLoadedAnimationPaths;

	[NonSerialized]
	private List<BundleIDDef> _avatarWorldDynamicallyLoadedAnimations;

	private List<AvatarDef> _availableAvatarDefs;

	public override string BundleRoot
	{
		get
		{
			return "Avatars/";
		}
	}

	public List<AvatarDef> AvatarAccountCreationList
	{
		get
		{
			if (_avatarAccountCreationList == null)
			{
				// Resolved through instance.defIDDict, so the chart must be loaded before first
				// access; a null result is rebuilt on the next read.
				_avatarAccountCreationList = ListChartData.GetGenericListWithDefID<AvatarDef>(instance.defIDDict, "18724");
			}
			return _avatarAccountCreationList;
		}
	}

	public List<AvatarDef> AvatarAccountShopList
	{
		get
		{
			if (_avatarAccountShopList == null)
			{
				_avatarAccountShopList = ListChartData.GetGenericListWithDefID<AvatarDef>(instance.defIDDict, "18723");
			}
			return _avatarAccountShopList;
		}
	}

	public List<string> AvatarWorldDynamicallyLoadedAnimationPaths
	{
		get
		{
			if (_avatarWorldDynamicallyLoadedAnimationPaths == null)
			{
				_avatarWorldDynamicallyLoadedAnimationPaths = new List<string>();
				// Paths keep the order of the animation list, one per entry.
				for (int i = 0; i < AvatarWorldDynamicallyLoadedAnimations.Count; i++)
				{
					_avatarWorldDynamicallyLoadedAnimationPaths.Add(AvatarWorldDynamicallyLoadedAnimations[i].path);
				}
			}
			return _avatarWorldDynamicallyLoadedAnimationPaths;
		}
	}

	public List<BundleIDDef> AvatarWorldDynamicallyLoadedAnimations
	{
		get
		{
			if (_avatarWorldDynamicallyLoadedAnimations == null)
			{
				_avatarWorldDynamicallyLoadedAnimations = ListChartData.GetGenericListWithDefID<BundleIDDef>(ChartDataObject<BundleIDDef, BundleIDChartData>.instance.defIDDict, "22043");
			}
			return _avatarWorldDynamicallyLoadedAnimations;
		}
	}

	public AvatarDef GetRandomAvailableAvatarDef()
	{
		// Rebuilt only when missing or empty, so availability is fixed once a non-empty list
		// exists; an empty result is retried on every call.
		if (_availableAvatarDefs == null || _availableAvatarDefs.Count <= 0)
		{
			_availableAvatarDefs = new List<AvatarDef>();
			int count = instance.AvatarAccountShopList.Count;
			for (int i = 0; i < count; i++)
			{
				AvatarDef avatarDef = instance.AvatarAccountShopList[i];
				if (!string.IsNullOrEmpty(avatarDef.calendarRef))
				{
					CalendarDef defWithDefID = ChartDataObject<CalendarDef, CalendarChartData>.GetDefWithDefID(avatarDef.calendarRef);
					// A calendar ref that matches no calendar def counts as available.
					if (defWithDefID == null || defWithDefID.isAvailable)
					{
						_availableAvatarDefs.Add(avatarDef);
					}
				}
				else
				{
					_availableAvatarDefs.Add(avatarDef);
				}
			}
		}
		if (_availableAvatarDefs.Count <= 0)
		{
			return null;
		}
		// With int bounds the upper limit is excluded, so each cached avatar can be chosen.
		int index = UnityEngine.Random.Range(0, _availableAvatarDefs.Count);
		return _availableAvatarDefs[index];
	}
}
