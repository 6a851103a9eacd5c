using UnityEngine;

// One pair in the shop's carousel (ShopSpaceManager adds it). Focus calls come every frame and ease the
// pair towards their pose.
public class ShopShoe : MonoBehaviour
{
    const float EASE = 10f;

    public AvatarBaseSO avatar;
    public SkinSO skin;
    public float safeX;
    public Animator animator;

    ShoeModel _left, _right;
    bool _unrotate;

    public static string GetTwirlAnimationName()
    {
        return "Twirl";
    }

    public void SetInstances(ShoeModel left, ShoeModel right)
    {
        _left = left;
        _right = right;
    }

    // The right shoe wears the skin's otherFootSkin where it has one.
    public void ApplySkin(SkinSO skin)
    {
        this.skin = skin;
        _left.ApplySkin(skin, true);
        _right.ApplySkin(skin.otherFootSkin != null ? skin.otherFootSkin : skin, true);
    }

    public void ApplySecret()
    {
        ApplyMaterial(ShopSpaceManager.i.secretMaterial);
    }

    public void ApplyLocked()
    {
        ApplyMaterial(ShopSpaceManager.i.lockMaterial);
    }

    void ApplyMaterial(Material material)
    {
        foreach (var r in GetComponentsInChildren<Renderer>(true))
        {
            var mats = new Material[Mathf.Max(1, r.sharedMaterials.Length)];
            for (int i = 0; i < mats.Length; i++) mats[i] = material;
            r.sharedMaterials = mats;
        }
    }

    public void SmallTwirl()
    {
        if (animator != null) animator.Play(GetTwirlAnimationName(), 0, 0f);
    }

    // scale is the pair's size when focused (an unset avatar modifier makes it 0: size 1).
    public void GetFocus(float scale, Vector3 destination, bool immediate = false)
    {
        MoveTo(destination, scale > 0f ? scale : 1f, immediate);
    }

    // side -1 pushes the pair left of its slot, 1 right.
    public void LoseFocus(int side)
    {
        MoveTo(new Vector3(safeX + side * ShopSpaceManager.i.shoeExtraSpaceWhenNotFocused, 0f, 0f), 1f, false);
    }

    void MoveTo(Vector3 position, float scale, bool immediate)
    {
        float t = immediate ? 1f : Mathf.Clamp01(EASE * Time.unscaledDeltaTime);
        transform.localPosition = Vector3.Lerp(transform.localPosition, position, t);
        transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one * scale, t);
    }

    public void TweenToNormalRotation()
    {
        _unrotate = true;
    }

    void Update()
    {
        if (!_unrotate) return;
        if (ShopSpaceManager.i.isInspecting) { _unrotate = false; return; }
        var rest = Quaternion.Euler(ShopSpaceManager.i.rotation);
        transform.localRotation = Quaternion.Slerp(transform.localRotation, rest, Mathf.Clamp01(EASE * Time.unscaledDeltaTime));
        if (Quaternion.Angle(transform.localRotation, rest) < 0.5f)
        {
            transform.localRotation = rest;
            _unrotate = false;
        }
    }
}
