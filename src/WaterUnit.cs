using UnityEngine;

/// <summary>
/// Water on a board tile (tile class 4). It takes no round-end damage, so only Init is its own.
/// </summary>
public class WaterUnit : ObstacleUnit
{
    public override void Init(HexCell parent, TileData TData)
    {
        base.Init(parent, TData);
    }
}
