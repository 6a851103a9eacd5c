/*
 * Asset holding an I2Lprefix string and a count, creatable from the Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Mascotte Entry", menuName = "Mascotte Entry", order = 1)]
public class MascotteEntrySO : ScriptableObject
{
	public string I2Lprefix;
	public int count;
}
