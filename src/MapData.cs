using System;

/// <summary>
/// One row of the battle map table: the tiles of the board, row by row.
/// </summary>
public class MapData
{
    public uint ID;
    /// <summary>Tile IDs (TileData) of the board, comma separated, row by row.</summary>
    public string Tiles;

    public ushort[] GetMapTiles()
    {
        if (string.IsNullOrEmpty(Tiles))
            return new ushort[0];

        string[] parts = Tiles.Split(',');
        ushort[] result = new ushort[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            result[i] = Convert.ToUInt16(parts[i].Trim());
        }
        return result;
    }
}
