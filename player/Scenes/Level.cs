using System.Collections.Generic;
using UnityEngine;

namespace PhonePlayer
{
    public static partial class SceneTable
    {
        /// <summary>
        /// Every "NiveauNNNN" level: the camera, and LevelWaveControler with the ninja's spawn, the
        /// point the waves come from, and the level's waves by pattern name (see LevelComponent.cs).
        /// The shared part comes with "LevelComponent", which the controler loads.
        /// </summary>
        private static void BuildLevel(GamePlayer player)
        {
            if (BuildTutorial(player))
            {
                return;
            }
            Camera camera = MainCamera();
            camera.orthographicSize = 160f;
            Add<CameraTools>(camera.gameObject);
            LevelWaveControler level = Add<LevelWaveControler>(Obj("LevelWaveControler"));
            level.LevelType = LevelType.Story;
            level.NinjaSpawn = Obj("NinjaSpawn", level.transform).transform;
            level.NinjaSpawn.position = new Vector3(0f, -60f, 0f);
            level.WaveSpawnCenter = Obj("WaveSpawnCenter", level.transform).transform;
            level.WaveSpawnCenter.position = new Vector3(0f, 100f, 0f);
            level.WaveInformations = new List<WaveInformation> { Wave("0001"), Wave("0002"), Wave("0001", "0002") };
            GiantWaves(level);
            EnemyLevel(level);
            BossLevel(level);
        }

        private static WaveInformation Wave(params string[] patterns)
        {
            return new WaveInformation { PatternSpacing = 30f, WaveType = WaveType.Normal, PatternNames = new List<string>(patterns) };
        }
    }
}
