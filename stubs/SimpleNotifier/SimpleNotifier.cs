// Stand-in for the SimpleNotifier local notifications plugin: keeps those scheduled.
using System;
using System.Collections.Generic;

namespace UnitySimpleNotifier;

public static class SimpleNotifier
{
    public static readonly List<(DateTime FireTime, string Title, string Body)> Scheduled = new();

    static SimpleNotifier()
    {
        UnityEngine.Engine.Resetting += () =>
        {
            Scheduled.Clear();
        };
    }

    public static void RegisterForNotifications()
    {
    }
    public static void ScheduleNotification(DateTime fireTime, string title, string body) => Scheduled.Add((fireTime, title, body));
    public static void CancelAllNotifications() => Scheduled.Clear();
}
