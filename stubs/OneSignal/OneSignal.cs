// Stand-in for the OneSignal push-notification SDK, written for this project.
// A plain stand-in: no network, no service; it records what the game set up so a test can read it, and
// Engine.Reset clears that record.
using System;

public sealed class OSNotificationOpenedResult { }

public static class OneSignal
{
    public enum OSInFocusDisplayOption { InAppAlert, Notification }

    public static OSInFocusDisplayOption inFocusDisplayType { get; set; }

    /// <summary>Stand-in records: the app id given to StartInit, the opened handler, whether EndInit ran.</summary>
    public static string AppId { get; private set; }
    public static Action<OSNotificationOpenedResult> NotificationOpenedHandler { get; private set; }
    public static bool InitEnded { get; private set; }

    static OneSignal()
    {
        UnityEngine.Engine.ResetHooks += () =>
        {
            AppId = null; NotificationOpenedHandler = null; InitEnded = false;
            inFocusDisplayType = OSInFocusDisplayOption.InAppAlert;
        };
    }

    public static Builder StartInit(string appId)
    {
        AppId = appId;
        return new Builder();
    }

    public sealed class Builder
    {
        internal Builder() { }

        public Builder HandleNotificationOpened(Action<OSNotificationOpenedResult> handler)
        {
            NotificationOpenedHandler = handler;
            return this;
        }

        public void EndInit() { InitEnded = true; }
    }
}

namespace OneSignalPush.MiniJSON
{
    // src only imports this namespace; the type exists so the import resolves.
    public static class Json { }
}
