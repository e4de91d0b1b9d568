/// <summary>
/// One row of the skill table (battle skills and nature abilities).
/// </summary>
public class SkillData
{
    public uint ID;
    public uint NameID;
    public uint Descripts;
    /// <summary>Icon sprite name.</summary>
    public string Art;
    public byte Rare;
    /// <summary>Target kind: 1 enemy, 2 ally, 3 self, ... (see StageInfo).</summary>
    public byte TargetFor;
    public uint Effect1;
    /// <summary>Animator states played by the attacker and the target.</summary>
    public string AtkAnim;
    public string HitAnim;
}
