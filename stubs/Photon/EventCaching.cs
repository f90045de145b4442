// Stand-in for EventCaching (Photon PUN): whether a raised event goes into the room cache or takes events out of it.
public enum EventCaching
{
    DoNotCache = 0,
    AddToRoomCache = 4,
    RemoveFromRoomCache = 6,
}
