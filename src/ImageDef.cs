/*
 * Loads an image def: the base entry first, then the image type, the localize flag (false when
 * absent) and the calendar references.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ImageDef : BundledDef
{
	public ImageType imageType;
	public bool localize;
	public List<string> calendarRefArray;

	public override void LoadEntry()
	{
		base.LoadEntry();
		imageType = (ImageType)LoadInt("ImageType");
		localize = LoadBool("Localize", false);
		calendarRefArray = LoadStringList("CalendarRefs");
	}
}
