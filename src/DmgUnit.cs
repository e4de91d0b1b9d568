/// <summary>
/// One hit of a skill: the skill used, the unit it hits and the damage value.
/// </summary>
public class DmgUnit
{
    public SkillData skillData;
    public CharacterUnit AtkTarget;
    public int value;

    public DmgUnit(SkillData sData)
    {
        skillData = sData;
    }

    /// <summary>
    /// Applies the effect with the given ID to the target.
    /// </summary>
    public void ExcuteEffects(uint effectID, CharacterUnit target)
    {
    }
}
