/*
 * Passes a pointer press on to OnButtonDown's listeners and plays SoundManager's default down or
 * up clip on press and release. The sound comes first, and it is skipped when no SoundManager
 * exists or the clip is null.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class GlitchUIButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public UnityEvent OnButtonDown = new UnityEvent();

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        PlaySound(true);
        OnButtonDown?.Invoke();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        PlaySound(false);
    }

    static void PlaySound(bool down)
    {
        if (!SoundManager.IsInstantiated())
            return;
        var clip = down ? SoundManager.i.uiDefaultButtonDown : SoundManager.i.uiDefaultButtonUp;
        if (clip != null)
            SoundManager.i.Play(clip);
    }
}
