// Stand-in for DisconnectCause (Photon PUN): why connecting failed or the connection was lost.
public enum DisconnectCause
{
    ExceptionOnConnect,
    DisconnectByClientTimeout,
}
