/*
 * Holds the identifier of the highest-score leaderboard as a constant.
 */
using UnityEngine;

public static class GPGSIds {
    public const string leaderboard_highest_score = "YOUR_LEADERBOARD_ID";
}
