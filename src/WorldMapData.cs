/// <summary>
/// One row of the world table.
/// </summary>
public class WorldMapData
{
    public uint ID;
    public uint NameID;
    /// <summary>Background texture Bg/LocalMap/L_{BgID}.</summary>
    public uint BgID;
}
