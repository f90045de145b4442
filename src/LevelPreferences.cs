using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns every level's state, best paint percent and goal flags. Level 0 is the tutorial, so
/// index n is shown as "LEVEL n".
/// </summary>
public class LevelPreferences : MonoBehaviour
{
    public List<LevelSettings> levelSettings = new List<LevelSettings>();

    public int levelSettingsCount
    {
        get { return levelSettings.Count; }
    }

    public int selectedLevelIndex
    {
        get
        {
            // Kept in the save data as SecuredInt.
            return Singleton<GameSettings>.Instance.data.selectedLevelIndex;
        }

        set
        {
            Singleton<GameSettings>.Instance.data.selectedLevelIndex = value;
        }
    }

    public LevelSettings CurrentLevel
    {
        get { return levelSettings[selectedLevelIndex]; }
    }

    void Awake()
    {
        Singleton<GameSettings>.Instance.LevelPreferences = this;
    }

    public void Save()
    {
        SaveData data = Singleton<GameSettings>.Instance.data;
        CheckArray(data);

        for (int i = 0; i < levelSettings.Count; i++)
        {
            data.levels[i].state = levelSettings[i].state;
            data.levels[i].percentCompleted = levelSettings[i].percentCompleted;
            data.levels[i].playedCount = levelSettings[i].playedCount;
            data.levels[i].unlockingAnimation = levelSettings[i].unlockingAnimation;

            for (int j = 0; j < levelSettings[i].rewards.Length; j++)
            {
                data.levels[i].isRewarded[j] = levelSettings[i].rewards[j].isRewarded;
                data.levels[i].rewardingAnimation[j] = levelSettings[i].rewards[j].rewardingAnimation;
            }
        }
    }

    public void Load()
    {
        SaveData data = Singleton<GameSettings>.Instance.data;
        CheckArray(data);

        for (int i = 0; i < levelSettings.Count; i++)
        {
            levelSettings[i].state = data.levels[i].state;
            levelSettings[i].percentCompleted = data.levels[i].percentCompleted;
            levelSettings[i].playedCount = data.levels[i].playedCount;
            levelSettings[i].unlockingAnimation = data.levels[i].unlockingAnimation;

            for (int j = 0; j < levelSettings[i].rewards.Length; j++)
            {
                levelSettings[i].rewards[j].isRewarded = data.levels[i].isRewarded[j];
                levelSettings[i].rewards[j].rewardingAnimation = data.levels[i].rewardingAnimation[j];
            }
        }
    }

    /// <summary>
    /// Only grows the saved arrays, so levels and goals added since the save start closed and
    /// not rewarded.
    /// </summary>
    void CheckArray(SaveData data)
    {
        if (data.levels == null || data.levels.Length < levelSettings.Count)
        {
            System.Array.Resize(ref data.levels, levelSettings.Count);
        }

        for (int i = 0; i < levelSettings.Count; i++)
        {
            int count = levelSettings[i].rewards.Length;
            if (data.levels[i].isRewarded == null || data.levels[i].isRewarded.Length < count)
            {
                System.Array.Resize(ref data.levels[i].isRewarded, count);
            }
            if (data.levels[i].rewardingAnimation == null || data.levels[i].rewardingAnimation.Length < count)
            {
                System.Array.Resize(ref data.levels[i].rewardingAnimation, count);
            }
        }
    }

    /// <summary>
    /// The tutorial is playable, the first level is on sale and the rest are closed.
    /// </summary>
    public void FirstStart()
    {
        for (int i = 0; i < levelSettings.Count; i++)
        {
            levelSettings[i].state = i == 0 ? LevelState.bought : (i == 1 ? LevelState.unlocked : LevelState.closed);
            levelSettings[i].percentCompleted = 0f;
            levelSettings[i].playedCount = 0;
            levelSettings[i].unlockingAnimation = false;

            for (int j = 0; j < levelSettings[i].rewards.Length; j++)
            {
                levelSettings[i].rewards[j].isRewarded = false;
                levelSettings[i].rewards[j].rewardingAnimation = false;
            }
        }
    }

    /// <summary>
    /// Opens the next map: the first level that is not bought becomes playable and plays its
    /// unlocking animation, and the closed level after it goes on sale.
    /// </summary>
    public void BuyMap()
    {
        for (int i = 0; i < levelSettings.Count; i++)
        {
            if (levelSettings[i].state != LevelState.bought)
            {
                levelSettings[i].state = LevelState.bought;
                levelSettings[i].unlockingAnimation = true;

                if (i + 1 < levelSettings.Count && levelSettings[i + 1].state == LevelState.closed)
                {
                    levelSettings[i + 1].state = LevelState.unlocked;
                }
                return;
            }
        }
    }

    /// <summary>
    /// Level 20 was the last level when its UnlockMap reward was first granted, so BuyMap had no
    /// map to open. Once level 21 exists, an already granted reward opens it here.
    /// </summary>
    public void UpdateHotFixLevel20()
    {
        if (levelSettings.Count <= 21 || levelSettings[21].state == LevelState.bought)
        {
            return;
        }

        for (int i = 0; i < levelSettings[20].rewards.Length; i++)
        {
            if (levelSettings[20].rewards[i].rewardType == Rewards.UnlockMap && levelSettings[20].rewards[i].isRewarded)
            {
                BuyMap();
                return;
            }
        }
    }

    /// <summary>
    /// Finds the first goal, in level order, with that reward type and rewarded flag. level is its
    /// level index and percent its goal.
    /// </summary>
    public bool ExistReward(Rewards rewardType, bool isRewarded, out int level, out int percent)
    {
        for (int i = 0; i < levelSettings.Count; i++)
        {
            for (int j = 0; j < levelSettings[i].rewards.Length; j++)
            {
                if (levelSettings[i].rewards[j].rewardType == rewardType && levelSettings[i].rewards[j].isRewarded == isRewarded)
                {
                    level = i;
                    percent = (int)levelSettings[i].rewards[j].GetUnlockPercent();
                    return true;
                }
            }
        }

        level = 0;
        percent = 0;
        return false;
    }
}
