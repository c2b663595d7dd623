/*
 * Calendar rule read from a chart row: a single weekday, a date range, or every day, with
 * isAvailable worked out fresh on each read.
 */
using System;

[Serializable]
public class CalendarDef : BaseDef
{
	public enum EDate
	{
		MONDAY = 0,
		TUESDAY = 1,
		WEDNESDAY = 2,
		THURSDAY = 3,
		FRIDAY = 4,
		SATURDAY = 5,
		SUNDAY = 6,
		RANGE = 7,
		EVERYDAY = 8
	}

	public EDate date;

	public DateTime rangeStart;

	public DateTime rangeEnd;

	public bool isAvailable
	{
		get
		{
			bool available = false;
			if (date == EDate.RANGE)
			{
				available = SharedUtils.Date_GetRange(rangeStart, rangeEnd);
			}
			else
			{
				available = SharedUtils.Date_GetDayOfWeek(date);
			}
			// EVERYDAY first goes through the weekday check and is then forced true if that check
			// fails.
			if (!available && date == EDate.EVERYDAY)
			{
				available = true;
			}
			return available;
		}
	}

	public override void LoadEntry()
	{
		base.LoadEntry();
		rangeStart = LoadDate("RangeStart");
		rangeEnd = LoadDate("RangeEnd");
		// One day is added to the end, so a range ending on day D runs up to the start of day D+1.
		rangeEnd = rangeEnd.AddDays(1.0);
		date = (EDate)LoadInt("Date");
	}
}
