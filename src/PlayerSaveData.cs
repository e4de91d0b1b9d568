using System.Collections.Generic;

/// <summary>
/// Everything the player keeps between sessions. SaveLoadData writes it as JSON (public fields
/// only). A new instance is a fresh save: no name, empty packs and records, music and sound on;
/// UI001_Login.GuestLogin fills in the starting values.
/// </summary>
public class PlayerSaveData
{
    #region Account
    public string PlayerName = string.Empty;
    public string Account = string.Empty;
    public string Password = string.Empty;
    /// <summary>App version that last wrote the save.</summary>
    public string Version = string.Empty;
    /// <summary>0 is Chinese; GuestLogin sets 2 for any other system language.</summary>
    public int Laguage = 0;
    #endregion

    #region Settings
    public bool MusicState = true;
    public bool AudioState = true;
    public bool IsOpenPerformance = false;
    /// <summary>Battle speed: the pause between enemy actions is 1.5 s divided by this.</summary>
    public float BattleFrameRate = 1f;
    public bool IsOPViewed = false;
    #endregion

    #region Slime
    public int Level = 0;
    /// <summary>Part of the current level already earned, 0 to 1.</summary>
    public float LevelPercent = 0f;
    public uint Exp = 0;
    public int Coin = 0;
    public int Gold = 0;
    // Hearts
    public int Hp = 0;
    // Energy, spent to move and fight on camp maps
    public int Energy = 0;
    /// <summary>
    /// Energy cap. Nothing raises it: a new game starts with 20 energy, full, and the refills
    /// (level up, ad reward) set Energy to this value.
    /// </summary>
    public int EnergyLimitValue = 20;
    /// <summary>Ticks: anchor of the recovery of the next energy point (0 when full).</summary>
    public long EnergyLessPointTime = 0;
    /// <summary>Ticks of the last save, for the offline recovery.</summary>
    public long EnergyOffLineTime = 0;
    public long EnergyRecoverFullTime = 0;

    /// <summary>Evolution form, see GameMain.SlimeClassType (0 is none).</summary>
    public byte SlimeType = 0;
    /// <summary>Element gauge of the eat screen, 0 to 100.</summary>
    public byte EatMonElement = 0;
    /// <summary>IDs of the items eaten since the last generation.</summary>
    public List<uint> EattedItems = new List<uint>();
    /// <summary>Level of each of the 9 talents.</summary>
    public List<byte> TalentLevel = new List<byte>();

    /// <summary>Ticks; 0 means no treasure rolled yet.</summary>
    public long SlimeTreasureFinishTime = 0;
    public long SlimeTreasureStartTime = 0;
    /// <summary>Ticks of the three break points of the treasure rock.</summary>
    public List<long> SlimeTreasureBrokeTime = new List<long>();
    /// <summary>0-based rarity, an index into GameMain.TreasureWaitTime.</summary>
    public int SlimeTreasureRare = 0;

    /// <summary>Item buff in use (0 for none) and when it ends, in ticks.</summary>
    public uint UseItemID = 0;
    public long UseItemEndTime = 0;
    public bool UseAdBuff = false;
    public long UseAdBuffEndTime = 0;
    public int AdBattleCount = 0;
    public int AdMoveCount = 0;
    #endregion

    #region Packs
    public ItemAbility[] ItemAB = new ItemAbility[0];
    public PlayerAbility[] PlayerAB = new PlayerAbility[0];
    public PlayerAbility[] CatchPlayerAB = new PlayerAbility[0];
    public NatureAbilityAB[] PlayerNatureAB = new NatureAbilityAB[0];
    /// <summary>Flat list of the parties, GameMain.TEAM_MEMBER_COUNT monster IDs each.</summary>
    public uint[] Partys = new uint[0];
    public byte NowPartyIndex = 0;
    /// <summary>Last UID handed out by GetNewUid; 0 is never used, it marks an empty slot.</summary>
    public uint LastUid = 0;
    #endregion

    #region Stages
    /// <summary>Newest stage reached.</summary>
    public ushort NewestStageID = 0;
    public ushort CompleteNewestStageID = 0;
    /// <summary>Stage the slime is in (0 for none).</summary>
    public ushort CurrentStageID = 0;
    /// <summary>Camp tile the slime stands on (0 for none).</summary>
    public uint LocalCampTileID = 0;
    public List<uint> TreasureTakeRecord = new List<uint>();
    public List<uint> ChanceTakeRecord = new List<uint>();
    /// <summary>Camp tiles won, with the tick each one cools down until (same index).</summary>
    public List<uint> GeneralLevelWinID = new List<uint>();
    public List<long> GeneralLevelColdDownTime = new List<long>();
    #endregion

    #region Missions
    /// <summary>Missions taken, with the progress of each (same index).</summary>
    public List<ushort> MissionActionRecord = new List<ushort>();
    public List<ushort> MissionCourseRecord = new List<ushort>();
    public List<ushort> MissionCompleteRecord = new List<ushort>();

    // Urgent missions (same index in the four lists)
    public List<ushort> UrgentOpenSort = new List<ushort>();
    public List<int> UrgentMissionPlayRound = new List<int>();
    public List<bool> UrgentMissionCanPlay = new List<bool>();
    public List<long> UrgentStartTime = new List<long>();
    #endregion

    #region Teleport marks
    // Teleport marks (same index in the three lists)
    public List<ushort> MapMarkSrageID = new List<ushort>();
    public List<uint> MapMarkTileID = new List<uint>();
    public List<string> MapMarkDescript = new List<string>();
    /// <summary>Each expansion shows 5 more marks than GameMain.MAP_MARK_INIT_AMOUNT.</summary>
    public int MapMarkExpandAmount = 0;
    #endregion

    #region Store
    /// <summary>Flat lists, GameMain.STORE_ROW_COUNT_LIMIT slots per store row.</summary>
    public List<bool> StoreCommodityRecord = new List<bool>();
    public List<bool> StoreBuyRecord = new List<bool>();
    public long StoreLastRefreshTime = 0;
    #endregion

    #region Tutorial
    public bool NewTeachIsOvered_1 = false;
    public bool NewTeachIsOvered_2 = false;
    public bool NewTeachIsOvered_3 = false;
    public bool NewTeachIsOvered_4 = false;
    public bool NewTeachIsOvered_5 = false;
    public bool NewTeachIsOvered_5_1 = false;
    public bool NewTeachIsOvered_6 = false;
    public bool NewTeachIsOvered_7 = false;
    public bool NewTeachIsOvered_7_1 = false;
    public bool NewTeachIsOvered_7_2 = false;
    public bool NewTeachIsOvered_7_3 = false;
    public bool NewTeachIsOvered_8 = false;
    public bool NewTeachIsOvered_9 = false;
    public bool NewTeachIsOvered_9_1 = false;
    public bool NewTeachIsOvered_9_2 = false;
    #endregion

    /// <summary>
    /// A new UID, unique in this save, for an item stack, a skill book or an owned monster. The
    /// first one is 1.
    /// </summary>
    public uint GetNewUid()
    {
        LastUid++;
        return LastUid;
    }
}
