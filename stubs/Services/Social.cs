// Stand-in for the sign-in and leaderboard service. A plain replacement with no server: the
// local user signs in at once, and reported scores are kept in memory, the best per board.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class LocalUser
    {
        public bool authenticated { get; private set; }
        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback(true);
        }
    }

    public static class Social
    {
        private static readonly Dictionary<string, long> boards = new Dictionary<string, long>();
        public static LocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (localUser.authenticated && (!boards.ContainsKey(board) || boards[board] < score)) boards[board] = score;
            callback(localUser.authenticated);
        }

        /// <summary>Stand-in only: the best score reported to a board, or -1.</summary>
        public static long BestScore(string board)
        {
            long best;
            return boards.TryGetValue(board, out best) ? best : -1;
        }
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>Only the namespace is named by the scripts.</summary>
    public static class Assert
    {
    }
}
