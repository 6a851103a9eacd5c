using UnityEngine;

// A roomba child that is active only on roombas of this type.
public class ConditionalRoombaItem : MonoBehaviour
{
    public RoombaBehavior.RoombaType roombaType;
}
