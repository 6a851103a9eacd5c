// Stand-in for Unity UI's graphics (Graphic, Image, RawImage, GraphicRaycaster): colours, sprites and rectangles, nothing renders.
using UnityEngine.EventSystems;
namespace UnityEngine.UI;
[RequireComponent(typeof(RectTransform))]
public abstract class Graphic : UIBehaviour
{
    static Material defaultMaterial;
    public static Material defaultGraphicMaterial => defaultMaterial ??= new Material(Shader.Find("UI/Default"));
    [SerializeField] Color m_Color = Color.white;
    [SerializeField] Material m_Material;
    public bool raycastTarget = true;
    public virtual Color color { get => m_Color; set => m_Color = value; }
    public virtual Material material { get => m_Material ?? defaultGraphicMaterial; set => m_Material = value; }
    public RectTransform rectTransform => transform as RectTransform;
    public Canvas canvas => GetComponentInParent<Canvas>();
}
public abstract class MaskableGraphic : Graphic { }
public class Image : MaskableGraphic
{
    public Sprite sprite;
    [SerializeField] float m_FillAmount = 1;
    public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
}
public class RawImage : MaskableGraphic
{
    public Texture texture;
    public Rect uvRect = new Rect(0, 0, 1, 1);
}
// The event system raycasts only the graphics of canvases that have one.
public class GraphicRaycaster : UIBehaviour { }
