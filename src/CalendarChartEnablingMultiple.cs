using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sets the no-match list's objects active exactly when the referenced calendar def is available,
/// and each group's objects exactly when the group's own calendar def is available.
/// </summary>
public class CalendarChartEnablingMultiple : ManagedBehaviour
{
	[RootSelectorAttribute("CalendarRef", "CalendarChartData")]
	public string calendarID;
	public List<GameObject> gameObjectsWhenNoMatch = new List<GameObject>();
	public List<CalendarChartEnablingMultipleGroup> calendarGroups = new List<CalendarChartEnablingMultipleGroup>();

	public override void MStart()
	{
		base.MStart();
		
		CalendarDef calendarDef = CalendarChartData.GetDefWithDefID(calendarID);
		// A missing def is logged and counts as unavailable, so every listed object ends up
		// hidden.
		bool calendarIsAvailable = false;
		if (calendarDef == null) 
		{
			Dbg.LogError("Failed to find CalendarChartEnabling def "+gameObject.name, gameObject);
		} 
		else 
		{
            calendarIsAvailable = calendarDef.isAvailable;
		}

		if (gameObjectsWhenNoMatch.Count > 0)
		{
			for (int i = 0; i < gameObjectsWhenNoMatch.Count; i++) 
			{
				SharedUtils.SetActiveUI(gameObjectsWhenNoMatch[i], calendarIsAvailable);
			}
		}
		
		for (int j = 0; j < calendarGroups.Count; j++) 
		{
			CalendarDef groupCalendarDef = CalendarChartData.GetDefWithDefID(calendarGroups[j].calendarID);
			for (int k = 0; k < calendarGroups[j].gameObjectsWhenMatched.Count; k++) 
			{
                SharedUtils.SetActiveUI(calendarGroups[j].gameObjectsWhenMatched[k], groupCalendarDef != null && groupCalendarDef.isAvailable);
			}
		}
	}
}
