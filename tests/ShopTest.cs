/*
 * Drives the shop and reward screens through taps, touches and drags, each body running in its own
 * Sandbox.Run load context and profile folder, so statics and saved data start fresh. Pair and
 * Look find carousel pairs by child name under the shop's shoe folder. Drag, Die, Tomorrow and Gif
 * wrap input sequences that the bodies call in order. Setup lambdas passed to Play.Start write the
 * save file or PlayerPrefs. The asserts then read that state back through ProgressManager, the UI
 * and the recorded analytics, notification and share lists.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using Xunit;

// Shoes, coins, gifts and offers.
public class ShopTest
{
    /// <summary>
    /// Transform.Find matches the exact child name and returns null for an unknown one, so a
    /// renamed pair fails here with a null reference rather than with an assertion.
    /// </summary>
    static ShopShoe Pair(string name) => ShopSpaceManager.i.shoeFolder.Find(name).GetComponent<ShopShoe>();

    /// <summary>
    /// Reads the shared material of the first renderer under the pair, which the shop swaps to show
    /// lock state: the asserts expect "Locked" for the loafer and "Secret" for the moon boot.
    /// </summary>
    static string Look(string name) => Pair(name).GetComponentInChildren<Renderer>().sharedMaterial.name;

    /// <summary>
    /// Sandbox.Run finds the body by declaring type and name in the freshly loaded copy of this
    /// assembly and invokes it with no instance, so every body must be a static method.
    /// </summary>
    [Fact] public void ShopAndPurchases() => Sandbox.Run(ShopBody);

    static void ShopBody()
    {
        Play.Start();
        Play.Tap("ShopButton");
        var space = ShopSpaceManager.i;
        Assert.True(Play.Showing("ShopMenu"));
        Assert.Equal(6, space.shoeFolder.childCount);
        Assert.Equal("Sneakers", Play.Text("ShoeName"));
        Assert.Equal("Locked", Look("Loafer"));
        Assert.Equal("Secret", Look("Moon boot"));
        // After the next-skin tap the sneaker carries its red skin, a buy button appears, and the
        // renderer's colour equals the skin's first material colour, so the preview follows the
        // selected skin.
        Play.Tap("NextSkinButton");
        Assert.Equal("game.skin.sneaker.red", Pair("Sneaker").skin.IAPid);
        Assert.NotNull(GameObject.Find("BuyButton"));
        Assert.Equal(Pair("Sneaker").skin.materials[0].color, Pair("Sneaker").GetComponentInChildren<Renderer>().sharedMaterial.color);
        // Inspecting, a drag turns the pair.
        Play.Tap("InspectButton");
        // The rotation is captured before the drag so the assert can show that the inspect drag
        // turned the pair; the scale is compared to two decimals.
        var turn = Pair("Sneaker").transform.rotation;
        Drag(900, 1000);
        Assert.NotEqual(turn, Pair("Sneaker").transform.rotation);
        Assert.Equal(1.8f, Pair("Sneaker").transform.localScale.x, 2);
        Play.Tap("InspectButton");
        // A swipe scrolls the carousel; a tap selects the pair nearest to it.
        Drag(1500, 600);
        // The swipe moves 900 pixels leftward in eight steps, 1500, 1388, 1275 and so on down to
        // 600, and lands on the moon boots, which offer no buy button.
        Assert.Equal("Moon boots", Play.Text("ShoeName"));
        Assert.Null(GameObject.Find("BuyButton"));
        // Two taps at x 1900, right of centre, each followed by a second's wait, move the
        // selection on to the loafers.
        for (int i = 0; i < 2; i++)
        {
            Play.Touch(0, 1900, 500);
            Play.Lift(0);
            Play.Wait(1);
        }
        Assert.Equal("Loafers", Play.Text("ShoeName"));
        Assert.Equal("$1.99", Play.Text("ShoePrice"));
        // The store answers unpaid: nothing unlocks, the failure is reported. A paid purchase unlocks the pair.
        Play.Tap("BuyButton");
        // With no purchase approved, the first buy leaves the loafer locked and records a
        // PurchaseFailed analytics event.
        Assert.Equal(ProgressManager.LockState.Locked, ProgressManager.GetShoeLockState(Pair("Loafer").avatar));
        Assert.Contains(AnalyticsEvent.sent, e => e.Key == "PurchaseFailed");
        // The loafer's product id is approved before the second tap. After it, the pair is
        // unlocked, becomes the current shoe, drops its locked material and shows a pick button.
        UnityPurchasing.ApproveNextPurchase("game.avatar.loafer");
        Play.Tap("BuyButton");
        Assert.Equal(ProgressManager.LockState.Unlocked, ProgressManager.GetShoeLockState(Pair("Loafer").avatar));
        Assert.Equal("Loafer", ProgressManager.GetShoe().dataName);
        Assert.NotEqual("Locked", Look("Loafer"));
        Assert.NotNull(GameObject.Find("PickButton"));
        // Back at the first pair, picking it makes it the next run's shoe.
        Drag(400, 1900);
        Drag(400, 1900);
        Assert.Equal("Sneakers", Play.Text("ShoeName"));
        // Picking returns to the start menu and makes the sneaker the current shoe. Its
        // instantiated copy, carrying Unity's "(Clone)" suffix, is the first child of the right
        // foot's shoe folder.
        Play.Tap("PickButton");
        Assert.True(Play.Showing("StartMenu"));
        Assert.Equal("Sneaker", ProgressManager.GetShoe().dataName);
        Assert.Equal("Shoe Sneaker(Clone)", GameManager.i.footR.shoeFolder.GetChild(0).name);
    }

    // A finger drawn across the middle of the screen from x to x2.
    static void Drag(int x, int x2)
    {
        // Each move is one frame apart. The integer division truncates, so Drag(900, 1000) passes
        // 912, 925, 937 and ends exactly at 1000 when i reaches 8.
        Engine.TouchDown(0, new Vector2(x, 500));
        for (int i = 1; i <= 8; i++)
        {
            Play.Frames(1);
            Engine.TouchMove(0, new Vector2(x + (x2 - x) * i / 8, 500));
        }
        // One more frame passes after the last move before the finger lifts, then a second's wait.
        Play.Frames(1);
        Play.Lift(0);
        Play.Wait(1);
    }

    /// <summary>
    /// Starts a run, ends it by burning and waits three seconds, after which PrizeBody and
    /// FreeGiftBody tap ribbons on the screen that follows.
    /// </summary>
    static void Die()
    {
        Play.Begin();
        Play.Burn();
        Play.Wait(3);
    }

    [Fact] public void PrizeForCoins() => Sandbox.Run(PrizeBody);

    static void PrizeBody()
    {
        // The save starts with 500 coins and the counter reads 0 after the prize, so the prize
        // took all 500. The locked ribbon's label then starts with that 500 price.
        Play.Start(true, () => ProgressManager.saveFile.coins = 500);
        Die();
        Play.Tap("WinPrizeRibbon");
        Assert.True(Play.Showing("UnlockMenu"));
        // The offered skin must be coin-unlockable, unlocked, and equipped as the current shoe,
        // with its preview space active.
        var skin = UiManager.i.unlockMenu.skin;
        Assert.False(skin.avatar.notUnlockableThroughCoins);
        Assert.Equal(0, ProgressManager.GetCoins());
        Assert.Equal(ProgressManager.GetCoins().ToString(), Play.Text("CoinCounter/Coins"));
        Assert.Equal(ProgressManager.LockState.Unlocked, ProgressManager.GetSkinLockState(skin));
        Assert.Equal(skin.avatar, ProgressManager.GetShoe());
        Assert.True(ShoePreviewSpaceManager.i.gameObject.activeSelf);
        Play.Tap("UnlockCloseButton");
        Assert.False(Play.Showing("WinPrizeRibbon"));
        Assert.StartsWith("<sprite=2>500 ", Play.Text("WinPrizeLockedRibbon/Label"));
    }

    [Fact] public void FreeGift() => Sandbox.Run(FreeGiftBody);

    static void FreeGiftBody()
    {
        Play.Start();
        Die();
        Play.Tap("FreeGiftRibbon");
        Assert.True(Play.Showing("GiftMenu"));
        // The double button must stay hidden before each of the three kicks; the opened gift then
        // holds between 50 and 99 coins, shown in the coin text two seconds later.
        for (int i = 0; i < 3; i++)
        {
            Assert.Null(GameObject.Find("GiftDoubleButton"));
            Play.Tap("GiftKickButton");
        }
        int coins = ProgressManager.GetCoins();
        Assert.InRange(coins, 50, 99);
        Play.Wait(2);
        Assert.Equal("<sprite=2>" + coins, GiftSpaceManager.i.coinText.text);
        // Doubling sends an ad_complete event with Context DoubleCoins and leaves exactly twice
        // the first amount, 73 becoming 146 for example; the button then hides.
        Play.Tap("GiftDoubleButton");
        Play.Wait(1.5f);
        Assert.Contains(AnalyticsEvent.sent, e => e.Key == "ad_complete" && (string)e.Value["Context"] == "DoubleCoins");
        Assert.Equal(2 * coins, ProgressManager.GetCoins());
        Assert.Null(GameObject.Find("GiftDoubleButton"));
        Play.Tap("GiftPlayButton");
        Assert.False(Play.Showing("GiftMenu"));
        Assert.True(Play.Showing("FreeGiftLockedRibbon"));
        // The countdown must read 0:59:50 to 0:59:59, so it began an hour out and this check runs
        // within ten seconds. Notification id 1 must be due more than 59 minutes from now.
        Assert.Matches(@"^0:59:5\d$", Play.Text("Countdown"));
        Assert.Contains(LocalNotification.pending, n => n.id == 1 && n.due > System.DateTime.Now.AddMinutes(59));
    }

    [Fact] public void DailyReward() => Sandbox.Run(DailyBody);

    static void DailyBody()
    {
        // Day count since DateTime's epoch. Setting the last day played to one less makes this
        // start the day after, and the unlock menu then offers the silver moon boot skin and
        // equips the moon boot.
        int today = new System.TimeSpan(System.DateTime.Now.Ticks).Days;
        Play.Start(true, () => ProgressManager.saveFile.dailyRewardLastDayPlayed = today - 1);
        Assert.True(Play.Showing("UnlockMenu"));
        Assert.Equal("game.skin.moonboot.silver", UiManager.i.unlockMenu.skin.IAPid);
        Assert.Equal("Moon boot", ProgressManager.GetShoe().dataName);
        Play.Tap("UnlockCloseButton");
        // Day two gives the gold skin, already unlocked when the menu shows.
        Tomorrow();
        Assert.Equal("game.skin.moonboot.gold", UiManager.i.unlockMenu.skin.IAPid);
        Assert.Equal(ProgressManager.LockState.Unlocked, ProgressManager.GetSkinLockState(UiManager.i.unlockMenu.skin));
        Play.Tap("UnlockCloseButton");
        // With the secret shoe complete, day 3 gives 3 times 50 coins.
        Tomorrow();
        Assert.True(Play.Showing("GiftMenu"));
        Assert.Equal(150, UiManager.i.giftMenu.amount);
    }

    /// <summary>
    /// Advances the day from the debug menu, which must land on the start menu; the caller checks
    /// which reward follows.
    /// </summary>
    static void Tomorrow()
    {
        Play.Tap("DebugButton");
        Play.Tap("DebugTomorrow");
        Assert.True(Play.Showing("StartMenu"));
    }

    [Fact] public void Share() => Sandbox.Run(ShareBody);

    static void ShareBody()
    {
        Play.Start();
        Play.Begin();
        Play.Walk(3);
        Play.Burn();
        // Expected text: the translated death message with each "#" replaced by the camera
        // distance rounded to whole meters, 12.6 giving 13. It is built before any share tap.
        string text = I2.Loc.LocalizationManager.GetTranslation("$share.death.gif")
            .Replace("#", Mathf.RoundToInt(GameManager.i.GetCurrentCameraDistanceInMeters()).ToString());
        // Two frames after the photo share, the last share must hold exactly one file in
        // persistentDataPath. That file's first four bytes, read big-endian, must equal the fixed
        // constant.
        Play.Tap("ShareButton");
        Play.Tap("PhotoShareButton");
        Play.Frames(2);
        Assert.Equal(new[] { Application.persistentDataPath + "/donttripshare.png" }, NativeShare.last.files);
        Assert.Equal(0x89504E47, System.Buffers.Binary.BinaryPrimitives.ReadUInt32BigEndian(System.IO.File.ReadAllBytes(NativeShare.last.files[0])));
        Assert.Equal(text, NativeShare.last.text);
        // The first share unlocks the social shoe; from the unlock menu its preview is shared as a GIF.
        Assert.True(Play.Showing("UnlockMenu"));
        Assert.Equal(ProgressManager.LockState.Unlocked, ProgressManager.GetShoeLockState(UiManager.i.unlockMenu.skin.avatar));
        Assert.True(UiManager.i.unlockMenu.skin.avatar.isUnlockedBySocial);
        Play.Tap("UnlockShareButton");
        Gif();
        // Shared from the unlock menu, the GIF carries the shop message rather than the death
        // message.
        Assert.Equal(I2.Loc.LocalizationManager.GetTranslation("$share.shop.gif"), NativeShare.last.text);
        Play.Tap("UnlockCloseButton");
        // The death screen's GIF: the action replay.
        Play.Tap("ShareButton");
        // The death screen's GIF carries the death text again, and no unlock menu opens this time.
        Gif();
        Assert.Equal(text, NativeShare.last.text);
        Assert.False(Play.Showing("UnlockMenu"));
    }

    // Waits for the recording, then shares it: a progress bar while it saves, then the GIF is shared.
    static void Gif()
    {
        Assert.True(Play.Showing("ShareMenu"));
        // Polls until GifResetButton exists, with 10 as Play.Until's limit, and only then taps
        // share. The progress bar must appear at once. The second wait, given no limit, lasts
        // until the share menu closes.
        Play.Until(() => GameObject.Find("GifResetButton") != null, 10);
        Play.Tap("GifShareButton");
        Assert.NotNull(GameObject.Find("GifProgressBar"));
        Play.Until(() => !Play.Showing("ShareMenu"));
        // The shared file sits beside the PNG in persistentDataPath, and its text must begin with
        // "GIF89a".
        Assert.Equal(Application.persistentDataPath + "/donttripshare.gif", NativeShare.last.files[0]);
        Assert.StartsWith("GIF89a", System.IO.File.ReadAllText(NativeShare.last.files[0]));
    }

    [Fact] public void RateAndOffers() => Sandbox.Run(OffersBody);

    static void OffersBody()
    {
        // The identifier is set before start so that the rate link built later ends with it.
        Engine.identifier = "com.example.walk";
        Play.Start(true, () =>
        {
            // The setup gives each mission index from 0 to MISSIONCOUNT - 1 the mission 9 + i,
            // stores 500 coins and records two games played.
            for (int i = 0; i < MissionManager.MISSIONCOUNT; i++) ProgressManager.SetNewMission(i, 9 + i);
            ProgressManager.saveFile.coins = 500;
            PlayerPrefs.SetInt("SETTINGS_GAMESPLAYED", 2);
        });
        Play.Begin();
        Play.Burn();
        // The third run's death offers the starter pack; the store answers unpaid.
        Assert.True(Play.Showing("CoinDoublerPopup"));
        Assert.Equal("$1.99", Play.Text("StarterPrice"));
        Play.Tap("StarterBuyButton");
        // The unpaid starter pack leaves the coin doubler locked; three seconds on, both ribbons
        // show.
        Assert.False(ProgressManager.IsCoinDoublerUnlocked());
        Play.Wait(3);
        Assert.True(Play.Showing("FreeGiftRibbon") && Play.Showing("WinPrizeRibbon"));
        // From level 4 the rate popup; rating opens the store page.
        Assert.True(Play.Showing("RatePopup"));
        Play.Tap("RateYesButton");
        // Rating opens one URL only: the UI's rate prefix with the identifier appended.
        Assert.Equal(new[] { UiManager.i.rateUrl + "com.example.walk" }, Engine.openedUrls);
        Play.Wait(1);
        // A second's wait lets the rate popup close. The remove-ads ribbon then opens the shop
        // with the coin doubler pair selected.
        Play.Tap("RemoveAdsRibbon");
        Play.Wait(1);
        Assert.True(Play.Showing("ShopMenu"));
        Assert.True(ShopSpaceManager.i.GetCurrentSelection().avatar.isCoinDoubler);
        // Paid, the starter pack gives the coin doubler and its coins; its offers are gone.
        Play.Tap("ShopBackButton");
        Play.Begin();
        Play.Burn();
        Assert.False(Play.Showing("CoinDoublerPopup"));
        // Approved, the pack takes coins from 500 to 1000, and it unlocks and equips the coin
        // doubler.
        Play.Tap("StarterPackButton");
        UnityPurchasing.ApproveNextPurchase(GameManager.i.settings.store.starterPackIAP);
        Play.Tap("StarterBuyButton");
        Assert.Equal(1000, ProgressManager.GetCoins());
        Assert.True(ProgressManager.IsCoinDoublerUnlocked());
        Assert.True(ProgressManager.GetShoe().isCoinDoubler);
        // On the next run's death the prize ribbon still shows, but the offers and the rate popup
        // do not.
        Play.Tap("PlayAgainButton");
        Play.Begin();
        Play.Burn();
        Play.Wait(3);
        Assert.True(Play.Showing("WinPrizeRibbon"));
        Assert.False(Play.Showing("RemoveAdsRibbon") || Play.Showing("CoinDoublerRibbon") || Play.Showing("RatePopup"));
    }

    [Fact] public void Notifications() => Sandbox.Run(NotificationsBody);

    static void NotificationsBody()
    {
        Play.Start(true, () => PlayerPrefs.SetInt("SETTINGS_GAMESPLAYED", 2));
        Play.Begin();
        Play.Burn();
        // The starter pack offer reminds 12 hours before it ends, in 3 days.
        var due = System.DateTime.Now.AddDays(3).AddHours(-12);
        // The due time is now plus 2.5 days. The single pending notification with id 2 must fall
        // in the minute before it, because the game scheduled it a moment before this line ran.
        Assert.InRange(Assert.Single(LocalNotification.pending, n => n.id == 2).due, due.AddMinutes(-1), due);
        Play.Tap("StarterCloseButton");
        Play.Tap("HomeButton");
        Play.Tap("SettingsButton");
        // Turning reminders off empties the pending list; turning them on again schedules id 2
        // once more.
        Play.Tap("ToggleReminders");
        Assert.Empty(LocalNotification.pending);
        Play.Tap("ToggleReminders");
        Assert.Single(LocalNotification.pending, n => n.id == 2);
    }
}
