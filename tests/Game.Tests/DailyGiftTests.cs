/*
 * Drives the daily gift popup with scripted commands and checks the reward, the countdown and the
 * saved streak. OpenAndCollect is the shared path: it opens the popup, collects, and returns the
 * screen dump. Between runs SaveManager is read or rewritten to move the saved gift date and
 * streak. A "quit" followed by Start reloads the game from that saved data, which is how a changed
 * date takes effect.
 */
using System;
using Xunit;

namespace Game.Tests
{
    public class DailyGiftTests : PlayerTest
    {
        private string OpenAndCollect()
        {
            // Each click is followed by a one-second wait, so the popup has opened and then the
            // collection has been applied before the dump is taken.
            Run("click DailyGiftButton", "wait 1", "click CollectButton", "wait 1");
            return Player.Dump();
        }

        [Fact]
        public void GiftCollectedPaysTheFirstDayUntilTomorrow()
        {
            Start();
            Assert.Contains("Pastille", Player.Dump());
            string screen = OpenAndCollect();
            Assert.Contains("FlowerCount \"10\"", screen);
            // The countdown starts just under a day once the gift is collected, so only its
            // "23:59:" prefix is matched.
            Assert.Contains("TimerText \"23:59:", screen);
            Assert.DoesNotContain("Pastille", screen);
            Assert.Equal(1, SaveManager.GetConsecutiveGift());
            // The saved date is when the next gift becomes available, about a day ahead, not the
            // moment of collection.
            Assert.True(SaveManager.GetLastGiftDate() > DateTime.Now.AddHours(23));
            Run("click QuitButton", "wait 1");
            Assert.DoesNotContain("DailyGiftCard1", Player.Dump());
        }

        [Fact]
        public void StreakGoesOnTheNextDay()
        {
            Start();
            OpenAndCollect();
            // The saved date as a collection one day earlier would have left it.
            SaveManager.SetLastGiftDate(SaveManager.GetLastGiftDate().AddDays(-2));
            Run("quit");
            Start();
            Assert.Contains("FlowerCount \"25\"", OpenAndCollect());
            Assert.Equal(2, SaveManager.GetConsecutiveGift());
        }

        [Fact]
        public void MissedDayStartsTheStreakAgain()
        {
            Start();
            // A streak of 3 with a last date three days old leaves a gap of more than a day, so
            // the pay falls back to the first day's 10 and the streak reads 1.
            SaveManager.SetConsecutiveGift(3);
            SaveManager.SetLastGiftDate(DateTime.Now.AddDays(-3));
            Run("quit");
            Start();
            Assert.Contains("FlowerCount \"10\"", OpenAndCollect());
            Assert.Equal(1, SaveManager.GetConsecutiveGift());
        }
    }
}
