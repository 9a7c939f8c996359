// Stand-in for the AppMetrica analytics SDK: keeps the events reported.
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Keeps each reported event in ReportedEvents instead of sending it, unlike the AppMetrica SDK,
/// which sends events to its analytics service.
/// </summary>
public class AppMetrica
{
    static AppMetrica _instance;
    public readonly List<(string Message, Hashtable Parameters)> ReportedEvents = new();

    static AppMetrica()
    {
        UnityEngine.Engine.Resetting += () => _instance = null;
    }

    public static AppMetrica Instance => _instance ??= new();
    public void ReportEvent(string message, Hashtable parameters) => ReportedEvents.Add((message, parameters));
}
