// Stand-in for UnityEngine.Social, the active social platform: a local signed-in user, best
// scores kept per leaderboard and user in <persistentDataPath>/social-scores.txt (one line each:
// leaderboard, user, value, date, tab-separated), ranked by LoadScores, highest first, and printed
// by the leaderboard screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Social
    {
        private static readonly LocalUser s_localUser = new LocalUser();

        public static ILocalUser localUser
        {
            get { return s_localUser; }
        }

        public static string ScoresFile
        {
            get { return Path.Combine(Application.persistentDataPath, "social-scores.txt"); }
        }

        /// <summary>Keeps the user's best score on the board; false when signed out or without a board.</summary>
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = s_localUser.authenticated && !string.IsNullOrEmpty(board);
            if (ok)
            {
                List<Score> scores = ReadScores();
                Score best = scores.Find(s => s.leaderboardID == board && s.userID == s_localUser.id);
                if (best == null || best.value < score)
                {
                    scores.Remove(best);
                    scores.Add(new Score(board, score, s_localUser.id, DateTime.Now, 0));
                    Directory.CreateDirectory(Application.persistentDataPath);
                    File.WriteAllLines(ScoresFile, scores.Select(s => string.Join("\t", s.leaderboardID, s.userID,
                        s.value.ToString(CultureInfo.InvariantCulture), s.date.ToString("o", CultureInfo.InvariantCulture))));
                }
            }
            Engine.Write("Social: ReportScore " + score + " to '" + board + "' " + (ok ? "accepted" : "refused"));
            if (callback != null)
            {
                callback(ok);
            }
        }

        /// <summary>Gives the board's scores, highest first, each ranked 1 + the number of higher scores.</summary>
        public static void LoadScores(string board, Action<IScore[]> callback)
        {
            IScore[] ranked = Ranked(board);
            Engine.Write("Social: LoadScores '" + board + "' " + ranked.Length + " scores");
            if (callback != null)
            {
                callback(ranked);
            }
        }

        /// <summary>The leaderboard screen: every board kept, each with its ranked scores.</summary>
        public static void ShowLeaderboardUI()
        {
            Engine.Write("Social: ShowLeaderboardUI");
            List<string> boards = ReadScores().Select(s => s.leaderboardID).Distinct().OrderBy(b => b, StringComparer.Ordinal).ToList();
            if (boards.Count == 0)
            {
                Engine.Write("Social: no scores kept");
            }
            boards.ForEach(ShowBoard);
        }

        /// <summary>One board as the leaderboard screen shows it: rank, player and score, best first.</summary>
        internal static void ShowBoard(string board)
        {
            IScore[] ranked = Ranked(board);
            Engine.Write("Leaderboard '" + board + "'" + (ranked.Length == 0 ? ": no scores" : ""));
            foreach (IScore score in ranked)
            {
                Engine.Write("  " + score.rank + ". " + score.userID + " " + score.formattedValue);
            }
        }

        private static IScore[] Ranked(string board)
        {
            List<Score> scores = s_localUser.authenticated
                ? ReadScores().Where(s => s.leaderboardID == board).ToList() : new List<Score>();
            return scores.OrderByDescending(s => s.value).ThenBy(s => s.date)
                .Select(s => (IScore)new Score(board, s.value, s.userID, s.date, 1 + scores.Count(o => o.value > s.value)))
                .ToArray();
        }

        private static List<Score> ReadScores()
        {
            List<Score> scores = new List<Score>();
            if (!File.Exists(ScoresFile))
            {
                return scores;
            }
            foreach (string line in File.ReadAllLines(ScoresFile))
            {
                string[] parts = line.Split('\t');
                long value;
                DateTime date;
                if (parts.Length >= 4 && long.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out value)
                    && DateTime.TryParse(parts[3], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out date))
                {
                    scores.Add(new Score(parts[0], value, parts[1], date, 0));
                }
            }
            return scores;
        }
    }
}
