// Stand-in for Room (Photon PUN): the joined room with its custom properties, players and event cache.
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>
/// Unlike PUN's Room, name, options and players are internal fields here, not public properties.
/// </summary>
public class Room
{
    readonly Hashtable properties = new Hashtable();
    internal readonly string name;
    internal readonly string version;
    internal readonly RoomOptions options;
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal readonly List<CachedEvent> cache = new List<CachedEvent>();
    internal readonly List<GameObject> instantiated = new List<GameObject>();
    internal int masterClientId;
    internal int lastActorId;
    internal int lastViewId;

    internal Room(string name, RoomOptions options, string version)
    {
        this.name = name;
        this.options = options;
        this.version = version;
        if (options.customRoomProperties != null) PhotonNetwork.MergeProperties(properties, options.customRoomProperties, null);
    }

    public Hashtable customProperties { get { return properties; } }

    /// <summary>
    /// webForward is ignored: with no server, nothing goes to web hooks as in PUN.
    /// </summary>
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        var changed = PhotonNetwork.MergeProperties(properties, propertiesToSet, expectedValues);
        if (changed != null && PhotonNetwork.room == this)
            PhotonNetwork.Answer(() => PhotonNetwork.Send("OnPhotonCustomRoomPropertiesChanged", changed));
    }

    internal bool Accepts(string gameVersion)
    {
        return options.isOpen && options.isVisible && version == gameVersion && (options.maxPlayers == 0 || players.Count < options.maxPlayers);
    }

    internal void RemoveCached(byte code, object filter, int[] actors)
    {
        cache.RemoveAll(e => e.code == code && System.Array.IndexOf(actors, e.sender) >= 0 && Matches(filter, e.content));
    }

    static bool Matches(object filter, object content)
    {
        var wanted = filter as Hashtable;
        var table = content as Hashtable;
        if (filter == null) return true;
        if (wanted == null || table == null) return Equals(filter, content);
        foreach (var pair in wanted)
            if (!table.ContainsKey(pair.Key) || !Equals(table[pair.Key], pair.Value)) return false;
        return true;
    }

    internal class CachedEvent
    {
        public byte code;
        public object content;
        public int sender;
    }
}
