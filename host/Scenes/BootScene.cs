using System;
using System.Collections.Generic;
using Brarozo.InAppPurchase;
using UnityEngine;
using UnityEngine.EventSystems;

// The boot scene: the managers that live through every scene load, with the game's settings.
public static class BootScene
{
    public static readonly string[] LevelScenes = { "Level0", "Level1", "Level2", "Level3", "Level4", "Level5", "Level6", "Level7", "Level8", "Level9", "Level10" };

    public static void Build()
    {
        // The preferences register with GameSettings in their Awake, which then loads the save with them.
        foreach (var type in new[] { typeof(CarPreferences), typeof(LevelPreferences), typeof(DailyBonusPreferences) })
            Engine.SetExecutionOrder(type, -300);
        Engine.SetExecutionOrder(typeof(PopupCanvas.StartsHidden), -250);
        Engine.SetExecutionOrder(typeof(GameSettings), -200);

        Kept("EventSystem").AddComponent<EventSystem>();

        var build = Kept("BuildPreferences").AddComponent<BuildPreferences>();
        build.gamePad = true;
        build.overScan = true;
        build.gameObject.AddComponent<OnlineSettings>();

        var settings = Kept("GameSettings");
        var game = settings.AddComponent<GameSettings>();
        game.lastSavePrices = new[] { 50, 100, 200, 400 };
        game.batteryPrices = new[] { 100, 200, 300, 500 };
        game.coinsAtStart = 2000;
        game.maxBatteryAtStart = 8;
        Cars(settings.AddComponent<CarPreferences>());
        Levels(settings.AddComponent<LevelPreferences>());
        DailyBonus(settings.AddComponent<DailyBonusPreferences>());
        Achievements(settings.AddComponent<AchievementsPreferences>());
        DailyTasks(settings.AddComponent<DailyTaskPreferences>());
        settings.AddComponent<Tutorial>();
        settings.AddComponent<InAppSales>();
        settings.AddComponent<RateAppManager>().storeUrl = "https://store.example/app";

        var loader = Kept("UiLoader");
        loader.AddComponent<UiLoader>();
        loader.AddComponent<OverscanManager>();

        var music = Kept("MusicManager").AddComponent<MusicManager>();
        foreach (MusicManager.SoundType type in Enum.GetValues(typeof(MusicManager.SoundType)))
            if (type != MusicManager.SoundType.None)
                music.sounds.Add(new MusicManager.Sound { type = type, audioClip = Resources.Load<AudioClip>("Sounds/" + type) });

        var controller = Kept("Controller");
        controller.AddComponent<PadController>();
        controller.AddComponent<Controller>();

        Kept("AdsController").AddComponent<AdsController>();
        Kept("SocialManager").AddComponent<SocialManager>();
        Kept("MultiplayerData").AddComponent<MultiplayerData>();
        Kept("FontCacheManager").AddComponent<FontCacheManager>();
        Store();

        var canvas = PopupCanvas.Create();
        UnityEngine.Object.DontDestroyOnLoad(canvas);
        controller.GetComponent<Controller>().canvasRootObjects = new List<GameObject> { canvas };
        var days = canvas.GetComponentInChildren<DailyBonusPopup>(true).dayGOs;
        settings.GetComponent<DailyBonusPreferences>().daysTransforms = Array.ConvertAll(days, day => day.transform);
    }

    static GameObject Kept(string name)
    {
        var go = new GameObject(name);
        UnityEngine.Object.DontDestroyOnLoad(go);
        return go;
    }

    static void Cars(CarPreferences cars)
    {
        cars.carSettings = new List<CarSettings>
        {
            Car("Rookie", 0, 0, 0, 0.5f, 0.2f, "1.0"),
            Car("Buggy", 1500, 2500, 5, 0.6f, 0.4f, "1.4"),
            Car("Van", 3000, 5000, 10, 0.7f, 0.5f, "2.0"),
            Car("Pickup", 6000, 9000, 15, 0.8f, 0.6f, "2.5"),
            Car("Taxi", 10000, 15000, 20, 0.9f, 0.8f, "3.0"),
            Car("Monster", 20000, 30000, 30, 1f, 1f, "5.0"),
        };
        cars.carSettings[0].buyOnStart = true;
        cars.carSettings[5].rare = true;
        cars.carSettings[5].crazy = true;
        cars.carSettingsCount = cars.carSettings.Count;
        cars.order = new List<int> { 0, 1, 2, 3, 4, 5 };
    }

    static CarSettings Car(string name, int price, int earlyPrice, int blueprints, float fuel, float stars, string engine)
    {
        var car = new CarSettings
        {
            name = name, resourceName = "Car" + name, coinPrice = price, coinPriceEarlyAccess = earlyPrice,
            blueprintPrice = blueprints, fuelCapacity = fuel, stars = stars, engine = engine,
        };
        for (int i = 1; i <= 2; i++)
            car.skinSettings.Add(new SkinSettings { coinPrice = 200 * i, coinPriceEarlyAccess = 300 * i, blueprintPrice = 2 * i });
        return car;
    }

    // Level 0 is the tutorial; each level's last goal opens the next map, but for level 1. The lobby's banner reads
    // level 4, the after-ride rules level 10.
    static void Levels(LevelPreferences levels)
    {
        var second = new[]
        {
            Goal(Rewards.Blueprint, 30, blueprints: 2), Goal(Rewards.EnergyIncrease, 70), Goal(Rewards.UnlockCarPrice, 40),
            Goal(Rewards.FreeSave, 40), Goal(Rewards.PercentualCoinBonus, 25), Goal(Rewards.EnergyRefill, 40),
            Goal(Rewards.Blueprint, 40, blueprints: 3), Goal(Rewards.UnlockCarPrice, 45), Goal(Rewards.FreeSave, 45),
            Goal(Rewards.Blueprint, 45, blueprints: 5), Goal(Rewards.FreeCar, 50, car: 5),
        };
        levels.levelSettings = new List<LevelSettings>();
        for (int i = 0; i < LevelScenes.Length; i++)
        {
            var size = i < 4 ? LevelSettings.Size.Small : (i < 8 ? LevelSettings.Size.Medium : LevelSettings.Size.Large);
            levels.levelSettings.Add(Level(i, size, Goal(Rewards.Coins, i == 0 ? 10 : 20, coins: 100 + 50 * i), second[i], Goal(Rewards.UnlockMap, i == 0 ? 50 : 60)));
        }
        levels.levelSettings[0].name = "Tutorial";
        // Level 1's battery-slot goal lies above the one that opens the next map (the goals in rising order): it can
        // be left behind, and the lobby's old-levels hint points back to it.
        var goals = levels.levelSettings[1].rewards;
        levels.levelSettings[1].rewards = new[] { goals[0], goals[2], goals[1] };
    }

    static LevelSettings Level(int index, LevelSettings.Size size, params RewardStruct[] goals)
    {
        return new LevelSettings
        {
            name = "Level " + index, resourceName = LevelScenes[index], size = size, inAppKey = "map_" + index,
            rewards = goals, coinsCount = 10, fuelCanistersCount = 5,
        };
    }

    static RewardStruct Goal(Rewards type, float percent, int coins = 0, int blueprints = 0, int car = 0)
    {
        return new RewardStruct { rewardType = type, unlockPercent = percent, coinsReward = coins, blueprintsReward = blueprints, carID = car };
    }

    static void DailyBonus(DailyBonusPreferences bonus)
    {
        bonus.dailyBonusPreferences = new List<DailyBonusPreferences.DailyBonusData>
        {
            Day(Rewards.Coins, 100), Day(Rewards.Blueprint, 2), Day(Rewards.FreeSave, 1),
            Day(Rewards.Coins, 250), Day(Rewards.EnergyIncrease, 1), Day(Rewards.FreeCar, 2),
        };
        // Once the free car is bought, its day gives coins instead.
        bonus.dailyBonusAlternatives = new List<DailyBonusPreferences.DailyBonusData>
        {
            Day(Rewards.none, 0), Day(Rewards.none, 0), Day(Rewards.none, 0),
            Day(Rewards.none, 0), Day(Rewards.none, 0), Day(Rewards.Coins, 1000),
        };
    }

    static DailyBonusPreferences.DailyBonusData Day(Rewards reward, float value)
    {
        return new DailyBonusPreferences.DailyBonusData { reward = reward, value = value, image = Resources.Load<Sprite>("DailyBonus/" + reward) };
    }

    static void Achievements(AchievementsPreferences achievements)
    {
        achievements.achievementSettings = new List<AchievementSettings>
        {
            Achievement(AchievementType.coinUpgrade, 10, 500),
            Achievement(AchievementType.fuelUpgrade, 10, 1000),
            Achievement(AchievementType.paintRequirements, 5, 2000),
            Achievement(AchievementType.unlockMagnet, 1, 3000),
            Achievement(AchievementType.magnetTime, 5, 5000),
            Achievement(AchievementType.lastSaveFuelBonus, 10, 8000),
        };
    }

    static AchievementSettings Achievement(AchievementType type, float value, int meters)
    {
        return new AchievementSettings(type) { value = value, unlockMeters = meters };
    }

    static void DailyTasks(DailyTaskPreferences tasks)
    {
        tasks.generateMetersMin = 500;
        tasks.generateMetersMax = 1500;
        tasks.waitTime = 12;
        tasks.settings = new List<DailyTaskReward>
        {
            new DailyTaskReward { type = DailyTaskRewardType.Coins, rewardValue = 200 },
            new DailyTaskReward { type = DailyTaskRewardType.Blueprints, rewardValue = 2 },
            new DailyTaskReward { type = DailyTaskRewardType.Coins, rewardValue = 300 },
        };
    }

    // The store's products: id, shown price and reward (coins, batteries or the map).
    public static readonly object[] Products =
    {
        "coins_1", "$0.99", 5000,
        "coins_2", "$4.99", 30000,
        "coins_3", "$9.99", 70000,
        "coins_4", "$19.99", 150000,
        "coins_1_sale", "$0.49", 5000,
        "battery_5", "$0.99", 5,
        "battery_20", "$2.99", 20,
        "battery_50", "$4.99", 50,
        "battery_refill", "$0.99", 8,
        "map_1", "$0.99", 1, "map_2", "$0.99", 1, "map_3", "$0.99", 1, "map_4", "$0.99", 1, "map_5", "$0.99", 1,
        "map_6", "$1.99", 1, "map_7", "$1.99", 1, "map_8", "$1.99", 1, "map_9", "$1.99", 1, "map_10", "$1.99", 1,
    };

    static void Store()
    {
        var controller = Kept("BrarozoInAppPurchaseController").AddComponent<PurchaseController>();
        var executor = Kept("BrarozoInAppPurchaseExecutor").AddComponent<PurchaseExecutor>();
        for (int i = 0; i < Products.Length; i += 3)
        {
            controller.purchases.Add(new Purchase { id = (string)Products[i], formattedPrice = (string)Products[i + 1] });
            executor.items.Add(new PurchaseItem { id = (string)Products[i], reward = (int)Products[i + 2] });
        }
    }
}
