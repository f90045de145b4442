using System;
using System.IO;
using UnityEngine;

// Runs the host as the player does: a start (first or with the save left by the last one), then typed commands.
public class Player
{
    readonly Commands commands = new Commands();

    public static Player FirstStart()
    {
        var folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_PREFS_DIR", folder);
        return Start();
    }

    // A player who has been here before: the first start's overscan set-up and tutorial are behind them,
    // so the start goes to the menu.
    public static Player Returning()
    {
        var player = FirstStart();
        var data = Find<GameSettings>().data;
        data.overscanShowed = true;
        data.tutorial.state = GameSettings.TutorialState.Done;
        return player.Restart();
    }

    // Quits (the save is written) and starts again on the same save.
    public Player Restart()
    {
        Do("quit");
        return Start();
    }

    static Player Start()
    {
        Engine.Reset();
        PlayerPrefs.Reload();
        Input.Reset();
        // A start is a new process: the game's own state flags start over too.
        GameStateManager.ResetStatesToDefault();
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        var player = new Player();
        player.commands.Boot();
        return player;
    }

    public string Do(string line)
    {
        return commands.Run(line);
    }

    public string Screen()
    {
        return Commands.Screen();
    }

    public static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }
}
