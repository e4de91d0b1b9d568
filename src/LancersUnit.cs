using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lancer (occupation 2) on the battle board: hits up to two cells away along the six straight lines and walks one step.
/// </summary>
public class LancersUnit : CharacterUnit
{
    /// <summary>
    ///  可攻擊範圍內的單位
    /// </summary>
    public override List<CharacterUnit> SearchCanAttackInRange()
    {
        return UnitsInDistance(1, 2, true);
    }
}
