/// <summary>
/// A buff on a unit: its effect data, its type and the rounds it has left.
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
    public BuffType Type;
    public CharacterUnit Owner;

    /// <summary>
    /// Rounds left; a buff at zero is ended at the end of the round.
    /// </summary>
    public int Counter;

    /// <summary>
    /// Fires the buff: a heal buff (effect type 2) heals at the round's end; at the round's end
    /// a buff also loses a round.
    /// </summary>
    public void Excute(EffectExcuMovement movement)
    {
        if (effData == null || effData.ID == 0 || Owner == null)
            return;
        if (movement != EffectExcuMovement.RoundEnd)
            return;
        if (effData.Type == 2)
            Owner.AddHp(UnityEngine.Mathf.CeilToInt(Owner.GetMaxHP() * effData.ParmA / 100f));
        if (Counter > 0)
            Counter--;
    }

    public void End()
    {
        if (Owner != null)
            Owner.BuffInfoList.Remove(this);
    }
}
