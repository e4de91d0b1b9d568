using UnityEngine;

/// <summary>
/// Game-end page, shown by UI006_LocalMap once the ending sequence has played.
/// </summary>
public class UI031_GameEndPage : MonoBehaviour
{
    public static UI031_GameEndPage Inst;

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
