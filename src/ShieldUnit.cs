using UnityEngine;

/// <summary>
/// Shield bearer (occupation 4) on the battle board.
/// </summary>
public class ShieldUnit : CharacterUnit
{
}
