/*
 * Scrolls an Image material's _MainTex offset with time since level load, optionally on a private
 * material copy and with horizontal scale matched to the screen aspect.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollTexture : MonoBehaviour
{
	public bool setAspect;
	public bool copyMaterial;
	public Image image;
	public Vector2 speed;

	private int _mainTexID;
	private Vector2 _offset;

	private void Awake()
	{
		_mainTexID = Shader.PropertyToID("_MainTex");
		if (copyMaterial)
		{
			// The copy keeps offset changes off the shared material other Images may use.
			image.material = new Material(image.material);
		}
		if (setAspect)
		{
			var textureScale = image.material.GetTextureScale(_mainTexID);
			textureScale.x = Screen.width / (float)Screen.height * textureScale.y;
			image.material.SetTextureScale(_mainTexID, textureScale);
		}
	}

	private void Update()
	{	
		_offset = speed * Time.timeSinceLevelLoad;
		_offset = new Vector2(_offset.x - (int)_offset.x, _offset.y - (int)_offset.y);
		image.material.SetTextureOffset(_mainTexID, _offset);
	}
	
}
