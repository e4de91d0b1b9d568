using UnityEngine;

/// <summary>
/// Screen that saves the slime's current camp tile as a travel mark.
/// </summary>
public class UI021_TeleportMark : MonoBehaviour
{
    public static UI021_TeleportMark Inst;

    void Awake()
    {
        Inst = this;
        // Hidden until opened; Inst is already set, so other screens can reach it while inactive.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Opened straight from UI014_LocalCamp when a mark can still be added.
    /// </summary>
    public void Open()
    {
    }
}
