using UnityEngine;

[System.Serializable]
public class LevelSettings
{
    public enum Size
    {
        Small,
        Medium,
        Large
    }

    public string name = "Level Name";
    public string resourceName = "Level";
    public Sprite sprite;
    public Size size;
    public string inAppKey;
    public RewardStruct[] rewards = new RewardStruct[3];

    [Header("Multiplayer")]
    public int coinsCount;
    public int fuelCanistersCount;

    [HideInInspector]
    public LevelState state;
    [HideInInspector]
    public float percentCompleted;
    [HideInInspector]
    public int playedCount;
    [HideInInspector]
    public bool unlockingAnimation;

    int bonus;

    /// <summary>
    /// Percent points taken off every goal of the level (the paint requirements achievement).
    /// </summary>
    public int bonusPercent
    {
        get { return bonus; }
        set
        {
            bonus = value;
            for (int i = 0; i < rewards.Length; i++)
            {
                rewards[i].bonusPercent = value;
            }
        }
    }

    public string GetSizeName()
    {
        return size.ToString();
    }

    /// <summary>
    /// True when the best result, or the running one, reaches the goal.
    /// </summary>
    public bool IsGoalCompleted(int goal, float runPercent = 0f)
    {
        return Mathf.Max(percentCompleted, runPercent) >= rewards[goal].GetUnlockPercent();
    }
}
