/*
 * Builds the menu and level scenes in code. Each builder creates GameObjects, adds components and
 * writes their private serialized fields by name through Set, which passes the work to
 * Engine.SetField, so each name string must match the field on its target. LoadMenu and LoadLevel
 * run a builder inside Engine.Load and return a Menu or Level record holding the objects a caller
 * taps or inspects. The level builder wires its camera to the player and its tutorial to that
 * camera, and LoadLevel needs the menu scene's managers already loaded. Tap and Click deliver
 * pointer events to built objects.
 */
using System.Collections.Generic;
using ChartboostSDK;
using QuavaRa.LevelCreator;
using QuavaRa.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace QuavaRa.Example
{
    /// <summary>
    /// Builds the game's scenes in code, as the engine loads them: objects, components and their
    /// serialized fields. The example and the tests share it.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// BuildMenu registers these ids as the plugins' in-app items: the first as a consumable,
        /// the second as a non-consumable.
        /// </summary>
        public const string CoinPackId = "com.studio.game.coinpack";
        public const string AllCharactersId = "com.studio.game.allcharacters";
        /// <summary>
        /// One price per character, by Character index. The length, 9, sets how many character
        /// pages and popup icons are built, and index 0 costs nothing.
        /// </summary>
        public static readonly int[] CharacterPrices = { 0, 50, 150, 300, 500, 800, 1200, 1600, 2000 };
        public const int WorldUnlockPrice = 300;
        /// <summary>
        /// Given to the main menu as its number of levels per world.
        /// </summary>
        public const int WorldLevels = 21;

        /// <summary>
        /// AudioManager.PlaySfx finds a clip by name, so a sound plays only if its name is in this
        /// list.
        /// </summary>
        private static readonly string[] _soundNames =
        {
            "BagOfCoinsClicked", "BubblesInTank", "ButtonClicked", "GemPickedUp", "GoldenButtonClicked",
            "NewCharacterUnlocked", "TankSelected", "TankSlide", "ForestDecay", "CastleDecay", "CaveDecay"
        };

        /// <summary>
        /// Holds references to what BuildMenu creates, so callers can tap buttons and read labels
        /// without searching the scene.
        /// </summary>
        public class Menu
        {
            public PluginsManager Plugins;
            public MainMenu MainMenu;
            public UIButton CharactersButton;
            public WorldItem WorldItem;
            public LevelSelect LevelSelect;
            public CharacterSelect CharacterSelect;
            public HorizontalScrollSnap ScrollSnap;
            public List<CharacterItem> Characters = new List<CharacterItem>();
            public UIButton SelectButton;
            public RewardedVideoButton FreeCoinsButton;
            public UIButton BackButton;
            public CoinsFrame CoinsFrame;
            public Text CoinsLabel;
            public CharacterPopup CharacterPopup;
            public Text CharacterPopupTitle;
            public Text CharacterPopupBody;
            public Image CharacterPopupIcon;
            public UIButton RedeemButton;
            public UIButton CharacterPopupOkButton;
            public SystemPopup SystemPopup;
            public Text SystemPopupCoins;
            public UIButton OkButton;
            public UIButton CancelButton;
            public Shop Shop;
            public List<ShopItem> ShopItems = new List<ShopItem>();
            public RewardedVideoButton ShopFreeCoinsButton;
            public UIButton ShopBackButton;
            public UIButton RestoreButton;
            public UIButton OffersButton;
            public Text ShopCoinsLabel;
            public WebView WebView;
            public WebViewObject WebViewObject;
            public UIButton DoneButton;
        }

        /// <summary>
        /// Holds the level scene's objects, filled in by BuildLevel and BuildTutorial.
        /// </summary>
        public class Level
        {
            public FollowCamera Camera;
            public Controller2D Player;
            public Platform Platform;
            public Gem Gem;
            public Obstacle Obstacle;
            public Portal Portal;
            public RandomAppearingAnimation Appearing;
            public RandomVisibleAnimation Visible;
            public ScaleAnimation Scale;
            public Tutorial Tutorial;
            public Canvas TutorialCanvas;
            public Hint Hint;
            public Text HintLabel;
            public BlinkingLabel TapToLabel;
            public RectTransform HudButton;
            public UIButton ContinueButton;
        }

        /// <summary>
        /// Loads the menu scene: the game's managers and the menu windows, all closed until the
        /// start opens the main menu.
        /// </summary>
        public static Menu LoadMenu()
        {
            // The lambda fills menu, which is read only after Engine.Load returns, so the builder
            // must have run by then.
            Menu menu = null;
            Engine.Load(() => menu = BuildMenu());
            return menu;
        }

        /// <summary>
        /// Loads the level scene after the menu scene, whose managers it uses, then does what the
        /// level creator does before the camera starts: sets the level's length and prepares the
        /// camera.
        /// </summary>
        public static Level LoadLevel(CameraData cameraData = null)
        {
            Level level = null;
            Engine.Load(() => level = BuildLevel());
            // The length is set after the build and before Prepare. The entities built below sit
            // between x 6 and x 45, inside this 50 by 10 area.
            level.Camera.LevelLength = new Vector2(50, 10);
            // A default CameraData is used when the caller passes none.
            level.Camera.Prepare(cameraData ?? new CameraData());
            return level;
        }

        private static Menu BuildMenu()
        {
            var menu = new Menu();
            new GameObject("GameManager").AddComponent<GameManager>();
            var clips = new List<AudioClip>();
            foreach (var name in _soundNames)
            {
                // Empty clips that carry only a name, which is all the lookup in AudioManager
                // uses.
                clips.Add(new AudioClip { name = name });
            }
            Set(new GameObject("AudioManager").AddComponent<AudioManager>(), "_clips", clips);

            menu.Plugins = new GameObject("PluginsManager").AddComponent<PluginsManager>();
            Set(menu.Plugins, "_interstitialTimeout", 3f);
            Set(menu.Plugins, "_remoteDataUrl", "");
            // The consumable carries 500 as its Value. The non-consumable's Value is the
            // Characters member of InAppData.NonConsumableType, cast to int.
            Set(menu.Plugins, "_inAppItems", new List<InAppDataWithId>
            {
                new InAppDataWithId { Id = CoinPackId, Type = ProductType.Consumable, Value = 500 },
                new InAppDataWithId { Id = AllCharactersId, Type = ProductType.NonConsumable, Value = (int)InAppData.NonConsumableType.Characters }
            });
            Set(menu.Plugins, "_wheelItems", new List<WheelItem>());
            Set(menu.Plugins, "_superSonicAppKey", new PlatformDependentData("android-app-key", "ios-app-key"));
            Set(menu.Plugins, "_appLink", "https://studio.example/app");
            Set(menu.Plugins, "_appInvitePreviewLink", "https://studio.example/preview.png");
            Set(menu.Plugins, "_shareLink", "https://studio.example/game");
            Set(menu.Plugins, "_freeGameLink", new PlatformDependentData("market://details?id=com.studio.freegame", "itms-apps://itunes.example/app/id1"));
            Set(menu.Plugins, "hashTags", new[] { "#game", "#platformer" });
            new GameObject("Chartboost").AddComponent<Chartboost>();

            var canvas = Ui("Canvas", null).AddComponent<Canvas>();
            // The canvas is 1080 by 1920, with a scale factor of 1.5.
            canvas.scaleFactor = 1.5f;
            canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
            var windows = new List<Window>();
            var uiManager = new GameObject("UIManager").AddComponent<UIManager>();
            // The list is still empty here; the AddWindow calls below fill it with the seven
            // windows.
            Set(uiManager, "_windows", windows);

            // Main menu, level select and character select are Normal windows. Shop, system popup,
            // character popup and web view are Popup windows. Each one starts inactive.
            menu.MainMenu = AddWindow<MainMenu>(windows, canvas, WindowMode.Normal);
            menu.LevelSelect = AddWindow<LevelSelect>(windows, canvas, WindowMode.Normal);
            menu.CharacterSelect = AddWindow<CharacterSelect>(windows, canvas, WindowMode.Normal);
            menu.Shop = AddWindow<Shop>(windows, canvas, WindowMode.Popup);
            menu.SystemPopup = AddWindow<SystemPopup>(windows, canvas, WindowMode.Popup);
            menu.CharacterPopup = AddWindow<CharacterPopup>(windows, canvas, WindowMode.Popup);
            menu.WebView = AddWindow<WebView>(windows, canvas, WindowMode.Popup);

            // Copied to a local so that the button's lambda can open the character select window
            // through the UIManager.
            var characterSelect = menu.CharacterSelect;
            menu.CharactersButton = Button<UIButton>("CharactersButton", menu.MainMenu, () => uiManager.OpenWindow(characterSelect));
            // Child content is built only after every window exists, because Button and Label
            // parent new objects under a window's transform.
            BuildWorldItem(menu);
            BuildCharacterSelect(menu);
            BuildCharacterPopup(menu);
            BuildSystemPopup(menu);
            BuildShop(menu);

            menu.WebViewObject = new GameObject("WebViewObject").AddComponent<WebViewObject>();
            // The Done button gets a 1080 by 100 size and is passed to the web view as its
            // RectTransform, together with the main canvas.
            menu.DoneButton = Button<UIButton>("DoneButton", menu.WebView, menu.WebView.OnDoneButtonClicked);
            menu.DoneButton.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 100);
            Set(menu.WebView, "_wvObject", menu.WebViewObject);
            Set(menu.WebView, "_doneButton", menu.DoneButton.GetComponent<RectTransform>());
            Set(menu.WebView, "_mainCanvas", canvas);
            return menu;
        }

        private static void BuildWorldItem(Menu menu)
        {
            // A single world tile, placed under the main menu.
            var tile = Ui("WorldItem", menu.MainMenu.transform);
            tile.AddComponent<Button>();
            menu.WorldItem = tile.AddComponent<WorldItem>();
            var locker = Ui("Locker", tile.transform);
            // The locker overlay starts hidden.
            locker.SetActive(false);
            var progressBar = Ui("ProgressBar", tile.transform).AddComponent<ProgressBar>();
            Set(progressBar, "_fill", Ui("Fill", progressBar.transform).AddComponent<Image>());
            // The unlock button calls the tile's own unlock handler and shows its price on a child
            // label.
            var unlockButton = Button<SkipLevelButton>("UnlockButton", menu.WorldItem, menu.WorldItem.OnUnlockButtonClicked);
            Set(unlockButton, "_priceLabel", Label("Price", unlockButton.transform));
            Set(menu.WorldItem, "_gemsLabel", Label("Gems", tile.transform));
            Set(menu.WorldItem, "_deathsLabel", Label("Deaths", tile.transform));
            Set(menu.WorldItem, "_locker", locker);
            Set(menu.WorldItem, "_pressedColorNormal", new Color(0.8f, 0.8f, 0.8f));
            Set(menu.WorldItem, "_pressedColorLocked", new Color(0.5f, 0.5f, 0.5f));
            // The tile stands for the Castle world and costs WorldUnlockPrice (300) to unlock. The
            // main menu counts WorldLevels (21) levels per world.
            Set(menu.WorldItem, "_worldIndex", GameScenes.Castle);
            Set(menu.WorldItem, "_progressBar", progressBar);
            Set(menu.WorldItem, "_progressLabel", Label("Progress", tile.transform));
            Set(menu.WorldItem, "_unlockButton", unlockButton);
            Set(menu.WorldItem, "_unlockPrice", WorldUnlockPrice);
            // The main menu's world list holds only this one tile.
            Set(menu.MainMenu, "_worldItems", new List<WorldItem> { menu.WorldItem });
            Set(menu.MainMenu, "_levelsInWorld", WorldLevels);
        }

        private static void BuildCharacterSelect(Menu menu)
        {
            var window = menu.CharacterSelect;
            menu.ScrollSnap = Ui("ScrollSnap", window.transform).AddComponent<HorizontalScrollSnap>();
            // Builds one page per entry of CharacterPrices, each named after the Character value
            // of its index, under the scroll snap, so the pages follow index order.
            for (int i = 0; i < CharacterPrices.Length; i++)
            {
                var page = Ui(((Character)i).ToString(), menu.ScrollSnap.transform);
                page.AddComponent<Button>();
                var item = page.AddComponent<CharacterItem>();
                var oxygen = Ui("Oxygen", page.transform);
                oxygen.AddComponent<Oxygen>();
                var marker = Ui("Marker", page.transform);
                // The selection marker starts hidden and is the item's only selector item.
                marker.SetActive(false);
                Set(item, "_character", (Character)i);
                Set(item, "_oxygenAnimator", oxygen.AddComponent<Animator>());
                Set(item, "_selectorItems", new List<GameObject> { marker });
                Set(item, "_avatar", Ui("Avatar", page.transform).AddComponent<Image>());
                Set(item, "_enabledColor", Color.white);
                Set(item, "_disabledColor", new Color(0.3f, 0.3f, 0.3f));
                // Page i gets CharacterPrices[i]; for example, page 1 gets 50.
                Set(item, "_price", CharacterPrices[i]);
                Set(item, "_priceSticker", Label("PriceSticker", page.transform));
                menu.Characters.Add(item);
            }
            // The select, free coins and back buttons call the character select window's own
            // handlers.
            menu.SelectButton = Button<UIButton>("SelectButton", window, window.OnSelectButtonClicked);
            menu.FreeCoinsButton = Button<RewardedVideoButton>("FreeCoinsButton", window, window.OnRewardedVideoButtonClicked);
            menu.BackButton = Button<UIButton>("BackButton", window, window.OnBackButtonClicked);
            // The out parameter stores the frame's coins label straight into menu.CoinsLabel.
            menu.CoinsFrame = CoinsFrame(window, out menu.CoinsLabel);
            Set(window, "_horizontalScrollSnap", menu.ScrollSnap);
            Set(window, "_characters", menu.Characters);
            Set(window, "_selectButton", menu.SelectButton);
            Set(window, "_freeCoinsButton", menu.FreeCoinsButton);
            Set(window, "_coinsFrame", menu.CoinsFrame);
        }

        private static void BuildCharacterPopup(Menu menu)
        {
            var window = menu.CharacterPopup;
            // One sprite per character, in Character order, carrying only a name.
            var icons = new List<Sprite>();
            for (int i = 0; i < CharacterPrices.Length; i++)
            {
                icons.Add(new Sprite { name = ((Character)i).ToString() });
            }
            menu.CharacterPopupTitle = Label("Title", window.transform);
            menu.CharacterPopupBody = Label("Body", window.transform);
            menu.CharacterPopupIcon = Ui("Icon", window.transform).AddComponent<Image>();
            menu.RedeemButton = Button<UIButton>("RedeemButton", window, window.OnRedeemButtonClicked);
            // The character popup's OK button is wired to the window's cancel handler.
            menu.CharacterPopupOkButton = Button<UIButton>("OkButton", window, window.OnCancelButtonClicked);
            Set(window, "_titleLabel", menu.CharacterPopupTitle);
            Set(window, "_icon", menu.CharacterPopupIcon);
            Set(window, "_characterIcons", icons);
            Set(window, "_iconEnabledColor", Color.white);
            Set(window, "_iconDisabledColor", Color.black);
            Set(window, "_bodyLabel", menu.CharacterPopupBody);
            Set(window, "_redeemButton", menu.RedeemButton);
            Set(window, "_okButton", menu.CharacterPopupOkButton);
        }

        private static void BuildSystemPopup(Menu menu)
        {
            var window = menu.SystemPopup;
            menu.SystemPopupCoins = Label("Coins", window.transform);
            // OK and cancel call the popup's own handlers and are also written into its fields.
            menu.OkButton = Button<UIButton>("OkButton", window, window.OnOkButtonClicked);
            menu.CancelButton = Button<UIButton>("CancelButton", window, window.OnCancelButtonClicked);
            Set(window, "_titleLabel", Label("Title", window.transform));
            Set(window, "_bodyLabel", Label("Body", window.transform));
            Set(window, "_coinsLabel", menu.SystemPopupCoins);
            Set(window, "_okButton", menu.OkButton);
            Set(window, "_cancelButton", menu.CancelButton);
        }

        private static void BuildShop(Menu menu)
        {
            var window = menu.Shop;
            // Two shop rows, each with a title, a price, a button and a hidden disabler.
            for (int i = 0; i < 2; i++)
            {
                var row = Ui("ShopItem" + i, window.transform);
                var item = row.AddComponent<ShopItem>();
                var disabler = Ui("Disabler", row.transform);
                disabler.SetActive(false);
                Set(item, "_titleLabel", Label("Title", row.transform));
                Set(item, "_priceLabel", Label("Price", row.transform));
                Set(item, "_button", row.AddComponent<Button>());
                Set(item, "_disabler", disabler);
                menu.ShopItems.Add(item);
            }
            menu.ShopFreeCoinsButton = Button<RewardedVideoButton>("FreeCoinsButton", window, window.OnRewardedVideoButtonClicked);
            menu.ShopBackButton = Button<UIButton>("BackButton", window, window.OnBackButtonClicked);
            menu.RestoreButton = Button<UIButton>("RestoreButton", window, window.OnRestorePurchasesButtonClicked);
            menu.OffersButton = Button<UIButton>("OffersButton", window, window.OnSupersonicShowOffersClicked);
            Set(window, "_coinsFrame", CoinsFrame(window, out menu.ShopCoinsLabel));
            Set(window, "_freeCoinsButton", menu.ShopFreeCoinsButton);
            Set(window, "_items", menu.ShopItems);
            Set(window, "_maxTitleLength", 12);
            Set(window, "_overflowFontSize", 10);
        }

        private static Level BuildLevel()
        {
            var level = new Level();
            level.Player = new GameObject("Player").AddComponent<Controller2D>();
            var cameraObject = new GameObject("Main Camera");
            cameraObject.AddComponent<Camera>();
            level.Camera = cameraObject.AddComponent<FollowCamera>();
            // The camera follows this player, and the tutorial later receives this camera.
            Set(level.Camera, "_target", level.Player);
            Set(level.Camera, "_focusAreaSize", new Vector2(4, 6));
            Set(level.Camera, "_paddingFactor", new Vector2(0.5f, 0.5f));
            Set(level.Camera, "_influenceX", 1f);
            Set(level.Camera, "_influenceY", 1f);
            Set(level.Camera, "_speed", 10f);
            Set(level.Camera, "_magnitude", 0.5f);
            Set(level.Camera, "_restartTime", 1f);

            // Entities sit along x from 6 to 45, each with the SpriteRenderer and Animator that
            // Entity adds.
            level.Platform = Entity<Platform>("Platform", new Vector2(6, -1));
            level.Gem = Entity<Gem>("Gem", new Vector2(12, 1));
            level.Obstacle = Entity<Obstacle>("Obstacle", new Vector2(20, 0));
            level.Portal = Entity<Portal>("Portal", new Vector2(45, 0));
            // The bat and the eyes each animate at intervals between 1 and 3.
            level.Appearing = Entity<RandomAppearingAnimation>("Bat", new Vector2(10, 4));
            Set(level.Appearing, "_minAnimationInterval", 1f);
            Set(level.Appearing, "_maxAnimationInterval", 3f);
            level.Visible = Entity<RandomVisibleAnimation>("Eyes", new Vector2(16, 3));
            Set(level.Visible, "_minAnimationInterval", 1f);
            Set(level.Visible, "_maxAnimationInterval", 3f);
            Set(level.Visible, "_visible", true);
            level.Scale = Entity<ScaleAnimation>("Mushroom", new Vector2(8, -1));
            // The mushroom scales to 1.5 on both axes over 0.5.
            Set(level.Scale, "_targetScale", new Vector2(1.5f, 1.5f));
            Set(level.Scale, "_animationTime", 0.5f);

            BuildTutorial(level);
            return level;
        }

        private static void BuildTutorial(Level level)
        {
            // The tutorial gets its own 1080 by 1920 canvas, separate from the menu's.
            level.TutorialCanvas = Ui("TutorialCanvas", null).AddComponent<Canvas>();
            level.TutorialCanvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
            var hud = Ui("Hud", level.TutorialCanvas.transform);
            // The jump button sits at 400, -800 on the HUD and starts hidden. The tutorial phase
            // points at it.
            level.HudButton = Ui("JumpButton", hud.transform).GetComponent<RectTransform>();
            level.HudButton.anchoredPosition = new Vector2(400, -800);
            level.HudButton.gameObject.SetActive(false);

            var tutorialObject = Ui("Tutorial", level.TutorialCanvas.transform);
            // The tutorial object starts inactive; the Tutorial, the hint and the labels are added
            // under it.
            tutorialObject.SetActive(false);
            level.Tutorial = tutorialObject.AddComponent<Tutorial>();
            level.Hint = Ui("Hint", tutorialObject.transform).AddComponent<Hint>();
            level.HintLabel = Label("Text", level.Hint.transform);
            var arrows = new List<GameObject>();
            // One arrow object per ArrowDirection name, in enum order: ArrowUp, ArrowDown,
            // ArrowLeft, ArrowRight.
            foreach (var direction in System.Enum.GetNames(typeof(ArrowDirection)))
            {
                arrows.Add(Ui("Arrow" + direction, level.Hint.transform));
            }
            Set(level.Hint, "_label", level.HintLabel);
            Set(level.Hint, "_arrows", arrows);
            level.TapToLabel = Label("TapTo", tutorialObject.transform).gameObject.AddComponent<BlinkingLabel>();
            level.TapToLabel.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 100);
            level.ContinueButton = Button<UIButton>("ContinueButton", level.Tutorial, level.Tutorial.OnContinueTapped);

            var phase = new TutorialPhase();
            Set(phase, "_gameObjects", new List<Transform>());
            Set(phase, "_uiObjects", new List<RectTransform> { level.HudButton });
            // Four directions for a phase with one UI object: three Down, then Right.
            Set(phase, "_arrowDirections", new List<ArrowDirection> { ArrowDirection.Down, ArrowDirection.Down, ArrowDirection.Down, ArrowDirection.Right });
            Set(level.Tutorial, "_camera", level.Camera);
            Set(level.Tutorial, "_canvas", level.TutorialCanvas);
            Set(level.Tutorial, "_sortingLayerName", "UI");
            Set(level.Tutorial, "_orderInLayer", 10);
            Set(level.Tutorial, "_hint", level.Hint);
            Set(level.Tutorial, "_tapToLabel", level.TapToLabel);
            // The tutorial has exactly one phase.
            Set(level.Tutorial, "_phases", new List<TutorialPhase> { phase });
        }

        /// <summary>
        /// A tap on a button, as the player's finger delivers it.
        /// </summary>
        public static void Tap(Component button)
        {
            // The object must carry a Button. Button<T> below adds one before the UIButton, so
            // every button built here has one. Each tap uses a fresh PointerEventData.
            button.GetComponent<Button>().OnPointerClick(new PointerEventData());
        }

        /// <summary>
        /// A click on an object that takes pointer clicks, such as the coins frame.
        /// </summary>
        public static void Click(Component target)
        {
            // Looks up the component on the object that takes pointer clicks and calls it
            // directly.
            target.GetComponent<IPointerClickHandler>().OnPointerClick(new PointerEventData());
        }

        private static T Entity<T>(string name, Vector2 position) where T : MonoBehaviour
        {
            // Every entity gets a SpriteRenderer and an Animator alongside its own component.
            var entity = new GameObject(name, typeof(SpriteRenderer), typeof(Animator));
            entity.transform.position = position;
            return entity.AddComponent<T>();
        }

        private static T AddWindow<T>(List<Window> windows, Canvas canvas, WindowMode mode) where T : Window
        {
            var windowObject = Ui(typeof(T).Name, canvas.transform);
            // Deactivated before the window component is added, so each window starts closed.
            windowObject.SetActive(false);
            var window = windowObject.AddComponent<T>();
            window.Mode = mode;
            // This is the list that BuildMenu handed to the UIManager's _windows field.
            windows.Add(window);
            return window;
        }

        private static CoinsFrame CoinsFrame(Window window, out Text label)
        {
            var frame = Ui("CoinsFrame", window.transform).AddComponent<CoinsFrame>();
            label = Label("Coins", frame.transform);
            Set(frame, "_coinsLabel", label);
            return frame;
        }

        private static T Button<T>(string name, Component parent, UnityAction onClick) where T : UIButton
        {
            var buttonObject = Ui(name, parent.transform);
            // The Button, holding the click listener, is added before the UIButton of type T, so
            // Tap finds it on the same object.
            buttonObject.AddComponent<Button>().onClick.AddListener(onClick);
            var button = buttonObject.AddComponent<T>();
            // Every button gets a child Text named Label as its _label.
            Set(button, "_label", Label("Label", buttonObject.transform));
            return button;
        }

        private static Text Label(string name, Transform parent)
        {
            return Ui(name, parent).AddComponent<Text>();
        }

        private static GameObject Ui(string name, Transform parent)
        {
            // Every UI object gets a RectTransform when it is created. A null parent leaves it at
            // the root.
            var uiObject = new GameObject(name, typeof(RectTransform));
            uiObject.transform.SetParent(parent);
            return uiObject;
        }

        private static void Set(object target, string field, object value)
        {
            // Every serialized field goes through Engine.SetField by name.
            Engine.SetField(target, field, value);
        }
    }
}
