/*
 * Plays rides through Player's typed commands and checks the GameController counters, the
 * GameStateManager flags, the save and the screen text. Tutorial, Level1 and Play bring the player
 * into a ride, and RideUpAndBack carries one to the meters screen. Several tests write save data,
 * preferences or scene objects directly before the tap, or before a restart so that the new start
 * loads them. The coin figures rest on a start with 2000 coins and on 10 coins for each coin
 * picked up.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The single-player ride in a level scene with the "GameGUI" scene, from the tap to the after-screen, with the
// traffic, the power-ups and the daily task, and the rules they rest on. The car starts at the city's south edge facing the street
// that holds the pickups: straight on, it picks up the level's 10 coins, 5 fuel cans and the blueprint.
[Collection("engine")]
public class RideTests
{
    /// <summary>
    /// Each property looks its object up on every use, so after a restart they name the new start's
    /// objects, not the quit ones.
    /// </summary>
    static GameSettings Settings { get { return Player.Find<GameSettings>(); } }
    static GameController Ride { get { return Player.Find<GameController>(); } }
    static SaveData Data { get { return Settings.data; } }

    // The first start's tutorial level (a city without civil cars), its overscan set-up closed.
    static Player Tutorial()
    {
        var player = Player.FirstStart();
        // A first start shows the overscan set-up before the tutorial, and the pad's back leaves
        // it.
        player.Do("pad back");
        player.Do("wait 1");
        return player;
    }

    // From the menu: the lobby's Play, on the map selected there (the tutorial unless another is picked).
    static void Play(Player player, string map = null)
    {
        player.Do("click Menu/MainMenu/Play");
        player.Do("wait 1");
        // Without a map, Play keeps whatever the lobby already has selected.
        if (map != null) player.Do("click Menu/Lobby/Maps/List/" + map + "/Owned/Select");
        player.Do("wait 1");
        player.Do("click Menu/Lobby/Play");
        player.Do("wait 3");
    }

    // Level 1, bought, from the lobby. The traffic's spawn time and start are drawn at random: the same draws
    // each run from the seed.
    static Player Level1(int seed)
    {
        var player = Player.Returning();
        // The map is bought and the game restarted, so the quit writes the purchase and the lobby
        // then lists Map1 as owned.
        Settings.LevelPreferences.BuyMap();
        player.Restart();
        // Seeded after the restart and just before the level loads, so the level's own draws
        // follow the seed.
        UnityEngine.Random.InitState(seed);
        Play(player, "Map1");
        return player;
    }

    // Up the street, a U-turn and back down: the tutorial's first goal (10%) is painted. The fuel runs out
    // and the last save is given up: the meters screen shows. (The after-screen follows within 13 s.)
    static void RideUpAndBack(Player player)
    {
        player.Do("tap");
        player.Do("wait 5");
        // One and a half seconds of left steering make the U-turn, and the 35 s wait that follows
        // runs the tank dry.
        player.Do("steer left");
        player.Do("wait 1.5");
        player.Do("steer none");
        player.Do("wait 35");
        player.Do("click Canvas/LastSave/Panel/GiveUpButton");
        player.Do("wait 2");
    }

    [Fact]
    public void RideStartsOnTapCollectsTheStreetSteersAndPausesWithOptions()
    {
        var player = Tutorial();
        Assert.Contains("Canvas/Hud/TapToRide: TAP TO RIDE", player.Screen());
        Assert.Contains("Canvas/Hud/Damage/Value: 0%", player.Screen());

        player.Do("tap");
        player.Do("wait 5");
        Assert.DoesNotContain("TAP TO RIDE", player.Screen());
        // Ten coins at 10 each give 100; the street also holds one blueprint and five fuel cans.
        Assert.Equal(new[] { 100, 1, 5 }, new[] { Ride.CoinsCollected, Ride.BlueprintsCollected, Ride.FuelCollected });
        var painted = MaskCamera.Instance.PercentCompleted;
        Assert.InRange(painted, 4f, 10f);
        // The HUD shows the painted share cut to a whole number, e.g. 7.8 shows as "7%".
        Assert.Contains("Canvas/Hud/Paint/Value: " + (int)painted + "%", player.Screen());

        var car = Ride.CarScript.transform;
        player.Do("steer right");
        player.Do("wait 0.5");
        player.Do("steer none");
        // Half a second of right steering turns the car to a heading of 50 to 70 degrees.
        Assert.InRange(car.eulerAngles.y, 50f, 70f);

        player.Do("click Canvas/Hud/PauseButton");
        var parked = car.position;
        player.Do("wait 2");
        // While paused the car stays exactly where it was, so the positions compare equal.
        Assert.Equal(parked, car.position);
        Assert.Contains("Canvas/Pause/Title: PAUSED", player.Screen());
        player.Do("toggle Canvas/Pause/Sound off");
        player.Do("toggle Canvas/Pause/Zoom on");
        Assert.False(Data.options.sound);
        Assert.True(Data.options.zoomSize);

        player.Do("click Canvas/Pause/ResumeButton");
        player.Do("wait 1");
        Assert.NotEqual(parked, car.position);
        Assert.DoesNotContain("PAUSED", player.Screen());
        Assert.Contains("Canvas/Hud/Paint/Value", player.Screen());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void OutOfFuelOffersTheLastSaveFreeThenForCoinsThenForAVideoThenGivesUp()
    {
        var player = Tutorial();
        // Added before the tap, so the first time the fuel runs out the panel offers the free save
        // rather than a paid one.
        Settings.AddFreeSave(1);
        player.Do("tap");
        player.Do("wait 35");
        Assert.Contains("Canvas/Hud/OutOfFuel: OUT OF FUEL", player.Screen());
        Assert.Contains("Canvas/LastSave/Panel/FreeButton/Remaining: 1 free save left", player.Screen());
        Assert.DoesNotContain("BuyButton", player.Screen());

        player.Do("click Canvas/LastSave/Panel/FreeButton");
        Assert.Equal(0, (int)Data.freeSaves);
        Assert.False(GameStateManager.gamePaused);
        player.Do("wait 10");
        // After the free save the fuel runs out again within 10 s, and the first paid save costs
        // 50 of the 2000 coins.
        Assert.Contains("Canvas/LastSave/Panel/Price/Value: 50", player.Screen());
        Assert.Contains("Canvas/LastSave/Panel/Coins: 2000", player.Screen());

        player.Do("click Canvas/LastSave/Panel/BuyButton");
        // 2000 − 50 = 1950, and the next paid save costs 100.
        Assert.Equal(1950, (int)Data.coins);
        Assert.Equal(1, (int)Data.lastSavesUsed);
        Assert.False(GameStateManager.gamePaused);
        player.Do("wait 10");
        Assert.Contains("Canvas/LastSave/Panel/Price/Value: 100", player.Screen());

        player.Do("click Canvas/LastSave/Bg2/VideoButton");
        player.Do("wait 1");
        Assert.Equal("LastSaveWithVideo", Ride.lastSaveUsedType);
        Assert.False(GameStateManager.gamePaused);
        // The video save refills only part of the tank, so it runs dry again within the next 10 s.
        Assert.InRange(Ride.CarScript.CurrentFuel, 20f, 30f);
        player.Do("wait 10");
        Assert.Contains("Canvas/LastSave/Panel/GiveUpButton/Text: Give up", player.Screen());

        player.Do("click Canvas/LastSave/Panel/GiveUpButton");
        player.Do("wait 1");
        Assert.Contains("Canvas/Meters/Ride", player.Screen());
        Assert.DoesNotContain("Canvas/LastSave", player.Screen());
        // Checked on the meters screen, before the after-screen, so the ride's pickups are not
        // added yet and the coins still show 1950.
        Assert.Equal(1950, (int)Data.coins);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TutorialRidePaysOutGrantsTheGoalShowsTheCarForSaleAndGoesOnToTheMenu()
    {
        var player = Tutorial();
        RideUpAndBack(player);
        player.Do("wait 13");
        var meters = Ride.Meters;
        Assert.InRange(meters, 150, 400);
        // The meters of this ride are the whole total, because a first start has no earlier rides.
        Assert.Equal(meters, (int)Data.totalMetersTraveled);
        var screen = player.Screen();
        Assert.Contains("Canvas/After/Coins: +100", screen);
        Assert.Contains("Canvas/After/Blueprints: +1", screen);
        Assert.Contains("Canvas/After/Goals/Goal1/Layout/CoinValue: +100", screen);
        // 2000 at the start, plus 100 from pickups, plus 100 for the first goal, makes 2,200; only
        // the first of the level's goals is granted.
        Assert.Contains("Canvas/After/MainBar/Coins/Value: 2,200", screen);
        Assert.Contains("Canvas/After/CarForSale/Name: Buggy", screen);
        Assert.Contains("Canvas/After/CarForSale/Price: 1,500", screen);
        Assert.True(Settings.LevelPreferences.levelSettings[0].rewards[0].isRewarded);
        Assert.False(Settings.LevelPreferences.levelSettings[0].rewards[1].isRewarded);
        // The tutorial state moves to Done only once the menu button is clicked.
        Assert.Equal(GameSettings.TutorialState.GoToMainMenu, Data.tutorial.state);

        player.Do("click Canvas/After/Result/MenuButton");
        player.Do("wait 2");
        Assert.StartsWith("[Menu]", player.Screen());
        Assert.Contains("Menu/StoreCars/Title", player.Screen());
        Assert.Equal(GameSettings.TutorialState.Done, Data.tutorial.state);

        player.Restart();
        // The restart reloads the save, so the payout and the meters must have been written when
        // the game quit.
        Assert.Equal(2200, (int)Data.coins);
        Assert.Equal(1, (int)Data.blueprints);
        Assert.Equal(meters, (int)Data.totalMetersTraveled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CivilCarsRoamAndFollowTheRouteErasingUntilThePlayersCarTouchesThem()
    {
        // A traffic car that meets the player's car on the street would turn to the player's paint at once.
        var player = Level1(3);
        Assert.StartsWith("[Level1]", player.Screen());

        // Up the street and off the city's north edge: from here on only the civil cars change the paint.
        player.Do("tap");
        player.Do("wait 6");
        var roaming = Player.Find<PathfindingRandomRoam>();
        // The roaming car has moved, and it is then turned off so that from here on only the
        // route's traffic car touches the paint.
        Assert.NotEqual(new Vector3(12f, 0f, 0f), roaming.transform.position);
        // Its velocity is its speed on the ground, wherever in the city it is.
        Assert.InRange(roaming.GetVelocity().magnitude, 0.5f * roaming.nmAgent.speed, 1.5f * roaming.nmAgent.speed);
        roaming.gameObject.SetActive(false);

        var painted = MaskCamera.Instance.PercentCompleted;
        player.Do("wait 22");
        // With seed 3, exactly one traffic car has spawned by now; Single fails on none or on more
        // than one.
        var traffic = Player.Find<RouteController>().GetSpawnedCars().Single();
        var at = traffic.MyTransform.position;
        // The larger of |x| and |z| near 12 puts the car on the edge of a square around the
        // origin, on whichever side it is.
        Assert.InRange(Mathf.Max(Mathf.Abs(at.x), Mathf.Abs(at.z)), 11.5f, 12.5f);
        Assert.False(traffic.ParticlesFriendly);
        // An unfriendly car erases: the painted share has dropped since the roaming car was turned
        // off.
        Assert.True(MaskCamera.Instance.PercentCompleted < painted);
        player.Do("wait 1");
        Assert.NotEqual(at, traffic.MyTransform.position);
        Assert.InRange(traffic.GetVelocity().magnitude, 0.5f * traffic.carSpeed, 1.5f * traffic.carSpeed);

        // The player's car runs into it: it turns to the player's paint.
        Ride.CarScript.transform.position = traffic.MyTransform.position;
        player.Do("frames 1");
        Assert.True(traffic.ParticlesFriendly);
        Assert.Equal(Color.white, traffic.brushParticles.startColor);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void APlayerWhoBoughtCoinsGetsTheLastSaveWithoutAVideoAndTheCarRepaired()
    {
        var player = Tutorial();
        // A coin purchase on record makes the last-save button read "Get it" instead of offering a
        // video.
        Data.coinsBought = (SecuredInt)1;
        player.Do("tap");
        player.Do("wait 1");
        // Taking the whole health stops the car and brings up the last save without waiting for
        // the fuel to run out.
        Ride.CarScript.AddHealth(-1f);
        player.Do("wait 5");
        Assert.Contains("Canvas/LastSave/Bg2/VideoButton/Text: Get it", player.Screen());

        player.Do("click Canvas/LastSave/Bg2/VideoButton");
        player.Do("wait 1");
        Assert.Equal(1f, Ride.CarScript.Health);
        var from = Ride.CarScript.transform.position;
        player.Do("wait 1");
        Assert.NotEqual(from, Ride.CarScript.transform.position);
    }

    [Fact]
    public void ATrafficCarHitDamagesTheCarAndDerailsItEnoughHitsStopTheCarUntilTheLastSaveRepairsIt()
    {
        // These draws bring a traffic car onto the loop's south edge, where the car turns west against it.
        var player = Level1(8);
        player.Do("tap");
        player.Do("wait 1");
        player.Do("steer left");
        player.Do("wait 0.75");
        player.Do("steer none");
        player.Do("wait 0.75");
        // One hit leaves 25% damage, so four hits use up all the health: 4 × 25 = 100.
        Assert.Contains("Canvas/Hud/Damage/Value: 25%", player.Screen());
        var traffic = Player.Find<WaypointCarFollow>();
        var at = traffic.MyTransform.position;
        player.Do("wait 1");
        // The hit car has left its route and stays where it is, which lets the loop below hit it
        // again at the same spot.
        Assert.Equal(at, traffic.MyTransform.position);

        // Three more hits on it: no health left, the car stops as out of fuel.
        var car = Ride.CarScript.transform;
        // Each round moves the car away for a frame and back for a frame, so every return counts
        // as a new touch; three rounds plus the first hit make four.
        for (int i = 0; i < 3; i++)
        {
            car.position = Vector3.zero;
            player.Do("frames 1");
            car.position = at;
            player.Do("frames 1");
        }
        player.Do("wait 5");
        Assert.Contains("Canvas/LastSave/Panel/Price/Value: 50", player.Screen());
        player.Do("click Canvas/LastSave/Panel/BuyButton");
        player.Do("wait 1");
        // The paid save repairs the car as well as letting it drive on.
        Assert.Contains("Canvas/Hud/Damage/Value: 0%", player.Screen());
        var from = car.position;
        player.Do("wait 1");
        Assert.NotEqual(from, car.position);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CoinAndFuelUpgradesPayMoreAndFillMoreOfTheTankThatTheCarsCardShows()
    {
        var player = Player.Returning();
        var achievements = Player.Find<AchievementsPreferences>().achievementSettings;
        // The upgrades are claimed and car 5 is freed before the restart, so the loaded save gives
        // the ride both.
        achievements.First(a => a.type == AchievementType.coinUpgrade).state = AchievementState.claimed;
        achievements.First(a => a.type == AchievementType.fuelUpgrade).state = AchievementState.claimed;
        Settings.CarPreferences.FreeCar(5);
        player.Restart();
        Play(player);
        player.Do("tap");
        player.Do("wait 5");
        // 10 coins of 10, each 10% more; the Monster's full tank, 10% more.
        Assert.Equal(110, Ride.CoinsCollected);
        Assert.Equal(220f, Ride.CarScript.fuelCapacity);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PowerUpAppearsOnTheStreetRunsForItsTimeInTheHudSlotWhileItActsAndALeftOneRunsOut()
    {
        var player = Player.Returning();
        var achievements = Player.Find<AchievementsPreferences>();
        achievements.achievementSettings.First(a => a.type == AchievementType.unlockMagnet).state = AchievementState.claimed;
        player.Restart();
        Play(player);

        player.Do("tap");
        // By 3.1 s after the tap the magnet has been placed on the street, 17 m along z.
        player.Do("wait 3.1");
        var powerUp = Player.Find<PowerUp>();
        Assert.Equal(PowerUpType.CashOMagnet, powerUp.powerUpType);
        Assert.Equal(17f, powerUp.transform.position.z);

        player.Do("wait 2.5");
        var manager = Player.Find<PowerUpManager>();
        Assert.Equal(PowerUpType.CashOMagnet, manager.activePowerUps.Single().type);
        // The HUD slot counts down from the power-up's time; after 2.5 s on the street it reads 3
        // or 4.
        Assert.Matches("Canvas/Hud/PowerUp/Slot/Time: [34]", player.Screen());
        // The magnet picks up a coin 3 m off the car's line; once it is over, such a coin stays.
        var car = Ride.CarScript.transform;
        var coin = Player.Find<CollectableManager>().coinPrefab;
        var coins = Ride.CoinsCollected;
        // The coin is put 4 m ahead and 3 m to the side, off the car's line, so only the magnet
        // can pull it in.
        UnityEngine.Object.Instantiate(coin, car.position + car.forward * 4f + car.right * 3f, Quaternion.identity);
        player.Do("wait 1");
        Assert.Equal(coins + 10, Ride.CoinsCollected);

        player.Do("wait 4");
        Assert.Empty(manager.activePowerUps);
        Assert.DoesNotContain("Canvas/Hud/PowerUp/Slot", player.Screen());
        UnityEngine.Object.Instantiate(coin, car.position + car.forward * 4f + car.right * 3f, Quaternion.identity);
        player.Do("wait 1");
        Assert.Equal(coins + 10, Ride.CoinsCollected);
        // A second power-up is lying on the street and has not been picked up.
        var left = Player.Find<PowerUp>();
        Assert.NotNull(left);
        player.Do("wait 10");
        // Unity's == reports a destroyed object as null, while Assert.Null would still see the C#
        // reference, so the check compares with ==.
        Assert.True(left == null);
        Assert.Empty(manager.activePowerUps);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RideMetersFinishTheDailyTaskOnceThenTheNextTaskWaits()
    {
        var player = Player.Returning();
        var task = Player.Find<DailyTaskPreferences>();
        // A 100 m task, not yet started, on its first reward, and made available by setting its
        // time one second in the past.
        task.GeneratedMeters = 100;
        task.CurrentMeters = 0;
        task.RewardIndex = 0;
        task.Time = DateTime.UtcNow.AddSeconds(-1);
        Play(player);
        RideUpAndBack(player);
        Assert.Contains("Canvas/Meters/DailyTask: 100 m / 100 m", player.Screen());
        player.Do("wait 13");
        Assert.Equal(2000 + 200 + 100 + 100, (int)Data.coins);
        Assert.False(task.IsAvailable);
        // Finishing starts a wait of about twelve hours, moves the task on to reward 1 and clears
        // its meters.
        Assert.InRange(task.RemainingTime.TotalHours, 11.9, 12);
        Assert.Equal(1, task.RewardIndex);
        Assert.Equal(0, task.CurrentMeters);

        player.Do("click Canvas/After/Result/MenuButton");
        player.Do("wait 2");
        player.Do("click Menu/Bar/Home");
        player.Do("wait 1");
        Play(player);
        RideUpAndBack(player);
        Assert.Contains("Canvas/Meters/Ride", player.Screen());
        // While the task waits, the meters screen has no task line and the ride adds no meters to
        // it.
        Assert.DoesNotContain("DailyTask", player.Screen());
        Assert.Equal(0, task.CurrentMeters);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ATapOnThePauseScreenBeforeTheRideDoesNotStartIt()
    {
        var player = Tutorial();
        player.Do("wait 1");
        // Escape held for one frame pauses the game before the ride has started.
        Input.SetKey(KeyCode.Escape, true);
        player.Do("frames 1");
        Input.SetKey(KeyCode.Escape, false);
        player.Do("tap");
        // A tap on the pause screen leaves gameStarted false; only a tap after resuming starts the
        // ride.
        player.Do("wait 2");
        Assert.Contains("Canvas/Pause/Title: PAUSED", player.Screen());
        Assert.False(GameStateManager.gameStarted);
        player.Do("click Canvas/Pause/ResumeButton");
        player.Do("tap");
        player.Do("wait 1");
        Assert.True(GameStateManager.gameStarted);
        Assert.DoesNotContain("TAP TO RIDE", player.Screen());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TooFewCoinsForTheLastSaveLeaveItOpenAndTheCoinsUntouched()
    {
        var player = Tutorial();
        // 30 coins are fewer than the first paid save's 50.
        Data.coins = 30;
        player.Do("tap");
        player.Do("wait 35");
        player.Do("click Canvas/LastSave/Panel/BuyButton");
        player.Do("wait 1");
        Assert.Equal(30, (int)Data.coins);
        Assert.Equal(0, (int)Data.lastSavesUsed);
        // The failed purchase leaves the game paused, with the panel still open at the same price.
        Assert.True(GameStateManager.gamePaused);
        Assert.Contains("Canvas/LastSave/Panel/Coins: 30", player.Screen());
        Assert.Contains("Canvas/LastSave/Panel/Price/Value: 50", player.Screen());
    }

    [Fact]
    public void AGoalAlreadyGrantedIsNotPaidAgain()
    {
        var player = Tutorial();
        RideUpAndBack(player);
        player.Do("wait 13");
        Assert.Equal(2200, (int)Data.coins);
        player.Do("click Canvas/After/Result/MenuButton");
        player.Do("wait 2");
        player.Do("click Menu/Bar/Home");
        player.Do("wait 1");
        Play(player);
        RideUpAndBack(player);
        player.Do("wait 13");
        // The second ride adds only its 100 from pickups, because the first goal was granted on
        // the first ride.
        Assert.Equal(2300, (int)Data.coins);
        Assert.Contains("Canvas/After/MainBar/Coins/Value: 2,300", player.Screen());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void QuittingFromPauseEndsTheRideWithoutTheLastSaveAndPaysWhatWasCollected()
    {
        var player = Tutorial();
        player.Do("tap");
        player.Do("wait 5");
        player.Do("click Canvas/Hud/PauseButton");
        player.Do("click Canvas/Pause/QuitButton");
        player.Do("wait 2");
        Assert.Contains("Canvas/Meters/Ride", player.Screen());
        Assert.DoesNotContain("PAUSED", player.Screen());
        player.Do("wait 13");
        Assert.DoesNotContain("Canvas/LastSave", player.Screen());
        // Five seconds of riding collect the street's 100 coins and one blueprint, but paint too
        // little for the first goal.
        Assert.Equal(2100, (int)Data.coins);
        Assert.Equal(1, (int)Data.blueprints);
        Assert.InRange((int)Data.totalMetersTraveled, 20, 40);
        Assert.False(Settings.LevelPreferences.levelSettings[0].rewards[0].isRewarded);
        Assert.Empty(Engine.Errors);
    }
}
