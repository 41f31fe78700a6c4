/*
 * Sets up enemy content from tables: level scene names map to patterns, and each pattern lists
 * EnemyKinds IDs, each with two numbers. EnemyKinds builds six enemy kinds, and a kind's list
 * position gives its ID. EnemyLevel reads the active scene's name and applies the first rule that
 * matches. The rule either gives the level its waves, lays out scenery, or makes it a pentacle
 * level with a mage. Particles, Pentacle and Decor are small builders shared by these steps.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PhonePlayer
{
    public static partial class SceneTable
    {
        /// <summary>
        /// The levels of one enemy kind, with the pattern of that kind ("0101" ... by ID).
        /// </summary>
        private static readonly Dictionary<string, string> s_kindLevels = new Dictionary<string, string>
        {
            ["Niveau0003"] = "0101", ["Niveau0004"] = "0102", ["Niveau0006"] = "0103",
            ["Niveau0009"] = "0104", ["Niveau0011"] = "0105", ["Niveau0012"] = "0106",
        };

        /// <summary>
        /// The achievement that counts the kills of each enemy kind (2 to 8, the collection's enemies 002 to 008).
        /// </summary>
        private static readonly Dictionary<string, int> s_kindAchievements = new Dictionary<string, int>
        {
            ["EnemyShield"] = 2, ["EnemyBomb"] = 3, ["EnemySpectre"] = 4, ["EnemiesDigger"] = 5,
            ["Enemy_Lancer"] = 6, ["EnemiesGrave"] = 7, ["EnemyMage"] = 8,
        };

        /// <summary>
        /// Scene names that EnemyLevel checks after the kind table; neither is a key of
        /// s_kindLevels.
        /// </summary>
        public const string DecorLevel = "Niveau0013";
        public const string KunaiLevel = "Niveau0014";

        /// <summary>
        /// Each entry is an EnemyKinds ID followed by two numbers. Patterns 0101 to 0106 each use
        /// the kind whose ID is the pattern's last digit, and 0103 uses it three times.
        /// </summary>
        private static readonly (string, (int, float, float)[])[] s_kindPatterns =
        {
            ("0101", new[] { (1, 0f, 0f) }),
            ("0102", new[] { (2, 0f, 0f) }),
            ("0103", new[] { (3, -45f, 0f), (3, 0f, 40f), (3, 45f, 0f) }),
            ("0104", new[] { (4, 0f, 0f) }),
            ("0105", new[] { (5, 0f, 0f) }),
            ("0106", new[] { (6, 0f, 0f) }),
        };

        /// <summary>
        /// The enemy kinds besides the skeleton, by the IDs the patterns name.
        /// </summary>
        private static List<EnemyLoadInfo> EnemyKinds()
        {
            // The order fixes the IDs: the loop below gives index i the ID i + 1, so EnemyShield
            // is 1 and EnemiesGrave is 6. Reordering changes which prefab a pattern's ID refers
            // to.
            GameObject[] kinds =
            {
                Skeleton<EnemyShield>("EnemyShield", e =>
                {
                    e.BaseLifePoint = 2;
                    // The Shield sits under a ShieldHolder child, not directly on the enemy.
                    e.Shield = Obj("Shield", Obj("ShieldHolder", e.transform).transform);
                    e.ShieldDestroyFX = new[] { Particles("ShieldBreak", e.transform) };
                }),
                Skeleton<EnemyBomb>("EnemyBomb", e =>
                {
                    e.Strength = 0;
                    e.Skippable = true;
                    e.BurstFX = PrefabTable.Fx("BombBurst", 0.5f, true);
                }),
                Skeleton<EnemySpectre>("EnemySpectre", e =>
                {
                    e.Renderer = e.GetComponent<SpriteRenderer>();
                    e.spectreAura = Obj("SpectreAura", e.transform);
                    e.spectreTransformationFX = PrefabTable.Fx("SpectreTransformation", 0.5f, true);
                }),
                Skeleton<EnemiesDigger>("EnemiesDigger", e => e.downFX = new[] { Particles("DigFX", e.transform) }),
                Skeleton<Enemy_Lancer>("Enemy_Lancer", e =>
                {
                    GameObject spear = Obj("Spear", e.transform);
                    // The spear hangs 14 units below the lancer with a 4 by 12 trigger box, and
                    // Owner points back at the lancer holding it.
                    spear.transform.localPosition = new Vector3(0f, -14f, 0f);
                    BoxCollider2D box = Add<BoxCollider2D>(spear);
                    box.size = new Vector2(4f, 12f);
                    box.isTrigger = true;
                    e.Weapon = Add<Spear>(spear);
                    e.Weapon.Owner = e;
                }),
                Skeleton<EnemiesGrave>("EnemiesGrave", e => e.SpawnPosition = Obj("SpawnPosition", e.transform).transform),
            };
            List<EnemyLoadInfo> infos = new List<EnemyLoadInfo>();
            for (int i = 0; i < kinds.Length; i++)
            {
                // IDs start at 1, not 0.
                infos.Add(new EnemyLoadInfo { ID = i + 1, EnemyPrefab = kinds[i] });
            }
            return infos;
        }

        /// <summary>
        /// Adds a particle system on a new child with play on awake turned off; the MainModule copy
        /// writes through to the system.
        /// </summary>
        private static ParticleSystem Particles(string name, Transform parent)
        {
            ParticleSystem particles = Add<ParticleSystem>(Obj(name, parent));
            ParticleSystem.MainModule main = particles.main;
            main.playOnAwake = false;
            return particles;
        }

        /// <summary>
        /// The waves of a level of one kind, of the decor level, of the kunai time level, and of
        /// every fifth level, a pentacle level with its summoning mage at the top.
        /// </summary>
        private static void EnemyLevel(LevelWaveControler level)
        {
            // The branches are tried in order: kind table, kunai level, decor level, then the
            // every-fifth-level rule. A name matching none leaves the level's waves untouched.
            string name = SceneManager.GetActiveScene().name;
            string pattern;
            if (s_kindLevels.TryGetValue(name, out pattern))
            {
                // A kind level gets two waves: its pattern alone, then its pattern with 0001.
                level.WaveInformations = new List<WaveInformation> { Wave(pattern), Wave(pattern, "0001") };
            }
            else if (name == KunaiLevel)
            {
                level.WaveInformations = new List<WaveInformation> { Wave("0001"), Wave("0002") };
                // Only the first wave is marked KunaiTime.
                level.WaveInformations[0].WaveType = WaveType.KunaiTime;
            }
            else if (name == DecorLevel)
            {
                // The decor level gets no waves here, only five pieces: three at y 20, and two
                // dangerous ones at y -100.
                Decor<DecorCollision>("Bush", DecorType.Smooth, false, -55f, 20f);
                Decor<DecorCollision>("Rock", DecorType.Solid, false, 55f, 20f);
                Decor<DecorCollision>("Wall", DecorType.Stopper, false, 0f, 20f);
                Decor<DecorCollision>("Spikes", DecorType.Smooth, true, -55f, -100f);
                Fleau fleau = Decor<Fleau>("Fleau", DecorType.Solid, true, 55f, -100f);
                // Visual is the object Decor made the tween target. The flail also carries its own
                // pentacle and an Animator.
                fleau.Visual = fleau.TweenTarget;
                fleau.Pentacle = Pentacle(fleau.transform);
                Add<Animator>(fleau.gameObject);
            }
            else if (name.Length == 10 && int.Parse(name.Substring(6)) % 5 == 0)
            {
                level.LevelType = LevelType.Pentacle;
                level.WaveInformations = new List<WaveInformation> { Wave("0002", "0001") };
                // The mage is built from its template, then instantiated at (0, 104, 0).
                // GetComponent returns the EnemyMage on that copy.
                level.Mage = Object.Instantiate(Skeleton<EnemyMage>("EnemyMage", e =>
                {
                    e.BaseLifePoint = 20;
                    e.FillGauge = Add<MeshRenderer>(Obj("FillGauge", e.transform));
                    e.ShieldFX = new[] { Particles("MageShield", e.transform) };
                    e.Pentacle = Pentacle(e.transform);
                }), new Vector3(0f, 104f, 0f), Quaternion.identity).GetComponent<EnemyMage>();
            }
        }

        /// <summary>
        /// A summoning circle whose "Close" clip ends by hiding it.
        /// </summary>
        private static GameObject Pentacle(Transform parent)
        {
            GameObject pentacle = Obj("Pentacle", parent);
            // DeactivateAnimationEvent is added because Unity delivers animation events to
            // components on the animator's own object. Without it, Deactivate on the Close clip
            // has no receiver.
            Add<DeactivateAnimationEvent>(pentacle);
            Add<Animator>(pentacle).AddEvent("Close", 0.3f, "Deactivate");
            return pentacle;
        }

        /// <summary>
        /// A piece of scenery the ninja can strike: its collider and the visual it shoves.
        /// </summary>
        private static T Decor<T>(string name, DecorType type, bool dangerous, float x, float y) where T : DecorCollision
        {
            // Places the piece at (x, y) with a 16 by 16 trigger box. T must derive from
            // DecorCollision, so the shared fields can be set for any subclass.
            GameObject go = Obj(name);
            go.transform.position = new Vector3(x, y, 0f);
            BoxCollider2D box = Add<BoxCollider2D>(go);
            box.size = new Vector2(16f, 16f);
            box.isTrigger = true;
            T decor = Add<T>(go);
            decor.decorMaterial = type;
            decor.IsDangerous = dangerous;
            decor.TweenTarget = Obj("Visual", go.transform);
            // The visual child's sprite is fetched by the piece's own name, so the Fleau piece
            // uses the Fleau sprite.
            Add<SpriteRenderer>(decor.TweenTarget).sprite = Sprite(name);
            return decor;
        }
    }
}
