using System.Collections.Generic;
using UnityEngine;

namespace PhonePlayer
{
    public static partial class SceneTable
    {
        /// <summary>
        /// The first scene: Splash with its ambient colour, the camera, the event system, and the
        /// persistent objects that later scenes find.
        /// </summary>
        private static void BuildSplash(GamePlayer player)
        {
            MainCamera();
            Add<UnityEngine.EventSystems.EventSystem>(Obj("EventSystem"));
            AmbientColorControler ambient = Add<AmbientColorControler>(Obj("AmbientColorControler", null, "AmbientColorControler"));
            Add<Splash>(Obj("Splash")).ColorControler = ambient;

            Add<ApplicationHandler>(Obj("ApplicationHandler"));
            TranslationBase translation = Add<TranslationBase>(Obj("TranslationBase", null, "LocalisationPrefab"));
            translation.Encyclopedias = new List<Encyclopedia>();
            translation.CheckValidity();

            GameObject achievements = Obj("AchievementManager");
            Add<AchievementManager>(achievements).Datas = new List<AchievementData>();
            GameObject popup = Ui("AchievementPopup", achievements.transform);
            popup.tag = "AchievPopup";
            AchievementPopup achievementPopup = Add<AchievementPopup>(popup);
            achievementPopup.TextToShow = new List<string>();
            achievementPopup.Root = Ui("Root", popup.transform);
            achievementPopup.SuccesLabel = Add<TranslatedText>(Ui("SuccesLabel", achievementPopup.Root.transform));

            Add<AudioGlobalControler>(Obj("AudioGlobalControler", null, "MusicControler"));
            GameObject ads = Obj("AdManager");
            Add<AdManager>(ads);
            Add<FacebookAdProvider>(Obj("FacebookAdProvider", ads.transform));
            Add<InputManager>(Obj("InputManager"));
            Add<SocialManager>(Obj("SocialManager"));
            Add<Purchaser>(Obj("Purchaser"));
        }
    }
}
