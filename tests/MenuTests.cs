/*
 * Each test starts a returning player in the Menu scene, clicks through it by path, and reads the
 * screen dump, the save in GameSettings.data and UiManagerMenu's current screen. Go and InStore
 * bundle the clicks and waits that screens need before the next read: a screen switch takes about
 * 0.3 s, and the car list's scroll takes up to 1.5 s. Expected coins are worked out as the 2,000 a
 * returning player starts with, less the prices shown. In-app buys are checked through the
 * attempts that PurchaseController records, and in these tests none of them grants coins,
 * batteries or maps. Several tests restart the player to show that a change is kept in the save.
 */
using System;
using Brarozo.InAppPurchase;
using UnityEngine;
using Xunit;

// The menu, through the "Menu" scene as the player clicks it: navigation and the bar, options, the daily bonus
// button, achievements, the car store, the in-app stores, the lobby, the map cards, the car sale refusal, the
// coin-pack sale and the pad.
[Collection("engine")]
public class MenuTests
{
    /// <summary>
    /// Path prefixes are joined with a card or button name, as in Cars + "Car1/Info/Unlocked/Buy".
    /// </summary>
    const string Cars = "Menu/StoreCars/Cars/";
    const string Maps = "Menu/Lobby/Maps/List/";
    const string Popups = "PopupCanvas/PopupManager/";

    static GameSettings Settings { get { return Player.Find<GameSettings>(); } }

    static SaveData Data { get { return Settings.data; } }

    /// <summary>
    /// Indexes the car list of whichever GameSettings is current when called.
    /// </summary>
    static CarSettings Car(int index) { return Settings.CarPreferences.carSettings[index]; }

    static UiManagerMenu Manager { get { return Player.Find<UiManagerMenu>(); } }

    // Clicks, then lets the screen switch (0.3 s) or the card's scroll settle.
    static void Go(Player player, string path, float seconds = 0.5f)
    {
        // A click that succeeds returns an empty string; any other reply fails the test at once,
        // at the path that broke.
        Assert.Equal("", player.Do("click " + path));
        // InvariantCulture keeps the decimal point, so 0.5 is sent as "0.5" even where the current
        // culture writes "0,5".
        player.Do("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }

    static Player InStore(Player player, int centredCar)
    {
        Go(player, "Menu/MainMenu/Store");
        // A card already in the centre takes no click: its own buttons do.
        player.Do("click " + Cars + "Car" + centredCar);
        // The wait lets the list scroll the clicked card into the centre before its buttons are
        // used.
        player.Do("wait 1.5");
        return player;
    }

    [Fact]
    public void ScreensSwitchWithABackStackAndTheBarCountsTheSave()
    {
        var player = Player.Returning();
        var screen = player.Screen();
        // The bar formats coins with a thousands separator, so 2000 shows as 2,000.
        Assert.Contains("Menu/Bar/Coins/Value: 2,000", screen);
        Assert.Contains("Menu/Bar/Blueprints/Value: 0", screen);
        Assert.Contains("Menu/Bar/Battery/Value: 8 / 8", screen);

        Go(player, "Menu/MainMenu/Play");
        Assert.Equal(UiManagerMenu.Screens.Lobby, Manager.CurrentScreen);
        Go(player, "Menu/Lobby/Achievements");
        Assert.Contains("Menu/Achievements/Title", player.Screen());
        // Back returns from Achievements to the Lobby it was opened from, not to the main menu.
        Go(player, "Menu/Bar/Back");
        Assert.Equal(UiManagerMenu.Screens.Lobby, Manager.CurrentScreen);
        Go(player, "Menu/Bar/Coins");
        Assert.Contains("Menu/StoreCoins/Title", player.Screen());
        Go(player, "Menu/Bar/Back");
        Go(player, "Menu/Bar/Battery");
        Assert.Equal(UiManagerMenu.Screens.StoreBattery, Manager.CurrentScreen);
        Go(player, "Menu/Bar/Back");
        Go(player, "Menu/Bar/Blueprints");
        Assert.Equal(UiManagerMenu.Screens.StoreCars, Manager.CurrentScreen);
        Go(player, "Menu/Bar/Back");
        // Home leaves for the main menu, where no Back button is shown.
        Go(player, "Menu/Bar/Home");
        Assert.Equal(UiManagerMenu.Screens.MainMenu, Manager.CurrentScreen);
        Assert.Contains("Menu/MainMenu/Play/Text: Play", player.Screen());
        Assert.DoesNotContain("Menu/Bar/Back", player.Screen());

        Settings.AddCoins(300);
        // Within a second the bar shows the new total: 2,000 + 300 = 2,300.
        player.Do("wait 1");
        Assert.Contains("Menu/Bar/Coins/Value: 2,300", player.Screen());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void OptionsAreKeptInTheSaveAndShowTheirPanels()
    {
        var player = Player.Returning();
        Go(player, "Menu/MainMenu/Options");
        // Zoom starts from whatever the save holds, so only its flip is checked.
        bool zoom = Data.options.zoomSize;
        // toggle sets a Toggle to the state given, while a click on Music or Zoom flips it from
        // its current state.
        player.Do("toggle Menu/Options/Sound off");
        player.Do("click Menu/Options/Music");
        player.Do("click Menu/Options/Zoom");
        player.Do("toggle Menu/Options/Notifications off");
        Assert.False(Data.options.sound);
        Assert.False(Data.options.music);
        Assert.Equal(!zoom, Data.options.zoomSize);
        Assert.False(Data.notificationsEnabled);

        player.Do("click Menu/Options/Credits");
        player.Do("frames 2");
        Assert.Contains("Menu/Options/CreditsPanel/Text", player.Screen());
        // The languages list stays hidden until its own button is clicked.
        Assert.DoesNotContain("Menu/Options/LanguagesPanel", player.Screen());
        player.Do("click Menu/Options/Languages");
        player.Do("frames 2");
        Assert.Contains("Menu/Options/LanguagesPanel/English", player.Screen());

        // The mail to support carries the device, its spaces encoded.
        player.Do("click Menu/Options/Mail");
        // Commas, colons and spaces in the device string are percent-encoded as %2C, %3A and %20.
        Assert.EndsWith("Device:StandIn%2C%20model%3A%20StandIn%20Device%20iOS:StandIn%20OS", Application.lastOpenedURL);

        player.Restart();
        Go(player, "Menu/MainMenu/Options");
        // After the restart, the toggles are built from the saved options, so both read off.
        Assert.False(Commands.Find("Menu/Options/Sound").GetComponent<UnityEngine.UI.Toggle>().isOn);
        Assert.False(Commands.Find("Menu/Options/Music").GetComponent<UnityEngine.UI.Toggle>().isOn);

        Go(player, "Menu/Options/Overscan");
        // The Overscan button loads its own scene from the options.
        Assert.StartsWith("[Overscan]", player.Screen());
    }

    [Fact]
    public void DailyBonusButtonShowsTheWeekWithoutGranting()
    {
        var player = Player.Returning();
        // The bonus popup is already up on start; claiming it here grants the day's reward before
        // the button is tested.
        player.Do("click " + Popups + "DailyBonusPopup/BigPicture");
        player.Do("click " + Popups + "DailyBonusPopup/Claim");
        player.Do("wait 0.5");
        // Coins and the day are read after the claim, so the second opening can be compared
        // against them.
        int coins = (int)Data.coins, day = Data.dailyBonus.currentDay;

        player.Do("click Menu/MainMenu/DailyBonus");
        player.Do("wait 0.3");
        // A second opening on the same day labels the button Close instead of offering a claim.
        Assert.Contains(Popups + "DailyBonusPopup/Claim/Text: Close", player.Screen());
        player.Do("click " + Popups + "DailyBonusPopup/Claim");
        player.Do("wait 0.5");
        Assert.Equal(coins, (int)Data.coins);
        Assert.Equal(day, Data.dailyBonus.currentDay);
        Assert.DoesNotContain(Popups + "DailyBonusPopup", player.Screen());
    }

    [Fact]
    public void MetersUnlockAchievementsAndTheScreenClaimsThemOnce()
    {
        var player = Player.Returning();
        Data.totalMetersTraveled = (SecuredInt)2500;
        Go(player, "Menu/MainMenu/Play");
        var screen = player.Screen();
        // The lobby unlocks one reached milestone a visit and shows the next one.
        Assert.Contains("Menu/Lobby/Achievements/New/Text", screen);
        Assert.Contains("Menu/Lobby/Achievements/Next/Meters: 1 km", screen);

        Go(player, "Menu/Lobby/Achievements");
        screen = player.Screen();
        // With 2,500 m, the third achievement is ready to claim and the fourth is still locked.
        Assert.Contains("Menu/Achievements/List/Achievement3/Claim", screen);
        Assert.Contains("Menu/Achievements/List/Achievement4/Locked: Locked", screen);
        player.Do("click Menu/Achievements/List/Achievement3/Claim");
        Assert.Contains("Menu/Achievements/List/Achievement3/Claimed: Claimed", player.Screen());
        // Claiming the third achievement gives level 1 a 5 percent bonus.
        Assert.Equal(5, Settings.LevelPreferences.levelSettings[1].bonusPercent);
        Go(player, "Menu/Bar/Back");
        // Once the claim is made, the lobby's next goal moves on from 1 km to 3 km.
        Assert.Contains("Menu/Lobby/Achievements/Next/Meters: 3 km", player.Screen());

        // Already claimed: after a restart it stays claimed and offers no claim again.
        player.Restart();
        Go(player, "Menu/MainMenu/Play");
        Go(player, "Menu/Lobby/Achievements");
        screen = player.Screen();
        Assert.Contains("Menu/Achievements/List/Achievement3/Claimed: Claimed", screen);
        Assert.DoesNotContain("Menu/Achievements/List/Achievement3/Claim/", screen);
        // achievementsStates is indexed from 0, so Achievement3 is entry 2.
        Assert.Equal(AchievementState.claimed, Data.achievementsStates[2]);
        // The bonus reads 5 again, not 10, so the claim is not applied a second time.
        Assert.Equal(5, Settings.LevelPreferences.levelSettings[1].bonusPercent);
    }

    [Fact]
    public void CarsAreBoughtWithCoinsAtThePriceAndAtTheEarlyAccessPrice()
    {
        var player = InStore(Player.Returning(), 1);
        // Car1 is unlocked and priced at 1,500 coins.
        Assert.Contains(Cars + "Car1/Info/Unlocked/Price: 1,500", player.Screen());
        player.Do("click " + Cars + "Car1/Info/Unlocked/Buy");
        // 2,000 - 1,500 = 500 coins, and buying the car also selects it.
        Assert.Equal(500, (int)Data.coins);
        Assert.Equal(CarState.bought, Car(1).state);
        Assert.Equal(1, Settings.CarPreferences.selectedCarIndex);
        Assert.Contains(Cars + "Car1/Info/Owned: Owned", player.Screen());

        // The coins are raised so the early-access price of Car2 can be paid.
        Data.coins = (SecuredInt)6000;
        Go(player, Cars + "Car2", 1.5f);
        Assert.Contains(Cars + "Car2/Info/Early/Price: 5,000", player.Screen());
        player.Do("click " + Cars + "Car2/Info/Early/Buy");
        // 6,000 - 5,000 = 1,000.
        Assert.Equal(1000, (int)Data.coins);
        Assert.Equal(CarState.bought, Car(2).state);

        player.Restart();
        Assert.Equal(CarState.bought, Car(1).state);
        Assert.Equal(CarState.bought, Car(2).state);
        Assert.Equal(1000, (int)Data.coins);
    }

    [Fact]
    public void BlueprintsUnlockACarThroughThePopupThenCoinsBuyIt()
    {
        var player = Player.Returning();
        // 12 blueprints cover the 10 asked for Car2, leaving 2.
        Data.blueprints = (SecuredInt)12;
        InStore(player, 2);
        player.Do("click " + Cars + "Car2/Info/Blueprints/Unlock");
        player.Do("wait 0.3");
        Assert.Contains(Popups + "UnlockItemCarPopup/Blueprints: 10", player.Screen());
        player.Do("click " + Popups + "UnlockItemCarPopup/Confirm");
        player.Do("wait 0.5");
        Assert.Equal(2, (int)Data.blueprints);
        Assert.Equal(CarState.unlocked, Car(2).state);
        // Once unlocked, Car2 sells at 3,000 coins instead of the 5,000 early-access price.
        Assert.Contains(Cars + "Car2/Info/Unlocked/Price: 3,000", player.Screen());
    }

    [Fact]
    public void SkinsAreBrowsedAndBought()
    {
        var player = InStore(Player.Returning(), 0);
        // The Skins button puts the card in skin mode, where the same Early and Unlocked slots
        // price a skin instead of the car.
        Go(player, Cars + "Car0/Info/Skins", 1.5f);
        Assert.True(Manager.uiScreenStoreCars.IsSkinMode);
        Assert.Contains(Cars + "Car0/Info/Early/Price: 300", player.Screen());
        player.Do("click " + Cars + "Car0/Info/Early/Buy");
        // 2,000 - 300 = 1,700, and the bought skin, index 0, becomes the car's selected one.
        Assert.Equal(1700, (int)Data.coins);
        Assert.Equal(SkinState.bought, Car(0).skinSettings[0].state);
        Assert.Equal(0, Car(0).selectedSkin);

        // Choosing the next slot prices Skin2 at 600 in early access without buying it.
        Go(player, Cars + "Car0/Info/Skin/Slots/Skin2", 1.5f);
        Assert.Contains(Cars + "Car0/Info/Early/Price: 600", player.Screen());
        Go(player, "Menu/Bar/Back", 1.5f);
        Assert.False(Manager.uiScreenStoreCars.IsSkinMode);
        Assert.Contains(Cars + "Car0/Info/Owned: Owned", player.Screen());
        player.Restart();
        Assert.Equal(SkinState.bought, Car(0).skinSettings[0].state);
        // Only the first skin was bought, so the one at index 1 stays locked after the restart.
        Assert.Equal(SkinState.locked, Car(0).skinSettings[1].state);
        Assert.Equal(0, Car(0).selectedSkin);
    }

    [Fact]
    public void BlueprintsUnlockASkinThenCoinsBuyItAtItsPrice()
    {
        var player = InStore(Player.Returning(), 0);
        // Blueprints are set after the store opens; the unlock below reads them when it is
        // clicked.
        Data.blueprints = (SecuredInt)10;
        Go(player, Cars + "Car0/Info/Skins", 1.5f);
        player.Do("click " + Cars + "Car0/Info/Blueprints/Unlock");
        player.Do("wait 0.3");
        player.Do("click " + Popups + "UnlockItemCarPopup/Confirm");
        player.Do("wait 0.5");
        // The skin unlock takes 2 blueprints (10 - 2 = 8), against the 10 a car took.
        Assert.Equal(8, (int)Data.blueprints);
        Assert.Equal(SkinState.unlocked, Car(0).skinSettings[0].state);
        Assert.Contains(Cars + "Car0/Info/Unlocked/Price: 200", player.Screen());
        player.Do("click " + Cars + "Car0/Info/Unlocked/Buy");
        // 2,000 - 200 = 1,800.
        Assert.Equal(1800, (int)Data.coins);
        Assert.Equal(SkinState.bought, Car(0).skinSettings[0].state);
    }

    [Fact]
    public void TooFewCoinsLeadToTheCoinStoreAndTooFewBlueprintsToAPopup()
    {
        var player = InStore(Player.Returning(), 2);
        // 2,000 coins fall short of the 5,000 early-access price, so the buy leaves the car and
        // the coins alone and switches to the coin store.
        player.Do("click " + Cars + "Car2/Info/Early/Buy");
        player.Do("wait 0.5");
        Assert.Equal(2000, (int)Data.coins);
        Assert.Equal(CarState.earlyAccess, Car(2).state);
        Assert.Equal(UiManagerMenu.Screens.StoreCoins, Manager.CurrentScreen);

        Go(player, "Menu/Bar/Home");
        InStore(player, 2);
        // With no blueprints, the unlock opens a SimplePopup instead of the confirm popup.
        player.Do("click " + Cars + "Car2/Info/Blueprints/Unlock");
        player.Do("wait 0.3");
        Assert.Contains(Popups + "SimplePopup/Title", player.Screen());
        Assert.Equal(CarState.earlyAccess, Car(2).state);
    }

    [Fact]
    public void InAppStoresShowTheProductsAndBuyingAnswersUnpaid()
    {
        var player = Player.Returning();
        var store = Player.Find<PurchaseController>();
        Go(player, "Menu/Bar/Coins");
        var screen = player.Screen();
        // The coin store lists each product's reward with a thousands separator, next to its store
        // price.
        Assert.Contains("Menu/StoreCoins/Product1/Reward: 5,000", screen);
        Assert.Contains("Menu/StoreCoins/Product4/Buy/Price: $19.99", screen);
        player.Do("click Menu/StoreCoins/Product2/Buy");
        // The click records only the attempt coins_2; two frames later the coins are still 2,000
        // and no loading screen is left showing.
        Assert.Equal("coins_2", store.attempts[0].id);
        player.Do("frames 2");
        Assert.Equal(2000, (int)Data.coins);
        Assert.False(Manager.LoadingScreenVisibility);

        Go(player, "Menu/Bar/Home");
        Go(player, "Menu/Bar/Battery");
        Assert.Contains("Menu/StoreBattery/Product3/Reward: 50", player.Screen());
        player.Do("click Menu/StoreBattery/Product1/Buy");
        // Attempts are kept in order, so the battery buy is the second entry.
        Assert.Equal("battery_5", store.attempts[1].id);
        Assert.Equal(8, (int)Data.battery);

        // Offline the products cannot be bought.
        Go(player, "Menu/Bar/Home");
        player.Do("offline");
        Go(player, "Menu/Bar/Coins");
        player.Do("click Menu/StoreCoins/Product1/Buy");
        // Offline, the click records nothing, and the count stays at the two attempts above.
        Assert.Equal(2, store.attempts.Count);
    }

    [Fact]
    public void LobbyPicksTheCarAndPlaySpendsABatteryAndLoadsTheLevel()
    {
        var player = Player.Returning();
        // Car 1 is made owned so that the lobby can select it.
        Car(1).state = CarState.bought;
        Go(player, "Menu/MainMenu/Play");
        Assert.Contains("Menu/Lobby/Car/Name: Rookie", player.Screen());
        // The lobby's next goal for this save is 500 m.
        Assert.Contains("Menu/Lobby/Achievements/Next/Meters: 500 m", player.Screen());
        player.Do("click Menu/Lobby/Car/Right");
        Assert.Contains("Menu/Lobby/Car/Name: Buggy", player.Screen());
        Assert.Equal(1, Settings.CarPreferences.selectedCarIndex);

        player.Do("click Menu/Lobby/Play");
        // Play in the lobby spends the battery at once (8 - 1 = 7), before the level loads.
        Assert.Equal(7, (int)Data.battery);
        Assert.Contains("Menu/Bar/Battery/Value: 7 / 8", player.Screen());
        player.Do("wait 2");
        // Two seconds later, level 0 is the loaded scene.
        Assert.StartsWith("[Level0]", player.Screen());
    }

    [Fact]
    public void LobbyShowsTheOldLevelsHintTheBannerAndTheFreeCarOnce()
    {
        var player = Player.Returning();
        // These flags are set before the first visit to the lobby, which reads them when it opens.
        Data.showTryOldLevels = true;
        Settings.LevelPreferences.levelSettings[1].state = LevelState.bought;
        Settings.LevelPreferences.selectedLevelIndex = 1;
        Settings.LevelPreferences.levelSettings[4].unlockingAnimation = true;
        Data.gotFreeCarLevel10 = true;
        Data.gotFreeCarLevel10CarIndex = 3;
        Go(player, "Menu/MainMenu/Play");
        var screen = player.Screen();
        Assert.Contains("Menu/Lobby/TryOldLevels/Text", screen);
        Assert.Contains("Menu/Lobby/MultiplayerBanner/Text", screen);
        Assert.Contains(Popups + "FreeCarPopup/Title", screen);

        player.Do("click Menu/Lobby/TryOldLevels");
        Assert.DoesNotContain("Menu/Lobby/TryOldLevels", player.Screen());
        // Clicking the hint hides it and clears its flag in the save, so it is not shown again.
        Assert.False(Data.showTryOldLevels);

        player.Do("click " + Popups + "FreeCarPopup/Ok");
        Go(player, "Menu/Bar/Home");
        Go(player, "Menu/MainMenu/Play");
        Assert.DoesNotContain(Popups + "FreeCarPopup/Title", player.Screen());
        // The free car popup is shown once: after Ok, a new visit shows none, and the save marks
        // it as shown.
        Assert.True(Data.showedFreeCarLevel10);
    }

    [Fact]
    public void MapCardsShowTheirStateSelectAMapAndBuyingOneAnswersUnpaid()
    {
        var player = Player.Returning();
        var levels = Settings.LevelPreferences.levelSettings;
        // 35 percent and two rewards taken show on the owned tutorial card as 35% and a second
        // star, with no third.
        levels[0].percentCompleted = 35f;
        levels[0].rewards[0].isRewarded = true;
        levels[0].rewards[1].isRewarded = true;
        Go(player, "Menu/MainMenu/Play");
        var screen = player.Screen();
        Assert.Contains(Maps + "Map0/Name: Tutorial", screen);
        Assert.Contains(Maps + "Map0/Completed: 35%", screen);
        Assert.Contains(Maps + "Map0/Owned/Star2", screen);
        Assert.DoesNotContain(Maps + "Map0/Owned/Star3", screen);
        // Level 1, unlocked but not owned, offers a buy button; level 2, which is closed, reads
        // Locked.
        Assert.Contains(Maps + "Map1/ForSale/Buy/Text", screen);
        Assert.Contains(Maps + "Map2/Locked/Text: Locked", screen);

        player.Do("click " + Maps + "Map1/ForSale/Buy");
        Assert.Equal("map_1", Player.Find<PurchaseController>().attempts[0].id);
        // The buy only records map_1, and the level stays unlocked.
        Assert.Equal(LevelState.unlocked, levels[1].state);

        // The state is set directly; leaving and reopening the lobby rebuilds the card as owned.
        levels[1].state = LevelState.bought;
        Go(player, "Menu/Bar/Home");
        Go(player, "Menu/MainMenu/Play");
        Go(player, Maps + "Map1/Owned/Select");
        // Select makes level 1 the chosen map and stays in the lobby.
        Assert.Equal(1, Settings.LevelPreferences.selectedLevelIndex);
        Assert.Equal(UiManagerMenu.Screens.Lobby, Manager.CurrentScreen);

        // Offline a map for sale shows the sign instead of its buy button.
        Go(player, "Menu/Bar/Home");
        player.Do("offline");
        Go(player, "Menu/MainMenu/Play");
        // A closed map reads Locked offline as well; only a map for sale changes its card.
        Assert.Contains(Maps + "Map2/Locked", player.Screen());
        levels[2].state = LevelState.unlocked;
        Go(player, "Menu/Bar/Home");
        Go(player, "Menu/MainMenu/Play");
        // Offline, an unlocked map shows NoInternet in place of Buy.
        Assert.Contains(Maps + "Map2/ForSale/NoInternet", player.Screen());
        Assert.DoesNotContain(Maps + "Map2/ForSale/Buy", player.Screen());
    }

    // A car on sale at half price, as offered after a ride.
    static void CarSale()
    {
        // Car 4 is unlocked but not owned, and it is named as the sale's car.
        Car(4).state = CarState.unlocked;
        Data.carSale.foundCar = true;
        Data.carSale.carIndex = 4;
    }

    [Fact]
    public void SaleCarIsBoughtAtTheSalePrice()
    {
        var player = Player.Returning();
        CarSale();
        Data.coins = (SecuredInt)6000;
        Go(player, "Menu/MainMenu/Store", 1.5f);
        var screen = player.Screen();
        Assert.Contains("Menu/StoreCars/StoreBar/CarSale", screen);
        // Opening the store during a sale shows only the sale car, at 5,000, and no Car1 card.
        Assert.Contains(Cars + "Car4/Info/Sale/Price: 5,000", screen);
        Assert.DoesNotContain(Cars + "Car1/", screen);

        player.Do("click " + Cars + "Car4/Info/Sale/Buy");
        // 6,000 - 5,000 = 1,000; the purchase ends the sale and counts it as a sale car bought.
        Assert.Equal(1000, (int)Data.coins);
        Assert.Equal(CarState.bought, Car(4).state);
        Assert.False(Data.carSale.foundCar);
        Assert.Equal(1, Data.carSale.boughtCarsCount);
    }

    [Fact]
    public void LeavingTheSaleAsksAndYesRefusesTheOffer()
    {
        var player = Player.Returning();
        CarSale();
        Go(player, "Menu/MainMenu/Play");
        // The Blueprints button opens the car store with the sale, and the bar's battery button is
        // disabled while it is open.
        Go(player, "Menu/Bar/Blueprints", 1.5f);
        Assert.False(Commands.Find("Menu/Bar/Battery").GetComponent<UnityEngine.UI.Button>().interactable);

        player.Do("click Menu/Bar/Back");
        player.Do("wait 0.3");
        // No keeps both the sale and the store screen.
        player.Do("click " + Popups + "LeavingCarSalePopup/No");
        player.Do("wait 0.5");
        Assert.True(Data.carSale.foundCar);
        Assert.Equal(UiManagerMenu.Screens.StoreCars, Manager.CurrentScreen);

        player.Do("click Menu/Bar/Back");
        player.Do("wait 0.3");
        player.Do("click " + Popups + "LeavingCarSalePopup/Yes");
        player.Do("wait 0.5");
        Assert.False(Data.carSale.foundCar);
        // Yes refuses the offer: the sale ends and is counted as refused, car 4 stays unlocked,
        // and the menu returns to the Lobby.
        Assert.Equal(1, Data.carSale.rejectedCarsCount);
        Assert.Equal(CarState.unlocked, Car(4).state);
        Assert.Equal(UiManagerMenu.Screens.Lobby, Manager.CurrentScreen);
    }

    [Fact]
    public void CoinPackSaleAfterARideShowsItsBannerAndPopupWithTheCountdown()
    {
        var player = Player.Returning();
        // The after-ride check is run here so the coin-pack sale can appear; its start time is
        // then set 23 hours back.
        Settings.CheckSettingsAfterGame();
        Data.inApp1SaleTime = DateTime.UtcNow.AddHours(-23);
        Go(player, "Menu/MainMenu/Play");
        var screen = player.Screen();
        // A sale started 23 hours ago has just under an hour left, so both countdowns read 00:59:.
        Assert.Contains("Menu/Lobby/CoinSale/Time: 00:59:", screen);
        Assert.Contains(Popups + "InApp1SalePopUp/Time: 00:59:", screen);
        Assert.Contains(Popups + "InApp1SalePopUp/NewPrice", screen);

        player.Do("click " + Popups + "InApp1SalePopUp/Close");
        // The banner leads to the coin store.
        Go(player, "Menu/Lobby/CoinSale");
        Assert.Equal(UiManagerMenu.Screens.StoreCoins, Manager.CurrentScreen);

        // The popup comes once; the banner goes when the sale runs out.
        Go(player, "Menu/Bar/Back");
        // After coming back, the popup is not shown a second time.
        Assert.DoesNotContain(Popups + "InApp1SalePopUp/Time", player.Screen());
        // At 25 hours the sale has run out, and within two frames the banner is removed.
        Data.inApp1SaleTime = DateTime.UtcNow.AddHours(-25);
        player.Do("frames 2");
        Assert.DoesNotContain("Menu/Lobby/CoinSale", player.Screen());
    }

    [Fact]
    public void PadMovesTheFocusBrowsesTheCarStoreAndTheOutlinesFollowIt()
    {
        var player = Player.Returning();
        player.Do("click " + Popups + "DailyBonusPopup/BigPicture");
        player.Do("click " + Popups + "DailyBonusPopup/Claim");
        player.Do("wait 0.5");
        // The first pad down selects Play on the main menu; the reply names the path selected.
        Assert.Equal("selected: Menu/MainMenu/Play", player.Do("pad down"));
        Assert.Equal("Highlighted", Commands.Find("Menu/MainMenu/Play").GetComponent<Animator>().lastTrigger);
        Assert.Equal("selected: Menu/MainMenu/Multiplayer", player.Do("pad down"));
        // When the focus moves, the button it leaves has its animator set back to Normal.
        Assert.Equal("Normal", Commands.Find("Menu/MainMenu/Play").GetComponent<Animator>().lastTrigger);
        Assert.Equal("Highlighted", Commands.Find("Menu/MainMenu/Multiplayer").GetComponent<Animator>().lastTrigger);
        Assert.Equal("selected: Menu/MainMenu/Store", player.Do("pad down"));

        player.Do("pad submit");
        player.Do("wait 1.5");
        Assert.Equal(UiManagerMenu.Screens.StoreCars, Manager.CurrentScreen);
        // The card the store centres takes the focus on its buy button, and shows its outline.
        Assert.Equal(Cars + "Car1/Info/Unlocked/Buy", Commands.PathOf(Controller.selectedGameObject.transform));
        Assert.True(Commands.Find(Cars + "Car1/Info/Outline").activeSelf);
        player.Do("pad submit");
        // Submit presses the focused button, which buys Car1.
        Assert.Equal(CarState.bought, Car(1).state);

        // Right goes to the list and centres the next card, the Van, whose early buy button takes the focus.
        Data.coins = 6000;
        // Pad right selects the next card's buy button at once, and the wait lets the list centre
        // that card.
        Assert.Equal("selected: " + Cars + "Car2/Info/Early/Buy", player.Do("pad right"));
        player.Do("wait 1.5");
        Assert.True(Commands.Find(Cars + "Car2/Info/Outline").activeSelf);
        player.Do("pad submit");
        Assert.Equal(CarState.bought, Car(2).state);
        // 6,000 - 5,000 = 1,000.
        Assert.Equal(1000, (int)Data.coins);
        // Up from the card goes to the bar's Coins button.
        Assert.Equal("selected: Menu/Bar/Coins", player.Do("pad up"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void APopupOpenedWithTheLobbyKeepsThePadFocusUntilItCloses()
    {
        var player = Player.Returning();
        player.Do("click " + Popups + "DailyBonusPopup/BigPicture");
        player.Do("click " + Popups + "DailyBonusPopup/Claim");
        player.Do("wait 0.5");
        // The sale is started before the lobby opens, so its popup comes up together with the
        // lobby.
        Settings.CheckSettingsAfterGame();
        player.Do("pad down");
        // Down and submit press the main menu's Play, which opens the lobby.
        player.Do("pad submit");
        player.Do("wait 1");
        // The popup takes the pad focus on its Buy button.
        Assert.Equal(Popups + "InApp1SalePopUp/Buy", Commands.PathOf(Controller.selectedGameObject.transform));
        foreach (var move in new[] { "up", "down", "right", "left" })
            Assert.StartsWith("selected: " + Popups + "InApp1SalePopUp/", player.Do("pad " + move));
        Assert.Equal("selected: " + Popups + "InApp1SalePopUp/Close", player.Do("pad down"));
        player.Do("pad submit");
        player.Do("wait 1");
        var screen = player.Screen();
        Assert.StartsWith("[Menu]", screen);
        Assert.DoesNotContain("InApp1SalePopUp", screen);
        // Once the popup is closed, the focus goes back to the lobby.
        Assert.StartsWith("Menu/Lobby/", Commands.PathOf(Controller.selectedGameObject.transform));
        // The main menu's Play only opened the lobby, so no battery was spent.
        Assert.Equal(8, (int)Data.battery);
    }
}
