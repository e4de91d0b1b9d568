using UnityEngine;

/// <summary>
/// Archer (occupation 3) on the battle board.
/// </summary>
public class ArcharUnit : CharacterUnit
{
}
