/*
 * Plays story levels to their results and checks scoring, saving, rankings, ads, navigation and
 * the ending. Play seeds the save with finished levels, opens the map, taps a tomb by its grid
 * position and presses Go. Win then taps every living enemy until the ScoringLevel scene loads,
 * while Lose just waits for the skeletons to use up the lives. Checks read the screen through
 * Shows, the engine log through Logged, and SaveManager for what was stored.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The end of a level played from its tomb on the map: won by tapping every skeleton, or lost
    /// by letting them walk down.
    /// </summary>
    public class LevelEndTests : PlayerTest
    {
        private static string Level(int n)
        {
            // Zero-padded to four digits, with "_boss" on 16, 30, 45, 60, 75 and 90: 2 gives
            // "Niveau0002", 16 gives "Niveau0016_boss".
            return "Niveau" + n.ToString("D4") + (new[] { 16, 30, 45, 60, 75, 90 }.Contains(n) ? "_boss" : "");
        }

        /// <summary>
        /// Starts with levels 1 to SAVED saved with STARS each, taps tomb K of the world in view and
        /// goes.
        /// </summary>
        private void Play(int saved, int k, int stars = 3)
        {
            Start();
            for (int n = 1; n <= saved; n++)
            {
                SaveManager.Save(Level(n), stars, 10);
            }
            // Tombs lie on a four-column grid, 240 px apart from x 180, with rows 360 px apart
            // going up from y 1590: tomb 1 is at (420, 1590) and tomb 6, column 2 of row 1, at
            // (660, 1230).
            Run("click StoryButton", "wait 3", "tap " + (180 + 240 * (k % 4)) + " " + (1590 - 360 * (k / 4)), "wait 1", "click GoButton", "wait 6");
        }

        private bool Results()
        {
            return SceneManager.GetSceneByName("ScoringLevel").isLoaded;
        }

        private void Win()
        {
            // At most 60 rounds, each tapping every living enemy half a second apart and then
            // waiting a second, stopping once the results scene is loaded.
            for (int i = 0; i < 60 && !Results(); i++)
            {
                foreach (BaseEnemy skeleton in UnityEngine.Object.FindObjectsOfType<BaseEnemy>().Where(e => !e.IsDead()))
                {
                    Vector3 screen = Camera.main.WorldToScreenPoint(skeleton.transform.position);
                    Run(FormattableString.Invariant($"tap {screen.x} {screen.y}"), "wait 0.5");
                }
                Run("wait 1");
            }
            // The extra 8 s let the results screen finish appearing.
            Run("wait 8");
        }

        private void Lose()
        {
            // Seventy seconds without a tap lets the skeletons reach the bottom and end the level.
            Run("wait 70");
        }

        [Fact]
        public void ResultsShowAndSaveTheScoreAndRankAndOpenTheLevelsBoard()
        {
            // Level 1 is saved with one star and tomb 1 opens level 2, which the win then saves
            // with three stars.
            Play(1, 1, 1);
            Win();
            int score = SaveManager.GetBestScoreFor("Niveau0002");
            Assert.True(score > 0);
            Assert.Equal(3, SaveManager.GetInformation("Niveau0002").StarCount);
            // A first score is also the best score, and ranks 1 on its board.
            Assert.True(Shows("LevelTextId \"2\"") && Shows("ScoreLabel \"" + score + "\"") && Shows("BestScoreLabel \"" + score + "\""));
            Assert.True(Shows("WinToken") && Shows("SoulToken") && Shows("HeartToken"));
            Assert.True(Shows("RankLabel \"1\""));
            Assert.True(Logged("Social: ReportScore " + score + " to 'leaderboard_level_02' accepted"));
            Assert.True(Logged("Analytics: level_complete 2 {score=" + score + "}"));
            Run("click LeaderboardButton");
            // The two log lines from the "Leaderboard '" header on: the board's name and its
            // single ranked entry.
            Assert.Equal(new[] { "Leaderboard 'leaderboard_level_02'", "  1. local_player " + score }, UnityEngine.StandIn.Engine.Log.SkipWhile(line => !line.StartsWith("Leaderboard '")).Take(2));
            Run("click NextButton", "wait 4");
            // Back on the map, level 2's third shuriken is fully opaque, matching the three stars
            // won.
            Assert.Equal(1f, GameObject.Find("Niveau0002/ShurikenRoot/Shuriken3").GetComponent<SpriteRenderer>().color.a);
        }

        [Fact]
        public void WatchingTheAdAfterALossRevivesWithALife()
        {
            Play(1, 1);
            Lose();
            Assert.True(Shows("VictoryText \"Game over\"") && Shows("AdText \"Watch an ad to continue\""));
            Run("click AdButton", "wait 1");
            // The ad keeps the level going: no results scene, state RUNNING and one life.
            Assert.False(Results());
            LevelWaveControler level = UnityEngine.Object.FindObjectOfType<LevelWaveControler>();
            Assert.Equal(LevelState.RUNNING, level.State);
            Assert.Equal(1, level.GetLifePoint());
        }

        [Fact]
        public void TheScoreAdAddsTheScoreOnce()
        {
            Play(1, 1);
            Win();
            int souls = SaveManager.CurrentScoreCount();
            Assert.True(Shows("AdText \"Watch an ad for bonus souls\""));
            // The second click must add nothing, so the souls end at twice the count from before
            // the ad, not three times.
            Run("click AdButton", "wait 3", "click AdButton", "wait 3");
            Assert.Equal(2 * souls, SaveManager.CurrentScoreCount());
            Assert.True(Shows("Count \"" + 2 * souls + "\""));
        }

        [Fact]
        public void NextShowsAnInterstitialAndOpensTheNextLevelRetryReplays()
        {
            // With six levels saved, tomb 6 opens level 7, whose Next leads to level 08.
            Play(6, 6);
            SaveManager.SetRate();
            Win();
            Run("wait 300", "click NextButton", "wait 4");
            Assert.True(Logged("interstitial YOUR_INTERSTITIAL_PLACEMENT_ID shown"));
            Assert.True(Shows("LevelName \"08\""));
            Run("click GoButton", "wait 2");
            Lose();
            Run("click RetryButton", "wait 1");
            Assert.Equal("Niveau0008", SceneManager.GetActiveScene().name);
            Assert.False(Results());
        }

        [Fact]
        public void HomeAfterALossGoesBackToTheMapWithNothingSaved()
        {
            Play(1, 1);
            Lose();
            Run("click HomeButton", "wait 1");
            Assert.Equal("StorySelection", SceneManager.GetActiveScene().name);
            // A lost level leaves no saved entry for level 2.
            Assert.Null(SaveManager.GetInformation("Niveau0002"));
        }

        [Fact]
        public void RateUsOpensAfterAThreeStarWinAndAcceptOpensTheStore()
        {
            // Unlike the test above, SetRate is not called, and a three-star win followed by Next
            // opens RateUS.
            Play(6, 6);
            Win();
            Run("click NextButton", "wait 4");
            Assert.True(SceneManager.GetSceneByName("RateUS").isLoaded);
            Run("click RateButton", "wait 1");
            Assert.True(Logged("OpenURL market://details?id="));
            Assert.False(SceneManager.GetSceneByName("RateUS").isLoaded);
            Assert.True(SaveManager.HasRated());
        }

        [Fact]
        public void TheWonSkinPopupOpensBeforeALevelThatGivesASkinAndCloses()
        {
            Play(1, 1);
            Win();
            Run("click NextButton", "wait 4");
            Transform popup = GameObject.Find("SkinPopup").transform;
            // The popup is shown at x scale 1 and hidden at 0.
            Assert.Equal(1f, popup.localScale.x);
            Run("click SkinPopupClose", "wait 1");
            Assert.Equal(0f, popup.localScale.x);
        }

        [Fact]
        public void AfterTheLastBossTheEndingPlaysAndLeadsBackToTheMap()
        {
            // With 89 levels saved, tomb 14, at (660, 510), opens the last boss's level.
            Play(89, 14);
            // The fight is the boss's own: it ends, as the boss's death does, with the boss gone.
            UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectOfType<LevelWaveControler>().Boss.gameObject);
            Run("wait 8");
            Run("click NextButton", "wait 1");
            Assert.Equal("Ending", SceneManager.GetActiveScene().name);
            Assert.True(Logged("Amb_EndCustscene"));
            Run("wait 15");
            Assert.Equal("StorySelection", SceneManager.GetActiveScene().name);
            // Back on the map, the skin image shows Boss06.
            Assert.Equal("Boss06", GameObject.Find("SkinSprite").GetComponent<UnityEngine.UI.Image>().sprite.name);
        }
    }
}
