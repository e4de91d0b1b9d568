using UnityEngine;

/// <summary>
/// Short info card for a monster, shown while its cell is held down in the team edit list.
/// </summary>
public class UI008_MemberInfo : MonoBehaviour
{
    public static UI008_MemberInfo Inst;

    void Awake()
    {
        Inst = this;
        // Hidden until opened; Inst is already set, so other screens can reach it while inactive.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the card for the pressed monster (UI007_TeamEdit's item press).
    /// </summary>
    public void Open(PlayerBaseUnit Pb)
    {
    }
}
