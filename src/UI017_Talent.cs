using UnityEngine;

/// <summary>
/// Talent screen: spends talent points on the player's talents. Opened from the eat screen and from
/// the talent tile on the camp map.
/// </summary>
public class UI017_Talent : MonoBehaviour
{
    public static UI017_Talent Inst;

    /// <summary>
    /// Where the screen was opened from, set just before GameMain.ShowUI: 1 = UI012_EatMain,
    /// 2 = the camp map (LocalCampStage).
    /// </summary>
    public int FromEatMainOrLocalMap;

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

    /// <summary>
    /// Talent points the player has not spent yet; UI012_EatMain shows them when above 0.
    /// </summary>
    public int GetTalentPointAmount()
    {
        return 0;
    }
}
