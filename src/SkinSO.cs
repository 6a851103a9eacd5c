/*
 * Skin asset for an avatar: material colors, a tinted sprite, rarity, unlock rules and a link to
 * another SkinSO.
 */
using UnityEngine;
using System;

public class SkinSO : ScriptableObject
{
	[Serializable]
	public struct MaterialColorPair
	{
		public string description;
		public Color color;
		public Material material;
	}

	public string IAPid;
	/// <summary>
	/// Inserts ".name" after the skin prefix; throws if IAPid is null.
	/// </summary>
	public string localizationTerm => IAPid.Replace("donttrip.skin", "donttrip.skin.name");
	public AvatarBaseSO avatar;
	public MaterialColorPair[] materials;

	public Sprite sprite;

	public Color spriteColor;

	public enum Rarity
	{
		Common,
		Rare,
		Epic,
	}

	public Rarity rarity;

	public bool unlockedByDefault;
	public bool notUnlockableThroughStore;
	public int unlocksAtLevel;

	public SkinSO otherFootSkin;
}
