/// <summary>
/// One product card of the shop (UI029_Shop), set up in GameMain.InitShopItemData.
/// </summary>
public class ShopSlotData
{
    /// <summary>Billing product ID, one of the IAPManager.PRODUCT_ constants.</summary>
    public string ProductID;
    /// <summary>Position of the card, 0 to 5.</summary>
    public int SlotType;
    /// <summary>String ID of the product name.</summary>
    public uint NameID;
    /// <summary>What it buys: 0 coins, 1 gold, 2 a refill of energy and hearts.</summary>
    public int BuyType;
    /// <summary>Amount text shown on the card, e.g. "X50".</summary>
    public string Count;
}
