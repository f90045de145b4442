/*
 * Save record of the daily task's progress, target, reward and time.
 */
using System;

[Serializable]
public struct SL_DailyTask
{
    public SecuredInt currentMeters;
    public int generatedMeters;
    public int rewardIndex;
    public DateTime time;
}
