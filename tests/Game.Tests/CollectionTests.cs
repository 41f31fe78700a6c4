using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CollectionTests : PlayerTest
    {
        [Fact]
        public void Diag()
        {
            Start();
            PlayerPrefs.SetString("Save", "[Niveau0001:100:3] [Niveau0002:100:3] [Niveau0003:100:3] [Niveau0004:100:3] [Niveau0005:100:3] ");
            Run("quit");
            Start();
            Run("click StoryButton", "wait 3", "click CollectionButton", "wait 2");
            var root = GameObject.FindWithTag("CollectionRoot").GetComponent<CollectionRoot>();
            Console.WriteLine("DIAG last=" + SaveManager.GetLastLevelUnocked() + " skins=" + root.SkinPanel.GetComponentsInChildren<NinjaVisualUI>(true).Length
              + " enemies=" + root.EnemyPanel.GetComponentsInChildren<CollectionEnemyButton>(true).Length + " fx=" + root.FXPanel.GetComponentsInChildren<FXCollectionUI>(true).Length
              + " ach=" + AchievementManager.Instance.GetTotalItem() + " text=" + root.CompletionText.text + " ach unl=" + AchievementManager.Instance.GetUnlocktem()); root.SetCompletion(); Console.WriteLine("DIAG2 " + root.CompletionText.text + " " + root.CompletionImage.fillAmount);
        }
    }
}
