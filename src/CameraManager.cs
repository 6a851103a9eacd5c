/*
 * Steers the camera by device tilt and can pull it over to keep a hit object in view. Each Update
 * that is not focusing, the camera turns around currentPivot by the change in gyro Z since the
 * last frame. Without a pivot, that change is added to _worldOffset instead. While magnetism is
 * enabled, the next frames with a pivot drain the offset by turning the camera back a small step
 * at a time. ResetOffset discards the offset, and Reset also stops any focus.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class CameraManager : MonoSingleton<CameraManager>
{
	public Quaternion startRotation;

	public Transform currentPivot;

	public float lastRotation;

	public Camera cam;

	[ReadOnly]
	public bool enableMagnetism;

	private bool _focusing;

	private Bounds _safeScreenRect;

	private Coroutine _focusCoroutine;

	/// <summary>
	/// Degrees of tilt collected while no pivot was set; magnetism pays it back later by rotating
	/// around the pivot.
	/// </summary>
	private float _worldOffset;

	private void Start()
	{
		// The heading captured here is the one focusCoroutine turns back toward.
		startRotation = transform.rotation;
		lastRotation = startRotation.eulerAngles.y;
	}

	public void Reset()
	{
		GetComponent<Resettable>().Reset();
		_focusing = false;
		_worldOffset = 0f;
		if (_focusCoroutine != null)
		{
			StopCoroutine(_focusCoroutine);
		}
	}

	private void Update()
	{
		if (!_focusing)
		{
			float currentRotation = MonoSingleton<SmoofGyroManager>.i.GetDeviceOrientationZ();
			if (currentPivot != null)
			{
				// Turns by the negative of the tilt change: going from 10 to 15 turns the camera
				// -5 degrees around the pivot.
				transform.RotateAround(currentPivot.transform.position, Vector3.up, -(currentRotation - lastRotation));
				if (enableMagnetism)
				{
					float magnetismStep = MonoSingleton<GameManager>.i.settings.game.cameraMagnetismStrength * Time.deltaTime;
					// Acts only when the offset exceeds both one step and the tolerance, so it
					// never overshoots zero. With strength 30 and dt 0.02 the step is 0.6, so an
					// offset of 5 becomes 4.4 as the camera turns +0.6.
					if ((_worldOffset > magnetismStep && _worldOffset > MonoSingleton<GameManager>.i.settings.game.cameraMagnetismTolerance) || (_worldOffset < -magnetismStep && _worldOffset < -MonoSingleton<GameManager>.i.settings.game.cameraMagnetismTolerance))
					{
						magnetismStep *= Mathf.Sign(_worldOffset);
						_worldOffset -= magnetismStep;
						transform.RotateAround(currentPivot.transform.position, Vector3.up, magnetismStep);
					}
				}
			}
			else
			{
				// DeltaAngle wraps into -180..180, so a reading going from 350 to 10 adds -20
				// rather than 340.
				_worldOffset += Mathf.DeltaAngle(currentRotation, lastRotation);
			}
			// Updated even without a pivot, so each frame's change counts only once.
			lastRotation = currentRotation;
		}
	}

	public void SetCameraActive(bool active)
	{
		cam.enabled = active;
	}

	public void FocusOnObject(Transform focus)
	{
		// The same pixel margin is taken off both dimensions: at 1920x1080 with 0.8, safeHeight is
		// 864 and safeWidth 1704.
		float safeHeight = Screen.height * MonoSingleton<GameManager>.i.settings.gfx.hitFocusCameraSafezone;
		float safeWidth = Screen.width - (Screen.height - safeHeight);
		Vector3 center = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		Vector3 safeSize = new Vector3(safeWidth, safeHeight, 100f);
		Vector3 screenSize = new Vector3(Screen.width, Screen.height, 100f);
		_safeScreenRect = new Bounds(center, safeSize);
		Bounds screenBounds = new Bounds(center, screenSize);
		Vector3 focusScreen = cam.WorldToScreenPoint(focus.position).withZ(0f);
		// ClosestPoint gives the nearest pixel inside the safe rectangle to where the focus object
		// is drawn.
		Vector3 destinationScreen = _safeScreenRect.ClosestPoint(focusScreen).withZ(0f);
		Vector3 destinationWorld = cam.ScreenToWorldPoint(destinationScreen);
		Vector3 directionWorld = (focus.position - destinationWorld).withY(0f);
		// Debug outlines stay visible for 1000 seconds.
		DebugExtension.DrawBounds(_safeScreenRect, Color.cyan, 1000f);
		DebugExtension.DrawBounds(screenBounds, Color.magenta, 1000f);
		DebugExtension.DrawPoint(destinationScreen, 20f, Color.red, 1000f);
		DebugExtension.DrawPoint(focusScreen, 20f, Color.red, 1000f);
		_focusCoroutine = StartCoroutine(focusCoroutine(focus, transform.position + directionWorld));
		// Setting this flag pauses tilt steering in Update; the coroutine runs until Reset or
		// ResetFocus stops it.
		_focusing = true;
	}

	private IEnumerator focusCoroutine(Transform focus, Vector3 destination)
	{
		while (true)
		{
			Vector3 focusScreen = cam.WorldToScreenPoint(focus.position).withZ(0f);
			Vector3 destinationScreen = _safeScreenRect.ClosestPoint(focusScreen).withZ(0f);
			Vector3 destinationWorld = cam.ScreenToWorldPoint(destinationScreen);
			Vector3 directionWorld = (focus.position - destinationWorld).withY(0f);
			// Each frame moves the fraction speed*dt of the offset, so the camera closes in
			// quickly and then slows.
			transform.position = Vector3.Lerp(transform.position, transform.position + directionWorld, MonoSingleton<GameManager>.i.settings.gfx.hitFocusCameraSpeed * Time.deltaTime);
			float delta = Mathf.DeltaAngle(transform.rotation.eulerAngles.y, startRotation.eulerAngles.y);
			// Rotates around the focus object by a share of the remaining yaw, easing back toward
			// the starting heading.
			transform.RotateAround(focus.position, Vector3.up, delta * MonoSingleton<GameManager>.i.settings.gfx.hitFocusCameraRotationSpeed * Time.deltaTime);
			yield return null;
		}
	}

	public void ResetFocus()
	{
		_focusing = false;
		if (_focusCoroutine != null)
		{
			StopCoroutine(_focusCoroutine);
		}
	}

	public void ResetOffset()
	{
		_worldOffset = 0f;
	}

	public float GetRelativeRotation()
	{
		// eulerAngles yields degrees in the 0–360 range, not a signed angle.
		return transform.eulerAngles.y;
	}
}
