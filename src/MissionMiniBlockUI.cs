/*
 * Shows one mission's description and progress in a small block, and deactivates the whole block
 * once the mission is complete.
 */
using UnityEngine;
using TMPro;
public class MissionMiniBlockUI : MonoBehaviour
{
    public TextMeshProUGUI descriptionText;
    public TextMeshProUGUI progressText;

    public void ShowMission(string description, string progress, bool complete)
    {
        descriptionText.text = description;
        progressText.text = progress;
        gameObject.SetActive(!complete);
    }
}
