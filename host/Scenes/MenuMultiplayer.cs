/*
 * Builds the menu's three multiplayer screens in code under the given canvas and stores their
 * controllers on the UiManagerMenu, which switches between them. Each screen method first adds its
 * controller component, then fills that component's fields with labels, buttons, pictures and
 * child nodes made by the shared Build helpers, so the controller is handed every reference
 * instead of searching for its children. The small helpers Tab, Fader, QuickPopUp, Line and Crowns
 * are shared by the hub, the results and the leagues. Line also builds the full board's row
 * prefab. Results copies manager.uiMainBar at call time, so the bar must be assigned before Build
 * runs.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The menu's multiplayer screens, built into the Menu scene's canvas: the hub ("Multiplayer"), the results
// of a match ("Results") and the leagues ("Leaderboards"). The manager's main bar must be set before.
public static class MenuMultiplayer
{
    /// <summary>
    /// Appended to the hub's UiNews list by AddRange each time Hub runs. readonly fixes only the
    /// array reference, so other code can still overwrite its three elements before that.
    /// </summary>
    public static readonly string[] News = { "NEWS 1", "NEWS 2", "NEWS 3" };
    /// <summary>
    /// Appended to UiTips.localizedTips in Hub, five entries in this order. AddRange needs the
    /// component to have created its list already; a null list would throw inside Hub.
    /// </summary>
    public static readonly string[] Tips = { "TIP 1", "TIP 2", "TIP 3", "TIP 4", "TIP 5" };

    /// <summary>
    /// Order matters here: Results reads manager.uiMainBar as it stands at this moment, so calling
    /// Build before the bar is set leaves the results screen holding null. The three screens do not
    /// depend on each other, and each adds one root child to the canvas.
    /// </summary>
    public static void Build(GameObject canvas, UiManagerMenu manager)
    {
        manager.uiScreenMpMain = Hub(canvas);
        manager.uiScreenMpAfter = Results(canvas, manager.uiMainBar);
        manager.uiScreenMpLeaderboard = Leaderboards(canvas);
    }

    // The hub: the nickname, the car, Play, the two small leaderboards or the news and tips, Everyplay and
    // the banners.
    static UiScreenMpMain Hub(GameObject canvas)
    {
        // The root gets Node's false flag, like the Results and Leaderboards roots. The controller
        // is added next, before any button, because every callback below is bound to one of its
        // methods.
        var go = global::Build.Node("Multiplayer", canvas, false);
        var screen = go.AddComponent<UiScreenMpMain>();
        screen.playButton = global::Build.Button(go, "Play", screen.ExecuteMPButton, "PLAY");

        // The end-edit callback drops the entered string and only calls OnNameInputEndEdit, so
        // that method has to read the text from nameInputField. The field's textComponent is then
        // pointed at a new child label.
        screen.nameInputField = global::Build.Field(go, "Nickname", name => screen.OnNameInputEndEdit());
        screen.nameInputField.textComponent = global::Build.Label(screen.nameInputField.gameObject, "Text");
        screen.nickNameNotification = global::Build.Label(go, "NicknameHint", "Choose your nickname!").gameObject;
        global::Build.Label(go, "Online", "Players online:");
        screen.peopleOnline = global::Build.Label(go, "PlayersOnline");

        // The arrow buttons are bound to the selector's own methods, not the hub's. The hub only
        // receives the finished selector through uiCarSelector.
        var car = global::Build.Node("Car", go).AddComponent<UiCarSelector>();
        car.carImage = global::Build.Picture(car.gameObject, "Picture");
        car.carName = global::Build.Label(car.gameObject, "Name");
        car.buttonLeft = global::Build.Button(car.gameObject, "Left", car.ExecuteButtonLeft, "<");
        car.buttonRight = global::Build.Button(car.gameObject, "Right", car.ExecuteButtonRight, ">");
        screen.uiCarSelector = car;

        var everyplay = global::Build.Button(go, "Everyplay", screen.ExecuteButtonEveryplay, "Record my matches");
        screen.everyplayObject = everyplay.gameObject;
        // The chained assignment makes the button's own Image its target graphic and hands that
        // same Image to the screen as the background. The two colours set below are bright green
        // for on and mid grey, 0.5 on every channel, for off.
        screen.everyplayeBackground = everyplay.image = everyplay.GetComponent<Image>();
        screen.everyplayOnOffText = global::Build.Label(everyplay.gameObject, "State");
        screen.everyplayeColorOn = Color.green;
        screen.everyplayeColorOff = new Color(0.5f, 0.5f, 0.5f);

        // The two pop-ups are built by the same helper and differ only in their node names.
        screen.uiQuickPopUp = QuickPopUp(go, "Message");
        screen.uiQuickPopUpWifiWarning = QuickPopUp(go, "Warning");

        // Both tabs share one ToggleGroup. Tab forwards a change only when a toggle turns on, so
        // picking News runs ExecuteToggleButtonNews once and does not also run the Leaderboards
        // handler for the toggle that switched off.
        var tabs = global::Build.Node("Tabs", go);
        screen.toggleGroup = tabs.AddComponent<ToggleGroup>();
        screen.toggleLeaderboards = Tab(tabs, "Leaderboards", screen.toggleGroup, screen.ExecuteToggleButtonLeaderboards);
        screen.toggleNews = Tab(tabs, "News", screen.toggleGroup, screen.ExecuteToggleButtonNews);

        // The leagues block and the news block each get their own fader component, so the hub can
        // show and hide each one separately.
        var leagues = global::Build.Node("Leagues", go);
        screen.leaderboardsFader = Fader(leagues);
        screen.leaderboardController = leagues.AddComponent<UiLeaderboardControllerMini>();
        // Each panel is a button that covers the whole board. The lambdas pass true for the common
        // league and false for the special one, and that flag is all ExecuteButtonLeaderboardPanel
        // gets to tell them apart.
        screen.leaderboardController.panelCommon = MiniBoard(leagues, "Common", "Common league", () => screen.ExecuteButtonLeaderboardPanel(true));
        screen.leaderboardController.panelSpecial = MiniBoard(leagues, "Special", "Special league", () => screen.ExecuteButtonLeaderboardPanel(false));

        var news = global::Build.Node("NewsAndTips", go);
        screen.newsFader = Fader(news);
        screen.uiNews = news.AddComponent<UiNews>();
        screen.uiNews.text = global::Build.Label(news, "News");
        screen.uiNews.localizedNews.AddRange(News);
        screen.tips = news.AddComponent<UiTips>();
        screen.tips.text = global::Build.Label(news, "Tip");
        screen.tips.buttonLeft = global::Build.Button(news, "PreviousTip", screen.tips.ExecuteButtonLeft, "<");
        screen.tips.buttonRight = global::Build.Button(news, "NextTip", screen.tips.ExecuteButtonRight, ">");
        screen.tips.localizedTips.AddRange(Tips);
        // A plain white colour is handed to the tips component as its default button colour.
        screen.tips.defaultButtonColor = Color.white;

        // The sale, best-deal and singleplayer banners are built and then deactivated. Their
        // fields hold GameObjects rather than Buttons, so the screen can call SetActive on them
        // directly.
        screen.inApp1SaleBanner = global::Build.Button(go, "SaleBanner", screen.ExecuteButtonInApp1SalePopUp, "Coin sale!").gameObject;
        screen.inApp1SaleTime = global::Build.Label(screen.inApp1SaleBanner, "Time");
        screen.inApp1SaleBanner.SetActive(false);
        screen.bestDealBanner = global::Build.Button(go, "BestDeal", screen.ExecuteButtonBestDealBanner, "Best deal!").gameObject;
        screen.bestDealBanner.SetActive(false);
        var single = global::Build.Button(go, "Singleplayer", screen.ExecuteButtonSingleplayer, "Your batteries are full: ride alone!");
        screen.singleplayerBanner = single.gameObject;
        screen.singleplayerBannerText = global::Build.Label(single.gameObject, "Batteries");
        // The animator is looked up on the banner's own object, not added here.
        screen.singleplayerAnimator = single.GetComponent<Animator>();
        screen.singleplayerBanner.SetActive(false);
        return screen;
    }

    // A small league board: its round countdown, the top rows (the player's row in the last one when
    // below) and the button to the league.
    static UiLeaderboardControllerMini.Panel MiniBoard(GameObject parent, string name, string title, UnityAction open)
    {
        // The whole board is one button with no caption, so a click anywhere on it calls open. The
        // title is a separate child label.
        var go = global::Build.Button(parent, name, open).gameObject;
        global::Build.Label(go, "Title", title);
        var panel = new UiLeaderboardControllerMini.Panel();
        panel.timeText = global::Build.Label(go, "Time");
        panel.loading = global::Build.Label(go, "Loading", "Loading...").gameObject;
        // Four rows, named Row1 to Row4. The loop reads the count from the array length, so
        // changing the 4 resizes the board with no other edit.
        panel.lines = new UiLeaderboardLine[4];
        for (int i = 0; i < panel.lines.Length; i++) panel.lines[i] = Line(global::Build.Node("Row" + (i + 1), go));
        return panel;
    }

    // The results: the first panel credits the match's coins and blueprints (doubled for a video), the
    // second reveals the teams' paint, the headline and the trophies, with the map snapshot.
    static UiScreenMpAfter Results(GameObject canvas, UiMainBar bar)
    {
        var go = global::Build.Node("Results", canvas, false);
        var screen = go.AddComponent<UiScreenMpAfter>();
        // Keeps the shared top bar from the manager. This is the reason Build needs uiMainBar
        // assigned first.
        screen.uiMainBar = bar;
        global::Build.Label(go, "Online", "Players online:");
        screen.peopleOnline = global::Build.Label(go, "PlayersOnline");

        // The rewards panel is made with Node's default flag, while after2 below passes false, as
        // the screen roots do.
        screen.after1 = global::Build.Node("Rewards", go);
        screen.inGameCoins = global::Build.Node("Coins", screen.after1);
        // Bare Animators are added to the coins and blueprints blocks, with no controller assigned
        // here.
        screen.animatorInGameCoins = screen.inGameCoins.AddComponent<Animator>();
        global::Build.Label(screen.inGameCoins, "Title", "Coins");
        screen.infoCoinsText = global::Build.Label(screen.inGameCoins, "Value");
        screen.inGameBlueprints = global::Build.Node("Blueprints", screen.after1);
        screen.animatorInGameBlueprints = screen.inGameBlueprints.AddComponent<Animator>();
        global::Build.Label(screen.inGameBlueprints, "Title", "Blueprints");
        screen.infoBlueprintsText = global::Build.Label(screen.inGameBlueprints, "Value");
        var buttons = global::Build.Node("Buttons", screen.after1);
        // The canvas group on the two buttons is stored on its own, so the screen gets a handle on
        // the pair as a whole.
        screen.after1ButtonsCanvas = global::Build.Group(buttons);
        screen.buttonDoubleRewards = global::Build.Button(buttons, "Double", screen.ExecuteButtonDoubleRewards, "DOUBLE FOR A VIDEO");
        screen.noThanksButton = global::Build.Button(buttons, "NoThanks", screen.ExecuteButtonNoThanks, "NO THANKS");

        screen.after2 = global::Build.Node("Result", go, false);
        var result = screen.after2;
        screen.rideText = global::Build.Label(result, "Ride");
        // Yours and Theirs are built by the same Team method and differ only in their node names.
        screen.teamContainer1 = Team(result, "Yours");
        screen.teamContainer2 = Team(result, "Theirs");
        // Two empty transforms are passed to the screen as anchor points. The three headline
        // labels below all start with the default flag.
        screen.headlinePlaceholderLeft = global::Build.Node("Left", result).transform;
        screen.headlinePlaceholderRight = global::Build.Node("Right", result).transform;
        screen.headlineWinner = global::Build.Label(result, "Winners", "WINNERS").gameObject;
        screen.headlineLoser = global::Build.Label(result, "Losers", "LOSERS").gameObject;
        screen.headlineDraw = global::Build.Label(result, "Draw", "DRAW").gameObject;
        screen.headlineWinnerParticle = global::Build.Node("WinnersParticles", result, false);
        screen.headlineLoserParticle = global::Build.Node("LosersParticles", result, false);
        // A RawImage is used here because it shows a Texture directly, whereas Image needs a
        // Sprite.
        screen.snapshotImage = global::Build.Node("Snapshot", result).AddComponent<RawImage>();
        screen.snapshotFlash = global::Build.Picture(result, "Flash");
        // The share button gets no caption; its text is a separate label stored as shareText.
        var share = global::Build.Button(result, "Share", screen.ExecuteButtonShare);
        screen.shareButton = share;
        screen.shareText = global::Build.Label(share.gameObject, "Text", "SHARE");
        screen.everyplayObject = global::Build.Button(result, "Replay", screen.ExecuteButtonEveryplay, "WATCH REPLAY").gameObject;
        var next = global::Build.Node("Buttons", result);
        // The fader's object holds the Next button, so fading it affects that button.
        screen.buttonsFader = Fader(next);
        screen.nextButton = global::Build.Button(next, "Next", screen.ExecuteNextButton, "NEXT");
        return screen;
    }

    // One team of the results: both players (car, lights, nickname, crown, "left the game"), the paint and
    // the trophy cup.
    static UiMpAfterTeamContainer Team(GameObject parent, string name)
    {
        var go = global::Build.Node(name, parent);
        var team = go.AddComponent<UiMpAfterTeamContainer>();
        team.paintText = global::Build.Label(go, "Paint");
        var cup = global::Build.Node("Trophies", go);
        team.cupAnimator = cup.AddComponent<Animator>();
        team.cupText = global::Build.Label(cup, "Value");
        // Each particle system sits on a node made with Node's false flag.
        team.winnersCupParticle = global::Build.Node("Won", cup, false).AddComponent<ParticleSystem>();
        team.losersCupParticle = global::Build.Node("Lost", cup, false).AddComponent<ParticleSystem>();
        // Player1 and Player2 are built the same way. Only the assignment depends on i: i == 1
        // fills the fields ending in 1, and i == 2 fills those ending in 2.
        for (int i = 1; i <= 2; i++)
        {
            var player = global::Build.Node("Player" + i, go);
            var carImage = global::Build.Picture(player, "Car");
            // The two lights are children of the car picture, so they move with it.
            var light1 = global::Build.Node("Light1", carImage.gameObject, false);
            var light2 = global::Build.Node("Light2", carImage.gameObject, false);
            var nick = global::Build.Label(player, "Name");
            // Both the "left the game" label and the crown are deactivated as soon as they are
            // built.
            var left = global::Build.Label(player, "Left", "LEFT THE GAME").gameObject;
            left.SetActive(false);
            var crown = global::Build.Picture(player, "Crown");
            crown.gameObject.SetActive(false);
            if (i == 1)
            {
                team.carImage1 = carImage; team.carImage1Light1 = light1; team.carImage1Light2 = light2;
                team.nick1 = nick; team.disconnect1 = left; team.crownImage1 = crown;
            }
            else
            {
                team.carImage2 = carImage; team.carImage2Light1 = light1; team.carImage2Light2 = light2;
                team.nick2 = nick; team.disconnect2 = left; team.crownImage2 = crown;
            }
        }
        // Each team gets its own array from Crowns, which loads the sprites again. Resources.Load
        // returns null for a missing asset, so a missing crown leaves a null entry rather than
        // throwing here.
        team.crownSprites = Crowns();
        return team;
    }

    // The leagues: a tab for each of the three, the round countdown, the players count, the rows and the
    // reward tiers.
    static UiScreenMpLeaderboard Leaderboards(GameObject canvas)
    {
        var go = global::Build.Node("Leaderboards", canvas, false);
        var screen = go.AddComponent<UiScreenMpLeaderboard>();
        var tabs = global::Build.Node("Tabs", go);
        screen.toggleGroup = tabs.AddComponent<ToggleGroup>();
        // Three tabs in one group. As on the hub, only the toggle that turns on calls its handler.
        screen.toggleCommon = Tab(tabs, "Common", screen.toggleGroup, screen.ExecuteButtonLeaderboardCommon);
        screen.toggleSpecial = Tab(tabs, "Special", screen.toggleGroup, screen.ExecuteButtonLeaderboardSpecial);
        screen.toggleLegendary = Tab(tabs, "Legendary", screen.toggleGroup, screen.ExecuteButtonLeaderboardLegendary);
        // Only the common and special tabs get a NEW label; the legendary tab has none.
        screen.notificationIconCommon = global::Build.Label(screen.toggleCommon.gameObject, "New", "NEW").gameObject;
        screen.notificationIconSpecial = global::Build.Label(screen.toggleSpecial.gameObject, "New", "NEW").gameObject;

        var board = global::Build.Node("Board", go);
        screen.leaderboardFader = Fader(board);
        screen.leaderboardName = global::Build.Label(board, "Title");
        screen.timer = global::Build.Label(board, "Time");
        global::Build.Label(screen.timer.gameObject, "Title", "Round ends in");
        global::Build.Label(board, "Players", "Players:");
        screen.leaderboardPeopleCount = global::Build.Label(board, "PlayersCount");

        var list = board.AddComponent<UiLeaderboardController>();
        // The cast needs the node's transform to be a RectTransform, as it is for UI objects under
        // a canvas; anything else throws InvalidCastException.
        list.viewport = (RectTransform)global::Build.Node("View", board).transform;
        list.content = global::Build.Node("Rows", list.viewport.gameObject);
        list.contentGrid = list.content.AddComponent<GridLayoutGroup>();
        list.loading = global::Build.Label(board, "Loading", "Loading...").gameObject;
        // The ScrollRect lives on the viewport and scrolls the Rows node. The snap component is
        // handed that same ScrollRect.
        var scroll = list.viewport.gameObject.AddComponent<ScrollRect>();
        scroll.content = (RectTransform)list.content.transform;
        list.scrollRectSnap = list.viewport.gameObject.AddComponent<UiScrollRectSnap>();
        list.scrollRectSnap.scrollRect = scroll;
        // The row prefab reuses Line, so the full board's rows have the same parts as the mini
        // boards' rows. GetComponent picks up the UiLeaderboardLine that Line added.
        list.uiLeaderboardLinePrefab = global::Build.Prefab("Row", go2 => Line(go2)).GetComponent<UiLeaderboardLine>();
        // The separator prefab is only a "..." label. It has no component of its own.
        list.leaderboardSeparatorPrefab = global::Build.Prefab("Separator", go2 => global::Build.Label(go2, "Text", "..."));
        screen.leaderboardController = list;

        // The tier controller puts tiers under its own transform, the Rewards node inside the
        // board.
        var tiers = global::Build.Node("Rewards", board).AddComponent<UiTierRewardController>();
        tiers.content = tiers.transform;
        tiers.tierRewardPrefab = global::Build.Prefab("Tier", Tier).GetComponent<UiTierReward>();
        screen.tierRewardController = tiers;

        // Stored as a GameObject, so the screen can only show or hide it.
        screen.nextButtonObject = global::Build.Button(go, "Next", screen.ExecuteNextButton, "NEXT").gameObject;
        return screen;
    }

    // A row of a board: rank, car, nickname, trophies, the rank move of the player's own row, the stripe
    // and the crown of the legendary top three.
    static UiLeaderboardLine Line(GameObject go)
    {
        var line = go.AddComponent<UiLeaderboardLine>();
        // Every row part gets a fixed child name. The stripe and the two rank-move nodes are made
        // with Node's false flag, and the crown is deactivated below.
        line.background = global::Build.Node("Stripe", go, false);
        line.rank = global::Build.Label(go, "Rank");
        line.carImage = global::Build.Picture(go, "Car");
        line.name = global::Build.Label(go, "Name");
        line.cupsText = global::Build.Label(go, "Trophies");
        line.rankMovePositive = global::Build.Node("Up", go, false);
        line.rankMovePositiveValue = global::Build.Label(line.rankMovePositive, "Value");
        line.rankMoveNegative = global::Build.Node("Down", go, false);
        line.rankMoveNegativeValue = global::Build.Label(line.rankMoveNegative, "Value");
        line.crownSprite = global::Build.Picture(go, "Crown");
        line.crownSprite.gameObject.SetActive(false);
        // The same gold, (1, 0.8, 0), that the top bar uses for coins. Here it is given to the row
        // as colorMyName.
        line.colorMyName = new Color(1f, 0.8f, 0f);
        line.crowns = Crowns();
        return line;
    }

    // A reward tier, with the parts UiTierReward finds under "Content" by name; a reward's part shows when
    // the tier is set up with it.
    static void Tier(GameObject go)
    {
        // The Image and the UiTierReward sit on the tier's root. Every other part sits under
        // Content, and the child names are the lookup keys, so renaming one breaks the tier's
        // search.
        go.AddComponent<Image>();
        go.AddComponent<UiTierReward>();
        var content = global::Build.Node("Content", go);
        global::Build.Group(content);
        global::Build.Label(content, "Rank");
        global::Build.Label(content, "TierRanks");
        global::Build.Label(content, "NoReward", "No reward").gameObject.SetActive(false);
        // Each reward kind is a node made with Node's false flag that holds one child. Coins and
        // blueprints get a RewardValue label, the two battery kinds a Text label, and the two car
        // kinds a Car picture.
        foreach (var reward in new[] { "RewardCoins", "RewardBlueprints" })
            global::Build.Label(global::Build.Node(reward, content, false), "RewardValue");
        foreach (var reward in new[] { "RewardBattery", "RewardBatteryRefill" })
            global::Build.Label(global::Build.Node(reward, content, false), "Text");
        foreach (var reward in new[] { "RewardCar", "RewardCarSkin" })
            global::Build.Picture(global::Build.Node(reward, content, false), "Car");
        global::Build.Label(content, "RewardUnlockNextCar", "Next car unlocked").gameObject.SetActive(false);
        // Index order sets the names: i = 0 gives RewardCrown1 with "Gold crown", and i = 2 gives
        // RewardCrown3 with "Bronze crown".
        string[] crowns = { "Gold", "Silver", "Bronze" };
        for (int i = 0; i < crowns.Length; i++)
            global::Build.Label(content, "RewardCrown" + (i + 1), crowns[i] + " crown").gameObject.SetActive(false);
    }

    static Toggle Tab(GameObject tabs, string name, ToggleGroup group, UnityAction select)
    {
        // The on filter matters because a group switch also raises false on the toggle being left.
        // Without it, each tab change would call both handlers.
        var toggle = global::Build.Toggle(tabs, name, on => { if (on) select(); });
        toggle.group = group;
        // The caption is the toggle's node name, so a tab's name is also its visible text.
        global::Build.Label(toggle.gameObject, "Text", name);
        return toggle;
    }

    static UiCanvasGroupFader Fader(GameObject go)
    {
        // The fader's object always gets a canvas group from Build.Group before the fader is
        // added.
        global::Build.Group(go);
        return go.AddComponent<UiCanvasGroupFader>();
    }

    static UiQuickPopUp QuickPopUp(GameObject parent, string name)
    {
        var go = global::Build.Node(name, parent);
        // The parts are passed through Set with string keys rather than assigned to fields, so the
        // compiler cannot check those keys. The chain's result is the pop-up itself, as the return
        // type requires.
        return go.AddComponent<UiQuickPopUp>().Set("text", global::Build.Label(go, "Text")).Set("canvasGroup", global::Build.Group(go, 0f));
    }

    static Sprite[] Crowns()
    {
        // Three sprites, Crown1 to Crown3 in index order, are loaded on every call. Callers each
        // get a new array.
        return new[] { Resources.Load<Sprite>("Crown1"), Resources.Load<Sprite>("Crown2"), Resources.Load<Sprite>("Crown3") };
    }
}
