/*
 * Asset holding prefabs, with a lookup of one component type across all of them.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Prefab List", menuName = "Prefab List SO", order = 1)]
public class PrefabListSO : ScriptableObject
{
	public GameObject[] prefabs;

	/// <summary>
	/// The result is index-aligned with prefabs: a null prefab or a missing component leaves the
	/// default value at that index and logs an error instead of throwing.
	/// </summary>
	public T[] GetComponentsList<T>()
	{
		T[] componentsList = new T[prefabs.Length];


		for (int i = 0; i < componentsList.Length; i++)
		{
			if (prefabs[i] == null)
			{
				Debug.LogError("PrefabList has a null item");
				continue;
			}

			componentsList[i] = prefabs[i].GetComponent<T>();

			if (componentsList[i] == null)
			{
				Debug.LogError("PrefabList>GetComponents has a list-item without the proper component.");
			}
		}

		return componentsList;
	}
}
