/*
 * Wires each child language button so that pressing it sets the I2 Localization language code and
 * then backs out of the language and settings menus.
 */
using UnityEngine;

using I2.Loc;

public class LanguagePanelSetup : MonoBehaviour
{
    public GameObject prefab;
    public LanguageSource languageSourcePrefab;
    
    [InspectorButton("SetupLanguagePanels")]
    public bool setupLanguagePanels;

    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            // Each child needs both a LanguagePanelButton and a SmoofUIButton. The code is copied
            // into a local each pass, so each lambda keeps its own value.
            string languageCode = transform.GetChild(i).GetComponent<LanguagePanelButton>().languageCode;
            transform.GetChild(i).GetComponent<SmoofUIButton>().OnButtonDownAction += () => OnLanguageButtonPressed(languageCode);
        }
    }

    void OnLanguageButtonPressed(string languageCode)
    {
        LocalizationManager.CurrentLanguageCode = languageCode;
        Debug.Log("Setting language to " + languageCode);
        // The language submenu is closed before the settings menu.
        UiManager.i.settingsMenu.OnLanguageBackPressed();
        UiManager.i.settingsMenu.OnBackPressed();
    }

    public void SetupLanguagePanels()
    {
    }
}
