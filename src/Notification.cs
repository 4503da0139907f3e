using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Local reminders that the device would show later ("the skill is ready", "energy is full",
/// "the daily reward is waiting"). There is no device here: the reminders are kept in a list, each
/// with its type, subtype and the time it is due, and each one set is written to the log.
/// Types as the callers use them: 1 the reminders set once per install, 3 the daily reward,
/// 5 the bomb skill charge, 6 the energy refill.
/// </summary>
public class Notification
{
    class Reminder
    {
        public string action;
        public string text;
        public DateTime dueTime;
        public int type;
        public int subType;
    }

    static readonly List<Reminder> reminders = new List<Reminder>();

    /// <summary>
    /// Sets one reminder, due in the given seconds; action is the text of the reminder's button.
    /// </summary>
    public static void AddNotification(string action, string text, int seconds, int type, int subType)
    {
        Reminder reminder = new Reminder();
        reminder.action = action;
        reminder.text = text;
        reminder.dueTime = DateTime.Now.AddSeconds(seconds);
        reminder.type = type;
        reminder.subType = subType;
        reminders.Add(reminder);
        Debug.Log("Notification set, type " + type + "/" + subType + ", due " + reminder.dueTime.ToString("yyyy-MM-dd HH:mm:ss") + ": " + text);
    }

    /// <summary>
    /// Sets the reminders of a type from the NotificationContentTable: one for each of its
    /// subtypes, with the text of one of that subtype's rows picked at random, due the given
    /// seconds plus the row's own seconds from now.
    /// </summary>
    public static void AddNotificationByType(int type, int seconds)
    {
        NotificationContentTable table = Configurations.Instance.GetTabelByTabelType(ConfigType.NotificationContentTable) as NotificationContentTable;
        if (table == null)
        {
            OutLog.Instance.LogError("Notification: NotificationContentTable is not loaded, type " + type + " not set");
            return;
        }
        foreach (int subType in table.getSubTypeListByType(type))
        {
            List<NotificationContent> contents = table.getNotifContentListByTypeAndSubType(type, subType);
            NotificationContent content = contents[UnityEngine.Random.Range(0, contents.Count)];
            AddNotification(string.Empty, TextLocalization.GetText(content.textLocKey), seconds + content.second, type, subType);
        }
    }

    public static void CancelByType(int type)
    {
        reminders.RemoveAll(delegate (Reminder r) { return r.type == type; });
    }

    /// <summary>
    /// Clears the reminders that are already due: the device would have shown them by now.
    /// </summary>
    public static void ResetReminderNotif()
    {
        DateTime now = DateTime.Now;
        reminders.RemoveAll(delegate (Reminder r) { return r.dueTime <= now; });
    }
}
