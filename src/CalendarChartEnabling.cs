/*
 * On start, shows a target object when a calendar def is available and hides it otherwise; the
 * target is this object unless gameObjectReference is set, and an optional group gets the opposite
 * state.
 */
using UnityEngine;

public class CalendarChartEnabling : ManagedBehaviour
{
	[RootSelector("CalendarRef", "CalendarChartData", false, false)]
	public string calendarID;

	public GameObject gameObjectReference;

	public GameObject groupOffIfAvailable;

	public override void MStart()
	{
		base.MStart();
		CalendarDef calendarDef = ChartDataObject<CalendarDef, CalendarChartData>.GetDefWithDefID(calendarID);
		bool isAvailable = false;
		// An unknown calendar ID is logged and treated as unavailable.
		if (calendarDef == null)
		{
			Dbg.LogError("Failed to find CalendarChartEnabling def " + gameObject.name, gameObject);
		}
		else
		{
			isAvailable = calendarDef.isAvailable;
		}
		if (gameObjectReference == null)
		{
			SharedUtils.SetActiveUI(base.gameObject, isAvailable);
		}
		else
		{
			SharedUtils.SetActiveUI(gameObjectReference, isAvailable);
		}
		if (groupOffIfAvailable != null)
		{
			SharedUtils.SetActiveUI(groupOffIfAvailable, !isAvailable);
		}
	}
}
