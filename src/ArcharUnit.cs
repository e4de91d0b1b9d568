using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Archer (occupation 3) on the battle board: shoots two or three cells away, never next to it, and walks one step.
/// </summary>
public class ArcharUnit : CharacterUnit
{
    /// <summary>
    ///  可攻擊範圍內的單位
    /// </summary>
    public override List<CharacterUnit> SearchCanAttackInRange()
    {
        return UnitsInDistance(2, 3, false);
    }
}
