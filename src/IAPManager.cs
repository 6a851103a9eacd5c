/*
 * Bridges the game's avatar and skin catalogue with the IAPPurchaser store wrapper. Start
 * registers the avatar and skin IAP ids plus the starter pack id with the purchaser, then
 * subscribes to its result events. BuyProduct stores the caller's options in fields and starts a
 * purchase. The success callback reads those fields back to unlock the matched avatar or skin,
 * grant coins, optionally open the shop and report analytics. Each callback therefore uses
 * whatever the most recent BuyProduct call stored, or the field defaults if none was made.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using TMPro;
using DG.Tweening;

public class IAPManager : MonoSingleton<IAPManager>
{
    private Dictionary<string, string> _localizedProductPrices;
    public Action<AvatarBaseSO> onPurchaseAvatarEvent;
    public Action<SkinSO> onPurchaseSkinEvent;
    public Action onPurchaseFailedEvent;
    /// <summary>
    /// Coins added on the next successful purchase; set by BuyProduct and zero until the first
    /// call.
    /// </summary>
    private int _addCoinsToPurhcase;
    private bool _gotoShop;
    private string _lastContext;
    private string _lastAttemptedIAP;

    void Start()
    {
        var ids = new List<string>();

        // Avatars or skins with an empty IAP id are never registered as products. An avatar with
        // an empty id still has its skins checked.
        foreach (var avatar in MonoSingleton<GameManager>.i.avatarList.avatars)
        {
            if (avatar.IAPid == string.Empty)
            {
                Debug.LogWarning("Found empty IAP id: " + avatar.dataName);
            }
            else
            {
                ids.Add(avatar.IAPid);
            }

            foreach (var skin in avatar.skins)
            {
                if (skin.IAPid == string.Empty)
                {
                    Debug.LogWarning("Found empty IAP id: " + skin.name);
                    continue;
                }

                ids.Add(skin.IAPid);
            }
        }

        // Added without the empty-id check that avatars and skins get.
        ids.Add(MonoSingleton<GameManager>.i.settings.store.starterPackIAP);

        MonoSingleton<IAPPurchaser>.i.InitializePurchasing(ids);
        MonoSingleton<IAPPurchaser>.i.onPurchaseSuccessfulEvent += OnPurchaseSuccessfulCallback;
        MonoSingleton<IAPPurchaser>.i.onPurchaseFailedEvent += OnPurchaseFailedCallback;
    }

    public string GetLocalizedProductPriceString(string productID)
    {
        return MonoSingleton<IAPPurchaser>.i.GetLocalizedPriceString(productID);
    }

    public ProductMetadata GetLocalizedProductPriceMetadata(string productID)
    {
        return MonoSingleton<IAPPurchaser>.i.GetLocalizedPriceMetadata(productID);
    }

    public void BuyProduct(string productID, int addCoins = 0, bool gotoShop = false, string context = "")
    {
        ("Attempting to buy " + productID).Blip();

        _lastContext = context;
        _lastAttemptedIAP = productID;

        _addCoinsToPurhcase = addCoins;
        _gotoShop = gotoShop;

        MonoSingleton<IAPPurchaser>.i.BuyProductID(productID);
    }

    void OnPurchaseSuccessfulCallback(string productID, string transactionID)
    {
        var purchasedShoe = (AvatarBaseSO)null;
        var purchasedSkin = (SkinSO)null;
        var starterPackIAP = MonoSingleton<GameManager>.i.settings.store.starterPackIAP;

        foreach (var avatar in MonoSingleton<GameManager>.i.avatarList.avatars)
        {
            // Avatars are checked before their own skins, in list order, and the first match wins.
            // The inner break leaves only the skin loop, so the purchasedSkin check below is what
            // ends the avatar loop.
            if (avatar.IAPid.EqualsCaseInsensitive(productID))
            {
                purchasedShoe = avatar;
                break;
            }

            foreach (var skin in avatar.skins)
            {
                if (skin.IAPid.EqualsCaseInsensitive(productID))
                {
                    purchasedSkin = skin;
                    break;
                }
            }

            if (purchasedSkin != null)
            {
                break;
            }
        }

        // This is an exact comparison, unlike the lookup above. A starter pack match replaces any
        // avatar found with coinDoubler.
        if (productID == starterPackIAP)
        {
            purchasedShoe = ProgressManager.coinDoubler;
        }

        // An avatar result takes precedence, and the skin branch runs only when no avatar matched.
        // If neither matched, nothing is unlocked and no analytics are sent.
        if (purchasedShoe != null)
        {
            ProgressManager.UnlockShoe(purchasedShoe);
            ProgressManager.SetShoe(purchasedShoe);

            if (onPurchaseAvatarEvent != null) onPurchaseAvatarEvent(purchasedShoe);

            ProgressManager.AddCoins(_addCoinsToPurhcase);

            if (_gotoShop)
            {
                MonoSingleton<UiManager>.i.GoShop();
            }

            // The metadata comes from the store controller and is looked up by the unlocked
            // avatar's own id, which for the starter pack is coinDoubler's id.
            var meta = GetLocalizedProductPriceMetadata(purchasedShoe.IAPid);
            MonoSingleton<AnalyticsManager>.i.PurchasedSuccessful(_lastContext, purchasedShoe.name, purchasedShoe.IAPid, (double)meta.localizedPrice, meta.isoCurrencyCode, transactionID);
        }
        else if (purchasedSkin != null)
        {
            ProgressManager.UnlockSkin(purchasedSkin, true);
            // The skin's owning avatar becomes the current shoe, and the skin becomes that
            // avatar's preferred skin.
            ProgressManager.SetShoe(purchasedSkin.avatar);
            ProgressManager.SetShoePreferredSkin(purchasedSkin.avatar, purchasedSkin);

            if (onPurchaseSkinEvent != null) onPurchaseSkinEvent(purchasedSkin);

            ProgressManager.AddCoins(_addCoinsToPurhcase);

            if (_gotoShop)
            {
                MonoSingleton<UiManager>.i.GoShop();
            }

            var meta = GetLocalizedProductPriceMetadata(purchasedSkin.IAPid);
            MonoSingleton<AnalyticsManager>.i.PurchasedSuccessful(_lastContext, purchasedSkin.name, purchasedSkin.IAPid, (double)meta.localizedPrice, meta.isoCurrencyCode, transactionID);
        }
    }

    void OnPurchaseFailedCallback(string productID, string transactionID, string failureReason)
    {
        if (onPurchaseFailedEvent != null) onPurchaseFailedEvent();
        // Reports _lastAttemptedIAP, not the productID passed by the store.
        MonoSingleton<AnalyticsManager>.i.PurchaseFailed(_lastContext, _lastAttemptedIAP, transactionID, failureReason);
    }
}
