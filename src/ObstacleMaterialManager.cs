/*
 * Animates an overlay material every frame. Its offset and angle follow unscaled real time
 * multiplied by adjustable speeds, and two focus points track the screen positions of the left and
 * right feet while they are down. SpeedUp scales the speeds, and Reset restores the values
 * captured at awake.
 */
using UnityEngine;

public class ObstacleMaterialManager : MonoSingleton<ObstacleMaterialManager>
{
    private const string OFFSETTAG = "_Offset";
    private const string ANGLETAG = "_Angle";
    private const string FOCUS1TAG = "_Focus1";
    private const string FOCUS2TAG = "_Focus2";

    public Material overlayMaterial;
    public float speed;
    public float rotateSpeed;
    public bool overrideDisableAll;

    private float _startSpeed;
    private float _startRotateSpeed;

    public override void AwakeSingleton()
    {
        // Replaces the assigned material with a copy, so the per-frame SetFloat calls change only
        // this instance.
        overlayMaterial = new Material(overlayMaterial);
        _startSpeed = speed;
        _startRotateSpeed = rotateSpeed;
    }

    public void Reset()
    {
        speed = _startSpeed;
        rotateSpeed = _startRotateSpeed;
    }

    void Update()
    {
        if (!MonoSingleton<GameManager>.IsInstantiated()) return;
        // The offset is time times speed rather than an accumulated sum, so a speed change
        // rescales the whole value at once.
        overlayMaterial.SetFloat(OFFSETTAG, Time.realtimeSinceStartup * speed);
        overlayMaterial.SetFloat(ANGLETAG, Time.realtimeSinceStartup * rotateSpeed);

        // -1000,-1000 lies off screen and is the value kept when a foot is up or
        // overrideDisableAll is set.
        var focus1 = new Vector4(-1000f, -1000f, 0f, 0f);
        var focus2 = new Vector4(-1000f, -1000f, 0f, 0f);

        if (!overrideDisableAll)
        {
            if (MonoSingleton<GameManager>.i.feet[GameManager.LEFT].IsDown())
            {
                var pos = MonoSingleton<CameraManager>.i.cam.WorldToScreenPoint(MonoSingleton<GameManager>.i.feet[GameManager.LEFT].transform.position);
                focus1 = new Vector4(pos.x, pos.y, 0, 0);
            }

            if (MonoSingleton<GameManager>.i.feet[GameManager.RIGHT].IsDown())
            {
                var pos = MonoSingleton<CameraManager>.i.cam.WorldToScreenPoint(MonoSingleton<GameManager>.i.feet[GameManager.RIGHT].transform.position);
                focus2 = new Vector4(pos.x, pos.y, 0, 0);
            }
        }

        overlayMaterial.SetVector(FOCUS1TAG, focus1);
        overlayMaterial.SetVector(FOCUS2TAG, focus2);

    }

    public void Override()
    {
        Update();
    }

    public void SpeedUp()
    {
        // The multipliers compound: two calls with a multiplier of 2 give four times the start
        // speed until Reset.
        speed *= MonoSingleton<GameManager>.i.settings.gfx.hitOverlaySpeedMultiplier;
        rotateSpeed *= MonoSingleton<GameManager>.i.settings.gfx.hitOverlayRotateSpeedMultiplier;
    }
}
