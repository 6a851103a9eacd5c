/*
 * Sends game progress to CloudOnce achievements and opens the achievement overlay, signing in
 * first when needed. Show registers a handler that removes itself, then opens the overlay only if
 * sign-in succeeds.
 */
using CloudOnce;
using UnityEngine;

public class AchievementsManager : MonoSingleton<AchievementsManager>
{
	public override void AwakeSingleton()
	{
	}

	public static void Show()
	{
		if (Cloud.IsSignedIn)
			Cloud.Achievements.ShowOverlay();
		else
		{
			// Removing before adding keeps at most one subscription if Show is called again before
			// sign-in finishes.
			Cloud.OnSignedInChanged -= OnSignedInChanged;
			Cloud.OnSignedInChanged += OnSignedInChanged;
			Cloud.SignIn(true);
		}
	}

	private static void OnSignedInChanged(bool isSignedIn)
	{
		// Unsubscribing first makes the handler run once per sign-in attempt, whether or not it
		// succeeds.
		Cloud.OnSignedInChanged -= OnSignedInChanged;
		if (isSignedIn)
			Cloud.Achievements.ShowOverlay();
	}

	public static void ReportDistance(float distance) {
		Achievements.DISTANCE50.Increment(distance, 50);
		Achievements.DISTANCE200.Increment(distance, 200);
		Achievements.DISTANCE500.Increment(distance, 500);
		Achievements.DISTANCE2000.Increment(distance, 2000);
	}

	public static void ReportPoopstep() {
		// Progress is this run's count plus the saved total, e.g. 30 + 50 gives 80 toward 100.
		Achievements.POOP100.SetProgress(MonoSingleton<GameManager>.i.poopstepsThisRun + ProgressManager.saveFile.poopstepCounter, 100);
	}

	public static void ReportCockroach() {
		Achievements.COCKROACH100.SetProgress(MonoSingleton<GameManager>.i.cockroachesThisRun + ProgressManager.saveFile.cockroachCounter, 100);
	}

	public static void ReportShoeUnlock() {
		// One count feeds both tiers.
		int unlockCount = ProgressManager.GetShoeUnlockCount();
		Achievements.SHOES10.SetProgress(unlockCount, 10);
		Achievements.SHOES20.SetProgress(unlockCount, 20);
	}

	public static void ReportSkinUnlock() {
		int unlockCount = ProgressManager.GetNonDefaultSkinUnlockCount();
		Achievements.SKINS10.SetProgress(unlockCount, 10);
		Achievements.SKINS20.SetProgress(unlockCount, 20);
	}
}
