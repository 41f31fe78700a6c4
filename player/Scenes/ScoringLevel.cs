/*
 * Builds the results screen as one canvas. Labels and tokens sit under Root. The next, retry and
 * home buttons all fade the same Fader image before acting. The ad button starts hidden. The
 * leaderboard block sits directly under the top object rather than under Root.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PhonePlayer
{
    public static partial class SceneTable
    {
        /// <summary>
        /// The results, loaded additively by the level (tag "ChainLevel"): level number, score,
        /// best score, medals, the souls counter, the ad button, next, retry and home, and the
        /// leaderboard rank with the button that opens the level's board.
        /// </summary>
        private static void BuildScoringLevel(GamePlayer player)
        {
            GameObject top = Ui("ScoringLevel", null);
            top.tag = "ChainLevel";
            Add<Canvas>(top);
            ScoringLevel scoring = Add<ScoringLevel>(top);
            scoring.Animator = Add<Animator>(top);
            scoring.Fader = Picture("Fader", top.transform);
            scoring.Root = Ui("Root", top.transform);
            Transform root = scoring.Root.transform;
            scoring.Parchemin = Picture("Parchemin", root);
            // Only loaded as a sprite for the component to use, not placed as an object; the same
            // holds for HomePicto below.
            scoring.LooseBarSprite = Sprite("LooseBar");
            // The LevelRoot label carries the fixed text "Level", and the level number goes in a
            // separate child label, LevelTextId.
            scoring.LevelRoot = Label("LevelRoot", root, "Level").gameObject;
            scoring.LevelTextId = Label("LevelTextId", scoring.LevelRoot.transform);
            // Translated writes the key "Succes" into the Text's hidden field, so TranslatedText
            // finds it as its key when it starts.
            scoring.VictoryText = Translated("VictoryText", root, "Succes");
            scoring.ScoreLabel = Label("ScoreLabel", root);
            scoring.BestScore = Label("BestScore", root, "Best");
            scoring.BestScoreLabel = Label("BestScoreLabel", root);
            scoring.PawnRoot = Ui("PawnRoot", root);
            scoring.HeartRoot = Ui("HeartRoot", root);
            scoring.WinToken = Picture("WinToken", root).gameObject;
            scoring.SoulToken = Picture("SoulToken", root).gameObject;
            scoring.HeartToken = Picture("HeartToken", root).gameObject;
            scoring.SoulFillImage = Picture("SoulFill", root);
            scoring.SoulsCount = Add<SoulsCountPanel>(Ui("SoulsCount", root));
            scoring.SoulsCount.InfoEnum = SaveInfoEnum.Souls;
            scoring.SoulsCount.SoulCountLabel = Label("Count", scoring.SoulsCount.transform);
            scoring.SoulBonusLabel = Label("SoulBonusLabel", root);
            scoring.ScoreToSouls = Add<ParticleSystem>(Ui("ScoreToSouls", root));

            scoring.ButtonsRoot = Ui("ButtonsRoot", root);
            Transform buttons = scoring.ButtonsRoot.transform;
            // The next button is a ChainLevelButton: it shares the screen's Fader and is wired to
            // its own OnClic.
            Button next = Press("NextButton", buttons, null);
            scoring.NextButton = Add<ChainLevelButton>(next.gameObject);
            scoring.NextButton.Fader = scoring.Fader.gameObject;
            next.onClick.AddListener(scoring.NextButton.OnClic);
            scoring.NextPicto = Picture("NextPicto", next.transform);
            scoring.HomePicto = Sprite("HomePicto");
            // The retry button keeps whatever scene LoadSceneAds defaults to, while the home
            // button is pointed at "StorySelection".
            scoring.RetryButton = LoadButton("RetryButton", buttons, scoring.Fader.gameObject);
            LoadButton("HomeButton", buttons, scoring.Fader.gameObject).SceneToLoad = "StorySelection";

            Button ad = Press("AdButton", root, null);
            PlayAddButton adButton = Add<PlayAddButton>(ad.gameObject);
            ad.onClick.AddListener(adButton.OnClic);
            adButton.OtherButtons = new List<Button>();
            // Hidden at build time. OtherButtons starts as an empty list.
            ad.gameObject.SetActive(false);
            scoring.AdButton = ad.gameObject;
            scoring.AdText = Translated("AdText", ad.transform, "");
            scoring.HeartBonus = Ui("HeartBonus", ad.transform);
            scoring.SoulsBonus = Ui("SoulsBonus", ad.transform);

            LeaderBoardRoot rank = Add<LeaderBoardRoot>(Ui("LeaderBoardRoot", top.transform));
            rank.RankLabel = Label("RankLabel", rank.transform);
            rank.ShurikenLabel = Label("ShurikenLabel", rank.transform);
            Press("LeaderboardButton", rank.transform, rank.ShowLeaderbord);
        }
    }
}
