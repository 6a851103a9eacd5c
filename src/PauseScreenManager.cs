/*
 * Showing the pause screen freezes time with timeScale 0. Either button hides it and restores
 * timeScale 1, and the back button also returns to the home screen.
 */
using UnityEngine;
using DG.Tweening;

public class PauseScreenManager : GlitchUIElement
{
    
    public Transform rotateable;

    public override void OnShow()
    {
        Time.timeScale = 0;
        rotateable.rotation = Quaternion.Euler(90, 0, 0);
    }

    public void OnPauseScreenButtonPressed()
    {
        Hide();
        Time.timeScale = 1;
    }

    public void OnBackPressed()
    {
        Hide();
        Time.timeScale = 1;
        MonoSingleton<UiManager>.i.GoHome();
    }
}
