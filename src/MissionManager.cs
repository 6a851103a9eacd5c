using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MissionManager : MonoSingleton<MissionManager>
{
    public enum MissionType
    {
        absoluteSingleRun,
        cummulative,
        cummulativeSingleRun,
        absolute
    }

    public enum MissionProgressType
    {
        fraction,
        percentage,
        OK
    }

    public enum MissionEvent
    {
        cockroachStomp,
        ballKick,
        newRunStarted,
        distanceWalked,
        distanceWalkedSideways,
        stepInsideTire,
        pianoTouched,
        ballKicksOnSameBall,
        slideOneFoot,
        distanceWalked30seconds,
        distanceWalked60seconds,
        unlockShoes,
        stepOnPoop
    }

    /// <summary>
    /// Missions are issued in groups of this size, and a level is one group.
    /// </summary>
    public const int MISSIONCOUNT = 3;
    public System.Action onMissionCompleteEvent;

    /// <summary>
    /// This contains all the missions in the form of a ScriptableObject
    /// </summary>
    public MissionListSO missionList;

    /// <summary>
    /// This is a temporary list of missions, a subset of missionlist defined by the currentMissionCount (is refreshed every time a mission is completed
    /// </summary>
    public MissionSO[] activeMissions;

    /// <summary>
    /// This flag is active when the player has reached the last level, no more side uissions can be issued
    /// </summary>
    public bool isFinished;

    IEnumerator Start()
    {
        // Mission ids are stored through ProgressManager, so they cannot be read before the cloud
        // data is ready.
        yield return new WaitUntil(() => ProgressManager.IsCloudReady);
        LoadMissions();
    }

    /// <summary>
    /// Loads the currently active missions
    /// </summary>
    public void LoadMissions()
    {
        var loadedMissions = new List<MissionSO>();
        for (var i = 0; i < MISSIONCOUNT; i++)
        {
            var id = ProgressManager.GetMissionID(i);

            // A stored id past the end of the list means every mission is done. The active set is
            // emptied and events are ignored from then on.
            if (id >= missionList.missions.Length)
            {
                isFinished = true;
                activeMissions = new MissionSO[0];
                return;
            }

            isFinished = false;

            // A negative stored id means no missions have been assigned yet, so it starts from
            // mission 0.
            if (id < 0)
            {
                SetNextMissions(-1);
                return;
            }

            loadedMissions.Add(missionList.missions[id]);
        }

        activeMissions = loadedMissions.ToArray();
    }

    /// <summary>
    /// This method is called when a mission is completed. 
    /// It increments the current mission count and sets the missions to the next group of three missions in the mission list.
    /// </summary>
    public void SetNextMissions(int lastMission)
    {
        var loadedMissions = new List<MissionSO>();
        //load the last (0 based)
        for (var i = 0; i < MISSIONCOUNT; i++)
        {
            // These are the ids following lastMission. For example, lastMission 5 gives 6, 7 and
            // 8, and -1 gives 0, 1 and 2.
            var id = lastMission + i + 1;

            // An out-of-range id is stored anyway, so LoadMissions finds it and marks the list
            // finished.
            ProgressManager.SetNewMission(i, id);

            if (id < missionList.missions.Length)
            {
                loadedMissions.Add(missionList.missions[id]);
            }
            else
            {
                // Any slot past the end makes LoadMissions set isFinished and clear
                // activeMissions.
                LoadMissions();
            }
        }

        // Past the list's end, LoadMissions has marked the missions finished and emptied them.
        if (!isFinished) activeMissions = loadedMissions.ToArray();
    }

    /// <summary>
    /// This method posts an event to the mission list
    /// Whenever this happens, the missions managar looks into all of the missions to see if any of them are being (in)directly affected
    /// If specific missions need to track a certain event, it will check for completion and display the end of mission if complete
    /// </summary>
    /// <param name="missionEvent"></param>
    public void PostEvent(MissionEvent missionEvent, float value = 1f)
    {
        // No progress is recorded while the tutorial runs or after all missions are finished.
        if (MonoSingleton<TutorialManager>.i.isActive)
        {
            return;
        }

        if (isFinished)
        {
            return;
        }

        for (var i = 0; i < activeMissions.Length; i++)
        {
            var mission = activeMissions[i];

            // A mission that has reached its target stops taking progress.
            if (IsComplete(i))
            {
                continue;
            }

            if (mission.eventType == missionEvent)
            {
                // Cumulative types add the value to the stored progress, and absolute types
                // replace it. For example, 3 then 2 gives 5 for cumulative and 2 for absolute.
                if (mission.missionType == MissionType.cummulative || mission.missionType == MissionType.cummulativeSingleRun)
                {
                    ProgressManager.SetMissionProgress(i, ProgressManager.GetMissionProgress(i) + value);
                }
                else if (mission.missionType == MissionType.absoluteSingleRun || mission.missionType == MissionType.absolute)
                {
                    ProgressManager.SetMissionProgress(i, value);
                }

                ("Setting Mission " + mission.eventType + " " + value).Blip();


                var missionComplete = IsComplete(i);
                

                // The completed flag sits on the mission asset, not in ProgressManager, and it
                // keeps the event from firing twice for one mission.
                if(missionComplete && !mission.completed)
                {
                    mission.completed = true;


                    if (onMissionCompleteEvent != null)
                    {
                        onMissionCompleteEvent();
                    }

                    Debug.Log("Mission complete event thrown!");
                }
            }

            // Single-run missions restart at 0 each run. This runs after the event handling above
            // for the same mission.
            if (missionEvent == MissionEvent.newRunStarted)
            {
                if (mission.missionType == MissionType.absoluteSingleRun || mission.missionType == MissionType.cummulativeSingleRun)
                {
                    ProgressManager.SetMissionProgress(i, 0);
                }
            }
        }
    }

    /// <summary>
    /// Returns whether the stored progress of an active mission has reached its target
    /// </summary>
    public bool IsComplete(int activeMissionID)
    {
        if (isFinished)
        {
            return false;
        }

        if (ProgressManager.GetMissionProgress(activeMissionID) >= activeMissions[activeMissionID].targetAmount)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// If the mission is traveling distance, we need to ask the game manager how far we've currently walked
    /// </summary>
    public void CheckMissionsWhileWalking()
    {
        for (var i = 0; i < activeMissions.Length; i++)
        {
            var mission = activeMissions[i];

            if (IsComplete(i) || mission.completed)
            {
                continue;
            }


            if (mission.eventType == MissionManager.MissionEvent.distanceWalked && !mission.completed)
            {

                // Adds the live run distance without storing it. The stored value is only updated
                // by UpdateFinalDistances when the run ends.
                var prog = ProgressManager.GetMissionProgress(i) + MonoSingleton<GameManager>.i.GetDistanceWalkedThisRun();
                if (prog >= mission.targetAmount)
                {
                    mission.completed = true;

                    if (onMissionCompleteEvent != null)
                    {
                        onMissionCompleteEvent();
                    }
                }
            }
            else if (mission.eventType == MissionManager.MissionEvent.distanceWalkedSideways)
            {
                var prog = ProgressManager.GetMissionProgress(i) + MonoSingleton<GameManager>.i.GetDistanceWalkedThisRunSideways();
                if (prog >= mission.targetAmount)
                {
                    mission.completed = true;

                    if (onMissionCompleteEvent != null)
                    {
                        onMissionCompleteEvent();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Update and get rid of stored distance when the run is over
    /// </summary>
    public void UpdateFinalDistances()
    {
        PostEvent(MissionEvent.distanceWalked, MonoSingleton<GameManager>.i.GetDistanceWalkedThisRun());
        PostEvent(MissionEvent.distanceWalkedSideways, MonoSingleton<GameManager>.i.GetDistanceWalkedThisRunSideways());

        // The timed missions only count a run that ended before the limit. A run under 30 s posts
        // to both.
        if (MonoSingleton<GameManager>.i.timeSinceRunStarted < 30)
        {
            PostEvent(MissionEvent.distanceWalked30seconds, MonoSingleton<GameManager>.i.GetDistanceWalkedThisRun());
        }
        if (MonoSingleton<GameManager>.i.timeSinceRunStarted < 60)
        {
            PostEvent(MissionEvent.distanceWalked60seconds, MonoSingleton<GameManager>.i.GetDistanceWalkedThisRun());
        }
    }

    /// <summary>
    /// Returns the localized description but with # postfixed with the mission target amount, always goes through GetDescriptionAsString
    /// Used for when we want to insert text within the missions to be localized
    /// </summary>
    /// <param name="activeMissionID"></param>
    /// <returns></returns>
    public string GetDescription(int activeMissionID)
    {
        // Each "#" becomes the target. For example, "Walk # m" with target 500 becomes "Walk 500
        // m".
        return LocalizationManager.GetTranslation(activeMissions[activeMissionID].descriptionKey).Replace("#", activeMissions[activeMissionID].targetAmount.ToString());
    }

    /// <summary>
    /// Returns the progress string, which is either percentage or 100 / 200 things
    /// </summary>
    /// <param name="activeMissionID"></param>
    /// <returns></returns>
    public string GetProgressString(int activeMissionID)
    {
        if (activeMissions[activeMissionID].progressType == MissionProgressType.fraction)
        {
            return ProgressManager.GetMissionProgress(activeMissionID) + " / " + activeMissions[activeMissionID].targetAmount;
        }

        if (activeMissions[activeMissionID].progressType == MissionProgressType.percentage)
        {
            // Floored, so 199 of 200 shows 99%, not 100%.
            return Mathf.FloorToInt((ProgressManager.GetMissionProgress(activeMissionID) / activeMissions[activeMissionID].targetAmount) * 100f) + "%";
        }

        // The OK progress type shows no progress text.
        return string.Empty;
    }


    public int GetCurrentLevel()
    {
        if (isFinished)
        {
            return 0;
        }

        if (activeMissions == null || activeMissions.Length == 0)
        {
            return 0;
        }
        else
        {
            // One level is one group of three. For example, a first mission at index 6 gives level
            // 6/3+1 = 3.
            return missionList.missions.IndexOf(activeMissions[0]) / MISSIONCOUNT + 1;
        }
    }

    public void AdvanceLevel()
    {
        // Index 2 is the last mission of the current group, so three missions must be active.
        SetNextMissions(missionList.missions.IndexOf(activeMissions[2]));
    }

    /// <summary>
    /// Editor only, skip to the goal of ONE of the missions and overwrite its value
    /// </summary>
    public void SkipMission(int id)
    {
        var targetValue = MissionManager.i.activeMissions[id].targetAmount;
        // Only the stored progress is set. The completed flag and the completion event are left to
        // the next PostEvent or walking check.
        ProgressManager.SetMissionProgress(id, targetValue);

    }
}
