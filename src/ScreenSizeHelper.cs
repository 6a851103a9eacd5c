using UnityEngine;

public static class ScreenSizeHelper
{
    // Width and height of the screen in world units: for a perspective camera at the z = 0 plane,
    // with no camera (an overlay canvas) in pixels.
    public static Vector2 GetWorldSpaceDimensionsOfScreen(Camera cam)
    {
        if (cam == null)
            return new Vector2(Screen.width, Screen.height);
        float height = cam.orthographic ? 2f * cam.orthographicSize
            : 2f * Mathf.Abs(cam.transform.position.z) * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
        return new Vector2(height * cam.aspect, height);
    }
}
