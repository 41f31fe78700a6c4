/*
 * Builds the Splash scene in one pass: each object is made with Obj or Ui, its component is
 * attached with Add, and that component's fields are filled straight away. Anything a component
 * needs is made first, as the colour controller is made before Splash and Root before the popup's
 * labels. The achievement table, the translation dictionaries and the product ids are written here
 * as data, so changing a reward or a product means editing this method.
 */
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
            // The ambient controller is kept in a local so the Splash component made on the next
            // line can be given it; swapping the two lines would leave nothing to assign.
            AmbientColorControler ambient = Add<AmbientColorControler>(Obj("AmbientColorControler", null, "AmbientColorControler"));
            Add<Splash>(Obj("Splash")).ColorControler = ambient;

            Add<ApplicationHandler>(Obj("ApplicationHandler"));
            TranslationBase translation = Add<TranslationBase>(Obj("TranslationBase", null, "LocalisationPrefab"));
            // Translations() reads Data/translations.json from disk, so building this scene throws
            // if that file is missing or is not valid JSON.
            translation.Encyclopedias = Translations();

            // The achievement popup below is parented to this object, so the object is kept in a
            // variable instead of being built inline.
            GameObject achievements = Obj("AchievementManager");
            // Achievements (as the scene held them): 1 skeletons, 2-8 each enemy kind, 9 bombs, 10 kunai times, 11 perfect
            // combos, 12-17 each world's stars, 18 all worlds' stars, 19-24 each boss, 25 shield hits.
            Add<AchievementManager>(achievements).Datas = new List<AchievementData>
            {
                new AchievementData { id = 1, Steps = new List<int> { 50, 500, 5000 }, Flower = new List<int> { 5, 10, 20 } },
                new AchievementData { id = 2, Steps = new List<int> { 10, 100, 1000 }, Flower = new List<int> { 5, 10, 20 } },
                new AchievementData { id = 3, Steps = new List<int> { 10, 100, 1000 }, Flower = new List<int> { 5, 10, 20 } },
                new AchievementData { id = 4, Steps = new List<int> { 10, 100, 1000 }, Flower = new List<int> { 5, 10, 20 } },
                new AchievementData { id = 5, Steps = new List<int> { 10, 100, 1000 }, Flower = new List<int> { 5, 10, 20 } },
                new AchievementData { id = 6, Steps = new List<int> { 10, 100, 1000 }, Flower = new List<int> { 5, 10, 20 } },
                new AchievementData { id = 7, Steps = new List<int> { 10, 100, 1000 }, Flower = new List<int> { 5, 10, 20 } },
                new AchievementData { id = 8, Steps = new List<int> { 10, 100, 1000 }, Flower = new List<int> { 5, 10, 20 } },
                new AchievementData { id = 9, Steps = new List<int> { 10, 100, 500 }, Flower = new List<int> { 5, 10, 20 } },
                new AchievementData { id = 10, Steps = new List<int> { 1, 10, 50 }, Flower = new List<int> { 5, 10, 20 } },
                new AchievementData { id = 11, Steps = new List<int> { 10, 100, 1000 }, Flower = new List<int> { 5, 10, 20 } },
                new AchievementData { id = 12, Steps = new List<int> { 1 }, Flower = new List<int> { 20 } },
                new AchievementData { id = 13, Steps = new List<int> { 1 }, Flower = new List<int> { 20 } },
                new AchievementData { id = 14, Steps = new List<int> { 1 }, Flower = new List<int> { 20 } },
                new AchievementData { id = 15, Steps = new List<int> { 1 }, Flower = new List<int> { 20 } },
                new AchievementData { id = 16, Steps = new List<int> { 1 }, Flower = new List<int> { 20 } },
                new AchievementData { id = 17, Steps = new List<int> { 1 }, Flower = new List<int> { 20 } },
                new AchievementData { id = 18, Steps = new List<int> { 1 }, Flower = new List<int> { 50 } },
                new AchievementData { id = 19, Steps = new List<int> { 1 }, Flower = new List<int> { 20 } },
                new AchievementData { id = 20, Steps = new List<int> { 1 }, Flower = new List<int> { 20 } },
                new AchievementData { id = 21, Steps = new List<int> { 1 }, Flower = new List<int> { 20 } },
                new AchievementData { id = 22, Steps = new List<int> { 1 }, Flower = new List<int> { 20 } },
                new AchievementData { id = 23, Steps = new List<int> { 1 }, Flower = new List<int> { 20 } },
                new AchievementData { id = 24, Steps = new List<int> { 1 }, Flower = new List<int> { 20 } },
                new AchievementData { id = 25, Steps = new List<int> { 1, 10, 50 }, Flower = new List<int> { 5, 10, 20 } },
            };
            GameObject popup = Ui("AchievementPopup", achievements.transform);
            popup.tag = "AchievPopup";
            AchievementPopup achievementPopup = Add<AchievementPopup>(popup);
            // TextToShow starts as an empty list rather than null, so code that adds to it needs
            // no null check.
            achievementPopup.TextToShow = new List<string>();
            // Root is made before the two labels because both are parented to its transform.
            achievementPopup.Root = Ui("Root", popup.transform);
            achievementPopup.SuccesLabel = Add<TranslatedText>(Ui("SuccesLabel", achievementPopup.Root.transform));
            // SuccesLabel is exposed on the popup, while this second label is built with the fixed
            // string Ach_unlocked.
            Translated("UnlockedLabel", achievementPopup.Root.transform, "Ach_unlocked");

            Add<AudioGlobalControler>(Obj("AudioGlobalControler", null, "MusicControler"));
            GameObject ads = Obj("AdManager");
            Add<AdManager>(ads);
            // The Facebook provider is made a child of the AdManager object rather than a root
            // object.
            Add<FacebookAdProvider>(Obj("FacebookAdProvider", ads.transform));
            Add<InputManager>(Obj("InputManager"));
            Add<SocialManager>(Obj("SocialManager"));
            // Seven product ids (six skin ids and StarterPackId), in the order Purchaser receives
            // them.
            Add<Purchaser>(Obj("Purchaser")).ProductIDs = new[] { "skin006", "skin017", "skin022", "skin106", "skin117", "skin122", StarterPackId };
        }
    }
}
