// Stand-in for WebAccount.Operations (the game's web service): the calls, answered a frame later through their callbacks.
using System;
using System.Collections.Generic;

namespace WebAccount
{
    public class Operations
    {
        static Operations instance;

        public class RewardTier
        {
            public int rankFrom;
            public int rankTo;
            public string reward;
        }

        public enum ChangeNicknameResult
        {
            ok,
            error,
            duplicate_nickname,
            wrong_nickname,
        }

        public class OperationError
        {
            readonly string message;

            internal OperationError(string message)
            {
                this.message = message;
            }

            public override string ToString()
            {
                return message;
            }
        }

        public static class WebAccount
        {
            public static bool showGui;
        }

        public struct CommonSettings
        {
            public int id;
            public DateTime nextRoundStarts;
        }

        public struct SpecialSettings
        {
            public int id;
            public DateTime nextRoundStarts;
        }

        public class LeaderboardPlayer
        {
            public int id_player;
            public string nickname;
        }

        public abstract class LeaderboardLine
        {
            public int rank;
            public int score;
            public int carIndex;
            public int skinIndex;
            public LeaderboardPlayer player;
        }

        public class CommonLeaderboardLine : LeaderboardLine
        {
        }

        public class SpecialLeaderboardLine : LeaderboardLine
        {
        }

        public class LegendaryLeaderboardLine : LeaderboardLine
        {
        }

        public abstract class LeaderboardSaveScoreResult
        {
            public int oldRank;
            public int newRank;
        }

        public class CommonLeaderboardSaveScoreResult : LeaderboardSaveScoreResult
        {
        }

        public class SpecialLeaderboardSaveScoreResult : LeaderboardSaveScoreResult
        {
        }

        public class LegendaryLeaderboardSaveScoreResult : LeaderboardSaveScoreResult
        {
        }

        public static Operations GetInstance()
        {
            if (instance == null)
            {
                instance = new Operations();
            }
            return instance;
        }

        public void GetOnlinePlayerCount(Action<OperationError, int> callback)
        {
            Answer(() => callback(null, AccountServer.OnlinePlayers), e => callback(e, 0));
        }

        public void CommonGetRewards(Action<OperationError, int, string> callback)
        {
            GetRewards(AccountServer.Common, callback);
        }

        public void SpecialGetRewards(Action<OperationError, int, string> callback)
        {
            GetRewards(AccountServer.Special, callback);
        }

        public void CommonLeaderboardSaveScore(int settingsId, int score, int carIndex, int skinIndex, Action<OperationError, CommonLeaderboardSaveScoreResult> callback)
        {
            SaveScore(AccountServer.Common, settingsId, score, carIndex, skinIndex, callback);
        }

        public void SpecialLeaderboardSaveScore(int settingsId, int score, int carIndex, int skinIndex, Action<OperationError, SpecialLeaderboardSaveScoreResult> callback)
        {
            SaveScore(AccountServer.Special, settingsId, score, carIndex, skinIndex, callback);
        }

        public void LegendaryLeaderboardSaveScore(int score, int carIndex, int skinIndex, Action<OperationError, LegendaryLeaderboardSaveScoreResult> callback)
        {
            SaveScore(AccountServer.Legendary, 0, score, carIndex, skinIndex, callback);
        }

        public void GetCommonLeaderboard2(bool flag, Action<OperationError, List<CommonLeaderboardLine>> callback)
        {
            GetLeaderboard(AccountServer.Common, int.MaxValue, callback);
        }

        public void GetSpecialLeaderboard2(bool flag, Action<OperationError, List<SpecialLeaderboardLine>> callback)
        {
            GetLeaderboard(AccountServer.Special, int.MaxValue, callback);
        }

        public void GetLegendaryLeaderboard2(bool flag, Action<OperationError, List<LegendaryLeaderboardLine>> callback)
        {
            GetLeaderboard(AccountServer.Legendary, int.MaxValue, callback);
        }

        public void GetLegendaryLeaderboard2Short(Action<OperationError, List<LegendaryLeaderboardLine>> callback)
        {
            GetLeaderboard(AccountServer.Legendary, 3, callback);
        }

        public void GetPlayerCountLeaderboardCommon(Action<OperationError, int> callback)
        {
            GetPlayerCount(AccountServer.Common, callback);
        }

        public void GetPlayerCountLeaderboardSpecial(Action<OperationError, int> callback)
        {
            GetPlayerCount(AccountServer.Special, callback);
        }

        public void GetPlayerCountLeaderboardLegendary(Action<OperationError, int> callback)
        {
            GetPlayerCount(AccountServer.Legendary, callback);
        }

        public void ChangeNickname(string nickname, Action<OperationError, ChangeNicknameResult> callback)
        {
            Answer(() =>
            {
                var result = CheckNickname(nickname);
                if (result == ChangeNicknameResult.ok)
                {
                    AccountServer.nickname = nickname;
                    AccountServer.Save();
                }
                callback(null, result);
            }, e => callback(e, ChangeNicknameResult.error));
        }

        static ChangeNicknameResult CheckNickname(string nickname)
        {
            if (nickname == null || nickname.Length < AccountServer.MinNicknameLength || nickname.Length > AccountServer.MaxNicknameLength)
            {
                return ChangeNicknameResult.wrong_nickname;
            }
            foreach (char c in nickname)
            {
                if (!(c >= 'a' && c <= 'z') && !(c >= 'A' && c <= 'Z') && !(c >= '0' && c <= '9'))
                {
                    return ChangeNicknameResult.wrong_nickname;
                }
            }
            if (AccountServer.IsRival(nickname))
            {
                return ChangeNicknameResult.duplicate_nickname;
            }
            return ChangeNicknameResult.ok;
        }

        static void GetRewards(int kind, Action<OperationError, int, string> callback)
        {
            Answer(() =>
            {
                int rank;
                string reward;
                AccountServer.GetRewards(kind, out rank, out reward);
                callback(null, rank, reward);
            }, e => callback(e, 0, null));
        }

        static void SaveScore<T>(int kind, int settingsId, int score, int carIndex, int skinIndex, Action<OperationError, T> callback) where T : LeaderboardSaveScoreResult, new()
        {
            Answer(() =>
            {
                var result = new T();
                AccountServer.SaveScore(kind, settingsId, score, carIndex, skinIndex, out result.oldRank, out result.newRank);
                callback(null, result);
            }, e => callback(e, null));
        }

        static void GetLeaderboard<T>(int kind, int count, Action<OperationError, List<T>> callback) where T : LeaderboardLine, new()
        {
            Answer(() => callback(null, AccountServer.Lines<T>(kind, count)), e => callback(e, null));
        }

        public void CommonGetRewardTiers(Action<OperationError, List<RewardTier>> callback)
        {
            Answer(() => callback(null, AccountServer.RewardTiers(AccountServer.Common)), e => callback(e, null));
        }

        public void SpecialGetRewardTiers(Action<OperationError, List<RewardTier>> callback)
        {
            Answer(() => callback(null, AccountServer.RewardTiers(AccountServer.Special)), e => callback(e, null));
        }

        static void GetPlayerCount(int kind, Action<OperationError, int> callback)
        {
            Answer(() => callback(null, AccountServer.PlayerCount(kind)), e => callback(e, 0));
        }

        static void Answer(Action answer, Action<OperationError> fail)
        {
            if (AccountServer.Reachable())
            {
                AccountServer.Send(answer);
            }
            else
            {
                var error = new OperationError("no internet connection");
                AccountServer.Send(() => fail(error));
            }
        }
    }
}
