// Stand-in for Unity Analytics (UnityEngine.Analytics.AnalyticsEvent and its older
// UnityEngine.Analytics.Experimental form): each event is logged with its parameters.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine.Analytics
{
    public static class AnalyticsEvent
    {
        public static void Custom(string customEventName, IDictionary<string, object> eventData = null)
        {
            Send(customEventName, eventData);
        }

        /// <summary>
        /// This only writes to the log; unlike Unity Analytics, nothing is sent and no result is
        /// returned.
        /// </summary>
        internal static void Send(string name, IDictionary<string, object> eventData)
        {
            string data = eventData == null ? string.Empty
                : string.Join(", ", eventData.Select(pair => pair.Key + "=" + pair.Value));
            Engine.Write("Analytics: " + name + " {" + data + "}");
        }
    }
}

namespace UnityEngine.Analytics.Experimental
{
    public static class AnalyticsEvent
    {
        public static void LevelComplete(int levelIndex, string levelName = null, IDictionary<string, object> eventData = null)
        {
            // levelName is dropped here, unlike the real event, which reports it.
            Analytics.AnalyticsEvent.Send("level_complete " + levelIndex, eventData);
        }

        public static void LevelFail(int levelIndex, string levelName = null, IDictionary<string, object> eventData = null)
        {
            Analytics.AnalyticsEvent.Send("level_fail " + levelIndex, eventData);
        }
    }
}
