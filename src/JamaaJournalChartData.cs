/*
 * Holds a journal entry read from its chart row: a URL, a calendar reference and two lists of
 * image URLs; the chart type gives lookup by def ID.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class JamaaJournalDef : BaseDef
{
	public string 		url;
    public string		calendarRef;
	public List<string>	buttonImageArrayURL = new List<string>();
    public List<string> pageImageArrayURL = new List<string>();

	//------------------------------------------
	public override void LoadEntry()
	{
		base.LoadEntry();

		url					  = (string)LoadString("URL");
        // Both image URL lists are split on '|', unlike the single-argument LoadStringList calls
        // elsewhere.
        buttonImageArrayURL   = (List<string>)LoadStringList("ButtonImageArrayURL", '|');
        pageImageArrayURL     = (List<string>)LoadStringList("PageImageArrayURL", '|');

		calendarRef           = (string)LoadString("CalendarRef");
	}
}

public class JamaaJournalChartData : ChartDataObject<JamaaJournalDef, JamaaJournalChartData>
{
}
