using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using WebAccount;
using Xunit;

// The multiplayer hub, the lobby, the match, its results, the leagues and the round rewards,
// played against the Photon and web-service stand-ins by the local player alone.
[Collection("engine")]
public class MultiplayerTests
{
    const string Hub = "Menu/Multiplayer";
    const string BuyFirst = "click Lobby/PowerUps/List/PowerUp(Clone)/Buy";
    const string CommonReward = "PopupCanvas/PopupManager/MpRewardCommonPopup";

    static SaveData Data { get { return Player.Find<GameSettings>().data; } }

    static MultiplayerData MpData { get { return Player.Find<MultiplayerData>(); } }

    // A returning player in the multiplayer hub, the day's bonus taken and the sale offer closed.
    static Player ToHub()
    {
        var player = Player.Returning();
        player.Do("wait 1");
        player.Do("click PopupCanvas/PopupManager/DailyBonusPopup/Claim");
        player.Do("wait 1");
        player.Do("click Menu/MainMenu/Multiplayer");
        player.Do("wait 1");
        player.Do("click PopupCanvas/PopupManager/InApp1SalePopUp/Close");
        return player;
    }

    // Play: the lobby connects, makes a room and seats the player.
    static void ToLobby(Player player)
    {
        player.Do("click " + Hub + "/Play");
        player.Do("wait 3");
    }

    // Runs half seconds until the text shows, at most for the given time.
    static void Shows(Player player, string text, float seconds)
    {
        for (float waited = 0f; waited < seconds && !player.Screen().Contains(text); waited += 0.5f) player.Do("wait 0.5");
        var screen = player.Screen();
        Assert.True(screen.Contains(text), "no " + text + " on " + screen + string.Join("\n", Engine.Errors));
    }

    // From the hub through a whole match (the car runs dry and the match ends early) to the results.
    static void PlayToResults(Player player)
    {
        ToLobby(player);
        Shows(player, "Menu/Results/Rewards/Buttons/NoThanks", 80);
    }

    // The player's row in the round of the common or the special league, as the web service keeps it
    // (null while the player has no match in it).
    static Operations.LeaderboardLine Row(Player player, bool common)
    {
        Operations.LeaderboardLine mine = null;
        System.Action<System.Collections.Generic.IEnumerable<Operations.LeaderboardLine>> find = lines =>
        {
            foreach (var line in lines) if (line.player.id_player == LoginInfo.getInstance().GetPlayerID()) mine = line;
        };
        if (common) Operations.GetInstance().GetCommonLeaderboard2(false, (e, lines) => find(lines));
        else Operations.GetInstance().GetSpecialLeaderboard2(false, (e, lines) => find(lines));
        player.Do("frames 2");
        return mine;
    }

    // The server's clock moves on a week: the round ends, the hub goes back to the main menu, and the
    // rewards of the rounds the player had matches in show.
    static void NewRound(Player player)
    {
        player.Do("days 7");
        Shows(player, "Menu/MainMenu/Multiplayer", 3);
        player.Do("wait 4");
    }

    // What the popup on screen grants, e.g. " 1,500" coins.
    static int Value(string screen, string path)
    {
        return int.Parse(Regex.Match(screen, Regex.Escape(path) + ": *([0-9,]+)").Groups[1].Value.Replace(",", ""));
    }

    [Fact]
    public void HubChangesTheNicknameShowsTheLeaguesNewsAndTipsAndTurnsOnRecording()
    {
        var player = ToHub();
        var screen = player.Screen();
        Assert.Contains(Hub + "/Leagues/Common/Row1/Rank: 1.", screen);
        Assert.Contains(Hub + "/Leagues/Special/Row1/Rank: 1.", screen);
        Assert.Matches(Hub + @"/Leagues/Common/Time: \d+:\d\d:\d\d", screen);

        var name = "Artist" + new System.Random().Next(1000, 10000);
        player.Do("type " + Hub + "/Nickname " + name);
        screen = player.Screen();
        Assert.Contains(Hub + "/Message/Text: NICKNAME SUCCESSFULLY CHANGED", screen);
        Assert.Contains(Hub + "/Nickname/Text: " + name, screen);
        Assert.DoesNotContain(Hub + "/NicknameHint", screen);
        Assert.Equal(name, LoginInfo.getInstance().GetPlayerNickname());
        Assert.Equal(name, PhotonNetwork.playerName);

        player.Do("click " + Hub + "/Everyplay");
        Assert.True(Data.isEveryplayEnabled);
        Assert.Contains(Hub + "/Everyplay/State: On", player.Screen());

        player.Do("click " + Hub + "/Tabs/News");
        player.Do("wait 1");
        screen = player.Screen();
        Assert.Contains(Hub + "/NewsAndTips/News: New league round every week", screen);
        Assert.Contains(Hub + "/NewsAndTips/Tip: ", screen);
        Assert.DoesNotContain(Hub + "/Leagues/Common/Row1", screen);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TakenOrWrongNicknameIsRefusedAndTheNicknameStays()
    {
        var player = ToHub();
        var nickname = LoginInfo.getInstance().GetPlayerNickname();

        player.Do("type " + Hub + "/Nickname Speedy");
        Assert.Contains(Hub + "/Message/Text: ERROR!  NICKNAME ALREADY TAKEN", player.Screen());
        Assert.Contains(Hub + "/Nickname/Text: " + nickname, player.Screen());

        player.Do("type " + Hub + "/Nickname a!");
        Assert.Contains(Hub + "/Message/Text: ERROR!  CHARACTERS NOT ALLOWED", player.Screen());
        Assert.Equal(nickname, LoginInfo.getInstance().GetPlayerNickname());
    }

    [Fact]
    public void HubGoesBackToTheMainMenuWhenTheConnectionDrops()
    {
        var player = ToHub();
        player.Do("offline");
        player.Do("wait 1");

        var screen = player.Screen();
        Assert.Contains("Menu/MainMenu/Multiplayer", screen);
        Assert.Contains("Menu/WifiWarning/Text: No internet connection", screen);
        Assert.DoesNotContain(Hub + "/Play", screen);
    }

    [Fact]
    public void LobbySeatsThePlayerSellsAPowerUpToTheTeamAndStartsTheMatch()
    {
        var player = ToHub();
        int coins = Data.coins;
        ToLobby(player);

        var screen = player.Screen();
        Assert.Contains("Lobby/Team1/Seat1/Name: " + LoginInfo.getInstance().GetPlayerNickname(), screen);
        Assert.Equal(1, MpData.localTeam);
        var cars = Player.Find<GameSettings>().CarPreferences;
        Assert.Same(cars.carSettings[cars.selectedCarIndex].uiSprite, Commands.Find("Lobby/Team1/Seat1/Car").GetComponent<Image>().sprite);
        Assert.Contains("Lobby/PowerUps/Price: 5", screen);

        // Too few coins: nothing is bought.
        Data.coins = 3;
        player.Do(BuyFirst);
        player.Do("wait 1");
        Assert.Equal(3, (int)Data.coins);
        Assert.Empty(Player.Find<MultiplayerPowerUpManager>().GetPowerUpsForTeam(1));
        Assert.DoesNotContain("BOUGHT", player.Screen());

        Data.coins = coins;
        player.Do(BuyFirst);
        player.Do("wait 1");
        Assert.Equal(coins - 5, (int)Data.coins);
        Assert.Equal(new[] { PowerUpType.CopFreezer }, Player.Find<MultiplayerPowerUpManager>().GetPowerUpsForTeam(1));
        screen = player.Screen();
        Assert.Contains("Lobby/PowerUps/List/PowerUp(Clone)/Bought: BOUGHT", screen);
        Assert.Contains("Lobby/PowerUps/Price: 25", screen);

        Shows(player, "MPLoading/Text: Loading...", 20);
        Assert.DoesNotContain("Lobby/PowerUps", player.Screen());
        Shows(player, "MPGameGui/Countdown: Waiting for other players...", 20);
        Assert.Contains(Application.loadedLevelName, MultiplayerScenes.Levels);
        Assert.Equal(2, PhotonNetwork.room.customProperties["power1"]);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void MatchPaintsPicksUpRevivesAndTurnsThePaintIntoTrophiesAndASentScore()
    {
        var player = ToHub();
        var row = Row(player, true);
        int score = row == null ? 0 : row.score;
        ToLobby(player);
        player.Do(BuyFirst);

        Shows(player, "MPGameGui/Time: 4:59", 30);
        Shows(player, "MPGameGui/Paint/Ours: 100%", 2);
        Assert.Contains("MPGameGui/Paint/Theirs: 0%", player.Screen());
        Shows(player, "MPGameGui/OurPowerUps/Slot1/PowerUp/Time: ", 10);

        // Out of fuel, the player fixes the car for coins and drives on.
        Shows(player, "MPGameGui/Revive/You/Fix/Price: ", 40);
        var panel = Player.Find<UiRevivePanel>();
        int coins = Data.coins, price = (int)panel.Get("yourPrice");
        player.Do("click MPGameGui/Revive/You/Fix");
        Assert.Equal(coins - price, (int)Data.coins);
        Assert.True(Player.Find<MultiplayerController>().LocalCar.CurrentFuel > 0f);

        // Dry again, the match ends early: the winners' trophies, shared down by the power-up they
        // bought, go to the leagues, and the menu shows the results.
        player.Do("wait 1");
        Shows(player, "MPGameGui/Revive/You/Fix/Price: ", 15);
        Shows(player, "MPGameGui/Countdown: Game ends in", 2);
        Shows(player, "Menu/Results/Rewards", 15);
        Assert.Equal(66, MpData.localTrophys);
        Assert.Equal(-33, MpData.enemyTrophys);
        Assert.True(MpData.coinsCollected > 0);
        Assert.Equal(score + 66, Row(player, true).score);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ResultsCreditTheMatchDoubledForAVideoRevealTheWinAndGoOnToTheLeague()
    {
        var player = ToHub();
        int coins = Data.coins, blueprints = Data.blueprints;
        PlayToResults(player);
        int won = MpData.coinsCollected, found = MpData.blueprintsCollected;
        Assert.True(won > 0 && found > 0);
        Assert.Equal(coins + won, (int)Data.coins);

        player.Do("wait 3");
        player.Do("click Menu/Results/Rewards/Buttons/Double");
        Shows(player, "Menu/Results/Result/Winners: WINNERS", 15);
        Assert.Equal(coins + 2 * won, (int)Data.coins);
        Assert.Equal(blueprints + 2 * found, (int)Data.blueprints);
        Shows(player, "Menu/Results/Result/Buttons/Next", 10);
        var screen = player.Screen();
        Assert.Contains("Menu/Results/Result/Yours/Paint: 100%", screen);
        Assert.Contains("Menu/Results/Result/Yours/Trophies/Value: +100", screen);
        Assert.Contains("Menu/Results/Result/Theirs/Trophies/Value: -50", screen);

        player.Do("click Menu/Results/Result/Buttons/Next");
        player.Do("wait 1");
        Assert.Contains("Menu/Leaderboards/Board/Title: ", player.Screen());
        player.Restart();
        Assert.Equal(coins + 2 * won, (int)Data.coins);
    }

    [Fact]
    public void LeagueShowsHowFarTheMatchMovedThePlayerWithTheTiersAndTheRoundCountdown()
    {
        // A new round: its first match puts the player on the boards, the second moves them up.
        var player = ToHub();
        NewRound(player);
        player.Do("click Menu/MainMenu/Multiplayer");
        player.Do("wait 1");
        PlayToResults(player);
        player.Do("click Menu/Results/Rewards/Buttons/NoThanks");
        Shows(player, "Menu/Results/Result/Buttons/Next", 15);
        player.Do("click Menu/Results/Result/Buttons/Next");
        player.Do("wait 1");
        player.Do("click Menu/Leaderboards/Next");
        player.Do("wait 1");
        int common = Row(player, true).rank, special = Row(player, false).rank;
        PlayToResults(player);
        player.Do("click Menu/Results/Rewards/Buttons/NoThanks");
        Shows(player, "Menu/Results/Result/Buttons/Next", 15);
        player.Do("click Menu/Results/Result/Buttons/Next");
        player.Do("wait 1");

        var screen = player.Screen();
        bool isCommon = screen.Contains("Menu/Leaderboards/Board/Title: Common league");
        int moved = (isCommon ? common : special) - Row(player, isCommon).rank;
        Assert.True(moved > 0);
        Assert.Contains("Menu/Leaderboards/Board/View/Rows/Row(Clone)/Up/Value: +" + moved, screen);
        Assert.Matches(@"Menu/Leaderboards/Board/Time: \d+:\d\d:\d\d", screen);
        Assert.Contains("Menu/Leaderboards/Next/Text: NEXT", screen);

        // The other league's tab: its rewards for the first tier (coins in the common league, a battery
        // slot in the special one).
        player.Do("click Menu/Leaderboards/Tabs/" + (isCommon ? "Special" : "Common"));
        player.Do("wait 1");
        var tier = isCommon ? "RewardBattery/Text: +1" : "RewardCoins/RewardValue:  3,000";
        Assert.Contains("Menu/Leaderboards/Board/Rewards/Tier(Clone)/Content/" + tier, player.Screen());
        player.Do("click Menu/Leaderboards/Tabs/Legendary");
        player.Do("wait 1");
        screen = player.Screen();
        Assert.Contains("Menu/Leaderboards/Board/Title: Legendary league", screen);
        Assert.Contains("Menu/Leaderboards/Board/Rewards/Tier(Clone)/Content/RewardCrown1: Gold crown", screen);
        Assert.DoesNotContain("Menu/Leaderboards/Board/Time", screen);
        Assert.Empty(Engine.Errors);

        // A league loaded again while its last load still waits shows its rows once; a load that
        // fails takes the loading sign away.
        var board = Player.Find<UiLeaderboardController>();
        int rows = Regex.Matches(screen, @"Row\(Clone\)/Rank").Count;
        board.LoadLeaderboardLegendary();
        board.LoadLeaderboardLegendary();
        player.Do("wait 1");
        Assert.Equal(rows, Regex.Matches(player.Screen(), @"Row\(Clone\)/Rank").Count);
        board.ClearData();
        Application.internetReachability = NetworkReachability.NotReachable;
        board.LoadLeaderboardCommon();
        player.Do("frames 2");
        Assert.False(board.loading.activeSelf);
    }

    [Fact]
    public void FinishedRoundPaysItsRewardIntoTheSaveAndTheServerKeepsItsStateAcrossARestart()
    {
        var player = ToHub();
        player.Do("type " + Hub + "/Nickname Picasso");
        PlayToResults(player);
        int score = Row(player, true).score;
        int coins = Data.coins;

        // A new start on the same folder: the web service has the nickname and the match's trophies.
        player.Restart();
        player.Do("click Menu/MainMenu/Multiplayer");
        player.Do("wait 1");
        Assert.Contains(Hub + "/Nickname/Text: Picasso", player.Screen());
        Assert.Equal(score, Row(player, true).score);
        NewRound(player);
        Shows(player, CommonReward + "/Claim", 1);
        var screen = player.Screen();
        Assert.Contains("Menu/MainMenu/Multiplayer", screen);
        Assert.Matches(CommonReward + @"/Background/Rank: \d+", screen);
        int reward = Value(screen, CommonReward + "/Background/Content/RewardCoins/RewardValue");

        player.Do("click " + CommonReward + "/Claim");
        Assert.Equal(coins + reward, (int)Data.coins);
        player.Restart();
        Assert.Equal(coins + reward, (int)Data.coins);
    }

    [Fact]
    public void RoundWithoutAMatchPaysNothing()
    {
        // A new player: the web service holds no match of theirs.
        var player = ToHub();
        int coins = Data.coins;

        NewRound(player);
        Assert.DoesNotContain("MpReward", player.Screen());
        Assert.Equal(coins, (int)Data.coins);
    }
}
