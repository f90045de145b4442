using UnityEngine;

public static class MultiplayerScenes
{
    public static void Register()
    {
    }
}
