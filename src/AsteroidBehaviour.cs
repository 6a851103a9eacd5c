/*
 * Gives each asteroid, once in Start, a random size for its parent and a random spin.
 */
using System;
using UnityEngine;

public class AsteroidBehaviour : MonoBehaviour
{
    /// <summary>
    /// Setting this to true beforehand skips the randomisation.
    /// </summary>
    public bool wasInited;

    // Start is called before the first frame update
    void Start()
    {
        if (!wasInited)
        {
            wasInited = true;
            // Random.value lies in [0, 1], so the scale lies in [0.75, 1.75].
            transform.parent.localScale = Vector3.one * (UnityEngine.Random.value + .75f);
            GetComponent<spin3D>().speed = UnityEngine.Random.insideUnitSphere * 100;
        }
    }
}
