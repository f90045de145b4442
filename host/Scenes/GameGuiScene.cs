using UnityEngine;
using UnityEngine.UI;

// The additive "GameGUI" scene of a single-player ride: GUIGame on "Canvas" with its HUD, pause, meters,
// after-screen and last-save screens.
public static class GameGuiScene
{
    public static void Create()
    {
        var canvas = Build.Node("Canvas");
        Build.ScreenCanvas(canvas);
        var gui = canvas.AddComponent<GUIGame>();
        gui.myRaycaster = canvas.AddComponent<GraphicRaycaster>();
        Hud(canvas, gui);
        Pause(canvas, gui);
        Meters(canvas, gui);
        After(canvas, gui);
        LastSave(canvas, gui);
    }

    static void Hud(GameObject canvas, GUIGame gui)
    {
        var hud = Build.Node("Hud", canvas);
        gui.hudScreen = Build.Group(hud, 0f);
        gui.pauseButton = Build.Button(hud, "PauseButton", gui.ExecutePauseButton, "PAUSE");

        var paint = Build.Node("Paint", hud);
        gui.paintRectTransform = (RectTransform)paint.transform;
        gui.paintLinesRectTransform = new RectTransform[3];
        for (int i = 0; i < 3; i++) gui.paintLinesRectTransform[i] = (RectTransform)Build.Node("Goal" + (i + 1), paint).transform;
        gui.paintText = Build.Label(paint, "Value");
        var damage = Build.Node("Damage", hud);
        gui.healthRectTransform = (RectTransform)damage.transform;
        gui.healthText = Build.Label(damage, "Value");
        gui.healthTextAnimator = gui.healthText.gameObject.AddComponent<Animator>();

        gui.tapToRideObject = Build.Label(hud, "TapToRide", "TAP TO RIDE").gameObject;
        gui.outOfGasObject = Build.Label(hud, "OutOfFuel", "OUT OF FUEL").gameObject;
        var finishNow = Build.Button(hud, "FinishNowButton", gui.ExecuteFinishNow, "FINISH NOW");
        finishNow.gameObject.SetActive(false);
        gui.finishNowButtonObject = finishNow.gameObject;
        gui.finishNowAnimation = finishNow.GetComponent<Animator>();

        // The goal reached during the ride: one panel, shown when its star pops.
        gui.uiRewardsGame = Build.Node("Goal", hud).AddComponent<UiRewards>();
        var reward = Build.Node("Reward", gui.uiRewardsGame.gameObject, false);
        reward.AddComponent<Animator>();
        Build.Node("StarOutline", reward);
        var panel = Build.Node("Panel", reward);
        Build.Label(panel, "Description");
        Build.Label(panel, "CoinValue");
        Build.Label(panel, "BlueprintValue");
        Build.Picture(panel, "Car");
        Build.Label(panel, "TextPercent");
        gui.uiRewardsGame.rewards.Add(reward);

        var powerUp = Build.Node("PowerUp", hud).AddComponent<UiPowerUp>();
        powerUp.isMultiplayer = false;
        powerUp.container = Build.Node("Slot", powerUp.gameObject);
        powerUp.icon = Build.Picture(powerUp.container, "Icon");
        powerUp.timeLabel = Build.Label(powerUp.container, "Time");
    }

    static void Pause(GameObject canvas, GUIGame gui)
    {
        var pause = Build.Node("Pause", canvas, false);
        gui.pauseScreen = Build.Group(pause);
        Build.Label(pause, "Title", "PAUSED");
        gui.toggleSound = Option(pause, "Sound", "SOUND", gui.OptionsOnToggleValueChangedSound);
        gui.toggleMusic = Option(pause, "Music", "MUSIC", gui.OptionsOnToggleValueChangedMusic);
        gui.toggleZoomSize = Option(pause, "Zoom", "BIG ZOOM", gui.OptionsOnToggleValueChangedZoomSize);
        gui.resumeButton = Build.Button(pause, "ResumeButton", gui.ExecuteResumeButton, "RESUME").gameObject;
        Build.Button(pause, "QuitButton", gui.ExecuteQuitButton, "QUIT");
    }

    static Toggle Option(GameObject parent, string name, string label, UnityEngine.Events.UnityAction onChanged)
    {
        var toggle = Build.Toggle(parent, name, on => onChanged());
        Build.Label(toggle.gameObject, "Text", label);
        return toggle;
    }

    static void Meters(GameObject canvas, GUIGame gui)
    {
        var meters = Build.Node("Meters", canvas, false);
        gui.metersScreen = Build.Group(meters);
        var screen = meters.AddComponent<UiScreenMeters>();
        screen.metersText = Build.Label(meters, "Ride");
        screen.totalMetersText = Build.Label(meters, "Total");
        screen.dailyTaskText = Build.Label(meters, "DailyTask");
    }

    static void After(GameObject canvas, GUIGame gui)
    {
        var after = Build.Node("After", canvas, false);
        gui.afterScreen = Build.Group(after);

        var bar = Build.Node("MainBar", after).AddComponent<UiMainBar>();
        bar.buttonBattery = Build.Button(bar.gameObject, "Battery", bar.ExecuteButtonBattery);
        bar.batteryValue = Build.Label(bar.buttonBattery.gameObject, "Value");
        bar.batteryTime = Build.Label(bar.buttonBattery.gameObject, "Time");
        bar.coinsText = Build.Label(Build.Button(bar.gameObject, "Coins", bar.ExecuteButtonCoins).gameObject, "Value");
        bar.blueprintsText = Build.Label(bar.gameObject, "Blueprints");
        gui.uiMainBar = bar;

        gui.infoCoinsText = Build.Label(after, "Coins", "+0");
        gui.infoBlueprintsText = Build.Label(after, "Blueprints", "+0");

        // The goals of the level with the painted percent, revealed one by one.
        var goals = Build.Node("Goals", after).AddComponent<UiRewards>();
        goals.sliderLabel = Build.Label(goals.gameObject, "Painted");
        for (int i = 0; i < 3; i++) goals.rewards.Add(Goal(Build.Node("Goal" + (i + 1), goals.gameObject)));
        gui.uiRewardsMenu = goals;

        var car = Build.Node("CarForSale", after, false);
        gui.carObject = car;
        gui.carName = Build.Label(car, "Name");
        gui.carEngine = Build.Label(car, "Engine");
        gui.carPrice = Build.Label(car, "Price");
        gui.carRareObject = Build.Label(car, "Rare", "RARE").gameObject;
        gui.carContentUnlocked = Build.Node("Unlocked", car);
        Build.Button(car, "StoreButton", gui.ExecuteCarStoreButton, "TO THE STORE");

        // The ride's message and the buttons: they fade in once the payout is counted.
        var result = Build.Node("Result", after);
        gui.canvasGroupObject = result;
        gui.canvasGroup = gui.buttonsCanvasGroup = Build.Group(result, 0f);
        gui.rideText = Build.Label(result, "Message");
        gui.menuButton = Build.Button(result, "MenuButton", gui.ExecuteMenuButton, "MENU");
        gui.shareButton = Build.Button(result, "ShareButton", gui.ExecuteShareButton);
        gui.shareText = Build.Label(gui.shareButton.gameObject, "Text", "SHARE");
    }

    // One goal of the after-screen and the last-save screen: the reward (coins, blueprints or a
    // description), the percent to paint, and the animated parts the code switches.
    static GameObject Goal(GameObject goal)
    {
        goal.AddComponent<Animator>();
        Build.Node("StarOutline", goal);
        Build.Node("StarOutlineMap", goal, false);
        Build.Label(Build.Node("Layout", goal), "CoinValue");
        Build.Label(Build.Node("LayoutBlueprint", goal), "Value");
        Build.Picture(goal, "Car");
        Build.Label(goal, "Description");
        Build.Label(goal, "TextPercent");
        Build.Node("AnimatedLock", goal, false);
        Build.Node("FreeLastSaveAnimation", goal, false);
        return goal;
    }

    // Shown when the fuel runs out: continue for coins (or with a free save), for a video, or give up.
    // Its two panels fade in and out on the screen's "FadeIn" and "FadeOut" triggers.
    static void LastSave(GameObject canvas, GUIGame gui)
    {
        var root = Build.Node("LastSave", canvas);
        Build.Group(root);
        var screen = root.AddComponent<UiScreenLastSave>();
        var panel = Build.Node("Panel", root);
        var video = Build.Node("Bg2", root);
        screen.animators = new[] { Faded(panel), Faded(video) };

        Build.Label(panel, "Title", "OUT OF FUEL");
        screen.totalCoinsText = Build.Label(panel, "Coins");
        screen.BuyLabel = Build.Button(panel, "BuyButton", screen.LastSaveWithCoins, "CONTINUE").gameObject;
        screen.PriceLabel = Build.Node("Price", panel);
        screen.priceText = Build.Label(screen.PriceLabel, "Value");
        screen.FreeLabel = Build.Button(panel, "FreeButton", screen.FreeLastSave, "FREE SAVE").gameObject;
        screen.remainingFreeText = Build.Label(screen.FreeLabel, "Remaining");
        screen.countdownLabel = Build.Label(panel, "Countdown");
        screen.giveUpButton = Build.Button(panel, "GiveUpButton", screen.ContinueWithoutLastSave);
        screen.giveUpLabel = Build.Label(screen.giveUpButton.gameObject, "Text", "GIVE UP");
        screen.uiRewards = Build.Node("Goals", panel).AddComponent<UiRewards>();
        screen.uiRewards.prefab = Build.Prefab("Goal", goal => Goal(goal));

        var watch = Build.Button(video, "VideoButton", screen.LastSaveWithVideo);
        screen.textWatchVideo = Build.Label(watch.gameObject, "Text", "WATCH VIDEO");
        screen.textRefillFuel = Build.Label(video, "Fuel", "REFILL FUEL");
        gui.uiScreenLastSave = screen;
    }

    static Animator Faded(GameObject panel)
    {
        var group = Build.Group(panel, 0f);
        group.interactable = false;
        group.blocksRaycasts = false;
        panel.AddComponent<UiCanvasGroupFader>();
        return Build.Animated(panel, "FadeIn", 0f, "Show", "FadeOut", 0f, "Hide");
    }
}
