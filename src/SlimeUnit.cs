using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's slime on the battle board. It joins every battle, never walks nor attacks, and
/// casts the skills that act on itself, on an ally or on the whole field.
/// </summary>
public class SlimeUnit : CharacterUnit
{
    /// <summary>
    /// 70000 (its slot-0 skill, which never has a target), guard 70064, the field heal 70001 and
    /// the shadow copy 20166.
    /// </summary>
    protected override uint[] GetSkillIDs()
    {
        return new uint[] { 70000u, 70064u, 70001u, 20166u };
    }

    /// <summary>
    /// The slime reaches every unit on the board with its skills.
    /// </summary>
    public override List<CharacterUnit> SearchCanAttackInRange()
    {
        return UnitsInDistance(1, 99, false);
    }

    public override List<HexCell> GetMoveHoles(List<HexCell> Maps)
    {
        return new List<HexCell>();
    }

    public override List<HexCell> GetCannotMoveHoles(List<HexCell> Maps)
    {
        return new List<HexCell>();
    }

    /// <summary>
    /// Casts a skill that acts on the whole field (TargetFor 7) on every other player unit, then
    /// calls onEnd.
    /// </summary>
    public void OnSkillShotWorld(SkillData skill, EventDelegate.Callback onEnd)
    {
        List<CharacterUnit> targets = StageInfo.Inst.Players.FindAll(x => x != this);
        OnSkillShot(targets, skill, onEnd);
    }
}
