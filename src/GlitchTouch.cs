using UnityEngine;

// A touch that callers may renumber (fingerId is reassigned to a foot index).
public class GlitchTouch
{
    public int fingerId;
    public TouchPhase phase;
    public Vector2 position;

    public GlitchTouch(int fingerId, TouchPhase phase, Vector2 position)
    {
        this.fingerId = fingerId;
        this.phase = phase;
        this.position = position;
    }
}
