/*
 * Drives the game through the Player harness: Player.Returning gives a started player, Do runs
 * commands such as waits, clicks and pad presses, and Screen returns a text dump of the shown
 * elements as "path: text" lines. To set a streak, a test writes DailyBonusPreferences, found on
 * the running game, and only then restarts, so the new start reads those values.
 */
using System;
using UnityEngine;
using Xunit;

// On reaching the menu the streak is checked and the daily bonus popup grants the day's reward.
[Collection("engine")]
public class DailyBonusTests
{
    const string Popup = "PopupCanvas/PopupManager/DailyBonusPopup";

    static GameSettings Settings { get { return Player.Find<GameSettings>(); } }

    static DailyBonusPreferences Bonus { get { return Player.Find<DailyBonusPreferences>(); } }

    // The claim time the game keeps, moved back by whole days.
    static int DaysAgo(int days)
    {
        // Whole days are taken as 86,400 seconds each, so DaysAgo(1) lies one day before the value
        // for now and DaysAgo(3) three days before it.
        return (int)(DateTime.UtcNow - new DateTime(1970, 1, 1).ToLocalTime()).TotalSeconds - days * 86400;
    }

    // The streak as the save keeps it, then a start that reaches the menu.
    static void StartWithStreak(Player player, int currentDay, int lastClaimDaysAgo)
    {
        // Written before the restart, so the check made on reaching the menu sees this streak.
        Bonus.currentDay = currentDay;
        Bonus.lastDayTaken = DaysAgo(lastClaimDaysAgo);
        player.Restart();
        player.Do("wait 0.3");
    }

    [Fact]
    public void FirstDayShowsTheWeekAndTheClaimGrantsItsCoinsOnce()
    {
        var player = Player.Returning();
        player.Do("wait 0.3");
        Assert.StartsWith("[Menu]", player.Screen());
        var screen = player.Screen();
        Assert.Contains(Popup + "/Day1/Name: Today", screen);
        Assert.Contains(Popup + "/Day1/RewardText: 100  coins", screen);
        Assert.Contains(Popup + "/Day2/Name: Tomorrow", screen);
        Assert.Contains(Popup + "/Day2/RewardText: 2 blueprints", screen);
        Assert.Contains(Popup + "/Day3/Name: Day 3", screen);
        Assert.Contains(Popup + "/Day5/RewardText: +1  battery slot", screen);

        // The big picture is closed first, as in the pad test, before Claim is clicked.
        player.Do("click " + Popup + "/BigPicture");
        player.Do("click " + Popup + "/Claim");
        player.Do("wait 0.3");
        // The first day's 100 coins, added once to the returning player's coins.
        Assert.Equal(2100, (int)Settings.data.coins);
        Assert.DoesNotContain(Popup, player.Screen());

        // Already claimed today: a restart shows nothing and grants nothing.
        player.Restart();
        player.Do("wait 0.3");
        Assert.DoesNotContain(Popup, player.Screen());
        Assert.Equal(2100, (int)Settings.data.coins);
        // A second start on the same day leaves the streak day where the claim put it.
        Assert.Equal(1, Bonus.currentDay);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void NextDayContinuesTheStreakWithThePad()
    {
        var player = Player.Returning();
        // Day 1 claimed yesterday: the next reward, 2 blueprints, is shown in the Day1 slot as
        // today's.
        StartWithStreak(player, 1, 1);
        Assert.Contains(Popup + "/Day1/Name: Today", player.Screen());
        Assert.Contains(Popup + "/Day1/RewardText: 2 blueprints", player.Screen());

        // A closes the big picture and focuses the claim button, the next A claims.
        Assert.Equal("selected: " + Popup + "/Claim", player.Do("pad submit"));
        player.Do("pad submit");
        Assert.Equal(2, (int)Settings.data.blueprints);
        // The claim moves the streak from day 1 to day 2.
        Assert.Equal(2, Settings.data.dailyBonus.currentDay);
    }

    [Fact]
    public void BrokenStreakStartsAgainFromTheFirstDay()
    {
        var player = Player.Returning();
        // The last claim three days ago breaks the streak, so the day is reset to 0 before the
        // popup shows.
        StartWithStreak(player, 3, 3);
        Assert.Equal(0, Bonus.currentDay);
        Assert.Contains(Popup + "/Day1/RewardText: 100  coins", player.Screen());

        player.Do("click " + Popup + "/Claim");
        Assert.Equal(2100, (int)Settings.data.coins);
    }

    [Fact]
    public void AWeekOfFewerThanFiveRewardsStartsAtTheFirstDay()
    {
        var player = Player.Returning();
        player.Do("wait 0.3");
        // Only the first three rewards of the week are kept, and SetVisualData then redraws the
        // popup from them.
        Bonus.dailyBonusPreferences.RemoveRange(3, Bonus.dailyBonusPreferences.Count - 3);
        Bonus.SetVisualData();

        var screen = player.Screen();
        Assert.Contains(Popup + "/Day1/RewardText: 100  coins", screen);
        Assert.Contains(Popup + "/Day2/RewardText: 2 blueprints", screen);
    }
}
