/*
 * Saved options; MusicManager reads sound and music to mute its sources.
 */
using System;

[Serializable]
public struct SL_Options
{
    public bool sound;
    public bool music;
    public bool zoomSize;
}
