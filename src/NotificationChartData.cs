/*
 * A notification def reads message and button text IDs, importance, a calendar ref, an hour of day
 * and a sound name from its row, and classifies its calendar ref as a repeat interval.
 */
using UnityEngine;

[System.Serializable]
public class NotificationDef : BaseDef
{
	public enum RepeatInterval
	{
		Daily,
		Weekly,
		Range
	}

	public string 		localizedMessageRefID;
	public string 		localizedButtonRefID;
	public int 			importance;
	public string 		calendarRefID;
	public int 			hourOfDay;
	public string		soundName;

	//------------------------------------------
	public RepeatInterval	GetInterval()
	{
		// One listed calendar ID gives Daily and seven give Weekly; any other ID, including null
		// or empty, falls through to Range.
		switch (calendarRefID)
		{
			case "18706" : return RepeatInterval.Daily;

			case "18707" : return RepeatInterval.Weekly;
			case "18708" : return RepeatInterval.Weekly;
			case "18704" : return RepeatInterval.Weekly;
			case "18710" : return RepeatInterval.Weekly;
			case "18703" : return RepeatInterval.Weekly;
			case "18711" : return RepeatInterval.Weekly;
			case "18709": return RepeatInterval.Weekly;

			default : return RepeatInterval.Range;
		}
	}
	
	//-----------------------------
	public override void LoadEntry()
	{
		base.LoadEntry();

		localizedMessageRefID			= (string)LoadString("LocalizedMessageRef");
		localizedButtonRefID			= (string)LoadString("LocalizedButtonRef");
		importance						= (int)LoadInt("Importance");
		calendarRefID					= (string)LoadString("CalendarRef");
		hourOfDay						= (int)LoadInt("HourOfDay");
		soundName						= (string)LoadString("SoundName");
	}
}

public class NotificationChartData : ChartDataObject<NotificationDef, NotificationChartData>
{
}
