/// <summary>
/// Whose turn it is in a battle. A battle starts on the player's turn (the default, since nothing
/// sets BattleTurn before the first click); Ending stops every input and turn handler.
/// </summary>
public enum TurnEnum
{
    Player,
    Enemy,
    Ending,
}
