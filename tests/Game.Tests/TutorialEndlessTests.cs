/*
 * Plays the tutorial and endless mode through the player. FollowPointers steps in quarter seconds.
 * In each step it dismisses the enemy illustration if that scene is loaded, or else taps the first
 * pointer found. Along the way it records whether three pointers showed at once and, in m_combo,
 * whether the combo label appeared. The endless tests count wave changes, then measure a
 * skeleton's fall speed.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The tutorial, "Niveau0001", where a new player's Story button leads, played by tapping the
    /// pointers it shows; and the endless mode of the main menu.
    /// </summary>
    public class TutorialEndlessTests : PlayerTest
    {
        private void Tap(Vector3 world)
        {
            Vector3 screen = Camera.main.WorldToScreenPoint(world);
            Run(FormattableString.Invariant($"tap {screen.x} {screen.y}"));
        }

        private static bool Loaded(string scene)
        {
            return SceneManager.GetSceneByName(scene).isLoaded;
        }

        /// <summary>
        /// This field accumulates over every FollowPointers call in a test. xUnit creates a new
        /// instance for each test, so it starts false each time.
        /// </summary>
        private bool m_combo;

        /// <summary>
        /// Closes the enemy's illustration, taps the first pointer shown, for up to S seconds or
        /// until the results; true if the three skeleton pointers showed at once.
        /// </summary>
        private bool FollowPointers(float seconds)
        {
            bool three = false;
            // T advances 0.25 per pass even when a pass also waits a second for the illustration,
            // so SECONDS bounds the passes, not the game time.
            for (float t = 0f; t < seconds && !Loaded("ScoringLevel"); t += 0.25f)
            {
                GameObject[] shown = Enumerable.Range(0, 3).Select(i => GameObject.Find("Pointer" + i)).Where(p => p != null).ToArray();
                three |= shown.Length == 3;
                m_combo |= Player.Dump().Contains("Label \"Combo\"");
                // Dismissing comes first, so no pointer is tapped in a pass while the illustration
                // scene is loaded.
                if (Loaded("PresentMobs"))
                {
                    Run("wait 1", "click BG");
                }
                else if (shown.Length > 0)
                {
                    Tap(shown[0].transform.position);
                }
                Run("wait 0.25");
            }
            return three;
        }

        [Fact]
        public void TheTutorialPlayedThroughItsPointersLeadsToTheMapSavedAsDone()
        {
            Start();
            Run("click StoryButton", "wait 16");
            Assert.True(FollowPointers(60));
            Assert.True(m_combo);
            Assert.True(Loaded("ScoringLevel"));
            Run("wait 10", "click NextButton", "wait 2");
            Assert.True(Logged("Adjust: trackEvent"));
            Assert.Equal("StorySelection", SceneManager.GetActiveScene().name);
            Assert.Equal(3, SaveManager.GetInformation("Niveau0001").StarCount);
        }

        /// <summary>
        /// Starts the tutorial and closes the enemy's illustration once its first row is down.
        /// </summary>
        private void StartTutorial()
        {
            Start();
            Run("click StoryButton", "wait 16");
            // At most five tries to close the illustration. The loop stops once its scene has
            // unloaded.
            for (int i = 0; i < 5 && Loaded("PresentMobs"); i++)
            {
                Run("wait 1", "click BG", "wait 0.5");
            }
        }

        [Fact]
        public void TheTutorialPointersFadeInFully()
        {
            StartTutorial();
            Assert.All(Enumerable.Range(0, 3), i => Assert.Equal(1f, GameObject.Find("Pointer" + i + "/PointerVisual").GetComponent<SpriteRenderer>().color.a));
        }

        [Fact]
        public void ATapOnAKilledSkeletonDuringTheComboPromptPullsNoDash()
        {
            StartTutorial();
            Tuto tuto = UnityEngine.Object.FindObjectOfType<Tuto>();
            // The rightmost skeleton is the one tapped first.
            EnemySimple first = UnityEngine.Object.FindObjectsOfType<EnemySimple>().OrderByDescending(e => e.transform.position.x).First();
            Tap(first.transform.position);
            // Waits at most 40 × 0.05 = 2 s for the skeleton to die.
            for (int i = 0; i < 40 && !first.IsDead(); i++)
            {
                Run("wait 0.05");
            }
            Run("wait 0.25");
            Assert.Contains("Label \"Combo\"", Player.Dump());
            // A second tap on the dead skeleton's spot during the combo prompt must leave the
            // ninja sliding, not dashing.
            Tap(first.transform.position);
            Run("wait 0.1");
            Assert.Equal(NinjaState.Sliding, tuto.Ninja.State);
        }

        [Fact]
        public void AStepWhoseWaveCostsALifeIsPlayedAgain()
        {
            Start();
            Run("click StoryButton", "wait 16");
            FollowPointers(4);
            // The player idles for 19 s, so the wave costs a life: Heart3 is gone and two lives
            // remain. Three seconds later, the step replays with its three pointers.
            Run("wait 19");
            Assert.DoesNotContain("Heart3", Player.Dump());
            Assert.Equal(2, UnityEngine.Object.FindObjectOfType<Tuto>().GetLifePoint());
            Run("wait 3");
            Assert.True(FollowPointers(1));
        }

        [Fact]
        public void ATutorialLostToItsSkeletonsSendsNoFirstLevelWonEvent()
        {
            Start();
            Run("click StoryButton", "wait 16");
            FollowPointers(4);
            // Makes at most 200 passes until the results load, closing each illustration and
            // otherwise idling a second, so the skeletons win.
            for (int i = 0; i < 200 && !Loaded("ScoringLevel"); i++)
            {
                Run(Loaded("PresentMobs") ? "click BG" : "wait 1");
            }
            Run("wait 1");
            // The trailing space keeps this from matching a fail event for any level number that
            // starts with 1, such as 10.
            Assert.True(Logged("Analytics: level_fail 1 "));
            Assert.False(Logged("Adjust: trackEvent"));
        }

        [Fact]
        public void AnEndlessRunPastTheThirdWaveLosesItsOnlyLifeToASkeletonAtTheBottomWithoutThrowing()
        {
            Start();
            Run("click SwapRight", "wait 1", "click EndlessButton", "wait 6");
            LevelWaveControler level = UnityEngine.Object.FindObjectOfType<LevelWaveControler>();
            Assert.Equal(LevelType.Endless, level.LevelType);
            Assert.DoesNotContain("Heart1", Player.Dump());
            int waves = 0;
            // At most 600 × 0.1 = 60 s of play.
            for (int i = 0; i < 600 && !Loaded("ScoringLevel"); i++)
            {
                LevelState before = level.State;
                // The first living enemy that is below 90 % of the viewport's height.
                BaseEnemy enemy = UnityEngine.Object.FindObjectsOfType<BaseEnemy>().FirstOrDefault(e => !e.IsDead() && e.ViewportPosition().y < 0.9f);
                // Only the first three waves are defended, with taps 4 units below the enemy.
                // After that, enemies get through and take the life.
                if (enemy != null && waves < 3)
                {
                    Tap(enemy.transform.position + Vector3.down * 4f);
                }
                Run("wait 0.1");
                // A wave is counted only on the pass where the state enters WaveChange, so a
                // change that lasts several passes counts once.
                waves += level.State == LevelState.WaveChange && before != LevelState.WaveChange ? 1 : 0;
            }
            Assert.True(waves >= 3);
            Assert.Equal(0, level.GetLifePoint());
            Assert.False(Logged("Exception"));
            Run("wait 5");
            string dump = Player.Dump();
            Assert.Contains("VictoryText \"Game over\"", dump);
            Assert.DoesNotContain("LevelTextId", dump);
        }

        [Fact]
        public void AnEndlessWaveMovesItsEnemiesAtTheEndlessSpeed()
        {
            Start();
            Run("click SwapRight", "wait 1", "click EndlessButton", "wait 10");
            // Single throws unless exactly one living enemy exists after 10 s.
            BaseEnemy enemy = UnityEngine.Object.FindObjectsOfType<BaseEnemy>().Single(e => !e.IsDead());
            float y = enemy.transform.position.y;
            Run("wait 0.5");
            // A fall of 24 to 26 units in 0.5 s means about 48 to 52 units per second.
            Assert.InRange(y - enemy.transform.position.y, 24f, 26f);
        }
    }
}
