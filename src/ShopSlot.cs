using UnityEngine;

/// <summary>
/// Card for one shop product in UI029_Shop; one is copied from the Board template per entry of
/// GameMain.Inst.ShopData.
/// </summary>
public class ShopSlot : MonoBehaviour
{
    public void Init(ShopSlotData sData)
    {
    }
}
