/*
 * Exercises the collection screen opened from the story map: badges, the completion count, skins,
 * enemies, achievement cards and effects. Most tests seed the save through SaveManager,
 * AchievementManager or ObscuredPrefs, drive the screen by clicking object names and then match
 * regular expressions against the player's scene dump. Several tests close and reopen the
 * collection after changing the save so that the screen shows the change. Purchases are checked
 * through the saved balances and prefs, and equipped items by the clones they leave in the next
 * level.
 */
using System.Text.RegularExpressions;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class CollectionTests : PlayerTest
    {
        /// <summary>
        /// Starts with levels 1 to LAST finished and the balances given, then opens the collection
        /// from the map.
        /// </summary>
        private void Open(int last, int souls = 0, int flowers = 0)
        {
            Start();
            for (int n = 1; n <= last; n++)
            {
                // Saves only plain level names, so a boss level such as 16 needs its own
                // Niveau0016_boss save.
                SaveManager.Save("Niveau" + n.ToString("D4"), 3, 100);
            }
            SaveManager.AddScore(souls);
            SaveManager.AddFlowers(flowers);
            Run("click StoryButton", "wait 3", "click CollectionButton", "wait 2");
        }

        /// <summary>
        /// Closes the collection and plays the next level (tomb 6 of the first world).
        /// </summary>
        private void PlayNextLevel()
        {
            // The tap at 420,1230 follows the map layout in BossTests.Play: x = 180 + 240*1 and y
            // = 1590 - 360*1, which is k=5, the sixth tomb.
            Run("click PreviousButton", "wait 1", "tap 420 1230", "wait 1", "click GoButton", "wait 4");
        }

        /// <summary>
        /// Hides the inherited Shows and matches PATTERN as a regular expression against the whole
        /// dump.
        /// </summary>
        private new bool Shows(string pattern)
        {
            return Regex.IsMatch(Player.Dump(), pattern);
        }

        /// <summary>
        /// The translated text of KEY, as a pattern.
        /// </summary>
        private static string Tr(string key, params object[] parameters)
        {
            // Escaped so that punctuation in the translation matches literally.
            return Regex.Escape(TranslationBase.Instance.GetTranslationFor(key, parameters));
        }

        [Fact]
        public void OpensFromTheMapWithItsBadgesAndCompletionThenCloses()
        {
            Start();
            for (int n = 1; n <= 5; n++)
            {
                SaveManager.Save("Niveau" + n.ToString("D4"), 3, 100);
            }
            SaveManager.AddFlowers(20);
            AchievementManager.UpdateStaticAchievement(25, 1);
            Run("click StoryButton", "wait 3");
            // The dump puts children on indented lines below their parent, and \r?\n accepts
            // either line ending.
            Assert.True(Shows(@"CollectionButton\r?\n\s+Pastille"));
            Run("click CollectionButton", "wait 2");
            // Badges appear on the achievement and effect tabs but not on the enemy tab.
            Assert.True(Shows(@"AchievementTab\r?\n\s+Pastille") && Shows(@"FXTab\r?\n\s+Pastille") && !Shows(@"EnemyTab\r?\n\s+Pastille"));
            // Skin000 and enemies 001 to 003 of 46 skins, 9 enemies, 49 achievement steps and 8 effects.
            Assert.True(Shows("CompletionText \"3\""));
            Run("click PreviousButton", "wait 1");
            // Closing the collection leaves no NinjaScroll in the scene.
            Assert.DoesNotContain("NinjaScroll", Player.Dump());
        }

        [Fact]
        public void AnOwnedSkinIsEquippedSavedAndWornInTheNextLevel()
        {
            Open(5);
            SaveManager.UnlockSkin("Skin101");
            // The skin is unlocked after the screen opened, so the collection is closed and
            // reopened to list it.
            Run("click PreviousButton", "wait 1", "click CollectionButton", "wait 2", "click Skin101", "wait 0.5");
            Assert.True(Shows("Title \"" + Tr("Skin101_Name") + "\""));
            Run("click EquipButton", "wait 1");
            // The equipped skin is stored under the Skin key of ObscuredPrefs.
            Assert.Equal("Skin101", ObscuredPrefs.GetString("Skin"));
            PlayNextLevel();
            // The next level's ninja carries a clone of the skin under its Visual child.
            Assert.True(Shows(@"Ninja\(Clone\)\r?\n\s+Visual\r?\n\s+Skin101\(Clone\)"));
        }

        [Fact]
        public void SoulsOrFlowersPayWhenEnoughAndRefuseWhenNot()
        {
            // Starts with a score of 600 and 40 flowers. Skin001 leaves 100, so it cost 500 of the
            // score. Skin009 is refused, and the flowers stay at 40.
            Open(1, 600, 40);
            Run("click Skin001", "wait 0.5", "click EquipButton", "wait 3", "click Skin009", "wait 0.5", "click EquipButton", "wait 1");
            Assert.True(SaveManager.HasSkin("Skin001") && !SaveManager.HasSkin("Skin009"));
            Assert.Equal(100, SaveManager.CurrentScoreCount());
            Assert.Equal(40, SaveManager.CurrentFlowers());
            Assert.Equal("Skin001", ObscuredPrefs.GetString("Skin"));
        }

        [Fact]
        public void AFacebookSkinUnlocksAfterTheShare()
        {
            Open(1);
            // The three-second wait leaves time for the share to finish and unlock the skin.
            Run("click Skin005", "wait 0.5", "click EquipButton", "wait 3");
            Assert.True(Logged("Facebook: ShareLink"));
            Assert.True(SaveManager.HasSkin("Skin005"));
        }

        [Fact]
        public void ARealMoneySkinGoesToTheStoreWhichAnswersUnpaid()
        {
            Open(1, 100000);
            Run("click Skin006", "wait 0.5", "click EquipButton", "wait 1");
            Assert.True(Logged("purchase of skin006 declined (unpaid)"));
            Assert.False(SaveManager.HasSkin("Skin006"));
            Assert.Equal(100000, SaveManager.CurrentScoreCount());
        }

        [Fact]
        public void ASkinLockedByLevelStaysLockedUntilThatLevelIsFinished()
        {
            // Levels 1 to 15 are done, but the skin needs the boss level 16.
            Open(15);
            Run("click Skin010", "wait 0.5");
            Assert.True(Shows(@"Skin010\r?\n\s+Ninja\r?\n\s+Lock"));
            Run("click EquipButton", "wait 1");
            Assert.False(SaveManager.HasSkin("Skin010"));
            SaveManager.Save("Niveau0016_boss", 3, 100);
            // Once Niveau0016_boss is saved and the screen is reopened, the same click unlocks the
            // skin.
            Run("click PreviousButton", "wait 1", "click CollectionButton", "wait 2", "click Skin010", "wait 0.5", "click EquipButton", "wait 3");
            Assert.True(SaveManager.HasSkin("Skin010"));
        }

        [Fact]
        public void AnEnemyMetInAFinishedLevelShowsItsStoryAndALaterOneStaysLocked()
        {
            Open(5);
            // Enemy 002 belongs to a finished level, so its story shows. Enemy 003 instead shows
            // Skin_Not_Available with the parameter 5.
            Run("click EnemyTab", "click Enemy002", "wait 0.5");
            Assert.True(Shows("Description \"" + Tr("Enemy_002_Desc") + "\""));
            Assert.Equal("Mob_002", Object.FindObjectOfType<CollectionInfoPanel>().Visual.sprite.name);
            Run("click EquipButton", "wait 1", "click Enemy003", "wait 0.5");
            Assert.True(Shows("Description \"" + Tr("Skin_Not_Available", "5") + "\""));

            // Builds a presenter by hand for enemy 2, outside any level.
            PresentMob presenter = new GameObject("Presenter").AddComponent<PresentMob>();
            presenter.IlluId = 2;
            presenter.Present();
            Run("wait 1.5");
            Assert.True(Shows("Name \"" + Tr("Enemy_002_Name") + "\"") && Shows("Description \"" + Tr("Enemy_002_Desc") + "\""));
            Assert.Equal("Mob_002", Object.FindObjectOfType<IlluViewer>().Illu.sprite.name);
            // Clicking the viewer's background unloads the PresentMobs scene.
            Run("click IlluViewer/BG", "wait 1");
            Assert.False(SceneManager.GetSceneByName("PresentMobs").isLoaded);
        }

        [Fact]
        public void EachCardShowsItsProgressAndACollectedOnePaysItsRewardAndIsSaved()
        {
            Start();
            SaveManager.Save("Niveau0001", 3, 100);
            // Achievement 1 at 30 shows as 60 percent of a goal of 50, since 30/50 = 0.6.
            AchievementManager.UpdateStaticAchievement(1, 30);
            AchievementManager.UpdateStaticAchievement(19, 1);
            Run("click StoryButton", "wait 3", "click CollectionButton", "wait 2", "click AchievementTab", "wait 0.5");
            Assert.True(Shows(@"Percent ""60""\r?\n\s+Value ""30 / 50""") && Shows("CollectButton"));
            Run("click CollectButton", "wait 1");
            Assert.True(Shows("Page \"1/1\"") && !Shows("CollectButton"));
            // Collecting the card raised the flowers from 0 to 20.
            Assert.Equal(20, SaveManager.CurrentFlowers());
            Assert.Contains("[19,1,2,1]", ObscuredPrefs.GetString("Achievement"));
        }

        [Fact]
        public void ACollectedStepWhoseNextGoalIsAlreadyMetIsCollectableAgain()
        {
            Start();
            SaveManager.Save("Niveau0001", 3, 100);
            // A value of 600 already meets the following goal, so after one collect the card moves
            // to page 1 of 3 and is still collectable.
            AchievementManager.UpdateStaticAchievement(1, 600);
            Run("click StoryButton", "wait 3", "click CollectionButton", "wait 2", "click AchievementTab", "wait 0.5", "click CollectButton", "wait 1");
            Assert.True(Shows("Page \"1/3\"") && Shows("CollectButton"));
            Assert.Equal(AchievementStats.Collectable, SaveManager.GetAchievements()[1].CurrentState);
        }

        [Fact]
        public void AnEffectBoughtWithFlowersAndEquippedIsSavedAndShownInTheNextLevel()
        {
            Open(5, 0, 100);
            // Buying two effects with 100 flowers leaves 20, so 80 flowers were spent in all.
            Run("click FXTab", "wait 0.5", "click Hit01", "wait 0.5", "click EquipButton", "wait 3", "click Aura02", "wait 0.5", "click EquipButton", "wait 3");
            Assert.Equal(20, SaveManager.CurrentFlowers());
            Assert.Equal(1, ObscuredPrefs.GetInt("FX"));
            Assert.Equal("2,", ObscuredPrefs.GetString("AllAura"));
            PlayNextLevel();
            // In the next level the aura hangs under the default skin's clone, and a pool exists
            // for the hit effect.
            Assert.True(Shows(@"Skin000\(Clone\)\r?\n\s+Aura02\(Clone\)") && Shows("Hit01 Pool"));
        }
    }
}
