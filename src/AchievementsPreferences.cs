/*
 * Keeps the achievement list, the saved state of each entry and the summed rewards of the claimed
 * ones. Load copies saved states from GameSettings.data into the list and numbers each entry by
 * its position. It then rebuilds a cache with one entry per AchievementType, holding the sum of
 * claimed rewards of that type, and copies the paintRequirements sum into every level's
 * bonusPercent. Save writes the states back, CheckAchievements unlocks entries as total meters
 * grow, and ClaimCompletedAchievement marks one entry claimed and updates the cache. The
 * cache-reading methods need Load to have run, because cachedAchievements is only built there.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementsPreferences : Singleton<AchievementsPreferences>
{
    /// <summary>
    /// One entry per AchievementType, indexed by the enum's integer value; value is the sum of
    /// claimed rewards of that type, and state becomes unlocked once any of them is claimed.
    /// </summary>
    AchievementSettings[] cachedAchievements;

    public List<AchievementSettings> achievementSettings = new List<AchievementSettings>();

    public void Load()
    {
        CheckAchievementsArray();

        for (int i = 0; i < achievementSettings.Count; i++)
        {
            // achiID is the list position; GetPrevious and ClaimCompletedAchievement use it as a
            // list index.
            achievementSettings[i].achiID = i;

            // When there are no saved states, each entry keeps the state already set on the list.
            if (Singleton<GameSettings>.Instance.data.achievementsStates != null)
            {
                achievementSettings[i].state = Singleton<GameSettings>.Instance.data.achievementsStates[i];
            }
        }

        int count = System.Enum.GetValues(typeof(AchievementType)).Length;
        cachedAchievements = new AchievementSettings[count];
        for (int i = 0; i < count; i++)
        {
            cachedAchievements[i] = new AchievementSettings((AchievementType)i);
        }

        for (int ai = 0; ai < achievementSettings.Count; ai++)
        {
            for (int i = 0; i < count; i++)
            {
                // Example: claimed paintRequirements entries worth 5 and 10 give a cached value of
                // 15.
                if (achievementSettings[ai].state == AchievementState.claimed && cachedAchievements[i].type == achievementSettings[ai].type)
                {
                    cachedAchievements[i].value += achievementSettings[ai].value;
                    cachedAchievements[i].state = AchievementState.unlocked;
                }
            }
        }

        List<LevelSettings> levels = Singleton<GameSettings>.Instance.LevelPreferences.levelSettings;
        for (int i = 0; i < levels.Count; i++)
        {
            // The cast truncates, so a sum of 12.7 gives every level a bonusPercent of 12.
            levels[i].bonusPercent = (int)cachedAchievements[(int)AchievementType.paintRequirements].value;
        }
    }

    void CheckAchievementsArray()
    {
        if (Singleton<GameSettings>.Instance.data.achievementsStates == null)
        {
            return;
        }
        
        // A saved array shorter than the list is padded with locked states; e.g. 3 saved states
        // and 5 entries give addCount 2, and slots 4 and 3 are set to locked. A longer saved array
        // is left as it is.
        int addCount = achievementSettings.Count - Singleton<GameSettings>.Instance.data.achievementsStates.Length;
        
        if (addCount > 0)
        {
            System.Array.Resize(ref Singleton<GameSettings>.Instance.data.achievementsStates, Singleton<GameSettings>.Instance.data.achievementsStates.Length + addCount);
            
            for (int i = 0; i < addCount; i++)
            {
                Singleton<GameSettings>.Instance.data.achievementsStates[Singleton<GameSettings>.Instance.data.achievementsStates.Length - i - 1] = AchievementState.locked;
            }
        }
    }

    public void Save()
    {
        // A new array sized to the list replaces the saved one, so its length always matches the
        // current list.
        Singleton<GameSettings>.Instance.data.achievementsStates = new AchievementState[achievementSettings.Count];
        for (int i = 0; i < achievementSettings.Count; i++)
        {
            Singleton<GameSettings>.Instance.data.achievementsStates[i] = achievementSettings[i].state;
        }
    }

    public float GetAchievementValue(AchievementType forType)
    {
        if ((int)forType >= cachedAchievements.Length)
        {
            return 0;
        }

        return cachedAchievements[(int)forType].value;
    }

    public int GetNotClaimedCount()
    {
        // At most one more entry is unlocked before counting, and the count is of unlocked entries
        // that are not yet claimed.
        CheckAchievements();

        int count = 0;
        for (int i = 0; i < achievementSettings.Count; i++)
        {
            if (achievementSettings[i].state == AchievementState.unlocked)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// The cache state becomes unlocked once any achievement of this type has been claimed, so this
    /// reports a claimed reward, not the list's unlocked state.
    /// </summary>
    public bool IsAchievementUnlocked(AchievementType type)
    {
        if ((int)type >= cachedAchievements.Length)
        {
            return false;
        }
        for (int i = 0; i < cachedAchievements.Length; i++)
        {
            if (cachedAchievements[i].type == type)
            {
                return cachedAchievements[i].state == AchievementState.unlocked;
            }
        }
        return false;
    }

    /// <summary>
    /// Unlocks only the first locked entry in list order whose unlockMeters is within
    /// totalMetersTraveled (truncated to int), and returns that entry. It returns null when none
    /// qualify, so a caller must call again to unlock several.
    /// </summary>
    public AchievementSettings CheckAchievements()
    {
        for (int i = 0; i < achievementSettings.Count; i++)
        {
            if (achievementSettings[i].state == AchievementState.locked && achievementSettings[i].unlockMeters <= (int)Singleton<GameSettings>.Instance.data.totalMetersTraveled)
            {
                achievementSettings[i].state = AchievementState.unlocked;
                return achievementSettings[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first entry in list order that is still locked, or null when none remain.
    /// </summary>
    public AchievementSettings AchievementInProgress()
    {
        for (int i = 0; i < achievementSettings.Count; i++)
        {
            if (achievementSettings[i].state == AchievementState.locked)
            {
                return achievementSettings[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Uses achiID as a list index, which is valid after Load has numbered the entries; the first
    /// entry gives null.
    /// </summary>
    public AchievementSettings GetPrevious(AchievementSettings achievement)
    {
        if (achievement.achiID - 1 >= 0)
        {
            return achievementSettings[achievement.achiID - 1];
        }

        return null;
    }

    public void ClaimCompletedAchievement(int index)
    {
        // Stays count when no entry matches index, which skips the paint bonus refresh below; the
        // SocialManager check still runs.
        AchievementType type = AchievementType.count;
        for (int i = 0; i < achievementSettings.Count; i++)
        {
            if (index == achievementSettings[i].achiID)
            {
                achievementSettings[index].state = AchievementState.claimed;
                cachedAchievements[(int)achievementSettings[index].type].value += achievementSettings[index].value;
                cachedAchievements[(int)achievementSettings[index].type].state = AchievementState.unlocked;

                type = achievementSettings[index].type;
                Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.ClaimCoin);
                break;
            }
        }

        if (type == AchievementType.paintRequirements)
        {
            List<LevelSettings> levels = Singleton<GameSettings>.Instance.LevelPreferences.levelSettings;
            for (int i = 0; i < levels.Count; i++)
            {
                levels[i].bonusPercent = (int)cachedAchievements[(int)AchievementType.paintRequirements].value;
            }
        }

        Singleton<SocialManager>.Instance.CheckCompletedAchievements();
    }

    /// <summary>
    /// Unlocked and claimed entries both count as completed, and an empty list gives true.
    /// </summary>
    public bool IsAllAchievementCompleted()
    {
        for (int i = 0; i < achievementSettings.Count; i++)
        {
            if (achievementSettings[i].state == AchievementState.locked)
            {
                return false;
            }
        }
        return true;
    }
}
