/*
 * Plays level 2 through PlayerTest's Run commands and checks achievement progress as SaveManager
 * reads it back. OpenLevel2 saves level 1, picks the level-2 tomb on the story map and can take
 * the shield offered by the ad button before Go. Play then taps skeletons until they die. One test
 * waits for the unlock sound and its popup. The other quits and restarts between runs so that a
 * counter must survive in the save.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Achievements reached while playing level 2, opened from the story map with the first level saved.
    /// </summary>
    public class AchievementTests : PlayerTest
    {
        /// <summary>
        /// The tap at 420,1590 is tomb 1 on the map layout that BossTests.Play computes: x = 180 +
        /// 240*1, y = 1590 - 360*0.
        /// </summary>
        private void OpenLevel2(bool shield)
        {
            SaveManager.Save("Niveau0001", 3, 100);
            Run("click StoryButton", "wait 2", "tap 420 1590", "wait 1");
            if (shield)
            {
                Run("click AdToShieldButton", "wait 1");
            }
            Run("click GoButton", "wait 6");
        }

        /// <summary>
        /// Taps each skeleton that has come down into sight, left to right, until it dies, wave after wave.
        /// </summary>
        private void Play()
        {
            for (int t = 0; t < 40; t++)
            {
                // Takes a snapshot of the living skeletons, left to right, at the start of each
                // round. Skeletons that spawn during the round are taken in a later round.
                foreach (EnemySimple skeleton in UnityEngine.Object.FindObjectsOfType<EnemySimple>().Where(e => !e.IsDead()).OrderBy(e => e.transform.position.x))
                {
                    Vector3 screen = Camera.main.WorldToScreenPoint(skeleton.transform.position);
                    // Only skeletons below 1400 px of the 1920 px screen are tapped, so those
                    // still higher up are left for a later round.
                    if (screen.y < 1400)
                    {
                        Run(FormattableString.Invariant($"tap {screen.x} {screen.y}"));
                        // Waits at most 40 × 0.05 = 2 s for one skeleton to die before moving on
                        // to the next.
                        for (int i = 0; i < 40 && !skeleton.IsDead(); i++)
                        {
                            Run("wait 0.05");
                        }
                    }
                }
                Run("wait 0.5");
            }
        }

        [Fact]
        public void AShieldHitInALevelUnlocksItsAchievementAndShowsThePopup()
        {
            Start();
            OpenLevel2(true);
            // Polls for up to 20 s until the unlock sound event shows up in the log.
            for (int i = 0; i < 20 && !Logged("event:/UI/UI_AchievementUnlocked"); i++)
            {
                Run("wait 1");
            }
            string dump = Player.Dump();
            Assert.Contains("SuccesLabel \"Shield bearer\"", dump);
            Assert.Contains("UnlockedLabel \"Achievement unlocked!\"", dump);
            Assert.Equal(AchievementStats.Collectable, SaveManager.GetAchievements()[25].CurrentState);
        }

        [Fact]
        public void PerfectCombosAreKeptAcrossRestartsUntilTheirAchievement()
        {
            // Carries achievement 11's counter from one run to the next so that each fresh Start
            // can be checked against what the previous run reached.
            int kept = 0;
            for (int run = 0; run < 3; run++)
            {
                Start();
                Assert.Equal(kept, SaveManager.GetAchievements()[11].CurentValue);
                OpenLevel2(false);
                Play();
                kept = SaveManager.GetAchievements()[11].CurentValue;
                Run("quit");
            }
            Start();
            // After three runs of level 2, the counter must have reached at least 10 and must
            // still be intact after one more restart.
            Assert.True(kept >= 10);
            Assert.Equal(kept, SaveManager.GetAchievements()[11].CurentValue);
            Assert.Equal(AchievementStats.Collectable, SaveManager.GetAchievements()[11].CurrentState);
        }
    }
}
