using UnityEngine;

/// <summary>
/// Card for one open urgent mission in UI027_UrgentMissionList; the list's BattleClick reads the
/// mission back from _uData.
/// </summary>
public class UrgentMissionSlot : MonoBehaviour
{
    public UrgentMissionData _uData; //卡片中的緊急任務資訊

    /// <summary>
    /// LastTime is how long the mission has been open, in ticks since its round opened.
    /// </summary>
    public void Init(UrgentMissionData uData, long LastTime)
    {
        _uData = uData;
    }
}
