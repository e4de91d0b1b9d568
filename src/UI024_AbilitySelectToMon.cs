using UnityEngine;

/// <summary>
/// Second step of teaching an innate skill: picks the monster that learns the skill chosen in
/// UI023_AbilitySelectHero (GameMain.Inst.NatureAbSelectMonBase).
/// </summary>
public class UI024_AbilitySelectToMon : MonoBehaviour
{
    public static UI024_AbilitySelectToMon Inst;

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
