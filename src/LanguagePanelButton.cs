/*
 * Stores a language code on a button object as an Inspector-editable field.
 */
using UnityEngine;

public class LanguagePanelButton : MonoBehaviour
{
    public string languageCode;   
}
