/*
 * Asset holding the array of avatar definitions, creatable from the Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Avatar List", menuName = "Avatar List SO", order = 1)]
public class AvatarListSO : ScriptableObject
{
	public AvatarBaseSO[] avatars;
}
