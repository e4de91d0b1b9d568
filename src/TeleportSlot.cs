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
    }
}
