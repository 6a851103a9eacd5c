/*
 * Reports progress on an achievement, unlocking it once current reaches goal and otherwise passing
 * both numbers to Increment.
 */
using System;
using CloudOnce.Internal;

public static class AchievementsExtensions
{
	public static void SetProgress(this UnifiedAchievement ach, long current, long goal)
	{
		if (ach == null)
		{
			throw new ArgumentNullException("ach");
		}
		if (current >= goal)
		{
			ach.Unlock(null);
		}
		else
		{
			ach.Increment(current, goal, null);
		}
	}
}
