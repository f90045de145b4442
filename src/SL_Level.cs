/*
 * Save record of one level's state, completion, plays and per-reward flags.
 */
using System;

[Serializable]
public struct SL_Level
{
    public LevelState state;
    public float percentCompleted;
    public int playedCount;
    public bool unlockingAnimation;
    public bool[] rewardingAnimation;
    public bool[] isRewarded;
}
