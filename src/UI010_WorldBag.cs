using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The bag screen: the player's items, opened from the town and from the camp map. Each cell is
/// named by its item UID; choosing one shows its description, and an item with a buff (UseClass 3,
/// the slime's speed) can be used: UseItemID and UseItemEndTime are set, and GameMain ends the buff
/// when the time is up.
/// </summary>
public class UI010_WorldBag : MonoBehaviour
{
    public static UI010_WorldBag Inst;

    /// <summary>
    /// How long a used item's buff lasts, in seconds (as long as the ad buff).
    /// </summary>
    public const long ITEM_BUFF_SECONDS = 1800;

    #region UI宣告
    UILabel CoinLabel;
    UILabel GoldLabel;
    UILabel TitleLabel;
    UIGrid ItemGrid;
    GameObject ItemInst;
    GameObject InfoObj;
    UILabel InfoNameLabel;
    UILabel InfoDesLabel;
    GameObject UseBtnObj;
    UILabel UseBtnLabel;
    UILabel BackBtnLabel;
    #endregion

    /// <summary>
    /// 目前選取的道具
    /// </summary>
    ItemUnit SelectItem;

    void Awake()
    {
        Inst = this;

        CoinLabel = transform.Find("UpPanel/CoinLabel").GetComponent<UILabel>();
        GoldLabel = transform.Find("UpPanel/GoldLabel").GetComponent<UILabel>();
        TitleLabel = transform.Find("UpPanel/TitleLabel").GetComponent<UILabel>();
        ItemGrid = transform.Find("Items/Grid").GetComponent<UIGrid>();
        ItemInst = transform.Find("Items/ItemInst").gameObject;
        InfoObj = transform.Find("InfoObj").gameObject;
        InfoNameLabel = transform.Find("InfoObj/NameLabel").GetComponent<UILabel>();
        InfoDesLabel = transform.Find("InfoObj/DesLabel").GetComponent<UILabel>();
        UseBtnObj = transform.Find("InfoObj/UseBtn").gameObject;
        UseBtnLabel = transform.Find("InfoObj/UseBtn/Label").GetComponent<UILabel>();
        BackBtnLabel = transform.Find("BackObj/Label").GetComponent<UILabel>();

        // Hidden until opened; Inst is already set, so other screens can reach it while inactive.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Called by GameMain.ShowUI right after the screen is activated.
    /// </summary>
    public void Open()
    {
        CoinLabel.text = GameMain.saveData.Coin.ToString();
        GoldLabel.text = GameMain.saveData.Gold.ToString();
        TitleLabel.text = DataTableManager.GetTableString(50030);
        UseBtnLabel.text = DataTableManager.GetTableString(51600);
        BackBtnLabel.text = DataTableManager.GetTableString(50027);

        SelectItem = null;
        InfoObj.SetActive(false);
        RefreshItems();
    }

    #region 道具列表
    /// <summary>
    /// Fills one cell per stack of the item pack, in the pack's order; cells left over are hidden.
    /// </summary>
    void RefreshItems()
    {
        int i = 0;
        foreach (ItemUnit item in GameMain.Inst.ItemPack.Values)
        {
            GameObject cell;
            if (i < ItemGrid.transform.childCount)
            {
                cell = ItemGrid.transform.GetChild(i).gameObject;
            }
            else
            {
                cell = NGUITools.AddChild(ItemGrid.gameObject, ItemInst);
            }

            cell.name = item.Uid.ToString();
            cell.transform.Find("Pic").GetComponent<UISprite>().spriteName = item.IData.Art2D;
            cell.transform.Find("AmountLabel").GetComponent<UILabel>().text = "x" + item.Amount;
            cell.SetActive(true);
            i++;
        }

        for (; i < ItemGrid.transform.childCount; i++)
        {
            ItemGrid.transform.GetChild(i).gameObject.SetActive(false);
        }

        ItemGrid.Reposition();
    }

    /// <summary>
    /// 選取道具: shows the chosen item's name and description; only a buff item can be used.
    /// </summary>
    public void ItemClick(GameObject cell)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

        SelectItem = ItemManager.Inst.GetItem(Convert.ToUInt32(cell.name));
        if (SelectItem == null)
        {
            InfoObj.SetActive(false);
            return;
        }

        InfoNameLabel.text = DataTableManager.GetTableString(SelectItem.IData.NameID);
        InfoDesLabel.text = DataTableManager.GetTableString(SelectItem.IData.FuncDescripts);
        UseBtnObj.SetActive(SelectItem.IData.UseClass == 3);
        InfoObj.SetActive(true);
    }

    /// <summary>
    /// 使用道具: starts the item's buff (a new one replaces the running one) and takes one from the
    /// stack.
    /// </summary>
    public void UseClick()
    {
        if (SelectItem == null || SelectItem.IData.UseClass != 3)
            return;

        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

        GameMain.saveData.UseItemID = SelectItem.ID;
        GameMain.saveData.UseItemEndTime = DateTime.Now.Ticks + ITEM_BUFF_SECONDS * 10000000L;
        ItemManager.Inst.DeleteItem(SelectItem.Uid, 1);

        UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(51601)
            .Replace("{#a}", DataTableManager.GetTableString(SelectItem.IData.NameID)), null);

        SelectItem = null;
        InfoObj.SetActive(false);
        RefreshItems();
    }
    #endregion

    #region UI按紐
    /// <summary>
    /// 返回目前主要頁面
    /// </summary>
    public void Back()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

        if (GameMain.Inst.gameState == GameState.Main)
        {
            GameMain.Inst.ShowUI(UIMember.UI002_Main);
        }
        else
        {
            GameMain.Inst.ShowUI(UIMember.UI014_LocalCamp);
        }
    }
    #endregion
}
