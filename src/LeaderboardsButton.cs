/*
 * Records a leaderboard click in analytics, then opens the leaderboard view.
 */
using UnityEngine;

public class LeaderboardsButton : MonoBehaviour
{
    public void OpenLeaderboardsWindow()
    {
        AnalyticsManager.i.LeaderboardClicked();
        LeaderboardManager.Show();
    }
}
