using System;
using UnityEngine.EventSystems;

// A button that is also a toggle: a press flips toggleState before any handler runs.
public class SmoofUIButton : GlitchUIButton
{
    public bool toggleState;

    public event Action OnButtonDownAction;

    public override void OnPointerDown(PointerEventData eventData)
    {
        toggleState = !toggleState;
        OnButtonDownAction?.Invoke();
        base.OnPointerDown(eventData);
    }

    public void SetToggleValue(bool value)
    {
        toggleState = value;
    }
}
