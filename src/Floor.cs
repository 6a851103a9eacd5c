using UnityEngine;

// The floor tile of an avatar (AvatarBaseSO.floorPrefab); FloorManager lays nine of them under the camera.
public class Floor : MonoBehaviour
{
}
