using UnityEngine;

/// <summary>
/// Screen where the slime eats a caught monster, opened from UI012_EatMain; UI009_MemberDetials
/// returns here when it was opened from it.
/// </summary>
public class UI018_EatCatchMon : MonoBehaviour
{
    public static UI018_EatCatchMon Inst;

    void Awake()
    {
        Inst = this;
        // Hidden until opened; Inst is already set, so other screens can reach it while inactive.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Called by GameMain.ShowUI right after the screen is activated.
    /// </summary>
    public void Open()
    {
    }
}
