using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Warrior (occupation 1) on the battle board: hits the cells next to it and walks two steps.
/// </summary>
public class WarriorUnit : CharacterUnit
{
    /// <summary>
    ///  可攻擊範圍內的單位
    /// </summary>
    public override List<CharacterUnit> SearchCanAttackInRange()
    {
        return UnitsInDistance(1, 1, false);
    }
}
