using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Screen where the materials for the slime to eat are picked, opened from UI012_EatMain: up to 5
/// picks from the bag (a stack can be picked as many times as it holds), then confirm hands their
/// UIDs to UI012_EatMain.ToEatting.
/// </summary>
public class UI013_EatMaterialEdit : MonoBehaviour
{
    public static UI013_EatMaterialEdit Inst;

    /// <summary>Picks per meal, as UI012_EatMain.Open sizes SelectMaterialUIDs.</summary>
    const int SELECT_LIMIT = 5;

    UILabel TitleLabel;
    UILabel ExpLabel;
    UILabel ElementLabel;
    UILabel EatBtnLabel;
    UILabel BackBtnLabel;
    Transform BagGrid;
    GameObject BagSlot;
    Transform SelectObj;

    /// <summary>The picked UIDs, 0 for an empty slot.</summary>
    List<uint> SelectUIDs = new List<uint>();

    void Awake()
    {
        Inst = this;
        TitleLabel = transform.Find("UpPanel/TitleLabel").GetComponent<UILabel>();
        ExpLabel = transform.Find("UnderObj/ExpLabel").GetComponent<UILabel>();
        ElementLabel = transform.Find("UnderObj/ElementLabel").GetComponent<UILabel>();
        EatBtnLabel = transform.Find("UnderObj/EatBtn/Label").GetComponent<UILabel>();
        BackBtnLabel = transform.Find("BackObj/BackLabel").GetComponent<UILabel>();
        BagGrid = transform.Find("Bag/Grid");
        BagSlot = transform.Find("Bag/Grid/Slot").gameObject;
        SelectObj = transform.Find("Select");
        // Hidden until opened; Inst is already set, so other screens can reach it while inactive.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Called by GameMain.ShowUI right after the screen is activated.
    /// </summary>
    public void Open()
    {
        SelectUIDs = new List<uint>() { 0, 0, 0, 0, 0 };
        TitleLabel.text = DataTableManager.GetTableString(51851);
        EatBtnLabel.text = DataTableManager.GetTableString(51852);
        BackBtnLabel.text = DataTableManager.GetTableString(50027);
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1, null);
        ShowBag();
    }

    /// <summary>
    /// One row per bag stack, named by its UID, with what is left after the picks.
    /// </summary>
    void ShowBag()
    {
        for (int i = 0; i < BagGrid.childCount; i++)
        {
            if (BagGrid.GetChild(i).gameObject != BagSlot)
                Destroy(BagGrid.GetChild(i).gameObject);
        }
        foreach (ItemUnit item in GameMain.Inst.ItemPack.Values)
        {
            GameObject row = NGUITools.AddChild(BagGrid.gameObject, BagSlot);
            row.name = item.Uid.ToString();
            row.transform.Find("Icon").GetComponent<UISprite>().spriteName = item.IData.Art2D;
            row.transform.Find("NameLabel").GetComponent<UILabel>().text = DataTableManager.GetTableString(item.IData.NameID);
            row.transform.Find("AmountLabel").GetComponent<UILabel>().text = "x" + (item.Amount - PickedCount(item.Uid));
            row.SetActive(true);
        }
        BagGrid.GetComponent<UIGrid>().repositionNow = true;

        // The five picks and what they give together.
        int exp = 0;
        int element = 0;
        for (int i = 0; i < SELECT_LIMIT; i++)
        {
            Transform slot = SelectObj.Find(i.ToString());
            ItemUnit item = SelectUIDs[i] == 0 ? null : ItemManager.Inst.GetItem(SelectUIDs[i]);
            slot.Find("Icon").GetComponent<UISprite>().spriteName = item == null ? string.Empty : item.IData.Art2D;
            slot.Find("NameLabel").GetComponent<UILabel>().text = item == null ? string.Empty : DataTableManager.GetTableString(item.IData.NameID);
            if (item != null)
            {
                exp += (int)item.Exp;
                element += item.MutationRate;
            }
        }
        ExpLabel.text = "EXP + " + exp;
        ElementLabel.text = "+ " + element;
    }

    int PickedCount(uint uid)
    {
        return SelectUIDs.FindAll(x => x == uid).Count;
    }

    /// <summary>
    /// A bag row (named by its UID): picks one more of that stack into the first empty slot.
    /// </summary>
    public void ItemClick(GameObject Row)
    {
        uint uid = uint.Parse(Row.name);
        ItemUnit item = ItemManager.Inst.GetItem(uid);
        int empty = SelectUIDs.IndexOf(0);
        if (item == null || empty < 0 || PickedCount(uid) >= item.Amount)
            return;
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        SelectUIDs[empty] = uid;
        ShowBag();
    }

    /// <summary>
    /// A picked slot (named 0 to 4): puts it back.
    /// </summary>
    public void SelectClick(GameObject Slot)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        SelectUIDs[int.Parse(Slot.name)] = 0;
        ShowBag();
    }

    /// <summary>
    /// Eats the picks on the eat screen; with nothing picked it does nothing.
    /// </summary>
    public void ConfirmClick()
    {
        if (SelectUIDs.FindAll(x => x != 0).Count == 0)
            return;
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        gameObject.SetActive(false);
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1, null);
        UI012_EatMain.Inst.ToEatting(SelectUIDs);
    }

    public void Back()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        GameMain.Inst.ShowUI(UIMember.UI012_EatMain);
    }
}
