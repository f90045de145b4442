using UnityEngine;

// The scenes that the game's code loads, built as the Unity editor's scenes would hold them.
public static class Scenes
{
    public const string Boot = "Boot";

    public static void Register()
    {
        Engine.RegisterScene(Boot, BootScene.Build);
        Engine.RegisterScene("Overscan", OverscanScene.Build);
        Engine.RegisterScene("Menu", MenuScene.Build);
        LevelScenes.Register();
        MultiplayerScenes.Register();
    }
}
