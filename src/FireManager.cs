/*
 * Moves the fire hazard that chases the player forward along world Z. Only while the game is past
 * Disabled and WaitForFirstTouches and no tutorial is active, it tracks the camera's X each frame.
 * It speeds up with the distance covered and is snapped forward when it falls too far behind the
 * camera. Reset rebuilds its visual effect from the prefab matching the current shoe's fire type.
 */
using UnityEngine;

public class FireManager : MonoSingleton<FireManager>
{
	public enum FireTypes
	{
		fire,
		snow,
		pool,
		space
	}

	[ReadOnly]
	[SerializeField]
	private float fireSpeed;

	public GameObject fireFirePrefab;
	public GameObject fireSnowPrefab;
	public GameObject firePoolPrefab;
	public GameObject fireSpacePrefab;
	private Resettable _resettable;

	public override void AwakeSingleton()
	{
		_resettable = GetComponent<Resettable>();
	}

	public void Reset()
	{
		_resettable.Reset();
		transform.Clear();
		Object.Instantiate(GetCorrectFireFXPrefab(), transform);
	}

	private void Update()
	{
		if (MonoSingleton<GameManager>.i.state != GameManager.States.Disabled && MonoSingleton<GameManager>.i.state != GameManager.States.WaitForFirstTouches && !MonoSingleton<TutorialManager>.i.isActive)
		{
			DangerUpdate();
		}
	}

	private void DangerUpdate()
	{
		fireSpeed = GetFireSpeed();
		transform.position = transform.position.withX(MonoSingleton<CameraManager>.i.cam.transform.position.x);
		float distanceBehindCamera = MonoSingleton<CameraManager>.instance.transform.position.z - transform.position.z;
		// A fire that has fallen too far behind jumps to exactly the maximum distance and skips
		// its forward step for that frame.
		if (distanceBehindCamera > MonoSingleton<GameManager>.i.settings.game.fireMaxDistanceFromFeet)
		{
			transform.position = transform.position.withZ(MonoSingleton<CameraManager>.i.cam.transform.position.z - MonoSingleton<GameManager>.i.settings.game.fireMaxDistanceFromFeet);
			return;
		}
		transform.position += Vector3.forward * fireSpeed * Time.deltaTime;
	}

	private float GetFireSpeed()
	{
		// Distance is normalized by firespeedMaxAtDistance before the curve: 150 m of 300
		// evaluates the curve at 0.5, and the result blends min and max speed.
		float time = MonoSingleton<GameManager>.i.settings.game.firespeedPacing.Evaluate(MonoSingleton<GameManager>.i.GetCurrentCameraDistanceInMeters() / MonoSingleton<GameManager>.i.settings.game.firespeedMaxAtDistance);
		return MonoSingleton<GameManager>.i.settings.game.firespeedMinMax.Lerp(time);
	}

	public GameObject GetCorrectFireFXPrefab()
	{
		// Fire is the default; each other type replaces it with its own prefab.
		GameObject result = fireFirePrefab;
		AvatarBaseSO shoe = ProgressManager.GetShoe();
		if (shoe.fireType == FireTypes.pool)
		{
			result = firePoolPrefab;
		}
		if (shoe.fireType == FireTypes.snow)
		{
			result = fireSnowPrefab;
		}
		if (shoe.fireType == FireTypes.space)
		{
			result = fireSpacePrefab;
		}
		return result;
	}
}
