using UnityEngine;

/// <summary>
/// The start menu: settings, shop, achievements and the daily reward, which comes on the first show
/// of a new day (the secret shoe while it has something left to unlock, else the day's coins).
/// </summary>
public class StartMenuManager : GlitchUIElement
{
    public static bool settingsShowing;

    // Day N of the daily reward gives N times this many coins.
    public int dailyRewardCoins = 50;

    public override void AwakeOnSubclass()
    {
        settingsShowing = false;
    }

    public override void OnShow()
    {
        int day = ProgressManager.GetAndSetDailyReward();
        if (day == 0) return;
        var ui = UiManager.i;
        if (ProgressManager.ShouldShowSecretShoe())
        {
            ui.unlockMenu.skin = ProgressManager.GetAndUnlockDailyRewardSecretShoe();
            ui.unlockMenu.isBuyingWithCoins = false;
            ui.unlockMenu.Show();
        }
        else
        {
            ui.giftMenu.amount = day * dailyRewardCoins;
            ui.giftMenu.incentivized = false;
            ui.giftMenu.Show();
        }
    }

    public void ShowHideSettings(bool show)
    {
        settingsShowing = show;
        var settings = UiManager.i.settingsMenu;
        if (!show)
        {
            settings.Hide();
            return;
        }
        settings.Show();
        settings.ShowAnimated();
    }

    public void OnSettingsPressed()
    {
        ShowHideSettings(!settingsShowing);
    }

    public void OnShopPressed()
    {
        UiManager.i.GoShop();
    }

    public void OnAchievementsPressed()
    {
        AnalyticsManager.i.AchievementClicked();
        AchievementsManager.Show();
    }

    public void OnDebugPressed()
    {
        UiManager.i.debugMenu.Show();
    }
}
