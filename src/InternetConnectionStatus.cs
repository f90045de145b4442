/*
 * Checks Unity's network reachability every frame and reports each change to the registered
 * listeners. The first RegisterListener creates one poller on an object kept across scene loads,
 * and the listener list is static, so listeners are still told after a scene change. Update
 * compares last frame's three values with fresh ones and reports reachability first, then
 * connection, then server status. The connection and server values both come from the same
 * reachability test. A change from NotReachable to any other state therefore fires all three
 * callbacks in one frame, while a switch between two reachable states fires only the reachability
 * callback.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The first RegisterListener starts a poller object that survives scene loads; each frame it
/// tells every listener what changed, with the old and the new value.
/// </summary>
public class InternetConnectionStatus : MonoBehaviour
{
    public interface Listener
    {
        void BrarozoServerOnlineChanged(bool oldBrarozoServerOnline, bool newBrarozoServerOnline);
        void InternetConnectionChanged(bool oldInternetConnection, bool newInternetConnection);
        void InternetReachabilityChanged(NetworkReachability oldInternetReachability, NetworkReachability newInternetReachability);
    }

    static readonly List<Listener> listeners = new List<Listener>();
    /// <summary>
    /// Compared with Unity's null check, so a poller whose object was destroyed is created again on
    /// the next registration.
    /// </summary>
    static InternetConnectionStatus poller;

    NetworkReachability internetReachability;
    bool internetConnection;
    bool brarozoServerOnline;

    public static void RegisterListener(Listener listener)
    {
        if (poller == null)
        {
            poller = new GameObject("InternetConnectionStatus").AddComponent<InternetConnectionStatus>();
            DontDestroyOnLoad(poller.gameObject);
        }
        // A repeated registration is ignored, so each listener is told once per change.
        if (!listeners.Contains(listener))
        {
            listeners.Add(listener);
        }
    }

    public static void UnregisterListener(Listener listener)
    {
        listeners.Remove(listener);
    }

    public static bool IsInternetConnection()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public static bool IsBrarozoServerOnline()
    {
        return IsInternetConnection();
    }

    void Awake()
    {
        // Starts from the current values, so the first Update reports nothing about the state at
        // startup.
        internetReachability = Application.internetReachability;
        internetConnection = IsInternetConnection();
        brarozoServerOnline = IsBrarozoServerOnline();
    }

    void Update()
    {
        // The old values are copied into locals so that the lambdas below pass the previous state
        // and not the fields that were just updated.
        NetworkReachability oldReachability = internetReachability;
        bool oldConnection = internetConnection;
        bool oldServerOnline = brarozoServerOnline;
        internetReachability = Application.internetReachability;
        internetConnection = IsInternetConnection();
        brarozoServerOnline = IsBrarozoServerOnline();

        if (oldReachability != internetReachability)
        {
            Tell(listener => listener.InternetReachabilityChanged(oldReachability, internetReachability));
        }
        if (oldConnection != internetConnection)
        {
            Tell(listener => listener.InternetConnectionChanged(oldConnection, internetConnection));
        }
        if (oldServerOnline != brarozoServerOnline)
        {
            Tell(listener => listener.BrarozoServerOnlineChanged(oldServerOnline, brarozoServerOnline));
        }
    }

    /// <summary>
    /// Skips destroyed listeners and those that an earlier callback unregistered.
    /// </summary>
    static void Tell(System.Action<Listener> call)
    {
        // The cast to Object makes == null use Unity's check, which drops listeners whose object
        // was destroyed.
        listeners.RemoveAll(listener => listener is Object && (Object)listener == null);
        // Loops over a copy, so a callback can change the list without breaking the loop; a
        // listener added during the pass is told only on the next change.
        foreach (Listener listener in listeners.ToArray())
        {
            if (listeners.Contains(listener))
            {
                call(listener);
            }
        }
    }
}
