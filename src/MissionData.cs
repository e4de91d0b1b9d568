/// <summary>
/// One row of the mission table.
/// </summary>
public class MissionData
{
    public ushort ID;
    /// <summary>String ID of the mission name.</summary>
    public uint Name;
    /// <summary>EnumMissionType / MissionConditionType.</summary>
    public byte Type;
    /// <summary>Monster, item or stage ID the mission asks for.</summary>
    public uint Request;
    /// <summary>How many are needed.</summary>
    public ushort Param;
}
