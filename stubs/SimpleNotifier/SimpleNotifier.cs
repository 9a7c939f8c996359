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
            Registered = false;
            Scheduled.Clear();
        };
    }

    public static bool Registered { get; private set; }

    public static void RegisterForNotifications() => Registered = true;
    public static void ScheduleNotification(DateTime fireTime, string title, string body) => Scheduled.Add((fireTime, title, body));
    public static void CancelAllNotifications() => Scheduled.Clear();
}
