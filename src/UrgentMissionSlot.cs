using UnityEngine;
using System;

/// <summary>
/// Card for one open urgent mission in UI027_UrgentMissionList; the list's BattleClick reads the
/// mission back from _uData.
/// </summary>
public class UrgentMissionSlot : MonoBehaviour
{
    public UrgentMissionData _uData; //卡片中的緊急任務資訊

    /// <summary>
    /// LastTime is how long the mission has been open, in ticks since its round opened. The card
    /// shows the name, the time left in the round and the energy cost, and is named after the
    /// mission ID for its battle button.
    /// </summary>
    public void Init(UrgentMissionData uData, long LastTime)
    {
        _uData = uData;
        transform.name = uData.ID.ToString();
        TimeSpan left = new TimeSpan(uData.LastMinute * 60 * 10000000L - LastTime);
        transform.Find("NameLabel").GetComponent<UILabel>().text = DataTableManager.GetTableString(uData.NameID);
        transform.Find("TimeLabel").GetComponent<UILabel>().text = DataTableManager.GetTableString(51260) + (int)left.TotalMinutes + ":" + left.Seconds.ToString("00");
        transform.Find("CostLabel").GetComponent<UILabel>().text = DataTableManager.GetTableString(51261) + uData.APCost;
        transform.Find("BattleBtn/Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(51262);
    }
}
