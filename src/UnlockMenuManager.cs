using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// Gives a shoe or skin (a reward, the prize bought with coins, or a random locked one), makes it the
/// current shoe and shows it in the preview space.
/// </summary>
public class UnlockMenuManager : GlitchUIElement
{
    public SkinSO skin;
    public bool isRandom;
    public bool isBuyingWithCoins;

    public override void OnShow()
    {
        if (isRandom) skin = ProgressManager.GetRandomLockedShoeOrSkin();
        isRandom = false;
        int cost = GameManager.i.settings.store.prizeCost;
        if (skin == null || isBuyingWithCoins && ProgressManager.GetCoins() < cost)
        {
            Hide();
            return;
        }
        if (isBuyingWithCoins) ProgressManager.SpendCoins(cost);
        // A daily secret shoe comes already unlocked.
        if (ProgressManager.GetSkinLockState(skin) == ProgressManager.LockState.Locked) ProgressManager.UnlockSkin(skin);
        ProgressManager.SetShoe(skin.avatar);
        ProgressManager.SetShoePreferredSkin(skin.avatar, skin);
        GameManager.i.preventNextShuffle = true;
        AnalyticsManager.i.SkinUnlocked(skin.IAPid, AcquisitionType.Soft, isBuyingWithCoins ? "Prize" : "Reward");
        var preview = ShoePreviewSpaceManager.i;
        preview.gameObject.SetActive(true);
        preview.SetScene(skin);
        SoundManager.i.Play(SoundManager.i.uiRewardShoes);
    }

    public override void OnHide()
    {
        ShoePreviewSpaceManager.i.gameObject.SetActive(false);
    }

    public void OnSharePressed()
    {
        UiManager.i.shareMenu.ShowShoeShare(skin);
    }

    public void OnClosePressed()
    {
        Hide();
    }
}
