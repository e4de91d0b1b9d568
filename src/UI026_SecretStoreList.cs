using UnityEngine;
using System;

/// <summary>
/// The secret store on the camp map (tile class 18), open only at certain times. GameMain also
/// takes the head and item icon atlases from it once every screen is built.
/// </summary>
public class UI026_SecretStoreList : MonoBehaviour
{
    #region Field
    public static UI026_SecretStoreList Inst;

    /// <summary>
    /// Atlas of the monster head icons, set in the prefab (GameMain.UIAtlas_HeadIcon).
    /// </summary>
    public UIAtlas HeadIconUIAtlas;
    /// <summary>
    /// Atlas of the item icons, set in the prefab (GameMain.UIAtlas_ItemIcon).
    /// </summary>
    public UIAtlas ItemIconUIAtlas;

    /// <summary>Store row (StoreData) the secret store sells.</summary>
    public const uint SECRET_STORE_ID = 3;

    GameObject ItemInst;
    Transform GoodsGrid;
    UILabel TimeLabel;
    UILabel MoneyLabel;
    #endregion

    #region Event
    void Awake()
    {
        Inst = this;
        ItemInst = transform.Find("Board/Item").gameObject;
        GoodsGrid = transform.Find("Board/Goods/Grid");
        TimeLabel = transform.Find("Board/TimeLabel").GetComponent<UILabel>();
        MoneyLabel = transform.Find("Board/MoneyLabel").GetComponent<UILabel>();
        // Hidden until opened; Inst is already set, so other screens can reach it while inactive.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Opened straight from LocalCampStage when the store's NPC tile is tapped. Like the map
    /// store, the stores are rolled again first once their refresh time has passed.
    /// </summary>
    public void Open()
    {
        if (DateTime.Now >= GameMain.Inst.StoreNextRefreshTimeCatch)
            GameMain.Inst.RefreshStore();

        gameObject.SetActive(true);
        transform.Find("Board/TitleLabel").GetComponent<UILabel>().text = DataTableManager.GetTableString(51250);
        transform.Find("Board/BackBtn/Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50027);
        TimeSpan left = new TimeSpan(Math.Max(SecretStoreTimeLeft(DateTime.Now), 0));
        TimeLabel.text = DataTableManager.GetTableString(51251) + left.Hours + ":" + left.Minutes.ToString("00");
        UI000_Common.Inst.ShowStoreCards(DataTableManager.GetStoreData(SECRET_STORE_ID), ItemInst, GoodsGrid, MoneyLabel);
    }

    /// <summary>
    /// A goods card's buy button; the card is named after its slot.
    /// </summary>
    public void BuyClick(GameObject Card)
    {
        if (UI000_Common.Inst.BuyCommodity(DataTableManager.GetStoreData(SECRET_STORE_ID), int.Parse(Card.name)))
            Open();
    }

    public void Back()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        gameObject.SetActive(false);
    }
    #endregion

    #region Open time
    /// <summary>
    /// True while the secret store is open; LocalCampStage only places its NPC then.
    /// </summary>
    public bool SecretStoreCheckInOpenTime()
    {
        return SecretStoreTimeLeft(DateTime.Now) > 0;
    }

    /// <summary>
    /// Ticks left until the store closes: it opens at each hour of
    /// GameMain.SecretStoreRefreshTimeHour for GameMain.SECRETSOTRE_LAST_TIME; 0 or less when shut.
    /// </summary>
    long SecretStoreTimeLeft(DateTime Now)
    {
        for (int i = 0; i < GameMain.Inst.SecretStoreRefreshTimeHour.Count; i++)
        {
            DateTime open = new DateTime(Now.Year, Now.Month, Now.Day, GameMain.Inst.SecretStoreRefreshTimeHour[i], 0, 0);
            long left = open.Ticks + GameMain.SECRETSOTRE_LAST_TIME - Now.Ticks;
            if (Now >= open && left > 0)
                return left;
        }
        return 0;
    }
    #endregion
}
