/*
 * Builds the daily gift screen under its own canvas: a DailyGiftRoot with a flower counter, a
 * hidden loading panel, a hidden warning, and a hidden Root whose Center holds the quit button and
 * one card per reward. All cards share one collect particle system, and each card's button also
 * calls the root's Collect.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace PhonePlayer
{
    public static partial class SceneTable
    {
        /// <summary>
        /// The daily gift, loaded additively by the main menu's DailyGiftButton: the loading text,
        /// the warning, the flower counter and the seven day cards.
        /// </summary>
        private static void BuildDailyGift(GamePlayer player)
        {
            GameObject top = Ui("DailyGiftRoot", Add<Canvas>(Ui("GiftCanvas", null)).transform);
            top.tag = "GiftRoot";
            DailyGiftRoot gift = Add<DailyGiftRoot>(top);
            Add<Animator>(top);
            gift.Group = Add<CanvasGroup>(top);
            gift.SoulCanvas = Ui("SoulCanvas", top.transform);
            SoulsCountPanel flowers = Add<SoulsCountPanel>(gift.SoulCanvas);
            flowers.InfoEnum = SaveInfoEnum.flowers;
            flowers.SoulCountLabel = Label("FlowerCount", gift.SoulCanvas.transform);
            gift.LoadingPanel = Ui("LoadingPanel", top.transform);
            gift.LoadingPanel.SetActive(false);
            gift.LoadingText = Label("LoadingText", gift.LoadingPanel.transform);
            gift.Warning = Ui("Warning", top.transform);
            gift.Warning.SetActive(false);
            Press("QuitWarningButton", gift.Warning.transform, gift.QuitWarning);
            gift.Root = Ui("Root", top.transform);
            gift.Root.SetActive(false);
            gift.Center = Ui("Center", gift.Root.transform);
            Press("QuitButton", gift.Center.transform, gift.QuitCollection);

            ParticleSystem fx = Add<ParticleSystem>(Ui("CollectFX", gift.Center.transform));
            ParticleSystem.MainModule main = fx.main;
            // MainModule is a struct, but its setters write through to the particle system, so
            // setting it on the local copy turns off play on awake for fx itself.
            main.playOnAwake = false;
            // The card count follows this list. Seven values give DailyGiftCard1 to
            // DailyGiftCard7, with ConsecutifIndex 0 to 6 matching each value's index.
            gift.RewardFlowers = new List<int> { 10, 15, 20, 25, 30, 40, 50 };
            gift.Cards = new List<DailyGiftCard>();
            for (int i = 0; i < gift.RewardFlowers.Count; i++)
            {
                Image bg = Picture("DailyGiftCard" + (i + 1), gift.Center.transform);
                DailyGiftCard card = Add<DailyGiftCard>(bg.gameObject);
                card.BG = bg;
                card.LockedSprite = Sprite("giftLocked");
                card.CurrentSprite = Sprite("giftCurrent");
                card.CurrentTimeLockSprite = Sprite("giftTimeLock");
                card.CollectedSprite = Sprite("giftCollected");
                card.CollectedMark = Ui("CollectedMark", bg.transform);
                card.FlowerCountLabel = Label("FlowerCountLabel", bg.transform);
                card.DayText = Label("DayText", bg.transform);
                card.TimerText = Label("TimerText", bg.transform);
                card.ConsecutifIndex = i;
                Button collect = Press("CollectButton", bg.transform, card.Collect);
                // A second listener on the same button, so one press reaches both the card and the
                // root.
                collect.onClick.AddListener(gift.Collect);
                card.CollectButton = collect.gameObject;
                // Every card gets the same fx as the only element of its private m_collectFX
                // array. A renamed field makes GetField return null, and SetValue then throws.
                typeof(DailyGiftCard).GetField("m_collectFX", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(card, new[] { fx });
                card.TargetFX = fx.transform;
                card.TargetPosition = bg.transform;
                gift.Cards.Add(card);
            }
        }
    }
}
