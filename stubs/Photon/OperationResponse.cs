// Stand-in for ExitGames.Client.Photon.OperationResponse (Photon PUN): a server's answer, named by IPunCallbacks only.
namespace ExitGames.Client.Photon
{
    public class OperationResponse
    {
    }
}
