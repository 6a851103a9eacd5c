using System.Linq;
using Xunit;
using static MissionManager;
using static ProgressManager;

/// <summary>
/// The rules of the missions: progress by the mission's type, the level advance and its reward.
/// </summary>
public class RulesMissionsTest
{
    // The given missions of the list in the three slots.
    static void Give(params int[] ids)
    {
        for (int i = 0; i < MISSIONCOUNT; i++) SetNewMission(i, ids[i]);
        MissionManager.i.LoadMissions();
    }

    static float[] Progress() => Enumerable.Range(0, MISSIONCOUNT).Select(GetMissionProgress).ToArray();

    [Fact]
    public void ProgressFollowsTheMissionType() => Sandbox.Run(ByType);

    static void ByType()
    {
        Kit.Boot();
        var m = MissionManager.i;
        // A run's distance (absoluteSingleRun), all runs' distance (cummulative), metres slid (absolute).
        Give(0, 4, 7);
        m.PostEvent(MissionEvent.distanceWalked, 12);
        m.PostEvent(MissionEvent.distanceWalked, 5);
        m.PostEvent(MissionEvent.slideOneFoot, 2);
        m.PostEvent(MissionEvent.slideOneFoot, 1);
        Assert.Equal(new[] { 5f, 17f, 1f }, Progress());
        m.PostEvent(MissionEvent.newRunStarted);
        Assert.Equal(new[] { 0f, 17f, 1f }, Progress());
        // Kicks in a run (cummulativeSingleRun, 2 to do).
        Give(3, 4, 7);
        int done = 0;
        m.onMissionCompleteEvent += () => done++;
        m.PostEvent(MissionEvent.ballKick);
        m.PostEvent(MissionEvent.newRunStarted);
        Assert.Equal(0f, GetMissionProgress(0));
        // Done: told once, then kept as it is, over a new run too.
        for (int i = 0; i < 3; i++) m.PostEvent(MissionEvent.ballKick);
        m.PostEvent(MissionEvent.newRunStarted);
        Assert.Equal((2f, 1), (GetMissionProgress(0), done));
        // An unlock counts once: a shoe with its default skin, a skin of an owned shoe.
        var loafer = Kit.Game.avatarList.avatars.First(a => a.dataName == "Loafer");
        Give(9, 4, 7);
        UnlockShoe(loafer);
        var shoe = GetMissionProgress(0);
        Give(9, 4, 7);
        UnlockSkin(loafer.skins[1]);
        Assert.Equal((1f, 1f), (shoe, GetMissionProgress(0)));
    }

    [Fact]
    public void LevelAdvanceStartsTheNextThreeAfreshAndAnOwnedLevelShoeGivesCoins() => Sandbox.Run(Levels);

    static void Levels()
    {
        Kit.Boot();
        var m = MissionManager.i;
        for (int i = 0; i < MISSIONCOUNT; i++) SetMissionProgress(i, m.activeMissions[i].targetAmount);
        m.AdvanceLevel();
        Assert.Equal(new[] { 3, 4, 5, 0, 0, 0 }, saveFile.missionProgress.Select(p => p.missionId).Concat(Progress().Select(p => (int)p)));
        // Level 2 gives the shoe that unlocks at it; once that shoe is owned, no skin: the reward is coins.
        var slipper = Kit.Game.avatarList.avatars.First(a => a.unlocksAtLevel == 2);
        UnlockShoe(slipper);
        Assert.Null(GetMissionLevelSkin(2));
    }
}
