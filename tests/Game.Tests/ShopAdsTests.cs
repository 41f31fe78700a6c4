/*
 * Drives the main menu's starter pack through the purchasing stub, once unpaid and once paid,
 * checking the log, the saved skins and whether the button shows. The last test checks that
 * retrying a level shows an interstitial only once enough time has passed.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using PhonePlayer;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The starter pack on the main menu and the interstitial before a retried level.
    /// </summary>
    public class ShopAdsTests : PlayerTest
    {
        /// <summary>
        /// The skins a paid pack must grant and an unpaid one must not.
        /// </summary>
        private static readonly string[] PackSkins = { "Skin111", "Skin002", "Skin103", "Skin108" };

        [Fact]
        public void TheStarterPackShowsItsPriceAndTheStoreAnswersUnpaid()
        {
            Start();
            Assert.True(Shows("Price \"$0.99\""));
            Run("click StarterPackButton", "wait 1");
            Assert.True(Logged("purchase of " + SceneTable.StarterPackId + " declined (unpaid)"));
            // With a predicate, DoesNotContain fails if any pack skin is owned.
            Assert.DoesNotContain(PackSkins, SaveManager.HasSkin);
            Assert.True(Shows("StarterPackButton"));
        }

        [Fact]
        public void APaidStarterPackGivesItsSkinsAndTheButtonGoes()
        {
            Start();
            // TestPaid is static, so it is reset in finally even if the click throws. Otherwise,
            // later tests would see paid purchases, since tests share the engine one at a time.
            UnityPurchasing.TestPaid = true;
            try
            {
                Run("click StarterPackButton", "wait 1");
            }
            finally
            {
                UnityPurchasing.TestPaid = false;
            }
            Assert.True(Logged("ProcessPurchase: PASS. Product: " + SceneTable.StarterPackId));
            Assert.All(PackSkins, skin => Assert.True(SaveManager.HasSkin(skin)));
            Assert.False(Shows("StarterPackButton"));
        }

        [Fact]
        public void RetryShowsAnInterstitialOnlyAfterTheCooldownAndReplaysOnItsClose()
        {
            Start();
            for (int n = 1; n <= 6; n++)
            {
                SaveManager.Save("Niveau" + n.ToString("D4"), 3, 10);
            }
            SaveManager.SetRate();
            // Opens the map and taps the point StoryMapTests' Tomb(6) computes, the seventh tomb.
            // It then starts that level, waits 70 s and retries.
            Run("click StoryButton", "wait 3", "tap 660 1230", "wait 1", "click GoButton", "wait 70", "click RetryButton", "wait 1");
            // Within the cooldown, the retry shows no interstitial and leads straight back without
            // the scoring scene.
            Assert.False(Logged("interstitial YOUR_INTERSTITIAL_PLACEMENT_ID shown"));
            Assert.False(SceneManager.GetSceneByName("ScoringLevel").isLoaded);
            // Another 300 s passes the cooldown. The retry now shows the ad, its placement loads,
            // and Niveau0007 is active again without the scoring scene.
            Run("wait 300", "click RetryButton", "wait 1");
            Assert.True(Logged("interstitial YOUR_INTERSTITIAL_PLACEMENT_ID shown"));
            Assert.True(Logged("LoadPlacement"));
            Assert.Equal("Niveau0007", SceneManager.GetActiveScene().name);
            Assert.False(SceneManager.GetSceneByName("ScoringLevel").isLoaded);
        }
    }
}
