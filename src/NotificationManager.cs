/*
 * Schedules the game's local reminders: at most one about a skin the player can nearly afford and
 * one about the daily gift, each in one of three randomly chosen wordings. Both entry points first
 * copy the PlayerPrefs-backed settings and the saved id count into static fields, and the thread
 * variant then hands the work to MainThread, as the engine's calls it makes run only on the main
 * thread. A run cancels ids 0 through the previous count,
 * posts new notifications with ids counting up from 0, then stores the new count through
 * SetCurentId, which also clears the busy flag.
 */
using System;
using UnityEngine;

public class NotificationManager
{
    public static bool PushSoundEnable = false;
    public static bool PushAllowed = false;
    public static bool PushVibrationEnable = false;

    private const int TwoDaysSecondsDuration = 48 * 60 * 60;

    /// <summary>
    /// Number of notification ids used by the last run, kept in PlayerPrefs; 0 when never set.
    /// </summary>
    private static int CurrentId {
        get
        {
            return PlayerPrefs.HasKey("notification.last.id") ? PlayerPrefs.GetInt("notification.last.id") : 0;
        }
        set
        {
            PlayerPrefs.SetInt("notification.last.id", value);
        }
    }
    /// <summary>
    /// Next id to use during a run; each Daily or Skin action takes it and increments it.
    /// </summary>
    private static int _nextId = 0;

    /// <summary>
    /// A missing key reads as enabled, and otherwise only the stored value 1 counts;
    /// NotificationEnabled and VibrationEnabled follow the same rule.
    /// </summary>
    public static bool SoundEnabled {
        get
        {
            return !PlayerPrefs.HasKey("sound.enabled") || PlayerPrefs.GetInt("sound.enabled") == 1;
        }
        set
        {
            PlayerPrefs.SetInt("sound.enabled", value ? 1 : 0);
        }
    }

    public static bool NotificationEnabled {
        get
        {
            return !PlayerPrefs.HasKey("notification.enabled") || PlayerPrefs.GetInt("notification.enabled") == 1;
        }
        set
        {
            PlayerPrefs.SetInt("notification.enabled", value ? 1 : 0);
        }
    }

    public static bool VibrationEnabled {
        get
        {
            return !PlayerPrefs.HasKey("vibration.enabled") || PlayerPrefs.GetInt("vibration.enabled") == 1;
        }
        set
        {
            PlayerPrefs.SetInt("vibration.enabled", value ? 1 : 0);
        }
    }
    
    public static void CalculateAndPushNotifications()
    {
        // The snapshot is taken before the work starts, so these values stay fixed for the whole
        // run.
        _maxId = CurrentId;
        PushAllowed = NotificationEnabled;
        PushSoundEnable = SoundEnabled;
        PushVibrationEnable = VibrationEnabled;
        CalculateAndPushNotifOnThread(null);
    }

    public static void CalculateAndPushNotificationsThread()
    {
        _maxId = CurrentId;
        PushAllowed = NotificationEnabled;
        PushSoundEnable = SoundEnabled;
        PushVibrationEnable = VibrationEnabled;
        MainThread.Call(() => CalculateAndPushNotifOnThread(null));
    }

    private static void CalculateAndPushNotifOnThread(object state)
    {
        // A run already in progress makes this call return; the flag is cleared only in
        // SetCurentId.
        if (_alreadyNotifying)
            return;
        _alreadyNotifying = true;

        // Cancels by id from 0 to _maxId inclusive, so with a saved count of 2, ids 0, 1 and 2 are
        // cancelled.
        CancelNotificationsThread();
        _nextId = 0;

        if (PushAllowed)
        {
            // The skin reminder is posted first, so when both are posted it gets id 0, the daily
            // one gets id 1, and the saved count becomes 2.
            ComputeSkinNotification();
            ComputeDailyNotification();
        }
        // SetCurentId is handed to MainThread.Call rather than called here, because it writes
        // PlayerPrefs.
        MainThread.Call(SetCurentId);
    }

    private static void ComputeDailyNotification()
    {
        DateTime lastGiftDate = SaveManager.GetLastGiftDate();
        // Seconds from now until the last gift date; a date one day ahead gives 86400.
        long lastTimeEventUnlockedSecondsSpan = (long) (lastGiftDate - DateTime.Now).TotalSeconds;
        // Integer Range(0, 3) yields 0, 1 or 2, which map to Daily1, Daily2 and Daily3.
        int random = UnityEngine.Random.Range(0, 3);
        if (random > 1)
        {
            Daily3(lastTimeEventUnlockedSecondsSpan); 
        }
        else if (random > 0)
        {
            Daily2(lastTimeEventUnlockedSecondsSpan);
        }
        else
        {
            Daily1(lastTimeEventUnlockedSecondsSpan);
        }
    }

    private static void ComputeSkinNotification()
    {
        GameObject collectionRootObject = GameObject.FindWithTag("CollectionRoot");
        if (collectionRootObject != null)
        {
            CollectionRoot root = collectionRootObject.GetComponent<CollectionRoot>();
            NinjaVisualUI visualUi = root.NinjaPanel.GetFirstReachableSkin();
            if (visualUi == null)
                return;

            // Gold still missing for the first reachable skin; zero or negative means the skin can
            // already be bought, which also passes the check. Example: a price of 5000 and a score
            // of 4200 give 800, so a reminder is set for two days later.
            int goldDiff = visualUi.Price - SaveManager.CurrentScoreCount();
            if (goldDiff <= 1000) // close enough to the next skin... We should add notif
            {
                int random = UnityEngine.Random.Range(0, 3);
                if (random > 1)
                {
                    Skin3(TwoDaysSecondsDuration, visualUi.SkinName, goldDiff);
                }
                else if (random > 0)
                {
                    Skin2(TwoDaysSecondsDuration, visualUi.SkinName, goldDiff);
                }
                else
                {
                    Skin1(TwoDaysSecondsDuration, visualUi.SkinName, goldDiff); 
                }
            }
        }
    }

    public static void SetCurentId()
    {
        CurrentId = _nextId;
        _alreadyNotifying = false;
    }

    #region Notifications methods
    public static void CancelNotifications()
    {
        // Removes every scheduled notification, then keeps the old count in _maxId so a later run
        // still cancels those ids.
        LocalNotification.DeleteAllNotifications();
        _maxId = CurrentId;
        CurrentId = 0;
    }
    private static void CancelNotificationsThread()
    {
        for (int i = 0; i <= _maxId; ++i)
            LocalNotification.CancelNotification(i);
    }
    #endregion

    #region Daily Notification
    /// <summary>
    /// These are public static fields, so each wording can be replaced; every call consumes one id
    /// from _nextId.
    /// </summary>
    public static Action<long> Daily1 =
        t => { LocalNotification.SendNotification(_nextId++, t, TranslationBase.Instance.GetTranslationFor("Notification_Daily_Title1"), TranslationBase.Instance.GetTranslationFor("Notification_Daily_Message1"), true, true, true); };
    public static Action<long> Daily2 =
        t => { LocalNotification.SendNotification(_nextId++, t, TranslationBase.Instance.GetTranslationFor("Notification_Daily_Title2"), TranslationBase.Instance.GetTranslationFor("Notification_Daily_Message2"), true, true, true); };
    public static Action<long> Daily3 =
        t => { LocalNotification.SendNotification(_nextId++, t, TranslationBase.Instance.GetTranslationFor("Notification_Daily_Title3"), TranslationBase.Instance.GetTranslationFor("Notification_Daily_Message3"), true, true, true); };
    #endregion

    #region Skin Notification
    /// <summary>
    /// Skin1's title takes no arguments, Skin2's takes the skin name and Skin3's the name and gold
    /// amount; every message gets the amount, then the name.
    /// </summary>
    public static Action<long, string, int> Skin1 =
        (t, s, a) => { LocalNotification.SendNotification(_nextId++, t, TranslationBase.Instance.GetTranslationFor("Notification_Skin_Title1"), TranslationBase.Instance.GetTranslationFor("Notification_Skin_Message1", a, s), true, true, true); };
    public static Action<long, string, int> Skin2 =
        (t, s, a) => { LocalNotification.SendNotification(_nextId++, t, TranslationBase.Instance.GetTranslationFor("Notification_Skin_Title2", s), TranslationBase.Instance.GetTranslationFor("Notification_Skin_Message2", a, s), true, true, true); };
    public static Action<long, string, int> Skin3 =
        (t, s, a) => { LocalNotification.SendNotification(_nextId++, t, TranslationBase.Instance.GetTranslationFor("Notification_Skin_Title3", s, a), TranslationBase.Instance.GetTranslationFor("Notification_Skin_Message3", a, s), true, true, true); };
    #endregion
    
    private static bool _alreadyNotifying;
    private static int _maxId;
}
