using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace PhonePlayer
{
    /// <summary>
    /// The giant skeleton's minigame scenes, one per Minigames value, loaded additively by the
    /// giant: an object tagged Minigame with its game, whose root the giant shows when struck down.
    /// </summary>
    public static partial class SceneTable
    {
        /// <summary>
        /// The parts every minigame has: rules, game area, the giant's life gauge and visual at
        /// (0, 60) and the chrono; the root stays hidden until the giant starts the game.
        /// </summary>
        private static T Minigame<T>(string name) where T : BaseMinigame
        {
            T game = Add<T>(Obj(name, null, "Minigame"));
            game.MinigameRoot = Ui("MinigameRoot", game.transform);
            Transform root = game.MinigameRoot.transform;
            game.Rules = Ui("Rules", root);
            game.GameArea = Add<CanvasGroup>(Ui("GameArea", root));
            game.SuccesReward = 100;
            game.HitFX = Effects("HitFX", root);
            game.LifeGauge = Picture("LifeGauge", root);
            game.LifeGauge.rectTransform.sizeDelta = new Vector2(200f, 20f);
            game.ChronoImage = Picture("Chrono", root);
            game.VisualRoot = Ui("VisualRoot", game.GameArea.transform);
            game.VisualRoot.transform.localPosition = new Vector3(0f, 60f, 0f);
            game.Visual = Picture("Giant", game.VisualRoot.transform);
            return game;
        }

        private static ParticleSystem[] Effects(string name, Transform parent)
        {
            return new[] { Add<ParticleSystem>(Obj(name, parent)) };
        }

        /// <summary>
        /// A camera on the level camera's view, for the games that move things on screen.
        /// </summary>
        private static Camera MinigameCamera()
        {
            Camera camera = Add<Camera>(Obj("MinigameCamera"));
            camera.transform.position = new Vector3(0f, 0f, -10f);
            camera.orthographicSize = 160f;
            return camera;
        }

        /// <summary>
        /// Buttons OrderButton1 to 4, each showing its number in Label: three rounds of 1 to 4.
        /// </summary>
        private static void BuildOrder(GamePlayer player)
        {
            OrderMinigame game = Minigame<OrderMinigame>("OrderMinigame");
            Transform area = game.GameArea.transform;
            game.HitCountRequier = 3;
            game.Buttons = new List<OrderMinigameButton>();
            for (int i = 1; i <= 4; i++)
            {
                Button press = Press("OrderButton" + i, area, null);
                OrderMinigameButton button = Add<OrderMinigameButton>(press.gameObject);
                button.Label = Label("Label", press.transform);
                press.onClick.AddListener(button.OnClic);
                game.Buttons.Add(button);
            }
            game.SuccessFXtransform = Obj("SuccessFX", area).transform;
            game.SuccessFX = Effects("Sparks", game.SuccessFXtransform);
            game.FailFXtransform = Obj("FailFX", area).transform;
            game.FailFX = Effects("Smoke", game.FailFXtransform);
        }

        /// <summary>
        /// TapZone counts a hit while the cursor, which sweeps the bar from its centre once the
        /// rules have shown and crosses the centre every 2 s, is within a fifth of it: five hits.
        /// </summary>
        private static void BuildSafeZone(GamePlayer player)
        {
            SafeZoneMinigame game = Minigame<SafeZoneMinigame>("SafeZoneMinigame");
            Transform area = game.GameArea.transform;
            game.SafeZoneBG = Picture("Bar", area);
            game.SafeZoneBG.rectTransform.sizeDelta = new Vector2(600f, 40f);
            game.SafeZoneVisual = Picture("SafeZone", game.SafeZoneBG.transform);
            game.SafeZoneVisual.rectTransform.sizeDelta = new Vector2(120f, 40f);
            game.Cursor = Ui("Cursor", game.SafeZoneBG.transform);
            game.SuccessFX = Effects("Sparks", area);
            game.FailFX = Effects("Smoke", area);
            game.SafeZoneWidth = 20f;
            game.HitCountRequier = 5;
            Press("TapZone", area, game.OnHit);
        }

        /// <summary>
        /// Swipe the way NeedlePivot points (logged as "old : new" angle, 0 right, 90 up, 180
        /// left, 270 down): six slashes.
        /// </summary>
        private static void BuildSlide(GamePlayer player)
        {
            SlideMinigame game = Minigame<SlideMinigame>("SlideMinigame");
            Transform area = game.GameArea.transform;
            game.NeedlePivot = Ui("NeedlePivot", area);
            game.SlashFX = Effects("Slash", area);
            GameObject pawn = Ui("Pawn", area);
            game.PawnRoot = Add<TweenPosition>(pawn);
            game.PawnRoot.Target = pawn;
            game.PawnRoot.From = new Vector3(0f, -20f, 0f);
            game.PawnRoot.Duration = 0.2f;
            game.PawnRoot.enabled = false;
        }

        /// <summary>
        /// TapZone: twenty-five taps.
        /// </summary>
        private static void BuildSpam(GamePlayer player)
        {
            SpamMinigame game = Minigame<SpamMinigame>("SpamMinigame");
            Press("TapZone", game.GameArea.transform, game.OnHit);
        }

        /// <summary>
        /// A head of size 3 that splits in three when tapped, down to size 1: each generation is
        /// named Head(Clone), Head(Clone)(Clone), Head(Clone)(Clone)(Clone).
        /// </summary>
        private static void BuildSplit(GamePlayer player)
        {
            SplitMinigame game = Minigame<SplitMinigame>("SplitMinigame");
            game.MinigameCamera = MinigameCamera();
            Button head = Press("Head", game.GameArea.transform, null);
            game.Head = Add<SplitMinigameHead>(head.gameObject);
            GameObject destroyFX = Ui("DestroyFX", head.transform);
            destroyFX.SetActive(false);
            PrefabTable.Set(game.Head, "image", head.GetComponent<Image>(), "destroyFX", destroyFX);
            game.Head.Direction = new Vector3(0.6f, 0.8f, 0f);
            head.onClick.AddListener(game.Head.OnClic);
            head.gameObject.SetActive(false);
        }

        /// <summary>
        /// Kunai appear at six spots around the giant, named after where they are: press a
        /// kunai (click Left/ThrowKunai(Clone)) and swipe it toward the giant: three hits.
        /// </summary>
        private static void BuildThrow(GamePlayer player)
        {
            ThrowMinigame game = Minigame<ThrowMinigame>("ThrowMinigame");
            game.minigameCamera = MinigameCamera();
            game.HitCountRequier = 3;
            game.Spawn = new List<Transform>();
            foreach ((string name, float x, float y) in new[] { ("Below", 0f, -20f), ("Left", -45f, 60f), ("Right", 45f, 60f), ("BelowLeft", -35f, 0f), ("BelowRight", 35f, 0f), ("Above", 0f, 140f) })
            {
                GameObject spot = Ui(name, game.GameArea.transform);
                spot.transform.localPosition = new Vector3(x, y, 0f);
                game.Spawn.Add(spot.transform);
            }
            game.KunaiPrefab = Engine.Prefab("ThrowKunai", go =>
            {
                ThrowMinigameKunai kunai = go.AddComponent<ThrowMinigameKunai>();
                kunai.puff = go.AddComponent<ParticleSystem>();
                go.AddComponent<Button>().onClick.AddListener(kunai.OnClic);
            }).GetComponent<ThrowMinigameKunai>();
        }
    }
}
