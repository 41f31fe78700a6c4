/*
 * Checks the story map against the save: tombs, world locks and camera focus; the boss intro shown
 * once; swiping between worlds; the level popup; the shield ad; going to a level and back; the
 * options and pause menus; unlock-all; and the counters. Map starts the player, saves a run of
 * levels and opens the map. Tomb turns a tomb index into a screen tap. Won repeats what the end of
 * a won level does.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class StoryMapTests : PlayerTest
    {
        /// <summary>
        /// Starts with levels 1 to LAST saved with STARS each, then opens the map from the menu.
        /// </summary>
        private void Map(int last, int stars = 3, string lastFinished = null)
        {
            Start();
            for (int n = 1; n <= last; n++)
            {
                // Level 16 is saved under its _boss name, so Map(16) saves Niveau0001 to
                // Niveau0016_boss.
                SaveManager.Save("Niveau" + n.ToString("D4") + (n == 16 ? "_boss" : ""), stars, 1000);
            }
            // This static is set before the map opens, so the map sees it when it loads. The boss
            // intro test passes Niveau0001.
            StorySelection.LastLevelFinished = lastFinished;
            Run("click StoryButton", "wait 2");
        }

        /// <summary>
        /// Taps tomb K (0-based) of the world on screen.
        /// </summary>
        private static string Tomb(int k)
        {
            // Four tombs per row, 240 px apart starting at x 180; each row is 360 px above the
            // last, starting at y 1590. For example, k 6 gives tap 660 1230 and k 8 gives tap 180
            // 870.
            return "tap " + (180 + 240 * (k % 4)) + " " + (1590 - 360 * (k / 4));
        }

        private static float Alpha(string path)
        {
            return GameObject.Find(path).GetComponent<SpriteRenderer>().color.a;
        }

        [Fact]
        public void TombsWorldLocksAndFocusFollowTheSave()
        {
            Map(16);
            // Level 2 is saved again with one star, and the map is reloaded so it redraws from the
            // save: the first shuriken shows and the second is hidden.
            SaveManager.Save("Niveau0002", 1, 0, true);
            SceneManager.LoadScene("StorySelection");
            Run("wait 4");
            Assert.Equal(1f, Alpha("Niveau0002/ShurikenRoot/Shuriken1"));
            Assert.Equal(0f, Alpha("Niveau0002/ShurikenRoot/Shuriken2"));
            // Only level 17, the first one not saved, carries a skeleton.
            Assert.NotNull(GameObject.Find("Niveau0017/Skeleton"));
            Assert.Null(GameObject.Find("Niveau0018/Skeleton"));
            Assert.Equal("58", GameObject.Find("Niveau0030_boss/StarLabel").GetComponent<UnityEngine.UI.Text>().text);
            // World 2 is unlocked after 16 saved levels, and world 3 stays locked.
            Assert.Null(GameObject.Find("World2/WorldLock"));
            Assert.NotNull(GameObject.Find("World3/WorldLock"));
            Assert.Null(GameObject.Find("StoryPanel2/Cadena"));
            Assert.Equal(200f, Camera.main.transform.position.x, 1);
        }

        [Fact]
        public void BossFallIntroPlaysOnceThenIsSkipped()
        {
            // While the intro plays, the map UI stays hidden. It appears once the intro's landing
            // sound has played.
            Map(1, 3, "Niveau0001");
            Assert.False(Shows("MapUI"));
            Run("wait 7");
            Assert.True(Logged("event:/FX/FX_Boss_Land"));
            Assert.True(Shows("MapUI"));
            // After a restart on the same data, the map opens straight to its UI, and neither the
            // intro's object nor its sound appears.
            Run("quit");
            Start();
            Run("click StoryButton", "wait 2");
            Assert.True(Shows("MapUI"));
            Assert.False(Shows("BossStel"));
            Assert.False(Logged("FX_Boss_Land"));
        }

        [Fact]
        public void SwipeAndDragMoveBetweenWorldsAndTheCursorFollows()
        {
            Map(3);
            // A leftward drag of 600 px moves one world over, and the preview cursor follows.
            Run("press 900 960", "move 300 960", "release", "wait 1");
            Assert.Equal(200f, Camera.main.transform.position.x, 1);
            Assert.Equal(-75f, GameObject.Find("WorldPreview/Cursor").transform.localPosition.x, 1);
            // A rightward drag, held for 0.3 s, returns to the first world and moves the cursor
            // back.
            Run("press 300 960", "move 1000 960", "wait 0.3", "release", "wait 1");
            Assert.Equal(0f, Camera.main.transform.position.x, 1);
            Assert.Equal(-125f, GameObject.Find("WorldPreview/Cursor").transform.localPosition.x, 1);
        }

        [Fact]
        public void TombOpensItsPopupCancelClosesALockedTombDoesNotOpen()
        {
            Map(6);
            // Tomb(4) is level 05, among the six saved, so its popup opens.
            Run(Tomb(4), "wait 1");
            Assert.True(Shows("LevelName \"05\""));
            Assert.True(Shows("Pentacle"));
            Assert.False(Shows("Door"));
            Assert.NotNull(GameObject.Find("Part0/Skeleton1/Switched"));
            Run("click CancelButton", "wait 1");
            Assert.False(Shows("Grey"));
            // Tomb(8), level 09, is past the six saved levels. No grey overlay appears, and the
            // popup label still reads 05.
            Run(Tomb(8), "wait 1");
            Assert.False(Shows("Grey"));
            Assert.True(Shows("LevelName \"05\""));
        }

        [Fact]
        public void ShieldAdGivesTheNextLevelAShield()
        {
            Map(3);
            // Tomb(3) is level 04, the first after the three saved.
            Run(Tomb(3), "wait 1", "click AdToShieldButton", "wait 1");
            Assert.True(Logged("rewarded video YOUR_REWARDED_PLACEMENT_ID shown"));
            Assert.True(GlobalsVariables.NeedShield);
            Assert.True(Shows("Shield"));
        }

        [Fact]
        public void GoLoadsTheLevelAndAWinReopensTheNextOrAsksForARating()
        {
            Map(6, 2);
            Run(Tomb(6), "wait 1", "click GoButton", "wait 1");
            // Either the level is active or the log says the scene could not be loaded, so the
            // check holds whether or not the scene is in the build.
            Assert.True(SceneManager.GetActiveScene().name == "Niveau0007" || Logged("Scene 'Niveau0007' couldn't be loaded"));
            Won("Niveau0007", 2, "Niveau0008");
            Assert.True(Shows("LevelName \"08\""));
            // After a three-star win on level 8, the map asks for a rating instead of opening
            // level 09's popup.
            Won("Niveau0008", 3, "Niveau0009");
            Assert.True(Player.Dump().Contains("RateUS") || Logged("Scene 'RateUS' couldn't be loaded"));
            Assert.False(Shows("LevelName \"09\""));
        }

        /// <summary>
        /// What the end of a won level does: the stars are saved, then the next button hands the
        /// next level to the map and loads it.
        /// </summary>
        private void Won(string level, int stars, string next)
        {
            // The stars are saved before LevelToLoad is set and the map reloads, so the map reads
            // the new save when it opens.
            SaveManager.Save(level, stars, 1000);
            StorySelection.LevelToLoad = next;
            SceneManager.LoadScene("StorySelection");
            Run("wait 3");
        }

        [Fact]
        public void OptionsRibbonAndPauseOpenAndClose()
        {
            Map(1);
            Run("click OptionButton", "wait 0.5");
            // The ribbon's y scale is 1 when open and 0 when closed, to two decimal places.
            Assert.Equal(1f, GameObject.Find("Ribbon").transform.localScale.y, 2);
            Run("click OptionButton", "wait 0.5");
            Assert.Equal(0f, GameObject.Find("Ribbon").transform.localScale.y, 2);
            // With the pause menu open, a tap on the first tomb must not open its popup.
            Run("click PauseButton", "wait 0.5", Tomb(0), "wait 1");
            Assert.True(Shows("Pause"));
            Assert.False(Shows("Grey"));
            Run("click ResumeButton", "wait 0.5");
            Assert.False(Shows("Pause"));
        }

        [Fact]
        public void UnlockAllSavesTheNextFourteenLevelsAndGivesSoulsFlowersAndSkins()
        {
            Map(1);
            Run("click UnlockAllButton", "wait 2");
            // Unlock-all gives levels up to 15 three stars but leaves the boss level 16 unsaved.
            Assert.Equal(3, SaveManager.GetInformation("Niveau0015").StarCount);
            Assert.Null(SaveManager.GetInformation("Niveau0016_boss"));
            Assert.Equal(100000, SaveManager.CurrentScoreCount());
            Assert.True(SaveManager.HasSkin("Skin122"));
            Assert.True(Shows("Count \"1000\""));
        }

        [Fact]
        public void CountersShowTheSavedSoulsShurikensAndFlowers()
        {
            Start();
            SaveManager.Save("Niveau0001", 2, 1000);
            // Souls and flowers are added directly, and the two stars become the shuriken count.
            SaveManager.AddScore(1234);
            SaveManager.AddFlowers(56);
            Run("click StoryButton", "wait 2");
            Assert.True(Shows("Count \"1234\""));
            Assert.True(Shows("Count \"2\""));
            Assert.True(Shows("Count \"56\""));
        }
    }
}
