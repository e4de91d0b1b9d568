/// <summary>
/// One row of the battle tile table.
/// </summary>
public class TileData
{
    public ushort ID;
    /// <summary>Model name under Tile/.</summary>
    public string Model;
    /// <summary>1 and 2 obstacles, 3 fire trap, 4 water, 5 magma.</summary>
    public byte TileClass;
    /// <summary>Tile placed on top of this one, 0 for none.</summary>
    public ushort TileUpObject;
}
