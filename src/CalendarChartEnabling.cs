using UnityEngine;

public class CalendarChartEnabling : ManagedBehaviour
{
	[RootSelector("CalendarRef", "CalendarChartData", false, false)]
	public string calendarID;

	public GameObject gameObjectReference;

	public GameObject groupOffIfAvailable;

	/// <summary>
	/// Shows the target when the calendar is active and hides groupOffIfAvailable then. A missing
	/// def logs an error and counts as inactive.
	/// </summary>
	public override void MStart()
	{
		base.MStart();
		CalendarDef defWithDefID = ChartDataObject<CalendarDef, CalendarChartData>.GetDefWithDefID(calendarID);
		bool flag = false;
		if (defWithDefID == null)
		{
			Dbg.LogError("Failed to find CalendarChartEnabling def " + gameObject.name, gameObject);
		}
		else
		{
			flag = defWithDefID.isAvailable;
		}
		if (gameObjectReference == null)
		{
			SharedUtils.SetActiveUI(base.gameObject, flag);
		}
		else
		{
			SharedUtils.SetActiveUI(gameObjectReference, flag);
		}
		if (groupOffIfAvailable != null)
		{
			SharedUtils.SetActiveUI(groupOffIfAvailable, !flag);
		}
	}
}
