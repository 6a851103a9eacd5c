using System.Collections.Generic;
using UnityEngine;

public class ShoeManager : MonoSingleton<ShoeManager>
{
    public enum FlairType {
        /// <summary>
        /// onDrop shares the value 0 with FOOTPRINTFLAIRPOOP; onLift follows as 1.
        /// </summary>
        onDrop = FOOTPRINTFLAIRPOOP,
        onLift
    }

    public const int FOOTPRINTFLAIRPOOP = 0;
    public int footprintMax;
    
public List<FakeTransform> footprintsHistory;

    public List<GameObject> flairPrefabs;

    [ReadOnly] public Transform footprintFolder;
    [ReadOnly] public Transform flairFolder;

    void Start()
    {
        footprintsHistory = new List<FakeTransform>();
    }

    public void Regenerate()
    {
        flairFolder.Clear();
        CleanupAllFootprints();
        GameManager.instance.feet[GameManager.LEFT].RegenerateShoe();
        GameManager.instance.feet[GameManager.RIGHT].RegenerateShoe();
    }

    public void RegisterFootprintLift(GameObject footprint)
    {
        footprintsHistory.Add(footprint.transform.ToFakeTransform());
        
        // Destroy is deferred to the end of the frame, so each call removes at most one footprint,
        // the oldest at child index 0.
        if (footprintFolder.childCount > footprintMax) {
            // if the limit has been met, destroy the oldest instance
            //     [this assumes that the parent folder is empty other than child footprints]
            Destroy(footprintFolder.GetChild(0).gameObject);
        }

    }

    void CleanupAllFootprints()
    {
        // Destroy is deferred, so childCount does not shrink while this loop runs and every child
        // is reached.
        for (int i = 0; i < footprintFolder.childCount; i++) {
            var child = footprintFolder.GetChild(i);
            Destroy(child.gameObject);
        }

        footprintsHistory = new List<FakeTransform>();
    }

    /// <summary>
    /// Does nothing when no PhysicalSticker is found on the transform or its children.
    /// </summary>
    public static void MakePhysicalStickersSafe(Transform transform) 
    {
        var containsStickers = transform.GetComponentsInChildren<PhysicalSticker>();

        if (containsStickers.Length > 0)
        {
            // create transform
            var newParent       = new GameObject("Mirrored Shoe Temp Folder").transform;
            newParent.SetParent(transform.parent);
            newParent.ResetLocal();

            // parent shoe to new parent, then parent back the sticker children but ignore their world position, but flip their scale as the shoe was flipped and they're children of it
            transform.SetParent(newParent);

            foreach (var child in containsStickers) {
                // Passing true keeps each sticker's world position and rotation while moving it
                // out of the shoe.
                child.transform.SetParent(newParent, true);
                child.transform.localScale = child.transform.localScale.flipX();
            }
        }
    }
}
