using UnityEngine;

/// <summary>
/// The enemy side of a battle: keeps the enemy AP and plays the enemy turn.
/// </summary>
public class AIPlayer : MonoBehaviour
{
    public static AIPlayer Inst;

    /// <summary>
    /// Enemy AP, capped at 6.
    /// </summary>
    public int APPoint_Cur;

    void Awake()
    {
        Inst = this;
    }

    /// <summary>
    /// Plays the enemy turn.
    /// </summary>
    public void Play()
    {
    }
}
