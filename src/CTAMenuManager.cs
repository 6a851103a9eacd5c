/*
 * Picks and animates up to three call-to-action ribbons on the death screen, such as free gift,
 * prize unlock, ad coins, shop offers, rating and follow, and keeps them current while shown.
 * RefreshRibbons first hides every ribbon, then calls the TryShow methods in a fixed priority
 * order; each shows or hides its own ribbon and reports whether it used a slot, and the layout is
 * rebuilt once at the end. OnShow then slides the active ribbons in from the left with staggered
 * delays. Update polls the gift timer every frame, and hide events from the unlock and gift menus
 * re-run the prize and gift checks, so a ribbon can swap between its unlocked and locked form. The
 * watch-ad flow subscribes to AdManager events for each request and unsubscribes in both
 * callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class CTAMenuManager : GlitchUIElement
{
    public GlitchUIElement freeGiftRibbon;
    public GlitchUIElement freeGiftLockedRibbon; 
    public TMPro.TextMeshProUGUI freeGiftLockedText;
    public GlitchUIElement winPrizeRibbon;
    public GlitchUIElement winPrizeLockedRibbon;
    public TMPro.TextMeshProUGUI winPrizeLockedText;
    public GlitchUIElement coinDoublerRibbon;
    public GlitchUIElement removeAdsRibbon;
    public GlitchUIElement followTrippyRibbon;
    public GlitchUIElement rateGameRibbon;
    public GlitchUIElement getCoinsRibbon;
    public RectTransform layoutGroup;
    
    /// <summary>
    /// Filled once in AwakeOnSubclass; RefreshRibbons hides every entry before choosing, and OnShow
    /// animates the entries whose GameObject ended up active.
    /// </summary>
    private List<GlitchUIElement> _ribbons;
    /// <summary>
    /// Copied from ProgressManager each Update once cloud data is ready; zero or less means the
    /// gift can be claimed.
    /// </summary>
    private int _timeTillFreeGift;
    /// <summary>
    /// Set after a rewarded ad pays out so the get-coins ribbon is not offered again;
    /// DeathMenuManager clears it through ResetGetCoins on every death screen.
    /// </summary>
    private bool _gotCoins;



    public override void AwakeOnSubclass()
    {
        // Order here is not the display order: OnShow sorts by sibling index, and selection
        // priority is set in RefreshRibbons.
        _ribbons = new List<GlitchUIElement>();
        
        _ribbons.Add(freeGiftRibbon);
        _ribbons.Add(freeGiftLockedRibbon);
        _ribbons.Add(winPrizeRibbon);
        _ribbons.Add(winPrizeLockedRibbon);
        _ribbons.Add(getCoinsRibbon);
        _ribbons.Add(rateGameRibbon);
        _ribbons.Add(coinDoublerRibbon);
        _ribbons.Add(removeAdsRibbon);
        _ribbons.Add(followTrippyRibbon);
    }

    void Start()
    {
        // Closing these menus re-runs the checks, so the ribbons match the coin balance and gift
        // timer once the popup is gone.
        UiManager.i.unlockMenu.onHideEvent += RefreshWinPrize;
        UiManager.i.giftMenu.onHideEvent += RefreshFreeGift;
        UiManager.i.giftMenu.onHideEvent += RefreshWinPrize;
    }

    private List<GlitchUIElement> _activeRibbons;
    
    public override void OnShow()
    {
        // Must run before the query below, because the selection decides which ribbon GameObjects
        // are active.
        RefreshRibbons();
        
        // Sibling order after the layout rebuild is the on-screen order, so the index drives the
        // stagger: the first ribbon starts at 0 s and the third at 0.5 s.
        _activeRibbons = _ribbons.Where(r => r.gameObject.activeSelf).OrderBy(r => r.transform.GetSiblingIndex()).ToList();
        for (var index = 0; index < _activeRibbons.Count; index++)
        {
            var ribbon = _activeRibbons[index];
            
            var rt = ribbon.GetComponent<RectTransform>();
            var x = rt.anchoredPosition.x;
            // Moves the ribbon left by its own width and tweens it back to the stored x; a
            // 300-wide ribbon at x 0 starts at -300.
            rt.anchoredPosition += Vector2.right * -rt.rect.width;

            
            
            var tweener = rt.DOAnchorPosX(x, .45f).SetDelay(.25f * index);
            // Only on the last ribbon, and with a 30% chance, the death menu share button
            // animation is triggered when its slide-in completes.
            if(index == _activeRibbons.Count - 1 && Random.value < .3f)
                tweener.OnComplete(() => UiManager.i.deathMenu.shareButtonAnimator.SetTrigger("Show"));
        }
    }

    public void ResetGetCoins()
    {
        _gotCoins = false;
    }

    void Update()
    {
        // Gift timing comes from cloud-backed progress, so nothing is refreshed until that data is
        // available.
        if (!ProgressManager.IsCloudReady)
            return;

        _timeTillFreeGift = ProgressManager.GetTimeTillGiftInSeconds();
        RefreshFreeGift();

        // Pressing R re-runs the whole selection and slide-in.
        if (Input.GetKeyDown(KeyCode.R))
        {
            OnShow();
        }
    }
    private void RefreshRibbons()
    {
        _ribbons.ForEach(r =>
        {
            // Every ribbon is shown, then hidden and re-parented to this object, so all of them
            // start hidden under the same parent before the selection.
            r.Show();
            r.Hide();
            
            r.transform.SetParent(transform);
        });

        // Free gift, win prize and get coins are tried without checking the cap, then the optional
        // offers and the locked fallbacks fill any slots left. If the gift and prize both qualify
        // and the coins roll fails, amount is 2, so only one more ribbon can appear.
        var maxAmount = 3;
        var amount = 0;

        if (TryShowFreeGift()) amount++;
        if (TryShowWinPrize()) amount++;
        if (TryShowGetCoins(GameManager.i.settings.cta.watchAdChance)) amount++;

        if (amount < maxAmount && TryShowRemoveAds(GameManager.i.settings.cta.removeAdsChance))
            amount++;
        
        if (amount < maxAmount && TryShowRateUs(GameManager.i.settings.cta.rateChance))
            amount++;
        
        if (amount < maxAmount && TryShowFollowTrippy(GameManager.i.settings.cta.followTrippyChance))
            amount++;

        if (amount < maxAmount && TryShowFreeGiftLocked()) amount++;
        if (amount < maxAmount && TryShowWinPrizeLocked()) amount++;

        RefreshLayoutGroup();
    }

    private void RefreshLayoutGroup()
    {
        // The layout group is enabled just long enough to position its children and then disabled,
        // so it does not override the anchoredPosition tweens in OnShow.
        var group = layoutGroup.GetComponent<VerticalLayoutGroup>();
        group.enabled = true;
        LayoutRebuilder.ForceRebuildLayoutImmediate(layoutGroup);
        group.enabled = false;
    }

    private bool TryShowFreeGift()
    {
        if (_timeTillFreeGift <= 0)
        {
            freeGiftRibbon.Show();
            return true;
        }
        freeGiftRibbon.Hide();
        return false;
    }
    
    private bool TryShowWinPrize()
    {
        // Needs at least one locked skin and enough coins. TryShowWinPrizeLocked uses the same
        // skin test with the opposite coin test, so at most one of the two applies.
        if (ProgressManager.GetSkinUnlockCount() < ProgressManager.GetTotalAmountOfSkins() && 
            ProgressManager.GetCoins() >= GameManager.i.settings.store.prizeCost)
        {
            winPrizeRibbon.Show();
            return true;
        }

        winPrizeRibbon.Hide();
        return false;
    }
    
    private bool TryShowFreeGiftLocked()
    {
        if (_timeTillFreeGift > 0)
        {
            freeGiftLockedRibbon.Show();
            return true;
        }

        freeGiftLockedRibbon.Hide();
        return false;
    }
    
    private bool TryShowWinPrizeLocked()
    {
        if (ProgressManager.GetSkinUnlockCount() < ProgressManager.GetTotalAmountOfSkins() && 
            ProgressManager.GetCoins() < GameManager.i.settings.store.prizeCost)
        {
            // Replaces # in the localized text with a coin sprite tag and the coins still missing;
            // a cost of 500 with 320 coins gives "<sprite=2>180".
            winPrizeLockedText.text = LocalizationManager.GetTranslation("$cta.getshoes.locked")
                .Replace("#", "<sprite=2>" + (GameManager.i.settings.store.prizeCost - ProgressManager.GetCoins()).ToString());
            winPrizeLockedRibbon.Show();
            return true;
        }

        winPrizeLockedRibbon.Hide();
        return false;
    }

    private bool TryShowGetCoins(float chance)
    {
        // The chance is compared with Random.value, so 0.25 shows the ribbon about one time in
        // four, and only while no ad reward was taken.
        if (!_gotCoins && Random.value < chance)
        {
            getCoinsRibbon.Show();
            return true;
        }
        
        getCoinsRibbon.Hide();
        return false;
    }

    private bool TryShowRemoveAds(float chance)
    {
        // Offered only while the coin doubler is locked. Both offers share one slot: once the roll
        // passes, a coin flip picks the doubler or the remove-ads ribbon.
        if (!ProgressManager.IsCoinDoublerUnlocked() && Random.value < chance)
        {
            if (Random.value > .5f)
                coinDoublerRibbon.Show();
            else
                removeAdsRibbon.Show();
            
            return true;
        }
        coinDoublerRibbon.Hide();
        removeAdsRibbon.Hide();
        return false;
    }
    
    private bool TryShowRateUs(float chance)
    {
        // These early returns leave the ribbon hidden, as RefreshRibbons already hid it.
        if (iOSReviewRequest.IsSupported())
            return false;
        
        if (UiManager.i.DidRateGame)
            return false;
        
        if (Random.value < chance && !ProgressManager.GetCTARatePressed())
        {
            rateGameRibbon.Show();
            return true;
        }
        rateGameRibbon.Hide();
        return false;
    }
    
    private bool TryShowFollowTrippy(float chance)
    {
        if (Random.value < chance && !ProgressManager.GetCTAFollowTrippyPressed())
        {
            followTrippyRibbon.Show();
            return true;
        }
        followTrippyRibbon.Hide();
        return false;
    }

    private void RefreshFreeGift()
    {
        // Runs every frame from Update and only acts while the unlocked ribbon is showing: once
        // the timer turns positive after claiming, TryShowFreeGift hides it and the locked ribbon
        // takes its place in the same layout pass.
        if (freeGiftRibbon.isShowing)
        {
            if (!TryShowFreeGift() || freeGiftLockedRibbon.isShowing)
            {
                TryShowFreeGiftLocked();
                RefreshLayoutGroup();
            }
        }

        // Formats the timer as H:MM:SS, so 3725 seconds gives 1:02:05; the Days part is not shown,
        // so 90000 s reads 1:00:00.
        TimeSpan t = TimeSpan.FromSeconds(_timeTillFreeGift);
        freeGiftLockedText.text = $"{t.Hours:D1}:{t.Minutes:D2}:{t.Seconds:D2}";
    }
    
    private void RefreshWinPrize()
    {
        // A showing prize ribbon that can no longer be afforded turns into its locked form. A
        // hidden one that now qualifies has already been shown by TryShowWinPrize, and the whole
        // selection is re-run, which rolls the random ribbons again.
        if (winPrizeRibbon.isShowing)
        {
            if (!TryShowWinPrize() || winPrizeLockedRibbon.isShowing)
            {
                TryShowWinPrizeLocked();
                RefreshLayoutGroup();
            }
        }
        else if(TryShowWinPrize())
        {
            RefreshRibbons();
        }

        // Runs on every call, so the missing-coin amount stays current even while the locked
        // ribbon is hidden.
        winPrizeLockedText.text = LocalizationManager.GetTranslation("$cta.getshoes.locked")
            .Replace("#", "<sprite=2>" + (GameManager.i.settings.store.prizeCost - ProgressManager.GetCoins()).ToString());
    }

    public void OnFreeGiftPressed()
    {
        UiManager.i.giftMenu.amount = ProgressManager.GetGiftAmount();
        UiManager.i.giftMenu.incentivized = false;
        UiManager.i.giftMenu.Show();
            
        // Claims the gift after the gift menu opens, then refreshes so the locked countdown
        // restarts, and schedules the reward notification.
        ProgressManager.SetFreeGift();
        RefreshFreeGift();
        NotificationsManager.i.SetFreeGiftRewardNotification();
    }

    public void OnWinPrizePressed()
    {
        UiManager.i.unlockMenu.isRandom = true;
        UiManager.i.unlockMenu.isBuyingWithCoins = true;
        UiManager.i.unlockMenu.Show();
    }
    
    private bool _adRequested;

    public void OnWatchAdPressed()
    {
        // Blocks repeated taps while an ad is pending; both callbacks clear the flag.
        if(_adRequested)
            return;
        
        _adRequested = true;
        // Handlers are added for each request and removed in both callbacks, so each ad result
        // runs one set of handlers; a cancel is treated the same as a failure.
        AdManager.i.OnRewardedAdSuccessEvent += OnAdFinishedCallback;
        AdManager.i.OnRewardedAdFailedEvent += OnAdFailedCallback;
        AdManager.i.OnRewardedAdCancelledEvent += OnAdFailedCallback;
        AdManager.i.ShowRewardedAd("GetMoreCoins");
    }

    public void OnAdFinishedCallback()
    {
        AdManager.i.OnRewardedAdSuccessEvent -= OnAdFinishedCallback;
        AdManager.i.OnRewardedAdFailedEvent -= OnAdFailedCallback;
        AdManager.i.OnRewardedAdCancelledEvent -= OnAdFailedCallback;
        
        // incentivized is true here and false in OnFreeGiftPressed, which tells the gift menu
        // where the reward came from.
        UiManager.i.giftMenu.incentivized = true;
        UiManager.i.giftMenu.amount = ProgressManager.GetGiftAmount();
        getCoinsRibbon.Hide();
        
        UiManager.i.giftMenu.Show();
        _gotCoins = true;
        _adRequested = false;
        // Re-lays out the ribbons now that get-coins is hidden.
        RefreshLayoutGroup();
    }
    
    public void OnAdFailedCallback()
    {
        AdManager.i.OnRewardedAdSuccessEvent -= OnAdFinishedCallback;
        AdManager.i.OnRewardedAdFailedEvent -= OnAdFailedCallback;
        AdManager.i.OnRewardedAdCancelledEvent -= OnAdFailedCallback;

        _adRequested = false;
    }

    public void OnFollowTrippyPressed()
    {
        Application.OpenURL("https://twitter.com/example_game_account"); 
        // The stored flag stops TryShowFollowTrippy from offering this ribbon again.
        ProgressManager.SetCTAFollowTrippyPressed(true);
    }
    
    public void OnCoinDoublerPressed()
    {
        UiManager.i.GoShopCoinDoubler();
    }
    
    public void OnRemoveAdsPressed()
    {
        UiManager.i.GoShopCoinDoubler();
    }
    

    public void OnRateGamePressed()
    {
        UiManager.i.RateGamePressed();
        // The stored flag stops TryShowRateUs from offering this ribbon again.
        ProgressManager.SetCTARatePressed(true);
    }
}
