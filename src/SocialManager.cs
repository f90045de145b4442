/*
 * Reports claimed achievements and opens the leaderboard through Unity's Social API. Both paths
 * sign the local user in first when needed and do nothing when sign-in fails.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The platform's achievements and leaderboard. Each claimed milestone is reported complete under
/// achievementIdPrefix + its achiID, signing the player in first when needed.
/// </summary>
public class SocialManager : Singleton<SocialManager>
{
    public string achievementIdPrefix = "achievement_";

    public void CheckCompletedAchievements()
    {
        // Already signed in: report at once. Otherwise the report waits for the asynchronous
        // sign-in result.
        if (Social.localUser.authenticated)
        {
            ReportClaimedAchievements();
        }
        else
        {
            Social.localUser.Authenticate(success =>
            {
                if (success)
                {
                    ReportClaimedAchievements();
                }
            });
        }
    }

    void ReportClaimedAchievements()
    {
        // Uses Instance, so an AchievementsPreferences is created if none is in the scene.
        List<AchievementSettings> achievements = Singleton<AchievementsPreferences>.Instance.achievementSettings;
        for (int i = 0; i < achievements.Count; i++)
        {
            if (achievements[i].state == AchievementState.claimed)
            {
                // Progress 100.0 marks the achievement fully complete. The result callback is
                // empty, so a failed report is not retried here.
                Social.ReportProgress(achievementIdPrefix + achievements[i].achiID, 100.0, success => { });
            }
        }
    }

    public void ShowLeaderboard()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
        }
        else
        {
            Social.localUser.Authenticate(success =>
            {
                if (success)
                {
                    Social.ShowLeaderboardUI();
                }
            });
        }
    }
}
