/// <summary>
/// Ride flags shared by static access; GameController.Awake resets both before each ride.
/// </summary>
public static class GameStateManager
{
    public static bool gamePaused;
    public static bool gameStarted;

    public static void ResetStatesToDefault()
    {
        gamePaused = false;
        gameStarted = false;
    }
}
