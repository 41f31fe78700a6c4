/*
 * Builds the story map in one pass: the camera and its borders, then six world panels whose tombs
 * and LevelInformation entries all come from the boss level numbers, then the map UI under one
 * canvas. The bosses array drives both the level ranges and the lock thresholds, so changing a
 * boss level moves every later level, its tomb and its shuriken price. Tomb, Counter, LevelPopup
 * and Skeleton each build one repeated piece. References are set in build order, so an object must
 * exist before another component takes it, as BossMap needs panel 0's sixteenth tomb.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PhonePlayer
{
    public static partial class SceneTable
    {
        /// <summary>
        /// The story map: one panel a world, 200 units apart, ending on its boss (levels 16, 30, 45,
        /// 60, 75, 90); the camera shows 180 x 320 units, 6 pixels a unit, so on a world's panel the
        /// tomb k (0-based) sits at screen (180 + 240 * (k % 4), 1590 - 360 * (k / 4)). Each level
        /// holds back the next until saved; every fifth one is a Pentacle level.
        /// </summary>
        private static void BuildStorySelection(GamePlayer player)
        {
            Camera camera = MainCamera();
            // An orthographic size of 160 is half the view height, which gives the 320 units the
            // map is laid out for.
            camera.orthographicSize = 160f;
            camera.transform.position = Vector3.zero;
            SlidingCamera sliding = Add<SlidingCamera>(camera.gameObject);
            sliding.LeftBorder = Obj("LeftBorder").transform;
            sliding.RightBorder = Obj("RightBorder").transform;
            // RightBorder sits at x 1000, the sixth panel's centre (200 * 5).
            sliding.RightBorder.position = new Vector3(1000f, 0f, 0f);
            Add<MusicControler>(Obj("MusicControler")).ControlerPrefab = AudioControlerPrefab();

            StorySelection story = Add<StorySelection>(Obj("StorySelection"));
            story.slidingCamera = sliding;
            story.Panels = new List<StoryPanel>();
            List<LevelInformation> levels = new List<LevelInformation>();
            // One OpenFX prefab with a ParticleSystem is made here, and the same object is handed
            // to every tomb.
            GameObject openFX = UnityEngine.StandIn.Engine.Prefab("OpenFX", go => go.AddComponent<ParticleSystem>());
            int[] bosses = { 16, 30, 45, 60, 75, 90 };
            // first is the level after the previous boss. For w 0 the levels run 1 to 16, then
            // first becomes 17 for w 1 (17 to 30), and so on up to 76 to 90, which makes 90 levels
            // in all. In first = bosses[w++] + 1, bosses[w] is read before w is incremented, so
            // the old index is used.
            for (int w = 0, first = 1; w < bosses.Length; first = bosses[w++] + 1)
            {
                StoryPanel panel = Add<StoryPanel>(Obj("StoryPanel" + (w + 1)));
                panel.transform.position = new Vector3(200f * w, 0f, 0f);
                panel.Center = Obj("Center", panel.transform).transform;
                panel.Buttons = new List<StoryButton>();
                // The worlds get achievement ids 12 to 17, the world-star entries built in the
                // splash scene.
                panel.worldFullAchievementID = 12 + w;
                // Only worlds after the first get a lock. Its threshold is the previous world's
                // boss level, so world 2 (w 1) gets 16.
                if (w > 0)
                {
                    panel.LevelTresohld = bosses[w - 1];
                    panel.Cadena = Obj("Cadena", panel.transform);
                    Add<DeactivateAnimationEvent>(panel.Cadena);
                    Animator breaking = Add<Animator>(panel.Cadena);
                    // The chain's Animator starts disabled; its Deactivate event at 0.5 has the
                    // DeactivateAnimationEvent component beside it on the same object.
                    breaking.enabled = false;
                    breaking.AddEvent("", 0.5f, "Deactivate");
                }
                for (int n = first; n <= bosses[w]; n++)
                {
                    bool boss = n == bosses[w];
                    // Names use four digits plus a boss suffix, so level 7 is Niveau0007 and level
                    // 16 is Niveau0016_boss; Tomb later reads the digits back out of this name.
                    LevelInformation info = new LevelInformation { LevelName = "Niveau" + n.ToString("D4") + (boss ? "_boss" : ""), Difficulty = n, BlocProgression = true, SkeletonInside = new List<int>() };
                    // The boss test comes first, so 30, 45, 60, 75 and 90 are Boss levels even
                    // though they are multiples of five, while 15 is Pentacle.
                    info.Type = boss ? LevelType.Boss : n % 5 == 0 ? LevelType.Pentacle : LevelType.Classic;
                    // Non-boss levels list skeleton ids 0 to w + 1, so world 1 has ids 0 and 1 and
                    // world 6 has ids 0 to 6; boss levels keep an empty list.
                    for (int id = 0; !boss && id <= w + 1; id++)
                    {
                        info.SkeletonInside.Add(id);
                    }
                    levels.Add(info);
                    // n - first is the tomb's 0-based index on its panel; for example, level 17 is
                    // index 0 on panel 2.
                    panel.Buttons.Add(Tomb(info.LevelName, panel.transform, n - first, boss, openFX));
                }
                story.Panels.Add(panel);
            }
            // Levels are appended in order starting from 1, so LevelInformations[n - 1] is level
            // n.
            story.LevelInformations = levels.ToArray();

            // Buttons[15] on panel 0 is level 16's tomb, the first boss, so BossMap is placed
            // under it; this index depends on world 1 having sixteen levels.
            BossMap bossMap = Add<BossMap>(Obj("BossMap", story.Panels[0].Buttons[15].transform));
            bossMap.VisualRoot = Obj("VisualRoot", bossMap.transform);
            bossMap.ImpactFX = Add<ParticleSystem>(Obj("ImpactFX", bossMap.transform));
            bossMap.StelVisual = Obj("BossStel", bossMap.transform);
            Add<Animator>(bossMap.gameObject).AddEvent("Fall", 1.5f, "earthQake");

            Transform canvas = Add<Canvas>(Ui("Canvas", null)).transform;
            BossFallCinematic cinematic = Add<BossFallCinematic>(Obj("BossFallCinematic", null, "Cinematic"));
            // MapUI is both the cinematic's CanvasGroup and the parent of all the map UI built
            // below, so the group's alpha and interactability apply to all of it.
            cinematic.CanvasGroup = Add<CanvasGroup>(Ui("MapUI", canvas));
            Transform ui = cinematic.CanvasGroup.transform;
            cinematic.BossStel = bossMap.StelVisual;
            cinematic.BossStelPosition = bossMap.transform;
            cinematic.Boss = bossMap;
            cinematic.LeveLToFocus = story.Panels[0].Center;
            cinematic.Came = sliding;

            story.Preview = Add<WorldPreview>(Ui("WorldPreview", ui));
            story.Preview.Cursor = Ui("Cursor", story.Preview.transform);
            story.Preview.Steps = new List<GameObject>();
            for (int w = 0; w < bosses.Length; w++)
            {
                GameObject step = Ui("World" + (w + 1), story.Preview.transform);
                // The steps sit 50 units apart at x -125, -75, -25, 25, 75 and 125, centred on the
                // preview.
                step.transform.localPosition = new Vector3(50f * w - 125f, 0f, 0f);
                story.Preview.Steps.Add(step);
                if (w > 0)
                {
                    Add<WolrdLocks>(Ui("WorldLock", step.transform)).levelTreshold = bosses[w - 1];
                }
            }

            // Counter builds one SoulsCountPanel with a Count label, bound to the saved value it
            // is given.
            Counter("SoulsCount", ui, SaveInfoEnum.Souls);
            Counter("ShurikenCount", ui, SaveInfoEnum.Shuriken);
            Counter("FlowerCount", ui, SaveInfoEnum.flowers);
            Press("UnlockAllButton", ui, story.UnlockAll);

            StoryOptionRoot ribbon = Add<StoryOptionRoot>(Ui("StoryOptionRoot", ui));
            ribbon.Ribbon = Ui("Ribbon", ribbon.transform);
            Press("OptionButton", ribbon.transform, ribbon.OnClic);

            Options options = Add<Options>(Ui("Options", ui));
            options.BottomRibbon = Ui("BottomRibbon", options.transform);
            options.SubButtons = Ui("SubButtons", options.transform);
            // HomeButton is made with no listener, and its SelectLevelButton's OnClic is added
            // afterwards, since that component only exists once Press has returned.
            Button home = Press("HomeButton", options.SubButtons.transform, null);
            SelectLevelButton toMenu = Add<SelectLevelButton>(home.gameObject);
            toMenu.SceneToLoad = "SelectMode";
            home.onClick.AddListener(toMenu.OnClic);
            options.Fader = Picture("PauseFader", options.transform);
            options.Pause = Ui("Pause", options.transform);
            options.Pause.SetActive(false);
            Press("ResumeButton", options.Pause.transform, options.OnClic);
            Press("PauseButton", options.transform, options.OnClic);
            story.OptionRoot = options;

            Button collection = Press("CollectionButton", ui, null);
            CollectionScrollButton scroll = Add<CollectionScrollButton>(collection.gameObject);
            collection.onClick.AddListener(scroll.OnClic);
            scroll.Pause = options.Pause;
            scroll.Pastille = Ui("Pastille", collection.transform);
            scroll.Popup = Ui("SkinPopup", canvas);
            // The skin popup starts hidden at zero scale while its object stays active.
            scroll.Popup.transform.localScale = Vector3.zero;
            scroll.SkinSprite = Picture("SkinSprite", scroll.Popup.transform);
            // Tapping the popup body runs HideAndOpenPopup, while the close button only runs
            // HidePopup.
            scroll.BgButton = Press("SkinPopupButton", scroll.Popup.transform, scroll.HideAndOpenPopup);
            Press("SkinPopupClose", scroll.Popup.transform, scroll.HidePopup);
            scroll.Yokai = Sprite("Yokai");
            scroll.Yokaiette = Sprite("Yokaiette");
            scroll.BossSprite01 = Sprite("Boss01");
            scroll.BossSprite02 = Sprite("Boss02");
            scroll.BossSprite03 = Sprite("Boss03");
            scroll.BossSprite04 = Sprite("Boss04");
            scroll.BossSprite05 = Sprite("Boss05");
            scroll.BossSprite06 = Sprite("Boss06");
            story.CollectionButton = scroll;
            story.newSkinPopup = Ui("NewSkinPopup", canvas);

            // LevelPopup is built last, so its grey and fader images come after every other canvas
            // child and draw above them.
            story.Popup = LevelPopup(canvas);
        }

        /// <summary>
        /// A tomb; a boss tomb asks for two shurikens a level before it.
        /// </summary>
        private static StoryButton Tomb(string name, Transform panel, int k, bool boss, GameObject openFX)
        {
            StoryButton tomb = Add<StoryButton>(Obj(name, panel));
            // Tombs go four to a row, 40 units apart starting at x -60, with rows 60 units apart
            // starting at y 105. So k 0 is at (-60, 105), k 5 at (-20, 45) and k 15 at (60, -75).
            tomb.transform.localPosition = new Vector3(40f * (k % 4) - 60f, 105f - 60f * (k / 4), 0f);
            tomb.IsBossButton = boss;
            // Substring(6, 4) takes the four digits after Niveau, so Niveau0016_boss costs 2 * 15
            // = 30 and Niveau0090_boss costs 178, while every other tomb costs 0. The name must
            // keep the format BuildStorySelection gives it, or int.Parse throws.
            tomb.ShurikenRequiere = boss ? 2 * (int.Parse(name.Substring(6, 4)) - 1) : 0;
            tomb.Top_normal = Sprite("Top_normal");
            tomb.Top_Pentacle = Sprite("Top_Pentacle");
            tomb.Top_Locked = Sprite("Top_Locked");
            tomb.Couvercle = Add<SpriteRenderer>(Obj("Couvercle", tomb.transform));
            tomb.Couvercle.sprite = tomb.Top_normal;
            tomb.StarLock = Obj("StarLock", tomb.transform);
            tomb.StarLabel = Label("StarLabel", tomb.transform);
            tomb.StarLock.SetActive(false);
            tomb.StarLabel.gameObject.SetActive(false);
            tomb.ShurikenRoot = Obj("ShurikenRoot", tomb.transform);
            tomb.Shuriken1 = Add<SpriteRenderer>(Obj("Shuriken1", tomb.ShurikenRoot.transform));
            tomb.Shuriken2 = Add<SpriteRenderer>(Obj("Shuriken2", tomb.ShurikenRoot.transform));
            tomb.Shuriken3 = Add<SpriteRenderer>(Obj("Shuriken3", tomb.ShurikenRoot.transform));
            tomb.Skeleton = Obj("Skeleton", tomb.transform);
            tomb.SkeletonDead = Obj("SkeletonDead", tomb.transform);
            tomb.OpenFX = openFX;
            tomb.Label = Label("Label", tomb.transform);
            return tomb;
        }

        private static void Counter(string name, Transform parent, SaveInfoEnum info)
        {
            SoulsCountPanel panel = Add<SoulsCountPanel>(Ui(name, parent));
            panel.InfoEnum = info;
            panel.SoulCountLabel = Label("Count", panel.transform);
        }

        /// <summary>
        /// The start popup: level number, world paper, skeleton preview (parts 0 to 2, the kunai in
        /// part 0 or 2), go, cancel and the shield ad.
        /// </summary>
        private static StartLevelPopup LevelPopup(Transform canvas)
        {
            // Grey and Fader are added to the canvas before the popup, so the popup draws above
            // them; both start inactive.
            Image grey = Picture("Grey", canvas);
            grey.gameObject.SetActive(false);
            Image fader = Picture("Fader", canvas);
            fader.gameObject.SetActive(false);
            StartLevelPopup popup = Add<StartLevelPopup>(Ui("StartLevelPopup", canvas));
            popup.Grey = grey;
            popup.Group = Add<CanvasGroup>(popup.gameObject);
            popup.PaperBG = Picture("Paper", popup.transform);
            // WorldPaper holds WorldPaper1 to WorldPaper6 at indexes 0 to 5, one per world.
            popup.WorldPaper = new List<Sprite>();
            for (int w = 1; w <= 6; w++)
            {
                popup.WorldPaper.Add(Sprite("WorldPaper" + w));
            }
            popup.LevelName = Label("LevelName", popup.transform);
            popup.SkeletonRoot = Ui("SkeletonRoot", popup.transform);
            popup.Door = Ui("Door", popup.transform);
            popup.Pentacle = Ui("Pentacle", popup.transform);
            popup.Parts = new List<SkeletonPreview_Part>();
            popup.Switcher = new List<SkeletonSwitch>();
            for (int part = 0; part < 3; part++)
            {
                SkeletonPreview_Part preview = Add<SkeletonPreview_Part>(Ui("Part" + part, popup.SkeletonRoot.transform));
                preview.SkeletonInside = new List<int>();
                // Ids run from 3 * part to 3 * part + 2, capped below 8, so part 0 gets 0 to 2,
                // part 1 gets 3 to 5 and part 2 only 6 and 7. Switcher receives them in id order,
                // so Switcher[id] is skeleton id, and the part-0 kunai follows as Switcher[8].
                for (int id = 3 * part; id < 3 * part + 3 && id < 8; id++)
                {
                    preview.SkeletonInside.Add(id);
                    popup.Switcher.Add(Skeleton("Skeleton" + id, preview.transform));
                }
                popup.Parts.Add(preview);
            }
            popup.KunaiPart0 = Skeleton("Kunai", popup.Parts[0].transform);
            popup.KunaiPart2 = Skeleton("Kunai", popup.Parts[2].transform);
            popup.Switcher.Add(popup.KunaiPart0);

            popup.Button = Add<LoadSceneStory>(Press("GoButton", popup.transform, null).gameObject);
            popup.Button.Fader = fader;
            popup.Button.GetComponent<Button>().onClick.AddListener(popup.Button.OnClic);
            Press("CancelButton", popup.transform, popup.OnCancel);
            popup.shieldButtonFX = Ui("ShieldButtonFX", popup.transform);
            popup.adButtonFX = Ui("AdButtonFX", popup.transform);
            Button ad = Press("AdToShieldButton", popup.transform, null);
            popup.adToShield = Add<AdToShieldButton>(ad.gameObject);
            ad.onClick.AddListener(popup.adToShield.OnClic);
            popup.adToShield.Fader = fader;
            popup.adToShield.GoButton = popup.Button.GetComponent<Button>();
            popup.adToShield.ShieldButton = Ui("Shield", ad.transform);
            popup.adToShield.AdFX = Ui("AdFX", ad.transform);
            return popup;
        }

        private static SkeletonSwitch Skeleton(string name, Transform part)
        {
            SkeletonSwitch skeleton = Add<SkeletonSwitch>(Ui(name, part));
            skeleton.VisualDefaul = Picture("Default", skeleton.transform);
            skeleton.SwitchedVisual = Ui("Switched", skeleton.transform);
            skeleton.SwitchedVisual.SetActive(false);
            return skeleton;
        }
    }
}
