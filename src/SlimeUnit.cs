using UnityEngine;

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
}
