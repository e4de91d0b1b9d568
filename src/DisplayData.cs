/// <summary>
/// One row of the display table: the particles a skill shows when cast, in flight and on hit.
/// </summary>
public class DisplayData
{
    public uint ID;
    public ushort StartPar;
    public ushort FlyPar;
    public ushort HitPar;
}
