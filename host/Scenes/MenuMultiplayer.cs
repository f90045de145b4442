using UnityEngine;

// The menu's multiplayer screens (hub, results, leaderboards), built into the Menu scene's canvas.
public static class MenuMultiplayer
{
    public static void Build(GameObject canvas, UiManagerMenu manager)
    {
    }
}
