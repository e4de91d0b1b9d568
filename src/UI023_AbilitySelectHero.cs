/*
 * Screen where the player picks one unit from the pack before moving on to
 * UI024_AbilitySelectToMon. Open marks this screen as the monster-detail origin, and Init refills
 * the header, asks MonItemManager to list GameMain.Inst.PlayerPack by the current sort key and
 * registers this screen's item callbacks. The pick is held both in CurrentSelectUnit and in
 * GameMain.Inst.NatureAbSelectMonBase; the shared field outlives the screen, so reopening
 * highlights it again, OKPress requires it and Back clears it before returning to the town map.
 * OpenSort slides the sort panel in or out, and FilterSelect sets GameMain.Inst.MonsterSortItem,
 * reversing the order when the same key is chosen twice.
 */
using UnityEngine;
using System;

public class UI023_AbilitySelectHero : MonoBehaviour
{
    public static UI023_AbilitySelectHero Inst              = null;

    UILabel CoinLabel;                          //金幣
    UILabel GoldLabel;                          //鑽石
    UILabel TitleLabel;

    UILabel PlayerLevel;                        //玩家等級
    UILabel HeartLabel;                         //體力
    UILabel HeartMaxLabel;                      //體力最大值
    UILabel MoveLabel;                          //行動力
    UILabel MoveMaxLabel;                       //行動力最大值
    UILabel EnergyRcTimeLabel;                  //體力回復計時器

    UISprite FilterArrow;                       //過濾器箭頭
    UISprite FilterIcon;                        //過濾器 Icon
    UISprite URBtn_Bg;
    UISprite AttriBtn_Bg;
    UISprite LvBtn_Bg;
    UISprite NoBtn_Bg;
    /// <summary>
    /// True while the sort panel is slid out; each OpenSort call flips it, and Init leaves it as it
    /// is.
    /// </summary>
    bool CurrentFilterOpenState;
    
    UILabel AmountLabel;
    UILabel NextLabelLabel;
    UILabel BackBtnLabel;
    UILabel UnderDesLabel;
    
    /// <summary>
    /// The unit currently highlighted in the list, or null before any pick.
    /// </summary>
    PlayerBaseUnit CurrentSelectUnit;

    /// <summary>
    /// Passed to ShowItem as the reverse-order flag; Init sets it to false.
    /// </summary>
    bool IsReverse;

    void Awake()
    {
        Inst = this;

        //最上排
        CoinLabel = this.transform.Find("UpPanel/CoinLabel").GetComponent<UILabel>();
        GoldLabel = this.transform.Find("UpPanel/GoldLabel").GetComponent<UILabel>();
        TitleLabel = this.transform.Find("UpPanel/TitleLabel").GetComponent<UILabel>();

        PlayerLevel = this.transform.Find("UpPanel/PlayerLvLabel").GetComponent<UILabel>();
        HeartLabel = this.transform.Find("UpPanel/HeartLabel").GetComponent<UILabel>();
        HeartMaxLabel = this.transform.Find("UpPanel/HeartMaxLabel").GetComponent<UILabel>();
        MoveLabel = this.transform.Find("UpPanel/MoveLabel").GetComponent<UILabel>();
        MoveMaxLabel = this.transform.Find("UpPanel/MoveMaxLabel").GetComponent<UILabel>();
        EnergyRcTimeLabel = this.transform.Find("UpPanel/EnergyRcTimeLabel").GetComponent<UILabel>();

        URBtn_Bg = this.transform.Find("UpPanel/SetObj/Btns/UR/Btn").GetComponent<UISprite>();
        AttriBtn_Bg = this.transform.Find("UpPanel/SetObj/Btns/Attri/Btn").GetComponent<UISprite>();
        LvBtn_Bg = this.transform.Find("UpPanel/SetObj/Btns/Lv/Btn").GetComponent<UISprite>();
        NoBtn_Bg = this.transform.Find("UpPanel/SetObj/Btns/No/Btn").GetComponent<UISprite>();

        FilterIcon = this.transform.Find("UpPanel/SortBtn").GetComponent<UISprite>();
        FilterArrow = this.transform.Find("UpPanel/SortArrow").GetComponent<UISprite>();
        AmountLabel = this.transform.Find("UpPanel/AmountLabel").GetComponent<UILabel>();

        BackBtnLabel = this.transform.Find("BackObj/BackLabel").GetComponent<UILabel>();
        UnderDesLabel = this.transform.Find("UnderObj/DesLabel").GetComponent<UILabel>();
        NextLabelLabel = this.transform.Find("UnderObj/BtnObj/Label").GetComponent<UILabel>();
       
        this.gameObject.SetActive(false);
    }

    public void Open()
    {
        // Tells GameMain which screen the monster detail view was opened from.
        GameMain.Inst.MonDetailFromState = MonDetailFrom.UI023_AbilitySelectHero;

        Init();
        this.gameObject.SetActive(true);
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1, null);

        // Starts tutorial step "9" only while that step is unfinished and the tutorial panel
        // exists.
        if (UI030_NewLession.Inst != null && GameMain.saveData.NewTeachIsOvered_9 == false)
            UI030_NewLession.Inst.Open("9");
    }

    void Init()
    {
        IsReverse = false;
        CurrentSelectUnit = null;
        // The sort panel keeps its state across openings; the arrow shows that state.
        FilterArrow.spriteName = CurrentFilterOpenState ? "btn_filter_down" : "btn_filter_up";

        CoinLabel.text = GameMain.saveData.Coin.ToString();
        GoldLabel.text = GameMain.saveData.Gold.ToString();
        TitleLabel.text = DataTableManager.GetTableString(50257);         //替換一個技能放到萌怪上
        PlayerLevel.text = GameMain.saveData.Level.ToString();
        HeartLabel.text = GameMain.saveData.Hp.ToString();
        HeartMaxLabel.text = "/" + GameMain.SLIME_HP_LIMIT.ToString();
        MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue.ToString();

        NextLabelLabel.text = DataTableManager.GetTableString(50254);     //確定選擇技能要放到的個體。
        BackBtnLabel.text = DataTableManager.GetTableString(50027);
        UnderDesLabel.text = DataTableManager.GetTableString(50094);

        // Shows the pack fill as count over PLAYER_PACK_LIMIT.
        AmountLabel.text = GameMain.Inst.PlayerPack.Count + " / " + GameMain.PLAYER_PACK_LIMIT.ToString();

        if (GameMain.Inst.MonsterSortItem == SortItem.Lv)
        {
            FilterIcon.spriteName = "icons_filter_lv";
        }
        else if (GameMain.Inst.MonsterSortItem == SortItem.UR)
        {
            FilterIcon.spriteName = "icons_filter_rarity";
        }
        else if (GameMain.Inst.MonsterSortItem == SortItem.Attribute)
        {
            FilterIcon.spriteName = "icons_filter_attributes";
        }

        //本地顯示
        MonItemManager.Inst.ShowItem(GameMain.Inst.PlayerPack, GameMain.Inst.MonsterSortItem, false);
        //點下 Item 後呼叫
        MonItemManager.Inst.AddEventCallbacks(ItemClick, ItemPress, ItemRelease);

        // A pick kept from an earlier visit is selected again, so its highlight comes back without
        // a click.
        if(GameMain.Inst.NatureAbSelectMonBase != null)
            ItemClick(GameMain.Inst.NatureAbSelectMonBase);
    }

    void ItemClick(PlayerBaseUnit unit)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        // The old highlight is cleared before the new one is set, so clicking the same unit again
        // still leaves it highlighted.
        if(CurrentSelectUnit != null)
            MonItemManager.Inst.SetHilightDisable(CurrentSelectUnit.Ability.UID);

        //讀檔後會呼叫Item Click 此時 GameMain.Inst.NatureAbSelectMonBase 該值不是 null。
        if(GameMain.Inst.NatureAbSelectMonBase != null)
            MonItemManager.Inst.SetHilightDisable(GameMain.Inst.NatureAbSelectMonBase.Ability.UID);

        // On the restore path from Init, unit equals the stored pick, so the two clears above and
        // this set end on the same unit.
        CurrentSelectUnit = unit;
        MonItemManager.Inst.SetHilight(unit.Ability.UID);

        // Stored on GameMain, where OKPress checks it and Back clears it.
        GameMain.Inst.NatureAbSelectMonBase = unit;
    }

    void ItemPress(PlayerBaseUnit Pb)
    {

    }

    void ItemRelease(PlayerBaseUnit Pb)
    {

    }

    //按下確定選擇按鈕
    public void OKPress()
    {
        // Without a pick, a dialog is shown and the screen stays open.
        if (GameMain.Inst.NatureAbSelectMonBase == null)
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50249));      //請選擇要替換的技能。
            return;
        }

        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1, null);
        // Hides this screen and the monster panel before UI024 is shown; the pick stays in
        // GameMain.Inst.NatureAbSelectMonBase.
        this.gameObject.SetActive(false);

        UI000_Common.Inst.CloseMonPanel();
        GameMain.Inst.ShowUI(UIMember.UI024_AbilitySelectToMon);
    }

    public void Back()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        UI000_Common.Inst.CloseMonPanel();
        this.gameObject.SetActive(false);

        UI000_Common.Inst.ShowLoading(true);
        // Clears the pick so the next Open starts with nothing selected.
        GameMain.Inst.NatureAbSelectMonBase = null;
        // Returns to the local camp through OpenLocalCamp after a 0.5 second wait, while the
        // loading screen is up.
        CorutineInstance.Inst.TimeWaitEvent(OpenLocalCamp, 0.5f);
    }

    void OpenLocalCamp()
    {
        // The return always goes to the town map, whatever area was set before.
        GameMain.Inst.LocalAreaID = GameMain.Inst.TOWN_MAP_ID;
        this.gameObject.SetActive(false);
        GameMain.Inst.ShowUI(UIMember.UI014_LocalCamp);
    }

    /// <summary>
    ///  點選 Sort Btn
    /// </summary>
    public void OpenSort(TweenPosition tween)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        tween.enabled = true;
        // All four sort buttons are reset to BTN_TURN2 first, and only the one matching the
        // current key is then set to BTN_TURN.
        URBtn_Bg.spriteName = "BTN_TURN2";
        AttriBtn_Bg.spriteName = "BTN_TURN2";
        LvBtn_Bg.spriteName = "BTN_TURN2";
        NoBtn_Bg.spriteName = "BTN_TURN2";
        if (GameMain.Inst.MonsterSortItem == SortItem.UR)
        {
            FilterIcon.spriteName = "icons_filter_rarity";
            URBtn_Bg.spriteName = "BTN_TURN";
        }
        else if (GameMain.Inst.MonsterSortItem == SortItem.Attribute)
        {
            FilterIcon.spriteName = "icons_filter_attributes";
            AttriBtn_Bg.spriteName = "BTN_TURN";
        }
        else if (GameMain.Inst.MonsterSortItem == SortItem.Lv)
        {
            FilterIcon.spriteName = "icons_filter_lv";
            LvBtn_Bg.spriteName = "BTN_TURN";
        }
        else if (GameMain.Inst.MonsterSortItem == SortItem.ID)
        {
            FilterIcon.spriteName = "No2";
            NoBtn_Bg.spriteName = "BTN_TURN";
        }

        // A closed panel plays forward with the arrow pointing down, and an open one plays in
        // reverse; the state flips once the tween has started.
        if (CurrentFilterOpenState == false)
        {
            FilterArrow.spriteName = "btn_filter_down";
            tween.PlayForward();
            
        }
        else
        {
            FilterArrow.spriteName = "btn_filter_up";
            tween.PlayReverse();
        }

        CurrentFilterOpenState = !CurrentFilterOpenState;
    }

    /// <summary>
    /// 選擇過濾器
    /// </summary>
    public void FilterSelect(TweenPosition tween, string name)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        // Picking the current key again flips the order, and a new key starts in the normal order:
        // Lv then Lv gives reverse, and UR after that gives normal again.
        if (name == "Lv")
        {
            if (GameMain.Inst.MonsterSortItem == SortItem.Lv)
                IsReverse = !IsReverse;
            else
                IsReverse = false;

            GameMain.Inst.MonsterSortItem = SortItem.Lv;
            FilterIcon.spriteName = "icons_filter_lv";
        }
        else if (name == "UR")
        {
            if (GameMain.Inst.MonsterSortItem == SortItem.UR)
                IsReverse = !IsReverse;
            else
                IsReverse = false;

            GameMain.Inst.MonsterSortItem = SortItem.UR;
            FilterIcon.spriteName = "icons_filter_rarity";
        }
        else if (name == "Attri")
        {
            if (GameMain.Inst.MonsterSortItem == SortItem.Attribute)
                IsReverse = !IsReverse;
            else
                IsReverse = false;

            GameMain.Inst.MonsterSortItem = SortItem.Attribute;
            FilterIcon.spriteName = "icons_filter_attributes";
        }
        else if (name == "No")
        {
            if (GameMain.Inst.MonsterSortItem == SortItem.ID)
                IsReverse = !IsReverse;
            else
                IsReverse = false;
            GameMain.Inst.MonsterSortItem = SortItem.ID;
            FilterIcon.spriteName = "No2";
        }

        // The list is redrawn and the callbacks are registered again after each sort change; an
        // unknown name leaves the key as it was but still redraws.
        MonItemManager.Inst.ShowItem(GameMain.Inst.PlayerPack, GameMain.Inst.MonsterSortItem, IsReverse);
        MonItemManager.Inst.AddEventCallbacks(ItemClick, ItemPress, ItemRelease);

        // Sets the button backgrounds for the new key and toggles the panel, which closes it when
        // it was open.
        OpenSort(tween);
    }

    /// <summary>
    /// 體力, 行動力計時器
    /// </summary>
    void FixedUpdate()
    {
        // Like the teleport list, energy and its recovery timer are refreshed every physics step
        // while the screen is active; MoveLabel is only set here.
        MoveLabel.text = GameMain.saveData.Energy.ToString();
        EnergyRcTimeLabel.text = GameMain.Inst.GetRecoverPointTimer();
    }
}
