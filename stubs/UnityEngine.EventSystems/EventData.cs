// Stand-in for Unity UI's event data and pointer handler interfaces (UnityEngine.EventSystems).
using System.Collections.Generic;
namespace UnityEngine.EventSystems;
public interface IEventSystemHandler { }
public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
public class BaseEventData
{
    /// <summary>
    /// The event system passed in is ignored, unlike Unity, whose BaseEventData keeps it.
    /// </summary>
    public BaseEventData(EventSystem eventSystem) { }
}
public class PointerEventData : BaseEventData
{
    public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    public Vector2 position;
    public int pointerId;
    public GameObject pointerEnter, pointerPress;
    public List<GameObject> hovered = new();
}
public struct RaycastResult
{
    public GameObject gameObject { get; set; }
}
