/*
 * Sets up boss fights: BossLevel reads the active scene's name, finds its world in s_bossLevels
 * and gives the level one of three bosses, all built on the frame that Boss<T> shares. Each boss
 * builder then adds its own positions, effects, wave lists and prefabs, and registers animator
 * clip events by method name. The wave lists name entries of s_bossPatterns, each a list of (enemy
 * id, x, y) triples. BossPatterns registers the barrel under BarrelID and builds those patterns
 * only once the level is marked as a boss level, so BossLevel has to run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace PhonePlayer
{
    public static partial class SceneTable
    {
        /// <summary>
        /// Each world's last level; world w (0-based) is fought against Boss01 (worlds 1-2),
        /// Boss02 (3-4) or Boss03 (5-6), its achievement being 19 + w.
        /// </summary>
        private static readonly int[] s_bossLevels = { 16, 30, 45, 60, 75, 90 };

        /// <summary>
        /// The id the B1 patterns use for the barrel and under which BossPatterns adds the barrel
        /// prefab; the other patterns use ids 0 and 1.
        /// </summary>
        private const int BarrelID = 100;

        /// <summary>
        /// The boss patterns, in world units: "B1.." barrels falling in lanes, "B2.." the spots
        /// Boss02's babies strike (the last one stays stunned), "B30." Boss03's moles (ID 0) and
        /// "B31." its bombs, whose first point is where the boss stands.
        /// </summary>
        private static readonly (string number, (int id, float x, float y)[] enemies)[] s_bossPatterns =
        {
            ("B101", new[] { (BarrelID, -40f, 0f), (BarrelID, 0f, 0f), (BarrelID, 40f, 0f) }),
            ("B102", new[] { (BarrelID, 0f, 0f), (BarrelID, -40f, 30f), (BarrelID, 40f, 30f), (BarrelID, 0f, 60f) }),
            ("B103", new[] { (BarrelID, -20f, 0f), (BarrelID, 20f, 0f), (BarrelID, -40f, 40f), (BarrelID, 40f, 40f) }),
            ("B201", new[] { (0, -30f, -40f), (0, 30f, -40f), (0, 0f, -10f) }),
            ("B202", new[] { (0, 30f, -80f), (0, -30f, -80f), (0, 30f, 0f), (0, -20f, -20f) }),
            ("B203", new[] { (0, 0f, -80f), (0, -40f, -60f), (0, 40f, -60f), (0, -40f, 0f), (0, 20f, -30f) }),
            ("B301", new[] { (0, 0f, -20f), (0, 0f, 20f) }),
            ("B302", new[] { (0, 0f, -30f), (0, 0f, 10f), (0, 0f, 50f) }),
            ("B311", new[] { (0, 0f, 100f), (1, 0f, 40f), (1, -50f, 40f), (1, 50f, 40f) }),
        };

        /// <summary>
        /// A "_boss" level: the world's boss, its gate, and the places its fight uses.
        /// </summary>
        private static void BossLevel(LevelWaveControler level)
        {
            string name = SceneManager.GetActiveScene().name;
            // The four characters from index 6 are read as a level number and looked up in
            // s_bossLevels: "0045" gives 45, at index 2, so world 2. A name ending in "_boss" that
            // is too short, or has no digits there, throws.
            int world = name.EndsWith("_boss") ? System.Array.IndexOf(s_bossLevels, int.Parse(name.Substring(6, 4))) : -1;
            if (world < 0)
            {
                // Any other scene, or a number missing from the table, leaves the level unchanged.
                return;
            }
            level.LevelType = LevelType.Boss;
            // Worlds 0-1 get Boss01, 2-3 Boss02, 4-5 Boss03; the cast gives the conditional one
            // type. World 2 gives Boss02, AchievementID "boss3" and BossAchID 21.
            level.Boss = world < 2 ? Boss01() : world < 4 ? Boss02() : (BaseBoss)Boss03();
            level.Boss.AchievementID = "boss" + (world + 1);
            PrefabTable.Set(level.Boss, "BossAchID", 19 + world);
        }

        /// <summary>
        /// What every boss holds: a trigger box, its animator, the visual (sprites) and shadow
        /// roots, the gate, the stun stars, the aura, the death effect and the ninja's left border.
        /// </summary>
        private static T Boss<T>(string name, float x, float y, float size) where T : BaseBoss
        {
            GameObject go = Obj(name);
            // The root sits at (x, y), and its box is a size by size trigger square.
            go.transform.position = new Vector3(x, y, 0f);
            BoxCollider2D box = Add<BoxCollider2D>(go);
            box.size = new Vector2(size, size);
            box.isTrigger = true;
            Add<Animator>(go);
            T boss = Add<T>(go);
            boss.BaseLifePoint = 8;
            boss.FXRoot = go.transform;
            // The hierarchy is root, VisualRoot, SpritesRoot, Body, beside root, ShadowRoot,
            // Shadow; the builders reach VisualRoot as SpritesRoot's parent.
            GameObject visual = Obj("VisualRoot", go.transform);
            boss.SpritesRoot = Obj("SpritesRoot", visual.transform);
            Add<SpriteRenderer>(Obj("Body", boss.SpritesRoot.transform)).sprite = Sprite(name);
            GameObject shadow = Obj("ShadowRoot", go.transform);
            boss.Shadow = Add<SpriteRenderer>(Obj("Shadow", shadow.transform));
            boss.DestroyFX = PrefabTable.Fx("BossDestroy", 1f, true);
            // The left border and the gate get no parent, unlike the boss's own parts; the border
            // sits at x -90.
            boss.LeftNinjaBorder = Obj("LeftNinjaBorder");
            boss.LeftNinjaBorder.transform.position = new Vector3(-90f, 0f, 0f);
            boss.GateAnimator = Add<Animator>(Obj("Gate"));
            boss.GateAnimator.enabled = false;
            BossStunEffect stun = Add<BossStunEffect>(Obj("BossStunEffect", go.transform));
            Transform stars = Obj("Stars", stun.transform).transform;
            // Two stars under a Stars root, turning at the speeds 90 and 180, all set by name.
            PrefabTable.Set(stun, "starsRootTransform", stars, "starTransforms", new[] { Obj("Star1", stars).transform, Obj("Star2", stars).transform },
                "rotationSpeed", 90f, "secondaryRotationSpeed", 180f);
            // The stun effect is built inactive, so the stars don't show when the boss appears.
            stun.gameObject.SetActive(false);
            PrefabTable.Set(boss, "bossStunEffect", stun, "ShadowRoot", shadow, "AuraFX", Obj("Aura", go.transform));
            return boss;
        }

        private static ParticleSystem Particles(string name, GameObject parent)
        {
            // A child effect of the given parent: one half-second run with a 0.5 lifetime, no
            // loop, and not started on awake, so it shows only when played.
            ParticleSystem particles = Add<ParticleSystem>(Obj(name, parent.transform));
            ParticleSystem.MainModule main = particles.main;
            main.playOnAwake = false;
            main.loop = false;
            main.duration = 0.5f;
            main.startLifetime = 0.5f;
            return particles;
        }

        private static BossWaveInformation BossWave(int difficulty, params string[] patterns)
        {
            // Every boss wave spaces its patterns 3 apart and is a Normal wave.
            return new BossWaveInformation { Difficulty = difficulty, PatternSpacing = 3f, WaveType = WaveType.Normal, PatternNames = new List<string>(patterns) };
        }

        /// <summary>
        /// Boss01: jumps off (clip event JumpOut), falls back on the spot that the hit zone warns
        /// of (earthQake, then FallIn), taps the ground as a barrel comes (TapStrike); it lands at
        /// the top to throw a wave, at the centre to be hit.
        /// </summary>
        private static Boss01 Boss01()
        {
            // Boss01 starts at (0, 110), the same spot as LaunchPosition; its waves spawn around y
            // 120, and ScreenCenter is at y 20.
            Boss01 boss = Boss<Boss01>("Boss01", 0f, 110f, 40f);
            boss.VisualRoot = boss.SpritesRoot.transform.parent.gameObject;
            boss.LaunchPosition = Obj("LaunchPosition").transform;
            boss.LaunchPosition.position = new Vector3(0f, 110f, 0f);
            boss.WaveSpawnCenter = Obj("BossWaveSpawn").transform;
            boss.WaveSpawnCenter.position = new Vector3(0f, 120f, 0f);
            boss.ScreenCenter = Obj("ScreenCenter").transform;
            boss.ScreenCenter.position = new Vector3(0f, 20f, 0f);
            boss.ShieldFX = new[] { Particles("ShieldFX", boss.gameObject) };
            boss.StateDuration = 8f;
            // Three difficulties, 0 to 2; the last one names two patterns, B101 and B103.
            boss.WaveInformations = new List<BossWaveInformation> { BossWave(0, "B101"), BossWave(1, "B102"), BossWave(2, "B101", "B103") };
            // The hit zone prefab is built, and only its DonkeySkullHitZone is kept; its Wave
            // particles are a child of that prefab.
            boss.Impact = Engine.Prefab("DonkeySkullHitZone", go =>
            {
                PrefabTable.Set(go.AddComponent<DonkeySkullHitZone>(), "duration", 1.8f, "pulsationSpeed", 5f, "pulsationSpeedUp", 0.2f,
                    "fadeDuration", 0.3f, "SpriteRenderer", go.AddComponent<SpriteRenderer>(), "waveFX", Particles("Wave", go));
            }).GetComponent<DonkeySkullHitZone>();
            Animator animator = boss.GetComponent<Animator>();
            // Events are given by clip name, time and method name; on Fall, earthQake at 0.2 comes
            // before FallIn at 0.4.
            animator.AddEvent("Jump", 0.5f, "JumpOut");
            animator.AddEvent("Fall", 0.2f, "earthQake");
            animator.AddEvent("Fall", 0.4f, "FallIn");
            animator.AddEvent("Tap", 0.2f, "TapStrike");
            animator.AddFinalState("Death");
            return boss;
        }

        /// <summary>
        /// A barrel that Boss01 throws: a bomb that shows below YAppearPosition and falls.
        /// </summary>
        private static GameObject Barrel()
        {
            return Engine.Prefab("Barrel", go =>
            {
                BoxCollider2D box = go.AddComponent<BoxCollider2D>();
                // A 12 by 16 trigger box, with a DepthSorter on the same object.
                box.size = new Vector2(12f, 16f);
                box.isTrigger = true;
                go.AddComponent<DepthSorter>();
                Boss01_Barrel barrel = go.AddComponent<Boss01_Barrel>();
                barrel.VisualRoot = Obj("Visual", go.transform);
                barrel.VisualRoot.AddComponent<SpriteRenderer>().sprite = Sprite("Barrel");
                barrel.BarrelAnimator = barrel.VisualRoot.AddComponent<Animator>();
                barrel.Shadow = Obj("Shadow", go.transform);
                barrel.Shadow.AddComponent<SpriteRenderer>();
                barrel.Smoke = Obj("Smoke", go.transform);
                barrel.Sparkle = Particles("Sparkle", go);
                barrel.BurstFX = PrefabTable.Fx("BarrelBurst", 0.5f, true);
                // The barrel appears at 0.8, falls at speed 60 and has a Strength of 0.
                barrel.YAppearPosition = 0.8f;
                barrel.Speed = 60f;
                barrel.Strength = 0;
                barrel.FXRoot = go.transform;
            });
        }

        /// <summary>
        /// Boss02 at the top: its babies strike the pattern's spots (clip event HitGround) and
        /// the last one stays stunned; fireballs when it misses.
        /// </summary>
        private static Boss02 Boss02()
        {
            // Boss02 starts at (0, 40), and its TopPosition is at y 100.
            Boss02 boss = Boss<Boss02>("Boss02", 0f, 40f, 40f);
            GameObject visual = boss.SpritesRoot.transform.parent.gameObject;
            // The tweener acts on VisualRoot, not on the root object, with To (0, 4, 0) and
            // Duration 1.
            boss.FlyTweener = Add<TweenPosition>(visual);
            boss.FlyTweener.Target = visual;
            boss.FlyTweener.To = new Vector3(0f, 4f, 0f);
            boss.FlyTweener.Duration = 1f;
            boss.TopPosition = Obj("TopPosition").transform;
            boss.TopPosition.position = new Vector3(0f, 100f, 0f);
            boss.FireAura = Particles("FireAura", boss.gameObject);
            boss.AspirFXLines = Particles("AspirFXLines", boss.gameObject);
            boss.pouf = Particles("Pouf", boss.gameObject);
            boss.glowMouth = new[] { Add<SpriteRenderer>(Obj("GlowMouth", boss.SpritesRoot.transform)) };
            boss.LeftWingAlpha = Obj("LeftWing", boss.SpritesRoot.transform);
            boss.RightWingAlpha = Obj("RightWing", boss.SpritesRoot.transform);
            boss.WaveInformations = new List<BossWaveInformation> { BossWave(0, "B201"), BossWave(1, "B202"), BossWave(2, "B203") };
            // Boss02's timings and counts: 0.5 between babies, 5 of bomb casting, 3 micro bombs, 6
            // bombs 0.4 apart, and a weak phase of 5.
            boss.TimeBetweenBaby = 0.5f;
            boss.CastBombDuration = 5f;
            boss.MicroBombcount = 3;
            boss.Bombcount = 6;
            boss.TimeBetweenBombs = 0.4f;
            boss.WeakPhaseDuration = 5f;
            // The baby burst is pooled (destroy false), while the fireball's burst is destroyed.
            boss.BurstFX = PrefabTable.Fx("BabyBurst", 0.5f, false);
            boss.BombPrefab = Engine.Prefab("Fireball", go =>
            {
                go.AddComponent<CircleCollider2D>().isTrigger = true;
                go.AddComponent<DepthSorter>();
                Boss02_fireball fireball = go.AddComponent<Boss02_fireball>();
                fireball.Speed = 80f;
                fireball.BurstFX = PrefabTable.Fx("FireballBurst", 0.5f, true);
                fireball.FXRoot = go.transform;
            });
            boss.BabyPrefab = Engine.Prefab("Baby", go =>
            {
                CircleCollider2D circle = go.AddComponent<CircleCollider2D>();
                circle.radius = 8f;
                circle.isTrigger = true;
                // Each baby's Strike clip calls HitGround at 0.3.
                go.AddComponent<Animator>().AddEvent("Strike", 0.3f, "HitGround");
                Boss02_Baby baby = go.AddComponent<Boss02_Baby>();
                baby.SpritesRoot = Obj("SpritesRoot", go.transform);
                Add<SpriteRenderer>(Obj("Body", baby.SpritesRoot.transform)).sprite = Sprite("Baby");
                baby.Shadow = Add<SpriteRenderer>(Obj("Shadow", go.transform));
                baby.HitZone = Add<SpriteRenderer>(Obj("HitZone", go.transform));
                baby.FXRoot = go.transform;
            });
            return boss;
        }

        /// <summary>
        /// Boss03, the mole: walks up from the bottom, raises moles, then chases the ninja among
        /// its bombs and bites (clip event OnBite); biting a bomb stuns it.
        /// </summary>
        private static Boss03 Boss03()
        {
            // Boss03 starts at (0, -120) with a 30 box that is switched off at once; nothing in
            // this builder switches it back on.
            Boss03 boss = Boss<Boss03>("Boss03", 0f, -120f, 30f);
            boss.GetComponent<BoxCollider2D>().enabled = false;
            boss.VisualRoot = boss.SpritesRoot.transform.parent.gameObject;
            boss.BottomMachoire = Add<SpriteRenderer>(Obj("BottomMachoire", boss.SpritesRoot.transform));
            boss.FXGround = new[] { Particles("GroundFX", boss.gameObject) };
            boss.LaunchPosition = Obj("LaunchPosition").transform;
            boss.LaunchPosition.position = new Vector3(0f, 100f, 0f);
            boss.CenterScreen = Obj("CenterScreen").transform;
            boss.WalkSpeed = 60f;
            // Two mole difficulties and one bomb wave; in B311, the entry with id 0 at (0, 100) is
            // where the boss stands, and the three id 1 entries are bombs.
            boss.MoleWaveInformations = new List<BossWaveInformation> { BossWave(0, "B301"), BossWave(1, "B302") };
            boss.BombWaveInformations = new List<BossWaveInformation> { BossWave(0, "B311") };
            // Moles and bombs come from the same builder and differ only by the bomb flag.
            boss.BabyPrefab = Mole("Mole", false);
            boss.BossBomb = Mole("MoleBomb", true);
            boss.GetComponent<Animator>().AddEvent("Bite", 0.4f, "OnBite");
            return boss;
        }

        /// <summary>
        /// A mole that comes out of its pentacle (clip event OnSpawn) and digs, or a bomb that
        /// grows out of it.
        /// </summary>
        private static GameObject Mole(string name, bool bomb)
        {
            return Engine.Prefab(name, go =>
            {
                CircleCollider2D circle = go.AddComponent<CircleCollider2D>();
                circle.radius = 8f;
                circle.isTrigger = true;
                go.AddComponent<DepthSorter>();
                GameObject visual = Obj("Visual", go.transform);
                visual.AddComponent<SpriteRenderer>().sprite = Sprite(name);
                // Only moles get an animator: Spawn calls OnSpawn and Death calls DestroySkull,
                // both at 0.3.
                if (!bomb)
                {
                    Animator animator = go.AddComponent<Animator>();
                    animator.AddEvent("Spawn", 0.3f, "OnSpawn");
                    animator.AddEvent("Death", 0.3f, "DestroySkull");
                }
                Boss03_Baby mole = go.AddComponent<Boss03_Baby>();
                mole.IsBomb = bomb;
                // An empty array, not null, so downFX always has a value.
                mole.downFX = new ParticleSystem[0];
                mole.SpawnPentacle = Obj("Pentacle", go.transform).AddComponent<Animator>();
                mole.BurstFX = PrefabTable.Fx(name + "Burst", 0.5f, true);
                mole.FXRoot = go.transform;
                if (bomb)
                {
                    // A bomb's visual gets a TweenScale toward scale 1 over 0.3, disabled at
                    // creation.
                    mole.Tweener = visual.AddComponent<TweenScale>();
                    mole.Tweener.Target = visual;
                    mole.Tweener.To = Vector3.one;
                    mole.Tweener.Duration = 0.3f;
                    mole.Tweener.enabled = false;
                }
            });
        }

        /// <summary>
        /// In a boss level, the boss patterns, with the barrel among the enemies patterns name.
        /// </summary>
        private static List<Pattern> BossPatterns(EnemiesLoader loader)
        {
            // No LevelWaveControler, or a level that BossLevel didn't mark as a boss level, gives
            // an empty list.
            LevelWaveControler level = Object.FindObjectOfType<LevelWaveControler>();
            if (level == null || level.LevelType != LevelType.Boss)
            {
                return new List<Pattern>();
            }
            // Each call adds the barrel under BarrelID, so the B1 patterns can resolve id 100; a
            // second call adds a second entry.
            loader.Infos.Add(new EnemyLoadInfo { ID = BarrelID, EnemyPrefab = Barrel() });
            return Patterns(s_bossPatterns);
        }
    }
}
