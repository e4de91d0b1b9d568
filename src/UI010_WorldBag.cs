using UnityEngine;

/// <summary>
/// The bag screen: the player's items, opened from the town and from the camp map.
/// </summary>
public class UI010_WorldBag : MonoBehaviour
{
    public static UI010_WorldBag Inst;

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
