using System;
using System.Collections.Generic;
using DataTableDefine;
using Newtonsoft.Json;

/// <summary>
/// Holds every data table, read from the JSON files under Resources/json, and answers the
/// lookups of the scripts. A table whose file was never loaded stays empty.
/// </summary>
public class DataTableManager
{
    private static DataTableManager _Instance;

    /// <summary>
    /// The one manager, created on first use.
    /// </summary>
    public static DataTableManager Instance
    {
        get
        {
            if (_Instance == null)
                _Instance = new DataTableManager();
            return _Instance;
        }
    }

    /// <summary>Nature abilities are the skills with IDs 80000-89999.</summary>
    const uint NATURE_ABILITY_ID_MIN = 80000;
    const uint NATURE_ABILITY_ID_MAX = 89999;

    #region Tables

    /// <summary>
    /// The rows of one table in file order, indexed by ID (a repeated ID keeps its last row).
    /// </summary>
    private class Table<T> where T : class
    {
        public List<T> Rows = new List<T>();
        public Dictionary<uint, T> ByID = new Dictionary<uint, T>();
        readonly Func<T, uint> Key;

        public Table(Func<T, uint> key)
        {
            Key = key;
        }

        /// <summary>
        /// Replaces the rows with the JSON array of rows.
        /// </summary>
        public void Load(string json)
        {
            Rows = JsonConvert.DeserializeObject<List<T>>(json) ?? new List<T>();
            ByID = new Dictionary<uint, T>();
            for (int i = 0; i < Rows.Count; i++)
            {
                ByID[Key(Rows[i])] = Rows[i];
            }
        }

        /// <summary>
        /// The row of that ID, or null.
        /// </summary>
        public T Get(uint id)
        {
            T row;
            ByID.TryGetValue(id, out row);
            return row;
        }
    }

    Table<StringData> Strings = new Table<StringData>(x => x.ID);
    Table<MonsterData> Monsters = new Table<MonsterData>(x => x.ID);
    Table<SkillData> Skills = new Table<SkillData>(x => x.ID);
    Table<ItemData> Items = new Table<ItemData>(x => x.ID);
    Table<StageData> Stages = new Table<StageData>(x => x.ID);
    Table<CampData> Camps = new Table<CampData>(x => x.ID);
    Table<MapData> Maps = new Table<MapData>(x => x.ID);
    Table<TileData> Tiles = new Table<TileData>(x => x.ID);
    Table<CampMapData> CampMaps = new Table<CampMapData>(x => x.ID);
    Table<WorldMapData> WorldMaps = new Table<WorldMapData>(x => x.ID);
    Table<StoreData> Stores = new Table<StoreData>(x => (uint)x.ID);
    Table<TalentData> Talents = new Table<TalentData>(x => x.ID);
    Table<MissionData> Missions = new Table<MissionData>(x => x.ID);
    Table<UrgentMissionData> UrgentMissions = new Table<UrgentMissionData>(x => x.ID);
    Table<EffectsData> Effects = new Table<EffectsData>(x => x.ID);
    Table<DisplayData> Displays = new Table<DisplayData>(x => x.ID);

    /// <summary>Camp map tiles grouped by LocalMapID, in file order.</summary>
    Dictionary<uint, List<CampMapData>> LocalMapTiles = new Dictionary<uint, List<CampMapData>>();

    /// <summary>
    /// Parses one table file (a JSON array of rows) into its table, replacing the rows it had.
    /// </summary>
    public void LoadIntoTable(EnumDataTables table, string json)
    {
        switch (table)
        {
            case EnumDataTables.StringData:
                Strings.Load(json);
                break;
            case EnumDataTables.MonsterData:
                Monsters.Load(json);
                break;
            case EnumDataTables.SkillData:
                Skills.Load(json);
                break;
            case EnumDataTables.ItemData:
                Items.Load(json);
                break;
            case EnumDataTables.StageData:
                Stages.Load(json);
                break;
            case EnumDataTables.CampData:
                Camps.Load(json);
                break;
            case EnumDataTables.MapData:
                Maps.Load(json);
                break;
            case EnumDataTables.TileData:
                Tiles.Load(json);
                break;
            case EnumDataTables.CampMapData:
                CampMaps.Load(json);
                LocalMapTiles = new Dictionary<uint, List<CampMapData>>();
                for (int i = 0; i < CampMaps.Rows.Count; i++)
                {
                    CampMapData row = CampMaps.Rows[i];
                    if (!LocalMapTiles.ContainsKey(row.LocalMapID))
                        LocalMapTiles.Add(row.LocalMapID, new List<CampMapData>());
                    LocalMapTiles[row.LocalMapID].Add(row);
                }
                break;
            case EnumDataTables.WorldMapData:
                WorldMaps.Load(json);
                break;
            case EnumDataTables.StoreData:
                Stores.Load(json);
                break;
            case EnumDataTables.TalentData:
                Talents.Load(json);
                break;
            case EnumDataTables.MissionData:
                Missions.Load(json);
                break;
            case EnumDataTables.UrgentMissionData:
                UrgentMissions.Load(json);
                break;
            case EnumDataTables.EffectsData:
                Effects.Load(json);
                break;
            case EnumDataTables.DisplayData:
                Displays.Load(json);
                break;
        }
    }

    #endregion

    #region Strings

    /// <summary>
    /// Text of a string ID in the current language (GameSetting.Language 0 is Chinese, any other
    /// English); an unknown ID gives an empty string.
    /// </summary>
    public static string GetTableString(uint id)
    {
        StringData row = Instance.Strings.Get(id);
        if (row == null)
            return string.Empty;

        string text = GameSetting.Language == 0 ? row.Chinese : row.English;
        return text ?? string.Empty;
    }

    #endregion

    #region Monsters

    /// <summary>
    /// An unknown ID gives an empty row (ID 0), which callers test for.
    /// </summary>
    public static MonsterData GetMonsterData(uint id)
    {
        return Instance.Monsters.Get(id) ?? new MonsterData();
    }

    /// <summary>
    /// A random monster of that movement type, rarity and occupation roll, or null if there is
    /// none.
    /// </summary>
    public static MonsterData GetEatMonsterMoveType(int moveType, int rare, int occupation)
    {
        return GetEatMonster(x => x.MoveType == moveType, rare, occupation);
    }

    /// <summary>
    /// A random monster of that body size (1-3), rarity and occupation roll, or null.
    /// </summary>
    public static MonsterData GetEatMonsterBodyType(int bodyType, int rare, int occupation)
    {
        return GetEatMonster(x => x.BodType == bodyType, rare, occupation);
    }

    /// <summary>
    /// A random monster of that attribute, rarity and occupation roll, or null.
    /// </summary>
    public static MonsterData GetEatMonsterAttribute(int attribute, int rare, int occupation)
    {
        return GetEatMonster(x => x.Attribute == attribute, rare, occupation);
    }

    /// <summary>
    /// Picks at random among the monsters with the trait, the rarity (1-5) and the occupation. The
    /// occupation roll is 0-based, so roll 0 is occupation 1.
    /// </summary>
    static MonsterData GetEatMonster(Predicate<MonsterData> trait, int rare, int occupation)
    {
        List<MonsterData> rows = Instance.Monsters.Rows;
        List<MonsterData> found = new List<MonsterData>();
        for (int i = 0; i < rows.Count; i++)
        {
            if (trait(rows[i]) && rows[i].Rare == rare && rows[i].Occupation == occupation + 1)
                found.Add(rows[i]);
        }

        if (found.Count == 0)
            return null;
        return found[UnityEngine.Random.Range(0, found.Count)];
    }

    #endregion

    #region Skills

    /// <summary>
    /// The skill row; an empty row (ID 0) for an unknown ID, as a monster without a skill (0) has.
    /// </summary>
    public static SkillData GetSkillData(uint id)
    {
        return Instance.Skills.Get(id) ?? new SkillData();
    }

    /// <summary>
    /// A random nature ability (skill IDs 80000-89999) of that rarity; an empty row (ID 0) if
    /// there is none.
    /// </summary>
    public static SkillData GetRandomNaturalAbility(int rare)
    {
        List<SkillData> rows = Instance.Skills.Rows;
        List<SkillData> found = new List<SkillData>();
        for (int i = 0; i < rows.Count; i++)
        {
            if (rows[i].ID >= NATURE_ABILITY_ID_MIN && rows[i].ID <= NATURE_ABILITY_ID_MAX && rows[i].Rare == rare)
                found.Add(rows[i]);
        }

        if (found.Count == 0)
            return new SkillData();
        return found[UnityEngine.Random.Range(0, found.Count)];
    }

    public static EffectsData GetEffectsData(uint id)
    {
        return Instance.Effects.Get(id) ?? new EffectsData();
    }

    /// <summary>
    /// An unknown ID (0 for none) gives an empty row, whose particles are 0.
    /// </summary>
    public static DisplayData GetDisplayData(uint id)
    {
        return Instance.Displays.Get(id) ?? new DisplayData();
    }

    #endregion

    #region Items

    /// <summary>
    /// The item row, or null for an unknown ID.
    /// </summary>
    public static ItemData GetItemData(uint id)
    {
        return Instance.Items.Get(id);
    }

    /// <summary>
    /// Count items picked at random (repeats allowed) among the items of that rarity; empty if
    /// there is none.
    /// </summary>
    public static List<ItemData> GetItemFromRare(int rare, int count)
    {
        List<ItemData> rows = Instance.Items.Rows;
        List<ItemData> found = new List<ItemData>();
        for (int i = 0; i < rows.Count; i++)
        {
            if (rows[i].Rare == rare)
                found.Add(rows[i]);
        }

        List<ItemData> result = new List<ItemData>();
        if (found.Count == 0)
            return result;

        for (int i = 0; i < count; i++)
        {
            result.Add(found[UnityEngine.Random.Range(0, found.Count)]);
        }
        return result;
    }

    #endregion

    #region Stages and maps

    /// <summary>
    /// The stage row, or null for an unknown ID.
    /// </summary>
    public static StageData GetStageData(uint id)
    {
        return Instance.Stages.Get(id);
    }

    /// <summary>
    /// Same, for the int area IDs of GameMain.
    /// </summary>
    public static StageData GetStageData(int id)
    {
        return GetStageData((uint)id);
    }

    /// <summary>
    /// The last row of the stage table; an empty row (ID 0) when the table is empty.
    /// </summary>
    public static StageData GetLastStage()
    {
        List<StageData> rows = Instance.Stages.Rows;
        if (rows.Count == 0)
            return new StageData();
        return rows[rows.Count - 1];
    }

    /// <summary>
    /// The world row; an empty row for an unknown ID.
    /// </summary>
    public static WorldMapData GetWorldMapData(uint id)
    {
        return Instance.WorldMaps.Get(id) ?? new WorldMapData();
    }

    /// <summary>
    /// The tiles of a camp map in table order (row by row), or null when the map has none.
    /// </summary>
    public static List<CampMapData> GetLocalMapTiles(uint localMapID)
    {
        List<CampMapData> tiles;
        if (!Instance.LocalMapTiles.TryGetValue(localMapID, out tiles))
            return null;
        return new List<CampMapData>(tiles);
    }

    /// <summary>
    /// The camp (battle) row, or null for an unknown ID.
    /// </summary>
    public static CampData GetCampData(uint id)
    {
        return Instance.Camps.Get(id);
    }

    /// <summary>
    /// The battle map row, or null for an unknown ID.
    /// </summary>
    public static MapData GetMapData(uint id)
    {
        return Instance.Maps.Get(id);
    }

    /// <summary>
    /// The battle tile row; an empty row for an unknown ID.
    /// </summary>
    public static TileData GetTileData(uint id)
    {
        return Instance.Tiles.Get(id) ?? new TileData();
    }

    #endregion

    #region Stores, talents and missions

    /// <summary>
    /// The store row, or null for an unknown ID.
    /// </summary>
    public static StoreData GetStoreData(uint id)
    {
        return Instance.Stores.Get(id);
    }

    /// <summary>
    /// Number of rows of the store table.
    /// </summary>
    public static int GetStoreRowCount()
    {
        return Instance.Stores.Rows.Count;
    }

    /// <summary>
    /// The talent row; an empty row (value 0 at every level) for an unknown ID.
    /// </summary>
    public static TalentData GetTalentData(uint id)
    {
        return Instance.Talents.Get(id) ?? new TalentData();
    }

    /// <summary>
    /// The mission row, or null for an unknown ID.
    /// </summary>
    public static MissionData GetMissionData(uint id)
    {
        return Instance.Missions.Get(id);
    }

    /// <summary>
    /// The urgent mission row; an empty row (ID 0) for an unknown ID.
    /// </summary>
    public static UrgentMissionData GetUrgentMissionData(uint id)
    {
        return Instance.UrgentMissions.Get(id) ?? new UrgentMissionData();
    }

    /// <summary>
    /// Every urgent mission by ID.
    /// </summary>
    public static Dictionary<uint, UrgentMissionData> GetAllUrgentMission()
    {
        return new Dictionary<uint, UrgentMissionData>(Instance.UrgentMissions.ByID);
    }

    #endregion
}
