/*
 * Builds every placeholder prefab at run time under one inactive root, using one shared
 * eight-corner cube mesh, a new Standard-shader material for each model, and box or sphere
 * colliders sized to match. BuildPrefabs starts the chain: Model reads the cube field and every
 * prefab is parented to the prefabs root, and BuildPrefabs sets both of these first. The floors,
 * hazards, flair, footprint and coin go into their static fields. The obstacles go into a
 * dictionary keyed by strings such as "roomba.knife", and a few of their components are adjusted
 * after the dictionary is filled. The three roombas all point at one shared body prefab built
 * beforehand.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The prefabs, children of the inactive "Prefabs" root: blank placeholders for the art (a cube mesh
/// and a coloured material) with the components and colliders the code uses.
/// </summary>
public static partial class GameScene
{
    internal static Transform prefabs;

    static Mesh cube;
    static GameObject footprintPrefab, coinPrefab;
    static GameObject[] hazardPrefabs;
    static Floor[] floorPrefabs;
    static List<GameObject> flairPrefabs;
    /// <summary>
    /// Keyed by obstacle kind; two keys can share one localization term, as "box" and "bigbox" do.
    /// </summary>
    static Dictionary<string, Obstacle> obstaclePrefabs;

    static Mesh Cube()
    {
        var v = new Vector3[8];
        for (int i = 0; i < 8; i++)
        {
            // Bit 0 of i picks x, bit 1 picks y and bit 2 picks z, each -.5 or .5, so i = 5
            // (binary 101) gives (.5, -.5, .5): a unit cube centred on the origin.
            v[i] = new Vector3((i & 1) - .5f, (i >> 1 & 1) - .5f, (i >> 2) - .5f);
        }
        // Twelve triangles, two per face, index the eight shared corners; only vertices and
        // triangles are set on the mesh.
        return new Mesh { name = "Cube", vertices = v, triangles = new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 } };
    }

    static Material Mat(string name, Color color)
    {
        // Each call makes a new material, so recolouring one model leaves the others alone.
        var m = new Material(Shader.Find("Standard")) { name = name };
        m.color = color;
        return m;
    }

    static AudioClip Clip(string name, float seconds)
    {
        // A mono clip at 44100 samples a second, made without streaming: .5 seconds gives 22050
        // samples.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    static RuntimeAnimatorController Controller(string name)
    {
        return new RuntimeAnimatorController { name = name };
    }

    // The gift space's kick clip n: half a second, its events a tenth of a second apart.
    static AnimationClip KickClip(int n, params string[] events)
    {
        var clip = new AnimationClip { name = "GiftSpaceKick" + n, length = .5f };
        // Event k (counting from 0) fires at .1 * (k + 1) seconds, so three events land at .1, .2
        // and .3, none at time zero.
        clip.events = Array.ConvertAll(events, e => new AnimationEvent { functionName = e, time = .1f * (1 + Array.IndexOf(events, e)) });
        return clip;
    }

    // A box of the given size standing on its parent's origin (or at pos), drawn with its own material.
    static GameObject Model(string name, Transform parent, Color color, Vector3 size, Vector3? pos = null)
    {
        var go = Make(name, parent, typeof(MeshFilter), typeof(MeshRenderer));
        go.GetComponent<MeshFilter>().sharedMesh = cube;
        go.GetComponent<MeshRenderer>().sharedMaterial = Mat(name, color);
        go.transform.localScale = size;
        // Without pos the box is lifted by half its height, so a .25-high model has its base at y
        // 0; a given pos places the box's centre instead.
        go.transform.localPosition = pos ?? Vector3.up * size.y / 2;
        return go;
    }

    /// <summary>
    /// Colliders are triggers unless trigger is false. A box takes size as is, and a sphere takes
    /// half of size.x as its radius (Vector3.one gives .5); other collider types get only the
    /// trigger flag. Size is in the local units of go, so on a scaled model Vector3.one matches the
    /// model's own scale.
    /// </summary>
    static T AddCollider<T>(GameObject go, Vector3 size, bool trigger = true) where T : Collider
    {
        var c = go.AddComponent<T>();
        c.isTrigger = trigger;
        if (c is BoxCollider box) box.size = size;
        if (c is SphereCollider sphere) sphere.radius = size.x / 2;
        return c;
    }

    // An obstacle: the model and, on a separate child, its trigger collider (a replay of the Default type
    // removes the collider objects and turns the models into loose bodies).
    static Obstacle Piece(string name, string term, Color color, Vector3 size, params Type[] types)
    {
        var go = Make(name, prefabs, types);
        // The root gets an Obstacle even when types leaves it out, as every Piece call in
        // BuildPrefabs does.
        var obstacle = go.GetComponent<Obstacle>() ?? go.AddComponent<Obstacle>();
        obstacle.localizationString = term;
        Model("Mesh", go.transform, color, size);
        // The collider child is unscaled, so size here equals the model's size, and its centre is
        // raised by half the height just as Model raises the box.
        AddCollider<BoxCollider>(Make("Collider", go.transform), size).center = Vector3.up * size.y / 2;
        return obstacle;
    }

    // The roomba: its body, collider, trails and the items of each type come from the shared prefab, which
    // each roomba spawns once.
    static Obstacle Roomba(string name, RoombaBehavior.RoombaType type, GameObject shared)
    {
        var go = Make(name, prefabs, typeof(Obstacle), typeof(RoombaBehavior), typeof(Rigidbody), typeof(ActionReplaySettings));
        // Kinematic, so forces and gravity do not move the roomba body.
        go.GetComponent<Rigidbody>().isKinematic = true;
        go.GetComponent<ActionReplaySettings>().type = ActionReplaySettings.Types.Roomba;
        var roomba = go.GetComponent<RoombaBehavior>();
        roomba.type = type;
        roomba.roombaSharedPrefab = shared;
        roomba.audioSource = Make<AudioSource>("Motor", go.transform, a => a.loop = true);
        roomba.audioSource2 = Make<AudioSource>("Beeper", go.transform);
        var obstacle = go.GetComponent<Obstacle>();
        obstacle.localizationString = "roomba";
        return obstacle;
    }

    static GameObject RoombaShared()
    {
        var go = Make("Roomba Shared", prefabs);
        Model("Body", go.transform, Color.gray, new Vector3(1f, .25f, 1f));
        // Radius .5 from Vector3.one, centred at half the .25 body height.
        AddCollider<SphereCollider>(Make("Collider", go.transform), Vector3.one).center = Vector3.up * .125f;
        foreach (var x in new[] { -.4f, .4f })
        {
            Make<TrailRenderer>("Trail", go.transform).transform.localPosition = new Vector3(x, 0f, -.3f);
        }
        var items = new[] { ("Bumper", Color.black), ("Knife", Color.white), ("Axe", Color.red) };
        for (int i = 0; i < items.Length; i++)
        {
            // The cast ties item i to RoombaType value i, so Bumper, Knife and Axe must stay in
            // the enum's numeric order.
            Model(items[i].Item1, go.transform, items[i].Item2, new Vector3(.9f, .1f, .2f), new Vector3(0f, .3f, .45f))
                .AddComponent<ConditionalRoombaItem>().roombaType = (RoombaBehavior.RoombaType)i;
        }
        return go;
    }

    static GameObject ShoePrefab(string name, bool sticker)
    {
        var go = Make("Shoe " + name, prefabs, typeof(ShoeModel));
        Model("Mesh", go.transform, Color.white, new Vector3(.35f, .25f, .8f));
        if (sticker)
        {
            // The .18 x offset puts the sticker just past the shoe's half width of .175, on its
            // side.
            Model("Sticker", go.transform, Color.red, new Vector3(.05f, .1f, .1f), new Vector3(.18f, .15f, 0f)).AddComponent<PhysicalSticker>();
        }
        return go;
    }

    // A floor tile lies flat like a rotated quad, so FloorManager's local grid offsets step along x and z.
    static Floor FloorPrefab(string name, Color color)
    {
        // Scale (20, 20, .01) at the parent's origin; the rotation below turns the thin z axis
        // upright, giving a 20 by 20 slab in x and z.
        var go = Model(name, prefabs, color, new Vector3(20f, 20f, .01f), Vector3.zero);
        go.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
        go.layer = LayerMask.NameToLayer("Floor");
        // Solid, and Vector3.one on the scaled tile makes the collider exactly the tile's size.
        AddCollider<BoxCollider>(go, Vector3.one, false);
        return go.AddComponent<Floor>();
    }

    // The hazard's effect trails behind its front (the FireManager's position).
    static GameObject Hazard(string name, Color color)
    {
        var go = Make(name, prefabs, typeof(ParticleSystem));
        // 60 wide and 20 deep, centred 10 behind the origin, so it covers z from -20 to 0 and is
        // centred on y 0 rather than standing on it.
        Model("Mesh", go.transform, color, new Vector3(60f, .5f, 20f), new Vector3(0f, 0f, -10f));
        return go;
    }

    static void BuildPrefabs()
    {
        // Model needs cube and every prefab needs the root, so these two come before anything
        // else.
        cube = Cube();
        prefabs = Make("Prefabs", null).transform;
        // With the root inactive, its children take no part in the running scene while their own
        // active flags stay set.
        prefabs.gameObject.SetActive(false);
        var brown = new Color(.4f, .25f, .1f);
        footprintPrefab = Model("Footprint", prefabs, new Color(0f, 0f, 0f, .5f), new Vector3(.3f, .01f, .7f));
        flairPrefabs = new List<GameObject> { Model("Poop Splat", prefabs, brown, new Vector3(.4f, .01f, .4f)), Model("Poop Trail", prefabs, brown, new Vector3(.2f, .01f, .3f)) };
        // Floors and hazards list the same four themes in the same order.
        floorPrefabs = new[] { FloorPrefab("Floor Fire", new Color(.3f, .5f, .2f)), FloorPrefab("Floor Snow", Color.white), FloorPrefab("Floor Pool", new Color(.8f, .9f, 1f)), FloorPrefab("Floor Space", new Color(.1f, .1f, .2f)) };
        hazardPrefabs = new[] { Hazard("Fire", new Color(1f, .4f, 0f)), Hazard("Snow", Color.white), Hazard("Pool", Color.blue), Hazard("Space", Color.black) };
        coinPrefab = Model("Coin", prefabs, Color.yellow, new Vector3(.5f, .05f, .5f));
        coinPrefab.layer = LayerMask.NameToLayer("GiftSpace");
        // A Rigidbody plus a solid box that, on the scaled coin, measures .5 by .05 by .5.
        coinPrefab.AddComponent<Rigidbody>();
        AddCollider<BoxCollider>(coinPrefab, Vector3.one, false);
        // Built once, before the three roombas that all reference it.
        var shared = RoombaShared();
        var tan = new Color(.8f, .6f, .4f);
        obstaclePrefabs = new Dictionary<string, Obstacle>
        {
            ["box"] = Piece("Box", "box", tan, Vector3.one),
            ["bigbox"] = Piece("Big Box", "box", tan, new Vector3(3f, 2f, 3f), typeof(ActionReplaySettings)),
            ["roomba"] = Roomba("Roomba", RoombaBehavior.RoombaType.regular, shared),
            ["roomba.knife"] = Roomba("Knife Roomba", RoombaBehavior.RoombaType.knife, shared),
            ["roomba.axe"] = Roomba("Axe Roomba", RoombaBehavior.RoombaType.axe, shared),
            ["ball"] = Piece("Ball", "ball", Color.red, Vector3.one * .6f, typeof(BallBehavior)),
            ["cockroach"] = Piece("Cockroach", "cockroach", brown, new Vector3(.2f, .05f, .35f), typeof(CockroachBehavior)),
            ["poop"] = Piece("Poop", "dogpoop", brown, new Vector3(.3f, .15f, .3f), typeof(PoopBehavior)),
            ["asteroid"] = Piece("Asteroid", "asteroid", Color.gray, Vector3.one * 1.2f),
        };
        // These lookups run after the dictionary is filled and act on the prefab roots; a key
        // missing from the initializer would throw KeyNotFoundException.
        obstaclePrefabs["ball"].GetComponent<Rigidbody>().isKinematic = true;
        obstaclePrefabs["bigbox"].GetComponent<ActionReplaySettings>().type = ActionReplaySettings.Types.LightWeight;
        // Child 0 is the Mesh model, because Piece makes it before the Collider child, so the spin
        // and asteroid behaviour act on the model and not on the trigger.
        var rock = obstaclePrefabs["asteroid"].transform.GetChild(0).gameObject;
        rock.AddComponent<spin3D>();
        rock.AddComponent<AsteroidBehaviour>();
    }
}
