/*
 * Runs a gift reward screen. Showing it resets the gift space with the coin amount and fires the
 * first kick. Each kick button press fires another kick up to the fourth, which grants the coins
 * and reveals the play button and, for gifts that are not incentivized, the double button. The
 * double button requests a rewarded ad: success grants the amount again and doubles the shown
 * total, while failure or cancel hides the button. Both outcomes unsubscribe the same three
 * handlers and clear the request flag.
 */
using UnityEngine;

public class GiftMenuManager : GlitchUIElement
{
    public CustomPlayButton playButton;
    public GlitchUIButton doubleButton;
    public GameObject tapAnimation;

    public int amount;
    public bool incentivized;

    private bool _adRequested;
    /// <summary>
    /// Counts kicks including the one fired on show, so it runs from 1 to 4 while the screen is up.
    /// </summary>
    private int  _kickCounter;

    public override void AwakeOnSubclass()
    {
    }

    public override void OnShow()
    {
        MonoSingleton <GiftSpaceManager> .i.Reset();
        MonoSingleton <GiftSpaceManager> .i.coinAmount = amount;

        // Starts at 1 because the Kick call below is the first kick, so three button presses reach
        // 4.
        _kickCounter = 1;

        MonoSingleton <UiManager> .i.giftCamera.enabled = true;
        
        tapAnimation.SetActive(true);
        
        playButton.gameObject.SetActive(false);
        doubleButton.gameObject.SetActive(false);
        
        MonoSingleton <GiftSpaceManager> .i.Kick(_kickCounter);
    }

    private void Finish()
    {
        playButton.gameObject.SetActive(true);
        ProgressManager.AddCoins(amount);

        if (!incentivized)
        {
            doubleButton.gameObject.SetActive(true);
        }

        MonoSingleton <SoundManager> .i.Play(MonoSingleton <SoundManager> .i.uiRewardCoins);
        tapAnimation.SetActive(false);
    }

    private void OnAdFinishedCallback()
    {
        MonoSingleton <AdManager> .i.OnRewardedAdSuccessEvent -= OnAdFinishedCallback;
        MonoSingleton <AdManager> .i.OnRewardedAdFailedEvent -= OnAdFailedCallback;
        MonoSingleton <AdManager> .i.OnRewardedAdCancelledEvent -= OnAdFailedCallback;
        _adRequested = false;
        // Grants the original amount a second time, e.g. 50 from Finish plus 50 here gives 100,
        // matching the doubled amount shown.
        ProgressManager.AddCoins(amount);
        amount *= 2;
        MonoSingleton <GiftSpaceManager> .i.coinAmount = amount;

        MonoSingleton <GiftSpaceManager> .i.UpdateAmount();
        doubleButton.gameObject.SetActive(false);
        
        MonoSingleton <SoundManager> .i.Play(MonoSingleton <SoundManager> .i.uiRewardCoins);
    }

    public void OnAdFailedCallback()
    {
        MonoSingleton <AdManager> .i.OnRewardedAdSuccessEvent -= OnAdFinishedCallback;
        MonoSingleton <AdManager> .i.OnRewardedAdFailedEvent -= OnAdFailedCallback;
        MonoSingleton <AdManager> .i.OnRewardedAdCancelledEvent -= OnAdFailedCallback;
        _adRequested = false;
        doubleButton.gameObject.SetActive(false);
    }

    public override void OnHide()
    {
        MonoSingleton <UiManager> .i.giftCamera.enabled = false;
    }

    public void OnDoubleButtonPressed()
    {
        // While an ad is pending, repeat presses return here so the handlers are not subscribed
        // twice and do not pay out twice.
        if (_adRequested)
        {
            return;
        }
        
        MonoSingleton <AdManager> .i.OnRewardedAdSuccessEvent += OnAdFinishedCallback;
        MonoSingleton <AdManager> .i.OnRewardedAdFailedEvent += OnAdFailedCallback;
        MonoSingleton <AdManager> .i.OnRewardedAdCancelledEvent += OnAdFailedCallback;
        _adRequested = true;
        
        MonoSingleton <AdManager> .i.ShowRewardedAd("DoubleCoins");
    }

    public void OnKickButtonPressed()
    {
        // Once the count reaches 4, later taps are ignored, so Finish and its coin grant run once
        // per showing.
        if (_kickCounter >= 4)
        {
            return;
        }

        _kickCounter++;

        MonoSingleton <GiftSpaceManager> .i.Kick(_kickCounter);
        
        MonoSingleton <SoundManager> .i.Play(MonoSingleton <SoundManager> .i.uiGiftKick);

        if (_kickCounter >= 4)
        {
            Finish();
        }
    }

    public void OnPlayButtonPressed()
    {
        Hide();
    }
}
