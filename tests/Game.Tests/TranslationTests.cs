/*
 * Starts the player in French and in German and checks the menu labels. French shows its own text
 * where a key has it and English where it does not; German shows English throughout.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TranslationTests : PlayerTest
    {
        [Fact]
        public void FrenchLabelsAndEnglishForAKeyWithoutFrench()
        {
            Start(SystemLanguage.French);
            Assert.Contains("Label \"Histoire\"", Player.Dump());
            Assert.Contains("Label \"Endless\"", Player.Dump());
        }

        [Fact]
        public void AnUntranslatedLanguageFallsBackToEnglish()
        {
            Start(SystemLanguage.German);
            Assert.Contains("Label \"Story\"", Player.Dump());
        }
    }
}
