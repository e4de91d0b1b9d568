/// <summary>
/// One row of the effect table: what a skill does to its target.
/// </summary>
public class EffectsData
{
    public uint ID;
    /// <summary>1 damage (ParmA % of attack), 2 heal (ParmA % of max HP), 3 buff of type ParmB for Round rounds, 4 shadow copy lasting Round rounds.</summary>
    public byte Type;
    public float ParmA;
    public int ParmB;
    public int Round;
}
