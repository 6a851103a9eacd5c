/*
 * Drives a roomba obstacle each frame and keeps its audio in step with what it is doing. Regular
 * and knife roombas drive forward and, every raycastDelay seconds, probe ahead with a fan of
 * parallel rays, turning on the spot until a pass finds the way clear; axe roombas only spin.
 * Movement sets _currentSFXType before UpdateAudio runs in the same Update, and UpdateAudio reacts
 * only to a change. Stepping on it reports the hit and leaves it turning for good.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;

[ScriptOrder(100)]
public class RoombaBehavior : MonoBehaviour
{
	public enum RoombaType
	{
		regular,
		knife,
		axe
	}

	public enum RoombaSFXType
	{
		axe,
		drive,
		turn
	}

	public RoombaType type;

	public float speedModifier = 1f;

	private RoombaSFXType _currentSFXType;

	public GameObject roombaSharedPrefab;

	public AudioSource audioSource;

	public AudioSource audioSource2;

	/// <summary>
	/// Serialized and public so a copy made with Instantiate carries it over and does not spawn a
	/// second shared child.
	/// </summary>
	public bool wasInitialized;

	private Obstacle _obstacle;

	private bool _turning;

	private int _direction;

	private float _destinationRotation;

	private float _counter;

	private TrailRenderer[] _trails;

	[HideInInspector]
	[SerializeField]
	private bool _killed;

	private RoombaSFXType _lastSFXType;

	private bool _queueTrailClear;

	private void Awake()
	{
		_obstacle = Require.Component<Obstacle>(this);
		_obstacle.onSteppedOnEvent += StepOnMe;

		if (!wasInitialized)
		{
			wasInitialized = true;
			var newObject = Instantiate(roombaSharedPrefab, transform);
			newObject.transform.ResetLocal(true, false, false);
		}

		_trails = GetComponentsInChildren<TrailRenderer>(true);
	}

	internal void ForceUpdate()
	{
		// Includes inactive children, so unlike Start it can switch a hidden item back on when it
		// matches type.
		foreach (var item in GetComponentsInChildren<ConditionalRoombaItem>(true))
		{
			item.gameObject.SetActive(type == item.roombaType);
		}
	}

	private void Start()
	{
		_direction = (UnityEngine.Random.value < 0.5f) ? -1 : 1;

		foreach (var item in GetComponentsInChildren<ConditionalRoombaItem>(false))
		{
			item.gameObject.SetActive(type == item.roombaType);
		}

		_lastSFXType = RoombaSFXType.drive;

		// _lastSFXType starts at drive, so setting axe here makes the first UpdateAudio swap in
		// the axe clips; pitch is scaled by a random 0.8 to 1.2.
		if (type == RoombaType.axe)
		{
			_currentSFXType = RoombaSFXType.axe;
			audioSource.pitch *= UnityEngine.Random.Range(0.8f, 1.2f);
		}
		else
		{
			audioSource.Stop();
			audioSource.clip = MonoSingleton<SoundManager>.i.roombaLoop.GetRandom();
			audioSource.Play();
		}
	}

	private void OnEnable()
	{
		// The clear is repeated on the next Update, so points added between enabling and that
		// frame are dropped too.
		_queueTrailClear = true;
		ClearTrails();
	}

	private void ClearTrails()
	{
		foreach (var item in _trails)
		{
			item.Clear();
		}
	}

	private void Update()
	{
		// Every step below reads settings from GameManager, so nothing moves before it exists.
		if (!MonoSingleton<GameManager>.IsInstantiated())
			return;

		if (_queueTrailClear)
		{
			_queueTrailClear = false;
			ClearTrails();
		}

		switch (type)
		{
			case RoombaType.knife:
			case RoombaType.regular:
				  UpdateRandomMove();
				break;
			case RoombaType.axe:
				  UpdateSpin();
				break;
		}

		UpdateAudio();
	}

	private void UpdateAudio()
	{
		if (_lastSFXType != _currentSFXType)
		{
			switch (_currentSFXType)
			{
				case RoombaSFXType.axe:
					audioSource.Stop();
					audioSource.clip = MonoSingleton<SoundManager>.i.roombaAxe.GetRandom();
					audioSource.Play();

					audioSource2.Stop();
					audioSource2.clip = MonoSingleton<SoundManager>.i.roombaLoop.GetRandom();
					audioSource2.Play();
					break;

				case RoombaSFXType.turn:
					// Turning lowers pitch to 0.85 over 0.2 s and volume to 0.65 over 0.3 s while
					// the second source beeps; drive tweens both back to 1.
					audioSource.DOPitch(0.85f, 0.2f);
					audioSource.DOFade(0.65f, 0.3f);

					audioSource2.clip = MonoSingleton<SoundManager>.i.roombaBeeps.GetRandom();
					audioSource2.Play();
					break;

				case RoombaSFXType.drive:
					audioSource.DOPitch(1f, 0.2f);
					audioSource.DOFade(1f, 0.3f);

					audioSource2.Stop();
					break;
			}
		}
		_lastSFXType = _currentSFXType;
	}

	private void UpdateSpin()
	{
		transform.Rotate(Vector3.up * MonoSingleton<GameManager>.i.settings.obstacle.roomba.axeRotateSpeed * Time.deltaTime * speedModifier, Space.Self);
	}

	private void UpdateRandomMove()
	{
		// A killed roomba keeps rotating here, since probing below stops and _turning is never
		// cleared; Kill can still halt it by zeroing speedModifier.
		if (_turning || _killed)
		{
			_currentSFXType = RoombaSFXType.turn;
			transform.Rotate(Vector3.up * MonoSingleton<GameManager>.i.settings.obstacle.roomba.rotateSpeed * speedModifier * _direction * Time.deltaTime, Space.Self);
		}
		else if (!_turning && !_killed)
		{
			_currentSFXType = RoombaSFXType.drive;
			transform.position += transform.forward * MonoSingleton<GameManager>.i.settings.obstacle.roomba.speed * speedModifier * Time.deltaTime;
		}

		if (!_killed)
		{
			_counter -= Time.deltaTime;
			if (_counter < 0.0f)
			{
				_counter = MonoSingleton<GameManager>.i.settings.obstacle.roomba.raycastDelay;
				// Cleared first, so _turning stays true only if a ray in this pass hits.
				_turning = false;

				// With raycastAmount 5, angleStep is 36 and the angles below are -72, -36, 0, 36
				// and 72 degrees; start points sit on that arc, moved 0.15 back and raised, and
				// all rays point forward.
				float angleStep = 180f / MonoSingleton<GameManager>.i.settings.obstacle.roomba.raycastAmount;
				var mask = LayerMask.GetMask("Obstacle", "Feet", "Interactable");
				// Knife roombas leave out the Feet layer, so feet do not make them turn.
				if (type == RoombaType.knife)
				{
					mask = LayerMask.GetMask("Obstacle", "Interactable");
				}

				for (int i = 0; i < MonoSingleton<GameManager>.i.settings.obstacle.roomba.raycastAmount; i++)
				{
					var rotatedDir = Quaternion.Euler(0, (i - ((MonoSingleton<GameManager>.i.settings.obstacle.roomba.raycastAmount - 1f) / 2f)) * angleStep, 0) * Vector3.forward;
					rotatedDir *= MonoSingleton<GameManager>.i.settings.obstacle.roomba.raycastWidth;
					rotatedDir += Vector3.back * 0.15f; //Offset from center by this ammount

					var pos = transform.TransformPoint(rotatedDir) + transform.up * MonoSingleton<GameManager>.i.settings.obstacle.roomba.raycastHeight;

					var ray = new Ray(pos, transform.forward);
					DebugExtension.DrawRay(ray, 0.1f, MonoSingleton<GameManager>.i.settings.obstacle.roomba.raycastDepth, Color.Lerp(Color.red, Color.blue, i / MonoSingleton<GameManager>.i.settings.obstacle.roomba.raycastAmount), 1f);

					if (Physics.Raycast(ray, out RaycastHit hit, MonoSingleton<GameManager>.i.settings.obstacle.roomba.raycastDepth, mask))
					{
						_turning = true;
						break;
					}
				}
			}
		}
	}

	private void StepOnMe(FootController foot)
	{
		MonoSingleton<GameManager>.instance.ObstacleWasHit(_obstacle, foot);
		_killed = true;
	}

	/// <summary>
	/// Axe roombas keep spinning; other types stop both driving and turning, since each motion step
	/// multiplies by speedModifier.
	/// </summary>
	public void Kill()
	{
		if (type != RoombaType.axe)
			speedModifier = 0f;
	}
}
