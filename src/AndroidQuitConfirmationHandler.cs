/*
 * Hooks the quit popup's confirm action to Application.Quit and opens that popup on Escape only
 * while the start menu is showing and no other menu, pause screen or settings view is open.
 */
using UnityEngine;

public class AndroidQuitConfirmationHandler : MonoBehaviour
{
    static System.Action cachedQuitAction;

    void Start()
    {
        // Assignment replaces any handler set earlier.
        UiManager.i.confirmQuitPopup.onConfirmPressedEvent = () => {
            if (Application.isEditor)
            {
                // Application.Quit is ignored in the editor, so the log marks the call.
                Debug.Log("Application.Quit");
            }
            Application.Quit();
        };
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && UiManager.i.startMenu.isShowing && !UiManager.i.pauseScreen.isShowing && !UiManager.i.settingsMenu.isShowing && !UiManager.i.shopMenu.isShowing && !UiManager.i.debugMenu.isShowing && !UiManager.i.deathMenu.isShowing && !UiManager.i.giftMenu.isShowing && !UiManager.i.unlockMenu.isShowing && !StartMenuManager.settingsShowing)
        {
            UiManager.i.confirmQuitPopup.Show();
        }
    }
}
