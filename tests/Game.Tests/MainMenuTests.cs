/*
 * Checks the main menu: what starting shows and logs, the music mute and its persistence, clearing
 * the save, where Story leads, menu pages, leaderboards, and reminder notifications tied to pause
 * and quit. Tests mix scripted clicks with direct SaveManager calls, and use quit and Start to see
 * what was kept. Mute state is read from the FMOD bus itself rather than from the screen.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class MainMenuTests : PlayerTest
    {
        private static bool Muted(string bus)
        {
            bool mute;
            // getMute writes through an out parameter; its returned result code is not checked.
            FMODUnity.RuntimeManager.GetBus(bus).getMute(out mute);
            return mute;
        }

        [Fact]
        public void StartShowsTheMenuWithTheAmbientColourAndFacebookReady()
        {
            Start();
            Assert.Contains("SelectMode", Player.Dump());
            Assert.Contains("StoryButton", Player.Dump());
            Assert.True(Logged("Facebook: ActivateApp"));
            Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 0.5f), Shader.GetGlobalColor("_AmbientColor"));
        }

        [Fact]
        public void AMutedMusicStaysMutedAfterARestart()
        {
            Start();
            Run("click MusicToggle");
            Assert.True(Muted("bus:/MUSIC"));
            // Only the music bus is muted; sound design keeps playing.
            Assert.False(Muted("bus:/SOUND_DESIGN"));
            Run("quit");

            Start();
            Assert.True(Muted("bus:/MUSIC"));
            // After the restart the toggle shows [on] and the bus is still muted; clicking again
            // unmutes it.
            Assert.Contains("MusicToggle [on]", Player.Dump());
            Run("click MusicToggle");
            Assert.False(Muted("bus:/MUSIC"));
        }

        [Fact]
        public void ClearSaveAsksFirstThenClearsTheProgress()
        {
            Start();
            SaveManager.Save("Niveau0002", 3, 900);
            // The first click only asks; the 3 shurikens saved above stay until the second click
            // clears them to 0.
            Run("click ClearSaveButton");
            Assert.Contains("\"tu es sur?\"", Player.Dump());
            Assert.Equal(3, SaveManager.CurrentShurikenCount());
            Run("click ClearSaveButton");
            Assert.Equal(0, SaveManager.CurrentShurikenCount());
        }

        [Fact]
        public void StartGoesToTheFirstLevelThenToTheMapOnceStarsAreSaved()
        {
            Start();
            Run("click StoryButton", "wait 0.5");
            // With no stars saved, Story opens the first level; once a result is saved it opens
            // the map.
            Assert.Equal("Niveau0001", SceneManager.GetActiveScene().name);
            SaveManager.Save("Niveau0001", 1, 100);
            Run("quit");

            Start();
            Run("click StoryButton", "wait 0.5");
            Assert.Equal("StorySelection", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void SwapCreditsTipsAndStorePage()
        {
            Start();
            Run("click SwapRight", "wait 0.5");
            // Swapping right disables Story and enables Endless; swapping left does the reverse.
            Assert.Contains("StoryButton [disabled]", Player.Dump());
            Assert.DoesNotContain("EndlessButton [disabled]", Player.Dump());
            Run("click SwapLeft", "wait 0.5");
            Assert.Contains("EndlessButton [disabled]", Player.Dump());

            Run("click PlusButton", "click TipsButton", "wait 0.5");
            // The credits and tips panels are open when their scale is one.
            Assert.Equal(Vector3.one, GameObject.Find("CreditScroll").transform.localScale);
            Assert.Equal(Vector3.one, GameObject.Find("TipsRoot").transform.localScale);
            Run("click OtherGameButton");
            Assert.True(Logged("OpenURL market://details?id="));
        }

        [Fact]
        public void TheLeaderboardButtonShowsTheKeptBoardsWithTheirRankedScores()
        {
            Start();
            SaveManager.ReportToLeaderboard("Niveau0003", 90);
            SaveManager.ReportToLeaderboard("Niveau0002", 156);
            Run("wait 2", "click LeaderButton");
            // Boards come out by name, level 02 before 03, though they were reported the other way
            // round.
            Assert.Equal(new[] { "Social: ShowLeaderboardUI", "Leaderboard 'leaderboard_level_02'", "  1. local_player 156",
                "Leaderboard 'leaderboard_level_03'", "  1. local_player 90" }, UnityEngine.StandIn.Engine.Log.SkipWhile(line => !line.StartsWith("Social: Show")).Take(5));
        }

        [Fact]
        public void PauseSchedulesTheRemindersAndResumeCancelsThem()
        {
            Start();
            Run("pause");
            Assert.True(Logged("LocalNotification.SetNotification(0"));
            Run("resume");
            Assert.True(Logged("LocalNotification.CancelAll()"));
            // Clearing the log makes the next check see only what quit itself logs.
            UnityEngine.StandIn.Engine.Log.Clear();
            Run("quit");
            Assert.True(Logged("LocalNotification.SetNotification(0"));

            // On the map, with more souls than any skin costs: no skin reminder, the daily one still.
            Start();
            // Level 1 is saved so that Story leads to the map.
            SaveManager.Save("Niveau0001", 3, 100);
            Run("click CheatScoreButton", "click StoryButton", "wait 2");
            // Cleared so that only the pause's notifications are checked.
            UnityEngine.StandIn.Engine.Log.Clear();
            Run("pause");
            Assert.True(Logged("LocalNotification.SetNotification(0"));
        }
    }
}
