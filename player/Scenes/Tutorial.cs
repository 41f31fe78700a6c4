using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PhonePlayer
{
    public static partial class SceneTable
    {
        /// <summary>
        /// "Niveau0001", the tutorial: Tuto in place of LevelWaveControler, a pointer per skeleton of
        /// a wave, the enemy presentation, the boss its intro plays and three rows of skeletons; the
        /// first comes low enough for the pointers, the others at SecondSpawn. The boss is built as in
        /// its boss level (Bosses.cs) and leaves by its "Jump" clip. False for other levels.
        /// </summary>
        private static bool BuildTutorial(GamePlayer player)
        {
            if (SceneManager.GetActiveScene().name != "Niveau0001")
            {
                return false;
            }
            Camera camera = MainCamera();
            camera.orthographicSize = 160f;
            Add<CameraTools>(camera.gameObject);
            Tuto tuto = Add<Tuto>(Obj("Tuto"));
            tuto.LevelType = LevelType.Tuto;
            tuto.NinjaSpawn = Spot("NinjaSpawn", tuto.transform, -60f);
            tuto.WaveSpawnCenter = Spot("WaveSpawnCenter", tuto.transform, 40f);
            tuto.SecondSpawn = Spot("SecondSpawn", tuto.transform, 100f).gameObject;
            tuto.WaveInformations = new List<WaveInformation> { Wave("0001"), Wave("0001"), Wave("0001") };
            tuto.Pointer = new List<GameObject>();
            for (int i = 0; i < 3; i++)
            {
                GameObject pointer = Obj("Pointer" + i);
                SpriteRenderer visual = Add<SpriteRenderer>(Obj("PointerVisual", pointer.transform));
                visual.sprite = Sprite("Pointer");
                Label("Label", pointer.transform);
                tuto.PointerVisual = tuto.PointerVisual ?? visual;
                tuto.Pointer.Add(pointer);
            }
            tuto.MobPresentateur = Add<PresentMob>(Obj("MobPresentateur"));
            tuto.MobPresentateur.IlluId = 1;
            tuto.Boss = Boss01();
            tuto.Boss.IsTuto = true;
            return true;
        }

        private static Transform Spot(string name, Transform parent, float y)
        {
            Transform spot = Obj(name, parent).transform;
            spot.position = new Vector3(0f, y, 0f);
            return spot;
        }
    }
}
