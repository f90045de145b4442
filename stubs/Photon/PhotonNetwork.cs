// Stand-in for PhotonNetwork (Photon PUN): an in-process game server for the local player alone, answering a frame later.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;
using Object = UnityEngine.Object;

public static class PhotonNetwork
{
    public delegate void EventCallback(byte eventCode, object content, int senderId);

    public static EventCallback OnEventCall;

    const int SimulatedPing = 40;
    const short NoRandomMatchFound = 32760;
    const short GameIdAlreadyExists = 32766;

    static readonly List<Room> rooms = new List<Room>();
    static readonly List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();
    static ClientState state = ClientState.PeerCreated;
    static string gameVersion;
    static PhotonPlayer local = new PhotonPlayer(true, -1, "");
    static Room joined;
    static PhotonHandler handler;

    public static int sendRate { get; set; } = 20;
    public static int sendRateOnSerialize { get; set; } = 10;
    public static int MaxResendsBeforeDisconnect { get; set; } = 5;
    /// <summary>
    /// Always 0 here, whereas PUN counts the reliable commands it had to resend.
    /// </summary>
    public static int ResentReliableCommands { get { return 0; } }

    public static ClientState connectionStateDetailed { get { return state; } }
    public static bool connected
    {
        get { return state != ClientState.PeerCreated && state != ClientState.ConnectingToMasterserver && state != ClientState.Disconnected; }
    }
    public static bool connectedAndReady
    {
        get { return state == ClientState.JoinedLobby || state == ClientState.Joined; }
    }
    public static Room room { get { return joined; } }
    public static PhotonPlayer player { get { return local; } }
    public static PhotonPlayer[] playerList { get { return joined == null ? new PhotonPlayer[0] : joined.players.ToArray(); } }
    public static string playerName
    {
        get { return local.name; }
        set { local.name = value; }
    }
    public static bool isMasterClient { get { return IsMaster(local); } }
    public static int countOfRooms { get { return connected ? rooms.Count : 0; } }
    /// <summary>
    /// Fixed at 1 while connected, where PUN reports every player on the server; countOfRooms
    /// counts only rooms of this process.
    /// </summary>
    public static int countOfPlayers { get { return connected ? 1 : 0; } }
    /// <summary>
    /// Local real time since startup, not the server-synchronised clock PUN returns.
    /// </summary>
    public static double time { get { return Time.realtimeSinceStartup; } }

    /// <summary>
    /// A fixed 40 while connected, where PUN measures the round trip to the server.
    /// </summary>
    public static int GetPing() { return connected ? SimulatedPing : 0; }

    public static void FetchServerTimestamp()
    {
        // The in-process server keeps the simulated clock itself: there is no offset to fetch.
    }

    /// <summary>
    /// No server settings are read and no network is used: connecting fails only when
    /// Application.internetReachability reads NotReachable as the queued answer runs.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (state != ClientState.PeerCreated && state != ClientState.Disconnected)
        {
            Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + state);
            return false;
        }
        PhotonNetwork.gameVersion = gameVersion;
        state = ClientState.ConnectingToMasterserver;
        Answer(() =>
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                state = ClientState.Disconnected;
                Send("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
                return;
            }
            state = ClientState.JoiningLobby;
            Answer(() =>
            {
                state = ClientState.JoinedLobby;
                Send("OnJoinedLobby");
            });
            Send("OnConnectedToPhoton");
        });
        return true;
    }

    public static void Disconnect()
    {
        if (state == ClientState.PeerCreated || state == ClientState.Disconnected) return;
        Drop();
        Answer(() => Send("OnDisconnectedFromPhoton"));
    }

    /// <summary>
    /// With only the local player, the room list is empty whenever no room is joined, so this
    /// always answers OnPhotonRandomJoinFailed, where PUN would search the server's rooms.
    /// </summary>
    public static bool JoinRandomRoom()
    {
        if (!CanJoin("JoinRandomRoom")) return false;
        var back = state;
        state = ClientState.Joining;
        Answer(() =>
        {
            var found = rooms.Find(r => r.Accepts(gameVersion));
            if (found != null)
            {
                Join(found, false);
                return;
            }
            state = back;
            Send("OnPhotonRandomJoinFailed", new object[] { NoRandomMatchFound, "No match found" });
        });
        return true;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!CanJoin("CreateRoom")) return false;
        var back = state;
        state = ClientState.Joining;
        var options = roomOptions ?? new RoomOptions();
        var name = string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName;
        Answer(() =>
        {
            if (rooms.Exists(r => r.name == name))
            {
                state = back;
                Send("OnPhotonCreateRoomFailed", new object[] { GameIdAlreadyExists, "A game with the specified id already exist." });
                return;
            }
            var created = new Room(name, options, gameVersion);
            rooms.Add(created);
            Join(created, true);
        });
        return true;
    }

    /// <summary>
    /// Nothing leaves the process: only the copy meant for the local player is delivered, a frame
    /// later, and other receivers are skipped.
    /// </summary>
    public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
    {
        if (joined == null)
        {
            Debug.LogWarning("RaiseEvent() failed. Your event is not being sent! Check if your are in a Room and ready to call operations.");
            return false;
        }
        if (options == null) options = RaiseEventOptions.Default;
        var into = joined;
        int sender = local.ID;
        if (options.CachingOption == EventCaching.RemoveFromRoomCache)
        {
            into.RemoveCached(eventCode, eventContent, options.TargetActors ?? new[] { sender });
            return true;
        }
        var content = Copy(eventContent);
        if (options.CachingOption == EventCaching.AddToRoomCache)
            into.cache.Add(new Room.CachedEvent { code = eventCode, content = content, sender = sender });
        bool toLocal;
        if (options.TargetActors != null) toLocal = Array.IndexOf(options.TargetActors, sender) >= 0;
        else if (options.Receivers == ReceiverGroup.All) toLocal = true;
        else if (options.Receivers == ReceiverGroup.MasterClient) toLocal = into.masterClientId == sender;
        else toLocal = false;
        if (toLocal) Answer(() => Deliver(eventCode, content, sender));
        return true;
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
    {
        if (joined == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + state);
            return null;
        }
        var prefab = Resources.Load(prefabName, typeof(GameObject)) as GameObject;
        if (prefab == null || prefab.GetComponent<PhotonView>() == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder and has a PhotonView component.");
            return null;
        }
        GameObject go;
        PhotonView.instantiatingOwner = local;
        PhotonView.instantiatingData = data;
        try { go = (GameObject)Object.Instantiate(prefab, position, rotation); }
        finally
        {
            PhotonView.instantiatingOwner = null;
            PhotonView.instantiatingData = null;
        }
        joined.instantiated.Add(go);
        var info = new PhotonMessageInfo(local, time, go.GetComponent<PhotonView>());
        foreach (var mb in go.GetComponents<MonoBehaviour>()) Call(mb, "OnPhotonInstantiate", info);
        return go;
    }

    // The server side

    internal static bool IsMaster(PhotonPlayer p) { return joined != null && joined.players.Contains(p) && joined.masterClientId == p.ID; }
    internal static bool InRoom(PhotonPlayer p) { return joined != null && joined.players.Contains(p); }
    internal static int AllocateViewID() { return local.ID * 1000 + ++joined.lastViewId; }

    static bool CanJoin(string operation)
    {
        if (connectedAndReady && joined == null && state != ClientState.Joining) return true;
        Debug.LogError(operation + " failed. Client is not on the master server or not yet ready to call operations. Current state: " + state);
        return false;
    }

    static void Join(Room into, bool created)
    {
        joined = into;
        local.ID = ++into.lastActorId;
        into.players.Add(local);
        if (into.players.Count == 1) into.masterClientId = local.ID;
        state = ClientState.Joined;
        foreach (var e in into.cache.ToArray())
        {
            var cached = e;
            Answer(() => Deliver(cached.code, cached.content, cached.sender));
        }
        if (created) Send("OnCreatedRoom");
        if (joined == into) Send("OnJoinedRoom");
    }

    static void LeaveRoom()
    {
        var left = joined;
        if (left == null) return;
        joined = null;
        left.players.Remove(local);
        if (left.options.cleanupCacheOnLeave) left.cache.RemoveAll(e => e.sender == local.ID);
        if (left.players.Count == 0) rooms.Remove(left);
        foreach (var go in left.instantiated) if (go != null) Object.Destroy(go);
        local.ID = -1;
    }

    static void Drop()
    {
        LeaveRoom();
        state = ClientState.Disconnected;
        pending.Clear();
    }

    internal static Hashtable MergeProperties(Hashtable target, Hashtable changes, Hashtable expected)
    {
        if (changes == null || changes.Count == 0) return null;
        if (expected != null)
            foreach (var pair in expected)
                if (!Equals(target[pair.Key], pair.Value)) return null;
        var changed = (Hashtable)Copy(changes);
        foreach (var pair in changed)
        {
            if (pair.Value == null) target.Remove(pair.Key);
            else target[pair.Key] = pair.Value;
        }
        return changed;
    }

    static object Copy(object value)
    {
        var table = value as Hashtable;
        if (table != null)
        {
            var copy = new Hashtable();
            foreach (var pair in table) copy.Add(pair.Key, Copy(pair.Value));
            return copy;
        }
        var array = value as Array;
        if (array == null || array.Rank != 1) return value;
        var items = (Array)array.Clone();
        if (items is object[])
            for (int i = 0; i < items.Length; i++) items.SetValue(Copy(items.GetValue(i)), i);
        return items;
    }

    // Delivery: each answer waits in the queue until the hidden handler's Update of a later frame

    internal static void Answer(Action action)
    {
        if (handler == null)
        {
            var go = new GameObject("PhotonMono");
            go.hideFlags = HideFlags.HideInHierarchy;
            Object.DontDestroyOnLoad(go);
            handler = go.AddComponent<PhotonHandler>();
        }
        pending.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
    }

    /// <summary>
    /// A lost connection is noticed as soon as reachability reads NotReachable, not after PUN's
    /// resend timeout.
    /// </summary>
    internal static void Service()
    {
        if (connected && Application.internetReachability == NetworkReachability.NotReachable)
        {
            Drop();
            Send("OnConnectionFail", DisconnectCause.DisconnectByClientTimeout);
            Send("OnDisconnectedFromPhoton");
            return;
        }
        int frame = Time.frameCount;
        while (pending.Count > 0 && pending[0].Key < frame)
        {
            var action = pending[0].Value;
            pending.RemoveAt(0);
            action();
        }
    }

    internal static void HandlerDestroyed(PhotonHandler destroyed)
    {
        if (!ReferenceEquals(destroyed, handler)) return;
        handler = null;
        pending.Clear();
        rooms.Clear();
        joined = null;
        state = ClientState.PeerCreated;
        local = new PhotonPlayer(true, -1, "");
    }

    static void Deliver(byte eventCode, object content, int sender)
    {
        var call = OnEventCall;
        if (call == null) return;
        try { call(eventCode, Copy(content), sender); }
        catch (Exception e) { Engine.Report(e); }
    }

    internal static void Send(string message) { Send(message, null, false); }
    internal static void Send(string message, object argument) { Send(message, argument, true); }

    static void Send(string message, object argument, bool hasArgument)
    {
        foreach (var mb in Object.FindObjectsOfType<MonoBehaviour>())
            if (mb != null) Call(mb, message, argument, hasArgument);
    }

    static void Call(MonoBehaviour mb, string message, object argument, bool hasArgument = true)
    {
        var method = (hasArgument ? Engine.FindMethod(mb.GetType(), message, 1) : null) ?? Engine.FindMethod(mb.GetType(), message, 0);
        if (method == null) return;
        try { method.Invoke(mb, method.GetParameters().Length == 0 ? null : new[] { argument }); }
        catch (Exception e) { Engine.Report(e); }
    }
}
