/*
 * Schedules Android local notifications by calling a native plugin class through AndroidJavaClass
 * static calls. When the app loses focus, pauses or quits, ScheduleAllLocalNotifications walks
 * every notification def with positive importance and works out a fire date from its hour and
 * calendar entry. AddLocalNotification then moves any time outside 09:00–21:00 to 09:00.
 * ScheduleLocalNotification keeps at most one notification per fire-date string, and the more
 * important one wins. On Init and on regaining focus, ClearAllLocalNotifications cancels every def
 * id and discards the tracking dictionary, so the next pause rebuilds everything from scratch.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NotificationManager : SingletonManagerBase<NotificationManager>
{
    /// <summary>
    /// The chosen value is cast to int and passed as the last argument of the native
    /// SetNotification call.
    /// </summary>
    public enum NotificationExecuteMode
    {
        Inexact = 0,
        Exact = 1,
        ExactAndAllowWhileIdle = 2
    }
    /// <summary>
    /// Allowed delivery hours run from START_HOUR to END_HOUR - 1, so 09:00 through 20:59; a fire
    /// hour of 21 already counts as out of range.
    /// </summary>
    private const int START_HOUR = 9;
    private const int END_HOUR = 21;
    private const string NOTIFICATION_TITLE = "FensaRio PlayWild";

    /// <summary>
    /// Keyed by the fire date's ToString(), so two defs firing at the same second compete for one
    /// slot. Null until the first schedule, and reset to null by ClearAllLocalNotifications.
    /// </summary>
    private Dictionary<string, AJNotification> _scheduledNotifications;

    private static string fullClassName = "net.agasper.unitynotification.UnityNotificationManager";
    private static string unityClass = "com.unity3d.player.UnityPlayerNativeActivity";
    /// <summary>
    /// Packed for the plugin as r*65536 + g*256 + b, which for these bytes is 129*65536 + 199*256 +
    /// 132 = 8505220.
    /// </summary>
    static Color32 notificationColor = new Color32(0x81, 0xc7, 0x84, 0xff);

    /// <summary>
    /// identifier holds a boxed int id, because CancelNotification unboxes it with an (int) cast
    /// and any other type would throw.
    /// </summary>
    struct AJNotification
    {
        public object identifier;
        public int importance;

        public AJNotification(object identifier, int importance)
        {
            this.identifier = identifier;
            this.importance = importance;
        }
    }

    /// <summary>
    /// The delay is whole seconds from now, truncated, then sent as milliseconds: a fire date 90.7
    /// s ahead gives 90000. A past fire date gives a negative delay. The message is passed twice to
    /// fill two plugin arguments.
    /// </summary>
    public static void SendNotification(int id, DateTime fireDate, string title, string message, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", NotificationExecuteMode executeMode = NotificationExecuteMode.Inexact)
    {
        long delay = (long)(fireDate - DateTime.Now).TotalSeconds;
        AndroidJavaClass notification = new AndroidJavaClass(fullClassName);
        if (notification != null)
            notification.CallStatic("SetNotification", id, unityClass, delay * 1000, title, message, message, sound ? 1 : 0, vibrate ? 1 : 0, lights ? 1 : 0, bigIcon, "app_icon", notificationColor.r * 256 * 256 + notificationColor.g * 256 + notificationColor.b, (int)executeMode);
    }

    /// <summary>
    /// timeout is the repeat period in seconds and is converted to milliseconds the same way as the
    /// delay.
    /// </summary>
    public static void SendRepeatingNotification(int id, DateTime fireDate, long timeout, string title, string message, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "")
    {
        long delay = (long)(fireDate - DateTime.Now).TotalSeconds;
        AndroidJavaClass notification = new AndroidJavaClass(fullClassName);
        if (notification != null)
            notification.CallStatic("SetRepeatingNotification", id, unityClass, delay * 1000, title, message, message, timeout * 1000, sound ? 1 : 0, vibrate ? 1 : 0, lights ? 1 : 0, bigIcon, "app_icon", notificationColor.r * 256 * 256 + notificationColor.g * 256 + notificationColor.b);
    }

    /// <summary>
    /// Throws InvalidCastException unless identifier is a boxed int, such as the ids stored in
    /// _scheduledNotifications or produced by int.Parse.
    /// </summary>
    public static void CancelNotification(object identifier)
    {
        AndroidJavaClass notification = new AndroidJavaClass(fullClassName);
        if (notification != null)
            notification.CallStatic("CancelNotification", (int)identifier);
    }

    /// <summary>
    /// Clears pending notifications at startup so none fire while the app is running.
    /// </summary>
    public override IEnumerator Init()
    {
        ClearAllLocalNotifications();
        yield break;
    }

    public override void MUpdate()
    {
        base.MUpdate();
    }

    /// <summary>
    /// Losing focus is treated like a pause. Because both callbacks can fire, scheduling may run
    /// twice; the second pass hits equal-importance keys and goes through the overwrite path.
    /// </summary>
    void OnApplicationFocus(bool focused)
    {
        OnApplicationPause(!focused);
    }

    void OnApplicationPause(bool pause)
    {
        if(pause)
        {
            ScheduleAllLocalNotifications();
        }
        else
        {
            ClearAllLocalNotifications();
        }
    }

    void OnApplicationQuit()
    {
        ScheduleAllLocalNotifications();
    }

    public static void RegisterForNotifications()
    {
        if (SingletonManagerBase<NotificationManager>.instance.debugVerbose)
            Dbg.Log("Registering for notifications");
    }

    static IEnumerator WaitForDeviceToken()
    {
        yield break;
    }

    /// <summary>
    /// The hour test works on the local wall-clock hour: for example 21:30 or 07:00 goes to
    /// DelayNotificationAndSchedule, while 14:00 is scheduled as is.
    /// </summary>
    void AddLocalNotification(NotificationDef inDef, DateTime inFireDate)
    {
        if (SingletonManagerBase<NotificationManager>.instance.debugVerbose)
        {
            Dbg.Log("Scheduling LocalNotification for " + inFireDate.ToString() + " with message \"" +
                LocalizationChartData.GetString(inDef.localizedMessageRefID) + "\"");
        }

        //Check time of day is within allowed range.
        if (inFireDate.Hour < START_HOUR || inFireDate.Hour >= END_HOUR)
        {
            DelayNotificationAndSchedule(inDef, inFireDate);
        }
        else
        {
            ScheduleLocalNotification(inDef, inFireDate);
        }
    }

    /// <summary>
    /// On a key collision, a strictly higher existing importance keeps the old entry. Equal or
    /// lower importance cancels the old native notification and replaces it. The localized text
    /// gets the user name as {0}, and defID must parse as an int or this throws FormatException.
    /// </summary>
    private void ScheduleLocalNotification(NotificationDef inDef, DateTime inFireDate)
    {
        if (_scheduledNotifications == null)
            _scheduledNotifications = new Dictionary<string, AJNotification>();

        AJNotification existing;
        if (_scheduledNotifications.TryGetValue(inFireDate.ToString(), out existing))
        {
            if (existing.importance > inDef.importance)
            {
                if (SingletonManagerBase<NotificationManager>.instance.debugVerbose)
                {
                    Dbg.LogWarning("There is a notification already scheduled of higher importance for " + inFireDate.ToString() + ". Not scheduling");
                }
                return;
            }

            if (SingletonManagerBase<NotificationManager>.instance.debugVerbose)
            {
                Dbg.LogWarning("There is a notification already scheduled of lower importance for " + inFireDate.ToString() + ". Overwriting");
            }
            CancelNotification(existing.identifier);
            _scheduledNotifications.Remove(inFireDate.ToString());
        }

        //Create Localized Text
        string message = string.Format(LocalizationChartData.GetString(inDef.localizedMessageRefID), UserInfo.Me.UserName);

        int id = int.Parse(inDef.defID);

        NotificationDef.RepeatInterval repeatInterval = inDef.GetInterval();
        if (repeatInterval == NotificationDef.RepeatInterval.Daily)
        {
            // The repeat period is 86400 seconds, one day.
            SendRepeatingNotification(id, inFireDate, 60 * 60 * 24, NOTIFICATION_TITLE, message, true, true, true, string.Empty);
        }
        else if (repeatInterval == NotificationDef.RepeatInterval.Weekly)
        {
            // The repeat period is 604800 seconds, seven days.
            SendRepeatingNotification(id, inFireDate, 60 * 60 * 24 * 7, NOTIFICATION_TITLE, message, true, true, true, string.Empty);
        }
        else
        {
            SendNotification(id, inFireDate, NOTIFICATION_TITLE, message, true, true, true, string.Empty, NotificationExecuteMode.Inexact);
        }
        _scheduledNotifications.Add(inFireDate.ToString(), new AJNotification(id, inDef.importance));
    }

    /// <summary>
    /// Hours 21–23 move to 09:00 the next day (22:15 on the 5th becomes 09:00 on the 6th). Hours
    /// 0–8 stay on the same day (03:00 becomes 09:00). Hour 9 never reaches here.
    /// </summary>
    void DelayNotificationAndSchedule(NotificationDef inDef, DateTime inFireDate)
    {
        if (SingletonManagerBase<NotificationManager>.instance.debugVerbose)
        {
            Dbg.Log("Notification was planned out of time range, setting time to " + START_HOUR + " AM");
        }

        if (inFireDate.Hour > START_HOUR)
            inFireDate = inFireDate.AddDays(1);
        inFireDate = new DateTime(inFireDate.Year, inFireDate.Month, inFireDate.Day, START_HOUR, 0, 0);
        ScheduleLocalNotification(inDef, inFireDate);
    }

    /// <summary>
    /// Each def's hourOfDay is built on today's date with Unspecified kind, so ToLocalTime treats
    /// it as UTC and converts it. If the conversion lands on an earlier day-of-year, it is pushed
    /// forward one day.
    /// </summary>
    void ScheduleAllLocalNotifications()
    {
        if (SingletonManagerBase<NotificationManager>.instance.debugVerbose)
        {
            Dbg.Log("Scheduling all local notifications");
        }

        List<string> ids = NotificationChartData.GetDefIDs();

        for (int i = 0; i < ids.Count; i++)
        {
            NotificationDef def = NotificationChartData.GetDefWithDefID(ids[i], true);

            DateTime now = SharedUtils.GetDate();

            if (def.importance > 0)
            {
                CalendarDef calendar = CalendarChartData.GetDefWithDefID(def.calendarRefID, true);

                DateTime fireDate = new DateTime(now.Year, now.Month, now.Day, def.hourOfDay, 0, 0).ToLocalTime();

                if (fireDate.DayOfYear < now.DayOfYear)
                    fireDate = fireDate.AddDays(1);

                // For an active range or an every-day calendar, the date is first pulled back to
                // today, then moved to tomorrow if its hour is not after the current hour. For
                // example, at 14:05 a 14:00 fire time becomes tomorrow 14:00.
                if (calendar.date == CalendarDef.EDate.RANGE || calendar.date == CalendarDef.EDate.EVERYDAY)
                {
                    // Date is within time range or everyday
                    if (SharedUtils.Date_GetRange(calendar.rangeStart, calendar.rangeEnd) || calendar.date == CalendarDef.EDate.EVERYDAY)
                    {
                        if (fireDate.DayOfYear > now.DayOfYear)	//If fire date is tomorrow
                            fireDate = fireDate.AddDays(-1);	//Remove a day

                        if (fireDate.Hour <= now.Hour)
                            fireDate = fireDate.AddDays(1);
                    }
                    else
                    {
                        // Outside the range, the next fire is the range start's month and day this
                        // year at hourOfDay, with no UTC conversion. It moves to next year if that
                        // day has already passed.
                        fireDate = new DateTime(now.Year, calendar.rangeStart.Month, calendar.rangeStart.Day, def.hourOfDay, 0, 0);
                        if (calendar.rangeStart.DayOfYear < now.DayOfYear)
                            fireDate = fireDate.AddYears(1);
                    }
                }
                else // Weekday
                {
                    // Enum value n targets DayOfWeek n+1, where Sunday is 0. For example, target 3
                    // from DayOfWeek 5 gives -2 + 7 = 5 days. On the same day, once the hour has
                    // passed, it waits a full 7 days.
                    int dayDiff = (1 + (int)calendar.date) - (int)fireDate.DayOfWeek;
                    if (dayDiff < 0)
                        dayDiff += 7;
                    else if (dayDiff == 0 && fireDate.Hour <= now.Hour)
                        dayDiff = 7;

                    fireDate = fireDate.AddDays(dayDiff);
                }

                AddLocalNotification(def, fireDate);
            }
        }
    }

    /// <summary>
    /// Cancels by every def id in the chart, whether or not it was scheduled. instance is
    /// null-checked because this also runs from Init.
    /// </summary>
    void ClearAllLocalNotifications()
    {
        //Cancel all scheduled notifications upon app opening.
        if ((instance != null && instance.debugVerbose))
            Dbg.Log("Clearing all local notifications");

        List<string> ids = NotificationChartData.GetDefIDs();

        for (int i = 0; i < ids.Count; i++)
        {
            CancelNotification(int.Parse(ids[i]));
        }
        _scheduledNotifications = null;
    }
}
