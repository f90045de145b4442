/*
 * Saved counters and rated flag that RateAppManager increments, checks and resets.
 */
using System;

[Serializable]
public struct SL_RateApp
{
    public int boughtNewCarCount;
    public int finishedNewLevelCount;
    public int wonMultiplayerGameCount;
    public bool rated;
}
