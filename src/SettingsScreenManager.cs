/*
 * Handles the settings screen. Each toggle handler saves the toggle state through ProgressManager
 * and then calls ApplySettings. ApplySettings reads every stored setting back, sets the toggles to
 * match, and applies them to shadows, frame rate, music and effects muting, and screen
 * orientation. The language and credit sub-screens are hidden on awake and in ShowAnimated. The
 * remaining handlers reset settings or progress, restore purchases, switch reminders, open the
 * privacy consent popup and start the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using I2.Loc;
using Belvevik;

public class SettingsScreenManager : GlitchUIElement
{

    public GlitchUIElement languageScreen;
    public GlitchUIElement creditScreen;
    public GlitchUIElement creditScreenNONENGLISH;
    public SmoofUIButton cpuToggle;
    public SmoofUIButton shadowToggle;
    public SmoofUIButton musicToggle;
    public SmoofUIButton sfxToggle;
    public SmoofUIButton remindersToggle;
    public SmoofUIButton hapticsToggle;
    public SmoofUIButton privacyButton;
    public SmoofUIButton restoreIapButton;

    public override void AwakeOnSubclass()
    {
        creditScreen.Hide();
		creditScreenNONENGLISH.Hide();
        languageScreen.Hide();

        // Shown only when the GDPR helper is initialized and reports that GDPR applies.
        privacyButton.gameObject.SetActive(Belvevik.Gdpr.Gdpr.IsInitialized && Belvevik.Gdpr.Gdpr.IsGdprApplicable);

        // The restore-purchases button is hidden on Android.
        restoreIapButton.gameObject.SetActive(!Belvevik.PlatformUtil.UNITY_ANDROID);

    }


    private void Update()
    {
    }

    public override void OnShow()
    {
    }


    public void ShowAnimated()
    {
        creditScreen.Hide();
        creditScreenNONENGLISH.Hide();
        languageScreen.Hide();
    }


    public void OnBackPressed()
    {
        MonoSingleton<UiManager>.i.startMenu.ShowHideSettings(false);

    }

    public void ApplySettings()
    {
        // The toggles are set from stored values first, so the lines below read the saved state
        // and not the last tap.
        cpuToggle.SetToggleValue(ProgressManager.GetCPUSetting());
        shadowToggle.SetToggleValue(ProgressManager.GetShadowsSetting());
        musicToggle.SetToggleValue(ProgressManager.GetMusicSetting());
        sfxToggle.SetToggleValue(ProgressManager.GetSFXSetting());
        hapticsToggle.SetToggleValue(ProgressManager.GetHapticsDisabledSetting());
        remindersToggle.SetToggleValue(ProgressManager.GetRemindersSetting());

        // A true toggle selects the reduced or silent option. Shadows true disables shadows, CPU
        // true caps the frame rate at 30 instead of 60, and music or SFX true mutes that channel.
        QualitySettings.shadows = shadowToggle.toggleState ? UnityEngine.ShadowQuality.Disable : UnityEngine.ShadowQuality.All;
        Application.targetFrameRate = cpuToggle.toggleState ? 30 : 60;
        MonoSingleton <SoundManager>.i.MuteMusic(musicToggle.toggleState);
        MonoSingleton<SoundManager>.i.MuteSFX(sfxToggle.toggleState);


        // A stored orientation of true gives LandscapeRight, and false gives LandscapeLeft.
        if(ProgressManager.GetOrientationSetting())
        {
            Screen.orientation = ScreenOrientation.LandscapeRight;
        }
        else
        {
            Screen.orientation = ScreenOrientation.LandscapeLeft;
        }



    }

    public void ForceLowForTutorial()
    {
        // Changes only the live engine values, not the stored settings, so the next ApplySettings
        // call brings the stored choices back.
        QualitySettings.shadows = UnityEngine.ShadowQuality.Disable;
        Application.targetFrameRate = 30;
    }

    public void OnLanguagePressed()
    {
        languageScreen.Show();

    }

    public void OnLanguageBackPressed()
    {
        languageScreen.Hide();
    }

    public void OnCPUTogglePressed()
    {
        ProgressManager.SetCPUSetting(cpuToggle.toggleState);
        ApplySettings();
    }

    public void OnShadowTogglePressed()
    {
        ProgressManager.SetShadowsSetting(shadowToggle.toggleState);
        ApplySettings();
    }

    public void OnMuteMusicPressed()
    {
        ProgressManager.SetMusicSetting(musicToggle.toggleState);
        ApplySettings();
    }

    public void OnMuteSFXPressed()
    {
        ProgressManager.SetSFXSetting(sfxToggle.toggleState);
        ApplySettings();
    }

    public void OnParentalControlsPressed()
    {
    }


    public void OnCreditsPressed()
    {
        // The English credits are used only for the language code "en"; every other language gets
        // the second screen. The scroll is reset to the top (normalized 1), and the search
        // includes inactive children.
        if (I2.Loc.LocalizationManager.CurrentLanguageCode == "en")
        {
            creditScreen.GetComponentInChildren<ScrollRect>(true).verticalNormalizedPosition = 1f;
            creditScreen.Show();
        }
        else
        {
            creditScreenNONENGLISH.GetComponentInChildren<ScrollRect>(true).verticalNormalizedPosition = 1f;
            creditScreenNONENGLISH.Show();
        }
    }

    public void OnCreditsBackPressed()
    {
        creditScreen.Hide();
        creditScreenNONENGLISH.Hide();
    }

    public void OnResetToDefaultsPressed()
    {

        // Each stored setting is reset to its default, then ApplySettings pushes the stored values
        // back onto the toggles and the engine.
        ProgressManager.ResetCompassSetting();

        ProgressManager.ResetCPUSetting();

        ProgressManager.ResetHapticsDisabledSetting();

        ProgressManager.ResetMusicSetting();

        ProgressManager.ResetOrientationSetting();

        ProgressManager.ResetRemindersSetting();

        ProgressManager.ResetSFXSetting();

        ProgressManager.ResetShadowSetting();

        ProgressManager.ResetShuffleSetting();


        ApplySettings();
    }

    public void OnDisableCompassPressed()
    {
        ApplySettings();
    }

    public void OnRestorePurchasesPressed()
    {
		MonoSingleton<IAPPurchaser>.i.RestorePurchases();

    }

    public void OnRemindersPressed()
    {
        ProgressManager.SetRemindersSetting(remindersToggle.toggleState);
        // The value is read back after saving it. True clears all notifications, and false
        // reinstates them.
        if (ProgressManager.GetRemindersSetting())
        {
            MonoSingleton<NotificationsManager>.i.ClearAll();
        }
        else
        {
            MonoSingleton<NotificationsManager>.i.Reinstate();
        }
    }

    public void OnHapticsPressed()
    {
        ProgressManager.SetHapticsDisabledSetting(hapticsToggle.toggleState);
        ApplySettings();
    }

    public void OnFlipOrientationPressed()
    {
        // Inverts the stored value instead of reading a toggle, so each press switches between
        // LandscapeLeft and LandscapeRight.
        ProgressManager.SetOrientationSetting(!ProgressManager.GetOrientationSetting());
        ApplySettings();
    }

    public void OnResetProgress()
    {
        // Assigns the handler rather than adding it, which replaces any earlier confirm action on
        // the shared popup.
        MonoSingleton<UiManager>.i.confirmResetPopup.onConfirmPressedEvent = OnResetProgressConfirmed;

        MonoSingleton<UiManager>.i.confirmResetPopup.Show();
    }

    public void OnResetProgressConfirmed()
    {
        // The save is reset but marked as past the tutorial, then the first avatar and its first
        // skin are selected. The avatar list needs at least one avatar with at least one skin.
        ProgressManager.ResetProgress(false);
        ProgressManager.saveFile.finishedTutorial = true;
        ProgressManager.SaveProgress();

        ProgressManager.SetShoe(MonoSingleton<GameManager>.i.avatarList.avatars[0]);
        ProgressManager.SetShoePreferredSkin(MonoSingleton<GameManager>.i.avatarList.avatars[0], MonoSingleton<GameManager>.i.avatarList.avatars[0].skins[0]);
        MonoSingleton<GameManager>.i.ResetGameState();

        // activeMissions is emptied before LoadMissions is called.
        MonoSingleton<MissionManager>.i.activeMissions = new MissionSO[0];
        MonoSingleton<MissionManager>.i.LoadMissions();
    }



    public void OnPrivacyPressed()
    {
        // The consent result passed to the callback is ignored.
        Belvevik.Gdpr.UI.GdprConsentPopupWindow.Show(delegate (bool trackingAllowed)
            {
            });
    }

    public void OnTutorialPressed()
    {
        MonoSingleton<UiManager>.i.startMenu.ShowHideSettings(false);
        MonoSingleton<UiManager>.i.StartTutorial(false);
    }

}
