/*
 * Asset holding an array of arbitrary ScriptableObjects, with no Create menu entry.
 */
using UnityEngine;

public class ScriptableObjectListSO : ScriptableObject
{
	public ScriptableObject[] scriptableObjects;
}
