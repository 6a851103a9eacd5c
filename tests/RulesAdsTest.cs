using System;
using System.Linq;
using Xunit;
using static AdManager;

/// <summary>
/// The rules of the ads and offers: when an interstitial shows, none once the coin doubler is owned, and
/// which offers the death screen shows.
/// </summary>
public class RulesAdsTest
{
    [Fact]
    public void InterstitialsFollowTheirTimingRules() => Sandbox.Run(Interstitials);

    static void Interstitials()
    {
        Kit.Boot();
        var ads = AdManager.i;
        // Each rule met: first start over 5 minutes ago, over 3 minutes played since the last ad, a
        // continue offered on the last run; the time since the last ad (a clock the game keeps) has its
        // threshold taken off. Then one is unmet.
        bool Shows(InterstitialType type, Action unmet = null)
        {
            ProgressManager.saveFile.firstBootAt = DateTime.Now.AddSeconds(-301).Ticks;
            ProgressManager.SetCummulativeTimeSinceLastAd(181);
            WipeMenuManager.i.continueScreen.showedContinueOnLastRun = true;
            ads.interstitialDeathTimeSinceLastAdOfAnyType = ads.interstitialMainTimeSinceLastAdOfAnyType = ads.noodlenewsTimeSinceLastAdOfAnyType = -1;
            unmet?.Invoke();
            int n = ProgressManager.GetInterstitialsShown();
            ads.TryShowInterstitial(type);
            Play.Wait(1.5f);
            return ProgressManager.GetInterstitialsShown() > n;
        }
        bool death = false;
        // After a death, an interstitial and never the news creative.
        var log = Kit.Logs(() => death = Shows(InterstitialType.Death));
        Assert.True(death && log.Contains("[Heyzap] interstitial show") && !log.Contains("creative shown"));
        Assert.Equal(new[] { false, false, false, false, false, true }, new[]
        {
            Shows(InterstitialType.Death, () => ProgressManager.saveFile.firstBootAt = DateTime.Now.AddSeconds(-299).Ticks),
            Shows(InterstitialType.Death, () => ProgressManager.SetCummulativeTimeSinceLastAd(179)),
            Shows(InterstitialType.Death, () => WipeMenuManager.i.continueScreen.showedContinueOnLastRun = false),
            Shows(InterstitialType.Death, () => ads.interstitialDeathTimeSinceLastAdOfAnyType = 2),
            Shows(InterstitialType.Death, () => ads.preventNextInterstitial = true),
            Shows(InterstitialType.Death),
        });
        // At home the news creative comes first; once it has shown, no interstitial at home this session.
        bool main = false;
        log = Kit.Logs(() => main = Shows(InterstitialType.Main));
        Assert.True(main && log.Contains("creative shown"));
        Assert.Equal((false, true), (Shows(InterstitialType.Main), Shows(InterstitialType.Death)));
        // None once the coin doubler is owned.
        ProgressManager.UnlockShoe(ProgressManager.coinDoubler);
        Assert.False(Shows(InterstitialType.Death));
    }

    [Fact]
    public void OffersShowThreeUncappedThenTheCappedInOrderUpToThree() => Sandbox.Run(Offers);

    static void Offers()
    {
        Kit.Boot();
        Kit.Touch(0, 0, 2);
        Kit.Burn(4);
        var cta = UiManager.i.deathMenu.ctaManager;
        var ribbons = new[] { cta.freeGiftRibbon, cta.winPrizeRibbon, cta.getCoinsRibbon, cta.removeAdsRibbon, cta.coinDoublerRibbon,
            cta.rateGameRibbon, cta.followTrippyRibbon, cta.freeGiftLockedRibbon, cta.winPrizeLockedRibbon };
        // The offers shown with these chances, the gift free or not, and these coins (500 buy the prize).
        string Shown(float watchAd, float removeAds, float rate, float follow, bool gift, int coins)
        {
            var c = Kit.Game.settings.cta;
            (c.watchAdChance, c.removeAdsChance, c.rateChance, c.followTrippyChance) = (watchAd, removeAds, rate, follow);
            Kit.Game.settings.cta = c;
            ProgressManager.saveFile.lastGiftAt = gift ? 0 : DateTime.Now.Ticks;
            ProgressManager.saveFile.coins = coins;
            // The offers read the gift timer of the last frame.
            Play.Frames(1);
            cta.Hide();
            cta.Show();
            Play.Frames(1);
            // Remove ads and the coin doubler share a place (a coin flip picks the one).
            return string.Join(" ", ribbons.Where(r => r.isShowing).Select(r => r.name.Replace("Ribbon", "").Replace("CoinDoubler", "RemoveAds")));
        }
        Assert.Equal(new[] { "FreeGift WinPrize GetCoins", "GetCoins RemoveAds Rate", "FreeGiftLocked WinPrizeLocked" }, new[]
        {
            Shown(1, 1, 1, 1, true, 600),
            Shown(1, 1, 1, 1, false, 0),
            Shown(0, 0, 0, 0, false, 0),
        });
        // Once the coin doubler is owned, neither remove ads nor the coin doubler.
        ProgressManager.UnlockShoe(ProgressManager.coinDoubler);
        Assert.Equal("Rate Follow FreeGiftLocked", Shown(0, 1, 1, 1, false, 0));
    }
}
