/*
 * Holds one party row, filled from named chart columns in LoadEntry. From that row it answers two
 * questions: whether a given avatar id may take part, and whether the party's calendar range
 * covers today or tomorrow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class PartyDef : BaseDef
{
    public string levelRef;

    public List<string> allowedAvatarDefIDs;

    public string imageRef;

    public string localizedName;

    public string calendarRef;

    public bool alwaysActive;

    // timer font color
    public Color fontColorTimer;

    public PartyDef()
    {
    }

    public override void LoadEntry()
    {
        base.LoadEntry();
        levelRef = LoadString("LevelRef");
        imageRef = LoadString("ImageRef");
        localizedName = LoadString("LocalizedName");
        calendarRef = LoadString("CalendarRef");
        alwaysActive = LoadBool("AlwaysActive", false);
        allowedAvatarDefIDs = LoadStringList("AllowedAvatarsRefArray");
        fontColorTimer = LoadColor("FontColorTimer");
    }

    public bool IsAvatarAllowed(string inAvatarDefId)
    {
        // An empty allowed list means every avatar is allowed. LoadEntry must run first, because
        // the list is unset until then.
        return allowedAvatarDefIDs.Count == 0 || allowedAvatarDefIDs.Contains(inAvatarDefId);
    }

    public bool IsAvailable(bool isForToday)
    {
        // A missing calendar reference, or the "-1" sentinel, makes the party available on every
        // day.
        if (string.IsNullOrEmpty(calendarRef) || calendarRef == "-1")
        {
            return true;
        }
        CalendarDef calendarDef = CalendarChartData.GetDefWithDefID(calendarRef, true);
        // A calendar id that matches no row also counts as available.
        if (calendarDef == null)
        {
            return true;
        }
        // Only a RANGE calendar can limit availability; any other date kind returns false.
        if (calendarDef.date != CalendarDef.EDate.RANGE)
        {
            return false;
        }
        DateTime date = SharedUtils.GetDate();
        // When checking for tomorrow, one day is added first, so on day D the date tested against
        // rangeStart and rangeEnd is D+1.
        if (!isForToday)
        {
            date = date.AddDays(1.0);
        }
        return SharedUtils.Date_IsInRange(date, calendarDef.rangeStart, calendarDef.rangeEnd);
    }
}
