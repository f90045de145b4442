// Stand-in for TypedLobby (Photon PUN): the lobby a room is listed in; only the default one exists.
public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}
