/// <summary>
/// The kinds of scene the game tells apart, including overscan and the multiplayer lobby.
/// </summary>
public enum SceneType
{
    None,
    Menu,
    Game,
    Overscan,
    MpLobby
}
