// Stand-in for the iOS native plugin (GameCenterManager, ISN_Singleton, IOSNotificationController,
// ISN_LocalNotification): a device stand-in that logs each call.
using UnityEngine.StandIn;

public class ISN_LocalNotification
{
}

public class ISN_Singleton<T> where T : class, new()
{
    private static T s_instance;

    public static T Instance
    {
        get { return s_instance ?? (s_instance = new T()); }
    }
}

public class IOSNotificationController : ISN_Singleton<IOSNotificationController>
{
    public void ScheduleNotification(ISN_LocalNotification notification)
    {
        Engine.Write("iOSNative: ScheduleNotification");
    }
}

public static class GameCenterManager
{
    public static void SubmitAchievement(float percent, string achievementId)
    {
        Engine.Write("iOSNative: GameCenter SubmitAchievement " + achievementId + " " + percent + "%");
    }
}
