/// <summary>
/// A saved item stack: which item (ID), its save UID and how many.
/// </summary>
public class ItemAbility
{
    // Item ID in Data Table
    public uint ID;

    // The item Uid in SaveData
    public uint Uid;

    // The Item Amount
    public byte Amount = 0;

    /// <summary>
    /// Every new stack gets a new save UID and starts at Amount 1.
    /// </summary>
    public static ItemAbility ItemAbilityGerarator(ItemData item)
    {
        ItemAbility iAb = new ItemAbility();
        iAb.Uid = GameMain.saveData.GetNewUid();
        iAb.ID = item.ID;
        iAb.Amount = 1;

        return iAb;
    }
}
