// Stand-in for the OneSignal push SDK: hands pushed notifications to its handlers.
using System.Collections.Generic;

public class OSNotificationPayload
{
    public string body;
    public Dictionary<string, string> additionalData;
}

public class OSNotification
{
    public OSNotificationPayload payload;
}

public class OSNotificationOpenedResult
{
    public OSNotification notification;
}

public static class OneSignal
{
    public delegate void NotificationReceived(OSNotification notification);
    public delegate void NotificationOpened(OSNotificationOpenedResult result);
    public enum OSInFocusDisplayOption { None, InAppAlert, Notification }

    static Builder _started;

    static OneSignal()
    {
        UnityEngine.Engine.Resetting += () => _started = null;
    }

    /// <summary>
    /// appId is ignored and nothing registers for push; notifications arrive only through
    /// DeliverReceived and DeliverOpened.
    /// </summary>
    public static Builder StartInit(string appId, string googleProjectNumber = null) => new();
    public static void DeliverReceived(string body, Dictionary<string, string> additionalData) => _started?.Received?.Invoke(Notification(body, additionalData));
    public static void DeliverOpened(string body, Dictionary<string, string> additionalData) => _started?.Opened?.Invoke(new OSNotificationOpenedResult { notification = Notification(body, additionalData) });
    static OSNotification Notification(string body, Dictionary<string, string> additionalData) => new() { payload = new() { body = body, additionalData = additionalData } };

    public class Builder
    {
        internal NotificationReceived Received;
        internal NotificationOpened Opened;

        public Builder InFocusDisplaying(OSInFocusDisplayOption display) => this;
        public void EndInit() => _started = this;

        public Builder HandleNotificationReceived(NotificationReceived handler)
        {
            Received = handler;
            return this;
        }

        public Builder HandleNotificationOpened(NotificationOpened handler)
        {
            Opened = handler;
            return this;
        }
    }
}
