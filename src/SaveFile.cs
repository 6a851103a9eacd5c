/*
 * Serializable player save: coins, timestamps, daily reward state, best distance, unlock maps and
 * per-mission progress. Both dictionaries are copied into parallel key and value lists before
 * serialization and rebuilt from them afterward through the ISerializationCallbackReceiver hooks.
 * Saves compare by coin count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization;

[System.Serializable]
public class SaveFile :  IComparable<SaveFile>, ISerializationCallbackReceiver
{
	[Serializable]
	public class MissionProgress
	{
		public int missionId = -1;
		public int tries;
		public float progress;
	}

	public int coins;
    public long lastGiftAt;
    
    //Migrated to AdManager
    [NonSerialized]
	[Obsolete("lastAdAt was moved to AdManager. The field definition must remain in this class to support loading old saved games.")]
	public long lastAdAt;
    
    public long firstBootAt;
    public long starterPackAt;
	public int dailyRewardLastDayPlayed;
	public int dailyRewardLastDayCounter;
	public int bestDistance;

	public bool finishedTutorial;

	//serialization arrays for platforms which don't support Dictionaries in Json
	public List<string> unlockedShoesKeys;
    public List<int> unlockedShoesValues;
    public List<string> unlockedSkinKeys;
    public List<int> unlockedSkinValues;

	public Dictionary<string, int> unlockedShoes;
	public Dictionary<string, int> unlockedSkins;

	public int cockroachCounter;
	public int poopstepCounter;


	/// <summary>
	/// Sized to MissionManager.MISSIONCOUNT; the constructor fills every slot, each starting with
	/// missionId -1.
	/// </summary>
	public MissionProgress[] missionProgress = new MissionProgress[MissionManager.MISSIONCOUNT];

	public SaveFile()
	{
		for (int i = 0; i < missionProgress.Length; i++)
		{
			missionProgress[i] = new MissionProgress();
		}
	}

	public int CompareTo(SaveFile other)
	{
		// Orders by coins only; a null other throws.
		return coins.CompareTo(other.coins);
	}

	[OnSerializing]
    public void OnBeforeSerialize()
    {
        // Keys and values go into the list pairs, which stay index-aligned.
        SerializableDictionaryHelper.PreSerialize(unlockedShoes, ref unlockedShoesKeys, ref unlockedShoesValues);
        SerializableDictionaryHelper.PreSerialize(unlockedSkins,  ref unlockedSkinKeys, ref unlockedSkinValues);
    }

    [OnSerialized]
    public void OnAfterDeserialize()
    {
        // Rebuilds both dictionaries from the lists, replacing whatever they held.
        unlockedShoes =  SerializableDictionaryHelper.PostDeserialize(unlockedShoesKeys, unlockedShoesValues);
        unlockedSkins = SerializableDictionaryHelper.PostDeserialize(unlockedSkinKeys, unlockedSkinValues);
    }
}
