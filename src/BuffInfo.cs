/// <summary>
/// A buff on a unit: its effect data and the rounds it has left.
/// </summary>
public class BuffInfo
{
    /// <summary>
    /// When during a round a buff's effect fires.
    /// </summary>
    public enum EffectExcuMovement
    {
        RoundStart,
        RoundEnd,
    }

    public EffectsData effData;

    /// <summary>
    /// Rounds left; a buff at zero is ended at the end of the round.
    /// </summary>
    public int Counter;

    public void Excute(EffectExcuMovement movement)
    {
    }

    public void End()
    {
    }
}
