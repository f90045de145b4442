// Stand-in for PhotonPlayer (Photon PUN): a player with its actor number, name and custom properties.
using ExitGames.Client.Photon;

public class PhotonPlayer
{
    readonly Hashtable properties = new Hashtable();

    internal PhotonPlayer(bool isLocal, int id, string name)
    {
        this.isLocal = isLocal;
        ID = id;
        this.name = name;
    }

    public int ID { get; internal set; }
    public string name { get; set; }
    public bool isLocal { get; private set; }
    public bool isMasterClient { get { return PhotonNetwork.IsMaster(this); } }
    public Hashtable customProperties { get { return properties; } }

    /// <summary>
    /// webForward is ignored here; PUN would forward the change to web hooks.
    /// </summary>
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        var changed = PhotonNetwork.MergeProperties(properties, propertiesToSet, expectedValues);
        if (changed != null && PhotonNetwork.InRoom(this))
            PhotonNetwork.Answer(() => PhotonNetwork.Send("OnPhotonPlayerPropertiesChanged", new object[] { this, changed }));
    }
}
