using System;

/// <summary>
/// Replaces parts of a level while its calendar def is available; without a calendar it never applies.
/// </summary>
[Serializable]
public class LevelOverrideDef : BaseDef
{
	public string bundleID;
	public string unityLevelName;
	public string musicTrackID;
	public bool isAdditive;
	public string calendarRef;

	public bool isAvailable
	{
		get
		{
			CalendarDef calendarDef = ChartDataObject<CalendarDef, CalendarChartData>.GetDefWithDefID(calendarRef);
			return calendarDef != null && calendarDef.isAvailable;
		}
	}

	public override void LoadEntry()
	{
		base.LoadEntry();
		bundleID = LoadString("BundleID");
		unityLevelName = LoadString("UnityLevelName");
		musicTrackID = LoadString("MusicTrack");
		isAdditive = LoadBool("IsAdditive", false);
		calendarRef = LoadString("CalendarRef");
	}
}
