/*
 * Plays each minigame the giant skeleton can pick and checks how it ends. Fight seeds the pick,
 * loads the giant level and hands the minigame it finds to Strike, which taps the giant and waits
 * for the game to run. Each test then plays its game through player commands and ends in Won,
 * which checks the reward, that the minigame is gone and that the next wave has come. The last two
 * tests cover a lost game, and a countdown kept when a game is started again.
 */
using System;
using System.Linq;
using PhonePlayer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// The giant skeleton's level: the seed sets the minigame the giant picks (its first draw);
    /// three taps strike it down and start the game once its rules have shown.
    /// </summary>
    public class MinigameTests : PlayerTest
    {
        /// <summary>
        /// The seed is set after Start and before the level loads, so the giant's first draw
        /// depends only on SEED. The scene named SCENE must be loaded after six seconds. A seed
        /// that picks another minigame therefore fails at that check, before T is looked up.
        /// </summary>
        private T Fight<T>(int seed, string scene) where T : BaseMinigame
        {
            Start();
            UnityEngine.Random.InitState(seed);
            SceneManager.LoadScene(SceneTable.GiantLevel);
            Run("wait 6");
            Assert.True(SceneManager.GetSceneByName(scene).isLoaded);
            T game = Object.FindObjectOfType<T>();
            Strike(game);
            return game;
        }

        /// <summary>
        /// Three taps on the giant strike it down and start the game once its rules have shown.
        /// </summary>
        private void Strike(BaseMinigame game)
        {
            Transform giant = Object.FindObjectOfType<GiantSkeleton>().transform;
            for (int i = 0; i < 3; i++)
            {
                // The screen point is computed again before each tap, so every tap lands on the
                // giant where it is at that moment.
                Vector3 screen = Camera.main.WorldToScreenPoint(giant.position);
                // FormattableString.Invariant writes the coordinates with a dot as the decimal
                // mark whatever the machine's culture is, so the player reads the numbers the same
                // way on every machine.
                Run(FormattableString.Invariant($"tap {screen.x} {screen.y}"), "wait 0.1");
            }
            // The game gets at most 80 × 0.1 = 8 s to reach RUNNING. This loop does not assert the
            // state; only the MinigameRoot check below does.
            for (int i = 0; i < 80 && game.State != MinigameState.RUNNING; i++)
            {
                Run("wait 0.1");
            }
            Assert.Contains("MinigameRoot", Player.Dump());
        }

        /// <summary>
        /// The giant falls, the reward and its skulls score, and the next wave comes.
        /// </summary>
        private void Won()
        {
            Run("wait 8");
            // The whole engine log so far is checked, so an exception or error from any earlier
            // step of the test also fails here.
            Assert.False(Logged("Exception") || Logged("Error:"));
            Assert.Null(Object.FindObjectOfType<GiantSkeleton>());
            string dump = Player.Dump();
            // Every winning test expects this same total, so each minigame's win must score alike.
            Assert.Contains("ScoreLabel \"145\"", dump);
            Assert.DoesNotContain("MinigameRoot", dump);
            Assert.Contains("EnemySimple(Clone)", dump);
        }

        /// <summary>
        /// Presses at (540, 960), moves 300 pixels along DIRECTION and releases. For example,
        /// direction (0, 1) ends at (540, 1260). DIRECTION should be about unit length, because its
        /// components scale the stroke directly.
        /// </summary>
        private void Swipe(Vector3 direction)
        {
            Run("press 540 960", FormattableString.Invariant($"move {540 + 300 * direction.x} {960 + 300 * direction.y}"), "release");
        }

        [Fact]
        public void OrderTapsOneToFourInOrder()
        {
            OrderMinigame game = Fight<OrderMinigame>(1, "Order");
            // Before any tap, every button must be at its full, unscaled size.
            Assert.All(game.Buttons, button => Assert.Equal(Vector3.one, button.transform.localScale));
            for (int round = 0; round < 3; round++)
            {
                for (int n = 1; n <= 4; n++)
                {
                    // Finds which of OrderButton1 to OrderButton4 has a label reading N and clicks
                    // that button, so the taps follow the labels and not the button names. First
                    // throws if no label reads N. Three rounds of 1 to 4 are played.
                    Run("click " + Enumerable.Range(1, 4).Select(i => "OrderButton" + i).First(b => GameObject.Find(b + "/Label").GetComponent<UnityEngine.UI.Text>().text == n.ToString()));
                }
            }
            Won();
        }

        [Fact]
        public void SafeZoneTapsAsTheCursorCrossesTheZone()
        {
            Fight<SafeZoneMinigame>(4, "SafeZone");
            for (int i = 0; i < 5; i++)
            {
                // Five taps, 1.98 s apart. The test depends on this spacing matching the cursor's
                // passes over the zone.
                Run("click TapZone", "wait 1.98");
            }
            Won();
        }

        [Fact]
        public void SlideSwipesWhereTheNeedlePoints()
        {
            SlideMinigame game = Fight<SlideMinigame>(0, "Slide");
            for (int i = 0; i < 6; i++)
            {
                // Converts the needle's z rotation from degrees to radians. Cos and sin of that
                // angle give the swipe direction; for example, 90 degrees swipes straight up by
                // 300 pixels.
                float angle = game.NeedlePivot.transform.rotation.eulerAngles.z * Mathf.Deg2Rad;
                Swipe(new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f));
                // The pause lets the needle settle at its next angle before it is read again.
                Run("wait 0.3");
            }
            Won();
        }

        [Fact]
        public void SpamTapsTwentyFiveTimes()
        {
            Fight<SpamMinigame>(6, "Spam");
            for (int i = 0; i < 25; i++)
            {
                Run("click TapZone");
            }
            Won();
        }

        [Fact]
        public void SplitTapsHeadsUntilAllAreCut()
        {
            SplitMinigame game = Fight<SplitMinigame>(2, "Split");
            // Each pass clicks three generations of head clones and then waits 1.1 s. There are at
            // most 20 passes, and the loop stops as soon as the game leaves RUNNING.
            for (int i = 0; i < 20 && game.State == MinigameState.RUNNING; i++)
            {
                Run("click Head(Clone)", "click Head(Clone)(Clone)", "click Head(Clone)(Clone)(Clone)", "wait 1.1");
            }
            Won();
        }

        [Fact]
        public void ThrowSwipesKunaiAtTheGiant()
        {
            ThrowMinigame game = Fight<ThrowMinigame>(3, "Throw");
            for (int i = 0; i < 3; i++)
            {
                // The kunai is found again each round and clicked by its parent/name path. The
                // swipe still starts at the screen centre; only its direction comes from the
                // normalized world offset from the kunai to the giant's visual.
                Transform kunai = Object.FindObjectOfType<ThrowMinigameKunai>().transform;
                Run("click " + kunai.parent.name + "/" + kunai.name);
                Swipe((game.Visual.transform.position - kunai.position).normalized);
                Run("wait 2.5");
            }
            Won();
        }

        [Fact]
        public void ALostGameHealsTheGiantWhichFightsOn()
        {
            SpamMinigame game = Fight<SpamMinigame>(6, "Spam");
            // One tap cannot win. Thirty-one seconds outlasts the countdown, which the formula in
            // the last test gives as 30 s when no shurikens are held.
            Run("click TapZone", "wait 31");
            GiantSkeleton giant = Object.FindObjectOfType<GiantSkeleton>();
            Assert.False(giant.IsDead() || giant.GetCinematicMode());
            Assert.Equal(MinigameState.WAITING, game.State);
            Assert.DoesNotContain("MinigameRoot", Player.Dump());
            // A lower y two seconds later shows the healed giant advancing again. No reward may be
            // scored.
            float y = giant.transform.position.y;
            Run("wait 2");
            Assert.True(giant.transform.position.y < y);
            Assert.Contains("ScoreLabel \"0\"", Player.Dump());
        }

        [Fact]
        public void AGameStartedAgainKeepsItsCountdownForTheShurikensHeld()
        {
            Start();
            // Seven levels at three stars each give the 21 shurikens the duration check relies on.
            // Fight calls Start again on the same data folder, so these saves must survive that
            // restart.
            for (int level = 1; level <= 7; level++)
            {
                SaveManager.Save("Niveau000" + level, 3, 100);
            }
            SpamMinigame game = Fight<SpamMinigame>(6, "Spam");
            // 21 shurikens: 30 + (10 - 30) * 21 / 30 = 16 s.
            Assert.Equal(16f, game.MinigameDuration, 3);
            // Twenty seconds outlasts the 16 s countdown, so the game returns to WAITING. Strike
            // then starts it again, and the duration must still be 16 s.
            Run("wait 20");
            Assert.Equal(MinigameState.WAITING, game.State);
            Strike(game);
            Assert.Equal(16f, game.MinigameDuration, 3);
        }
    }
}
