using UnityEngine;

/// <summary>
/// Gives the running game: the multiplayer controller in a match, else the single-player one.
/// </summary>
public class GameControllerManager : Singleton<GameControllerManager>
{
    private MonoBehaviour current;

    public IGameController GameController
    {
        get
        {
            if (current == null)
            {
                if (!MultiplayerController.IsNull)
                {
                    current = Singleton<MultiplayerController>.Instance;
                }
                else
                {
                    current = Singleton<GameController>.Instance;
                }
            }
            return (IGameController)current;
        }
    }
}
