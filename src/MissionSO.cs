/*
 * Mission definition: a description key, a target amount, three MissionManager classifications and
 * a completed flag.
 */
using UnityEngine;

public class MissionSO : ScriptableObject
{
	public string descriptionKey;
	public float targetAmount;
	public MissionManager.MissionType missionType;
	public MissionManager.MissionEvent eventType;
	public MissionManager.MissionProgressType progressType;
	public bool completed;
}
