// Stand-in for RoomOptions (Photon PUN): the settings of a room being created.
using ExitGames.Client.Photon;

public class RoomOptions
{
    public bool isOpen = true;
    public bool isVisible = true;
    public byte maxPlayers;
    public bool cleanupCacheOnLeave = true;
    public Hashtable customRoomProperties;
}
