/*
 * Plays two devices that share one cloud file. The first run's cloud file is kept, and the whole
 * data folder is wiped. The second run saves other values, and then the first run's file is put
 * back as the cloud copy. The third start must merge the two, keeping 3 stars from the cloud, the
 * local 500 score and the cloud's 50, and must write the merged result back to the cloud file.
 */
using System.IO;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The cloud save that SocialManager reads and merges into the local save at start.
    /// </summary>
    public class CloudSaveTests : PlayerTest
    {
        [Fact]
        public void TheStartMergeKeepsTheBetterOfTheCloudAndLocalSaves()
        {
            string cloud = Path.Combine(DataFolder, "saved-games", "CloudSave.sav");
            Start();
            SaveManager.Save("Niveau0002", 3, 100);
            SaveManager.AddScore(50);
            Run("quit");
            string otherDevice = File.ReadAllText(cloud);
            Directory.Delete(DataFolder, true);

            Start();
            SaveManager.Save("Niveau0002", 1, 500);
            SaveManager.AddScore(10);
            Run("quit");
            // Overwrites what the second run wrote with the first device's cloud save.
            File.WriteAllText(cloud, otherDevice);

            Start();
            LevelSaveInformation info = SaveManager.GetInformation("Niveau0002");
            Assert.Equal(3, info.StarCount);
            Assert.Equal(500, info.Score);
            Assert.Equal(50, SaveManager.CurrentScoreCount());
            Assert.StartsWith("[Niveau0002:500:3] |50|", File.ReadAllText(cloud));
        }
    }
}
