// Stand-in for UnityEngine.NetworkReachability (Unity engine): the kind of network connection.
namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2,
    }
}
