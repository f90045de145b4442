/*
 * Each test starts a returning player, drives it with text commands such as click, wait and
 * frames, and then reads the save through GameSettings.data, casting its values to int, to check
 * batteries, coins and the ids of in-app purchase attempts. Per the asserts, a returning player
 * begins with 8 of 8 batteries and 2,000 coins. Popup paths are matched against the text dump that
 * player.Screen() returns.
 */
using System;
using Brarozo.InAppPurchase;
using UnityEngine;
using Xunit;

// Batteries are spent, refill with time, and the refill popup sells one for coins, for a video or
// by in-app purchase (unpaid).
[Collection("engine")]
public class BatteryTests
{
    const string Popup = "PopupCanvas/PopupManager/EnergyRefillPopup";

    /// <summary>
    /// Fetched on every read rather than stored, so no test keeps a reference across
    /// Player.Restart.
    /// </summary>
    static GameSettings Settings { get { return Player.Find<GameSettings>(); } }

    // No battery left, the next due in 20 minutes.
    static void Empty()
    {
        Settings.data.battery = 0;
        Settings.data.batteryRefillTime = DateTime.UtcNow.AddMinutes(GameSettings.BATTERY_REFILL_TIME);
    }

    // From the main menu to the lobby's Play.
    static void Play(Player player)
    {
        player.Do("click Menu/MainMenu/Play");
        player.Do("wait 0.5");
        player.Do("click Menu/Lobby/Play");
        player.Do("wait 0.3");
    }

    [Fact]
    public void PlaySpendsABatteryThatRefillsWhenItsTimeHasCome()
    {
        var player = Player.Returning();
        Play(player);
        // One Play spends one of the 8 batteries: 8 - 1 = 7.
        Assert.Equal(7, (int)Settings.data.battery);

        // Five seconds are far short of the refill time, so nothing is added yet.
        player.Do("wait 5");
        Assert.Equal(7, (int)Settings.data.battery);

        // A refill time just in the past makes one battery due, and a single frame is enough for
        // it to be added: 7 + 1 = 8.
        Settings.data.batteryRefillTime = DateTime.UtcNow.AddSeconds(-1);
        player.Do("frames 1");
        Assert.Equal(8, (int)Settings.data.battery);
    }

    [Fact]
    public void RestartCatchesUpTheRefillsMissedAndStopsAtMax()
    {
        var player = Player.Returning();
        Settings.data.battery = 2;
        // 50 minutes past the refill time: the battery due then and two more of 20 minutes each.
        Settings.data.batteryRefillTime = DateTime.UtcNow.AddMinutes(-50);
        player.Restart();
        Assert.Equal(5, (int)Settings.data.battery);

        Settings.data.battery = 7;
        // Five hours cover many 20-minute refills, but the count stops at the maximum of 8.
        Settings.data.batteryRefillTime = DateTime.UtcNow.AddHours(-5);
        player.Restart();
        Assert.Equal(8, (int)Settings.data.battery);
    }

    [Fact]
    public void RefillPopupSellsOneForCoinsThenForAVideoAndOffersTheInApp()
    {
        var player = Player.Returning();
        Empty();
        Play(player);
        var screen = player.Screen();
        // With no battery, Play opens the refill popup, priced at 100 coins for one battery or
        // $0.99 for ChargeAll.
        Assert.Contains(Popup + "/BuyForCoins/Price: 100", screen);
        Assert.Contains(Popup + "/BuyForCoins/Text: Charge one battery 1 / 8", screen);
        Assert.Contains(Popup + "/ChargeAll/Price: $0.99", screen);

        player.Do("click " + Popup + "/BuyForCoins");
        // 2,000 - 100 = 1,900 coins, and the battery goes from 0 to 1.
        Assert.Equal(1900, (int)Settings.data.coins);
        Assert.Equal(1, (int)Settings.data.battery);

        // The second battery bought costs more.
        PopupManager.Instance.ShowEnergyRefillPopup();
        player.Do("wait 0.3");
        Assert.Contains(Popup + "/BuyForCoins/Price: 200", player.Screen());

        // The video gives a battery for no coins: the battery goes from 1 to 2 and the coins stay
        // at 1,900.
        player.Do("click " + Popup + "/WatchVideo");
        player.Do("frames 2");
        Assert.Equal(2, (int)Settings.data.battery);
        Assert.Equal(1900, (int)Settings.data.coins);

        PopupManager.Instance.ShowEnergyRefillPopup();
        player.Do("wait 0.3");
        player.Do("click " + Popup + "/ChargeAll");
        // ChargeAll only records an attempt with the id battery_refill; no battery is added, and
        // the popup closes.
        Assert.Equal("battery_refill", Player.Find<PurchaseController>().attempts[0].id);
        Assert.Equal(2, (int)Settings.data.battery);
        player.Do("wait 0.3");
        Assert.DoesNotContain(Popup, player.Screen());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void NoBatteryPlaysNothingAndTooFewCoinsBuyNone()
    {
        var player = Player.Returning();
        Settings.data.coins = 50;
        Empty();
        Play(player);
        // Without a battery, Play stays in the Menu scene instead of going on to a level.
        Assert.StartsWith("[Menu]", player.Screen());
        Assert.Equal(0, (int)Settings.data.battery);
        player.Do("click " + Popup + "/BuyForCoins");

        // 50 coins are fewer than the 100 asked, so nothing changes and the price offered stays
        // 100.
        Assert.Equal(50, (int)Settings.data.coins);
        Assert.Equal(0, (int)Settings.data.battery);
        Assert.Contains(Popup + "/BuyForCoins/Price: 100", player.Screen());
    }

    [Fact]
    public void OfflineTheInAppIsOffAndCapacityGrowsWithARewardSlot()
    {
        var player = Player.Returning();
        player.Do("offline");
        PopupManager.Instance.ShowEnergyRefillPopup();
        player.Do("wait 0.3");
        Assert.Contains(Popup + "/NoInternet: No internet connection", player.Screen());
        player.Do("click " + Popup + "/ChargeAll");
        // Offline, the ChargeAll click records no attempt at all.
        Assert.Empty(Player.Find<PurchaseController>().attempts);

        Settings.IncreaseBatteryCapacity(1);
        Settings.AddBattery(5);
        // Capacity 8 + 1 = 9, and adding 5 to 8 batteries stops at the new maximum of 9.
        Assert.Equal(9, (int)Settings.data.maxBattery);
        Assert.Equal(9, (int)Settings.data.battery);
    }
}
