/*
 * Drives a repeating distance task. A random meter target is generated and progress is counted
 * against it; claiming pays the current reward, moves on to the next one in settings and starts a
 * cooldown before the next task. All task state (meters, target, reward index and next-available
 * time) lives in the game's save data and is reached through the properties here, while this
 * component holds only the configuration.
 */
using System;
using UnityEngine;

[Serializable]
public class DailyTaskReward
{
    public DailyTaskRewardType type;
    public int rewardValue;
}

public class DailyTaskPreferences : Singleton<DailyTaskPreferences>
{
    public int generateMetersMin;
    public int generateMetersMax;

    public System.Collections.Generic.List<DailyTaskReward> settings = new System.Collections.Generic.List<DailyTaskReward>();

    [Tooltip("Waiting time between tasks in hours")]
    public int waitTime = 12;

    /// <summary>
    /// Writes are capped at GeneratedMeters, so stored progress never exceeds the target.
    /// </summary>
    public int CurrentMeters
    {
        get
        {
            return Singleton<GameSettings>.Instance.data.dailyTask.currentMeters;
        }
        set
        {
            Singleton<GameSettings>.Instance.data.dailyTask.currentMeters = value;
            if (Singleton<GameSettings>.Instance.data.dailyTask.currentMeters > GeneratedMeters)
            {
                Singleton<GameSettings>.Instance.data.dailyTask.currentMeters = GeneratedMeters;
            }
        }
    }

    public int GeneratedMeters
    {
        get
        {
            return Singleton<GameSettings>.Instance.data.dailyTask.generatedMeters;
        }
        set
        {
            Singleton<GameSettings>.Instance.data.dailyTask.generatedMeters = value;
        }
    }

    public int RewardIndex
    {
        get
        {
            return Singleton<GameSettings>.Instance.data.dailyTask.rewardIndex;
        }
        set
        {
            Singleton<GameSettings>.Instance.data.dailyTask.rewardIndex = value;
        }
    }

    /// <summary>
    /// The UTC moment the task becomes available again; RemainingTime turns negative once it has
    /// passed.
    /// </summary>
    public DateTime Time
    {
        get
        {
            return Singleton<GameSettings>.Instance.data.dailyTask.time;
        }
        set
        {
            Singleton<GameSettings>.Instance.data.dailyTask.time = value;
        }
    }

    public TimeSpan RemainingTime
    {
        get
        {
            return Time - DateTime.UtcNow;
        }
    }

    public bool IsAvailable
    {
        get
        {
            return RemainingTime.TotalSeconds <= 0;
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            CheckTime();
        }
    }

    void Awake()
    {
        CheckTime();
    }

    /// <summary>
    /// When Time has passed by some seconds, Time is moved to now plus that count modulo waitTime,
    /// in seconds; for example 25 seconds past with waitTime 12 gives now plus 1 second. waitTime
    /// must not be zero here, or the modulo throws.
    /// </summary>
    public void CheckTime()
    {
        DateTime utc = DateTime.UtcNow;

        int sec = (int)(utc - Time).TotalSeconds;
        if (sec > 0)
        {
            Time = DateTime.UtcNow.AddSeconds(sec % waitTime);
        }
    }

    public void FirstStart()
    {
        GenerateNextReward();
    }

    /// <summary>
    /// extra lets a caller test progress that has not been added to CurrentMeters yet.
    /// </summary>
    public bool IsDailyTaskFinished(int extra = 0)
    {
        return (CurrentMeters + extra) >= GeneratedMeters;
    }

    private void GenerateNextReward()
    {
        // A zero target means no task was generated yet, so the cycle starts at the first reward;
        // otherwise the index wraps, so with three settings index 2 goes back to 0.
        if (GeneratedMeters == 0)
        {
            RewardIndex = 0;
        }
        else if (RewardIndex + 1 >= settings.Count)
        {
            RewardIndex = 0;
        }
        else
        {
            RewardIndex++;
        }
        // The float overload of Random.Range includes both ends, and the cast truncates the
        // result.
        GeneratedMeters = (int)UnityEngine.Random.Range((float)generateMetersMin, (float)generateMetersMax);
        CurrentMeters = 0;
    }

    public DailyTaskReward GetReward()
    {
        // Throws when settings is empty or shorter than the stored index.
        return settings[RewardIndex];
    }

    public void ClaimReward()
    {
        switch (GetReward().type)
        {
            case DailyTaskRewardType.Blueprints:
                Singleton<GameSettings>.Instance.data.blueprints += GetReward().rewardValue;
                break;
            case DailyTaskRewardType.Coins:
                Singleton<GameSettings>.Instance.data.coins += GetReward().rewardValue;
                break;
        }
        GenerateNextReward();
        // The cooldown is waitTime hours; for example 12 gives 720 minutes.
        Time = DateTime.UtcNow.AddMinutes(waitTime * 60);
    }
}
