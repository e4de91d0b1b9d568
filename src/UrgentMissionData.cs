/// <summary>
/// One row of the urgent mission table: a battle that opens for LastMinute minutes, then rests
/// for ColdDownMinute minutes.
/// </summary>
public class UrgentMissionData
{
    public ushort ID;
    public uint NameID;
    /// <summary>Camp (battle) ID played.</summary>
    public uint CampID;
    /// <summary>Energy spent to play.</summary>
    public byte APCost;
    /// <summary>World that unlocks the mission, 255 for none (then UnlockLevel is used).</summary>
    public byte UnlockAreaID;
    public ushort UnlockLevel;
    public ushort LastMinute;
    public ushort ColdDownMinute;
}
