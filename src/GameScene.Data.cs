using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The game's data, read from src/Resources: the settings (one JSON object), and the avatars, skins,
/// missions and mascot entries (one JSON object a line: the asset's own fields, plus the names of the
/// assets it refers to, which JsonUtility leaves out).
/// </summary>
public static partial class GameScene
{
    [Serializable]
    class Row
    {
        public string name, avatar, other;
        public bool sticker;
        public string[] obstacles, interactables, big;
    }

    internal static TextAsset roundedPhones, notchPhones;

    static string Read(string file)
    {
        return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", file));
    }

    static List<(T so, Row row)> Rows<T>(string file) where T : ScriptableObject
    {
        var rows = new List<(T, Row)>();
        foreach (var line in Read(file).Split('\n').Where(l => l.Trim() != ""))
        {
            var so = ScriptableObject.CreateInstance<T>();
            JsonUtility.FromJsonOverwrite(line, so);
            rows.Add((so, JsonUtility.FromJson<Row>(line)));
        }
        return rows;
    }

    static SettingsSO LoadSettings()
    {
        var settings = ScriptableObject.CreateInstance<SettingsSO>();
        settings.name = "Settings";
        JsonUtility.FromJsonOverwrite(Read("Settings.json"), settings);
        return settings;
    }

    // Each avatar gets its own shoe model, soundtrack and post-processing profile, the floor of its hazard
    // (the space hazard also a camera material), and the obstacle prefabs its row names.
    static AvatarListSO LoadAvatars()
    {
        var skins = Rows<SkinSO>("Skins.jsonl");
        var list = ScriptableObject.CreateInstance<AvatarListSO>();
        list.name = "Avatar List";
        var avatars = Rows<AvatarBaseSO>("Avatars.jsonl");
        list.avatars = avatars.Select(r => r.so).ToArray();
        foreach (var (a, row) in avatars)
        {
            int hazard = (int)a.fireType;
            a.name = a.dataName;
            a.leftShoePrefab = ShoePrefab(a.dataName, row.sticker);
            a.leftFootprintPrefab = footprintPrefab;
            a.floorPrefab = floorPrefabs[hazard];
            a.postProcessing = ScriptableObject.CreateInstance<UnityEngine.PostProcessing.PostProcessingProfile>();
            a.postProcessing.name = a.dataName + " Profile";
            a.postProcessingMaterial = hazard == (int)FireManager.FireTypes.space ? Mat("Space Effect", Color.black) : null;
            a.soundtrack = Clip(a.dataName + " Soundtrack", 90f);
            a.customObstacles = Pieces(row.obstacles);
            a.customInteractables = Pieces(row.interactables);
            a.customObstaclesBig = Pieces(row.big);
            a.skins = new List<SkinSO>();
            foreach (var (skin, _) in skins.Where(s => s.row.avatar == a.dataName))
            {
                skin.name = skin.IAPid;
                for (int i = 0; i < skin.materials.Length; i++) skin.materials[i].material = Mat(skin.IAPid, skin.materials[i].color);
                skin.avatar = a;
                a.AddSkin(skin);
            }
        }
        foreach (var (skin, row) in skins.Where(s => s.row.other != null))
        {
            skin.otherFootSkin = skins.First(s => s.so.IAPid == row.other).so;
        }
        return list;
    }

    static List<Obstacle> Pieces(string[] names)
    {
        return (names ?? new string[0]).Select(n => obstaclePrefabs[n]).ToList();
    }

    static MissionListSO LoadMissions()
    {
        var list = ScriptableObject.CreateInstance<MissionListSO>();
        list.name = "Mission List";
        list.missions = Rows<MissionSO>("Missions.jsonl").Select(r => r.so).ToArray();
        return list;
    }

    // The assets found by name: the mascot entries (MascotteManager keys them by name: death.fire, ...),
    // the two font materials that the font terms translate to, and the phone lists.
    static void LoadAssets()
    {
        foreach (var (entry, row) in Rows<MascotteEntrySO>("Mascot.jsonl"))
        {
            entry.name = row.name;
            Resources.Register("Mascotte/" + entry.name, entry);
        }
        Resources.Register("Fonts/Default", Mat("Font Default", Color.white));
        Resources.Register("Fonts/Black", Mat("Font Black", Color.black));
        roundedPhones = new TextAsset(Read("RoundedPhones.txt")) { name = "RoundedPhones" };
        notchPhones = new TextAsset(Read("NotchPhones.txt")) { name = "NotchPhones" };
    }
}
