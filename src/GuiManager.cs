using UnityEngine;

/// <summary>
/// Gives the in-game GUI of the loaded scene: GUIGame in a single-player ride, MPGameGui in a match.
/// </summary>
public class GuiManager : Singleton<GuiManager>
{
    /// <summary>
    /// Snapshot priorities; 0 is the meters screen's own shot, so both stay above it.
    /// </summary>
    public enum SnapshotType
    {
        Tumbling = 1,
        Combo = 2
    }

    private MonoBehaviour gameGui;

    public IGameGui GameGui
    {
        get
        {
            if (gameGui == null)
            {
                gameGui = FindObjectOfType<GUIGame>();
                if (gameGui == null)
                {
                    gameGui = FindObjectOfType<MPGameGui>();
                }
            }
            return gameGui as IGameGui;
        }
    }
}
