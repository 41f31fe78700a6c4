using UnityEngine;

namespace PhonePlayer
{
    public static partial class SceneTable
    {
        /// <summary>
        /// The endless mode (the main menu's Endless button): the generic level, whose controler
        /// draws its waves from the patterns at random.
        /// </summary>
        private static void BuildEndless(GamePlayer player)
        {
            BuildLevel(player);
            Object.FindObjectOfType<LevelWaveControler>().LevelType = LevelType.Endless;
        }
    }
}
