/*
 * Builds the whole Menu canvas in code. Build creates the root canvas and its UiManagerMenu, then
 * the top bar, each menu screen, the multiplayer screens, a wifi warning pop-up and a loading
 * node, and stores each controller on the manager. The bar comes first because later steps read
 * it: the car store takes a bar button from manager.uiMainBar and finds two more by path under the
 * canvas, and MenuMultiplayer needs uiMainBar set. Every screen is a named node with a title
 * label, and each builder adds the controller and wires child parts and button callbacks to it.
 * Two small components receive animator-event and pad-move messages.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The "Menu" scene: the canvas "Menu" with UiManagerMenu, the top bar and the menu's screens.
public static class MenuScene
{
    // Stands in for the options' animation clips: each trigger of the languages/credits animator shows its panel.
    public class LanguageCreditsClips : MonoBehaviour
    {
        /// <summary>
        /// Both panels are assigned in Options: languages is built with the default flag, and
        /// credits with Node's false flag.
        /// </summary>
        public GameObject languages;
        public GameObject credits;

        /// <summary>
        /// It is never called directly. Its name is the string passed to Build.Animated for the
        /// ShowCredits trigger, so the two must stay in step. The panels are exclusive: each method
        /// turns the other one off.
        /// </summary>
        void ShowCreditsPanel()
        {
            languages.SetActive(false);
            credits.SetActive(true);
        }

        /// <summary>
        /// Linked to the ShowLanguages trigger by the "ShowLanguagesPanel" string in Options, in
        /// the same way.
        /// </summary>
        void ShowLanguagesPanel()
        {
            credits.SetActive(false);
            languages.SetActive(true);
        }
    }

    // Stands in for the EventTrigger that sends the pad's moves on a card's skin scroll to the card.
    public class SkinScrollMoves : MonoBehaviour, IMoveHandler
    {
        public UiStoreItemCar car;

        /// <summary>
        /// Unity's event system sends pad moves to the IMoveHandler components on the selected
        /// object. The skin scroll's Selectable lives on this same object, so moves made while it
        /// is selected reach the card.
        /// </summary>
        public void OnMove(AxisEventData eventData)
        {
            car.OnMoveFromSkinRect(eventData);
        }
    }

    public static void Build()
    {
        // The root's group is the screens' group: the bar and the screens take no clicks while a switch runs.
        var canvas = global::Build.Node("Menu");
        // Without the GraphicRaycaster, no button on this canvas would receive clicks or taps.
        global::Build.ScreenCanvas(canvas);
        canvas.AddComponent<GraphicRaycaster>();
        var manager = canvas.AddComponent<UiManagerMenu>();
        manager.screensCanvasGroup = global::Build.Group(canvas);

        // The bar must be built before StoreCars and MenuMultiplayer, which read manager.uiMainBar
        // and look up "Bar/Coins" and "Bar/Blueprints" by path.
        manager.uiMainBar = Bar(canvas);
        manager.uiScreenMainMenu = MainMenu(canvas);
        manager.uiScreenLobby = Lobby(canvas);
        // StoreCars takes the manager because it reads the bar's battery button and also sets
        // manager.uiStoreBar.
        manager.uiScreenStoreCars = StoreCars(canvas, manager);
        // The number of keys sets the number of products: four coin packs here and three battery
        // packs on the next line, laid out by Store.
        manager.uiScreenStoreCoins = Store<UiScreenStoreCoins>(canvas, "StoreCoins", "Coins", "coins_1", "coins_2", "coins_3", "coins_4");
        manager.uiScreenStoreBattery = Store<UiScreenStoreBattery>(canvas, "StoreBattery", "Batteries", "battery_5", "battery_20", "battery_50");
        manager.uiScreenOptions = Options(canvas);
        manager.uiScreenAchievements = Achievements(canvas);
        MenuMultiplayer.Build(canvas, manager);

        // Built the same way as MenuMultiplayer's QuickPopUp helper, but inline, straight under
        // the canvas.
        var warning = global::Build.Node("WifiWarning", canvas);
        manager.quickPopUpWifiWarning = warning.AddComponent<UiQuickPopUp>()
            .Set("text", global::Build.Label(warning, "Text"))
            .Set("canvasGroup", global::Build.Group(warning, 0f));

        // The loading node is made with Node's false flag and gets a single label.
        manager.loadingScreen = global::Build.Node("Loading", canvas, false);
        global::Build.Label(manager.loadingScreen, "Text", "Loading...");
    }

    /// <summary>
    /// Sets localPosition in the parent's space with z = 0 and returns the same component. That
    /// lets it wrap a builder call and still give back the Button, Toggle or Transform for
    /// assignment.
    /// </summary>
    static T At<T>(T component, float x, float y) where T : Component
    {
        component.transform.localPosition = new Vector3(x, y, 0f);
        return component;
    }

    /// <summary>
    /// Only makes the node and its title label. Each caller adds that screen's controller.
    /// </summary>
    static GameObject Screen(GameObject canvas, string name, string title)
    {
        var screen = global::Build.Node(name, canvas);
        global::Build.Label(screen, "Title", title);
        return screen;
    }

    static UiMainBar Bar(GameObject canvas)
    {
        var go = global::Build.Node("Bar", canvas);
        var bar = go.AddComponent<UiMainBar>();
        bar.animator = go.AddComponent<Animator>();
        bar.canvasGroup = global::Build.Group(go);
        // Gold (1, 0.8, 0) for coins and sky blue (0, 0.7, 1) for blueprints.
        bar.colorCoins = new Color(1f, 0.8f, 0f);
        bar.colorBlueprints = new Color(0f, 0.7f, 1f);
        // Back and Home sit at the same spot, (-800, 450), and both are stored as GameObjects for
        // the bar to switch between.
        bar.buttonBack = At(global::Build.Button(go, "Back", bar.ExecuteButtonBack, "Back"), -800f, 450f).gameObject;
        bar.buttonHome = At(global::Build.Button(go, "Home", bar.ExecuteButtonHome, "Home"), -800f, 450f).gameObject;

        // The battery button and the Unlimited button also share a spot, (-400, 450).
        bar.buttonBattery = At(global::Build.Button(go, "Battery", bar.ExecuteButtonBattery), -400f, 450f);
        bar.batteryObject = bar.buttonBattery.gameObject;
        bar.batteryValue = global::Build.Label(bar.batteryObject, "Value");
        bar.batteryTime = global::Build.Label(bar.batteryObject, "Time");
        bar.buttonUnlimitedBatt = At(global::Build.Button(go, "Unlimited", bar.ExecuteUnlimitedBatteries, "Unlimited"), -400f, 450f);
        // A legacy Animation component is added with no clips assigned here. The pop-up below gets
        // Build.Group's 0 value.
        bar.unlimitedBattAnimation = bar.buttonUnlimitedBatt.gameObject.AddComponent<Animation>();
        var popUp = global::Build.Node("UnlimitedPopUp", go);
        bar.unlimitedBattPopUp = global::Build.Group(popUp, 0f);
        global::Build.Label(popUp, "Text", "Unlimited batteries!");

        // Coins sits at x 0 and Blueprints at x 400 on the bar's row. The Blueprints button calls
        // ExecuteButtonStore.
        var coins = At(global::Build.Button(go, "Coins", bar.ExecuteButtonCoins), 0f, 450f);
        bar.coinsText = global::Build.Label(coins.gameObject, "Value");
        var blueprints = At(global::Build.Button(go, "Blueprints", bar.ExecuteButtonStore), 400f, 450f);
        bar.blueprintsText = global::Build.Label(blueprints.gameObject, "Value");

        // Each emitter's target is the matching bar button's transform, so particles head to
        // Coins, Blueprints or Battery.
        bar.particleEmitterCoins = Particles(go, "CoinParticles", coins.transform);
        bar.particleEmitterBlueprints = Particles(go, "BlueprintParticles", blueprints.transform);
        bar.particleEmitterBatteries = Particles(go, "BatteryParticles", bar.buttonBattery.transform);
        return bar;
    }

    static UiParticleEmitter Particles(GameObject bar, string name, Transform to)
    {
        var emitter = global::Build.Node(name, bar).AddComponent<UiParticleEmitter>();
        // Each emitter gets its own particle prefab, a bare Image, and the field stores that
        // prefab's transform.
        emitter.particlePrefab = global::Build.Prefab("Particle", p => p.AddComponent<Image>()).transform;
        // The start point is the emitter's own node, and the end point is the given button.
        emitter.from = emitter.transform;
        emitter.to = to;
        // Ten particles, speed 8, and a delay range from 0.02 to 0.08 are set the same for all
        // three emitters.
        emitter.amount = 10;
        emitter.speed = 8f;
        emitter.randomDelayFrom = 0.02f;
        emitter.randomDelayTo = 0.08f;
        return emitter;
    }

    static UiScreenMainMenu MainMenu(GameObject canvas)
    {
        var go = Screen(canvas, "MainMenu", "Main menu");
        var screen = go.AddComponent<UiScreenMainMenu>();
        // The four main buttons stack down the middle at y 100, 0, -100 and -200, and Leaderboard
        // and Daily bonus sit side by side at x ±300, y -300. Only the first two are stored on the
        // screen.
        screen.singleplayerButton = At(global::Build.Button(go, "Play", screen.ExecuteButtonPlay, "Play"), 0f, 100f);
        screen.mpButton = At(global::Build.Button(go, "Multiplayer", screen.ExecuteMPButton, "Multiplayer"), 0f, 0f);
        At(global::Build.Button(go, "Store", screen.ExecuteButtonStore, "Car store"), 0f, -100f);
        At(global::Build.Button(go, "Options", screen.ExecuteButtonOptions, "Options"), 0f, -200f);
        At(global::Build.Button(go, "Leaderboard", screen.ExecuteButtonLeaderboard, "Leaderboard"), -300f, -300f);
        At(global::Build.Button(go, "DailyBonus", screen.ExecuteButtonDailyBonus, "Daily bonus"), 300f, -300f);
        return screen;
    }

    static UiScreenLobby Lobby(GameObject canvas)
    {
        var go = Screen(canvas, "Lobby", "Pick your car and map");
        var screen = go.AddComponent<UiScreenLobby>();
        // Play goes to the bottom right at (600, -350). Its "-1" battery label is hidden until the
        // screen shows it.
        screen.playButton = At(global::Build.Button(go, "Play", screen.ExecuteButtonPlay, "Play"), 600f, -350f);
        screen.decreaseBattery = global::Build.Label(screen.playButton.gameObject, "Battery", "-1").gameObject;
        screen.decreaseBattery.SetActive(false);

        // At moves the selector to (0, 250), and the arrows sit at x ±200 relative to it.
        var selector = global::Build.Node("Car", go).AddComponent<UiCarSelector>();
        At(selector, 0f, 250f);
        selector.carImage = global::Build.Picture(selector.gameObject, "Image");
        selector.carName = global::Build.Label(selector.gameObject, "Name");
        selector.buttonLeft = At(global::Build.Button(selector.gameObject, "Left", selector.ExecuteButtonLeft, "<"), -200f, 0f);
        selector.buttonRight = At(global::Build.Button(selector.gameObject, "Right", selector.ExecuteButtonRight, ">"), 200f, 0f);
        screen.uiCarSelector = selector;

        screen.uiLevelScrollController = Maps(go);

        // The achievements button sits at the bottom left. Its Next child holds the meters and
        // reward labels of the next goal.
        var achievements = At(global::Build.Button(go, "Achievements", screen.ExecuteButtonAchievements, "Achievements"), -600f, -350f);
        var next = global::Build.Node("Next", achievements.gameObject);
        screen.achievementMeters = global::Build.Label(next, "Meters");
        screen.achievementReward = global::Build.Label(next, "Reward");
        // The notification icon is made with Node's false flag and carries a legacy Animation with
        // no clips here.
        screen.achievementNotificationIcon = global::Build.Node("New", achievements.gameObject, false);
        screen.achievementNotificationNumber = global::Build.Label(screen.achievementNotificationIcon, "Text", "!");
        screen.achievementAnimation = screen.achievementNotificationIcon.AddComponent<Animation>();
        screen.achievementCompleted = global::Build.Label(achievements.gameObject, "AllDone", "All achievements reached").gameObject;

        screen.tryOldLevels = At(global::Build.Button(go, "TryOldLevels", screen.ExecuteButtonTryOldLevels, "Goals left in an earlier map!"), -600f, -150f).gameObject;
        var goals = global::Build.Node("Goals", go);
        // The rewards component and its warning Animation share the Goals node.
        screen.uiRewards = goals.AddComponent<UiRewards>();
        screen.uiRewards.warningAnimation = goals.AddComponent<Animation>();

        // The sale, best-deal and multiplayer banners all sit at (600, 150). Only the sale banner
        // is deactivated here, and the best-deal button calls the same
        // ExecuteButtonInApp1SalePopUp handler as the sale banner.
        var sale = At(global::Build.Button(go, "CoinSale", screen.ExecuteButtonInApp1SalePopUp, "Coin sale!"), 600f, 150f);
        screen.inApp1SaleObject = sale.gameObject;
        screen.inApp1SaleObject.SetActive(false);
        screen.inApp1SaleTime = global::Build.Label(sale.gameObject, "Time");
        screen.bestDealObject = At(global::Build.Button(go, "BestDeal", screen.ExecuteButtonInApp1SalePopUp, "Best deal: coins"), 600f, 150f).gameObject;
        var banner = At(global::Build.Button(go, "MultiplayerBanner", screen.ExecuteButtonMultiplayerBanner, "Play multiplayer"), 600f, 150f);
        screen.multiplayerBannerObject = banner.gameObject;
        // Selectable.animator looks up an Animator on the banner's own object. It returns null if
        // there is none.
        screen.multiplayerBannerAnimator = banner.animator;
        screen.multiplayerBannerOnline = global::Build.Label(banner.gameObject, "Online");
        return screen;
    }

    // The map cards on a snapping scroll: the scroll is the "Maps" node, whose content is "Maps/List".
    static UiLevelScrollController Maps(GameObject lobby)
    {
        var go = global::Build.Node("Maps", lobby);
        // The ScrollRect is added first, and both it and UiScrollRectCenter are given the List
        // node's RectTransform as content.
        go.AddComponent<ScrollRect>();
        var scroll = go.AddComponent<UiScrollRectCenter>();
        scroll.content = global::Build.Node("List", go).GetComponent<RectTransform>();
        scroll.center = go.transform;
        go.GetComponent<ScrollRect>().content = scroll.content;
        var controller = go.AddComponent<UiLevelScrollController>();
        controller.scrollRectCenter = scroll;
        // Cards are spaced 400 units apart, the same spacing the car store uses.
        controller.mapSpacing = 400f;
        controller.mapItemPrefab = global::Build.Prefab("Map", MapCard).GetComponent<UiStoreItemMap>();
        return controller;
    }

    /// <summary>
    /// The card has three state containers, Owned, ForSale and Locked, each holding that state's
    /// buttons and labels.
    /// </summary>
    static void MapCard(GameObject go)
    {
        var map = go.AddComponent<UiStoreItemMap>();
        map.name = global::Build.Label(go, "Name");
        map.size = global::Build.Label(go, "Size");
        map.levelImage = global::Build.Picture(go, "Image");
        map.levelCompleted = global::Build.Label(go, "Completed");
        map.lockObject = global::Build.Node("Lock", go);
        map.fajfkaObject = global::Build.Label(go, "Done", "All goals reached").gameObject;

        map.contentBought = global::Build.Node("Owned", go);
        map.mapButton = global::Build.Button(map.contentBought, "Select", map.ExecuteButtonSelectMap, "Select");
        // Three star labels, Star1 to Star3, sit inside Owned, so they show only with that
        // container.
        map.stars = new GameObject[3];
        for (int i = 0; i < 3; i++) map.stars[i] = global::Build.Label(map.contentBought, "Star" + (i + 1), "*").gameObject;

        map.contentUnlocked = global::Build.Node("ForSale", go);
        map.buyButton = global::Build.Button(map.contentUnlocked, "Buy", map.ExecuteButtonUnlockedBuy, "Buy map").gameObject;
        map.unlockedPrice = global::Build.Label(map.buyButton, "Price");
        map.noInternetObject = global::Build.Label(map.contentUnlocked, "NoInternet", "No internet connection").gameObject;

        map.contentLocked = global::Build.Node("Locked", go);
        global::Build.Label(map.contentLocked, "Text", "Locked");
        map.previousLevelCompleted = global::Build.Label(map.contentLocked, "Hint");
        // Both fields point at the same hint label's GameObject.
        map.unlockAtCompletedLevel = map.previousLevelCompleted.gameObject;
    }

    static UiScreenStoreCars StoreCars(GameObject canvas, UiManagerMenu manager)
    {
        var go = Screen(canvas, "StoreCars", "Car store");
        var screen = go.AddComponent<UiScreenStoreCars>();
        // Cards are 400 apart. skinModePosition (0, 150) is handed to the screen as a fixed
        // offset.
        screen.carSpacing = 400f;
        screen.skinModePosition = new Vector2(0f, 150f);

        // The store bar goes on the manager, not on the car screen.
        var storeBar = global::Build.Node("StoreBar", go).AddComponent<UiStoreBar>();
        storeBar.defaultPanel = global::Build.Label(storeBar.gameObject, "Default", "Cars").gameObject;
        storeBar.carSalePanel = global::Build.Label(storeBar.gameObject, "CarSale", "Car sale: half price!").gameObject;
        manager.uiStoreBar = storeBar;

        // The scroll is the screen itself, its content "Cars"; the pad focuses it where a card has no button, and
        // from a card's buttons left, right and down (up goes to the bar). There left and right browse the cards; at
        // either end they go on to the bar.
        go.AddComponent<ScrollRect>();
        var scroll = go.AddComponent<UiScrollRectCenter>();
        scroll.content = global::Build.Node("Cars", go).GetComponent<RectTransform>();
        scroll.center = go.transform;
        go.GetComponent<ScrollRect>().content = scroll.content;
        // Mode.Vertical lets Unity's automatic navigation move only up and down from the list.
        // Left and right are handled by UiNavigationScrollRect.
        scroll.selectable = scroll.content.gameObject.AddComponent<Selectable>();
        scroll.selectable.navigation = new Navigation { mode = Navigation.Mode.Vertical };
        var moves = scroll.content.gameObject.AddComponent<UiNavigationScrollRect>();
        moves.scrollRect = go.GetComponent<ScrollRect>();
        moves.scrollRectCenter = scroll;
        moves.mainSelectable = scroll.selectable;
        // The right-hand target is found by path. Transform.Find returns null if the bar's node is
        // renamed, and GetComponent on that null throws NullReferenceException.
        moves.automaticSelectOnLeft = manager.uiMainBar.buttonBattery;
        moves.automaticSelectOnRight = canvas.transform.Find("Bar/Blueprints").GetComponent<Button>();
        screen.uiScrollRectCenter = scroll;
        var coins = canvas.transform.Find("Bar/Coins").GetComponent<Button>();
        // The lambda captures this list's Selectable and the Coins button, so every card built
        // from the prefab navigates back to them.
        screen.carItemPrefab = global::Build.Prefab("Car", card => CarCard(card, scroll.selectable, coins)).GetComponent<UiStoreItemCar>();
        return screen;
    }

    // A car card: "Info" is the card's container, moved and faded in skin mode, that holds the state panels.
    static void CarCard(GameObject go, Selectable list, Selectable bar)
    {
        var car = go.AddComponent<UiStoreItemCar>();
        car.uiCenterOnChild = go.AddComponent<UiCenterOnChild>();
        go.AddComponent<UiStoreItemCarContent>().carItem = car;
        // These are the same trigger, time and method triples as in Options: the FadeOut trigger
        // with ChangeContent at 0.3 and EndOfAnimation at 0.6. The method names are plain strings.
        car.animator = global::Build.Animated(go, "FadeOut", 0.3f, "ChangeContent", "FadeOut", 0.6f, "EndOfAnimation");

        // Info's canvas group lets the whole card body fade as one. It is also the container moved
        // in skin mode.
        var info = global::Build.Node("Info", go);
        global::Build.Group(info);
        car.mainContainer = info;
        car.infoObject = info.transform;
        car.infoPlaceholder = go.transform;
        car.name = global::Build.Label(info, "Name");
        car.carButton = global::Build.Button(info, "Car", car.ExecuteButtonSelectCar);
        // The car picture is the Car button's own Image, so a click on the car selects it.
        car.carImage = car.carButton.GetComponent<Image>();
        car.lightLeft = global::Build.Node("LightLeft", car.carButton.gameObject, false);
        car.lightRight = global::Build.Node("LightRight", car.carButton.gameObject, false);
        car.ribbonRare = global::Build.Label(info, "Rare", "Rare").gameObject;
        car.ribbonCrazy = global::Build.Label(info, "Crazy", "Crazy").gameObject;
        car.ribbonSale = global::Build.Label(info, "SaleRibbon", "-50%").gameObject;
        car.lockObject = global::Build.Label(info, "Lock", "Locked").gameObject;
        car.outline = global::Build.Node("Outline", info, false);

        var stats = global::Build.Node("Stats", info);
        car.panelTransform = stats.transform;
        car.panelPlaceholder = info.transform;
        car.capacity = global::Build.Label(stats, "Engine");
        // Five star pictures and four fuel pictures, named Star1 to Star5 and Fuel1 to Fuel4.
        car.stars = new Image[5];
        for (int i = 0; i < 5; i++) car.stars[i] = global::Build.Picture(stats, "Star" + (i + 1));
        car.canisters = new Image[4];
        for (int i = 0; i < 4; i++) car.canisters[i] = global::Build.Picture(stats, "Fuel" + (i + 1));

        car.contentBought = global::Build.Label(info, "Owned", "Owned").gameObject;
        car.skinButton = global::Build.Button(info, "Skins", car.ExecuteSkinButton, "Skins");

        car.contentUnlocked = global::Build.Node("Unlocked", info);
        car.unlockedPrice = global::Build.Label(car.contentUnlocked, "Price");
        car.buyButtonUnlocked = global::Build.Button(car.contentUnlocked, "Buy", car.ExecuteButtonUnlockedBuy, "Buy");

        // The Early node holds both the early-access price and the later price, plus the text
        // labelled "Complete".
        car.contentLocked = global::Build.Node("Early", info);
        car.textEarlyAccess = global::Build.Label(car.contentLocked, "Text", "Early access");
        car.lockedPriceEarlyAccess = global::Build.Label(car.contentLocked, "Price");
        car.buyButtonEarly = global::Build.Button(car.contentLocked, "Buy", car.ExecuteButtonLockedButy, "Buy now");
        car.lockedPrice = global::Build.Label(car.contentLocked, "LaterPrice");
        car.textComplete = global::Build.Label(car.contentLocked, "Complete");

        car.blueprintUnlockObject = global::Build.Node("Blueprints", info);
        car.blueprintPrice = global::Build.Label(car.blueprintUnlockObject, "Price");
        car.blueprintButton = global::Build.Button(car.blueprintUnlockObject, "Unlock", car.ExecuteButtonUnlockForBlueprints, "Unlock with blueprints");

        car.contentSale = global::Build.Node("Sale", info);
        car.salePriceOld = global::Build.Label(car.contentSale, "OldPrice");
        car.salePriceNew = global::Build.Label(car.contentSale, "Price");
        car.buyButtonSale = global::Build.Button(car.contentSale, "Buy", car.ExecuteButtonSaleBuy, "Buy");

        // Built before the list below, which includes skinButton but none of the skin slots.
        SkinScroll(car, info);
        car.focusableObjects = new[]
        {
            car.carButton.gameObject, car.skinButton.gameObject, car.buyButtonUnlocked.gameObject,
            car.buyButtonEarly.gameObject, car.blueprintButton.gameObject, car.buyButtonSale.gameObject,
        };
        // Each of the six card buttons gets a UiNavigation that sends left, right and down to the
        // list's Selectable and up to the bar's Coins button.
        foreach (var button in car.focusableObjects)
        {
            var moves = button.AddComponent<UiNavigation>();
            moves.mainSelectable = button.GetComponent<Button>();
            moves.automaticSelectOnLeft = moves.automaticSelectOnRight = moves.automaticSelectOnDown = list;
            moves.automaticSelectOnUp = bar;
        }
    }

    // The skins of a card: the base paint and two skins on a snapping scroll; a click on a slot centres it.
    static void SkinScroll(UiStoreItemCar car, GameObject info)
    {
        // The skin scroll is made with Node's false flag, as a child of Info so it moves with the
        // card body.
        var go = global::Build.Node("Skin", info, false);
        car.skin = go;
        car.skinPlaceholder = info.transform;
        go.AddComponent<ScrollRect>();
        var scroll = go.AddComponent<UiScrollRectCenter>();
        scroll.content = global::Build.Node("Slots", go).GetComponent<RectTransform>();
        scroll.center = go.transform;
        go.GetComponent<ScrollRect>().content = scroll.content;
        scroll.selectable = go.AddComponent<Selectable>();
        // Mode.None stops automatic navigation on this Selectable, so pad moves go to
        // SkinScrollMoves and on to the card.
        scroll.selectable.navigation = new Navigation { mode = Navigation.Mode.None };
        go.AddComponent<SkinScrollMoves>().car = car;
        car.skinScrollRectCenter = scroll;

        var names = new[] { "Paint", "Skin1", "Skin2" };
        var labels = new[] { "Own paint", "Skin 1", "Skin 2" };
        car.skinColoredRect = new Image[3];
        car.skinOutlines = new GameObject[3];
        car.skinOutlinesBlink = new UiFocusBlink[3];
        for (int i = 0; i < 3; i++)
        {
            var slot = global::Build.Node(names[i], scroll.content.gameObject);
            // Slots sit at x = 0, 150 and 300 for i = 0, 1 and 2.
            slot.transform.localPosition = new Vector3(i * 150f, 0f, 0f);
            car.skinColoredRect[i] = slot.AddComponent<Image>();
            global::Build.Label(slot, "Text", labels[i]);
            // Each slot's UiCenterOnChild points at this scroll and at the slot itself. That is
            // how a click centres its own slot.
            var center = slot.AddComponent<UiCenterOnChild>();
            center.scrollRectCenter = scroll;
            center.child = slot;
            var outline = global::Build.Node("Outline", slot, false);
            car.skinOutlines[i] = outline;
            car.skinOutlinesBlink[i] = outline.AddComponent<UiFocusBlink>();
            car.skinOutlinesBlink[i].image = outline.AddComponent<Image>();
            car.skinOutlinesBlink[i].buttonObject = slot;
            // The items list must already exist on UiScrollRectCenter, because Add on a null list
            // would throw.
            scroll.items.Add(slot);
        }
        // The first two slots, 150 apart, are given as the two distance objects.
        scroll.distanceObject1 = scroll.items[0];
        scroll.distanceObject2 = scroll.items[1];
    }

    static T Store<T>(GameObject canvas, string name, string title, params string[] keys) where T : UiScreenStore
    {
        var go = Screen(canvas, name, title);
        var screen = go.AddComponent<T>();
        screen.productKeys = keys;
        screen.priceTexts = new Text[keys.Length];
        screen.rewardTexts = new Text[keys.Length];
        screen.buyButtons = new Button[keys.Length];
        for (int i = 0; i < keys.Length; i++)
        {
            // The copy is needed because all loop iterations share one i. Without it, every button
            // would call ExecuteButtonBuy with i's final value, for example 4 with four keys.
            int index = i;
            // x = (i - n / 2) × 400. With four keys that gives -800, -400, 0 and 400; with three
            // keys, -600, -200 and 200.
            var product = At(global::Build.Node("Product" + (i + 1), go).transform, (i - keys.Length / 2f) * 400f, 0f).gameObject;
            screen.rewardTexts[i] = global::Build.Label(product, "Reward");
            screen.buyButtons[i] = global::Build.Button(product, "Buy", () => screen.ExecuteButtonBuy(index));
            screen.priceTexts[i] = global::Build.Label(screen.buyButtons[i].gameObject, "Price");
        }
        return screen;
    }

    static UiScreenOptions Options(GameObject canvas)
    {
        var go = Screen(canvas, "Options", "Options");
        var screen = go.AddComponent<UiScreenOptions>();
        // Each toggle's callback ignores the new value and calls a no-argument handler, which must
        // then read the toggle's state itself.
        screen.toggleSound = At(global::Build.Toggle(go, "Sound", on => screen.OnToggleValueChangedSound()), -300f, 200f);
        screen.toggleMusic = At(global::Build.Toggle(go, "Music", on => screen.OnToggleValueChangedMusic()), -300f, 100f);
        screen.toggleZoomSize = At(global::Build.Toggle(go, "Zoom", on => screen.OnToggleValueChangedZoomSize()), -300f, 0f);
        screen.toggleEnablePopupNotifs = At(global::Build.Toggle(go, "Notifications", on => screen.OnToggleValueChangedNotifs()), -300f, -100f);
        // Component.name is its GameObject's name, so each caption is whatever name Build.Toggle
        // gave the node, such as "Sound".
        foreach (var toggle in new[] { screen.toggleSound, screen.toggleMusic, screen.toggleZoomSize, screen.toggleEnablePopupNotifs })
            global::Build.Label(toggle.gameObject, "Label", toggle.name);

        screen.backButton = At(global::Build.Button(go, "Back", screen.ExecuteButtonMenu, "Back"), -300f, -350f);
        screen.overscanButton = At(global::Build.Button(go, "Overscan", screen.ExecuteButtonOverscan, "Screen size"), 0f, -350f);
        // The iCloud and Mail buttons are stored as GameObjects, so the screen can only show or
        // hide them.
        screen.iCloudButton = At(global::Build.Button(go, "Cloud", screen.ExecuteButtoniCloud, "iCloud"), 300f, -350f).gameObject;
        screen.mailObject = At(global::Build.Button(go, "Mail", screen.ExecuteButtonMail, "Mail us"), 600f, -350f).gameObject;
        At(global::Build.Button(go, "Languages", screen.ShowLanguages, "Languages"), 300f, 250f);
        At(global::Build.Button(go, "Credits", screen.ShowCredits, "Credits"), 600f, 250f);

        var languages = global::Build.Node("LanguagesPanel", go);
        screen.canvasFlags = global::Build.Group(languages);
        // Two flags inside the languages panel, at x 300 and 600, y 100.
        var names = new[] { "English", "Czech" };
        screen.setLanguage = new SetLanguage[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            // The button has no builder callback; ApplyLanguage is added as its only listener
            // below.
            var flag = At(global::Build.Button(languages, names[i], null, names[i]), 300f + i * 300f, 100f);
            screen.setLanguage[i] = flag.gameObject.AddComponent<SetLanguage>();
            // The button's caption is also the language name handed to SetLanguage.
            screen.setLanguage[i]._Language = names[i];
            flag.onClick.AddListener(screen.setLanguage[i].ApplyLanguage);
        }
        var credits = global::Build.Node("CreditsPanel", go, false);
        global::Build.Label(credits, "Text", "Made by Brarozo");

        // The clips component and the animator share the Options node, so that node's animator
        // events reach ShowCreditsPanel and ShowLanguagesPanel.
        var clips = go.AddComponent<LanguageCreditsClips>();
        clips.languages = languages;
        clips.credits = credits;
        screen.languageCreditsAnimatior = global::Build.Animated(go, "ShowCredits", 0f, "ShowCreditsPanel", "ShowLanguages", 0f, "ShowLanguagesPanel");
        return screen;
    }

    static UiScreenAchievements Achievements(GameObject canvas)
    {
        var go = Screen(canvas, "Achievements", "Achievements");
        var screen = go.AddComponent<UiScreenAchievements>();
        screen.content = global::Build.Node("List", go).transform;
        // Rows are 120 apart. The row prefab has no controller component, only named parts.
        screen.rowSpacing = 120f;
        screen.rowPrefab = global::Build.Prefab("Achievement", row =>
        {
            global::Build.Label(row, "Meters");
            global::Build.Label(row, "Reward");
            // The Claim button has no callback, so whoever fills the row has to wire it.
            global::Build.Button(row, "Claim", null, "Claim");
            global::Build.Label(row, "Claimed", "Claimed");
            global::Build.Label(row, "Locked", "Locked");
        });
        return screen;
    }
}
