using TMPro;

/// <summary>
/// The starter pack offer: the coin doubler (which also removes ads) with a coin bonus.
/// </summary>
public class CoinDoublerPopup : GlitchUIElement
{
    public TextMeshProUGUI priceText;
    public TextMeshProUGUI bonusText;
    public TextMeshProUGUI discountText;

    public void ShowRemoveAds()
    {
        var store = GameManager.i.settings.store;
        priceText.text = IAPManager.i.GetLocalizedProductPriceString(store.starterPackIAP);
        bonusText.text = "<sprite=2>" + store.starterPackCoinBonus;
        discountText.text = store.starterPackDiscountPercentage;
        Show();
    }

    public void OnBuyPressed()
    {
        var store = GameManager.i.settings.store;
        IAPManager.i.BuyProduct(store.starterPackIAP, store.starterPackCoinBonus, false, "StarterPack");
        Hide();
    }

    public void OnClosePressed()
    {
        Hide();
    }
}
