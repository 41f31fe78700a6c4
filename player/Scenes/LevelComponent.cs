/*
 * Builds the parts every level shares and feeds data through them in order. Enemy prefabs are
 * listed by ID in the EnemiesLoader, then pattern prefabs whose EnemyInfo markers name those IDs.
 * The patterns are handed to the WaveManager under their number, which is the name the wave lists
 * in Level.cs and Giant.cs use. The loader is created before BossPatterns receives it, so its
 * Infos and Spawner are already filled at that point. The level UI comes last: hearts, score,
 * letterbox bars, kunai time, boss life, the wave scroll and the pause options.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;

namespace PhonePlayer
{
    public static partial class SceneTable
    {
        /// <summary>
        /// The patterns, by number ("0001" is the asset "Pattern0001_Info"): each marker is an
        /// enemy ID of EnemyPrefabs and its place in the pattern, in world units.
        /// </summary>
        private static readonly (string number, (int id, float x, float y)[] enemies)[] s_patterns =
        {
            ("0001", new[] { (0, -45f, 0f), (0, -20f, 0f), (0, 20f, 0f) }),
            ("0002", new[] { (0, -50f, 0f) }),
            GiantPattern(),
        };

        /// <summary>
        /// The enemy prefabs that pattern markers name by ID.
        /// </summary>
        private static List<EnemyLoadInfo> EnemyPrefabs()
        {
            // A new list on each call, which BuildLevelComponent then extends with EnemyKinds. ID
            // 0 is the plain skeleton named by the markers of "0001" and "0002". GiantInfo adds ID
            // 50 for pattern "0050".
            return new List<EnemyLoadInfo>
            {
                new EnemyLoadInfo { ID = 0, EnemyPrefab = Skeleton<EnemySimple>("EnemySimple") },
                GiantInfo(),
            };
        }

        /// <summary>
        /// A skeleton: a trigger box the size of its body; its animator comes out of the portal
        /// (OnSpawn) and, on "Death", removes it (DestroySkull), as the clips do.
        /// </summary>
        private static GameObject Skeleton<T>(string name, System.Action<T> more = null) where T : BaseEnemy
        {
            // The callback sets the defaults every skeleton starts with: a 12 by 16 trigger box,
            // speed 25, not skippable. Callers can change them afterwards, as GiantInfo does when
            // it doubles the box to 24 by 32 and slows the giant to 10.
            return Engine.Prefab(name, go =>
            {
                BoxCollider2D box = go.AddComponent<BoxCollider2D>();
                box.size = new Vector2(12f, 16f);
                box.isTrigger = true;
                go.AddComponent<SpriteRenderer>().sprite = Sprite(name);
                go.AddComponent<DepthSorter>();
                Animator animator = go.AddComponent<Animator>();
                animator.AddEvent("", 0.5f, "OnSpawn");
                animator.AddEvent("Death", 0.4f, "DestroySkull");
                T enemy = go.AddComponent<T>();
                enemy.Speed = 25f;
                enemy.Skippable = false;
                enemy.FXRoot = go.transform;
                // TryGetValue writes the default value into NindashAchievementID when the name has
                // no entry in s_kindAchievements, so unlisted kinds keep that default.
                s_kindAchievements.TryGetValue(name, out enemy.NindashAchievementID);
                // Runs last, so a caller's action can override any default set above.
                more?.Invoke(enemy);
            });
        }

        /// <summary>
        /// The shared part of every level: the pools, the enemies and patterns, the level's UI.
        /// </summary>
        private static void BuildLevelComponent(GamePlayer player)
        {
            // Obj's third argument sets the tag. Unity rejects a tag that is not defined in the
            // project's tag list, so each tag used here has to exist there.
            Add<AmbientColorControler>(Obj("AmbientColorControler", null, "AmbientColorControler"));
            Add<MusicControler>(Obj("MusicControler")).ControlerPrefab = AudioControlerPrefab();
            Add<PoolManager>(Obj("PoolManager", null, "PoolManager"));
            // Given an empty list rather than left null.
            Add<GraveManager>(Obj("GraveManager", null, "GraveManager")).SpawnGravePoints = new List<Transform>();
            EnemiesLoader loader = Add<EnemiesLoader>(Obj("EnemiesLoader", null, "EnemiesLoader"));
            // Order matters only for position: the base prefabs come first, then the kinds. Every
            // marker ID in any pattern has to appear somewhere in this list.
            loader.Infos = EnemyPrefabs();
            loader.Infos.AddRange(EnemyKinds());
            // The spawner prefab's callback stores the EnemySpawner on the loader and gives it a
            // portal prefab. The portal's Close clip calls Deactivate at 0.3.
            Engine.Prefab("EnemySpawner", go =>
            {
                loader.Spawner = go.AddComponent<EnemySpawner>();
                loader.Spawner.Timer = 1f;
                loader.Spawner.SpawnFX = Engine.Prefab("Portal", fx =>
                {
                    fx.AddComponent<DeactivateAnimationEvent>();
                    fx.AddComponent<Animator>().AddEvent("Close", 0.3f, "Deactivate");
                });
            });
            // The static table and the kind patterns are turned into prefabs together. Boss
            // patterns are appended after them, built from the loader set up above.
            List<Pattern> patterns = Patterns(s_patterns.Concat(s_kindPatterns));
            patterns.AddRange(BossPatterns(loader));
            Add<WaveManager>(Obj("WaveManager", null, "WaveControler")).Patterns = patterns;
            LevelUi();
        }

        /// <summary>
        /// One PatternInfo prefab a pattern, with an EnemyInfo marker for each enemy ID at its place.
        /// </summary>
        private static List<Pattern> Patterns(IEnumerable<(string, (int, float, float)[])> table)
        {
            // Each table row becomes one "PatternNNNN_Info" prefab plus one Pattern named by its
            // number. For example, ("0050", [(50, 0, 0)]) gives "Pattern0050_Info" with one marker
            // at the origin whose EnemyID is 50.
            List<Pattern> patterns = new List<Pattern>();
            foreach ((string number, (int id, float x, float y)[] enemies) in table)
            {
                // Assigned inside the prefab callback, so the Pattern added below relies on that
                // callback having run by the time Prefab returns.
                PatternInfo info = null;
                Engine.Prefab("Pattern" + number + "_Info", go =>
                {
                    info = Add<PatternInfo>(go);
                    // An empty enemies array yields a PatternInfo with no markers. A number that
                    // appears twice yields two Patterns with the same name.
                    foreach ((int id, float x, float y) in enemies)
                    {
                        GameObject marker = Obj("EnemyInfo", go.transform);
                        marker.transform.localPosition = new Vector3(x, y, 0f);
                        Add<EnemyInfo>(marker).EnemyID = id;
                    }
                });
                patterns.Add(new Pattern { Infos = info, PatternName = number });
            }
            return patterns;
        }

        /// <summary>
        /// The root is tagged "LevelUIRoot". Its Fader image is also the one the pause menu's retry
        /// button fades in, rather than the PauseFader.
        /// </summary>
        private static void LevelUi()
        {
            GameObject root = Ui("LevelUIRoot", null);
            root.tag = "LevelUIRoot";
            Transform r = root.transform;
            LevelUIRoot ui = Add<LevelUIRoot>(root);
            ui.Fader = Picture("Fader", r);
            ui.BlackScreen = Picture("BlackScreen", r);
            ui.MaxLifePoint = 3;
            ui.HeartRoot = Ui("Hearts", r).transform;
            ui.HeartList = new List<GameObject>();
            // Counts from 1 to MaxLifePoint inclusive, so with 3 the list holds Heart1, Heart2 and
            // Heart3, one entry per life point.
            for (int i = 1; i <= ui.MaxLifePoint; i++)
            {
                ui.HeartList.Add(Picture("Heart" + i, ui.HeartRoot).gameObject);
            }
            ui.HeartShield = Picture("HeartShield", ui.HeartRoot).gameObject;
            ui.Score = Add<ScoreRoot>(Ui("ScoreRoot", r));
            ui.Score.ScoreLabel = Label("ScoreLabel", ui.Score.transform);
            ui.TopBlack = Picture("TopBlack", r).gameObject;
            ui.BottomBlack = Picture("BottomBlack", r).gameObject;
            ui.LeftBlack = Picture("LeftBlack", r).gameObject;
            ui.RightBlack = Picture("RightBlack", r).gameObject;
            ui.KunaiTime = Ui("KunaiTime", r);
            ui.LeftKunai = Picture("LeftKunai", ui.KunaiTime.transform).gameObject;
            ui.RightKunai = Picture("RightKunai", ui.KunaiTime.transform).gameObject;
            ui.KunaiTimeAnimator = Add<Animator>(Ui("KunaiTimeTitle", r));
            ui.BoosLifeRoot = Ui("BossLife", r);
            ui.BossRemaingLife = Picture("BossRemainingLife", ui.BoosLifeRoot.transform);
            ui.WaveView = WaveScroll(r);

            Options options = Add<Options>(Ui("Options", r));
            options.BottomRibbon = Ui("BottomRibbon", options.transform);
            options.SubButtons = Ui("SubButtons", options.transform);
            // Only the fader is set here. Which scene the retry button loads is left to
            // LoadSceneAds.
            options.RetryButton = LoadButton("RetryButton", options.SubButtons.transform, ui.Fader.gameObject);
            options.Fader = Picture("PauseFader", options.transform);
            options.Pause = Ui("Pause", options.transform);
            // The pause panel starts hidden. The pause button and the resume button below both
            // call the same OnClic.
            options.Pause.SetActive(false);
            Press("PauseButton", options.transform, options.OnClic);
            Press("ResumeButton", options.Pause.transform, options.OnClic);
            ui.OptionRoot = options;
        }

        /// <summary>
        /// The wave scroll: a pastille per wave step, a skeleton pawn per wave, the boss pawn last
        /// and the ninja's pawn, which strikes its way along the waves.
        /// </summary>
        private static WaveUiView WaveScroll(Transform parent)
        {
            // Builds the scroll's static parts under WaveView. The pastilles and the monster and
            // boss pawns are made as prefabs rather than placed, and SkinToSouls starts as an
            // empty list.
            WaveUiView view = Add<WaveUiView>(Ui("WaveView", parent));
            Transform v = view.transform;
            view.Fader = Add<CanvasGroup>(Ui("Fader", v));
            view.Paper = Picture("Paper", v).gameObject;
            view.LeftRoll = Picture("LeftRoll", v).gameObject;
            view.RightRoll = Picture("RightRoll", v).gameObject;
            view.ViewPastileParent = Ui("Pastilles", v).transform;
            view.WaveStepLeft = Pastille("WaveStepLeft");
            view.WaveStepPrefab = Pastille("WaveStep");
            view.WaveStepRight = Pastille("WaveStepRight");
            view.PawnRoot = Ui("Pawns", v);
            view.NinjaPion = Ui("NinjaPawn", v);
            Add<Animator>(view.NinjaPion);
            view.NinjaVisual = Picture("NinjaVisual", view.NinjaPion.transform).gameObject;
            view.NinjetteVisual = Picture("NinjetteVisual", view.NinjaPion.transform).gameObject;
            view.MonsterPawn = Engine.Prefab("MonsterPawn", go => Add<Animator>(go));
            view.BossPawn = Engine.Prefab("BossPawn", go => Add<Animator>(go));
            view.SkinToSouls = new List<SkinToSound>();
            return view;
        }

        /// <summary>
        /// A pastille prefab whose WaveUIPastille points its Center at a child image named
        /// "Center".
        /// </summary>
        private static GameObject Pastille(string name)
        {
            return Engine.Prefab(name, go => Add<WaveUIPastille>(go).Center = Picture("Center", go.transform).transform);
        }
    }
}
