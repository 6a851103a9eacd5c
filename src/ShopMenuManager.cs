/*
 * The shop menu over ShopSpaceManager. While shown, it listens for selection changes and
 * purchases, and turns the first touch into carousel motion or a tap. Refresh reads the selected
 * pair's lock states to fill the texts, choose between the pick and buy buttons, and remember the
 * product to buy. A purchase refreshes the locks, and a pick stores the pair and its skin before
 * going home.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The shop screen over ShopSpaceManager's carousel: a drag scrolls (or turns the pair while
/// inspecting), a tap selects the nearest pair; an owned pair can be picked, a locked one bought.
/// </summary>
public class ShopMenuManager : GlitchUIElement
{
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI skinText;
    public TextMeshProUGUI priceText;
    public GameObject pickButton;
    public GameObject buyButton;
    public SmoofUIButton shuffleToggle;
    // A touch that moves less than this many pixels is a tap.
    public float tapDistance = 20f;

    /// <summary>
    /// Set by Refresh to the pair's id when the shoe is locked, otherwise to the skin's.
    /// OnBuyPressed buys whatever the last Refresh chose.
    /// </summary>
    string _productId;
    bool _overUI, _dragged;
    Vector2 _start, _last;
    /// <summary>
    /// The finger's last horizontal speed in pixels per second, negated like cameraDeltaX. It is
    /// handed over as a fling on release.
    /// </summary>
    float _velocity;

    ShopSpaceManager space => ShopSpaceManager.i;
    ShopShoe current => space.GetCurrentSelection();

    public override void OnShow()
    {
        UiManager.i.shopSpaceCamera.enabled = true;
        Listen(true);
        RefreshLocks();
        space.SelectStored();
        shuffleToggle.SetToggleValue(ProgressManager.GetShuffleSetting());
    }

    public override void OnHide()
    {
        if (space.isInspecting) space.InspectStop();
        UiManager.i.shopSpaceCamera.enabled = false;
        Listen(false);
    }

    void Listen(bool on)
    {
        var iap = IAPManager.i;
        // Removing before adding keeps each handler subscribed at most once, even if OnShow runs
        // twice without an OnHide between them.
        space.onShoeSelectionChangedEvent -= Refresh;
        iap.onPurchaseAvatarEvent -= OnPurchase;
        iap.onPurchaseSkinEvent -= OnPurchase;
        if (!on) return;
        space.onShoeSelectionChangedEvent += Refresh;
        iap.onPurchaseAvatarEvent += OnPurchase;
        iap.onPurchaseSkinEvent += OnPurchase;
    }

    void OnPurchase(AvatarBaseSO avatar) { RefreshLocks(); }

    void OnPurchase(SkinSO skin)
    {
        space.ApplySkinSpecific(skin.avatar, skin);
        RefreshLocks();
    }

    void RefreshLocks()
    {
        space.RefreshPreviewedSkins();
        space.ApplyLocksAndDefaultSkins();
        Refresh();
    }

    public void Refresh()
    {
        var shoe = current;
        if (shoe == null) return;
        var avatar = shoe.avatar;
        // A pair with no skin set uses the avatar's default skin for lock, price and name.
        var skin = shoe.skin != null ? shoe.skin : avatar.defaultSkin;
        bool shoeLocked = ProgressManager.GetShoeLockState(avatar) == ProgressManager.LockState.Locked;
        bool locked = shoeLocked || ProgressManager.GetSkinLockState(skin) == ProgressManager.LockState.Locked;
        // Takes the flag of whichever item is locking: the shoe when it is locked, otherwise the
        // skin. A secret locked pair shows neither the pick nor the buy button.
        bool secret = shoeLocked ? avatar.notUnlockableThroughStore : skin.notUnlockableThroughStore;
        _productId = shoeLocked ? avatar.IAPid : skin.IAPid;
        nameText.text = LocalizationManager.GetTranslation(avatar.localizationTerm);
        skinText.text = shoeLocked || skin == avatar.defaultSkin ? "" : LocalizationManager.GetTranslation(skin.localizationTerm);
        priceText.text = IAPManager.i.GetLocalizedProductPriceString(_productId);
        pickButton.SetActive(!locked);
        buyButton.SetActive(locked && !secret);
    }

    void Update()
    {
        var touches = SmoofInputHelper.GetTouches();
        if (touches.Count == 0) return;
        var touch = touches[0];
        var s = space;
        if (touch.phase == TouchPhase.Began)
        {
            // Where the touch began decides the whole gesture: all later phases of a touch that
            // began over UI are ignored.
            _overUI = EventSystem.current.IsPointerOverGameObject(touch.fingerId);
            _start = _last = touch.position;
            _dragged = false;
            _velocity = 0;
            if (_overUI) return;
            s.cameraFree = false;
            s.cameraDeltaX = s.cameraDeltaY = 0;
            return;
        }
        if (_overUI) return;
        var delta = touch.position - _last;
        _last = touch.position;
        // Once the finger passes tapDistance from the start, the touch stays a drag. With 20 px,
        // moving out to 25 px and back to 5 px is still not a tap.
        _dragged |= Vector2.Distance(touch.position, _start) > tapDistance;
        // Held: the carousel follows the finger (cameraDeltaScale), or the pair turns while inspecting.
        s.cameraDeltaX = s.isInspecting ? delta.x : -delta.x;
        s.cameraDeltaY = delta.y;
        // Clamping deltaTime to at least 1 ms avoids dividing by zero. Frames with no horizontal
        // motion keep the previous velocity.
        if (delta.x != 0) _velocity = -delta.x / Mathf.Max(Time.deltaTime, .001f);
        if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled) return;
        // Let go: a swipe flings the carousel (cameraVelocityScale), a tap selects.
        s.cameraFree = true;
        s.cameraDeltaX = _dragged && !s.isInspecting ? _velocity : 0;
        if (!_dragged) s.ProcessTouch(touch);
    }

    public void OnNextSkinPressed()
    {
        var shoe = current;
        if (ProgressManager.GetShoeLockState(shoe.avatar) == ProgressManager.LockState.Locked) return;
        var skins = shoe.avatar.skins;
        // Cycles through the avatar's skins and wraps after the last. A skin not in the list gives
        // IndexOf -1, which leads to the first skin.
        space.ApplySkin(skins[(skins.IndexOf(shoe.skin) + 1) % skins.Count]);
        Refresh();
    }

    public void OnInspectPressed()
    {
        if (space.isInspecting) space.InspectStop();
        else space.InspectStart();
    }

    public void OnPickPressed()
    {
        var shoe = current;
        ProgressManager.SetShoe(shoe.avatar);
        ProgressManager.SetShoePreferredSkin(shoe.avatar, shoe.skin);
        GameManager.i.preventNextShuffle = true;
        SoundManager.i.ResetOnNextPlay();
        OnBackPressed();
    }

    public void OnBuyPressed()
    {
        IAPManager.i.BuyProduct(_productId, 0, false, "Shop");
    }

    public void OnShufflePressed()
    {
        ProgressManager.SetShuffleSetting(shuffleToggle.toggleState);
    }

    public void OnSharePressed()
    {
        var shoe = current;
        UiManager.i.shareMenu.ShowShoeShare(shoe.skin != null ? shoe.skin : shoe.avatar.defaultSkin);
    }

    public void OnBackPressed()
    {
        Hide();
        UiManager.i.GoHome();
    }
}
