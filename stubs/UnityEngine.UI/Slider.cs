// Stand-in for Unity UI's Slider: a clamped value that reports its changes.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;
namespace UnityEngine.UI;
public class Slider : UIBehaviour
{
    [Serializable] public class SliderEvent : UnityEvent<float> { }
    public float minValue, maxValue = 1;
    [SerializeField] float m_Value;
    public SliderEvent onValueChanged = new SliderEvent();
    public float value
    {
        get => m_Value;
        set { var v = Mathf.Clamp(value, minValue, maxValue); if (v == m_Value) return; m_Value = v; onValueChanged.Invoke(v); }
    }
}
