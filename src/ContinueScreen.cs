/*
 * The screen is finished by coins, a rewarded ad or the countdown; _done makes the first of these
 * the only one acted on. Ad events are subscribed only while an ad is pending.
 */
using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// Offers to go on with the run for coins or a rewarded ad. The countdown starts after
/// continueTimerDelay and stands still while an ad is pending; at zero the death menu follows.
/// </summary>
public class ContinueScreen : GlitchUIElement
{
    public TextMeshProUGUI timerText;
    public TextMeshProUGUI costText;
    public GameObject coinsButton;

    /// <summary>
    /// Set on each show and never cleared here.
    /// </summary>
    public bool showedContinueOnLastRun;

    float _time;
    bool _adRequested;
    bool _done;

    int cost => GameManager.i.settings.store.continueCoinCost;

    public override void OnShow()
    {
        var store = GameManager.i.settings.store;
        showedContinueOnLastRun = true;
        _done = _adRequested = false;
        _time = store.continueTimer;
        costText.text = "<sprite=2>" + cost;
        // Affordability is checked once at show time; OnCoinsPressed checks again.
        coinsButton.SetActive(ProgressManager.GetCoins() >= cost);
        StartCoroutine(Countdown(store.continueTimerDelay));
    }

    IEnumerator Countdown(float delay)
    {
        // Ceiling, so 4.2 seconds left shows "5" and the display reaches "0" only at zero.
        timerText.text = Mathf.CeilToInt(_time).ToString();
        yield return new WaitForSeconds(delay);
        while (_time > 0)
        {
            yield return null;
            // The timer stands still while an ad is pending.
            if (!_adRequested) _time -= Time.deltaTime;
            timerText.text = Mathf.CeilToInt(Mathf.Max(_time, 0)).ToString();
        }
        OnDeclinePressed();
    }

    public void OnCoinsPressed()
    {
        if (_done || ProgressManager.GetCoins() < cost) return;
        ProgressManager.SpendCoins(cost);
        Finish(true);
    }

    public void OnAdPressed()
    {
        // A second press while an ad is pending does nothing.
        if (_done || _adRequested) return;
        _adRequested = true;
        Listen(true);
        AdManager.i.ShowRewardedAd("Continue");
    }

    /// <summary>
    /// Handlers are removed first, so turning listening on twice never subscribes them twice.
    /// </summary>
    void Listen(bool on)
    {
        var ads = AdManager.i;
        ads.OnRewardedAdSuccessEvent -= OnAdSuccess;
        ads.OnRewardedAdFailedEvent -= OnAdFailed;
        ads.OnRewardedAdCancelledEvent -= OnAdFailed;
        if (!on) return;
        ads.OnRewardedAdSuccessEvent += OnAdSuccess;
        ads.OnRewardedAdFailedEvent += OnAdFailed;
        ads.OnRewardedAdCancelledEvent += OnAdFailed;
    }

    void OnAdSuccess()
    {
        // Reuses the failure path to unsubscribe and clear the pending flag before finishing.
        OnAdFailed();
        if (!_done) Finish(true);
    }

    // The countdown goes on; the player may still pay with coins or decline.
    void OnAdFailed()
    {
        Listen(false);
        _adRequested = false;
    }

    public void OnDeclinePressed()
    {
        if (!_done) Finish(false);
    }

    void Finish(bool goOn)
    {
        // Set before Hide, so a late ad callback or the countdown does nothing.
        _done = true;
        Hide();
        if (goOn) UiManager.i.ContinueRun();
        else UiManager.i.ShowDeathMenu();
    }
}
