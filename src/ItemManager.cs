using UnityEngine;

/// <summary>
/// Makes, finds, stacks and removes the player's items in GameMain.Inst.ItemPack (keyed by UID).
/// </summary>
public class ItemManager : MonoBehaviour
{
    public static ItemManager Inst;

    void Awake()
    {
        Inst = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// A new stack of one, with a new save UID; not in the pack until AddItem. An unknown ID logs
    /// and returns null.
    /// </summary>
    public ItemUnit CreateItem(uint ID)
    {
        ItemData tempItemData = DataTableManager.GetItemData(ID);

        if (tempItemData != null && tempItemData.ID != 0)
        {
            ItemAbility tempItemAb = ItemAbility.ItemAbilityGerarator(tempItemData);
            return new ItemUnit(tempItemData, tempItemAb);
        }

        Debug.Log("CreateItem fault : " + ID);
        return null;
    }

    /// <summary>
    /// Puts the stack into the pack: onto a stack of the same item when the sum stays within
    /// GameMain.ITEM_STACK_LINIT, else as a stack of its own under its UID.
    /// </summary>
    public void AddItem(ItemUnit item)
    {
        if (item == null)
            return;

        // Collected items count toward the collect missions.
        UI015_MissionList.AddMissionCourse(EnumMissionType.Collect, item.ID, item.Amount);

        foreach (ItemUnit unit in GameMain.Inst.ItemPack.Values)
        {
            if (unit.CombineAble(item))
            {
                unit.Combine(item.Amount);
                return;
            }
        }

        GameMain.Inst.ItemPack.Add(item.Uid, item);
    }

    /// <summary>
    /// The stack with that UID, or null.
    /// </summary>
    public ItemUnit GetItem(uint uid)
    {
        if (GameMain.Inst.ItemPack.ContainsKey(uid))
            return GameMain.Inst.ItemPack[uid];

        return null;
    }

    /// <summary>
    /// Takes amount from the stack; the stack is removed once nothing is left. False if the UID
    /// is unknown.
    /// </summary>
    public bool DeleteItem(uint uid, byte amount)
    {
        if (GameMain.Inst.ItemPack.ContainsKey(uid))
        {
            if (amount >= GameMain.Inst.ItemPack[uid].Amount)
            {
                GameMain.Inst.ItemPack.Remove(uid);
            }
            else
            {
                GameMain.Inst.ItemPack[uid].Amount -= amount;
            }
            return true;
        }

        Debug.Log("DeleteItem fault : uid " + uid);
        return false;
    }
}
