using UnityEngine;

/// <summary>
/// Warrior (occupation 1) on the battle board.
/// </summary>
public class WarriorUnit : CharacterUnit
{
}
