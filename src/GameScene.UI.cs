/*
 * Builds the whole UI at run time: an EventSystem, a UiManager, and three canvases whose sorting
 * orders 10, 5 and 0 put popups over overlays over the main screens. BuildUi creates each screen
 * in turn and hands it to UiManager or to a scene object it looks up, so GameManager,
 * TutorialManager and WipeMenuManager must already exist and the cameras must already be built.
 * The helpers build on one another: Ui places a sized rect at an anchor point, Full stretches it,
 * Page makes it an inactive dimmed screen, Label adds localized text, and Press lays buttons along
 * a row kept in static fields by Place.
 */
using System;
using System.Reflection;
using Belvevik;
using Belvevik.Gdpr.UI;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// The screens: overlay canvases in screen pixels. The start menu and the in-game UI keep their buttons in the top
// band (y above 900 px) so that the floor below takes the touches. Back buttons (Escape) are made after what they
// sit on, so that a back button that closes its screen is checked before the one it uncovers.
public static partial class GameScene
{
    // Where the next button goes (anchor in its parent) and the step to the one after.
    static float _x, _y, _dx;

    static void BuildUi()
    {
        Make("EventSystem", null, typeof(EventSystem));
        var ui = Make<UiManager>("UiManager", null);
        // Popups first: each one answers Escape itself, before the quit handler may open the quit popup.
        var popups = NewCanvas("Popups", 10);
        ui.confirmQuitPopup = Popup(popups, "Quit");
        ui.confirmResetPopup = Popup(popups, "Reset");
        ui.gpgsPopup = Popup(popups, "SignIn");
        ui.ratePopup = Popup(popups, "Rate");
        Make<AndroidQuitConfirmationHandler>("QuitConfirmation", null);
        var c = NewCanvas("Canvas", 0);
        // FindObjectOfType returns null when no GameManager is in the scene, and this line then
        // throws.
        Object.FindObjectOfType<GameManager>().destinationPointer = Pointer(c);
        ui.startMenu = StartMenu(c);
        ui.ingameUI = InGame(c);
        var tutorial = ui.tutorialMenu = Page<GlitchUIElement>(c, "TutorialMenu", false);
        Object.FindObjectOfType<TutorialManager>().text = Label(tutorial, "TutorialText", null, .5f, .75f, 1400, 120);
        ui.deathMenu = DeathMenu(c);
        Object.FindObjectOfType<WipeMenuManager>().continueScreen = Continue(c);
        ui.settingsMenu = Settings(c);
        ui.shopMenu = Shop(c);
        ui.pauseScreen = Pause(c);
        ui.giftMenu = Gift(c);
        ui.unlockMenu = Unlock(c);
        ui.shareMenu = Share(c);
        ui.debugMenu = DebugMenu(c);
        // Order 5 puts the overlays above the main canvas (0) and under the popups (10).
        var overlays = NewCanvas("Overlays", 5);
        ui.coindoublerPopup = CoinDoubler(overlays);
        ui.interstitialPunchcardPopup = Punchcard(overlays);
        Consent(overlays);
        // Only references are passed on here; the camera fields must already be filled when
        // BuildUi runs.
        ui.giftCamera = giftCamera;
        ui.shopSpaceCamera = shopSpaceCamera;
        ui.previewPngCamera = previewPngCamera;
        ui.previewGifCamera = previewGifCamera;
        ui.actionReplayGifCamera = actionReplayGifCamera;
        ui.actionReplayPngCamera = actionReplayPngCamera;
    }

    static Canvas NewCanvas(string name, int order)
    {
        // The GraphicRaycaster lets the canvas take touches; the GIF canvas further down is made
        // without one.
        var c = Make(name, null, typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster)).GetComponent<Canvas>();
        c.sortingOrder = order;
        return c;
    }

    // A UI object anchored at (x, y) of its parent (0..1), w by h pixels, with a T (added unless it is the RectTransform).
    static T Ui<T>(Component parent, string name, float x = .5f, float y = .5f, float w = 300, float h = 100) where T : Component
    {
        var rt = (RectTransform)Make(name, parent.transform, typeof(RectTransform)).transform;
        // Both anchors at one point centre the rect on (x, y) of its parent, and sizeDelta becomes
        // its full size: Ui<Image>(p, n, .2f, .55f, 200, 200) is a 200-pixel square centred 20%
        // across and 55% up.
        rt.anchorMin = rt.anchorMax = new Vector2(x, y);
        rt.sizeDelta = new Vector2(w, h);
        // GetComponent finds the RectTransform when T is RectTransform; any other T is added.
        return rt.GetComponent<T>() ?? rt.gameObject.AddComponent<T>();
    }

    // The same, filling its parent.
    static T Full<T>(Component parent, string name) where T : Component
    {
        var c = Ui<T>(parent, name);
        var rt = (RectTransform)c.transform;
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = Vector2.one;
        // Corner anchors with zero sizeDelta make the rect exactly its parent's.
        rt.sizeDelta = Vector2.zero;
        return c;
    }

    // An inactive screen over its whole parent; its background takes the touches under it unless blocks is false.
    static T Page<T>(Component parent, string name, bool blocks = true) where T : Component
    {
        var bg = Full<Image>(parent, name);
        // 60% black dims what lies under the screen.
        bg.color = new Color(0, 0, 0, .6f);
        bg.raycastTarget = blocks;
        // The manager T goes on the same object as the background Image, which stays inactive
        // until it is shown.
        bg.gameObject.SetActive(false);
        return bg.gameObject.AddComponent<T>();
    }

    // A text with its I2 term (none for texts the code writes); it never takes touches.
    static TextMeshProUGUI Label(Component parent, string name, string term, float x = .5f, float y = .5f, float w = 600, float h = 80)
    {
        var t = Ui<TextMeshProUGUI>(parent, name, x, y, w, h);
        t.raycastTarget = false;
        // Each label gets the material preset setter; a Localize term is added only when term is
        // given, so labels the code fills carry no term.
        t.gameObject.AddComponent<LocalizeTmproMaterialPresetSetter>();
        if (term != null)
        {
            t.gameObject.AddComponent<Localize>().Term = term;
        }
        return t;
    }

    // The next buttons go in a row at height y from x on, dx apart.
    static void Place(float y, float x = .15f, float dx = .14f)
    {
        // With the defaults six buttons fit in a row, at x .15, .29, .43, .57, .71 and .85.
        _x = x;
        _y = y;
        _dx = dx;
    }

    static T Press<T>(Component parent, string name, string term, UnityAction action, bool back = false) where T : GlitchUIButton
    {
        // Every button is a 250 by 100 Image at the cursor, which moves on by dx whether or not an
        // action is given.
        var b = Ui<Image>(parent, name, _x, _y, 250, 100).gameObject.AddComponent<T>();
        _x += _dx;
        if (action != null)
        {
            // A null action leaves the button without a listener here, as Own expects.
            b.OnButtonDown.AddListener(action);
        }
        Label(b, "Label", term, .5f, .5f, 240, 90);
        if (back)
        {
            // Only buttons built with back set get the Escape handler.
            b.gameObject.AddComponent<AndroidBackButtonHandler>();
        }
        return b;
    }

    static GameObject Button(Component parent, string name, string term, UnityAction action, bool back = false)
    {
        return Press<GlitchUIButton>(parent, name, term, action, back).gameObject;
    }

    static SmoofUIButton Toggle(Component parent, string name, string term, UnityAction action)
    {
        // Toggles use the same cursor but never get a back handler.
        return Press<SmoofUIButton>(parent, name, term, action);
    }

    // A button whose handler is on a component of its own.
    static void Own<T>(GameObject button, Func<T, UnityAction> handler) where T : Component
    {
        // The handler comes from the newly added component, which is why Button is given a null
        // action: the button keeps a single listener.
        button.GetComponent<GlitchUIButton>().OnButtonDown.AddListener(handler(button.AddComponent<T>()));
    }

    static void Set(object o, string field, object value)
    {
        // Sets a non-public instance field by name through reflection. GetField returns null for a
        // wrong name or for a private field declared on a base type, and SetValue then throws
        // NullReferenceException.
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);
    }

    // A confirmation popup: "<name>YesButton" confirms, "<name>NoButton" cancels (Escape too).
    static PopupUIManager Popup(Component parent, string name)
    {
        var p = Page<PopupUIManager>(parent, name + "Popup");
        p.animator = p.gameObject.AddComponent<Animator>();
        // For name "Quit": the object is QuitPopup and the term is ui.quit.ask.
        Label(p, "Question", "ui." + name.ToLower() + ".ask", .5f, .6f, 1200, 120);
        Pair(p, .4f, name + "YesButton", "ui.yes", p.OnConfirmPressed, name + "NoButton", "ui.no", p.OnCancelPressed);
        return p;
    }

    // Two buttons side by side at height y; the first one is returned.
    static GameObject Pair(Component p, float y, string a, string aTerm, UnityAction aAction, string b, string bTerm, UnityAction bAction, bool back = false)
    {
        // The pair sits at x .4 and .6; back applies to the second button only.
        Place(y, .4f, .2f);
        var first = Button(p, a, aTerm, aAction);
        Button(p, b, bTerm, bAction, back);
        return first;
    }

    // What a camera renders into its texture.
    static RawImage Picture(Component parent, string name, float x, float y, float w, float h, Camera cam)
    {
        var image = Ui<RawImage>(parent, name, x, y, w, h);
        // The texture is read once, so the camera must already have its target texture.
        image.texture = cam.targetTexture;
        image.raycastTarget = false;
        return image;
    }

    static MascotteUIController Mascot(Component parent, string name, float x, float y)
    {
        // The mascot camera's picture, with the line beside it.
        var m = Picture(parent, name, x, y, 200, 200, mascotCamera).gameObject.AddComponent<MascotteUIController>();
        // Anchored at 2.2 of the 200-pixel picture's width, the 500-wide line is centred 340 px
        // right of the mascot's centre, spanning 90 to 590 px and overlapping the picture's right
        // edge at 100 by 10 px.
        m.text = Label(m, "Speech", null, 2.2f, .5f, 500, 200);
        return m;
    }

    // The run's distance and coins, shown during the run once the in-game buttons are gone.
    static DestinationPointer Pointer(Component c)
    {
        // 88% up the screen; distance and coins at .3 and .7 of its 600 px.
        var p = Ui<DestinationPointer>(c, "DestinationPointer", .5f, .88f, 600, 100);
        p.distanceText = Label(p, "RunDistance", null, .3f);
        p.coinsText = Label(p, "RunCoins", null, .7f);
        return p;
    }

    static StartMenuManager StartMenu(Component c)
    {
        var s = Page<StartMenuManager>(c, "StartMenu", false);
        var title = Label(s, "Title", "$game.title", .5f, .75f, 1000, 160);
        title.gameObject.AddComponent<GlitchUIElementInOut>();
        Label(s, "PlayHint", "ui.play", .5f, .6f, 1000);
        // A bare 100-pixel image in the top left corner with its own button component, placed
        // outside the cursor.
        Ui<Image>(s, "AdTestSuiteButton", .03f, .95f, 100, 100).gameObject.AddComponent<AdTestSuiteButton>();
        // The six buttons share one row at 93% height, in the top band.
        Place(.93f);
        var settings = Button(s, "SettingsButton", "ui.settings", s.OnSettingsPressed);
        var shape = settings.AddComponent<ScreenShapeAdjust>();
        shape.rt = (RectTransform)settings.transform;
        shape.RoundedCornerAdjust = 20;
        shape.NotchAdjust = 40;
        Button(s, "ShopButton", "ui.shop", s.OnShopPressed);
        // These two get their handler from a component of their own through Own, so Button is
        // given no action.
        Own<LeaderboardsButton>(Button(s, "LeaderboardButton", "ui.ranking", null), b => b.OpenLeaderboardsWindow);
        Button(s, "AchievementsButton", "ui.achievements", s.OnAchievementsPressed);
        Own<MoreGamesButton>(Button(s, "MoreGamesButton", "ui.moregames", null), b => b.OpenMoreGamesPopup);
        Button(s, "DebugButton", "ui.debug", s.OnDebugPressed);
        return s;
    }

    static InGameUIManager InGame(Component c)
    {
        var g = Page<InGameUIManager>(c, "InGameUI", false);
        // Group hands back the Resettable it put on the new group through the out field.
        g.buttons = Group(g, "GameButtons", out g.buttonsReset);
        // Inside the 1920-wide group: x .85 and .95, the right end of the top band.
        Place(.5f, .85f, .1f);
        Button(g.buttons, "GameShopButton", "ui.shop", g.OnShopButtonPressed);
        Button(g.buttons, "GameHomeButton", "ui.home", g.OnHomeButtonPressed);
        g.tutorialButtons = Group(g, "TutorialButtons", out g.tutorialButtonsReset);
        Place(.5f, .85f, .1f);
        Button(g.tutorialButtons, "TutorialResetButton", "ui.reset", g.OnTutorialResetButtonPressed);
        g.tutorialBackButton = (RectTransform)Button(g.tutorialButtons, "TutorialQuitButton", "ui.quit", g.OnTutorialQuitButtonPressed, true).transform;
        // The mission group sits 20% across and 80% up, 700 by 300.
        g.missions = Group(g, "GameMissions", out g.missionsReset, .2f, .8f, 700, 300);
        g.missionBlocks = new MissionMiniBlockUI[MissionManager.MISSIONCOUNT];
        for (int i = 0; i < MissionManager.MISSIONCOUNT; i++)
        {
            // The first three missions sit at .83, .50 and .17 of the group.
            var b = g.missionBlocks[i] = Ui<MissionMiniBlockUI>(g.missions, "Mission" + (i + 1), .5f, .83f - i * .33f, 700, 100);
            b.descriptionText = Label(b, "Description", null, .4f);
            b.progressText = Label(b, "Progress", null, .9f, .5f, 150);
        }
        // _debugText is a non-public field, so it is set through reflection; renaming it breaks
        // this line only at run time.
        Set(g, "_debugText", Label(g, "DebugText", null, .9f, .05f, 300));
        return g;
    }

    static RectTransform Group(Component parent, string name, out Resettable reset, float x = .5f, float y = .93f, float w = 1920, float h = 100)
    {
        var rt = Ui<RectTransform>(parent, name, x, y, w, h);
        reset = rt.gameObject.AddComponent<Resettable>();
        return rt;
    }

    static ContinueScreen Continue(Component parent)
    {
        var s = Page<ContinueScreen>(parent, "ContinueScreen");
        Label(s, "ContinueTitle", "ui.continue", .5f, .75f, 1000, 120);
        s.timerText = Label(s, "ContinueTimer", null, .5f, .6f, 200, 120);
        // Three buttons at x .3, .5 and .7; the decline button takes Escape.
        Place(.35f, .3f, .2f);
        s.coinsButton = Button(s, "ContinueCoinsButton", "ui.continue.coins", s.OnCoinsPressed);
        // At -.3 of the coin button's height, the cost sits just below the button and moves with
        // it.
        s.costText = Label(s.coinsButton.transform, "ContinueCost", null, .5f, -.3f, 240);
        Button(s, "ContinueAdButton", "ui.continue.ad", s.OnAdPressed);
        Button(s, "ContinueNoButton", "ui.continue.no", s.OnDeclinePressed, true);
        return s;
    }

    static PauseScreenManager Pause(Component c)
    {
        var p = Page<PauseScreenManager>(c, "PauseScreen");
        var bg = Full<RawImage>(p, "PauseBackground");
        // The scrolling picture takes no touches; the page's own background blocks them.
        bg.raycastTarget = false;
        var scroll = bg.gameObject.AddComponent<ScrollRawImage>();
        scroll.image = bg;
        scroll.speed = new Vector2(.05f, .02f);
        scroll.setAspectRatio = true;
        Label(p, "PauseTitle", "ui.paused", .5f, .7f);
        p.rotateable = Ui<RectTransform>(p, "PauseIcon", .5f, .55f, 200, 200);
        // Home at x .4, resume at .6; resume takes Escape.
        Pair(p, .4f, "PauseHomeButton", "ui.home", p.OnBackPressed, "ResumeButton", "ui.resume", p.OnPauseScreenButtonPressed, true);
        return p;
    }

    static ShopMenuManager Shop(Component c)
    {
        // The shop reads touches on the carousel itself: its background takes none.
        var s = Page<ShopMenuManager>(c, "ShopMenu", false);
        s.nameText = Label(s, "ShoeName", null, .5f, .85f, 800);
        s.skinText = Label(s, "SkinName", null, .5f, .78f, 800);
        // Six slots from x .12, .15 apart: pick .12, buy .27, next skin .42, inspect .57, shuffle
        // .72, share .87.
        Place(.1f, .12f, .15f);
        s.pickButton = Button(s, "PickButton", "ui.pick", s.OnPickPressed);
        s.buyButton = Button(s, "BuyButton", "ui.buy", s.OnBuyPressed);
        // At 1.3 of the buy button's height, the price sits above it.
        s.priceText = Label(s.buyButton.transform, "ShoePrice", null, .5f, 1.3f, 240);
        Button(s, "NextSkinButton", "ui.nextskin", s.OnNextSkinPressed);
        Button(s, "InspectButton", "ui.inspect", s.OnInspectPressed);
        s.shuffleToggle = Toggle(s, "ToggleShuffle", "ui.shuffle", s.OnShufflePressed);
        Button(s, "ShopShareButton", "ui.share", s.OnSharePressed);
        Place(.93f, .07f);
        Button(s, "ShopBackButton", "ui.back", s.OnBackPressed, true);
        return s;
    }

    static GiftMenuManager Gift(Component c)
    {
        var g = Page<GiftMenuManager>(c, "GiftMenu");
        // The whole screen is the kick button; the others lie on it.
        var kick = Full<Image>(g, "GiftKickButton");
        kick.color = Color.clear;
        kick.gameObject.AddComponent<GlitchUIButton>().OnButtonDown.AddListener(g.OnKickButtonPressed);
        g.tapAnimation = Label(g, "GiftTapHint", "ui.gift.tap", .5f, .2f).gameObject;
        Place(.1f, .4f, .2f);
        // The double button takes the cursor's x .4; the play button beside it is placed by hand
        // at .6.
        g.doubleButton = Press<GlitchUIButton>(g, "GiftDoubleButton", "ui.gift.double", g.OnDoubleButtonPressed);
        var p = g.playButton = Ui<Image>(g, "GiftPlayButton", .6f, .1f, 250, 100).gameObject.AddComponent<CustomPlayButton>();
        p.top = Full<Image>(p, "Top");
        p.middle = Full<Image>(p, "Middle");
        p.color = Color.yellow;
        p.bottomColor = Color.gray;
        p.bottom = p.GetComponent<Image>();
        p.pressPercentage = .25f;
        // RefreshStyle runs after the images and colours are assigned, so it styles the finished
        // parts.
        p.RefreshStyle();
        // The play button's label goes on its top image, and its OnButtonDown gets a fresh
        // UnityEvent before the listener is added.
        Label(p.top, "Label", "ui.gift.collect", .5f, .5f, 240, 90);
        (p.OnButtonDown = new UnityEvent()).AddListener(g.OnPlayButtonPressed);
        return g;
    }

    static UnlockMenuManager Unlock(Component c)
    {
        var u = Page<UnlockMenuManager>(c, "UnlockMenu");
        Label(u, "UnlockTitle", "ui.unlock", .5f, .85f, 1000, 120);
        // Share at x .4, close at .6; close takes Escape.
        Pair(u, .1f, "UnlockShareButton", "ui.share", u.OnSharePressed, "UnlockCloseButton", "ui.close", u.OnClosePressed, true);
        return u;
    }

    static CoinDoublerPopup CoinDoubler(Component c)
    {
        var p = Page<CoinDoublerPopup>(c, "CoinDoublerPopup");
        Label(p, "StarterTitle", "ui.starterpack.title", .5f, .8f, 1400, 120);
        // These three labels have no term; their text is left to the code.
        p.bonusText = Label(p, "StarterBonus", null, .5f, .65f);
        p.discountText = Label(p, "StarterDiscount", null, .5f, .55f);
        p.priceText = Label(p, "StarterPrice", null, .5f, .45f);
        Pair(p, .25f, "StarterBuyButton", "ui.buy", p.OnBuyPressed, "StarterCloseButton", "ui.close", p.OnClosePressed, true);
        return p;
    }

    static InterstitialPunchcardManager Punchcard(Component c)
    {
        var p = Page<InterstitialPunchcardManager>(c, "PunchcardPopup");
        p.animator = p.gameObject.AddComponent<Animator>();
        Label(p, "PunchcardTitle", "ui.punchcard", .5f, .8f, 1400, 120);
        p.stamps = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            // Five 200-pixel stamps at x .2, .35, .5, .65 and .8.
            var s = Ui<Image>(p, "Stamp" + (i + 1), .2f + i * .15f, .55f, 200, 200);
            s.raycastTarget = false;
            s.gameObject.AddComponent<CanvasGroup>();
            p.stamps[i] = s.gameObject;
        }
        // stampSprites holds a single 8 by 8 sprite with its pivot at the centre.
        p.stampSprites = new[] { Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.one / 2) };
        p.rewardText = Label(p, "PunchcardRewardText", "ui.punchcard.reward", .5f, .35f).gameObject;
        // Pair returns its first button, the reward one; skip takes Escape.
        p.rewardButton = Pair(p, .15f, "PunchcardRewardButton", "ui.punchcard.reward", p.OnRewardPressed, "PunchcardSkipButton", "ui.skip", p.OnSkipPressed, true);
        return p;
    }

    static void Consent(Component c)
    {
        var g = Page<GdprConsentScreen>(c, "GdprConsentScreen");
        Label(g, "GdprText", "ui.gdpr", .5f, .65f, 1400, 300);
        // Neither consent button takes Escape.
        Pair(g, .25f, "GdprAcceptButton", "ui.accept", g.OnAcceptPressed, "GdprDeclineButton", "ui.decline", g.OnDeclinePressed);
    }

    // What the replay GIF camera films over the replay: the distance and the mascot's line.
    static MascotteUIController GifCanvas()
    {
        // Made without a GraphicRaycaster, so this canvas takes no touches.
        var c = Make("ActionReplayGifCameraCanvas", null, typeof(RectTransform), typeof(Canvas)).GetComponent<Canvas>();
        c.renderMode = RenderMode.ScreenSpaceCamera;
        // Drawn through the replay GIF camera, which must already exist.
        c.worldCamera = actionReplayGifCamera;
        var g = c.gameObject.AddComponent<ActionReplayGifCameraCanvas>();
        g.animator = c.gameObject.AddComponent<Animator>();
        g.distanceText = Label(c, "GifDistance", null, .5f, .85f);
        // The canvas component keeps the distance text, and the mascot is returned to the caller.
        return Mascot(c, "GifMascot", .5f, .2f);
    }
}
