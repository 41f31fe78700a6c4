/*
 * Builds the main menu. It adds a camera and a MusicControler with its own audio prefab, then a
 * canvas holding SelectModeRoot and its buttons: story and endless with their swap arrows, the
 * audio toggles, the plus button and credits, clear save, the cheat and tips buttons, the daily
 * gift, and a starter pack purchase. A cross-promo splash is built as a separate root with its
 * canvas disabled. Several objects start hidden, disabled or not interactable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PhonePlayer
{
    public static partial class SceneTable
    {
        /// <summary>
        /// The main menu.
        /// </summary>
        private static void BuildSelectMode(GamePlayer player)
        {
            MainCamera();
            Add<MusicControler>(Obj("MusicControler")).ControlerPrefab = AudioControlerPrefab();
            Transform canvas = Add<Canvas>(Ui("Canvas", null)).transform;

            GameObject menu = Ui("SelectModeRoot", canvas);
            SelectModeRoot root = Add<SelectModeRoot>(menu);
            root.Root = Ui("Root", menu.transform);
            root.Animator = Add<Animator>(menu);
            // The menu's Animator starts disabled.
            root.Animator.enabled = false;
            root.IOSRoot = Ui("IOSRoot", menu.transform);
            // The iOS block, including the restore and leaderboard buttons, starts hidden.
            root.IOSRoot.SetActive(false);
            root.RestoreButton = Ui("RestoreButton", root.IOSRoot.transform);
            Button leader = Press("LeaderButton", root.IOSRoot.transform, null);
            root.LeaderButton = leader.gameObject;
            leader.onClick.AddListener(Add<ShowLeaderboardButton>(leader.gameObject).OnClic);

            // The story button calls root.StartGame. Its LoadScene is given to root as StartButton
            // without a scene set here.
            Button story = Press("StoryButton", root.Root.transform, root.StartGame);
            root.StartButton = Add<LoadScene>(story.gameObject);
            Button endless = Press("EndlessButton", root.Root.transform, null);
            // Not interactable at build time, so its LoadScene to "Endless" runs only once
            // something makes it interactable.
            endless.interactable = false;
            LoadScene endlessLoad = Add<LoadScene>(endless.gameObject);
            endlessLoad.SceneToLoad = "Endless";
            endless.onClick.AddListener(endlessLoad.OnClic);
            Translated("Label", story.transform, "Menu_Story");
            Translated("Label", endless.transform, "Menu_Endless");
            // Both arrows get the same story and endless pair and differ only in IsLeftButton.
            SwapButton("SwapLeft", root.Root.transform, story, endless, true);
            SwapButton("SwapRight", root.Root.transform, story, endless, false);

            root.PlusImage = Press("PlusButton", root.Root.transform, root.OnPlusClic).GetComponent<Image>();
            root.plusOn = Sprite("plusOn");
            root.plusOff = Sprite("plusOff");
            root.CreditScroll = Ui("CreditScroll", menu.transform);
            // The lambda passes the fixed page id "othergame" to OpenStorePage.
            Press("OtherGameButton", root.CreditScroll.transform, () => root.OpenStorePage("othergame"));

            AudioToggle("MusicToggle", root.Root.transform, AudioButtonType.MUSIC);
            AudioToggle("SoundToggle", root.Root.transform, AudioButtonType.SOUNDS);

            Button clear = Press("ClearSaveButton", root.Root.transform, null);
            ClearSaveButton clearSave = Add<ClearSaveButton>(clear.gameObject);
            clearSave.Label = Label("Label", clear.transform, "Clear save");
            clear.onClick.AddListener(clearSave.OnClic);

            Button cheat = Press("CheatScoreButton", root.Root.transform, null);
            cheat.onClick.AddListener(Add<CheatScore>(cheat.gameObject).OnClic);
            // The cheat button's ButtonCondition is given a shuriken count of 0.
            Add<ButtonCondition>(cheat.gameObject).ShurikenCount = 0;

            Button tips = Press("TipsButton", root.Root.transform, null);
            TipsBubble bubble = Add<TipsBubble>(tips.gameObject);
            bubble.Root = Ui("TipsRoot", tips.transform);
            tips.onClick.AddListener(bubble.OnCLic);

            // Built outside the menu canvas with its own Canvas disabled.
            GameObject promo = Ui("CrossPromoSplash", null);
            Add<Canvas>(promo).enabled = false;
            Pelnerix.CrossPromo.SplashScreen splash = Add<Pelnerix.CrossPromo.SplashScreen>(promo);
            splash.SplashImage = Add<RawImage>(Ui("SplashImage", promo.transform));
            Add<Button>(splash.SplashImage.gameObject).onClick.AddListener(splash.OnClick);
            Press("CloseButton", promo.transform, splash.OnClose);

            Button daily = Press("DailyGiftButton", root.Root.transform, null);
            DailyGiftButton dailyGift = Add<DailyGiftButton>(daily.gameObject);
            dailyGift.SceneToLoad = "DailyGift";
            dailyGift.Pastille = Ui("Pastille", daily.transform);
            daily.onClick.AddListener(dailyGift.OnClic);

            Button pack = Press("StarterPackButton", root.Root.transform, null);
            IAPButton starter = Add<IAPButton>(pack.gameObject);
            starter.Root = pack.gameObject;
            starter.ProductID = StarterPackId;
            starter.PriceLabel = Label("Price", pack.transform);
            starter.PurchaseCallback = new UnityEngine.Events.UnityEvent();
            // A completed purchase unlocks four skins, one UnlockSkin call each, in the order
            // listed.
            starter.PurchaseCallback.AddListener(() => System.Array.ForEach(new[] { "Skin111", "Skin002", "Skin103", "Skin108" }, SaveManager.UnlockSkin));
            pack.onClick.AddListener(starter.OnCLic);
        }

        /// <summary>
        /// The id IAPButton compares with to find the starter pack.
        /// </summary>
        public const string StarterPackId = "com.pelnerix.nindash.starterpack";

        /// <summary>
        /// Builds one arrow wired to a SelectModeSwapBtn that knows both mode buttons and its side.
        /// </summary>
        private static void SwapButton(string name, Transform parent, Button story, Button endless, bool left)
        {
            Button button = Press(name, parent, null);
            SelectModeSwapBtn swap = Add<SelectModeSwapBtn>(button.gameObject);
            swap.StoryButton = story;
            swap.EndlessButton = endless;
            swap.IsLeftButton = left;
            button.onClick.AddListener(swap.OnClic);
        }

        /// <summary>
        /// The toggle's new value is ignored. Every change, on or off, calls OnClic on the
        /// controller, and the controller is told which audio type it handles.
        /// </summary>
        private static void AudioToggle(string name, Transform parent, AudioButtonType type)
        {
            AudioButtonControler control = Add<AudioButtonControler>(Ui(name, parent));
            control.AudioControl = type;
            control.Toggle = Add<Toggle>(control.gameObject);
            Add<Image>(control.gameObject);
            control.Toggle.onValueChanged.AddListener(on => control.OnClic());
        }

        /// <summary>
        /// Makes a new prefab on each call, tagged "MusicControler", and returns the component
        /// stored by the callback, which relies on the callback having run before Prefab returns.
        /// </summary>
        private static AudioGlobalControler AudioControlerPrefab()
        {
            AudioGlobalControler controler = null;
            UnityEngine.StandIn.Engine.Prefab("AudioGlobalControler", go =>
            {
                go.tag = "MusicControler";
                controler = go.AddComponent<AudioGlobalControler>();
            });
            return controler;
        }
    }
}
