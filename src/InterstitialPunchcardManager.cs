/*
 * Shows a punchcard panel after each interstitial ad closes, with one more stamp filled per ad
 * shown. Init subscribes Show to the ad manager's close event and gives each stamp a random
 * sprite. OnShow works out the filled stamps from the stored interstitial count and animates the
 * newest one in. The skip button plays the close animation and hides the panel; on the last stamp
 * it first opens the gift menu.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class InterstitialPunchcardManager : GlitchUIElement
{
    public GameObject[] stamps;
    public GameObject rewardButton;
    public GameObject rewardText;

    public Sprite[] stampSprites;

    public Animator animator;

    public bool isFinalStamp;
    private bool _wasShown;

    private Coroutine _timer;

    public void Init()
    {
        MonoSingleton<AdManager>.i.OnInterstitialAdClosedEvent += Show;

        ShuffleStampImages();
    }

    private void ShuffleStampImages()
    {
        foreach (GameObject stamp in stamps)
        {
            stamp.GetComponentInChildren<Image>().sprite = stampSprites.GetRandom();
        }
    }

    public override void OnShow()
    {
        stamps.ToList().ForEach(s => s.SetActive(false));
        // The card cycles every five ads: with 7 shown, count is 2, so stamps 0 to 2 are active
        // and stamp 2 animates in.
        int count = ProgressManager.GetInterstitialsShown() % 5;

        isFinalStamp = count + 1 == stamps.Length;

        for (int i = 0; i <= count; i++)
        {
            stamps[i].SetActive(true);
            stamps[i].transform.localRotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(-50, 50));
        }

        rewardButton.SetActive(false);
        rewardText.SetActive(false);

        stamps[count].transform.localScale = Vector3.one*3;
        stamps[count].GetComponent<CanvasGroup>().alpha = 0;
        stamps[count].GetComponent<CanvasGroup>().DOFade(1, 0.3f).SetDelay(0.25f);
        stamps[count].transform.DOScale(1, 0.4f).SetEase(Ease.OutBack).SetDelay(0.5f);

        // The stamp sound does not play the first time the panel is shown.
        if (_wasShown)
        {
            Timer.DelayedExecute(()=> MonoSingleton<SoundManager>.i.Play(MonoSingleton<SoundManager>.i.uiPunchcardStamp), 0.5f);
        }

        _wasShown = true;

        animator.Rebind();
    }

    public override void OnHide()
    {
    }

    public void OnRewardPressed()
    {
        MonoSingleton<UiManager>.i.giftMenu.amount = ProgressManager.GetGiftAmount();
        MonoSingleton<UiManager>.i.giftMenu.incentivized = false;
        MonoSingleton<UiManager>.i.giftMenu.Show();
    }

    public void OnSkipPressed()
    {
        if (isFinalStamp)
        {
            OnRewardPressed();
            ShuffleStampImages();
        }

        animator.Play("Panel Close");

        Timer.KillTimerIfNotNull(_timer);
        // Any pending hide timer is killed first so only one remains, and Hide then runs 0.31 s
        // after the close animation starts.
        _timer = Timer.DelayedExecute(() =>
        {
            Hide();
        }, 0.31f, true);
    }

}
