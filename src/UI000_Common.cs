using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The common UI on the UI Root object, present from the boot on: the loading cover, the fade mask,
/// the dialogs and the small popups every screen shares (map store, mission start, rewards, "got"
/// panels).
/// </summary>
public class UI000_Common : MonoBehaviour
{
    #region Field
    public static UI000_Common Inst;

    /// <summary>
    /// What a GetNormalPanel popup shows, in the order of a treasure tile's ParmC (0 to 3).
    /// </summary>
    public enum NormalGetClass
    {
        Coin,
        Gold,
        Hp,
        Energy,
    }

    /// <summary>
    /// The store shown by the map store panel, from OpenMapStore; GameMain rebuilds the open panel
    /// when the stores refresh.
    /// </summary>
    public StoreData CurrentStoreData;

    GameObject LoadingObj;
    GameObject AlphaMaskObj;
    TweenAlpha AlphaMaskTween;
    EventDelegate.Callback AlphaMaskFinish;

    GameObject ConfirmDialogObj;
    UILabel ConfirmMsgLabel;
    GameObject ConfirmOKBtn;
    GameObject ConfirmYesBtn;
    GameObject ConfirmNoBtn;
    EventDelegate.Callback ConfirmCallback;
    EventDelegate.Callback YesCallback;
    EventDelegate.Callback NoCallback;

    GameObject LanguagePanelObj;
    GameObject MapStoreObj;
    GameObject MissionDialogueObj;
    EventDelegate.Callback MissionYesCallback;
    EventDelegate.Callback MissionNoCallback;
    GameObject RewardPanelObj;
    GameObject GetPanelObj;

    /// <summary>Fade time of the mask when the caller gives none.</summary>
    const float MASK_DEFAULT_TIME = 0.5f;
    #endregion

    #region Event
    void Awake()
    {
        // Always present and active, so only its parts are hidden here.
        Inst = this;

        LoadingObj = transform.Find("Loading").gameObject;
        AlphaMaskObj = transform.Find("AlphaMask").gameObject;
        AlphaMaskTween = AlphaMaskObj.GetComponent<TweenAlpha>();

        ConfirmDialogObj = transform.Find("ConfirmDialog").gameObject;
        ConfirmMsgLabel = transform.Find("ConfirmDialog/Board/MsgLabel").GetComponent<UILabel>();
        ConfirmOKBtn = transform.Find("ConfirmDialog/Board/OKBtn").gameObject;
        ConfirmYesBtn = transform.Find("ConfirmDialog/Board/YesBtn").gameObject;
        ConfirmNoBtn = transform.Find("ConfirmDialog/Board/NoBtn").gameObject;

        LanguagePanelObj = transform.Find("LanguagePanel").gameObject;
        MapStoreObj = transform.Find("MapStore").gameObject;
        MissionDialogueObj = transform.Find("MissionDialogue").gameObject;
        RewardPanelObj = transform.Find("RewardPanel").gameObject;
        GetPanelObj = transform.Find("GetPanel").gameObject;
    }
    #endregion

    #region Loading
    /// <summary>
    /// Shows or hides the loading cover.
    /// </summary>
    public void ShowLoading(bool IsShow)
    {
        LoadingObj.SetActive(IsShow);
        if (IsShow)
            LoadingObj.transform.Find("Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50302);
    }
    #endregion

    #region Alpha mask
    public void OpenAlphaMask()
    {
        OpenAlphaMask(MASK_DEFAULT_TIME, 1, null);
    }

    public void OpenAlphaMask(float Time)
    {
        OpenAlphaMask(Time, 1, null);
    }

    public void OpenAlphaMask(float Time, int Type)
    {
        OpenAlphaMask(Time, Type, null);
    }

    public void OpenAlphaMask(float Time, EventDelegate.Callback Finish)
    {
        OpenAlphaMask(Time, 0, Finish);
    }

    /// <summary>
    /// Fades the full-screen mask over Time seconds: type 0 from clear to dark, type 1 from dark to
    /// clear. When the fade ends the mask goes away and Finish (may be null) runs.
    /// </summary>
    public void OpenAlphaMask(float Time, int Type, EventDelegate.Callback Finish)
    {
        AlphaMaskFinish = Finish;
        AlphaMaskObj.SetActive(true);
        PlayFade(AlphaMaskTween, Time, Type, AlphaMaskEnd);
    }

    void AlphaMaskEnd()
    {
        AlphaMaskObj.SetActive(false);

        // Taken first, so a callback that opens the mask again keeps its own.
        EventDelegate.Callback finish = AlphaMaskFinish;
        AlphaMaskFinish = null;
        if (finish != null)
            finish();
    }

    public void OpenPanelAlpha(UIPanel Panel, float Time, int Type)
    {
        OpenPanelAlpha(Panel, Time, Type, null);
    }

    /// <summary>
    /// Same fade on the given panel's alpha: type 0 fades it in, type 1 out; Finish runs at the end.
    /// </summary>
    public void OpenPanelAlpha(UIPanel Panel, float Time, int Type, EventDelegate.Callback Finish)
    {
        TweenAlpha tween = Panel.GetComponent<TweenAlpha>();
        if (tween == null)
            tween = Panel.gameObject.AddComponent<TweenAlpha>();

        PlayFade(tween, Time, Type, Finish);
    }

    /// <summary>
    /// Plays a fade: type 0 from alpha 0 to 1, type 1 from 1 to 0; Finish runs at its end.
    /// </summary>
    void PlayFade(TweenAlpha Tween, float Time, int Type, EventDelegate.Callback Finish)
    {
        Tween.from = Type == 0 ? 0f : 1f;
        Tween.to = Type == 0 ? 1f : 0f;
        Tween.duration = Time;
        Tween.ResetToBeginning();
        EventDelegate.Set(Tween.onFinished, Finish);
        Tween.PlayForward();
    }
    #endregion

    #region Dialog
    public void ShowConfirmDialog(string Msg)
    {
        ShowConfirmDialog(Msg, null);
    }

    /// <summary>
    /// Message with one confirm button; Confirm (may be null) runs when it is pressed.
    /// </summary>
    public void ShowConfirmDialog(string Msg, EventDelegate.Callback Confirm)
    {
        ConfirmCallback = Confirm;
        YesCallback = null;
        NoCallback = null;
        OpenDialog(Msg, false);
    }

    /// <summary>
    /// Question with yes and no buttons; either callback may be null.
    /// </summary>
    public void ShowQuesConfirmDialog(string Msg, EventDelegate.Callback Yes, EventDelegate.Callback No)
    {
        ConfirmCallback = null;
        YesCallback = Yes;
        NoCallback = No;
        OpenDialog(Msg, true);
    }

    void OpenDialog(string Msg, bool IsQuestion)
    {
        ConfirmMsgLabel.text = Msg;
        ConfirmOKBtn.SetActive(!IsQuestion);
        ConfirmYesBtn.SetActive(IsQuestion);
        ConfirmNoBtn.SetActive(IsQuestion);
        ConfirmOKBtn.transform.Find("Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50063);
        ConfirmYesBtn.transform.Find("Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50300);
        ConfirmNoBtn.transform.Find("Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(50301);
        ConfirmDialogObj.SetActive(true);
    }

    /// <summary>The confirm button of the message dialog.</summary>
    public void ConfirmClick()
    {
        CloseDialog(ConfirmCallback);
    }

    /// <summary>The yes button of the question dialog.</summary>
    public void YesClick()
    {
        CloseDialog(YesCallback);
    }

    /// <summary>The no button of the question dialog.</summary>
    public void NoClick()
    {
        CloseDialog(NoCallback);
    }

    void CloseDialog(EventDelegate.Callback Callback)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        ConfirmDialogObj.SetActive(false);
        ConfirmCallback = null;
        YesCallback = null;
        NoCallback = null;
        if (Callback != null)
            Callback();
    }

    public GameObject GetConfirmDialog()
    {
        return ConfirmDialogObj;
    }

    /// <summary>
    /// Opens the language choice (from GameMain.LanguageSetting).
    /// </summary>
    public void OpenLanguagePanel()
    {
        LanguagePanelObj.transform.Find("Board/TitleLabel").GetComponent<UILabel>().text = DataTableManager.GetTableString(50303);
        LanguagePanelObj.SetActive(true);
    }

    /// <summary>
    /// A language button: 0 is Chinese, 2 English, as the new game sets it from the system locale.
    /// The saved choice is kept and the hub is drawn again in it.
    /// </summary>
    public void LanguageClick(int Laguage)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        GameMain.saveData.Laguage = Laguage;
        GameSetting.SetLanguageSetting(Laguage);
        LanguagePanelObj.SetActive(false);

        if (UI002_Main.Inst != null && UI002_Main.Inst.gameObject.activeSelf)
            UI002_Main.Inst.Init();
    }

    public void CloseLanguagePanel()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        LanguagePanelObj.SetActive(false);
    }

    /// <summary>
    /// Closes the monster info popup left open by the monster lists.
    /// </summary>
    public void CloseMonPanel()
    {
        if (UI008_MemberInfo.Inst != null)
            UI008_MemberInfo.Inst.gameObject.SetActive(false);
    }
    #endregion

    #region Map store
    /// <summary>
    /// Opens the store of a store tile (tile class 9). Once the stores' next refresh time has
    /// passed, the stores are rolled again first.
    /// </summary>
    public void OpenMapStore(StoreData sData)
    {
        CurrentStoreData = sData;
        if (System.DateTime.Now >= GameMain.Inst.StoreNextRefreshTimeCatch)
            GameMain.Inst.RefreshStore();

        MapStoreObj.transform.Find("Board/TitleLabel").GetComponent<UILabel>().text = DataTableManager.GetTableString(51200);
        MapStoreObj.transform.Find("Board/TimeLabel").GetComponent<UILabel>().text =
            DataTableManager.GetTableString(51201) + GameMain.Inst.StoreNextRefreshTimeCatch.ToString("HH:mm");
        MapStoreObj.SetActive(true);
        ShowStoreCards(sData, MapStoreObj.transform.Find("Board/Item").gameObject, MapStoreObj.transform.Find("Board/Goods/Grid"),
            MapStoreObj.transform.Find("Board/MoneyLabel").GetComponent<UILabel>());
    }

    public void CloseMapStore()
    {
        // CurrentStoreData is kept, so RefreshMapStore can open the same store again.
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        MapStoreObj.SetActive(false);
    }

    /// <summary>
    /// Opens the map store again on CurrentStoreData, after the stores' refresh.
    /// </summary>
    public void RefreshMapStore()
    {
        if (CurrentStoreData != null)
            OpenMapStore(CurrentStoreData);
    }

    public GameObject GetMapStore()
    {
        return MapStoreObj;
    }

    /// <summary>
    /// A goods card's buy button in the map store; the card is named after its slot.
    /// </summary>
    public void MapStoreBuyClick(GameObject Card)
    {
        if (BuyCommodity(CurrentStoreData, int.Parse(Card.name)))
            OpenMapStore(CurrentStoreData);
    }

    /// <summary>
    /// Fills the grid with one card per goods slot of the store on sale now, copied from Template
    /// and named after the slot; MoneyLabel shows what the player has of the store's currency.
    /// </summary>
    public void ShowStoreCards(StoreData sData, GameObject Template, Transform Grid, UILabel MoneyLabel)
    {
        while (Grid.childCount > 0)
            DestroyImmediate(Grid.GetChild(0).gameObject);

        string money = sData.Currency == 0 ? "icon_coin" : "icon_gold";
        MoneyLabel.text = (sData.Currency == 0 ? GameMain.saveData.Coin : GameMain.saveData.Gold).ToString();
        List<string> goods = sData.GetCommodityStr();
        int baseIndex = (sData.ID - 1) * GameMain.STORE_ROW_COUNT_LIMIT;
        for (int i = 0; i < goods.Count; i++)
        {
            if (!GameMain.saveData.StoreCommodityRecord[baseIndex + i])
                continue;

            string[] parm = goods[i].Split(',');
            uint id = System.Convert.ToUInt32(parm[0]);
            GameObject card = NGUITools.AddChild(Grid.gameObject, Template);
            card.name = i.ToString();
            card.SetActive(true);
            ItemData iData = DataTableManager.GetItemData(id);
            SkillData skData = iData == null ? DataTableManager.GetSkillData(id) : null;
            card.transform.Find("NameLabel").GetComponent<UILabel>().text = iData != null
                ? DataTableManager.GetTableString(iData.NameID) : DataTableManager.GetTableString(skData.NameID);
            card.transform.Find("Icon").GetComponent<UISprite>().spriteName = iData != null ? iData.Art2D : skData.Art;
            card.transform.Find("PriceLabel").GetComponent<UILabel>().text = parm[1];
            card.transform.Find("Money").GetComponent<UISprite>().spriteName = money;
            card.transform.Find("SoldOut").gameObject.SetActive(GameMain.saveData.StoreBuyRecord[baseIndex + i]);
            card.transform.Find("BuyBtn").gameObject.SetActive(!GameMain.saveData.StoreBuyRecord[baseIndex + i]);
        }
        Grid.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// Buys the goods of one slot of a store: pays its price in the store's currency, adds the
    /// item (or skill book) and marks the slot bought. Refuses with a message when the slot is
    /// not on sale or already bought, when the player is short of money or the bag is full.
    /// </summary>
    public bool BuyCommodity(StoreData sData, int Slot)
    {
        int index = (sData.ID - 1) * GameMain.STORE_ROW_COUNT_LIMIT + Slot;
        if (!GameMain.saveData.StoreCommodityRecord[index] || GameMain.saveData.StoreBuyRecord[index])
            return false;

        string[] parm = sData.GetCommodityStr()[Slot].Split(',');
        uint id = System.Convert.ToUInt32(parm[0]);
        int price = System.Convert.ToInt32(parm[1]);
        bool isBook = DataTableManager.GetItemData(id) == null;
        int money = sData.Currency == 0 ? GameMain.saveData.Coin : GameMain.saveData.Gold;

        if (money < price)
        {
            ShowConfirmDialog(DataTableManager.GetTableString(sData.Currency == 0 ? 51202u : 51203u));
            return false;
        }
        if (isBook ? GameMain.Inst.CheckNatureSkillPackFull() : GameMain.Inst.CheckItemPackFull())
        {
            ShowConfirmDialog(DataTableManager.GetTableString(isBook ? 50252u : 50237u));
            return false;
        }

        SoundManager.Inst.PlayAudio("Sound/Audio/Click06");
        if (sData.Currency == 0)
            GameMain.saveData.Coin -= price;
        else
            GameMain.saveData.Gold -= price;

        if (isBook)
            NatureAbilityManager.Inst.AddItem(NatureAbilityManager.Inst.CreateItem(id));
        else
            ItemManager.Inst.AddItem(ItemManager.Inst.CreateItem(id));
        GameMain.saveData.StoreBuyRecord[index] = true;

        if (UI014_LocalCamp.Inst != null && UI014_LocalCamp.Inst.gameObject.activeSelf)
            UI014_LocalCamp.Inst.ReviewUI();
        return true;
    }
    #endregion

    #region Mission
    /// <summary>
    /// Shows a mission offered by a mission tile, with accept (Yes) and decline (No) buttons;
    /// OnlyShow leaves only the close button.
    /// </summary>
    public void OpenMissionStart(MissionData mData, EventDelegate.Callback Yes, EventDelegate.Callback No, bool OnlyShow)
    {
        MissionYesCallback = Yes;
        MissionNoCallback = No;
        Transform board = MissionDialogueObj.transform.Find("Board");
        board.Find("TitleLabel").GetComponent<UILabel>().text = DataTableManager.GetTableString(mData.Name);
        board.Find("DesLabel").GetComponent<UILabel>().text = GetMissionTargetText(mData);
        board.Find("YesBtn").gameObject.SetActive(!OnlyShow);
        board.Find("YesBtn/Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(51204);
        board.Find("NoBtn/Label").GetComponent<UILabel>().text = DataTableManager.GetTableString(OnlyShow ? 50063u : 51205u);
        MissionDialogueObj.SetActive(true);
    }

    /// <summary>
    /// What a mission asks for: "Defeat Slime x3", "Go to Forest" ...
    /// </summary>
    public string GetMissionTargetText(MissionData mData)
    {
        string target = string.Empty;
        if (mData.Type == (byte)EnumMissionType.Kill || mData.Type == (byte)EnumMissionType.Capture)
            target = DataTableManager.GetTableString(DataTableManager.GetMonsterData(mData.Request).NameID);
        else if (mData.Type == (byte)EnumMissionType.Collect)
            target = DataTableManager.GetTableString(DataTableManager.GetItemData(mData.Request).NameID);
        else if (mData.Type == (byte)EnumMissionType.Area)
            target = DataTableManager.GetTableString(DataTableManager.GetStageData(mData.Request).AreaNameID);

        return DataTableManager.GetTableString(51206u + mData.Type).Replace("{#a}", target).Replace("{#n}", mData.Param.ToString());
    }

    /// <summary>The accept button of the mission dialog.</summary>
    public void MissionYesClick()
    {
        CloseMissionDialogue(MissionYesCallback);
    }

    /// <summary>The decline (or close) button of the mission dialog.</summary>
    public void MissionNoClick()
    {
        CloseMissionDialogue(MissionNoCallback);
    }

    void CloseMissionDialogue(EventDelegate.Callback Callback)
    {
        MissionDialogueObj.SetActive(false);
        MissionYesCallback = null;
        MissionNoCallback = null;
        if (Callback != null)
            Callback();
    }

    public GameObject GetMissionDialogueObj()
    {
        return MissionDialogueObj;
    }
    #endregion

    #region Reward
    /// <summary>
    /// Offer of the flying reward creature: RewardType 0 to 3 picks the reward; ViewAD runs when the
    /// player agrees to watch the ad.
    /// </summary>
    public void OpenRewardPanel(int RewardType, string Title, string Des, EventDelegate.Callback ViewAD)
    {
    }

    public GameObject GetRewardPanel()
    {
        return RewardPanelObj;
    }
    #endregion

    #region Get panel
    /// <summary>
    /// Popup for coins, gold, hearts or energy gained, with the amount.
    /// </summary>
    public void GetNormalPanel(NormalGetClass GetClass, uint Amount)
    {
    }

    public void OpenGetItemPanel(ItemData iData, int Amount)
    {
    }

    public void OpenGetNatureSkillPanel(SkillData sData, int Amount)
    {
    }

    /// <summary>
    /// Shows the items from the slime's treasure; Finish runs when the popup is closed.
    /// </summary>
    public void OpneSlimeGetItems(List<ItemData> Items, EventDelegate.Callback Finish)
    {
    }

    public GameObject GetGetPanel()
    {
        return GetPanelObj;
    }
    #endregion
}
