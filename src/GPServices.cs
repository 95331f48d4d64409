using UnityEngine;

public class GPServices : MonoBehaviour
{
    public static GPServices instance;
    const string LeaderboardId = "leaderboard_best_score";

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Returns true when the score was sent to the leaderboard.
    /// </summary>
    public bool ReportScore(int score)
    {
        bool sent = false;
        Social.ReportScore(score, LeaderboardId, success => sent = success);
        return sent;
    }
}
