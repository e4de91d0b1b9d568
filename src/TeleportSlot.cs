using UnityEngine;

/// <summary>
/// Card for one saved travel mark in UI022_TeleportList.
/// </summary>
public class TeleportSlot : MonoBehaviour
{
    /// <summary>
    /// Ties the card to entry Index of the save's mark lists (MapMarkSrageID and the ones beside it).
    /// </summary>
    public void Init(int Index)
    {
        // UI022_TeleportList reads the index back from the name.
        name = Index.ToString();

        StageData sData = DataTableManager.GetStageData(GameMain.saveData.MapMarkSrageID[Index]);
        transform.Find("StageLabel").GetComponent<UILabel>().text = sData != null ? DataTableManager.GetTableString(sData.AreaNameID) : string.Empty;
        transform.Find("DesLabel").GetComponent<UILabel>().text = GameMain.saveData.MapMarkDescript[Index];
    }
}
