/*
 * Single tuning asset grouping game values into nested serializable structs, one per area, with
 * per-obstacle structs inside Obstacle. RoombaBehavior reads its values through GameManager as
 * settings.obstacle.roomba.
 */
using System;
using UnityEngine;

public class SettingsSO : ScriptableObject
{
	[Serializable]
	public struct ActionReplay
	{
		public FloatRange shoeForce;
		public FloatRange shoeForceTorque;
	}

	[Serializable]
	public struct Ball
	{
		public float kickForce;
		public float kickForceRotational;
	}

	[Serializable]
	public struct Boxcat
	{
		public float speed;
		public float rotateSpeed;
		public float raycastDelay;
		public float raycastAmount;
		public float raycastDepth;
		public float raycastWidth;
		public float raycastHeight;
	}

	[Serializable]
	public struct Bug
	{
		public FloatRange rotationSpeed;
		public FloatRange speed;
	}

	[Serializable]
	public struct CTA
	{
		public float removeAdsChance;
		public float watchAdChance;
		public float rateChance;
		public float followTrippyChance;
	}

	[Serializable]
	public struct Cockroach
	{
		public int coins;
		public FloatRange amountPerChunk;
	}

	[Serializable]
	public struct Feet
	{
		public float colliderRadius;
		public int heightRaycastRayAmount;
		public float lingerAnimationPercentage;
		public float minDistanceToHitFoot;
	}

	[Serializable]
	public struct GFX
	{
		public float hitFocusRadius;
		public float hitFocusIconRadius;
		public float hitFocusCameraSafezone;
		public float hitOverlaySpeedMultiplier;
		public float hitOverlayRotateSpeedMultiplier;
		public float hitFootBlinkDelay;
		public float hitFocusCameraSpeed;
		public float hitFocusCameraRotationSpeed;
	}

	[Serializable]
	public struct Game
	{
		public float delayBeforeShowingDeathScreen;
		public float cameraMagnetismStrength;
		public float cameraMagnetismTolerance;
		public AnimationCurve densityPacing;
		public FloatRange densityMinMax;
		public float densityMaxAtDistance;
		public AnimationCurve firespeedPacing;
		public FloatRange firespeedMinMax;
		public float firespeedMaxAtDistance;
		public float fireMaxDistanceFromFeet;
		public string measurementString;
	}

	[Serializable]
	public struct Monkey
	{
		public float speed;
		public FloatRange rotateSpeed;
	}

	[Serializable]
	public struct Obstacle
	{
		public float obstacleScale;
		public float spawnBigObjectChance;
		public int maxTriesToPlaceObject;
		public Vector3 boundsScaleDownWhenPlacingObjects;
		public float[] objectsTypeSpawnWeights;
		public FloatRange challengeEvery;
		public float minChallengeDistace;

		[Header("...")]
		public SettingsSO.Ball ball;
		public SettingsSO.Boxcat boxcat;
		public SettingsSO.Bug bug;
		public SettingsSO.Cockroach cockroach;
		public SettingsSO.Monkey monkey;
		public SettingsSO.Roomba roomba;
		public SettingsSO.Tumbleweed tumbleweed;
	}

	[Serializable]
	public struct Roomba
	{
		/// <summary>
		/// Units per second along the roomba's forward axis, scaled by its speedModifier.
		/// </summary>
		public float speed;
		/// <summary>
		/// Degrees per second while turning, signed by the roomba's random direction.
		/// </summary>
		public float rotateSpeed;
		/// <summary>
		/// Degrees per second for axe roombas, which only spin.
		/// </summary>
		public float axeRotateSpeed;
		/// <summary>
		/// Seconds between obstacle probe passes.
		/// </summary>
		public float raycastDelay;
		/// <summary>
		/// Ray count per pass; the step is 180 divided by this, so 4 gives angles -67.5, -22.5,
		/// 22.5 and 67.5 degrees. Zero casts no rays.
		/// </summary>
		public float raycastAmount;
		/// <summary>
		/// Length of each ray.
		/// </summary>
		public float raycastDepth;
		/// <summary>
		/// Radius of the arc the ray start points sit on, centered 0.15 behind the roomba.
		/// </summary>
		public float raycastWidth;
		/// <summary>
		/// Lift of the ray start points along the roomba's up axis.
		/// </summary>
		public float raycastHeight;
	}

	[Serializable]
	public struct Store
	{
		public int prizeCost;
		public int continueCoinCost;
		public int minDistanceForContinue;
		public int timeToFreeGift;
		public int missionTriesBeforeSkipShowed;
		public int gamesPlayedBeforeShowRemoveAds;
		public int starterPackDays;
		public int starterPackCoinBonus;
		public float continueTimer;
		public float continueTimerDelay;
		public string starterPackIAP;
		public string starterPackDiscountPercentage;

	}

	[Serializable]
	public struct Tumbleweed
	{
		public float speed;
		public FloatRange delay;
		public FloatRange duration;
	}

	[Serializable]
	public struct Tutorial
	{
		public float textRevealDelay;
	}

	[Serializable]
	public struct World
	{
		public float shoeWorldSafeY;
	}

	[Serializable]
	public struct Yardlines
	{
		public float length;
	}

	public ActionReplay actionReplay;
	public Feet feet;
	public Game game;
	public GFX gfx;
	/// <summary>
	/// Holds the per-obstacle structs as well as placement values.
	/// </summary>
	public Obstacle obstacle;
	public CTA cta;
	public Store store;
	public Tutorial tutorial;
	public Yardlines yardLines;
	public World world;
}
