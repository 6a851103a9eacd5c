/*
 * Asset holding an array of mission definitions, with no Create menu entry.
 */
using UnityEngine;

public class MissionListSO : ScriptableObject
{
	public MissionSO[] missions;
}
