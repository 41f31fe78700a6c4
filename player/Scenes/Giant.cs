using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PhonePlayer
{
    public static partial class SceneTable
    {
        /// <summary>
        /// The level that holds a giant skeleton: the giant alone, then a wave of skeletons.
        /// </summary>
        public const string GiantLevel = "Niveau0024";

        private const int GiantID = 50;

        /// <summary>
        /// Pattern "0050": the giant skeleton alone.
        /// </summary>
        private static (string, (int, float, float)[]) GiantPattern()
        {
            return ("0050", new[] { (GiantID, 0f, 0f) });
        }

        /// <summary>
        /// The giant skeleton: three strikes to bring it down, slow, twice a skeleton's size.
        /// </summary>
        private static EnemyLoadInfo GiantInfo()
        {
            GameObject giant = Skeleton<GiantSkeleton>("GiantSkeleton");
            giant.GetComponent<BoxCollider2D>().size = new Vector2(24f, 32f);
            GiantSkeleton enemy = giant.GetComponent<GiantSkeleton>();
            enemy.BaseLifePoint = 3;
            enemy.Speed = 10f;
            return new EnemyLoadInfo { ID = GiantID, EnemyPrefab = giant };
        }

        private static void GiantWaves(LevelWaveControler level)
        {
            if (SceneManager.GetActiveScene().name == GiantLevel)
            {
                level.WaveInformations = new List<WaveInformation> { Wave("0050"), Wave("0002") };
            }
        }
    }
}
