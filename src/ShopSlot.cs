using UnityEngine;

/// <summary>
/// Card for one shop product in UI029_Shop; one is copied from the Board template per entry of
/// GameMain.Inst.ShopData. Its buy button calls UI029_Shop.BuyIAP with _sData.
/// </summary>
public class ShopSlot : MonoBehaviour
{
    #region Field
    /// <summary>Icon of each card, by SlotType.</summary>
    static readonly string[] IconNames = { "Shop_gold_1", "Shop_gold_2", "Shop_gold_3", "Shop_coin_1", "Shop_coin_2", "Shop_recover" };

    UISprite _Pic;
    UILabel _Name;
    UILabel _Count;

    public ShopSlotData _sData; //卡片中的商品資訊
    #endregion

    void Awake()
    {
        _Pic = transform.Find("Icon").GetComponent<UISprite>();
        _Name = transform.Find("NameLabel").GetComponent<UILabel>();
        _Count = transform.Find("CountLabel").GetComponent<UILabel>();
    }

    public void Init(ShopSlotData sData)
    {
        // The template is inactive, so the copy wakes here; the grid orders the cards by name.
        gameObject.SetActive(true);
        gameObject.name = sData.SlotType.ToString();
        _sData = sData;
        _Name.text = DataTableManager.GetTableString(sData.NameID);
        _Count.text = sData.Count;
        _Pic.spriteName = IconNames[sData.SlotType];
    }
}
