/*
 * Builds the collection screen as an object tree under a CollectionRoot whose Root starts hidden.
 * The four content panels (skins, enemies, achievements, effects) sit under Center. The skin,
 * enemy and effect panels are filled by a helper, one tile or card per table entry, in table
 * order. Two info popups are built first because the panels and tabs hold references to them: the
 * skin and effect panels use InfoPanel, the enemy panel uses EnemyInfoPanel, and every tab keeps
 * both. The tab strip, the completion display and the soul and flower counters come last.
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
        /// The collection's skins: name, money, price and the level that unlocks it (0: none).
        /// </summary>
        private static readonly (string, MoneyType, int, int)[] s_collectionSkins =
        {
            ("Skin000", MoneyType.Souls, 0, 0), ("Skin001", MoneyType.Souls, 500, 0), ("Skin002", MoneyType.Souls, 1000, 0), ("Skin003", MoneyType.Souls, 0, 3),
            ("Skin004", MoneyType.Souls, 2000, 0), ("Skin005", MoneyType.Facebook, 0, 0), ("Skin006", MoneyType.Real, 0, 0), ("Skin007", MoneyType.Flower, 30, 0),
            ("Skin008", MoneyType.Souls, 3000, 0), ("Skin009", MoneyType.Flower, 60, 0), ("Skin010", MoneyType.Souls, 0, 16), ("Skin011", MoneyType.Souls, 0, 30),
            ("Skin012", MoneyType.Souls, 0, 45), ("Skin013", MoneyType.Souls, 0, 60), ("Skin014", MoneyType.Souls, 0, 75), ("Skin015", MoneyType.Souls, 0, 90),
            ("Skin016", MoneyType.Souls, 5000, 0), ("Skin017", MoneyType.Real, 0, 0), ("Skin018", MoneyType.Flower, 100, 0), ("Skin019", MoneyType.Souls, 8000, 0),
            ("Skin020", MoneyType.Souls, 10000, 0), ("Skin021", MoneyType.Flower, 150, 0), ("Skin022", MoneyType.Real, 0, 0),
            ("Skin100", MoneyType.Souls, 500, 0), ("Skin101", MoneyType.Souls, 500, 0), ("Skin102", MoneyType.Souls, 1000, 0), ("Skin103", MoneyType.Souls, 0, 4),
            ("Skin104", MoneyType.Souls, 2000, 0), ("Skin105", MoneyType.Souls, 4000, 0), ("Skin106", MoneyType.Real, 0, 0), ("Skin107", MoneyType.Flower, 30, 0),
            ("Skin108", MoneyType.Souls, 3000, 0), ("Skin109", MoneyType.Flower, 60, 0), ("Skin110", MoneyType.Souls, 0, 16), ("Skin111", MoneyType.Souls, 0, 30),
            ("Skin112", MoneyType.Souls, 0, 45), ("Skin113", MoneyType.Souls, 0, 60), ("Skin114", MoneyType.Souls, 0, 75), ("Skin115", MoneyType.Souls, 0, 90),
            ("Skin116", MoneyType.Souls, 5000, 0), ("Skin117", MoneyType.Real, 0, 0), ("Skin118", MoneyType.Flower, 100, 0), ("Skin119", MoneyType.Souls, 8000, 0),
            ("Skin120", MoneyType.Souls, 10000, 0), ("Skin121", MoneyType.Flower, 150, 0), ("Skin122", MoneyType.Real, 0, 0),
        };

        /// <summary>
        /// The enemies: illustration id and the level after which they are met.
        /// </summary>
        private static readonly (string, int)[] s_collectionEnemies =
        {
            ("001", 0), ("002", 2), ("003", 5), ("004", 9), ("005", 14), ("006", 20), ("007", 28), ("008", 40), ("009", 55),
        };

        /// <summary>
        /// Hit effects and auras: group, id and flower price (aura 0 is no aura).
        /// </summary>
        private static readonly (FxCollectionGroup, int, int)[] s_collectionEffects =
        {
            (FxCollectionGroup.FX, 0, 0), (FxCollectionGroup.FX, 1, 20), (FxCollectionGroup.FX, 2, 40), (FxCollectionGroup.FX, 3, 80),
            (FxCollectionGroup.AURA, 0, 0), (FxCollectionGroup.AURA, 1, 30), (FxCollectionGroup.AURA, 2, 60), (FxCollectionGroup.AURA, 3, 120),
        };

        /// <summary>
        /// The collection, loaded additively on the map: hidden until CollectionRoot.Open.
        /// </summary>
        private static void BuildCollection(GamePlayer player)
        {
            GameObject rootObject = Ui("CollectionRoot", null);
            // Any lookup by the tag string CollectionRoot depends on this exact value.
            rootObject.tag = "CollectionRoot";
            CollectionRoot root = Add<CollectionRoot>(rootObject);
            // The animator shares its object with the CollectionRoot. Unity sends animation events
            // to components on the animator's own object, so OnOpenFinished, paired with the Open
            // clip and 0.5, is looked for on the CollectionRoot.
            Add<Animator>(rootObject).AddEvent("Open", 0.5f, "OnOpenFinished");
            root.Root = Ui("Root", rootObject.transform);
            // All the screen's content lives under Root, which starts inactive. SoulCanvas is a
            // child of rootObject rather than Root, so hiding Root leaves the counters alone.
            root.Root.SetActive(false);
            // Center hangs under Group, so this CanvasGroup's alpha and interactivity apply to the
            // panels, tabs and completion display together.
            root.Group = Add<CanvasGroup>(Ui("Group", root.Root.transform));
            root.Center = Ui("Center", root.Group.transform);
            Transform center = root.Center.transform;
            // Both popups are children of Root, not Group, so Group's CanvasGroup settings do not
            // reach them. They must exist before the panels and tabs below read root.InfoPanel and
            // root.EnemyInfoPanel, or those reads give null.
            root.InfoPanel = CollectionInfo("CollectionInfoPanel", root.Root.transform);
            root.EnemyInfoPanel = CollectionInfo("EnemyInfoPanel", root.Root.transform);

            GameObject skins = Ui("SkinPanel", center);
            // The same GameObject carries both the CanvasGroup kept in SkinPanel and the
            // CollectionNinjaPanel.
            root.SkinPanel = Add<CanvasGroup>(skins);
            CollectionNinjaPanel ninjas = root.NinjaPanel = Add<CollectionNinjaPanel>(skins);
            ninjas.NinjaScrollRoot = Ui("NinjaScroll", skins.transform);
            // The skin panel gets the general popup as its own and the enemy popup as the other
            // one; the enemy panel below gets the same pair swapped.
            ninjas.CollectionInformationRoot = root.InfoPanel.gameObject;
            ninjas.OtherInformationRoot = root.EnemyInfoPanel.gameObject;
            ninjas.InfoPanel = root.InfoPanel;
            ninjas.Visuals = new List<NinjaVisualUI>();
            // Visuals indexes match s_collectionSkins indexes. Entry 10, Skin010 with Souls, 0 and
            // 16, becomes a tile with price 0 and unlock level 16.
            foreach ((string name, MoneyType money, int price, int level) in s_collectionSkins)
            {
                ninjas.Visuals.Add(CollectionSkin(ninjas.NinjaScrollRoot.transform, name, money, price, level));
            }

            root.EnemyPanel = Ui("EnemyPanel", center);
            CollectionEnemyPanel enemies = Add<CollectionEnemyPanel>(root.EnemyPanel);
            enemies.EnemiesScrollRoot = Ui("EnemyScroll", root.EnemyPanel.transform);
            enemies.CollectionInformationRoot = root.EnemyInfoPanel.gameObject;
            enemies.OtherInfo = root.InfoPanel.gameObject;
            enemies.InfoPanel = root.EnemyInfoPanel;
            foreach ((string id, int level) in s_collectionEnemies)
            {
                // Press gets no listener; the component's OnClic is added once the component
                // exists. Entry ("004", 9) gives a button named Enemy004 whose LevelUnlockTreshold
                // is 9.
                Button button = Press("Enemy" + id, enemies.EnemiesScrollRoot.transform, null);
                CollectionEnemyButton enemy = Add<CollectionEnemyButton>(button.gameObject);
                enemy.ID = id;
                enemy.LevelUnlockTreshold = level;
                enemy.BG = button.GetComponent<Image>();
                enemy.LockedBG = Sprite("LockedBG");
                enemy.Visual = Picture("Visual", button.transform);
                button.onClick.AddListener(enemy.OnClic);
            }

            root.AchievementPanel = Ui("AchievementPanel", center);
            AchievementCollectionPanel achievements = Add<AchievementCollectionPanel>(root.AchievementPanel);
            root.AchievementCollectionPanel = achievements;
            // Unlike the other panels, no cards are created here: the panel only receives its
            // scroll root, its target and CardPrefab.
            achievements.ScrollRoot = Ui("AchievementScroll", root.AchievementPanel.transform).transform;
            achievements.Target = Ui("Target", root.AchievementPanel.transform).transform;
            achievements.CardPrefab = AchievementCardPrefab();

            root.FXPanel = Ui("FXPanel", center);
            FXCollectionRoot effects = Add<FXCollectionRoot>(root.FXPanel);
            root.FXCollectionPanel = effects;
            effects.InfoPanel = root.InfoPanel;
            effects.CardList = new List<FXCollectionUI>();
            // Effect cards go straight under FXPanel with no scroll child. The table lists the FX
            // group, then the AURA group, with ids 0 to 3 in each.
            foreach ((FxCollectionGroup group, int id, int price) in s_collectionEffects)
            {
                effects.CardList.Add(CollectionEffect(root.FXPanel.transform, group, id, price));
            }

            CollectionTabParent tabs = Add<CollectionTabParent>(Ui("Tabs", center));
            // The skin tab is stored on root before the list is built, so the list holds that same
            // instance rather than a second tab for the same panel.
            root.NinjaTab = CollectionTabFor("NinjaTab", tabs.transform, skins, root);
            // The list order is skins, enemies, achievements, effects, and each tab's
            // PanelToActivate is the matching panel.
            tabs.Tabs = new List<CollectionTab>
            {
                root.NinjaTab,
                CollectionTabFor("EnemyTab", tabs.transform, root.EnemyPanel, root),
                CollectionTabFor("AchievementTab", tabs.transform, root.AchievementPanel, root),
                CollectionTabFor("FXTab", tabs.transform, root.FXPanel, root),
            };
            root.CompletionImage = Picture("CompletionImage", center);
            root.CompletionText = Label("CompletionText", center);
            Press("PreviousButton", center, root.OnPreviousPressed);

            root.SoulCanvas = Ui("SoulCanvas", rootObject.transform);
            // One counter per SaveInfoEnum value. counter + "Count" uses the enum member's name,
            // giving SoulsCount and flowersCount.
            foreach (SaveInfoEnum counter in new[] { SaveInfoEnum.Souls, SaveInfoEnum.flowers })
            {
                SoulsCountPanel panel = Add<SoulsCountPanel>(Ui(counter + "Count", root.SoulCanvas.transform));
                panel.InfoEnum = counter;
                panel.SoulCountLabel = Label("Label", panel.transform);
            }
        }

        /// <summary>
        /// Builds one popup on its own nested Canvas, left inactive. It is called twice, so both
        /// popups have the same structure.
        /// </summary>
        private static CollectionInfoPanel CollectionInfo(string name, Transform parent)
        {
            GameObject panelObject = Ui(name, parent);
            Add<Canvas>(panelObject);
            CollectionInfoPanel info = Add<CollectionInfoPanel>(panelObject);
            info.Group = Add<CanvasGroup>(panelObject);
            info.BgRoot = Ui("BgRoot", panelObject.transform);
            Transform bg = info.BgRoot.transform;
            info.Visual = Picture("Visual", bg);
            info.Title = Add<TranslatedText>(Ui("Title", bg));
            info.Description = Add<TranslatedText>(Ui("Description", bg));
            Press("CloseButton", bg, info.OnClose);
            info.ButtonRoot = Ui("ButtonRoot", bg);
            // GoldButton and FacebookButton are children of EquipButton, so they move and hide
            // with it.
            info.EquipButton = Press("EquipButton", info.ButtonRoot.transform, info.OnClic);
            info.ButtonText = Label("ButtonText", info.EquipButton.transform);
            info.GoldButton = Ui("GoldButton", info.EquipButton.transform);
            info.SoftCurrencyButton = Picture("Currency", info.GoldButton.transform);
            info.SoulSymbol = Ui("SoulSymbol", info.GoldButton.transform);
            info.FacebookButton = Ui("FacebookButton", info.EquipButton.transform);
            info.SoulSprite = Sprite("Soul");
            info.FlowerSprite = Sprite("Flower");
            info.ScoreToSouls = Add<ParticleSystem>(Obj("ScoreToSouls", bg));
            info.ScoreToFlower = Add<ParticleSystem>(Obj("ScoreToFlower", bg));
            // These three fields are private, so reflection sets each to an empty ParticleSystem
            // array instead of leaving its default null. A renamed field makes GetField return
            // null, and SetValue then throws a NullReferenceException.
            foreach (string effects in new[] { "m_NinjaPuff", "m_ButtonUnlockFX", "m_ButtonEquipFX" })
            {
                typeof(CollectionInfoPanel).GetField(effects, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(info, new ParticleSystem[0]);
            }
            // Deactivated after every child is added, so the popup's components exist while it
            // stays hidden.
            panelObject.SetActive(false);
            return info;
        }

        /// <summary>
        /// Makes one tab button for a panel. Every tab also holds both popups, and its Pastille
        /// badge starts hidden.
        /// </summary>
        private static CollectionTab CollectionTabFor(string name, Transform parent, GameObject panel, CollectionRoot root)
        {
            Button button = Press(name, parent, null);
            CollectionTab tab = Add<CollectionTab>(button.gameObject);
            tab.SelectedSprite = Ui("Selected", button.transform);
            tab.Pastille = Ui("Pastille", button.transform);
            tab.Pastille.SetActive(false);
            tab.PanelToActivate = panel;
            tab.CollectionInfo = root.InfoPanel.gameObject;
            tab.CollectionInfoEnemy = root.EnemyInfoPanel.gameObject;
            button.onClick.AddListener(tab.OnClic);
            return tab;
        }

        /// <summary>
        /// Builds one skin tile from a table entry. The button's own Image becomes BGImage, and all
        /// three background sprites are handed to every tile, whatever its state.
        /// </summary>
        private static NinjaVisualUI CollectionSkin(Transform parent, string name, MoneyType money, int price, int level)
        {
            Button button = Press(name, parent, null);
            NinjaVisualUI tile = Add<NinjaVisualUI>(button.gameObject);
            tile.SkinName = name;
            tile.MoneyType = money;
            tile.Price = price;
            tile.LevelUnlockTreshold = level;
            // Only skins paid with MoneyType.Real get an id, which is the lowercased name: Skin006
            // gives skin006. Every other tile gets null.
            tile.RealCurencyId = money == MoneyType.Real ? name.ToLower() : null;
            tile.BGImage = button.GetComponent<Image>();
            // The ninja sprite is fetched by the skin's own name from the table.
            tile.NinjaSprite = Sprite(name);
            tile.Renderer = Picture("Ninja", button.transform);
            tile.SelectedSprite = Ui("Selected", button.transform);
            tile.Lock = Ui("Lock", button.transform);
            tile.Pastille = Ui("Pastille", button.transform);
            tile.PriceArea = Ui("PriceArea", button.transform);
            tile.PriceLabel = Label("Price", tile.PriceArea.transform);
            tile.LockedBG = Sprite("LockedBG");
            tile.UnlockableBG = Sprite("UnlockableBG");
            tile.UnlockedBG = Sprite("UnlockedBG");
            button.onClick.AddListener(tile.OnClic);
            return tile;
        }

        private static FXCollectionUI CollectionEffect(Transform parent, FxCollectionGroup group, int id, int price)
        {
            // The name comes from the group and a two-digit id: FX with id 2 gives Hit02, and AURA
            // with id 3 gives Aura03. The same name selects the Visual sprite.
            string name = (group == FxCollectionGroup.FX ? "Hit" : "Aura") + id.ToString("D2");
            Button button = Press(name, parent, null);
            FXCollectionUI card = Add<FXCollectionUI>(button.gameObject);
            card.FXID = id;
            card.Group = group;
            card.FlowerPrice = price;
            card.Visual = Sprite(name);
            card.LockedBG = Sprite("LockedBG");
            card.UnlockBG = Sprite("UnlockBG");
            card.CardBG = button.GetComponent<Image>();
            card.SelectedSprite = Ui("Selected", button.transform);
            card.PriceRoot = Ui("PriceRoot", button.transform);
            card.PriceLabel = Label("Price", card.PriceRoot.transform);
            card.Pastille = Ui("Pastille", button.transform);
            card.LockedColor = Color.black;
            card.EffectPreview = Picture("Preview", button.transform);
            button.onClick.AddListener(card.OnClic);
            return card;
        }

        /// <summary>
        /// Builds the achievement card template through the Prefab callback, which receives the
        /// card's GameObject. The card component is captured from that callback and returned.
        /// </summary>
        private static AchievementCard AchievementCardPrefab()
        {
            AchievementCard card = null;
            UnityEngine.StandIn.Engine.Prefab("AchievementCard", go =>
            {
                card = go.AddComponent<AchievementCard>();
                card.BG = go.AddComponent<Image>();
                card.CollectableSprite = Sprite("CollectableCard");
                card.LockedSprite = Sprite("LockedCard");
                card.Title = Add<TranslatedText>(Ui("Title", go.transform));
                card.PageLabel = Label("Page", go.transform);
                card.Target = Ui("FxTarget", go.transform).transform;
                card.progressionRoot = Ui("Progression", go.transform);
                card.ProgressionImage = Picture("Bar", card.progressionRoot.transform);
                card.ProgressionText = Label("Percent", card.progressionRoot.transform);
                card.ProgressionValueText = Label("Value", card.progressionRoot.transform);
                card.NextGain = Label("NextGain", card.progressionRoot.transform);
                card.CollectRoot = Ui("CollectRoot", go.transform);
                Press("CollectButton", card.CollectRoot.transform, card.OnCollect);
                // As in the info popup, the private m_ButtonEquipFX field is set by reflection to
                // an empty array.
                typeof(AchievementCard).GetField("m_ButtonEquipFX", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(card, new ParticleSystem[0]);
            });
            return card;
        }
    }
}
