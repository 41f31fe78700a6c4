/*
 * Schedules and cancels Android local notifications through static calls on a Java plugin class,
 * made via AndroidJavaClass. Before each call, delays in seconds become milliseconds, flags become
 * 0 or 1, and the two fixed colors become packed ARGB ints. Whether to post, and with what sound
 * or vibration, comes from NotificationManager: one-shot sends use its snapshot fields, while
 * repeating sends read its PlayerPrefs-backed settings.
 */
using System;
using UnityEngine;

internal class LocalNotification
{
    private const string FullClassName = "com.pelnerix.android.plugin.LocalNotification";
    private const string MainActivityClassName = "com.unity3d.player.UnityPlayerActivity";
    private const string AndroidSmallIcon= "ic_stat_88";
    private const string AndroidBigIcon = "app_icon";
    /// <summary>
    /// Packed below as (a&lt;&lt;24)+(r&lt;&lt;16)+(g&lt;&lt;8)+b, the ARGB int form Android uses;
    /// these values give 0xFFF7C044, which is negative as an int because alpha fills the top byte.
    /// </summary>
    private static readonly Color32 AndroidBgColor = new Color32(247, 192, 68, 255);
    private static readonly Color32 AndroidLightColor = new Color32(247, 192, 68, 255);

    private static ISN_LocalNotification notification;

    /// <summary>
    /// Sends a push notification if pushing is allowed.
    /// </summary>
    /// <param name="delay">Determines how much time before the notification is sent.</param>
    public static void SendNotification(int id, TimeSpan delay, string title, string message)
    {
        // Fractional seconds are dropped, so a delay of 90.7 seconds becomes 90.
        SendNotification(id, (int) delay.TotalSeconds, title, message);
    }

    /// <summary>
    /// Sends a push notification if pushing is allowed.
    /// </summary>
    /// <param name="delay">Determines how much time, in seconds, before the notification is sent.</param>
    public static void SendNotification(int id, long delay, string title, string message,
        bool sound = true, bool vibrate = true, bool lights = true)
    {
        // Any earlier notification with this id is cancelled first, so resending with the same id
        // replaces it; when pushing is not allowed, the call only cancels.
        CancelNotification(id);
        if (!NotificationManager.PushAllowed)
            return;

        vibrate = vibrate && NotificationManager.PushVibrationEnable;
        sound = sound && NotificationManager.PushSoundEnable;

        var jc = new AndroidJavaClass(FullClassName);
        // The Java side takes the delay in milliseconds, so two days (172800 s) becomes 172800000;
        // the message fills two argument slots.
        jc.CallStatic("SetNotification", id, delay * 1000, title, message, message, sound ? 1 : 0, vibrate ? 1 : 0, lights ? 1 : 0, AndroidBigIcon, AndroidSmallIcon, (AndroidBgColor.a << 24) + (AndroidBgColor.r << 16) + (AndroidBgColor.g << 8) + AndroidBgColor.b, (AndroidLightColor.a << 24) + (AndroidLightColor.r << 16) + (AndroidLightColor.g << 8) + AndroidLightColor.b, MainActivityClassName);
    }

    public static void SendNotification(int id, TimeSpan delay, string message)
    {
        if (!NotificationManager.NotificationEnabled)
			return;
    }

    private static void SendAsyncNotification(object state)
    {
        ISN_Singleton<IOSNotificationController>.Instance.ScheduleNotification(notification);
    }

    /// <summary>
    /// Sends repeating notification(s) if notifications are enabled.
    /// </summary>
    /// <param name="delay">Determines how much time, in seconds, before the first notification is sent.</param>
    /// <param name="timeout">Frequency of the notifications, in seconds.</param>
    public static void SendRepeatingNotification(int id,
        long delay, long timeout,
        string title, string message,
        bool sound = true, bool vibrate = true, bool lights = true)
    {
        if (!NotificationManager.NotificationEnabled)
			return;

        vibrate = vibrate && NotificationManager.VibrationEnabled;
        sound = sound && NotificationManager.SoundEnabled;

        var jc = new AndroidJavaClass(FullClassName);
        // Same packing as SetNotification, with the repeat period also converted to milliseconds.
        jc.CallStatic("SetRepeatingNotification", id, delay * 1000, title, message, message, timeout * 1000, sound ? 1 : 0, vibrate ? 1 : 0, lights ? 1 : 0, AndroidBigIcon, AndroidSmallIcon, (AndroidBgColor.a << 24) + (AndroidBgColor.r << 16) + (AndroidBgColor.g << 8) + AndroidBgColor.b, (AndroidLightColor.a << 24) + (AndroidLightColor.r << 16) + (AndroidLightColor.g << 8) + AndroidLightColor.b, MainActivityClassName);
    }

    public static void CancelNotification(int id)
    {
        var jc = new AndroidJavaClass(FullClassName);
        jc.CallStatic("CancelNotification", id);
    }

    /// <summary>
    /// Cancels every notification through the plugin's CancelAll, whatever its id.
    /// </summary>
    public static void DeleteAllNotifications()
    {
        var jc = new AndroidJavaClass(FullClassName);
        jc.CallStatic("CancelAll");
    }
}
