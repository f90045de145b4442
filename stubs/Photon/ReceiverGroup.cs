// Stand-in for ReceiverGroup (Photon PUN): which players of the room receive a raised event.
public enum ReceiverGroup
{
    Others = 0,
    All = 1,
    MasterClient = 2,
}
