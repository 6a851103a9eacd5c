/*
 * Debug panel whose buttons and slider change shared game state directly. The controls cover gyro
 * smoothing, the fire, unlocks, save data, missions, test notifications and ads, pausing and play
 * counts. Handlers that edit saveFile fields themselves call SaveProgress right after the change.
 * The slider writes its value into SmoofGyroManager and echoes it as a rounded label.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DebugScreenManager : GlitchUIElement
{
	public Slider gyroElerpSlider;

	private TextMeshProUGUI _gyroElerpValueText;

    private void Start()
	{
		DebugExtension.Blip();
        // The panel ends Start hidden.
        Show();
        Hide();
		_gyroElerpValueText = Require.ChildWithTagDeep<TextMeshProUGUI>("ValueText", gyroElerpSlider);
		// The slider starts from the current speed, and the handler call then brings the label
		// into line with it.
		gyroElerpSlider.value = MonoSingleton<SmoofGyroManager>.instance.smoothDampSpeed;
		OnGyroELerpSliderChanged();
	}

    private void Update()
    {
    }

	public void OnClosePressed()
	{
		Hide();
	}

	public void OnGyroELerpSliderChanged()
	{
		MonoSingleton<SmoofGyroManager>.instance.smoothDampSpeed = gyroElerpSlider.value;
		// The label shows the value rounded, so 12.6 appears as "13".
		_gyroElerpValueText.text = $"{Mathf.Round(MonoSingleton<SmoofGyroManager>.instance.smoothDampSpeed)}";
	}

	public void OnKillFirePressed()
	{
		// Deactivating the fire's object halts its Update, so it stops advancing.
		MonoSingleton<FireManager>.i.gameObject.SetActive(false);
	}

	public void OnUnlockAllPressed()
	{
		foreach (AvatarBaseSO avatar in MonoSingleton<GameManager>.i.avatarList.avatars)
		{
			ProgressManager.UnlockShoe(avatar);
			foreach (SkinSO skin in avatar.skins)
			{
				ProgressManager.UnlockSkin(skin);
			}
		}
	}

	public void OnFinishTutorialPressed()
	{
		ProgressManager.saveFile.finishedTutorial = true;
		ProgressManager.SaveProgress();
		MonoSingleton<UiManager>.i.GoHome();
	}

	public void OnResetPrefsPressed()
	{
		ProgressManager.ResetAll();
	}

	public void OnResetMissions()
	{
		ProgressManager.ResetMissions();
	}

	public void OnAddCoinsPressed()
	{
		ProgressManager.saveFile.coins++;
		MonoSingleton<UiManager>.i.ingameUI.SetDebugText($"{ProgressManager.saveFile.coins}");
		ProgressManager.SaveProgress();
	}
	
	public void OnMakeItTomorrow(){
		// Moves both stored markers one day back; TimeSpan(1,0,0,0,0) is one day, 864,000,000,000
		// ticks.
		ProgressManager.saveFile.dailyRewardLastDayPlayed-=1;
		System.TimeSpan start = new System.TimeSpan(ProgressManager.saveFile.starterPackAt);
		ProgressManager.saveFile.starterPackAt = start.Subtract(new System.TimeSpan(1,0,0,0,0)).Ticks;
		ProgressManager.SaveProgress();
		this.Hide();
		MonoSingleton<UiManager>.i.GoHome();
	}
	
	public void OnFinishMissionsPressed(){
		// Requires at least three active missions; each is set straight to its target amount.
		ProgressManager.SetMissionProgress(0, MonoSingleton<MissionManager>.i.activeMissions[0].targetAmount);
		ProgressManager.SetMissionProgress(1, MonoSingleton<MissionManager>.i.activeMissions[1].targetAmount);
		ProgressManager.SetMissionProgress(2, MonoSingleton<MissionManager>.i.activeMissions[2].targetAmount);
	}

	public void OnNotificationTest(){
		DebugExtension.Blip();
		LocalNotification.SendNotification(9, 2000, "Title", "Long message text with big icon", new Color32(0xff, 0x44, 0x44, 255), true, true, true, "app_icon", null, "default");
	}

	public void OnAdTest(){
		DebugExtension.Blip();
		MonoSingleton<AdManager>.i.TryShowInterstitial(AdManager.InterstitialType.Test);
	}

	public void OnResetUnlocksPressed()
	{
		ProgressManager.ResetProgress();
	}

	public void OndisablePause()
	{	
		MonoSingleton<UiManager>.i.allowPause = false;
	}

	public void OnRatePrompt()
	{
		// Invoke looks the method up by name, so renaming ShowRateGamePopup breaks this silently.
		MonoSingleton<UiManager>.i.Invoke("ShowRateGamePopup", 2f);
	}
	
	public void OnShowPunchcard()
	{
		Hide();
		ProgressManager.IncreaseInterstitialsShown();
		MonoSingleton<UiManager>.i.interstitialPunchcardPopup.Show();
	}
	
	public void OnAdd10Plays()
	{
		for (int i = 0; i < 10; i++)
		{
			ProgressManager.IncreaseGamesPlayed();
		}
	}

	public void OnToggleAltGyro(){
		MonoSingleton<SmoofGyroManager>.i.toggleEulerZandRelative = !MonoSingleton<SmoofGyroManager>.i.toggleEulerZandRelative;
	}
}
