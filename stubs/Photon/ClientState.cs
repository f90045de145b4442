// Stand-in for ClientState (Photon PUN): the detailed connection state.
public enum ClientState
{
    PeerCreated,
    ConnectingToMasterserver,
    JoiningLobby,
    JoinedLobby,
    Joining,
    Joined,
    Disconnected,
}
