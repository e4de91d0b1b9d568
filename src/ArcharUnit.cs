using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Archer (occupation 3) on the battle board.
/// </summary>
public class ArcharUnit : CharacterUnit
{
    /// <summary>
    ///  可攻擊範圍內的單位
    /// </summary>
    public override List<CharacterUnit> SearchCanAttackInRange()
    {
        return new List<CharacterUnit>();
    }

    /// <summary>
    ///  可走範圍
    /// </summary>
    public override List<HexCell> GetMoveHoles(List<HexCell> Maps)
    {
        return new List<HexCell>();
    }

    /// <summary>
    ///  不可走範圍
    /// </summary>
    public override List<HexCell> GetCannotMoveHoles(List<HexCell> Maps)
    {
        return new List<HexCell>();
    }
}
