/// <summary>
/// Kinds of buff a unit can carry, numbered by their effect.
/// </summary>
public enum BuffType
{
    None = 0,
    /// <summary>
    /// Guard (skill 70064): the carrier takes half damage; shows the ability tip when the carrier
    /// uses skill 70064 again.
    /// </summary>
    Number28 = 28,
    /// <summary>
    /// The carrier takes no fire trap damage.
    /// </summary>
    Number32 = 32,
}
