/*
 * Builds a preview stage for one skin: SetScene clears the left-shoe, right-shoe and floor
 * folders, then instantiates the avatar's two shoe prefabs and its floor, and applies the skin. It
 * then fills the name labels, restarts the twirl animation and renders a single frame through the
 * UI preview PNG camera. The twirl loops through WaitForAnimationCompleteCoroutine and
 * AnimationComplete, and only the latest wait coroutine is held in
 * _waitForAnimationCompleteCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;

public class ShoePreviewSpaceManager : MonoSingleton<ShoePreviewSpaceManager>
{
    public Transform    shoeLeftFolder;
    public Transform    shoeRightfolder;
    public Transform    floorFolder;
    public Animator     animator;
    public TextMeshProUGUI shoeNameText1;
    public TextMeshProUGUI shoeNameText2;
    public TextMeshProUGUI skinNameText1;
    public TextMeshProUGUI skinNameText2;
    
    public GameObject   roombaPrefab;

    public bool animationComplete = false;

    
    public override void AwakeSingleton() {}

    public void SetScene(SkinSO skin)
    {
        // destroy old contents
        shoeLeftFolder.Clear();
        shoeRightfolder.Clear();
        floorFolder.Clear();

        // instantiate new contents
        var shoeLeft = Instantiate(skin.avatar.GetSafeShoePrefab(true), shoeLeftFolder);
        var shoeRight = Instantiate(skin.avatar.GetSafeShoePrefab(false), shoeRightfolder);
        
        shoeLeft.transform.ResetLocal();
        shoeRight.transform.ResetLocal();
        
        // apply skin
        shoeLeft.GetComponent<ShoeModel>().ApplySkin(skin, true, true);
        shoeRight.GetComponent<ShoeModel>().ApplySkin(skin, true, false);

        // instantiate floor
        var floor = Instantiate(skin.avatar.floorPrefab, floorFolder);
        floor.transform.ResetLocal(true, false, false);
        
        // hardcoded layer
        gameObject.SetLayer(LayerMask.NameToLayer("ShoePreviewSpace"));
        
        ResetAnimation();

        // The avatar's default skin gets an empty skin label; any other skin shows its translated
        // term, and the second label always copies the first.
        if (skin != skin.avatar.defaultSkin) {
            skinNameText1.text = LocalizationManager.GetTranslation(skin.localizationTerm);
        } else {
            skinNameText1.text = "";
        }

        skinNameText2.text = skinNameText1.text;
        
        shoeNameText1.text = LocalizationManager.GetTranslation(skin.avatar.localizationTerm);
        shoeNameText2.text = shoeNameText1.text;
        
        DebugExtension.Blip();

        // screenshot camera
        UiManager.i.previewPngCamera.enabled = true;
        // The capture runs a frame later in RecordPNG so the rebound animator has started before
        // the camera renders once and is switched off again.
        StartCoroutine(RecordPNG());
    }

    IEnumerator RecordPNG()
    {
        yield return null; // let animator settle
        UiManager.i.previewPngCamera.enabled = true;
        UiManager.i.previewPngCamera.Render();
        UiManager.i.previewPngCamera.enabled = false;
    }

    public void ResetAnimation()
    {
        // Stopping the previous wait keeps a single loop driving the animator; Rebind resets it
        // before the twirl chosen by ShopShoe.GetTwirlAnimationName is played.
        if (_waitForAnimationCompleteCoroutine != null) StopCoroutine(_waitForAnimationCompleteCoroutine);
        
        _lastAnimation = ShopShoe.GetTwirlAnimationName();
        animator.Rebind();
        animator.Play(_lastAnimation);
        animationComplete = false;
        _waitForAnimationCompleteCoroutine = StartCoroutine( 
            WaitForAnimationCompleteCoroutine(false));
    }

    IEnumerator WaitForAnimationCompleteCoroutine(bool delay)
    {
        if (delay) {
            yield return new WaitForSeconds(1);
        }
        
        // normalizedTime counts whole loops plus the fraction played, so 0.6 keeps waiting and
        // 1.02 ends the wait.
        while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1) {
            yield return null;
        }
        
        AnimationComplete();
    }
    
    /// <summary>
    /// Sets the flag, replays the same twirl and starts a wait with a one-second delay. The twirl
    /// therefore repeats until ResetAnimation stops the wait.
    /// </summary>
    public void AnimationComplete()
    {
        animationComplete = true;
        
        animator.Play(_lastAnimation);
        
        _waitForAnimationCompleteCoroutine = StartCoroutine( 
            WaitForAnimationCompleteCoroutine(true));
    }

    string _lastAnimation;
    Coroutine _waitForAnimationCompleteCoroutine;
    void Update()
    {
    }

    public void Touch() {}
}
