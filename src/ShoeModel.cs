using UnityEngine;

// On every shoe prefab. The skin's MaterialColorPairs fill the material slots of the shoe's renderers in order.
public class ShoeModel : MonoBehaviour
{
    // Empty: every renderer under the shoe except its PhysicalStickers.
    public Renderer[] renderers;

    // forFire (replay, preview, gift copies) gets the same look as the game's shoe. Each renderer gets its own
    // material copies, so an effect on one shoe (the replay's fade to black) stays on it.
    public void ApplySkin(SkinSO skin, bool forFire, bool useTransparancy = false)
    {
        if (skin == null || skin.materials == null || skin.materials.Length == 0) return;
        var targets = renderers != null && renderers.Length > 0 ? renderers : GetComponentsInChildren<Renderer>(true);
        foreach (var r in targets)
        {
            if (r.GetComponentInParent<PhysicalSticker>() != null) continue;
            int n = Mathf.Max(1, r.sharedMaterials.Length);
            var mats = new Material[n];
            for (int i = 0; i < n; i++)
            {
                var pair = skin.materials[Mathf.Min(i, skin.materials.Length - 1)];
                var src = pair.material != null ? pair.material : r.sharedMaterial;
                if (src == null) continue;
                var mat = new Material(src);
                var c = pair.color;
                if (useTransparancy) c.a *= 0.5f;
                mat.color = c;
                mats[i] = mat;
            }
            r.materials = mats;
        }
    }
}
