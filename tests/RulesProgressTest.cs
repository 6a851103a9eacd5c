using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Loader;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using CloudOnce.Internal;
using CloudOnce.Internal.Utils;
using UnityEngine;
using Xunit;
using static ProgressManager;

/// <summary>
/// The rules of the saved progress: lock states and what counts and picks them, coins, the ranking of
/// two profiles, the legacy save and missions, the daily reward and the gift timer.
/// </summary>
public class RulesProgressTest
{
    static AvatarBaseSO Shoe(string name) => Kit.Game.avatarList.avatars.First(a => a.dataName == name);

    [Fact]
    public void LockStatesAndCounts() => Sandbox.Run(Locks);

    static void Locks()
    {
        Kit.Boot();
        AvatarBaseSO sneaker = Shoe("Sneaker"), loafer = Shoe("Loafer"), boot = Shoe("Boot");
        // No entry is Locked; the shoe owned by default and its first skin are Unlocked.
        Assert.Equal(new[] { LockState.Unlocked, LockState.Unlocked, LockState.Locked, LockState.Locked },
            new[] { GetShoeLockState(sneaker), GetSkinLockState(sneaker.defaultSkin), GetShoeLockState(loafer), GetSkinLockState(sneaker.skins[1]) });
        Assert.Equal((1, 1, 0, 1), (GetShoeUnlockCount(), GetSkinUnlockCount(), GetNonDefaultSkinUnlockCount(), GetShoeSkinProgress(sneaker)));
        UnlockSkin(sneaker.skins[2]);
        UnlockShoe(loafer);
        // A skin of a shoe not owned counts for its shoe's progress only.
        UnlockSkin(boot.skins[1], false);
        Assert.Equal((2, 3, 1, 2, 1), (GetShoeUnlockCount(), GetSkinUnlockCount(), GetNonDefaultSkinUnlockCount(), GetShoeSkinProgress(sneaker), GetShoeSkinProgress(boot)));
    }

    [Fact]
    public void RandomPickIsLockedShoeOrSkinOfOwnedShoe() => Sandbox.Run(Picks);

    static void Picks()
    {
        Kit.Boot();
        AvatarBaseSO sneaker = Shoe("Sneaker"), loafer = Shoe("Loafer");
        // Loafer is the one locked shoe sold for coins (as its first skin); Sneaker, owned, has three locked skins.
        var picks = Enumerable.Range(0, 300).Select(_ => GetRandomLockedShoeOrSkin()).Distinct().OrderBy(s => s.IAPid);
        Assert.Equal(new[] { loafer.skins[0], sneaker.skins[1], sneaker.skins[2], sneaker.skins[3] }.OrderBy(s => s.IAPid), picks);
    }

    [Fact]
    public void CoinsAddedAndSpent() => Sandbox.Run(Coins);

    static void Coins()
    {
        Kit.Boot();
        int added = 0, removed = 0, coins = GetCoins();
        onCoinsAddedEvent += a => added += a;
        onCoinsRemovedEvent += () => removed++;
        AddCoins(120);
        SpendCoins(50);
        Assert.Equal((coins + 70, coins + 70, 120, 1), (GetCoins(), Kit.Saved().coins, added, removed));
        // Adding nothing neither saves nor tells.
        saveFile.bestDistance = 77;
        AddCoins(0);
        Assert.Equal((120, 0), (added, Kit.Saved().bestDistance));
    }

    [Fact]
    public void MergeRanksProfilesByEachCriterionInOrder() => Sandbox.Run(Merge);

    static void Merge()
    {
        Engine.Start();
        var resolve = ConflictResolver.CustomConflictResolvers["PlayerProfile"];
        // The criteria in rank order, each making a profile better.
        var better = new Action<SaveFile>[]
        {
            s => s.finishedTutorial = true,
            s => s.missionProgress[0].missionId = 3,
            s => s.bestDistance = 800,
            s => s.unlockedShoes["game.avatar.loafer"] = 0,
            s => s.unlockedSkins["game.skin.loafer.tan"] = 0,
            s => s.coins = 900,
        };
        SyncableItem Profile(int from, int to)
        {
            var s = new SaveFile { bestDistance = 500, coins = 100, unlockedShoes = new Dictionary<string, int>(), unlockedSkins = new Dictionary<string, int>() };
            s.missionProgress[0].missionId = 0;
            for (int i = from; i < to; i++) better[i](s);
            return new SyncableItem(JsonUtility.ToJson(s).ToBase64String());
        }
        for (int k = 0; k < better.Length; k++)
        {
            // Better by this criterion and worse by every later one: it wins, as local or as other.
            SyncableItem a = Profile(k, k + 1), b = Profile(k + 1, better.Length);
            Assert.True(resolve(a, b) == a && resolve(b, a) == a, "criterion " + k);
        }
        SyncableItem local = Profile(0, 0);
        Assert.Same(local, resolve(local, Profile(0, 0)));
        // Each log names the local value as local and the other as other.
        var log = Kit.Logs(() =>
        {
            resolve(Profile(2, 3), Profile(0, 0));
            resolve(Profile(5, 6), Profile(0, 0));
        });
        Assert.Contains("local(800), other(500)", log);
        Assert.Contains("local(900), other(100)", log);
    }

    // SaveFile as the legacy binary save holds it (BinaryFormatter can't write SaveFile itself).
    [Serializable]
    class OldSave
    {
        public int coins, bestDistance;
        public bool finishedTutorial;
        public Dictionary<string, int> unlockedShoes = new Dictionary<string, int>(), unlockedSkins = new Dictionary<string, int>();
        public OldMission[] missionProgress = { new OldMission(), new OldMission(), new OldMission() };
    }

    [Serializable]
    class OldMission
    {
        public int missionId = 1, tries = 0;
        public float progress = 0;
    }

    class AsSaveFile : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName) => null;

        public override void BindToName(Type type, out string assemblyName, out string typeName)
        {
            typeName = type == typeof(OldSave) ? "SaveFile" : type == typeof(OldMission) ? "SaveFile+MissionProgress" : null;
            assemblyName = typeName == null ? null : "Assembly-CSharp";
        }
    }

    [Fact]
    public void LegacySaveMigratedAndMissionsImportedOnce() => Sandbox.Run(LegacyMissions, Sandbox.Run(Legacy));

    static void Legacy()
    {
        // The formatter resolves SaveFile where the game is loaded.
        using var scope = AssemblyLoadContext.GetLoadContext(typeof(SaveFile).Assembly).EnterContextualReflection();
        var path = GetOldSaveFilePath();
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        var old = new OldSave { coins = 4321, bestDistance = 99, finishedTutorial = true };
        old.unlockedShoes["game.avatar.loafer"] = 0;
        using (var file = File.Create(path))
        {
            new BinaryFormatter { Binder = new AsSaveFile() }.Serialize(file, old);
        }
        Engine.Start();
        // Read at start; the file stays until the first save.
        Assert.True(File.Exists(path) && GetCoins() == 4321);
        GameScene.Load();
        Play.Wait(1);
        var saved = Kit.Saved();
        Assert.False(File.Exists(path));
        Assert.Equal((4321, 99, true, LockState.Unlocked), (saved.coins, saved.bestDistance, saved.finishedTutorial, GetShoeLockState(Shoe("Loafer"))));
        PlayerPrefs.SetInt("MISSION0ID", 4);
        PlayerPrefs.SetFloat("MISSION0PROGRESS", 12.5f);
        PlayerPrefs.SetInt("MISSION0TRIES", 2);
        PlayerPrefs.Save();
    }

    static void LegacyMissions()
    {
        Play.Start();
        var m = saveFile.missionProgress[0];
        Assert.Equal((4, 12.5f, 2), (m.missionId, m.progress, m.tries));
        Assert.Same(MissionManager.i.missionList.missions[4], MissionManager.i.activeMissions[0]);
        // Imported once: the keys are gone.
        Assert.False(PlayerPrefs.HasKey("MISSION0ID"));
    }

    [Fact]
    public void DailyRewardDaysRunOneToFiveAndRestartAfterAMissedDay() => Sandbox.Run(Daily);

    static void Daily()
    {
        Kit.Boot();
        // The start menu has read the reward (none on a first start); the day last played is what the save holds.
        int today = saveFile.dailyRewardLastDayPlayed;
        var days = new List<int> { GetAndSetDailyReward() };
        for (int i = 0; i < 7; i++)
        {
            saveFile.dailyRewardLastDayPlayed = today - 1;
            days.Add(GetAndSetDailyReward());
        }
        saveFile.dailyRewardLastDayPlayed = today - 2;
        days.Add(GetAndSetDailyReward());
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 1, 2, 1 }, days);
        Assert.Equal((today, 1), (Kit.Saved().dailyRewardLastDayPlayed, Kit.Saved().dailyRewardLastDayCounter));
    }

    [Fact]
    public void GiftTimerCountsDownFromTheLastGift() => Sandbox.Run(Gift);

    static void Gift()
    {
        Kit.Boot();
        int wait = Kit.Game.settings.store.timeToFreeGift;
        // No gift taken yet: it is free now.
        Assert.Equal(0, GetTimeTillGiftInSeconds());
        SetFreeGift();
        Assert.InRange(GetTimeTillGiftInSeconds(), wait - 1, wait);
        Assert.Equal(saveFile.lastGiftAt, Kit.Saved().lastGiftAt);
        // Whole seconds left, cut down.
        saveFile.lastGiftAt = DateTime.Now.AddSeconds(-1000.3).Ticks;
        Assert.Equal(wait - 1001, GetTimeTillGiftInSeconds());
        saveFile.lastGiftAt = DateTime.Now.AddSeconds(-wait - 1).Ticks;
        Assert.True(GetTimeTillGiftInSeconds() < 0);
    }
}
