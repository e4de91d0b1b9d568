/// <summary>
/// Kinds of buff a unit can carry, numbered by their effect.
/// </summary>
public enum BuffType
{
    /// <summary>
    /// Shows the ability tip when the carrier uses skill 70064.
    /// </summary>
    Number28 = 28,
    /// <summary>
    /// The carrier takes no fire trap damage.
    /// </summary>
    Number32 = 32,
}
