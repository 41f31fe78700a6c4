using UnityEngine;

namespace PhonePlayer
{
    public static partial class SceneTable
    {
        /// <summary>
        /// The ending, loaded by the next button after the last boss: the cutscene's animator calls
        /// QuitScene at its end, as its clip does.
        /// </summary>
        private static void BuildEnding(GamePlayer player)
        {
            GameObject cutscene = Obj("Ending");
            Add<Ending>(cutscene);
            Add<Animator>(cutscene).AddEvent("", 12f, "QuitScene");
        }
    }
}
