using System;
using UnityEngine;

public class Obstacle : MonoBehaviour
{
    // The mascot's death line is "death.<localizationString>".
    public string localizationString = "obstacle";

    public event Action<FootController> onSteppedOnEvent;

    // Raises onSteppedOnEvent; false when nothing handles it, so the caller treats it as a plain obstacle.
    public bool SteppedOn(FootController foot)
    {
        if (onSteppedOnEvent == null) return false;
        onSteppedOnEvent(foot);
        return true;
    }
}
