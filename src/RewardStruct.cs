using UnityEngine;

/// <summary>
/// One goal of a level: paint unlockPercent of the map to get the reward. isRewarded and
/// rewardingAnimation (the after-screen has shown it) are kept in the save.
/// </summary>
[System.Serializable]
public struct RewardStruct
{
    public Rewards rewardType;
    public float unlockPercent;
    public int coinsReward;
    public int blueprintsReward;
    public int carID;

    [HideInInspector]
    public bool isRewarded;
    [HideInInspector]
    public bool rewardingAnimation;
    [HideInInspector]
    public int bonusPercent;

    /// <summary>
    /// The goal lowered by the paint requirements bonus of the achievements.
    /// </summary>
    public float GetUnlockPercent()
    {
        return Mathf.Max(0f, unlockPercent - bonusPercent);
    }
}
