// Enums and constant sets of the data tables.

/// <summary>
/// Monster attribute; MonsterData.Attribute and ItemData.Attribute hold the value (99 in item data
/// means none).
/// </summary>
public enum AttributeType
{
    Attribute_0 = 0,
    Attribute_1 = 1,
    Attribute_2 = 2,
    Attribute_3 = 3,
    Attribute_4 = 4,
    Attribute_5 = 5,
    Attribute_6 = 6,
    Attribute_7 = 7,
}

/// <summary>
/// Body size, 1-based in MonsterData.BodType and ItemData.BodyType.
/// </summary>
public enum BodyType
{
    S = 1,
    M = 2,
    L = 3,
}

/// <summary>
/// Monster race; the value is also the race's string ID. Item data uses it offset by 5000.
/// </summary>
public enum Race
{
    Race_0 = 5000,
    Race_1 = 5001,
    Race_2 = 5002,
    Race_3 = 5003,
    Race_4 = 5004,
    Race_5 = 5005,
    Race_6 = 5006,
    Race_7 = 5007,
}

/// <summary>
/// The side a battle unit fights on.
/// </summary>
public enum Faction
{
    Player,
    Enemy,
}

/// <summary>
/// Movement type, 0-based in MonsterData.MoveType and ItemData.MoveType.
/// </summary>
public enum MonsterMoveType
{
    Road = 0,
    Fly = 1,
}

/// <summary>
/// Occupation codes of MonsterData.Occupation (1-based, as ItemData.Occupation).
/// </summary>
public enum MonsterOccupation
{
    Warrior = 1,
    Lancer = 2,
    Archer = 3,
    Shield = 4,
    Magic = 5,
}

/// <summary>
/// Occupation codes as the stat formulas name them; cast to byte to compare with
/// MonsterData.Occupation.
/// </summary>
public enum enumMonsterOccupation
{
    Fighter = 1,
    Spearman = 2,
    Scout = 3,
    Defender = 4,
    Mage = 5,
}

/// <summary>
/// Camp map tile classes (CampMapData.TileClass), as byte constants so they compare with the
/// numbers the scripts also use.
/// </summary>
public static class MapTileClass
{
    /// <summary>Fire field: stepping on it costs 1 HP.</summary>
    public const byte Trap = 3;
    public const byte DropTrap = 4;
}

/// <summary>
/// Mission type (MissionData.Type) as the mission list shows it.
/// </summary>
public enum EnumMissionType
{
    Story = 0,
    Kill = 1,
    Collect = 2,
    Area = 3,
    Capture = 4,
}

/// <summary>
/// Mission types that are completed by an action on the map.
/// </summary>
public enum MissionAction
{
    /// <summary>Entering the stage named by Request.</summary>
    MoveMap = 3,
}

/// <summary>
/// Mission completion conditions (MissionData.Type), as byte constants so they compare with
/// MissionData.Type directly.
/// </summary>
public static class MissionConditionType
{
    public const byte HasNoWork = 0;
    public const byte HasKillMonster = 1;
    public const byte GetItem = 2;
    public const byte EnterStage = 3;
    public const byte EnterArea = 4;
}
