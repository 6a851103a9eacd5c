/*
 * Turns this object from an obstacle into a loose physics prop. Prepare removes the Obstacle
 * component and then reconfigures colliders and rigidbodies according to the chosen type. Some
 * types rebuild colliders from the meshes and give each piece its own body, some keep the existing
 * colliders solid and free the root body, and Lava changes no physics at all. MeshColliders added
 * here are made convex because Unity needs convex mesh colliders on non-kinematic rigidbodies.
 */
using System;
using UnityEngine;

public class ActionReplaySettings : MonoBehaviour
{
    /// <summary>
    /// Selects which branch of Prepare runs.
    /// </summary>
    public Types type;

    public enum Types
    {
        Default,
        Roomba,
        BoxCat,
        DontSplit,
        Donuts,
        TireMimic,
        LightWeight,
        Lava,
        OneLevelDeep,
        FirstLevelOnly
    }

    public void Prepare()
    {
        // Every type loses its Obstacle component, including Lava.
        Destroy(GetComponent<Obstacle>());

        if (type == Types.Default)
        {
            // Clears every object in the hierarchy that carries a collider before new colliders
            // are built from the mesh filters.
            foreach (var collider in GetComponentsInChildren<Collider>())
            {
                Destroy(collider.gameObject);
            }

            foreach (var meshFilter in GetComponentsInChildren<MeshFilter>())
            {
                // triangles holds three indices per triangle, so the threshold counts indices. A
                // mesh with 300 indices (100 triangles) gets a BoxCollider, and one with 255
                // indices gets a convex MeshCollider.
                if (meshFilter.mesh.triangles.Length >= 256)
                {
                    meshFilter.gameObject.AddComponent<BoxCollider>();
                }
                else
                {
                    var mCollider = meshFilter.gameObject.AddComponent<MeshCollider>();
                    mCollider.convex = true;
                    mCollider.sharedMesh = meshFilter.sharedMesh;
                }

                var rigidbody = meshFilter.gameObject.GetComponent<Rigidbody>();

                if (rigidbody == null)
                {
                    rigidbody = meshFilter.gameObject.AddComponent<Rigidbody>();
                }

                // An existing kinematic body is reused and freed, so it does not end up with two
                // rigidbodies.
                rigidbody.isKinematic = false;
            }
        }
        else if (type == Types.LightWeight)
        {
            foreach (var collider in GetComponentsInChildren<Collider>())
            {
                Destroy(collider.gameObject);
            }

            // Same as Default, except that every piece gets a convex MeshCollider whatever its
            // size.
            foreach (var meshFilter in GetComponentsInChildren<MeshFilter>())
            {
                var mCollider = meshFilter.gameObject.AddComponent<MeshCollider>();
                mCollider.convex = true;
                mCollider.sharedMesh = meshFilter.sharedMesh;

                var rigidbody = meshFilter.gameObject.GetComponent<Rigidbody>();

                if (rigidbody == null)
                {
                    rigidbody = meshFilter.gameObject.AddComponent<Rigidbody>();
                }

                rigidbody.isKinematic = false;
                // Divides whatever mass the body already has, so a body of mass 1 ends up at 0.05.
                rigidbody.mass = rigidbody.mass / 20f;
            }
        }
        else if (type == Types.Roomba)
        {
            foreach (var collider in GetComponentsInChildren<Collider>())
            {
                // The existing colliders are kept and only made solid, and the root's Rigidbody is
                // freed. This expects a Rigidbody on this object.
                collider.isTrigger = false;
            }

            GetComponent<Rigidbody>().isKinematic = false;
        }
        else if (type == Types.DontSplit)
        {
            foreach (var collider in GetComponentsInChildren<Collider>())
            {
                collider.isTrigger = false;
                if (collider is MeshCollider)
                    (collider as MeshCollider).convex = true;

                var mRenderer = collider.GetComponent<MeshRenderer>();

                if (mRenderer != null)
                {
                    // Hides the mesh drawn on each collider object.
                    mRenderer.enabled = false;
                }
            }

            GetComponent<Rigidbody>().isKinematic = false;
        }
        else if (type == Types.BoxCat)
        {
            foreach (var collider in GetComponentsInChildren<Collider>())
            {
                collider.isTrigger = false;
            }

            var rb = GetComponent<Rigidbody>();
            rb.isKinematic = false;
            // A very light body with high linear drag and no angular drag.
            rb.mass = 0.1f;
            rb.drag = 10;
            rb.angularDrag = 0;
        }
        else if (type == Types.Donuts)
        {
            foreach (var collider in GetComponentsInChildren<Collider>())
            {
                Destroy(collider.gameObject);
            }

            // Only direct children are visited, and children without a MeshFilter are skipped.
            // Each child always gets a new Rigidbody without checking for one already there.
            foreach (Transform piece in transform)
            {
                var mf = piece.GetComponent<MeshFilter>();
                if (mf == null)
                    continue;

                var mc = mf.gameObject.AddComponent<MeshCollider>();
                mc.convex = true;
                mc.sharedMesh = mf.sharedMesh;

                mf.gameObject.AddComponent<Rigidbody>();

                // Pieces whose name lacks "Box" are lifted half a unit.
                if (!piece.name.Contains("Box"))
                    piece.transform.position += Vector3.up * .5f;
            }
        }
        else if (type == Types.TireMimic)
        {
            // Sets an absolute rotation rather than adding to the current one, then raises the
            // object 2 units before freeing its body.
            transform.rotation = Quaternion.Euler(90, 270, 0);
            transform.position += Vector3.up * 2;

            foreach (var collider in GetComponentsInChildren<Collider>())
            {
                collider.isTrigger = false;
            }

            GetComponent<Rigidbody>().isKinematic = false;
        }
        else if (type == Types.Lava)
        {
            // Only the cause of death is changed here.
            MonoSingleton<GameManager>.i.ForceCauseOfDeathToFire();
        }
        else if (type == Types.OneLevelDeep)
        {
            foreach (var collider in GetComponentsInChildren<Collider>())
            {
                Destroy(collider.gameObject);
            }

            // The root body is removed so each child can move on its own. The grandchildren's
            // colliders then form a compound shape on their parent child's body.
            Destroy(GetComponent<Rigidbody>());
            foreach (Transform child in transform)
            {
                child.gameObject.AddComponent<Rigidbody>();
                foreach (Transform grandChild in child)
                {
                    MeshFilter meshFilter = grandChild.GetComponent<MeshFilter>();
                    if (meshFilter != null)
                    {
                        MeshCollider collider = grandChild.gameObject.AddComponent<MeshCollider>();
                        collider.sharedMesh = meshFilter.sharedMesh;
                        collider.convex = true;
                    }
                }
            }
        }
        else if (type == Types.FirstLevelOnly)
        {
            foreach (var collider in GetComponentsInChildren<Collider>())
            {
                Destroy(collider.gameObject);
            }

            Destroy(GetComponent<Rigidbody>());
            // Like OneLevelDeep, but the collider sits on each child itself and grandchildren are
            // ignored.
            foreach (Transform child in transform)
            {
                child.gameObject.AddComponent<Rigidbody>();
                MeshFilter meshFilter = child.GetComponent<MeshFilter>();
                if (meshFilter != null)
                {
                    MeshCollider collider = child.gameObject.AddComponent<MeshCollider>();
                    collider.sharedMesh = meshFilter.sharedMesh;
                    collider.convex = true;
                }
            }
        }
    }
}
