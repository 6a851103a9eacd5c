/*
 * Returns this frame's real touches as GlitchTouch values, or the left mouse button as finger 0
 * when there are no touches.
 */
using System.Collections.Generic;
using UnityEngine;

public static class SmoofInputHelper
{
    static int _frame = -1;
    static Vector2 _mouse, _lastMouse;

    // This frame's touches; without any, the left mouse button is finger 0.
    public static List<GlitchTouch> GetTouches()
    {
        var touches = new List<GlitchTouch>();
        foreach (var touch in Input.touches)
            touches.Add(new GlitchTouch(touch.fingerId, touch.phase, touch.position));
        if (touches.Count == 0 && (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)))
        {
            // The mouse is sampled once per frame, so repeated calls in the same frame see the
            // same positions and phase.
            if (_frame != Time.frameCount)
            {
                _frame = Time.frameCount;
                _lastMouse = _mouse;
                _mouse = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            }
            // Down is checked before up, so a press and a release in the same frame read as Began.
            TouchPhase phase = Input.GetMouseButtonDown(0) ? TouchPhase.Began
                : Input.GetMouseButtonUp(0) ? TouchPhase.Ended
                : _mouse != _lastMouse ? TouchPhase.Moved : TouchPhase.Stationary;
            touches.Add(new GlitchTouch(0, phase, _mouse));
        }
        return touches;
    }
}
