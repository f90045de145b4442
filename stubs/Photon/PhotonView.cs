// Stand-in for PhotonView (Photon PUN): the network identity of an object made by PhotonNetwork.Instantiate.
using UnityEngine;

public class PhotonView : MonoBehaviour
{
    internal static PhotonPlayer instantiatingOwner;
    internal static object[] instantiatingData;

    public PhotonView()
    {
        if (instantiatingOwner == null) return;
        owner = instantiatingOwner;
        instantiationData = instantiatingData;
        viewID = PhotonNetwork.AllocateViewID();
    }

    public int viewID { get; internal set; }
    public PhotonPlayer owner { get; internal set; }
    public object[] instantiationData { get; internal set; }
}
