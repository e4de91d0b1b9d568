using UnityEngine;

/// <summary>
/// The hero screen: the player's monster collection, opened from the town and the camp.
/// </summary>
public class UI020_HeroShow : MonoBehaviour
{
    public static UI020_HeroShow Inst;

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
