/*
 * Fights the bosses of worlds 1 to 3 through the story map. Play saves every earlier level, taps
 * the boss's tomb and keeps the level controller and score. Fight then, every quarter second, asks
 * a per-boss aim function where to tap, converting world points to screen pixels through
 * Camera.main. Most aim functions return ToCorner when the boss can't be hit, which sends the
 * ninja to a fixed spot in the lower left. AssertWon checks the results screen, full life, the
 * score, the achievement and the Game Center log.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each world's last level, chosen on the story map and fought with taps aimed through the
    /// camera; the ninja waits away from where the boss lands and throws.
    /// </summary>
    public class BossTests : PlayerTest
    {
        /// <summary>
        /// The spot where the ninja waits, away from where the boss lands.
        /// </summary>
        private static readonly Vector3 s_corner = new Vector3(-75f, -120f, 0f);

        private LevelWaveControler m_level;
        private ScoreRoot m_score;

        /// <summary>
        /// Saves every level before BOSS, opens the map and starts BOSS from its tomb (K on its world).
        /// </summary>
        private void Play(int boss, int k)
        {
            Start();
            for (int n = 1; n < boss; n++)
            {
                // Boss levels carry the _boss suffix: 16, then every multiple of 15 after it. For
                // example, n=16 gives Niveau0016_boss, n=17 gives Niveau0017 and n=30 gives
                // Niveau0030_boss.
                SaveManager.Save("Niveau" + n.ToString("D4") + (n == 16 || n > 16 && n % 15 == 0 ? "_boss" : ""), 3, 1000);
            }
            // Four tombs per row, each row 360 px higher than the last. For k=15: x = 180 + 240*3
            // = 900, y = 1590 - 360*3 = 510. For k=14 the tap lands at 660,510.
            Run("click StoryButton", "wait 3", "tap " + (180 + 240 * (k % 4)) + " " + (1590 - 360 * (k / 4)), "wait 2", "click GoButton", "wait 1");
            m_level = UnityEngine.Object.FindObjectOfType<LevelWaveControler>();
            m_score = UnityEngine.Object.FindObjectOfType<ScoreRoot>();
            Assert.Equal("Niveau" + boss.ToString("D4") + "_boss", SceneManager.GetActiveScene().name);
        }

        private void Tap(Vector3 world)
        {
            Vector3 screen = Camera.main.WorldToScreenPoint(world);
            // Invariant formatting keeps a dot as the decimal separator, whatever the test
            // machine's culture.
            Run(FormattableString.Invariant($"tap {screen.x} {screen.y}"));
        }

        private bool ResultsLoaded()
        {
            // The results count as shown once either the log mentions the scene or the scene is
            // loaded.
            return Logged("'ScoringLevel'") || SceneManager.GetSceneByName("ScoringLevel").isLoaded;
        }

        /// <summary>
        /// Every quarter second, while the ninja is not dashing, taps where AIM says (nothing for
        /// null), until the results show.
        /// </summary>
        private void Fight(Func<BaseBoss, Vector3, Vector3?> aim)
        {
            // At most 400 quarter-second steps, which is 100 s of game time.
            for (int i = 0; i < 400 && !ResultsLoaded(); i++)
            {
                BaseBoss boss = m_level.Boss;
                // Nothing is tapped while the boss is missing or dead, or while the ninja is
                // mid-dash.
                Vector3? target = boss != null && !boss.IsDead() && m_level.Ninja.State != NinjaState.Dashing ? aim(boss, m_level.Ninja.transform.position) : null;
                if (target.HasValue)
                {
                    Tap(target.Value);
                }
                Run("wait 0.25");
            }
        }

        private static Vector3? ToCorner(Vector3 ninja)
        {
            // Returns null once the ninja is already at x ≤ -55 and y ≤ -40. For example,
            // (-70,-100) gives null, while (0,-100) gives the corner.
            return ninja.x > -55f || ninja.y > -40f ? s_corner : null;
        }

        private void AssertWon(int achievement, string gameCenterId)
        {
            Assert.True(ResultsLoaded());
            Run("wait 1");
            // After one more second the boss object is gone and the ninja still has all 3 life
            // points.
            Assert.True(m_level.Boss == null);
            Assert.Equal(3, m_level.GetLifePoint());
            Assert.True(m_score.GetScore() >= 1000);
            Assert.Equal(1, SaveManager.GetAchievements()[achievement].CurentValue);
            // Matches the stub's log line, in which a percent of 100f prints as "100%".
            Assert.True(Logged("GameCenter SubmitAchievement " + gameCenterId + " 100%"));
        }

        [Fact]
        public void Boss01IsHitWhenItLandsStunnedAndItsDeathOpensTheNextWorld()
        {
            Play(16, 15);
            Assert.True(Logged("event:/FX/FX_BossStatueAppear"));
            Run("wait 7");
            Assert.Contains("DonkeySkullHitZone(Clone)", Player.Dump());
            UnityEngine.UI.Image bar = GameObject.Find("BossRemainingLife").GetComponent<UnityEngine.UI.Image>();
            // Taps the boss itself only while it is hittable; otherwise the ninja goes to the
            // corner.
            Fight((boss, ninja) => ((Boss01)boss).Hittable() ? boss.transform.position : ToCorner(ninja));
            AssertWon(19, "boss1");
            // The remaining-life bar has shrunk to zero width.
            Assert.Equal(0f, bar.rectTransform.sizeDelta.x);
            Run("wait 15", "click NextButton", "wait 5");
            Assert.Equal("StorySelection", SceneManager.GetActiveScene().name);
            // Beating boss 16 removes the lock over world 2 on the map.
            Assert.Null(GameObject.Find("World2/WorldLock"));
        }

        [Fact]
        public void Boss02IsWeakenedByItsStunnedBabyStruckIntoItsMouth()
        {
            Play(45, 14);
            Fight((boss, ninja) =>
            {
                Boss02 boss02 = (Boss02)boss;
                // Only a baby that stays on the ground with its collider on can be struck.
                Boss02_Baby baby = UnityEngine.Object.FindObjectsOfType<Boss02_Baby>().FirstOrDefault(b => b.StayOnGround && b.GetComponent<Collider2D>().enabled);
                // Hittable boss first; then the baby while the boss is Out; otherwise the corner.
                return boss02.State == Boss02.Boss02State.Hittable ? boss.transform.position
                    : boss02.State == Boss02.Boss02State.Out && baby != null ? baby.transform.position : ToCorner(ninja);
            });
            AssertWon(21, "boss3");
        }

        [Fact]
        public void Boss03IsStunnedByBitingABombOnItsWayToTheNinja()
        {
            Play(75, 14);
            Fight((boss, ninja) =>
            {
                // The lowest mole that is neither a bomb nor dead.
                Boss03_Baby mole = UnityEngine.Object.FindObjectsOfType<Boss03_Baby>().Where(b => !b.IsBomb && !b.IsDead()).OrderBy(b => b.transform.position.y).FirstOrDefault();
                // When nothing can be hit, taps at y = -160 straight below the ninja while its x
                // lies outside ±3 or its y is above -130. For example, a ninja at (5,-100) gives a
                // tap at (5,-160).
                return ((Boss03)boss).Hittable() ? boss.transform.position : mole != null ? mole.transform.position
                    : Mathf.Abs(ninja.x) > 3f || ninja.y > -130f ? new Vector3(ninja.x, -160f, 0f) : null;
            });
            AssertWon(23, "boss5");
        }

        [Fact]
        public void ANinjaThatStandsUnderTheBarrelsLosesTheBossLevel()
        {
            Play(16, 15);
            // Sixty seconds with no taps at all.
            Run("wait 60");
            Assert.Equal(0, m_level.GetLifePoint());
            Assert.Equal(LevelState.ENDING, m_level.State);
            Assert.NotNull(m_level.Boss);
            Assert.True(ResultsLoaded());
            // A lost boss level leaves no save entry for that level.
            Assert.Null(SaveManager.GetInformation("Niveau0016_boss"));
        }
    }
}
