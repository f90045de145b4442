// Stand-in for UnityEngine.Social (Unity engine): the social platform, keeping the progress and scores it is given.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine
{
    public static class Social
    {
        static readonly LocalUser user = new LocalUser();
        public static readonly Dictionary<string, double> reportedProgress = new Dictionary<string, double>();
        public static int leaderboardUIShown;

        public static ILocalUser localUser { get { return user; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = user.authenticated;
            if (ok) reportedProgress[achievementID] = progress;
            if (callback != null) callback(ok);
        }

        /// <summary>
        /// This stub only counts the calls, unlike Unity, which shows the platform's leaderboard
        /// UI.
        /// </summary>
        public static void ShowLeaderboardUI() { leaderboardUIShown++; }
    }
}
