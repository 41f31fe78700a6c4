// Stand-in for the Adjust attribution SDK (com.adjust.sdk): tracked events are logged.
using UnityEngine.StandIn;

namespace com.adjust.sdk
{
    public class AdjustEvent
    {
        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }

        public string eventToken { get; private set; }
    }

    public static class Adjust
    {
        public static void trackEvent(AdjustEvent adjustEvent)
        {
            Engine.Write("Adjust: trackEvent " + adjustEvent.eventToken);
        }
    }
}
