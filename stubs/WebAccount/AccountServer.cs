// Stand-in for WebAccount.AccountServer (the game's web service): the server's memory, kept in a file: player, rounds, boards, rewards, answers.
using System;
using System.Collections.Generic;
using System.IO;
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

        public static string nickname;
        // How far the server's clock is ahead of the device's.
        public static TimeSpan ahead;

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
                    Load();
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

        // The server's state is kept in WebAccount.txt beside the prefs, a line for the nickname, the clock and each
        // round the player has a score in: a start of the app finds it as it was left; without the file, a new server.
        static string StatePath()
        {
            return Path.Combine(Application.persistentDataPath, "WebAccount.txt");
        }

        static void Load()
        {
            nickname = "SC" + PlayerId;
            ahead = TimeSpan.Zero;
            foreach (var kind in boards)
            {
                kind.Clear();
            }
            if (!File.Exists(StatePath()))
            {
                return;
            }
            foreach (var line in File.ReadAllLines(StatePath()))
            {
                var parts = line.Split('\t');
                if (parts[0] == "nickname")
                {
                    nickname = parts[1];
                }
                else if (parts[0] == "ahead")
                {
                    ahead = TimeSpan.FromTicks(long.Parse(parts[1]));
                }
                else if (parts[0] == "board")
                {
                    var board = GetBoard(int.Parse(parts[1]), int.Parse(parts[2]));
                    board.rewarded = parts[3] == "1";
                    board.entries.Add(new Entry { id = PlayerId, score = int.Parse(parts[4]), carIndex = int.Parse(parts[5]), skinIndex = int.Parse(parts[6]) });
                }
            }
        }

        // Written at each change.
        public static void Save()
        {
            var lines = new List<string> { "nickname\t" + nickname, "ahead\t" + ahead.Ticks };
            for (int kind = 0; kind < boards.Length; kind++)
            {
                foreach (var round in boards[kind])
                {
                    var me = round.Value.entries.Find(e => e.id == PlayerId);
                    if (me != null)
                    {
                        lines.Add(string.Join("\t", "board", kind, round.Key, round.Value.rewarded ? 1 : 0, me.score, me.carIndex, me.skinIndex));
                    }
                }
            }
            File.WriteAllLines(StatePath(), lines);
        }

        // Host-facing, through WebAccount.PassDays: the clock of the server the app is connected to moves on.
        public static void PassTime(TimeSpan time)
        {
            if (Connection != null)
            {
                ahead += time;
                Save();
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
            Save();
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
                Save();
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
