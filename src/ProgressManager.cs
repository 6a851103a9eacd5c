/*
 * Keeps the player's progress in one static SaveFile profile and mirrors it to the CloudOnce
 * "PlayerProfile" cloud variable. Before the first scene loads, the profile is filled from a
 * legacy binary file, or made fresh when that file is absent or unreadable. It is then replaced
 * whenever CloudOnce reports initialization, a completed load or new values. Methods that change
 * coins, unlocks, gifts or daily rewards write the whole profile back through SaveProgress, which
 * stores it as Base64-encoded JSON and deletes the legacy file. When local and remote profiles
 * conflict, MergeSaveFile keeps one of them whole. Device-only settings, the selected shoe and the
 * preferred skins live in PlayerPrefs, and lock-state queries run over the GameManager avatar
 * list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using CloudOnce;
using CloudOnce.Internal;
using CloudOnce.Internal.Utils;
using UnityEngine;
using UnityEngine.Events;

public class ProgressManager
{
    #region Mission
    /// <summary>
    /// Mission constants build legacy PlayerPrefs keys per slot; slot 2, for example, uses
    /// "MISSION2ID", "MISSION2PROGRESS" and "MISSION2TRIES".
    /// </summary>
    const string MISSIONPREFIX = "MISSION";
    const string MISSIONPROGRESSSUFFIX = "PROGRESS";
    const string MISSIONTRIESSUFFIX = "TRIES";
    const string MISSIONIDSUFFIX = "ID";

    /// <summary>
    /// id is a slot index into missionProgress and missionId the mission placed in it; tries and
    /// progress restart at zero. Only the upper bound of id is checked, so ids at or past the array
    /// length are ignored. Nothing is saved here.
    /// </summary>
    public static void SetNewMission(int id, int missionId)
    {
        if (saveFile.missionProgress.Length > id)
        {
            saveFile.missionProgress[id].missionId = missionId;
            saveFile.missionProgress[id].tries = 0;
            saveFile.missionProgress[id].progress = 0f;
        }
    }

    /// <summary>
    /// Adds one try to each existing slot below MISSIONCOUNT; the change reaches the cloud only on
    /// the next SaveProgress call.
    /// </summary>
    public static void AddMissionsTry()
    {
        for (int i = 0; i < MissionManager.MISSIONCOUNT; i++)
        {
            if (saveFile.missionProgress.Length > i)
            {
                saveFile.missionProgress[i].tries += 1;
            }
        }
    }

    /// <summary>
    /// Slot i gets mission i, with no length check, so missionProgress must hold at least
    /// MISSIONCOUNT entries. LoadMissions runs on every pass of the loop, and nothing is saved.
    /// </summary>
    public static void ResetMissions()
    {
        for (int i = 0; i < MissionManager.MISSIONCOUNT; i++)
        {
            saveFile.missionProgress[i].missionId = i;
            saveFile.missionProgress[i].tries = 0;
            saveFile.missionProgress[i].progress = 0f;
            MonoSingleton<MissionManager>.i.LoadMissions();
        }
    }

    /// <summary>
    /// Slots past the end of the array report 0 tries.
    /// </summary>
    public static int GetMissionTries(int id)
    {
        return saveFile.missionProgress.Length > id ? saveFile.missionProgress[id].tries : 0;
    }

    public static void SetMissionProgress(int id, float progress)
    {
        if (saveFile.missionProgress.Length > id)
        {
            saveFile.missionProgress[id].progress = progress;
        }
    }

    /// <summary>
    /// Slots past the end of the array report 0 progress.
    /// </summary>
    public static float GetMissionProgress(int id)
    {
        return saveFile.missionProgress.Length > id ? saveFile.missionProgress[id].progress : 0;
    }

    /// <summary>
    /// Returns -1 both for slots past the end and for any stored negative mission id, so callers
    /// only need to test for -1.
    /// </summary>
    public static int GetMissionID(int id)
    {
        return (saveFile.missionProgress.Length > id && saveFile.missionProgress[id].missionId > -1) ? saveFile.missionProgress[id].missionId : -1;
    }

    /// <summary>
    /// Runs after every successful cloud load, so a slot that still has legacy keys overwrites the
    /// values just loaded from the cloud. Only the ID key decides whether a slot is imported;
    /// missing progress or tries keys read as PlayerPrefs' default of 0.
    /// </summary>
    public static void ImportMissionProgressFromOldPlayerPrefs()
    {
        for (int i = 0; i < saveFile.missionProgress.Length; i++)
        {
            var prefixName = MISSIONPREFIX + i + MISSIONIDSUFFIX;

            if (PlayerPrefs.HasKey(prefixName))
            {
                Debug.LogFormat("[SaveSystem] Importing legacy mission progress from PlayerPrefs. index{0}", i);

                saveFile.missionProgress[i].missionId = PlayerPrefs.GetInt(prefixName);
                saveFile.missionProgress[i].progress = PlayerPrefs.GetFloat(MISSIONPREFIX + i + MISSIONPROGRESSSUFFIX);
                saveFile.missionProgress[i].tries = PlayerPrefs.GetInt(MISSIONPREFIX + i + MISSIONTRIESSUFFIX);

                // Deleted so each slot is imported only once, and saved so that the next load of the
                // cloud value keeps it.
                PlayerPrefs.DeleteKey(prefixName);
                PlayerPrefs.DeleteKey(MISSIONPREFIX + i + MISSIONPROGRESSSUFFIX);
                PlayerPrefs.DeleteKey(MISSIONPREFIX + i + MISSIONTRIESSUFFIX);
                SaveProgress();
            }
        }
    }

    #endregion

    //Save
    const string SAVEFILENAME = "/Dont.trip";
    /// <summary>
    /// The in-memory profile that every getter and mutator works on. LoadOldProgress, ResetProgress
    /// and LoadProgress replace it as a whole rather than editing it.
    /// </summary>
    static SaveFile _saveFile;

    /// <summary>
    /// Receives the amount passed to AddCoins, which can be negative.
    /// </summary>
    public static Action<int> onCoinsAddedEvent;
    public static Action onCoinsRemovedEvent;
    public static Action onSkinUnlockedEvent;

    /// <summary>
    /// When the field is null this logs an error but still returns null, so the caller's member
    /// access then throws.
    /// </summary>
    public static SaveFile saveFile
    {
        get
        {
            if (_saveFile == null)
            {
                Debug.LogError("[SaveSystem] saveFile accessed before LoadProgress called. This may cause cloud save bugs.");
            }

            return _saveFile;
        }
    }

    /// <summary>
    /// SAVEFILENAME already starts with a slash, so it is appended directly to the persistent data
    /// folder.
    /// </summary>
    public static string GetOldSaveFilePath()
    {
        return Application.persistentDataPath + SAVEFILENAME;
    }

    /// <summary>
    /// Initialize runs on the first read; if no avatar is flagged as the coin doubler the field
    /// stays null and Initialize runs again on every read.
    /// </summary>
    public static AvatarBaseSO coinDoubler
    {
        get
        {
            if (_coinDoubler == null)
            {
                Initialize();
            }

            return _coinDoubler;
        }
    }

    /// <summary>
    /// Both flags must be set. IsCloudDataLoaded is preset to true at startup when AutoLogin is
    /// off, so in that case initialization alone makes the cloud ready.
    /// </summary>
    public static bool IsCloudReady { get { return IsCloudInitialized && IsCloudDataLoaded; } }

    static bool IsCloudInitialized;
    static bool IsCloudDataLoaded;

    public static bool DidPromptForLogin
    {
        get
        {
            return GetBoolSetting("Belvevik.DidPromptForLogin", false);
        }
        set
        {
            SetBoolSetting("Belvevik.DidPromptForLogin", value);
        }
    }

    /// <summary>
    /// True once the AutoLogin key has been written at all, either by the sign-in change handler or
    /// by the first sign-in failure.
    /// </summary>
    public static bool HasAttemptedFirstLogin { get { return PlayerPrefs.HasKey("Belvevik.AutoLogin"); } }

    /// <summary>
    /// Stored as 0 or 1; the setter flushes PlayerPrefs at once so the value survives an abrupt
    /// exit.
    /// </summary>
    static bool AutoLogin
    {
        get
        {
            return PlayerPrefs.GetInt("Belvevik.AutoLogin", 0) != 0;
        }
        set
        {
            PlayerPrefs.SetInt("Belvevik.AutoLogin", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// The handlers are attached before Cloud.Initialize so no early event is missed.
    /// ResetProgress(false) builds an empty profile without saving, so an empty profile is not
    /// pushed to the cloud before cloud data has been read. The conflict resolver is registered
    /// before initialization so it is in place for the first cloud load.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void EarliestPossibleInitialization()
    {
        Cloud.OnInitializeComplete += CloudOnOnInitializeComplete;
        Cloud.OnCloudLoadComplete += CloudOnOnCloudLoadComplete;
        Cloud.OnNewCloudValues += CloudOnOnNewCloudValues;
        Cloud.OnSignedInChanged += CloudOnOnSignedInChanged;
        Cloud.OnSignInFailed += CloudOnOnSignInFailed;

        if (!LoadOldProgress())
        {
            ResetProgress(false);
        }

        ConflictResolver.CustomConflictResolvers.Add("PlayerProfile", MergeSaveFile);

        // On platforms other than Android, the first launch on a device always tries auto-login.
        // Later launches, and every Android launch, use the stored AutoLogin value.
        if (Application.platform != RuntimePlatform.Android && !HasAttemptedFirstLogin)
        {
            Debug.Log("[SaveSystem] CloudOnce Initializing with AutoLogin = true for first login on device");
            Cloud.Initialize(true, true, true);
        }
        else
        {
            // With AutoLogin off no cloud load is awaited, so the data flag is set up front; with
            // it on, the flag waits for CloudOnOnCloudLoadComplete.
            IsCloudDataLoaded = !AutoLogin;

            Debug.Log("[SaveSystem] CloudOnce Initializing with AutoLogin = " + AutoLogin);
            Cloud.Initialize(true, AutoLogin, true);
        }
    }

    /// <summary>
    /// A failure writes AutoLogin only before any attempt has been recorded. Writing false there
    /// also makes HasAttemptedFirstLogin true, so later launches fall into the stored-value branch.
    /// </summary>
    static void CloudOnOnSignInFailed()
    {
        Debug.Log("[SaveSystem] CloudOnce SignedIn Failed - ");

        if (!HasAttemptedFirstLogin)
        {
            AutoLogin = false;
        }
    }

    /// <summary>
    /// The sign-in state is stored as AutoLogin, so the next launch auto-logs in only if the player
    /// was signed in when this last fired.
    /// </summary>
    static void CloudOnOnSignedInChanged(bool signedIn)
    {
        Debug.Log("[SaveSystem] CloudOnce SignedIn state changed to " + signedIn);

        AutoLogin = signedIn;
    }

    /// <summary>
    /// The handler removes itself, so it runs once per app run. With an empty cloud variable the
    /// local profile, whether loaded from the old file or fresh, stays in memory unsaved.
    /// </summary>
    static void CloudOnOnInitializeComplete()
    {
        Cloud.OnInitializeComplete -= CloudOnOnInitializeComplete;

        if (string.IsNullOrEmpty(CloudVariables.PlayerProfile))
        {
            Debug.Log("[SaveSystem] CloudOnce Initialized - No CloudVariable data. Keeping unsaved empty profile.");
        }
        else
        {
            Debug.Log("[SaveSystem] CloudOnce Initialized - Importing CloudVariable data...");
            LoadProgress();
        }

        IsCloudInitialized = true;
    }

    /// <summary>
    /// The data flag is set even after a failed load, so IsCloudReady does not stay false.
    /// </summary>
    static void CloudOnOnCloudLoadComplete(bool success)
    {
        if (success)
        {
            Debug.Log("[SaveSystem] CloudOnce Cloud Load Complete - Success. Importing CloudVariable data...");
            LoadProgress();
        }
        else
        {
            Debug.LogWarning("[SaveSystem] CloudOnce Cloud Load Complete - FAILED");
        }

        IsCloudDataLoaded = true;
    }

    /// <summary>
    /// Any change reloads the whole profile, which discards in-memory changes not yet saved, such
    /// as those from SetBestDistance or SetMissionProgress.
    /// </summary>
    static void CloudOnOnNewCloudValues(string[] variables)
    {
        Debug.Log("[SaveSystem] CloudOnce got new cloud values: " + string.Join(", ", variables));

        // Invalidate Cache
        LoadProgress();
    }



    /// <summary>
    /// Picks one whole item and merges no fields. Criteria are checked in this order: tutorial
    /// finished, mission id in slot 0, best distance, unlocked shoe count, unlocked skin count,
    /// coins, with ties going to local. Example: local has finished the tutorial with slot-0
    /// mission 4, other has mission 6, so other wins even if local has more coins. Both profiles
    /// need at least one mission slot.
    /// </summary>
    static SyncableItem MergeSaveFile(SyncableItem localItem, SyncableItem otherItem)
    {
        var local = DecodeProfile(localItem.ValueString);
        var other = DecodeProfile(otherItem.ValueString);

        if (local == null && other == null)
        {
            Debug.LogErrorFormat("[SaveSystem] Both local and remote profiles are null. local({0}), remote({1})", localItem.ValueString.Replace("\n", " | "), otherItem.ValueString.Replace("\n", " | "));
            return localItem;
        }

        // A profile that fails to decode loses to one that decodes.
        if (local == null)
        {
            Debug.LogFormat("[SaveSystem] Conflict resolver selecting 'other' because 'local' is null");
            return otherItem;
        }

        if (other == null)
        {
            Debug.LogFormat("[SaveSystem] Conflict resolver selecting 'local' because 'other' is null");
            return localItem;
        }

        if (!local.finishedTutorial && other.finishedTutorial)
        {
            Debug.LogFormat("[SaveSystem] Conflict resolver selecting 'other' because of better 'finishedTutorial'");
            return otherItem;
        }
        else if (local.finishedTutorial && !other.finishedTutorial)
        {
            Debug.LogFormat("[SaveSystem] Conflict resolver selecting 'local' because of better 'finishedTutorial'");
            return localItem;
        }

        if (local.missionProgress[0].missionId < other.missionProgress[0].missionId)
        {
            Debug.LogFormat("[SaveSystem] Conflict resolver selecting 'other' because of better 'missionId'");
            return otherItem;
        }
        else if (local.missionProgress[0].missionId > other.missionProgress[0].missionId)
        {
            Debug.LogFormat("[SaveSystem] Conflict resolver selecting 'local' because of better 'missionId'");
            return localItem;
        }

        if (local.bestDistance < other.bestDistance)
        {
            Debug.LogFormat("[SaveSystem] Conflict resolver selecting 'other' because of better 'bestDistance'. other({0}), local({1})", other.bestDistance, local.bestDistance);
            return otherItem;
        }
        else if (local.bestDistance > other.bestDistance)
        {
            Debug.LogFormat("[SaveSystem] Conflict resolver selecting 'local' because of better 'bestDistance'. local({0}), other({1})", local.bestDistance, other.bestDistance);
            return localItem;
        }

        if (local.unlockedShoes.Count < other.unlockedShoes.Count)
        {
            Debug.LogFormat("[SaveSystem] Conflict resolver selecting 'other' because of better 'unlockedShoes'. other({0}), local({1})", other.unlockedShoes.Count, local.unlockedShoes.Count);
            return otherItem;
        }
        else if (local.unlockedShoes.Count > other.unlockedShoes.Count)
        {
            Debug.LogFormat("[SaveSystem] Conflict resolver selecting 'local' because of better 'unlockedShoes'. local({0}), other({1})", local.unlockedShoes.Count, other.unlockedShoes.Count);
            return localItem;
        }

        if (local.unlockedSkins.Count < other.unlockedSkins.Count)
        {
            Debug.LogFormat("[SaveSystem] Conflict resolver selecting 'other' because of better 'unlockedSkins'. other({0}), local({1})", other.unlockedSkins.Count, local.unlockedSkins.Count);
            return otherItem;
        }
        else if (local.unlockedSkins.Count > other.unlockedSkins.Count)
        {
            Debug.LogFormat("[SaveSystem] Conflict resolver selecting 'local' because of better 'unlockedSkins'. local({0}), other({1})", local.unlockedSkins.Count, other.unlockedSkins.Count);
            return localItem;
        }

        if (local.coins < other.coins)
        {
            Debug.LogFormat("[SaveSystem] Conflict resolver selecting 'other' because of better 'coins'. other({0}), local({1})", other.coins, local.coins);
            return otherItem;
        }
        else if (local.coins > other.coins)
        {
            Debug.LogFormat("[SaveSystem] Conflict resolver selecting 'local' because of better 'coins'. local({0}), other({1})", local.coins, other.coins);
            return localItem;
        }

        Debug.LogFormat("[SaveSystem] Conflict resolver selecting 'local' because ran out of criteria.");
        return localItem;
    }

    /// <summary>
    /// Requires the GameManager singleton to exist; it stores the first avatar flagged
    /// isCoinDoubler, or null when none is.
    /// </summary>
    public static void Initialize()
    {
        _coinDoubler = MonoSingleton<GameManager>.i.avatarList.avatars.FirstOrDefault(a => a.isCoinDoubler);
    }

    public static void SignIn()
    {
        Cloud.SignIn(true, null);
    }

    /// <summary>
    /// A profile that decodes replaces the in-memory one entirely, and legacy mission keys are then
    /// applied on top. A null decode leaves the current profile untouched.
    /// </summary>
    static void LoadProgress()
    {
        var profile = DecodeProfile(CloudVariables.PlayerProfile);

        if (profile != null)
        {
            _saveFile = profile;

            ImportMissionProgressFromOldPlayerPrefs();

            Debug.LogFormat("[SaveSystem] LOADED FROM CloudOnce: firstBoot({0:G}), coins({1})", new DateTime(_saveFile.firstBootAt), _saveFile.coins);
        }
        else
        {
            Debug.LogWarningFormat("[SaveSystem] LOADED FROM CloudOnce is NULL. Ignoring load and leaving local saveFile as is with: firstBoot({0:G}), coins({1})", new DateTime(_saveFile.firstBootAt), _saveFile.coins);
        }
    }

    /// <summary>
    /// Reverses SaveProgress: Base64 to text, then JSON to SaveFile. Callers treat a null result as
    /// no usable profile.
    /// </summary>
    static SaveFile DecodeProfile(string cloudVariableValue)
    {
        return JsonUtility.FromJson<SaveFile>(CloudOnceUtils.FromBase64StringToString(cloudVariableValue));
    }

    /// <summary>
    /// Writes the whole profile to the cloud variable and then saves cloud storage. The old binary
    /// file is deleted afterwards, so after the first successful save later launches no longer load
    /// it. Any exception is logged and swallowed, so callers never learn that a save failed, and
    /// the old file is then left in place.
    /// </summary>
    public static void SaveProgress()
    {
        try
        {
            Debug.LogFormat("[SaveSystem] SAVING TO CloudOnce: firstBoot({0:G}), coins({1})", new DateTime(_saveFile.firstBootAt), _saveFile.coins);
            CloudVariables.PlayerProfile = CloudOnceUtils.ToBase64String(JsonUtility.ToJson(_saveFile));
            Cloud.Storage.Save();

            var oldSavePath = GetOldSaveFilePath();
            if (File.Exists(oldSavePath))
            {
                File.Delete(oldSavePath);
            }
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
            return;
        }
    }

    /// <summary>
    /// Unity's integer Random.Range excludes the upper bound, so the amount is 50 to 99, doubled to
    /// 100 to 198 when the coin doubler shoe is unlocked; a roll of 73, for example, becomes 146.
    /// Only the amount is returned, and no coins are added.
    /// </summary>
    public static int GetGiftAmount()
    {
        int amount = UnityEngine.Random.Range(50, 100);

        if (IsCoinDoublerUnlocked())
        {
            amount *= 2;
        }

        return amount;
    }

    /// <summary>
    /// Returns 50 to 99 coins, since the upper bound is excluded.
    /// </summary>
    public static int GetMissionRewardAmount()
    {
        return UnityEngine.Random.Range(50, 100);
    }

    /// <summary>
    /// Full names of the mscorlib types the old-file binder lets through, besides generic
    /// collections.
    /// </summary>
    static readonly string[] AllowedCoreTypes =
    {
        "System.String",
        "System.Boolean",
        "System.Int32",
        "System.Int64",
        "System.Single",
        "System.Double"
    };

    /// <summary>
    /// Returning null from BindToType lets BinaryFormatter resolve the type itself. That happens
    /// for any type from SaveFile's own assembly, for mscorlib types whose names start with the
    /// generic collections namespace, and for the names listed above. Any other type throws
    /// SerializationException, which LoadOldProgress catches.
    /// </summary>
    sealed class OldSaveFileBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            var simpleName = new AssemblyName(assemblyName).Name;

            if (simpleName == typeof(SaveFile).Assembly.GetName().Name)
            {
                return null;
            }

            if (simpleName == "mscorlib" && (typeName.StartsWith("System.Collections.Generic.", StringComparison.Ordinal) || Array.IndexOf(AllowedCoreTypes, typeName) >= 0))
            {
                return null;
            }

            throw new SerializationException("Type not allowed in old save file: " + typeName);
        }
    }

    /// <summary>
    /// Returns true only when the file exists and deserializes. On any exception the error is
    /// logged, false is returned and _saveFile is not assigned. The file itself is removed later,
    /// by SaveProgress.
    /// </summary>
    public static bool LoadOldProgress()
    {
        string filepath = GetOldSaveFilePath();

        if (File.Exists(filepath))
        {
            DebugExtension.Blip("[SaveSystem] LOADING OLD PROGRESS");

            try
            {
                using (Stream openFileStream = new FileStream(filepath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    BinaryFormatter deserializer = new BinaryFormatter();
                    deserializer.Binder = new OldSaveFileBinder();
                    _saveFile = (SaveFile)deserializer.Deserialize(openFileStream);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);

                Debug.LogError("[SaveSystem] Error loading old game data, " + ex.Message);
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Builds a fresh profile stamped with the current local time and empty unlock dictionaries. By
    /// default it saves at once, which overwrites the cloud profile.
    /// </summary>
    public static void ResetProgress(bool saveImmediately = true)
    {
        Debug.Log("[SaveSystem] Reset Progress - saveImmediately = " + saveImmediately);
        _saveFile = new SaveFile();
        _saveFile.firstBootAt = DateTime.Now.Ticks;
        _saveFile.unlockedShoes = new Dictionary<string, int>();
        _saveFile.unlockedSkins = new Dictionary<string, int>();

        if (saveImmediately)
        {
            SaveProgress();
        }
    }

    /// <summary>
    /// Cloud data is deleted and the player signed out first, then a fresh profile is saved. The
    /// explicit delete also covers the old file when SaveProgress threw before removing it.
    /// </summary>
    public static void LogoutAndDeleteProgress()
    {
        Cloud.Storage.DeleteAll();
        Cloud.SignOut();

        ResetProgress(true);

        var oldSavePath = GetOldSaveFilePath();
        if (File.Exists(oldSavePath))
        {
            File.Delete(oldSavePath);
        }
    }

    /// <summary>
    /// Stored dictionary values are cast to this enum, and the unlock methods store 0, which is
    /// Unlocked. Any other stored int becomes an undeclared value that is neither Locked nor
    /// Unlocked. It then passes checks for "!= Locked" but fails checks for "== Unlocked".
    /// </summary>
    public enum LockState
    {
        Unlocked = 0,
        Locked = 2
    }

    /// <summary>
    /// Shoes are keyed by IAPid in unlockedShoes.
    /// </summary>
    public static LockState GetShoeLockState(AvatarBaseSO avatar)
    {
        if (avatar.unlockedByDefault)
        {
            return LockState.Unlocked;
        }

        // An avatar with no entry in the dictionary reports Locked.
        if (saveFile.unlockedShoes.ContainsKey(avatar.IAPid))
        {
            return (LockState)saveFile.unlockedShoes[avatar.IAPid];
        }

        return LockState.Locked;
    }

    /// <summary>
    /// A skin is unlocked if it is the default skin of a shoe unlocked by default, or is itself
    /// flagged unlocked by default; otherwise its stored state decides.
    /// </summary>
    public static LockState GetSkinLockState(SkinSO skin)
    {
        if (skin.avatar.unlockedByDefault && skin.avatar.defaultSkin == skin)
        {
            return LockState.Unlocked;
        }

        if (skin.unlockedByDefault)
        {
            return LockState.Unlocked;
        }

        if (saveFile.unlockedSkins.ContainsKey(skin.IAPid))
        {
            return (LockState)saveFile.unlockedSkins[skin.IAPid];
        }

        return LockState.Locked;
    }

    /// <summary>
    /// The default skin is unlocked with forceUnlockShoe false so UnlockSkin does not call back
    /// into UnlockShoe. That inner call saves once and this method saves again, then reports the
    /// achievement and posts one unlockShoes event.
    /// </summary>
    public static void UnlockShoe(AvatarBaseSO avatar)
    {
        UnlockSkin(avatar.defaultSkin, false);

        saveFile.unlockedShoes[avatar.IAPid] = 0;
        SaveProgress();

        AchievementsManager.ReportShoeUnlock();

        MonoSingleton<MissionManager>.i.PostEvent(MissionManager.MissionEvent.unlockShoes, 1f);
    }

    /// <summary>
    /// With forceUnlockShoe true, unlocking any skin also unlocks its shoe, when Locked, and that
    /// shoe's default skin. Each of these steps saves; the shoe and each other skin post one mission
    /// event, and a default skin, which comes with its shoe, posts none.
    /// </summary>
    public static void UnlockSkin(SkinSO skin, bool forceUnlockShoe = true)
    {
        // The skin is recorded before the shoe check. When the shoe is still Locked, UnlockShoe
        // runs the whole shoe unlock, including its own saves, before this method saves.
        saveFile.unlockedSkins[skin.IAPid] = 0;
        if (forceUnlockShoe && GetShoeLockState(skin.avatar) == LockState.Locked)
        {
            UnlockShoe(skin.avatar);
        }
        SaveProgress();

        if (onSkinUnlockedEvent != null)
        {
            onSkinUnlockedEvent();
        }


        AchievementsManager.ReportSkinUnlock();

        // The mission event posted for a skin is also unlockShoes.
        if (skin != skin.avatar.defaultSkin)
            MonoSingleton<MissionManager>.i.PostEvent(MissionManager.MissionEvent.unlockShoes, 1f);
    }

    /// <summary>
    /// A zero amount returns without saving or raising the event. Negative amounts are not
    /// rejected, so they lower the balance and still raise onCoinsAddedEvent.
    /// </summary>
    public static void AddCoins(int amount)
    {
        if (amount == 0)
            return;

        DebugExtension.Blip(amount + " coins");

        saveFile.coins += amount;

        SaveProgress();

        if (onCoinsAddedEvent != null)
        {
            onCoinsAddedEvent(amount);
        }
    }

    /// <summary>
    /// The amount is taken off the balance. No lower bound is applied.
    /// </summary>
    public static void SpendCoins(int amount)
    {
        // There is no zero check here, so every call saves, and the event carries no amount.
        DebugExtension.Blip(amount + " coins");

        saveFile.coins -= amount;
        SaveProgress();

        if (onCoinsRemovedEvent != null)
        {
            onCoinsRemovedEvent();
        }
    }

    public static int GetCoins()
    {
        return saveFile.coins;
    }

    /// <summary>
    /// Returns 0 when no gift has ever been claimed. Otherwise it returns the store's
    /// timeToFreeGift minus the seconds since the last claim, truncated toward zero. With 3600 and
    /// 1000.7 seconds passed it returns 2599; after 4000 seconds it returns -400, so negative means
    /// the gift is due. It uses the local clock.
    /// </summary>
    public static int GetTimeTillGiftInSeconds()
    {
        if (saveFile.lastGiftAt == 0)
        {
            return 0;
        }

        double timePassed = new TimeSpan(DateTime.Now.Ticks - saveFile.lastGiftAt).TotalSeconds;

        double result = MonoSingleton<GameManager>.i.settings.store.timeToFreeGift - timePassed;

        return (int)result;
    }

    /// <summary>
    /// Stamps the claim time with the local clock and saves, restarting the countdown read by
    /// GetTimeTillGiftInSeconds.
    /// </summary>
    public static void SetFreeGift()
    {
        saveFile.lastGiftAt = DateTime.Now.Ticks;
        SaveProgress();
    }

    /// <summary>
    /// Seconds from firstBootAt to now, with the fraction dropped.
    /// </summary>
    public static int GetRealTimeSinceFirstBootInSeconds()
    {
        var countedTime = DateTime.Now.Ticks - saveFile.firstBootAt;
        var span = new TimeSpan(countedTime);
        double result = span.TotalSeconds;

        return (int)result;
    }

    /// <summary>
    /// Collects every skin that is not Locked, including default-unlocked skins of shoes that are
    /// still locked. With one or zero such skins, avoid itself is returned unchanged, whatever its
    /// state. Otherwise it redraws until the pick differs from avoid, which ends because the list
    /// holds at least two distinct skins.
    /// </summary>
    public static SkinSO GetRandomUnlockedSkin(SkinSO avoid)
    {
        var skinList = new List<SkinSO>();
        for (int i = 0; i < MonoSingleton<GameManager>.i.avatarList.avatars.Length; i++)
        {
            var avatar = MonoSingleton<GameManager>.i.avatarList.avatars[i];

            for (int j = 0; j < avatar.skins.Count; j++)
            {
                if (ProgressManager.GetSkinLockState(avatar.skins[j]) != ProgressManager.LockState.Locked)
                {
                    skinList.Add(avatar.skins[j]);
                }
            }
        }

        if (skinList.Count <= 1)
        {
            return avoid;
        }

        var newSkin = skinList.GetRandom();

        while (newSkin == avoid)
        {
            newSkin = skinList.GetRandom();
        }

        return newSkin;
    }

    /// <summary>
    /// Counts this avatar's Unlocked skins whatever the shoe's own state is.
    /// </summary>
    public static int GetShoeSkinProgress(AvatarBaseSO avatar)
    {
        int skinProgress = 0;

        for (int j = 0; j < avatar.skins.Count; j++)
        {
            if (ProgressManager.GetSkinLockState(avatar.skins[j]) == ProgressManager.LockState.Unlocked)
            {
                skinProgress++;
            }
        }

        return skinProgress;
    }

    /// <summary>
    /// Skins count only when their shoe is Unlocked; unlocked skins of a locked shoe are left out.
    /// </summary>
    public static int GetSkinUnlockCount()
    {
        int progression = 0;

        for (int i = 0; i < MonoSingleton<GameManager>.i.avatarList.avatars.Length; i++)
        {
            if (ProgressManager.GetShoeLockState(MonoSingleton<GameManager>.i.avatarList.avatars[i]) == ProgressManager.LockState.Unlocked)
            {
                for (int j = 0; j < MonoSingleton<GameManager>.i.avatarList.avatars[i].skins.Count; j++)
                {
                    if (ProgressManager.GetSkinLockState(MonoSingleton<GameManager>.i.avatarList.avatars[i].skins[j]) == ProgressManager.LockState.Unlocked)
                    {
                        progression++;
                    }
                }
            }
        }

        return progression;
    }

    /// <summary>
    /// Same as GetSkinUnlockCount minus default skins. For example, an unlocked shoe with its
    /// default skin and one other skin unlocked adds 2 there and 1 here.
    /// </summary>
    public static int GetNonDefaultSkinUnlockCount()
    {
        int progression = 0;

        for (int i = 0; i < MonoSingleton<GameManager>.i.avatarList.avatars.Length; i++)
        {
            if (ProgressManager.GetShoeLockState(MonoSingleton<GameManager>.i.avatarList.avatars[i]) == ProgressManager.LockState.Unlocked)
            {
                for (int j = 0; j < MonoSingleton<GameManager>.i.avatarList.avatars[i].skins.Count; j++)
                {
                    if (ProgressManager.GetSkinLockState(MonoSingleton<GameManager>.i.avatarList.avatars[i].skins[j]) == ProgressManager.LockState.Unlocked && MonoSingleton<GameManager>.i.avatarList.avatars[i].skins[j] != MonoSingleton<GameManager>.i.avatarList.avatars[i].defaultSkin)
                    {
                        progression++;
                    }
                }
            }
        }

        return progression;
    }

    /// <summary>
    /// Counts only avatars whose stored or default state is exactly Unlocked.
    /// </summary>
    public static int GetShoeUnlockCount()
    {
        int progression = 0;

        for (int i = 0; i < MonoSingleton<GameManager>.i.avatarList.avatars.Length; i++)
        {
            if (ProgressManager.GetShoeLockState(MonoSingleton<GameManager>.i.avatarList.avatars[i]) == ProgressManager.LockState.Unlocked)
            {
                progression++;
            }
        }

        return progression;
    }

    /// <summary>
    /// Builds a pool from locked shoes that coins can unlock, one entry each, and from non-Unlocked
    /// skins of unlocked shoes that the store can unlock. Skins at index 0 to 2 get two entries.
    /// Example: shoe A locked, shoe B unlocked with locked skins at index 1 and 5 gives the pool A,
    /// B1, B1, B5.
    /// </summary>
    public static SkinSO GetRandomLockedShoeOrSkin()
    {
        var list = new List<UnityEngine.Object>();
        for (int i = 0; i < MonoSingleton<GameManager>.i.avatarList.avatars.Length; i++)
        {
            var avatar = MonoSingleton<GameManager>.i.avatarList.avatars[i];

            if (ProgressManager.GetShoeLockState(avatar) != ProgressManager.LockState.Unlocked)
            {
                if (avatar.notUnlockableThroughCoins)
                {
                    continue;
                }

                list.Add(avatar);
            }
            else
            {
                for (int j = 0; j < avatar.skins.Count; j++)
                {
                    if (ProgressManager.GetSkinLockState(avatar.skins[j]) != ProgressManager.LockState.Unlocked)
                    {
                        if (avatar.skins[j].notUnlockableThroughStore)
                        {
                            continue;
                        }

                        list.Add(avatar.skins[j]);

                        if (j < 3)
                        {
                            list.Add(avatar.skins[j]);
                        }
                    }
                }
            }
        }

        var picked = list.GetRandom();

        if (picked is SkinSO)
        {
            return picked as SkinSO;
        }
        else if (picked is AvatarBaseSO)
        {
            // A picked shoe is returned as its first skin in the list, not through its defaultSkin
            // field.
            return (picked as AvatarBaseSO).skins[0];
        }

        return null;
    }

    public static int GetBestDistance()
    {
        return saveFile.bestDistance;
    }

    /// <summary>
    /// Keeps the larger of the new and stored distance; nothing is saved here.
    /// </summary>
    public static void SetBestDistance(int bestDistance)
    {
        saveFile.bestDistance = Mathf.Max(bestDistance, saveFile.bestDistance);
    }

    /// <summary>
    /// Counted once on the first call and cached. A total of 0 is never cached, so it is recounted
    /// on every call.
    /// </summary>
    private static int _totalAmountOfSkins;
    public static int GetTotalAmountOfSkins()
    {
        if (_totalAmountOfSkins == 0)
        {
            for (int i = 0; i < MonoSingleton<GameManager>.i.avatarList.avatars.Length; i++)
            {
                _totalAmountOfSkins += MonoSingleton<GameManager>.i.avatarList.avatars[i].skins.Count;
            }
        }
        return _totalAmountOfSkins;
    }

    /// <summary>
    /// The day number is whole days since the DateTime origin on the local clock, and it is stored
    /// before comparing. Same day or first ever gives 0. A next day adds one to the counter, and 5
    /// wraps to 1. Example: last day 738000, today 738001, counter 3 gives 4. A gap of two or more
    /// days, or a clock moved back, gives 1. Every call saves.
    /// </summary>
    public static int GetAndSetDailyReward()
    {
        int today = new TimeSpan(DateTime.Now.Ticks).Days;

        int rewardDay = 0;

        int lastDayPlayed = saveFile.dailyRewardLastDayPlayed;

        saveFile.dailyRewardLastDayPlayed = today;

        int diff = today - lastDayPlayed;
        if (diff == 0 || lastDayPlayed == 0) // The player did the daily reward already today or the player only ever played once.
        {
            rewardDay = 0;
        }
        else if (diff == 1) // The player played yesterday and will now get his next day reward. 
        {
            saveFile.dailyRewardLastDayCounter++;
            if (saveFile.dailyRewardLastDayCounter > 5)
            {
                saveFile.dailyRewardLastDayCounter = 1;
            }
            rewardDay = saveFile.dailyRewardLastDayCounter;
        }
        else  // The player last played two or more days ago and resets to day 1.
        {
            saveFile.dailyRewardLastDayCounter = 1;
            rewardDay = 1;
        }

        SaveProgress();

        return rewardDay;
    }

#region Player Preferences
    /*--------------------------------------------------------------------
	PLAYER PREFERENCES
	--------------------------------------------------------------------*/

    //TAGS
    const string SETTINGS_CPU = "SETTINGS_CPU";
    const string SETTINGS_SHADOWS = "SETTINGS_SHADOWS";

    const string SETTINGS_MUTEMUSIC = "SETTINGS_MUTEMUSIC";
    const string SETTINGS_MUTESFX = "SETTINGS_MUTESFX";

    const string SETTINGS_COMPASS = "SETTINGS_COMPASS";
    const string SETTINGS_REMINDERS = "SETTINGS_REMINDERS";
    const string SETTINGS_VIBRATIONS = "SETTINGS_VIBRATIONS";
    const string SETTINGS_ORIENTATION = "SETTINGS_ORIENTATION";
    const string LAST_AD_WATCHED = "LAST_AD_WATCHED";
    const string AD_BASELINE = "AD_BASELINE";
    const string TIME_SINCE_START = "TIME_SINCE_START";
    const string TIME_SINCE_AD = "TIME_SINCE_AD";

    //CTA TAGS
    const string FOLLOWTRIPPYPRESSED = "FOLLOWTRIPPYPRESSED";
    const string RATECTAPRESSED = "RATECTAPRESSED";

    const string SETTINGS_SHUFFLE = "SETTINGS_SHUFFLE";

    const string SETTINGS_GAMESPLAYED = "SETTINGS_GAMESPLAYED";

    const string SETTINGS_INTERSTITIALSSHOWN = "SETTINGS_INTERSTITIALSSHOWN";

    /// <summary>
    /// Counts games in this run only; it starts at 0 on each launch and is never stored.
    /// </summary>
    static int _gamesPlayedThisSession = 0;

    #region Accessors
    /*--------------------------------------------------------------------
	SETTINGS ACCESSORS
	--------------------------------------------------------------------*/

    //Compass
    public static void SetCompassSetting(bool value)
    {
        SetBoolSetting(SETTINGS_COMPASS, value);
    }

    public static bool GetCompassSetting()
    {
        return GetBoolSetting(SETTINGS_COMPASS, false);
    }

    public static void ResetCompassSetting()
    {
        SetBoolSetting(SETTINGS_COMPASS, false);
    }

    //Shadows
    public static void SetShadowsSetting(bool value)
    {
        SetBoolSetting(SETTINGS_SHADOWS, value);
    }

    public static bool GetShadowsSetting()
    {
        return GetBoolSetting(SETTINGS_SHADOWS, false);
    }

    public static void ResetShadowSetting()
    {
        SetBoolSetting(SETTINGS_SHADOWS, false);
    }

    //CPU Vision
    public static void SetCPUSetting(bool value)
    {
        SetBoolSetting(SETTINGS_CPU, value);
    }

    public static bool GetCPUSetting()
    {
        return GetBoolSetting(SETTINGS_CPU, false);
    }

    public static void ResetCPUSetting()
    {
        SetBoolSetting(SETTINGS_CPU, false);
    }

    //Music
    public static void SetMusicSetting(bool value)
    {
        SetBoolSetting(SETTINGS_MUTEMUSIC, value);
    }

    public static bool GetMusicSetting()
    {
        return GetBoolSetting(SETTINGS_MUTEMUSIC, false);
    }

    public static void ResetMusicSetting()
    {
        SetBoolSetting(SETTINGS_MUTEMUSIC, false);
    }

    //SFX
    public static void SetSFXSetting(bool value)
    {
        SetBoolSetting(SETTINGS_MUTESFX, value);
    }

    public static bool GetSFXSetting()
    {
        return GetBoolSetting(SETTINGS_MUTESFX, false);
    }

    public static void ResetSFXSetting()
    {
        SetBoolSetting(SETTINGS_MUTESFX, false);
    }

    //Reminders
    public static void SetRemindersSetting(bool value)
    {
        SetBoolSetting(SETTINGS_REMINDERS, value);
    }

    public static bool GetRemindersSetting()
    {
        return GetBoolSetting(SETTINGS_REMINDERS, false);
    }

    public static void ResetRemindersSetting()
    {
        SetBoolSetting(SETTINGS_REMINDERS, false);
    }

    //Vibration
    public static void SetHapticsDisabledSetting(bool value)
    {
        SetBoolSetting(SETTINGS_VIBRATIONS, value);
    }

    public static bool GetHapticsDisabledSetting()
    {
        return GetBoolSetting(SETTINGS_VIBRATIONS, false);
    }

    public static void ResetHapticsDisabledSetting()
    {
        SetBoolSetting(SETTINGS_VIBRATIONS, false);
    }

    //Orientation Disabled
    public static void SetOrientationSetting(bool value)
    {
        SetBoolSetting(SETTINGS_ORIENTATION, value);
    }

    public static bool GetOrientationSetting()
    {
        return GetBoolSetting(SETTINGS_ORIENTATION, false);
    }

    public static void ResetOrientationSetting()
    {
        SetBoolSetting(SETTINGS_ORIENTATION, false);
    }


    public static void SetAdBaseline(float value)
    {
        SetFloatSetting(AD_BASELINE, value);
    }

    /// <summary>
    /// The default comes from the store's minDistanceForContinue, and GetFloatSetting writes it on
    /// the first read. Devices that have read it keep that value even if the setting changes later.
    /// </summary>
    public static float GetAdBaseline()
    {
        return GetFloatSetting(AD_BASELINE, MonoSingleton<GameManager>.i.settings.store.minDistanceForContinue);
    }

    public static void SetCummulativeTimeSinceStart(float value)
    {
        SetFloatSetting(TIME_SINCE_START, value);
    }

    public static float GetCummulativeTimeSinceStart()
    {
        return GetFloatSetting(TIME_SINCE_START, 0);
    }

    public static void SetCummulativeTimeSinceLastAd(float value)
    {
        SetFloatSetting(TIME_SINCE_AD, value);
    }

    public static float GetCummulativeTimeSinceLastAd()
    {
        return GetFloatSetting(TIME_SINCE_AD, 0);
    }

    //CTA Follow Trippy

    public static void SetCTAFollowTrippyPressed(bool value)
    {
        SetBoolSetting(FOLLOWTRIPPYPRESSED, value);
    }

    public static bool GetCTAFollowTrippyPressed()
    {
        return GetBoolSetting(FOLLOWTRIPPYPRESSED, false);
    }

    //CTA Rate

    public static void SetCTARatePressed(bool value)
    {
        SetBoolSetting(RATECTAPRESSED, value);
    }

    public static bool GetCTARatePressed()
    {
        return GetBoolSetting(RATECTAPRESSED, false);
    }

    // Shuffle

    public static void SetShuffleSetting(bool value)
    {
        SetBoolSetting(SETTINGS_SHUFFLE, value);
    }

    public static bool GetShuffleSetting()
    {
        return GetBoolSetting(SETTINGS_SHUFFLE, false);
    }

    public static void ResetShuffleSetting()
    {
        SetBoolSetting(SETTINGS_SHUFFLE, false);
    }

    // Games Played
    public static void IncreaseGamesPlayed()
    {
        // Read-modify-write of the stored count, with no PlayerPrefs.Save call, unlike AutoLogin.
        SetIntSetting(SETTINGS_GAMESPLAYED, GetGamesPlayed() + 1);

        _gamesPlayedThisSession++;
    }

    public static int GetGamesPlayed()
    {
        return GetIntSetting(SETTINGS_GAMESPLAYED, 0);
    }

    public static int GetGamesPlayedThisSession()
    {
        return _gamesPlayedThisSession;
    }

    // Interstitials played
    public static void IncreaseInterstitialsShown()
    {
        SetIntSetting(SETTINGS_INTERSTITIALSSHOWN, GetInterstitialsShown() + 1);
    }

    public static int GetInterstitialsShown()
    {
        return GetIntSetting(SETTINGS_INTERSTITIALSSHOWN, 0);
    }

    #endregion Accessors

    #region Implementation
    /*--------------------------------------------------------------------
	SETTINGS IMPLEMENTATION
	--------------------------------------------------------------------*/

    static void SetFloatSetting(string tag, float value)
    {
        PlayerPrefs.SetFloat(tag, value);
    }

    /// <summary>
    /// A missing key is written with the default first, so the first read fixes the default for
    /// later reads.
    /// </summary>
    static float GetFloatSetting(string tag, float defaultValue)
    {
        if (!PlayerPrefs.HasKey(tag))
        {
            SetFloatSetting(tag, defaultValue);
        }
        return PlayerPrefs.GetFloat(tag, defaultValue);
    }

    static void SetIntSetting(string tag, int value)
    {
        PlayerPrefs.SetInt(tag, value);
    }

    static int GetIntSetting(string tag, int defaultValue)
    {
        if (!PlayerPrefs.HasKey(tag))
        {
            SetIntSetting(tag, defaultValue);
        }
        return PlayerPrefs.GetInt(tag, defaultValue);
    }

    static void SetBoolSetting(string tag, bool value)
    {
        PlayerPrefs.SetInt(tag, value ? 1 : 0);
    }

    /// <summary>
    /// The stored int is compared with 1, so any other stored number reads as false.
    /// </summary>
    static bool GetBoolSetting(string tag, bool defaultValue)
    {
        if (!PlayerPrefs.HasKey(tag))
        {
            SetBoolSetting(tag, defaultValue);
        }
        return PlayerPrefs.GetInt(tag) == 1;
    }

    /// <summary>
    /// Clears every PlayerPrefs key: settings, AutoLogin, legacy mission keys and the shoe and skin
    /// selections. The cloud profile is not touched.
    /// </summary>
    public static void ResetAll()
    {
        PlayerPrefs.DeleteAll();
    }
#endregion Implementation
#endregion Player Preferences

    //CURRENT SHOE
    const string CURRENTSHOEPREFIX = "CURRENTSHOE_";
    /// <summary>
    /// CURRENTSHOEPREFIX is used alone as the key. Skin preferences append the avatar's index,
    /// giving keys such as "SKIN_3".
    /// </summary>
    const string SKINPREFERENCEPREFIX = "SKIN_";
    /// <summary>
    /// Filled by SetShoe and returned by GetShoe ahead of PlayerPrefs for the rest of the run.
    /// </summary>
    static AvatarBaseSO _cachedShoe;
    public static Action onShoeChangedEvent;
    public static AvatarBaseSO _coinDoubler;
    static SkinSO _cachedShareShoe;

    /// <summary>
    /// Calls for a Locked shoe are ignored. The shoe is stored by its index in the avatar list, so
    /// reordering that list changes which shoe a saved index points to.
    /// </summary>
    public static void SetShoe(AvatarBaseSO avatar)
    {
        if (ProgressManager.GetShoeLockState(avatar) == LockState.Locked)
        {
            return;
        }

        int index = MonoSingleton<GameManager>.i.avatarList.avatars.IndexOf(avatar);

        PlayerPrefs.SetInt(CURRENTSHOEPREFIX, index);

        _cachedShoe = avatar;

        if (onShoeChangedEvent != null)
        {
            onShoeChangedEvent();
        }
    }

    /// <summary>
    /// Falls back to the first avatar when nothing is stored. The loaded shoe is not cached, and
    /// its lock state is not checked.
    /// </summary>
    public static AvatarBaseSO GetShoe()
    {
        if (_cachedShoe != null)
        {
            return _cachedShoe;
        }

        int index = 0;
        if (PlayerPrefs.HasKey(CURRENTSHOEPREFIX))
        {
            index = PlayerPrefs.GetInt(CURRENTSHOEPREFIX);
        }
        return MonoSingleton<GameManager>.i.avatarList.avatars[index];
    }

    // PREFERRED SHOE SKIN
    public static void SetShoePreferredSkin(AvatarBaseSO avatar, SkinSO skin)
    {
        if (GetShoeLockState(avatar) == LockState.Locked)
        {
            return;
        }
        else if (GetSkinLockState(skin) == LockState.Locked)
        {
            return;
        }

        int avatarIndex = MonoSingleton<GameManager>.i.avatarList.avatars.IndexOf(avatar);
        int skinIndex = avatar.skins.IndexOf(skin);

        PlayerPrefs.SetInt(SKINPREFERENCEPREFIX + avatarIndex, skinIndex);
    }

    /// <summary>
    /// Without a stored preference index 0 is used, so the first skin in the list is returned; an
    /// index past the end of the list gives null.
    /// </summary>
    public static SkinSO GetPreferredShoeSkin(AvatarBaseSO avatar)
    {
        int avatarIndex = MonoSingleton<GameManager>.i.avatarList.avatars.IndexOf(avatar);

        int skinIndex = 0;
        string key = SKINPREFERENCEPREFIX + avatarIndex;

        if (PlayerPrefs.HasKey(key))
        {
            skinIndex = PlayerPrefs.GetInt(key);
        }

        if (skinIndex >= avatar.skins.Count)
        {
            return null;
        }

        var skin = avatar.skins[skinIndex];

        return skin;
    }

    public static bool IsCoinDoublerUnlocked()
    {
        // Goes through the coinDoubler property, which finds the coin doubler shoe on first use.
        return GetShoeLockState(coinDoubler) == LockState.Unlocked;
    }

    /// <summary>
    /// Needs an avatar flagged isDailyRewardSecret. While that shoe is not Unlocked, its default
    /// skin is unlocked, and UnlockSkin's shoe check then unlocks the shoe too. Once the shoe is
    /// Unlocked, the first Locked skin in list order is unlocked. Null means everything is unlocked
    /// already.
    /// </summary>
    public static SkinSO GetAndUnlockDailyRewardSecretShoe()
    {
        var avatar = MonoSingleton<GameManager>.i.avatarList.avatars.FirstOrDefault(a => a.isDailyRewardSecret);

        SkinSO skin = null;

        if (GetShoeLockState(avatar) == LockState.Unlocked)
        {
            for (int i = 0; i < avatar.skins.Count; i++)
            {
                if (GetSkinLockState(avatar.skins[i]) == LockState.Locked)
                {
                    skin = avatar.skins[i];
                    break;
                }
            }
        }
        else
        {
            skin = avatar.defaultSkin;
        }

        if (skin == null)
        {
            return null;
        }

        UnlockSkin(skin);

        return skin;
    }

    /// <summary>
    /// Gives true in the same cases where GetAndUnlockDailyRewardSecretShoe would unlock something.
    /// </summary>
    public static bool ShouldShowSecretShoe()
    {
        var avatar = MonoSingleton<GameManager>.i.avatarList.avatars.FirstOrDefault(a => a.isDailyRewardSecret);

        bool showSecretShoe = false;

        if (GetShoeLockState(avatar) == LockState.Unlocked)
        {
            for (int i = 0; i < avatar.skins.Count; i++)
            {
                if (GetSkinLockState(avatar.skins[i]) == LockState.Locked)
                {
                    showSecretShoe = true;
                }
            }
        }
        else
        {
            showSecretShoe = true;
        }

        return showSecretShoe;
    }

    /// <summary>
    /// Caches the default skin of the first avatar flagged isUnlockedBySocial. It returns that skin
    /// while it is Locked and null once it is unlocked.
    /// </summary>
    public static SkinSO GetShareShoe()
    {
        if (_cachedShareShoe == null)
        {
            _cachedShareShoe = MonoSingleton<GameManager>.i.avatarList.avatars.FirstOrDefault(a => a.isUnlockedBySocial).defaultSkin;
        }

        if (GetSkinLockState(_cachedShareShoe) == LockState.Locked)
        {
            return _cachedShareShoe;
        }

        return null;
    }

    /// <summary>
    /// Level 0 gives null. Example for level 3: if the first avatar with unlocksAtLevel 3 is still
    /// Locked, its default skin is returned. Otherwise a Locked skin with unlocksAtLevel 3 is
    /// returned, looked up only in the first avatar with a positive unlock level.
    /// </summary>
    public static SkinSO GetMissionLevelSkin(int missionLevel)
    {
        if (missionLevel == 0)
        {
            return null;
        }

        // Return only the default skin if the shoe is still locked. You'll have to buy the shoe for the specific skin.

        var avatar = MonoSingleton<GameManager>.i.avatarList.avatars.FirstOrDefault(a => a.unlocksAtLevel == missionLevel);
        if (avatar != null && ProgressManager.GetShoeLockState(avatar) == LockState.Locked)
        {
            return avatar.defaultSkin;
        }

        // Take the first shoe with a valid unlock level and find a skin that unlocks on this level

        avatar = MonoSingleton<GameManager>.i.avatarList.avatars.FirstOrDefault(a => a.unlocksAtLevel > 0);

        if (avatar != null)
        {
            var skin = avatar.skins.FirstOrDefault(s => s.unlocksAtLevel == missionLevel);
            if (skin != null && ProgressManager.GetSkinLockState(skin) == LockState.Locked)
            {
                return skin;
            }
        }

        return null;
    }
}
