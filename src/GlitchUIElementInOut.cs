/*
 * Slides this object horizontally on or off screen with DOTween, moving it by one screen width
 * measured in its own local space. Init runs once and records the starting transform. It also
 * picks the camera, preferring the world camera of a parent canvas when the object has a
 * RectTransform. Every show or hide first kills any running sequences. It then plays one
 * 0.3-second sequence whose target x is measured from the recorded resting x, and stores that
 * sequence so a later call or Stop can cancel it.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class GlitchUIElementInOut : MonoBehaviour
{
    public enum InOutType { Stop, AppearFromLeft, HideToLeft }

    private List<Sequence> currentTweeners;
    /// <summary>
    /// Recorded on the first Init only, so every target x is an offset from that first resting
    /// position, not from wherever the object is now.
    /// </summary>
    private FakeTransform startVals;
    private bool inited = false;
    private Camera cam;

    private void Init(){
        if(!inited){
            startVals = transform.ToFakeTransform(true);
            currentTweeners = new List<Sequence>();
            cam = CameraManager.i.cam;
            // If ui element is on a canvas, try to get the camera from the canvas
            if (GetComponent<RectTransform>() != null){
                Canvas canvas = transform.GetComponentInParent<Canvas>();
                if (canvas != null){
                    cam = canvas.worldCamera;
                }
            }
        }
        inited = true;
    }

    public void Animate(InOutType type, float delay = 0){
        switch(type){
            case InOutType.Stop: Stop(); break;
            case InOutType.AppearFromLeft: ShowFromLeft(delay); break;
            case InOutType.HideToLeft: HideToLeft(delay); break;
            default: break;
        }
    }

    public void Stop(){
        Init();
        foreach(Sequence tween in currentTweeners){
            tween.Kill();
        }
        currentTweeners = new List<Sequence>();
    }

    public void ShowFromLeft(float delay){
        Init();
        Stop();
        var dims = ScreenSizeHelper.GetWorldSpaceDimensionsOfScreen(cam);
        // Converts the world-space screen size into local axes so the offset covers a full screen
        // whatever the parent scale; with screen width 10 world units and parent scale 2,
        // localDims.x is 5.
        var localDims = transform.InverseTransformVector(dims.ToVector3());
        // Jumps one screen width left of the resting x, then slides to it.
        transform.localPosition = transform.localPosition.withX(startVals.position.x - localDims.x);
        Sequence seq = DOTween.Sequence();
        seq.Append(MoveXTo(0.3f, 0).SetDelay(delay));
        seq.Play();
        currentTweeners.Add(seq);
    }

    public void HideToLeft(float delay){
        Init();
        Stop();
        var dims = ScreenSizeHelper.GetWorldSpaceDimensionsOfScreen(cam);
        var localDims = transform.InverseTransformVector(dims.ToVector3());
        Sequence seq = DOTween.Sequence();
        // The target is the resting x minus one screen width, so a hide started mid-slide still
        // ends at the same spot.
        seq.Append(MoveXTo(0.3f, -localDims.x).SetDelay(delay));
        seq.Play();
        currentTweeners.Add(seq);
    }

    private Tweener MoveXTo(float time, float amount){
        // The y and z come from the position at call time; only x is moved to the recorded x plus
        // the given offset.
        return transform.DOLocalMove(transform.localPosition.withX(startVals.position.x + amount), time);
    }

}
