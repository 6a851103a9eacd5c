using TMPro;
using UnityEngine;

/// <summary>
/// The overlay that the replay GIF camera films: the run's distance and its animation.
/// </summary>
public class ActionReplayGifCameraCanvas : MonoSingleton<ActionReplayGifCameraCanvas>
{
    public TextMeshProUGUI distanceText;
    public Animator animator;

    public void SetValues()
    {
        distanceText.text = UiManager.i.deathMenu.GetNiceDistance();
    }

    public void Reset()
    {
        animator.Rebind();
    }
}
