/*
 * Serializable pairing of a calendar ID with the objects used when that calendar matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CalendarChartEnablingMultipleGroup
{
	[RootSelector("CalendarRef", "CalendarChartData", false, false)]
	public string calendarID;

	public List<GameObject> gameObjectsWhenMatched = new List<GameObject>();
}
