/*
 * Store accessory row. LoadEntry replaces the default empty list with the Accessories column and
 * reads a calendar reference.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class StoreAccessoriesDef : BaseDef
{
    public string calendarRef;

    public List<string> accessories = new List<string>();

    public StoreAccessoriesDef()
    {
    }

    public override void LoadEntry()
    {
        base.LoadEntry();
        accessories = LoadStringList("Accessories");
        calendarRef = LoadString("CalendarRef");
    }
}
