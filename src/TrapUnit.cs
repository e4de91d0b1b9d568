/// <summary>
/// Fire trap on a board tile (tile class 3). It burns the unit standing on it at the end of that
/// unit's turn, playing the damage kept by CatchData as the magma tile does.
/// </summary>
public class TrapUnit : MagmaUnit
{
}
