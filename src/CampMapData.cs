/// <summary>
/// One tile of a camp map. The tiles of a map are listed row by row (9 per row); the meaning of
/// ParmC-ParmE depends on TileClass.
/// </summary>
public class CampMapData
{
    public uint ID;
    /// <summary>Stage (StageData) the tile belongs to.</summary>
    public ushort LocalMapID;
    public byte TileClass;
    /// <summary>Ground model under Tile/.</summary>
    public string ParmA;
    /// <summary>Decoration model under Tile/.</summary>
    public string ParmB;
    /// <summary>Monster ID of an NPC, or the reward kind of a treasure.</summary>
    public uint ParmC;
    /// <summary>Camp, store or mission ID, or the reward amount of a treasure.</summary>
    public uint ParmD;
    /// <summary>String ID of what the NPC says, 0 for nothing.</summary>
    public uint ParmE;
}
