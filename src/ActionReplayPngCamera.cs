using UnityEngine;

/// <summary>
/// The camera of the death photo: it keeps its own rotation and moves to frame the target.
/// </summary>
public class ActionReplayPngCamera : MonoSingleton<ActionReplayPngCamera>
{
    public float distance = 10f;

    public void SetValues(Transform target)
    {
        transform.position = target.position - transform.forward * distance;
    }
}
