// Stand-in for CodeStage.AntiCheat.Detectors.TimeCheatingDetector: instead of asking a time
// server, it compares the device clock with itself, so it always reports no cheating.
using System;
using UnityEngine.StandIn;

namespace CodeStage.AntiCheat.Detectors
{
    public class TimeCheatingDetector
    {
        private const double MaxDifferenceMinutes = 65;
        private static TimeCheatingDetector s_instance;

        public static TimeCheatingDetector Instance
        {
            get { return s_instance ?? (s_instance = new TimeCheatingDetector()); }
        }

        public bool IsCheckingForCheat { get; private set; }

        /// <summary>Checks once: cheatChecked gets true when cheating is seen; error runs if the check fails.</summary>
        public bool ForceCheck(Action<bool> cheatChecked, Action error = null)
        {
            if (IsCheckingForCheat)
            {
                return false;
            }
            IsCheckingForCheat = true;
            DateTime reference = DateTime.UtcNow;
            DateTime device = DateTime.UtcNow;
            bool cheating = Math.Abs((device - reference).TotalMinutes) > MaxDifferenceMinutes;
            IsCheckingForCheat = false;
            Engine.Write("AntiCheat: time check, cheating " + cheating);
            if (cheatChecked != null)
            {
                cheatChecked(cheating);
            }
            return true;
        }
    }
}
