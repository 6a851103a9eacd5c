using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// Turns the camera around the current pivot as the device tilts, and afterwards glides it to frame
/// a focus target.
/// </summary>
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

	private float _worldOffset;

	private void Start()
	{
		startRotation = base.transform.rotation;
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
			// Each frame applies only the change in tilt since the last frame, so lastRotation
			// must be updated even when no pivot is set.
			float num = MonoSingleton<SmoofGyroManager>.i.GetDeviceOrientationZ();
			if (currentPivot != null)
			{
				base.transform.RotateAround(currentPivot.transform.position, Vector3.up, 0f - (num - lastRotation));
				if (enableMagnetism)
				{
					float num2 = MonoSingleton<GameManager>.i.settings.game.cameraMagnetismStrength * Time.deltaTime;
					// Correction starts only when the offset exceeds both this frame's step and
					// the tolerance, so it cannot overshoot zero and stops inside the dead zone.
					if ((_worldOffset > num2 && _worldOffset > MonoSingleton<GameManager>.i.settings.game.cameraMagnetismTolerance) || (_worldOffset < (0f - num2) && _worldOffset < (0f - MonoSingleton<GameManager>.i.settings.game.cameraMagnetismTolerance)))
					{
						num2 *= Mathf.Sign(_worldOffset);
						_worldOffset -= num2;
						base.transform.RotateAround(currentPivot.transform.position, Vector3.up, num2);
					}
				}
			}
			else
			{
				// With no pivot the tilt is saved up as an offset, and magnetism later rotates it
				// away step by step once a pivot exists.
				_worldOffset += Mathf.DeltaAngle(num, lastRotation);
			}
			lastRotation = num;
		}
	}

	public void SetCameraActive(bool active)
	{
		cam.enabled = active;
	}

	public void FocusOnObject(Transform focus)
	{
		// The safe rect is safezone × screen height tall; its width is the screen width minus the
		// height margin, so both margins are equal. For example, 1080×1920 at 0.5 gives 960 tall
		// and 120 wide.
		float num = (float)Screen.height * MonoSingleton<GameManager>.i.settings.gfx.hitFocusCameraSafezone;
		float num2 = (float)Screen.width - ((float)Screen.height - num);
		Vector3 center = new Vector3((float)Screen.width / 2f, (float)Screen.height / 2f, 0f);
		Vector3 size = new Vector3(num2, num, 100f);
		Vector3 size2 = new Vector3(Screen.width, Screen.height, 100f);
		_safeScreenRect = new Bounds(center, size);
		Bounds screenBounds = new Bounds(center, size2);
		Vector3 vector = cam.WorldToScreenPoint(focus.position).withZ(0f);
		Vector3 vector2 = _safeScreenRect.ClosestPoint(vector).withZ(0f);
		Vector3 vector3 = cam.ScreenToWorldPoint(vector2);
		// Y is flattened so the camera moves only over the floor plane and keeps its height.
		Vector3 vector4 = (focus.position - vector3).withY(0f);
		DebugExtension.DrawBounds(_safeScreenRect, Color.cyan, 1000f);
		DebugExtension.DrawBounds(screenBounds, Color.magenta, 1000f);
		DebugExtension.DrawPoint(vector2, 20f, Color.red, 1000f);
		DebugExtension.DrawPoint(vector, 20f, Color.red, 1000f);
		_focusCoroutine = StartCoroutine(focusCoroutine(focus, base.transform.position + vector4));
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
			// The offset is recomputed every frame, so the glide follows a moving focus; the
			// destination argument is never read.
			base.transform.position = Vector3.Lerp(base.transform.position, base.transform.position + directionWorld, MonoSingleton<GameManager>.i.settings.gfx.hitFocusCameraSpeed * Time.deltaTime);
			// This also eases the heading back toward the start rotation while keeping the focus
			// in view.
			float delta = Mathf.DeltaAngle(base.transform.rotation.eulerAngles.y, startRotation.eulerAngles.y);
			base.transform.RotateAround(focus.position, Vector3.up, delta * MonoSingleton<GameManager>.i.settings.gfx.hitFocusCameraRotationSpeed * Time.deltaTime);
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
		return base.transform.eulerAngles.y;
	}
}
