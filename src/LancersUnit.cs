using UnityEngine;

/// <summary>
/// Lancer (occupation 2) on the battle board.
/// </summary>
public class LancersUnit : CharacterUnit
{
}
