/*
 * Drives the missions menu from the MissionManager singleton. Refresh fills each mission block,
 * shows the exclamation marker only when every active mission is complete and the run is not
 * finished, and picks the missions or final panel. AnimateOpenPanel and RefreshAfterSkip play
 * completion animations as coroutines; when all missions are done they run AllCompleteSequence,
 * which hides the blocks one by one and then shows the reward panel. The reward button grants a
 * skin or coins, advances the level and refreshes, and the blocks are revealed again once that
 * reward menu hides. The allComplete field set by Refresh is read later by AnimateOpenPanel, so
 * Refresh has to run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;
public class MissionMenuManager : MonoBehaviour
{
    /// <summary>
    /// In the translated text of both keys, "#" is replaced by the current mission level number.
    /// </summary>
    const string localizedLevelString = "$menu.missions.level";
    const string localizedLevelCompleteString = "$menu.missions.levelcomplete";
    /// <summary>
    /// Indexed in step with MissionManager.activeMissions, so it needs at least as many entries as
    /// there are active missions, or the loops throw an index error.
    /// </summary>
    public MissionUIBlock[] missionBlocks;
    public TextMeshProUGUI levelMissionText;
    public TextMeshProUGUI levelRewardText;
    public TextMeshProUGUI levelFinalText;
    public GameObject missionsPanel;
    public GameObject rewardPanel;
    public GameObject finalPanel;
    public GameObject exclamation;
    public GameObject backButton;
    /// <summary>
    /// Written by Refresh and read by AnimateOpenPanelCoroutine to decide whether to hide the back
    /// button and play the all-complete sequence.
    /// </summary>
    public bool allComplete;
    /// <summary>
    /// Set true when AllCompleteSequence starts and cleared when the reward button is pressed.
    /// </summary>
    public bool completeMissionShown;
    public void Refresh()
    {
        levelMissionText.text = I2.Loc.LocalizationManager.GetTranslation(localizedLevelString).Replace("#", MonoSingleton<MissionManager>.i.GetCurrentLevel().ToString());
        levelRewardText.text = I2.Loc.LocalizationManager.GetTranslation(localizedLevelCompleteString).Replace("#", MonoSingleton<MissionManager>.i.GetCurrentLevel().ToString());


        // Starts true and is ANDed with each mission's state. For example, states true, false,
        // true give false. With zero active missions it stays true.
        allComplete = true;

        for (int i = 0; i < MonoSingleton<MissionManager>.i.activeMissions.Length; i++)
        {
            string description = MonoSingleton<MissionManager>.i.GetDescription(i);
            bool missionComplete = MonoSingleton<MissionManager>.i.IsComplete(i);
            string progress = MonoSingleton<MissionManager>.i.GetProgressString(i);
            missionBlocks[i].ShowMission(description, progress, missionComplete, i);

            allComplete = allComplete && missionComplete;
        }

        // A finished run never reports all-complete, so the exclamation stays hidden and the final
        // panel is shown.
        if (MonoSingleton<MissionManager>.i.isFinished)
        {
            allComplete = false;
        }
        exclamation.SetActive(allComplete);


        if (MonoSingleton<MissionManager>.i.isFinished)
        {
            ShowFinal();
        }
        else
        {
            ShowMissions();
        }
    }

    public void RefreshAfterSkip(int missionID)
    {
        DebugExtension.Blip();
        // Stops every coroutine on this component first, so two animation sequences never drive
        // the blocks at the same time.
        StopAllCoroutines();
        StartCoroutine(RefreshAfterSkipCoroutine(missionID));
    }

    IEnumerator RefreshAfterSkipCoroutine(int missionID)
    {
        DebugExtension.Blip();

        // This local shadows the field, so the field allComplete is not changed here.
        bool allComplete = true;

        for (int i = 0; i < MonoSingleton<MissionManager>.i.activeMissions.Length; i++)
        {
            bool missionComplete = MonoSingleton<MissionManager>.i.IsComplete(i);
            // Only the block of the skipped mission plays its completion animation.
            if (i == missionID)
            {
                missionBlocks[i].AnimateComplete();
            }

            if(!missionComplete)
            {
                allComplete = false;
            }
        }

        if (MonoSingleton<MissionManager>.i.isFinished)
        {
            allComplete = false;
        }

        DebugExtension.Blip("Allcomplete? " + allComplete);

        if (allComplete)
        {
            StartCoroutine(AllCompleteSequence());
        }

        yield return null;
    }

    public void AnimateOpenPanel()
    {
        DebugExtension.Blip();
        StopAllCoroutines();
        StartCoroutine(AnimateOpenPanelCoroutine());
    }

    IEnumerator AnimateOpenPanelCoroutine()
    {

        // When the run is finished, the final panel shows at once. Otherwise the coroutine waits
        // 0.3 s and then animates each completed block with 0.35 s after each one. For example,
        // with two complete missions they start at 0.3 s and 0.65 s. The back button hidden here
        // comes back only through ShowMissions or ShowFinal.
        if (MonoSingleton<MissionManager>.i.isFinished)
        {
            ShowFinal();
            allComplete = false;
        }
        else
        {
            if (allComplete)
            {
                backButton.SetActive(false);
            }
            yield return new WaitForSeconds(0.3f);
            for (int i = 0; i < MonoSingleton<MissionManager>.i.activeMissions.Length; i++)
            {
                bool missionComplete = MonoSingleton<MissionManager>.i.IsComplete(i);
                if (missionComplete)
                {

                    missionBlocks[i].AnimateComplete();
                    yield return new WaitForSeconds(0.35f);
                }
            }

            if (allComplete)
            {
                StartCoroutine(AllCompleteSequence());
            }
        }

        yield return null;
    }




    /// <summary>
    /// The reward panel appears after 0.35 s, plus 0.2 s after each block hides (including the
    /// last), plus 0.57 s. With three missions that is 0.35 + 3×0.2 + 0.57 = 1.52 s.
    /// </summary>
    IEnumerator AllCompleteSequence()
    {
        completeMissionShown = true;
        yield return new WaitForSeconds(0.35f);
        for (int i = 0; i < MonoSingleton<MissionManager>.i.activeMissions.Length; i++)
        {
            missionBlocks[i].AnimateHide();

            yield return new WaitForSeconds(0.2f);
        }
        yield return new WaitForSeconds(0.57f);
        ShowReward();
    }

    void ShowMissions()
    {
        backButton.SetActive(true);
        missionsPanel.SetActive(true);
        rewardPanel.SetActive(false);
        finalPanel.SetActive(false);
    }

    /// <summary>
    /// The back button is left in whatever state it already has.
    /// </summary>
    void ShowReward()
    {
        missionsPanel.SetActive(false);
        rewardPanel.SetActive(true);
        finalPanel.SetActive(false);
    }


    void ShowFinal()
    {
        backButton.SetActive(true);
        missionsPanel.SetActive(false);
        rewardPanel.SetActive(false);
        finalPanel.SetActive(true);

    }
    public void OnRewardButtonPressed()
    {
        // A skin mapped to the current level is offered first. The coin gift menu appears only
        // when no skin is mapped.
        SkinSO levelSkin = ProgressManager.GetMissionLevelSkin(MonoSingleton<MissionManager>.i.GetCurrentLevel());

        if (levelSkin != null)
        {
            MonoSingleton<UiManager>.i.unlockMenu.skin = levelSkin;
            MonoSingleton<UiManager>.i.unlockMenu.isBuyingWithCoins = false;

            MonoSingleton<UiManager>.i.unlockMenu.Show();

            MonoSingleton<UiManager>.i.unlockMenu.onHideEvent += OnHideGiftMenuCallback;

        }
        else
        {
            MonoSingleton<UiManager>.i.giftMenu.amount = ProgressManager.GetMissionRewardAmount();
            MonoSingleton<UiManager>.i.giftMenu.incentivized = false;

            MonoSingleton<UiManager>.i.giftMenu.Show();

            MonoSingleton<UiManager>.i.giftMenu.onHideEvent += OnHideGiftMenuCallback;
        }
        


        // Runs after the reward menu has read the current level, so the skin or coin amount
        // belongs to the level just completed. Refresh then shows the next level's missions.
        MonoSingleton<MissionManager>.i.AdvanceLevel();


        Refresh();

        completeMissionShown = false;

    }

    /// <summary>
    /// Unsubscribes from both menus whichever one fired. Removing a handler that was never added
    /// does nothing in C#.
    /// </summary>
    public void OnHideGiftMenuCallback()
    {
        MonoSingleton<UiManager>.i.giftMenu.onHideEvent -= OnHideGiftMenuCallback;
        MonoSingleton<UiManager>.i.unlockMenu.onHideEvent -= OnHideGiftMenuCallback;

        StopAllCoroutines();
        StartCoroutine(RevealCoroutine());
    }

    /// <summary>
    /// First sets every block to its hidden state, then reveals them one at a time, 0.35 s apart.
    /// </summary>
    IEnumerator RevealCoroutine()
    {
        for (int i = 0; i < MonoSingleton<MissionManager>.i.activeMissions.Length; i++)
        {
            missionBlocks[i].AnimateHidden();
        }

        for (int i = 0; i < MonoSingleton<MissionManager>.i.activeMissions.Length; i++)
        {
            missionBlocks[i].AnimateReveal();
            yield return new WaitForSeconds(0.35f);
        }
    }
}
