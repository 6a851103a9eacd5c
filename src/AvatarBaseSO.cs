/*
 * Asset describing one avatar: shoe and footprint prefabs, floor look, skins, custom obstacle
 * lists, unlock flags, shop placement tweaks and music. The prefab getters let the right side fall
 * back to the left. AddSkin drops null entries before appending. GetDefaultSkinOrNull returns null
 * where defaultSkin would throw.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.PostProcessing;

[CreateAssetMenu(fileName = "Avatar Default", menuName = "Avatar Base SO", order = 1)]
public class AvatarBaseSO : ScriptableObject
{
	public string dataName;
	public string IAPid;

	[Header ("LEFT SHOE (defaults to prefab if empty)")]
	public GameObject leftShoePrefab;
	[Header ("RIGHT SHOE (defaults to left if empty)")]
	public GameObject rightShoePrefab;
	[Header ("FOOTPRINTS (right defaults to left if empty)")]
	public GameObject leftFootprintPrefab;
	public GameObject rightFootprintPrefab;
	[Header ("FLOOR")]
	public Floor floorPrefab;
	public Color yardlineColor;
	public PostProcessingProfile postProcessing;
	public Material postProcessingMaterial;

	/// <summary>
	/// Inserts ".name" after the prefix, so "donttrip.avatar.x" becomes "donttrip.avatar.name.x";
	/// throws if IAPid is null.
	/// </summary>
	public string localizationTerm => IAPid.Replace("donttrip.avatar", "donttrip.avatar.name");
	public List<SkinSO> skins;
	public List<Obstacle> customObstacles;
	public List<Obstacle> customInteractables;
	public List<Obstacle> customObstaclesBig;
	/// <summary>
	/// Throws when skins is null or empty.
	/// </summary>
	public SkinSO defaultSkin => skins[0];

	public bool unlockedByDefault;
	public bool notUnlockableThroughStore;
	public bool notUnlockableThroughCoins;
	public bool isCoinDoubler;
	public bool isDailyRewardSecret;
	public int unlocksAtLevel;
	public bool isUnlockedBySocial = false;

	public float shopScaleModifier = 0;
	public float shopYposModifier = 0;

	public FireManager.FireTypes fireType;

	public AudioClip soundtrack;
	public bool alwaysStartSoundTrackFromStart = false;

	/// <summary>
	/// Left always gets leftShoePrefab; right uses rightShoePrefab unless it is null or a missing
	/// asset, then the left one.
	/// </summary>
	public GameObject GetSafeShoePrefab(bool left)
	{
		return left || rightShoePrefab == null ? leftShoePrefab : rightShoePrefab;
	}
	public GameObject GetSafeFootprintPrefab(bool left)
	{
		return left || rightFootprintPrefab == null ? leftFootprintPrefab : rightFootprintPrefab;
	}

	public void AddSkin(SkinSO skin)
	{
		if (skins == null)
		{
			skins = new List<SkinSO>();
		}

		//Ensure no empty list items
		skins = skins.Where(x => x != null).ToList();

		// Duplicates are not checked; a null argument is appended and only filtered out on the
		// next call.
		skins.Add(skin);
	}

	public SkinSO GetDefaultSkinOrNull()
	{
		return skins == null || skins.Count == 0 ? null : skins[0];
	}
}
