// Stand-in for RaiseEventOptions (Photon PUN): receivers and caching of a raised event.
public class RaiseEventOptions
{
    internal static readonly RaiseEventOptions Default = new RaiseEventOptions();

    public ReceiverGroup Receivers;
    public int[] TargetActors;
    public EventCaching CachingOption;
}
