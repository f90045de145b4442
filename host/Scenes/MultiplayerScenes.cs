using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The multiplayer scenes: "MPLobby" (the server connection, the seats and the power-up shop), the match
// levels that MPLevelSelection names (the single-player city with the match's controllers and spawn
// points) and the additive "MPGameGUI" (the match's HUD).
public static class MultiplayerScenes
{
    public static readonly string[] Levels = { "MPCity", "MPHarbour" };

    public static void Register()
    {
        Engine.RegisterScene("MPLobby", Lobby);
        foreach (var level in Levels) Engine.RegisterScene(level, Level);
        Engine.RegisterScene("MPGameGUI", GameGui);
    }

    // The lobby. PhotonController, MPLoading, MultiplayerSettings and MultiplayerPowerUpManager are found
    // and destroyed by these root names, and the last three go on into the match.
    static void Lobby()
    {
        new GameObject("PhotonController").AddComponent<PhotonController>();
        new GameObject("MPLevelSelection").AddComponent<MPLevelSelection>().Set("multiplayerLevels", Levels);

        var settings = new GameObject("MultiplayerSettings").AddComponent<MultiplayerSettings>();
        settings.levelSettings = new LevelSettings { name = "City", resourceName = Levels[0], coinsCount = 6, fuelCanistersCount = 3 };

        var loading = Build.Node("MPLoading").AddComponent<MPLoading>();
        Build.ScreenCanvas(loading.gameObject);
        var background = loading.gameObject.AddComponent<Image>();
        var text = Build.Label(loading.gameObject, "Text", "Loading...");
        background.enabled = text.enabled = false;
        loading.Set("bgImage", background).Set("loadingText", text);

        var canvas = Build.Node("Lobby");
        Build.ScreenCanvas(canvas);
        canvas.AddComponent<GraphicRaycaster>();
        var lobby = new GameObject("LobbyController").AddComponent<LobbyController>();
        lobby.uiMainBar = Bar(canvas);
        lobby.countdownText = Build.Label(canvas, "Countdown");
        // Seats 0 and 1 are team 1, seats 2 and 3 team 2.
        var teams = new[] { Build.Node("Team1", canvas), Build.Node("Team2", canvas) };
        lobby.seats = new LobbyController.Seat[4];
        for (int i = 0; i < 4; i++)
        {
            var seat = Build.Node("Seat" + (i % 2 + 1), teams[i / 2]);
            lobby.seats[i] = new LobbyController.Seat { nickname = Build.Label(seat, "Name"), car = Build.Picture(seat, "Car") };
        }

        lobby.powerUpPanel = Build.Node("PowerUps", canvas);
        Build.Label(lobby.powerUpPanel, "Title", "Power-ups for your team");
        lobby.powerUpPrice = Build.Label(lobby.powerUpPanel, "Price");
        var shop = new GameObject("MultiplayerPowerUpManager").AddComponent<MultiplayerPowerUpManager>();
        shop.puParent = (RectTransform)Build.Node("List", lobby.powerUpPanel).transform;
        shop.enemyPuParent = (RectTransform)Build.Node("Theirs", lobby.powerUpPanel).transform;
        shop.itemPrefab = Build.Prefab("PowerUp", PowerUpItem).GetComponent<LobbyPuListItem>();
        shop.powerUpGroups = new List<MultiplayerPowerUpManager.PowerUpPair>();
        for (int i = 0; i < (int)PowerUpType.Count; i += 2)
            shop.powerUpGroups.Add(new MultiplayerPowerUpManager.PowerUpPair { pu1 = (PowerUpType)i, pu2 = (PowerUpType)(i + 1) });
    }

    // The top bar of the lobby: coins, blueprints and the way back to the hub.
    static UiMainBar Bar(GameObject canvas)
    {
        var bar = Build.Node("Bar", canvas).AddComponent<UiMainBar>();
        bar.canvasGroup = Build.Group(bar.gameObject);
        bar.coinsText = Build.Label(bar.gameObject, "Coins");
        bar.blueprintsText = Build.Label(bar.gameObject, "Blueprints");
        bar.buttonBack = Build.Button(bar.gameObject, "Back", bar.ExecuteButtonBack, "BACK").gameObject;
        return bar;
    }

    // One power-up of the shop: its icon (one for each power-up type), price, buy button and bought mark.
    static void PowerUpItem(GameObject go)
    {
        var item = go.AddComponent<LobbyPuListItem>();
        item.animator = go.AddComponent<Animator>();
        item.icon = Build.Picture(go, "Icon");
        item.icons = new Sprite[(int)PowerUpType.Count];
        for (int i = 0; i < item.icons.Length; i++) item.icons[i] = Resources.Load<Sprite>("PowerUps/" + (PowerUpType)i);
        item.priceText = Build.Label(go, "Price");
        item.boughtObject = Build.Label(go, "Bought", "BOUGHT").gameObject;
        item.boughtObject.SetActive(false);
        item.BuyButton = Build.Button(go, "Buy", null, "BUY");
    }

    // A match level: the shared city with the match's route controller, the spawn points "MPSpawn0".."MPSpawn3"
    // (seats 0 and 1 for team 1 at the south edge, facing north; 2 and 3 for team 2 at the north edge) and
    // the networked car under each car's resource name.
    static void Level()
    {
        LevelScenes.RegisterCars(NetworkedCar);

        var city = new GameObject("City");
        LevelScenes.BuildCity<MultiplayerRouteController>(city, 1);
        new GameObject("MultiplayerController").AddComponent<MultiplayerController>();

        float edge = LevelScenes.CityHalfSize - 2f;
        var spawns = new[] { new Vector3(-1f, 0f, -edge), new Vector3(-4f, 0f, -edge), new Vector3(1f, 0f, edge), new Vector3(4f, 0f, edge) };
        for (int i = 0; i < spawns.Length; i++)
        {
            var spawn = new GameObject("MPSpawn" + i);
            spawn.tag = "MPSpawn" + i;
            spawn.transform.SetParent(city.transform, false);
            spawn.transform.position = spawns[i];
            spawn.transform.rotation = Quaternion.Euler(0f, i < 2 ? 0f : 180f, 0f);
        }
    }

    // The car that PhotonNetwork.Instantiate makes for each player: tagged "Player", so that it collects, on a body
    // that physics moves, with the fuel its card shows.
    static GameObject NetworkedCar(CarSettings settings)
    {
        var car = new GameObject("Car");
        car.tag = "Player";
        car.AddComponent<PhotonView>();
        LevelScenes.CarBody(car, settings);
        return car;
    }

    // The match's HUD: paint share, fuel, damage, the clock and countdown, the revive panel, the running
    // power-ups of both teams and "time is up".
    static void GameGui()
    {
        var canvas = Build.Node("MPGameGui");
        Build.ScreenCanvas(canvas);
        canvas.AddComponent<GraphicRaycaster>();
        var gui = canvas.AddComponent<MPGameGui>();
        gui.Set("countdownText", Build.Label(canvas, "Countdown"));
        gui.Set("gameTimerText", Build.Label(canvas, "Time"));

        var paint = Build.Node("Paint", canvas);
        gui.Set("paintRectTransform", paint.transform)
            .Set("paintProgressBar", Build.Picture(paint, "Bar"))
            .Set("paintLine", Build.Node("Line", paint).transform)
            .Set("paintIconRectTransform", Build.Node("Icon", paint).transform);
        var ours = Build.Label(paint, "Ours");
        var theirs = Build.Label(paint, "Theirs");
        gui.Set("paintText1", ours).Set("paintText2", theirs).Set("paintText1RectTransform", ours.transform).Set("paintText2RectTransform", theirs.transform);

        var fuel = Build.Node("Fuel", canvas);
        gui.Set("fuelSliderContainer", fuel.transform).Set("fuelSlider", Build.Node("Slider", fuel).transform).Set("fuelIcon", Build.Picture(fuel, "Icon"));

        var damage = Build.Node("Damage", canvas);
        var icon = Build.Node("Icon", damage);
        var value = Build.Label(damage, "Value");
        gui.Set("healthRectTransform", damage.transform).Set("healthProgressBar", Build.Picture(damage, "Bar"))
            .Set("healthIconRectTransform", icon.transform).Set("healthIconAnimator", icon.AddComponent<Animator>())
            .Set("healthText", value).Set("healthTextAnimator", value.gameObject.AddComponent<Animator>());

        gui.badInternetConnectionImage = Build.Picture(canvas, "BadConnection");
        gui.badInternetConnectionImage.enabled = false;
        gui.timeIsUpObject = Build.Label(canvas, "TimeIsUp", "TIME IS UP!").gameObject;
        gui.timeIsUpObject.SetActive(false);

        // Two slots for the running power-ups of each team.
        var teams = new[] { Build.Node("OurPowerUps", canvas), Build.Node("TheirPowerUps", canvas) };
        for (int i = 0; i < 4; i++)
        {
            var slot = Build.Node("Slot" + (i % 2 + 1), teams[i / 2]).AddComponent<UiPowerUp>();
            slot.index = i % 2;
            slot.isLocalTeam = i < 2;
            slot.container = Build.Node("PowerUp", slot.gameObject);
            slot.icon = Build.Picture(slot.container, "Icon");
            slot.timeLabel = Build.Label(slot.container, "Time");
        }

        gui.uiRevivePanel = RevivePanel(canvas);
    }

    // The team's revive panel, hidden until a car of the team runs out of fuel: fix your own car or your
    // buddy's for coins.
    static UiRevivePanel RevivePanel(GameObject canvas)
    {
        var panel = Build.Node("Revive", canvas, false).AddComponent<UiRevivePanel>();
        ReviveSide(panel, "your", "You", "Fix your car", panel.RequestExecuteButtonReviveYou, "(X)");
        ReviveSide(panel, "friend", "Buddy", "Fix your buddy's car", panel.RequestExecuteButtonReviveFriend, "(Y)");
        var notification = Build.Node("Notification", panel.gameObject);
        panel.Set("notificationCarImage", Build.Picture(notification, "Car"))
            .Set("notificationText", Build.Label(notification, "Text"))
            .Set("notificationAnimatior", notification.AddComponent<Animator>());
        return panel;
    }

    // One side of the revive panel (its fields start with `side`): the car, the price and the buy button,
    // touch or pad.
    static void ReviveSide(UiRevivePanel panel, string side, string name, string title, UnityAction buy, string padButton)
    {
        var group = Build.Node(name, panel.gameObject);
        Build.Label(group, "Title", title);
        var button = Build.Button(group, "Fix", buy, "FIX");
        panel.Set(side + "Group", Build.Group(group))
            .Set(side + "BuyButton", button)
            .Set(side + "PriceText", Build.Label(button.gameObject, "Price"))
            .Set(side + "CarImage", Build.Picture(group, "Car"))
            .Set(side + "ButtonContent", Build.Node("Touch", button.gameObject))
            .Set(side + "ButtonControllerContent", Build.Label(button.gameObject, "Pad", padButton).gameObject);
    }
}
