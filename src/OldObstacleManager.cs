/*
 * Empty singleton component that adds nothing beyond MonoSingleton itself.
 */
using UnityEngine;

public class OldObstacleManager : MonoSingleton<OldObstacleManager>
{
}
