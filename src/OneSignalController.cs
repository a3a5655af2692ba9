/*
 * On Start, initializes OneSignal push with the app ID constant and attaches a handler for opened
 * notifications. It then makes notifications that arrive while the app is focused display as
 * notifications.
 */
using UnityEngine;
using OneSignalPush.MiniJSON;

public class OneSignalController : MonoBehaviour
{
    const string ONE_SIGNAL_APP_ID = "YOUR_ONESIGNAL_APP_ID";

    private void Start()
    {
        OneSignal.StartInit(ONE_SIGNAL_APP_ID).HandleNotificationOpened(HandleNotificationOpened).EndInit();
        OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;
    }

    //
    // Gets called when the player opens the notification.
    //
    static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
    }
}
