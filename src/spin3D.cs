using UnityEngine;

// Turns the object by speed degrees per second about each local axis.
public class spin3D : MonoBehaviour
{
    public Vector3 speed;

    void Update()
    {
        transform.Rotate(speed * Time.deltaTime);
    }
}
