/*
 * The tests start the game either for the first time or as a returning player, then check the save
 * that GameSettings builds and the scene each start routes to. Values changed through GameSettings
 * before Player.Restart are expected to read back unchanged after it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Boot and first start, and save and resume.
[Collection("engine")]
public class BootTests
{
    static GameSettings Settings { get { return Player.Find<GameSettings>(); } }

    [Fact]
    public void FirstStartBuildsTheSaveThenRoutesToOverscanThenTheTutorial()
    {
        var player = Player.FirstStart();
        var data = Settings.data;
        var cars = Settings.CarPreferences.carSettings;
        var levels = Settings.LevelPreferences.levelSettings;

        Assert.StartsWith("[Overscan]", player.Screen());
        Assert.Equal(2000, (int)data.coins);
        Assert.Equal(8, (int)data.battery);
        Assert.Equal(8, (int)data.maxBattery);
        // The first four cars begin in four different states, from the owned first car to a locked
        // fourth.
        Assert.Equal(new[] { CarState.bought, CarState.unlocked, CarState.earlyAccess, CarState.locked }, cars.Take(4).Select(c => c.state));
        // Only the first level is owned; the second is unlocked and the third is closed.
        Assert.Equal(new[] { LevelState.bought, LevelState.unlocked, LevelState.closed }, levels.Take(3).Select(l => l.state));
        Assert.Equal(GameSettings.TutorialState.GoToGame, data.tutorial.state);

        // The set-up closed, the first level (the tutorial) loads.
        player.Do("pad back");
        // Two frames let the Overscan screen close and the first level's scene load.
        player.Do("frames 2");
        Assert.True(data.overscanShowed);
        // Starting the tutorial level counts as its first play.
        Assert.Equal(1, levels[0].playedCount);
        Assert.Equal("Level0", Application.loadedLevelName);
    }

    [Fact]
    public void RestartAfterTheTutorialRoutesToTheMenu()
    {
        var player = Player.Returning();

        Assert.StartsWith("[Menu]", player.Screen());
        Assert.Equal(SceneType.Menu, Player.Find<UiLoader>().sceneLoaded);
        // A returning start is counted as the second session and the second startup.
        Assert.Equal(2, Settings.data.appSessionCount);
        Assert.Equal(2, Settings.data.applicationStartupsCount);
    }

    [Fact]
    public void RestartKeepsCoinsCarsLevelsAndOptions()
    {
        var player = Player.Returning();
        Settings.AddCoins(500);
        Settings.CarPreferences.FreeCar(3);
        Settings.LevelPreferences.BuyMap();
        Settings.data.options.music = false;

        player.Restart();

        // 2,000 coins at the start + 500 = 2,500.
        Assert.Equal(2500, (int)Settings.data.coins);
        Assert.Equal(CarState.bought, Settings.CarPreferences.carSettings[3].state);
        // FreeCar both owns car 3 and selects it.
        Assert.Equal(3, Settings.CarPreferences.selectedCarIndex);
        // Buying the map owns level 1 and unlocks level 2, the next one.
        Assert.Equal(LevelState.bought, Settings.LevelPreferences.levelSettings[1].state);
        Assert.Equal(LevelState.unlocked, Settings.LevelPreferences.levelSettings[2].state);
        Assert.False(Settings.data.options.music);
        Assert.True(Settings.data.options.sound);
    }

    [Fact]
    public void ASaveFromBeforeACarWasAddedLoadsAndGivesTheNewCarNoSkin()
    {
        // The save is written with one car less, as an older version of the game wrote it.
        var player = Player.Returning();
        var cars = Settings.CarPreferences.carSettings;
        // The car list loses its last entry and both skin fields become null before the restart
        // loads the save.
        cars.RemoveAt(cars.Count - 1);
        Settings.data.selectedSkin = null;
        Settings.data.skinState = null;

        player.Restart();
        Assert.Empty(Engine.Errors);
        Assert.StartsWith("[Menu]", player.Screen());
        // The car restored on load has no skin selected (-1), and its second skin starts in early
        // access.
        Assert.Equal(-1, Settings.CarPreferences.carSettings.Last().selectedSkin);
        Assert.Equal(SkinState.earlyAccess, Settings.CarPreferences.carSettings.Last().skinSettings[1].state);
        // A second restart loads the repaired save and must also raise no errors.
        player.Restart();
        Assert.Empty(Engine.Errors);
    }
}
