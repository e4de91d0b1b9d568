using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shield bearer (occupation 4) on the battle board: hits the cells next to it and walks two steps.
/// </summary>
public class ShieldUnit : CharacterUnit
{
    /// <summary>
    ///  可攻擊範圍內的單位
    /// </summary>
    public override List<CharacterUnit> SearchCanAttackInRange()
    {
        return UnitsInDistance(1, 1, false);
    }
}
