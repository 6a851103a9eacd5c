/*
 * Keeps a floor under the camera. It builds a centre floor from the current avatar's prefab with
 * eight tiles around it. Each frame it snaps the whole block to the camera position rounded to
 * gridsize. Without a GameManager, it removes itself in Start.
 */
using UnityEngine;

public class FloorManager : MonoSingleton<FloorManager>
{
	public float floorY;

	public int threshhold;

	public int gridsize;

	private Transform _world;

	private Transform _floor;

	private void Start()
	{
		if (!MonoSingleton<GameManager>.IsInstantiated())
		{
			Object.Destroy(this);
			return;
		}
		_world = Require.UniqueGameObjectWithTag("world").transform;
		Regenerate();
	}

	private void Cleanup()
	{
		if (_floor != null)
		{
			Object.Destroy(_floor.gameObject);
		}
	}

	public void Regenerate()
	{
		// The tiles are children of the old floor, so destroying it removes the whole block.
		Cleanup();
		GameObject floor = Object.Instantiate(MonoSingleton<GameManager>.instance.avatar.floorPrefab.gameObject, _world);
		floor.name = "Floor";
		floor.transform.position = Vector3.zero.withY(floorY);
		_floor = floor.transform;
		for (int i = 0; i < 3; i++)
		{
			for (int j = 0; j < 3; j++)
			{
				// Skips the centre cell, which the parent floor already fills.
				if (i != 1 || j != 1)
				{
					GameObject tile = Object.Instantiate(MonoSingleton<GameManager>.instance.avatar.floorPrefab.gameObject, _world);
					tile.name = "Floor";
					tile.transform.SetParent(floor.transform);
					tile.transform.localPosition = new Vector3(i - 1, j - 1, 0f);
				}
			}
		}
	}

	private void Update()
	{
		if (MonoSingleton<CameraManager>.IsInstantiatedAndAwake() && _floor != null)
		{
			// Rounds to the nearest grid multiple: x 37 with gridsize 10 gives 40. A gridsize of
			// zero gives NaN.
			float x = Mathf.Round(MonoSingleton<CameraManager>.instance.transform.position.x / gridsize) * gridsize;
			float z = Mathf.Round(MonoSingleton<CameraManager>.instance.transform.position.z / gridsize) * gridsize;
			_floor.position = new Vector3(x, floorY, z);
		}
	}
}
