/*
 * Saves one level twice, quits, restarts on the same data folder and checks what was kept.
 */
using Xunit;

namespace Game.Tests
{
    public class SaveTests : PlayerTest
    {
        [Fact]
        public void LevelScoreAndStarsSurviveARestart()
        {
            Start();
            SaveManager.Save("Niveau0003", 2, 1500);
            // This save has fewer stars but a higher score; the best of each must stay, 2 stars
            // and 1800.
            SaveManager.Save("Niveau0003", 1, 1800);
            Run("quit");

            Start();
            LevelSaveInformation info = SaveManager.GetInformation("Niveau0003");
            Assert.Equal(2, info.StarCount);
            Assert.Equal(1800, info.Score);
            Assert.Equal(2, SaveManager.CurrentShurikenCount());
        }
    }
}
