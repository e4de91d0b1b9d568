using UnityEngine;

/// <summary>
/// List of the missions the player has taken, opened from the camp screen.
/// </summary>
public class UI015_MissionList : MonoBehaviour
{
    public static UI015_MissionList Inst;

    void Awake()
    {
        Inst = this;
        // Hidden until opened; Inst is already set, so other screens can reach it while inactive.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Opened straight from UI014_LocalCamp.OpenMission, not through GameMain.ShowUI.
    /// </summary>
    public void Open()
    {
    }
}
