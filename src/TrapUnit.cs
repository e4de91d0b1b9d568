using UnityEngine;

/// <summary>
/// Fire trap on a board tile (tile class 3); it burns the unit standing on it at the end of
/// that unit's turn.
/// </summary>
public class TrapUnit : ObstacleUnit
{
    public override void Init(HexCell parent, TileData TData)
    {
        base.Init(parent, TData);
    }

    public override void CatchData(DmgUnit dmg)
    {
        base.CatchData(dmg);
    }

    /// <summary>
    /// Plays the damage kept by CatchData on its target.
    /// </summary>
    public override void StartDmg()
    {
    }
}
