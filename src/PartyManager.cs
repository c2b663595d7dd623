using UnityEngine;
using System;
using System.Collections.Generic;

public class PartyManager : SingletonManagerBase<PartyManager>
{
	public const int MAX_PARTY_LISTINGS = 12;	// Number of parties we load for current ticker
	public const int MAX_PARTIES_IN_A_DAY = 48;	// Number of unique parties we support in one (app) day. Used to make sure we don't loop forever trying to find a party to use
	public const float JOIN_MINUTE_BUFFER = 25;	// Allowed number of minutes to late join a party and still be welcomed

	[Serializable]
	public class PartyInfo
	{
		public PartyDef partyDef;
		public DateTime startTime;	// Time Party starts in UTC
	}

	public List<PartyInfo> parties = new List<PartyInfo>();	// Current parties loaded

	public PartyManager() { }

	/// <summary>
	/// Updates parties with current data
	/// </summary>
	public void UpdateParties()
	{
		// If the early return below is taken, the list is left empty.
		parties.Clear();

		// This should all be on UTC time
		DateTime utcNow = SharedUtils.GetDate();
		DateTime utcStartOfToday = new DateTime(utcNow.Year, utcNow.Month, utcNow.Day);
		TimeSpan utcStartOfTodayDiff = utcNow - utcStartOfToday;
		// Minutes since UTC midnight, e.g. 10:27 gives 627.
		int minutesElapsedForToday = (int)utcStartOfTodayDiff.TotalMinutes;

		// Party settings
		List<PartyDef> availToday = GetAvailParties(true);
		List<PartyDef> availTomorrow = GetAvailParties(false);

		// Set parties starting with first availble party for today
		if (availToday.Count == 0 || availTomorrow.Count == 0)
		{
			// Both lists must be non-empty; otherwise the modulo below would divide by zero.
			Dbg.LogError("Cannot have 0 available parties for today or tomorrow! today.count=" + availToday.Count + " tomorrow.count=" + availTomorrow.Count);
			return;
		}
		// Slots are 30 minutes; the +5 moves to the next slot 5 minutes before it starts, e.g. 625
		// minutes gives (630)/30 = slot 21.
		int startPartyIndex = (int)Mathf.Floor((minutesElapsedForToday + 5) / 30f);	// Party start index
		List<PartyDef> partySet = new List<PartyDef>(MAX_PARTY_LISTINGS);
		// Today's slots stop at 48 (24 hours); later slots in the ticker are filled from
		// tomorrow's list.
		for (int i = startPartyIndex; i < MAX_PARTIES_IN_A_DAY && partySet.Count < MAX_PARTY_LISTINGS; ++i)
		{
			// Cycles through the available parties when there are fewer than the slots.
			int offsetIndex = i % availToday.Count;
			partySet.Add(availToday[offsetIndex]);
		}

		// Fill any extra spots in ticker with new ones from tomorrow
		int tomorrowOffset = 0;
		while (partySet.Count < MAX_PARTY_LISTINGS)
		{
			int offsetIndex = tomorrowOffset % availTomorrow.Count;
			partySet.Add(availTomorrow[offsetIndex]);
			++tomorrowOffset;
		}

		// Set parties start time
		DateTime partyStart = utcStartOfToday;
		// The first listing starts at the slot boundary, which may be up to 5 minutes in the
		// future or up to 25 minutes in the past.
		partyStart = partyStart.AddMinutes(startPartyIndex * 30);
		List<PartyInfo> tempSet = new List<PartyInfo>();
		for (int i = 0; i < partySet.Count; ++i)
		{
			PartyInfo info = new PartyInfo();
			info.partyDef = partySet[i];
			info.startTime = partyStart;
			tempSet.Add(info);

			partyStart = partyStart.AddMinutes(30);
		}

		// The new list is built apart and then swapped in whole.
		parties = tempSet;
	}

	// Returns all available parties for this day or next
	private List<PartyDef> GetAvailParties(bool isForToday)
	{
		List<PartyDef> availParties = new List<PartyDef>();
		ListDef listDef = ListChartData.GetDefWithDefID("21664"); // This is the list that holds all possibile parties
		for (int i = 0; i < listDef.refs.Count; ++i)
		{
			PartyDef partyDef = PartyChartData.GetDefWithDefID(listDef.refs[i]);
			if (partyDef != null && partyDef.IsAvailable(isForToday))
				availParties.Add(partyDef);
		}

		return availParties;
	}
}
