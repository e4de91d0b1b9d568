/// <summary>
/// One row of the skill effect table.
/// </summary>
public class EffectsData
{
    public uint ID;
    public float ParmA;
}
