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
