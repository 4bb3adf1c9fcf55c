/*
 * Wraps the Play Games calls. SignIn activates the platform and authenticates, logging the status.
 * UpdateScore and ShowLeaderboard go through PlayGamesPlatform.Instance, which exists only after
 * Activate, so SignIn must run first.
 */
using GooglePlayGames;
using UnityEngine;

public class PlayGamesScript : MonoBehaviour
{
    public void SignIn()
    {
        PlayGamesPlatform.Activate();
        PlayGamesPlatform.Instance.Authenticate(status => Debug.Log("Play Games sign-in: " + status));
    }

    public void UpdateScore(long score)
    {
        PlayGamesPlatform.Instance.ReportScore(score, GPGSIds.leaderboard_highest_score, success => { });
    }

    public void ShowLeaderboard()
    {
        PlayGamesPlatform.Instance.ShowLeaderboardUI(GPGSIds.leaderboard_highest_score);
    }
}
