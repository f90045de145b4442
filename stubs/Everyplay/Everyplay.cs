// Stand-in for Everyplay (Everyplay SDK): gameplay recording kept as state only.
using UnityEngine;

public static class Everyplay
{
    static bool recording;
    static bool hasRecording;

    /// <summary>
    /// Always true in this stub, unlike Everyplay, where support depends on the device.
    /// </summary>
    public static bool IsRecordingSupported()
    {
        return true;
    }

    public static bool IsRecording()
    {
        return recording;
    }

    public static void StartRecording()
    {
        recording = true;
        Debug.Log("Everyplay: recording started");
    }

    public static void StopRecording()
    {
        if (!recording)
        {
            return;
        }
        recording = false;
        hasRecording = true;
        Debug.Log("Everyplay: recording stopped");
    }

    public static void PlayLastRecording()
    {
        Debug.Log(hasRecording ? "Everyplay: playing the last recording" : "Everyplay: no recording to play");
    }
}
