using System;

/// <summary>
/// One row of the stage table: an area (camp map) of a world.
/// </summary>
public class StageData
{
    public ushort ID;
    public uint WorldID;
    public uint AreaNameID;

    /// <summary>
    /// Picks the battle map of a camp from its MapID field: one map ID, or several separated by
    /// commas of which one is taken at random. An empty field gives 0.
    /// </summary>
    public static uint GetMapID(string mapIDs)
    {
        if (string.IsNullOrEmpty(mapIDs))
            return 0;

        string[] ids = mapIDs.Split(',');
        return Convert.ToUInt32(ids[UnityEngine.Random.Range(0, ids.Length)].Trim());
    }
}
