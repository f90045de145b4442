/// <summary>
/// Kinds of reward a level goal can grant, stored in RewardStruct.rewardType.
/// </summary>
[System.Serializable]
public enum Rewards
{
    none,
    Coins,
    EnergyIncrease,
    EnergyRefill,
    FreeCar,
    FreeSave,
    PercentualCoinBonus,
    UnlockCarPrice,
    UnlockMap,
    Blueprint
}
