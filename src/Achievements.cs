/*
 * Declares the achievement kinds and the three states an achievement can be in, locked, unlocked
 * or claimed, with only the state enum marked serializable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public enum AchievementType
{
    fuelUpgrade,
    slowCops,
    coinUpgrade,
    cisternColliderUpgrade,
    paintRequirements,
    policeTrigger,
    unlockCopFreezer,
    unlockCopTime,
    unlockMicromachine,
    unlockBrushUP,
    unlockSuperSwitch,
    unlockMagnet,
    unlockTurbo,
    unlockInvisibility,
    copFreezerTime,
    copTimeTime,
    micromachineTime,
    brushUpTime,
    superSwitchTime,
    magnetTime,
    turboTime,
    invisibilityTime,
    micromachineSizeBonus,
    brushUPSizeBonus,
    magnetSizeBonus,
    lastSaveFuelBonus,
    /// <summary>
    /// With default numbering from zero, this member's value is 26, the number of achievement kinds
    /// listed above it.
    /// </summary>
    count
}

[System.Serializable]
public enum AchievementState
{
    locked,
    unlocked,
    claimed
}
