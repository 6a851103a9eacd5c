/*
 * Submits distance scores and opens the leaderboard overlay through CloudOnce, signing the player
 * in first when needed.
 */
using UnityEngine;
using CloudOnce;

public class LeaderboardManager : MonoSingleton<LeaderboardManager>
{
    public override void AwakeSingleton()
    {
    }

    public static void ReportDistance(int amount)
    {
        DebugExtension.Blip(null, "[LEADERBOARD] Reporting Distance amount: " + amount, Color.blue);
        Leaderboards.DISTANCE.SubmitScore(amount);
    }

    public static void Show()
    {
        if (Cloud.IsSignedIn)
        {
            Cloud.Leaderboards.ShowOverlay(string.Empty);
        }
        else
        {
            // Removing before adding keeps at most one subscription when Show is called again
            // before sign-in finishes.
            Cloud.OnSignedInChanged -= OnSignedInChanged;
            Cloud.OnSignedInChanged += OnSignedInChanged;
            Cloud.SignIn();
        }
    }

    static void OnSignedInChanged(bool isSignedIn)
    {
        // The handler unsubscribes itself so it fires once per Show, and the overlay opens only if
        // sign-in succeeded.
        Cloud.OnSignedInChanged -= OnSignedInChanged;

        if (isSignedIn)
        {
            Cloud.Leaderboards.ShowOverlay(string.Empty);
        }
    }
}
