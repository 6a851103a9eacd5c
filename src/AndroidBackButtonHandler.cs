/*
 * Lets the Android back key, read as Escape, press the GlitchUIButton on this object, but only
 * when a UI raycast at the button's center hits the button or one of its children first, so a
 * panel drawn over it takes the press instead. It needs a parent Canvas and a current EventSystem.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AndroidBackButtonHandler : MonoBehaviour
{
	private GlitchUIButton button;
	private GraphicRaycaster raycaster;
	
	private void Start ()
	{
		raycaster = GetComponentInParent<GraphicRaycaster>();
		if (raycaster == null)
		{
			Debug.LogError("AndroidBackButtonHandler Component can't find GraphicRaycaster in parent", this);
		}

		button = GetComponent<GlitchUIButton>();
		if (button == null)
		{
			Debug.LogError("AndroidBackButtonHandler Component is on a GameObject without a GlitchUIButton", this);
		}
	}

	private void Update ()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && button != null && IsButtonTopmost())
		{
			button.OnButtonDown.Invoke();
		}
	}

	private bool IsButtonTopmost()
	{
		PointerEventData pointerEventData = new PointerEventData(EventSystem.current);

		Canvas canvas = GetComponentInParent<Canvas>();
		// An overlay canvas has no camera; with a null camera RectTransformUtility treats the
		// world point as a screen point.
		Camera camera = canvas.worldCamera;
		RectTransform rectTransform = (RectTransform)transform;
		Vector3[] corners = new Vector3[4];
		rectTransform.GetWorldCorners(corners);

		Vector3 centerPoint = (corners[0] + corners[1] + corners[2] + corners[3]) / 4.0f;
		Vector2 screenPos = RectTransformUtility.WorldToScreenPoint(camera, centerPoint);
		pointerEventData.position = screenPos;

		var raycastResults = new System.Collections.Generic.List<RaycastResult>(10);
		EventSystem.current.RaycastAll(pointerEventData, raycastResults);

		// RaycastAll sorts hits front to back, so index 0 is what a tap at the center would reach;
		// no hits means not topmost.
		bool isButtonTopmost = raycastResults.Count > 0 && (raycastResults[0].gameObject == gameObject || raycastResults[0].gameObject.transform.IsChildOf(transform));
		return isButtonTopmost;
	}
}
