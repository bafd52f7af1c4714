// Stand-in for the Unity engine's Social API and the sign-in service behind it: sign-in succeeds,
// reports are printed and kept, and the achievement and leaderboard screens print what was kept.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class LocalUser
    {
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            // Sign-in always succeeds, and the callback runs before Authenticate returns, whereas
            // Unity's Social API reports the platform's real result, usually later.
            authenticated = true;
            Console.WriteLine("signed in");
            callback(true);
        }
    }

    public static class Social
    {
        private static readonly List<string> achievements = new List<string>();
        private static readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();

        public static LocalUser localUser { get; private set; } = new LocalUser();

        internal static void Clear()
        {
            achievements.Clear();
            bestScores.Clear();
            localUser = new LocalUser();
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Console.WriteLine("achievement reported: " + achievementID + " " + progress + "%");
            if (!achievements.Contains(achievementID))
            {
                achievements.Add(achievementID);
            }
            callback(true);
        }

        /// <summary>
        /// A leaderboard keeps the best score it was sent.
        /// </summary>
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.WriteLine("score reported: " + board + " " + score);
            if (!bestScores.TryGetValue(board, out long best) || score > best)
            {
                bestScores[board] = score;
            }
            callback(true);
        }

        public static void ShowAchievementsUI()
        {
            Console.WriteLine("achievements: " + (achievements.Count == 0 ? "(none)" : string.Join(", ", achievements)));
        }

        public static void ShowLeaderboardUI()
        {
            var lines = new List<string>();
            foreach (KeyValuePair<string, long> entry in bestScores)
            {
                lines.Add(entry.Key + " " + entry.Value);
            }
            Console.WriteLine("leaderboards: " + (lines.Count == 0 ? "(none)" : string.Join(", ", lines)));
        }
    }
}
