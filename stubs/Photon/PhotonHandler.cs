// Stand-in for PhotonHandler (Photon PUN): the hidden script whose Update delivers the server's answers.
using UnityEngine;

internal class PhotonHandler : MonoBehaviour
{
    void Update()
    {
        PhotonNetwork.Service();
    }

    void OnDestroy()
    {
        PhotonNetwork.HandlerDestroyed(this);
    }
}
