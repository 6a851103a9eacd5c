/*
 * Sets the TextMeshPro material for this object's text from localization, based on the chosen
 * style, and sets it again whenever the language changes. The style's constant is translated as a
 * term, and the result is used as the name of a Material asset to look up.
 */
using UnityEngine;

using I2.Loc;
using TMPro;

public class LocalizeTmproMaterialPresetSetter : MonoBehaviour
 {
    public enum Style{
         Default,
         Black
     }

    private const string DEFAULT = "Font Material Default";
    private const string BLACK = "Font Material Black";


    public Style style;

    private TMP_Text textMesh;
    
    private void Awake()
    {
        textMesh = GetComponent<TMP_Text>();
    }

    private void Start()
    {
        // Awake has already fetched textMesh, so the immediate call below can use it. OnDestroy
        // removes the handler.
        LocalizationManager.OnLocalizeEvent += OnLocalizeCallback;

        OnLocalizeCallback();
    }

    private void OnDestroy()
    {
        LocalizationManager.OnLocalizeEvent -= OnLocalizeCallback;
    }

    public void OnLocalizeCallback()
    {
        Material mat = null;
         switch (style)
         {
             case Style.Default:
                mat = LocalizationManager.GetTranslatedObject<Material> (LocalizationManager.GetTranslation (DEFAULT), null);
                break;
             case Style.Black:
                mat = LocalizationManager.GetTranslatedObject<Material> (LocalizationManager.GetTranslation (BLACK), null);
                break;
                 
         }
        // If no material is found for the language, the text keeps its current material.
        if (mat != null)
         {
            textMesh.fontSharedMaterial = mat;
         }
    }
}
