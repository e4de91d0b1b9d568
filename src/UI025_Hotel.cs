using UnityEngine;

/// <summary>
/// The hotel on the camp map (tile class 21).
/// </summary>
public class UI025_Hotel : MonoBehaviour
{
    public static UI025_Hotel Inst;

    void Awake()
    {
        Inst = this;
        // Hidden until opened; Inst is already set, so other screens can reach it while inactive.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Opened straight from LocalCampStage when the hotel tile is tapped.
    /// </summary>
    public void Open()
    {
    }
}
