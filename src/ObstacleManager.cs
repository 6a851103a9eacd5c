using System.Collections.Generic;
using UnityEngine;

// Fills the floor around the camera, cell by cell, with the current avatar's obstacles, interactables and big
// obstacles as the run goes on; cells are filled once, when they come within spawnRadius, so pieces appear out
// of view. Stop clears everything spawned (the obstacle that was hit has been detached by GameManager).
public class ObstacleManager : MonoSingleton<ObstacleManager>
{
    public Transform container;
    public float cellSize = 8f;
    public float spawnRadius = 30f;
    // Around the start of a run the floor stays empty.
    public float clearRadius = 12f;
    public float removeDistance = 45f;

    bool _running;
    float _nextChallenge;
    readonly HashSet<(int, int)> _filled = new HashSet<(int, int)>();

    SettingsSO.Obstacle settings => GameManager.i.settings.obstacle;
    Vector3 center => CameraManager.i.cam.transform.position;

    public override void AwakeSingleton()
    {
        if (container == null) container = new GameObject("Obstacles").transform;
    }

    public void Reset()
    {
        Stop();
        _running = true;
        _nextChallenge = settings.minChallengeDistace + settings.challengeEvery.Random();
        ForCells(clearRadius, cell => _filled.Add(cell));
    }

    public void Stop()
    {
        _running = false;
        _filled.Clear();
        container.Clear();
    }

    void Update()
    {
        if (!_running)
        {
            // A run under way that nobody started spawning for.
            if (GameManager.i.state <= GameManager.States.WaitForFirstTouches) return;
            Reset();
        }
        ForCells(spawnRadius, cell => { if (_filled.Add(cell)) Fill(cell); });
        var c = center.withY(0f);
        foreach (Transform t in container)
        {
            if ((t.position.withY(0f) - c).magnitude > removeDistance) Destroy(t.gameObject);
        }
    }

    void ForCells(float radius, System.Action<(int, int)> action)
    {
        var c = center;
        int r = Mathf.CeilToInt(radius / cellSize);
        int cx = Mathf.RoundToInt(c.x / cellSize), cz = Mathf.RoundToInt(c.z / cellSize);
        for (int x = cx - r; x <= cx + r; x++)
        {
            for (int z = cz - r; z <= cz + r; z++)
            {
                if (new Vector2(x * cellSize - c.x, z * cellSize - c.z).magnitude <= radius) action((x, z));
            }
        }
    }

    // Density by the pacing curve over the cell's distance; a challenge cell (every challengeEvery metres
    // past minChallengeDistace) gets twice as many pieces, all big.
    void Fill((int x, int z) cell)
    {
        var gm = GameManager.i;
        float z = cell.z * cellSize;
        if (z < FireManager.i.transform.position.z) return;
        float distance = gm.ConvertZToDistance(z);
        float density = gm.settings.game.densityMinMax.Lerp(gm.settings.game.densityPacing.Evaluate(distance / gm.settings.game.densityMaxAtDistance));
        bool challenge = distance >= _nextChallenge;
        if (challenge)
        {
            _nextChallenge = distance + settings.challengeEvery.Random();
            density *= 2f;
        }
        int count = Mathf.FloorToInt(density) + (Random.value < density % 1f ? 1 : 0);
        var avatar = gm.avatar;
        for (int i = 0; i < count; i++)
        {
            int type = PickType(avatar);
            if (type < 0) return;
            if (type == 0 && (challenge || Random.value < settings.spawnBigObjectChance) && Count(avatar.customObstaclesBig) > 0) type = 2;
            var list = type == 0 ? avatar.customObstacles : type == 1 ? avatar.customInteractables : avatar.customObstaclesBig;
            var prefab = list[Random.Range(0, list.Count)];
            int amount = prefab.GetComponent<CockroachBehavior>() != null ? Mathf.Max(1, Mathf.RoundToInt(settings.cockroach.amountPerChunk.Random())) : 1;
            for (int j = 0; j < amount; j++) Place(prefab, cell, type == 1 ? "Interactable" : "Obstacle");
        }
    }

    // objectsTypeSpawnWeights: 0 obstacles, 1 interactables, 2 big obstacles (missing weights count 0).
    int PickType(AvatarBaseSO avatar)
    {
        var weights = settings.objectsTypeSpawnWeights ?? new float[0];
        var counts = new[] { Count(avatar.customObstacles), Count(avatar.customInteractables), Count(avatar.customObstaclesBig) };
        float total = 0f;
        for (int i = 0; i < 3; i++) if (i < weights.Length && counts[i] > 0) total += weights[i];
        if (total <= 0f) return counts[0] > 0 ? 0 : -1;
        float roll = Random.value * total;
        for (int i = 0; i < 3; i++)
        {
            if (i >= weights.Length || counts[i] == 0) continue;
            roll -= weights[i];
            if (roll <= 0f) return i;
        }
        return 0;
    }

    static int Count(List<Obstacle> list)
    {
        return list == null ? 0 : list.Count;
    }

    // Up to maxTriesToPlaceObject random spots in the cell where the piece overlaps nothing spawned.
    void Place(Obstacle prefab, (int x, int z) cell, string layer)
    {
        var obstacle = Spawn(prefab, Vector3.zero, layer);
        for (int i = 0; i < Mathf.Max(1, settings.maxTriesToPlaceObject); i++)
        {
            obstacle.transform.position = new Vector3((cell.x + Random.value - 0.5f) * cellSize, FloorY(), (cell.z + Random.value - 0.5f) * cellSize);
            if (Fits(obstacle.transform)) return;
        }
        obstacle.transform.SetParent(null);
        Destroy(obstacle.gameObject);
    }

    public Obstacle Spawn(Obstacle prefab, Vector3 position, string layer = "Obstacle")
    {
        var obstacle = Instantiate(prefab, position.withY(FloorY()), Quaternion.Euler(0f, Random.Range(0f, 360f), 0f), container);
        if (settings.obstacleScale > 0f) obstacle.transform.localScale = prefab.transform.localScale * settings.obstacleScale;
        obstacle.gameObject.SetLayer(LayerMask.NameToLayer(layer));
        var roomba = obstacle.GetComponent<RoombaBehavior>();
        if (roomba != null) roomba.ForceUpdate();
        return obstacle;
    }

    bool Fits(Transform piece)
    {
        var bounds = BoundsOf(piece);
        foreach (Transform t in container)
        {
            if (t != piece && bounds.Intersects(BoundsOf(t))) return false;
        }
        return true;
    }

    // The colliders' bounds scaled by boundsScaleDownWhenPlacingObjects about their centre.
    Bounds BoundsOf(Transform t)
    {
        var bounds = new Bounds(t.position, Vector3.zero);
        foreach (var c in t.GetComponentsInChildren<Collider>()) bounds.Encapsulate(c.bounds);
        var scale = settings.boundsScaleDownWhenPlacingObjects;
        if (scale != Vector3.zero) bounds.size = Vector3.Scale(bounds.size, scale);
        return bounds;
    }

    static float FloorY()
    {
        return FloorManager.IsInstantiated() ? FloorManager.instance.floorY : 0f;
    }
}
