// Stand-in for WebAccount.AccountServer (the game's web service): the server's memory: player, rounds, boards, rewards, answers.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WebAccount
{
    internal static class AccountServer
    {
        public const int Common = 0;
        public const int Special = 1;
        public const int Legendary = 2;
        public const int PlayerId = 1001;
        public const int OnlinePlayers = 1;
        public const int MinNicknameLength = 3;
        public const int MaxNicknameLength = 16;

        public static string nickname = "SC" + PlayerId;

        static readonly DateTime Epoch = new DateTime(2017, 1, 2, 0, 0, 0, DateTimeKind.Utc);
        static readonly TimeSpan[] RoundLength = { TimeSpan.FromDays(7), TimeSpan.FromDays(3) };
        static readonly string[] RivalNames = { "Speedy", "Painter", "RoadKing", "Drifter", "Splasher", "Rocket", "Nitro", "Racer", "Sprayer" };
        static readonly int[] RivalScores = { 190, 170, 150, 125, 100, 80, 60, 40, 20 };
        static readonly int[] TierRanks = { 1, 3, 10 };
        static readonly string[][] TierRewards =
        {
            new[] { "coins_3000", "coins_1500", "coins_500" },
            new[] { "battery_1", "blueprints_30", "batteryrefill_5" },
        };

        public static List<Operations.RewardTier> RewardTiers(int kind)
        {
            var tiers = new List<Operations.RewardTier>();
            for (int tier = 0; tier < TierRanks.Length; tier++)
                tiers.Add(new Operations.RewardTier { rankFrom = tier == 0 ? 1 : TierRanks[tier - 1] + 1, rankTo = TierRanks[tier], reward = TierRewards[kind][tier] });
            return tiers;
        }

        static readonly Dictionary<int, Board>[] boards = { new Dictionary<int, Board>(), new Dictionary<int, Board>(), new Dictionary<int, Board>() };
        static readonly List<Reply> replies = new List<Reply>();
        static AccountServerReplies runner;

        sealed class Entry
        {
            public int id;
            public string name;
            public int score;
            public int carIndex;
            public int skinIndex;
        }

        sealed class Board
        {
            public readonly List<Entry> entries = new List<Entry>();
            public bool rewarded;
        }

        struct Reply
        {
            public int frame;
            public Action answer;
        }

        public static bool Reachable()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }

        // The app's connection, which delivers the answers: a restarted app makes a new one, and the
        // answers the old one still owed are lost.
        public static UnityEngine.Object Connection
        {
            get
            {
                if (runner == null)
                {
                    replies.Clear();
                    var go = new GameObject("WebAccount");
                    go.hideFlags = HideFlags.HideAndDontSave;
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    runner = go.AddComponent<AccountServerReplies>();
                }
                return runner;
            }
        }

        public static void Send(Action answer)
        {
            if (Connection != null)
            {
                replies.Add(new Reply { frame = Time.frameCount, answer = answer });
            }
        }

        public static void Deliver()
        {
            while (replies.Count > 0 && replies[0].frame < Time.frameCount)
            {
                var reply = replies[0];
                replies.RemoveAt(0);
                reply.answer();
            }
        }

        public static int CurrentRound(int kind)
        {
            if (kind == Legendary)
            {
                return 0;
            }
            return (int)((WebAccount.ServerUtcNow() - Epoch).Ticks / RoundLength[kind].Ticks) + 1;
        }

        public static DateTime RoundEnd(int kind, int round)
        {
            return Epoch + TimeSpan.FromTicks(RoundLength[kind].Ticks * round);
        }

        public static bool IsRival(string name)
        {
            foreach (var rival in RivalNames)
            {
                if (string.Equals(rival, name, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        public static void SaveScore(int kind, int round, int score, int carIndex, int skinIndex, out int oldRank, out int newRank)
        {
            var board = GetBoard(kind, round <= 0 ? CurrentRound(kind) : round);
            oldRank = RankOfPlayer(board);
            // A score is the trophies a match won or lost: the league sums them over the round.
            var me = board.entries.Find(e => e.id == PlayerId);
            if (me == null)
            {
                board.entries.Add(new Entry { id = PlayerId, score = score, carIndex = carIndex, skinIndex = skinIndex });
            }
            else
            {
                me.score += score;
                me.carIndex = carIndex;
                me.skinIndex = skinIndex;
            }
            newRank = RankOfPlayer(board);
        }

        public static List<T> Lines<T>(int kind, int count) where T : Operations.LeaderboardLine, new()
        {
            var ranked = Ranked(GetBoard(kind, CurrentRound(kind)));
            var lines = new List<T>();
            for (int i = 0; i < ranked.Count && i < count; i++)
            {
                var entry = ranked[i];
                var player = new Operations.LeaderboardPlayer { id_player = entry.id, nickname = entry.id == PlayerId ? nickname : entry.name };
                lines.Add(new T { rank = i + 1, score = entry.score, carIndex = entry.carIndex, skinIndex = entry.skinIndex, player = player });
            }
            return lines;
        }

        public static int PlayerCount(int kind)
        {
            return GetBoard(kind, CurrentRound(kind)).entries.Count;
        }

        public static void GetRewards(int kind, out int rank, out string reward)
        {
            var rounds = new List<int>(boards[kind].Keys);
            rounds.Sort();
            int current = CurrentRound(kind);
            foreach (var round in rounds)
            {
                var board = boards[kind][round];
                int finalRank = RankOfPlayer(board);
                if (round >= current || board.rewarded || finalRank == 0)
                {
                    continue;
                }
                board.rewarded = true;
                for (int tier = 0; tier < TierRanks.Length; tier++)
                {
                    if (finalRank <= TierRanks[tier])
                    {
                        rank = finalRank;
                        reward = TierRewards[kind][tier];
                        return;
                    }
                }
            }
            rank = 0;
            reward = null;
        }

        static Board GetBoard(int kind, int round)
        {
            Board board;
            if (!boards[kind].TryGetValue(round, out board))
            {
                board = new Board();
                var random = new System.Random(round * 3 + kind);
                for (int i = 0; i < RivalNames.Length; i++)
                {
                    board.entries.Add(new Entry { id = i + 1, name = RivalNames[i], score = RivalScores[i] + random.Next(0, 21), carIndex = i % 3, skinIndex = -1 });
                }
                boards[kind][round] = board;
            }
            return board;
        }

        static List<Entry> Ranked(Board board)
        {
            var ranked = new List<Entry>(board.entries);
            ranked.Sort((a, b) => a.score != b.score ? b.score.CompareTo(a.score) : board.entries.IndexOf(a).CompareTo(board.entries.IndexOf(b)));
            return ranked;
        }

        static int RankOfPlayer(Board board)
        {
            var ranked = Ranked(board);
            for (int i = 0; i < ranked.Count; i++)
            {
                if (ranked[i].id == PlayerId)
                {
                    return i + 1;
                }
            }
            return 0;
        }
    }
}
