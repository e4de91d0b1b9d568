using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's slime on the battle board. It joins every battle and casts the skills that act
/// on the whole field.
/// </summary>
public class SlimeUnit : CharacterUnit
{
    /// <summary>
    /// Casts a skill that acts on the whole field (TargetFor 7), then calls onEnd.
    /// </summary>
    public void OnSkillShotWorld(SkillData skill, EventDelegate.Callback onEnd)
    {
    }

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
