/*
 * Scrolls a RawImage by moving its uvRect origin with time since level load, optionally widening
 * the rect to the screen aspect.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollRawImage : MonoBehaviour
{
	public RawImage image;

	public Vector2 speed;

	public bool setAspectRatio = false;

	private Vector2 _offset;

	private void Awake()
	{
		if (image == null)
		{
			image = GetComponent<RawImage>();
		}

		if (setAspectRatio)
		{
			image.uvRect = new Rect(image.uvRect.x, image.uvRect.y, image.uvRect.height * Screen.width / Screen.height, image.uvRect.height);
		}
	}
	private void OnEnable()
	{
		Update();
	}
	private void Update()
	{
		_offset = speed * Time.timeSinceLevelLoad;
		// Keeps only the fractional part, so speed 0.3 at 5 s gives 1.5, then 0.5.
		_offset = new Vector2(_offset.x - (int)_offset.x, _offset.y - (int)_offset.y);
		image.uvRect = new Rect(_offset.x, _offset.y, image.uvRect.width, image.uvRect.height);
	}
}
