/*
 * Save record of the daily bonus days taken and reached.
 */
using System;

[Serializable]
public struct SL_DailyBonus
{
    public int lastDayTaken;
    public int currentDay;
    public int maxDayReached;
}
