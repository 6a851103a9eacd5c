// Stand-in for TextMesh Pro (TMPro): text components that hold their text and font materials; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected Material m_sharedMaterial;
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public virtual Material fontSharedMaterial { get => m_sharedMaterial; set => m_sharedMaterial = value; }
    }
    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }
}
