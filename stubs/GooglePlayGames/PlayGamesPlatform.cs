// Stand-in for the Google Play Games plugin and its sign-in and leaderboard service: a local player
// signs in, reported scores are kept per leaderboard (the best one), and a leaderboard is printed.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
        private bool authenticated;

        public static PlayGamesPlatform Instance { get; private set; }

        public static PlayGamesPlatform Activate()
        {
            if (Instance == null)
            {
                Instance = new PlayGamesPlatform();
            }
            return Instance;
        }

        public void Authenticate(Action<SignInStatus> callback)
        {
            authenticated = true;
            callback(SignInStatus.Success);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (authenticated && (!bestScores.ContainsKey(board) || bestScores[board] < score))
            {
                bestScores[board] = score;
            }
            callback(authenticated);
        }

        public void ShowLeaderboardUI(string board)
        {
            long best;
            Debug.Log("Leaderboard " + board + ": " + (bestScores.TryGetValue(board, out best) ? "best score " + best : "no score"));
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum SignInStatus
    {
        Success
    }
}
