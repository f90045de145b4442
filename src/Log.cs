/*
 * Forwards informational messages to the Unity console through Debug.Log.
 */
using UnityEngine;

public static class Log
{
    public static void Info(string message)
    {
        Debug.Log(message);
    }
}
