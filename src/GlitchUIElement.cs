/*
 * Base for UI that can be shown: Show activates the object, sets isShowing and calls OnShow. Hide
 * deactivates it, clears isShowing, calls OnHide and then raises onHideEvent. Subclasses hook into
 * Awake through the virtual AwakeOnSubclass, since Awake itself is private.
 */
using System;
using UnityEngine;

public class GlitchUIElement : MonoBehaviour
{
    public bool isShowing { get; protected set; }

    public event Action onHideEvent;

    void Awake()
    {
        AwakeOnSubclass();
    }

    public virtual void AwakeOnSubclass()
    {
    }

    public virtual void OnShow()
    {
    }

    public virtual void OnHide()
    {
    }

    public void Show()
    {
        gameObject.SetActive(true);
        // The first activation runs Awake, which may hide the element (PopupUIManager); show it anyway.
        if (!gameObject.activeSelf)
            gameObject.SetActive(true);
        isShowing = true;
        OnShow();
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
        isShowing = false;
        OnHide();
        onHideEvent?.Invoke();
    }
}
