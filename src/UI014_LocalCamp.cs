/*
 * Drives the local area map screen. Awake caches labels and sprites found by path under this
 * object, takes the LocalCampStage from GameMain's map origin, and hides the object. Open runs
 * Init, which marks enter-stage missions done for this area, builds the stage and sets the title
 * and music. It then runs ReviewUI, which copies save data onto the labels. LateUpdate shows the
 * screen and hides the loading overlay once the stage reports its setup complete. Buttons that
 * leave the map share one pattern: refuse while the slime moves or the first tutorial is
 * unfinished, play a click, tear down the stage with ReleaseAll, then ask GameMain to show another
 * UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.SceneManagement;
using SmartLocalization;

/// <summary>
/// 大地圖主介面
/// </summary>
public class UI014_LocalCamp : MonoBehaviour {

    //static value
    public static UI014_LocalCamp Inst;


    //label value
    UILabel coinLabel;
    UILabel GoldLabel;
    UILabel TitleLabel;
    UILabel PlayerLevel;
    UISprite PlayerExp;
    UILabel HeartLabel;
    UILabel HeartMaxLabel;
    UILabel MoveLabel;
    UILabel MoveMaxLabel;
    UILabel EnergyRcTimeLabel;
    UILabel TeamLabel;
    UILabel HeroLabel;
    UILabel BagLabel;
    UILabel ShopLabel;
    UILabel FeedLabel;
    UILabel BackLabel;
    /// <summary>
    /// These two button sprites are switched between their on and off variants by ReviewUI and by
    /// the audio and music setting handlers, always reading the state from save data.
    /// </summary>
    UISprite MusicSprite;
    UISprite AudioSprite;
    //item effect UI
    Transform ItemEffectTrans;
    UISprite ItemEffectIcon;
    Transform ItemEffectDesTrans;
    UILabel ItemEffectDesLabel;
    UILabel ItemEffectTimeLabel;
    //mission complete flag
    UISprite MissionCompIcon;
    //領導組
    LocalCampStage LocalStage;

    /// <summary>
    /// The start-button group: Init rewinds every child's UITweener and StartAnim plays them
    /// forward, and its BoxCollider is enabled only while that animation runs.
    /// </summary>
    GameObject GameStartlObj;
    //talk group
    public Transform TalkGroup;

    //是否由城鎮回來的
    bool IsToTown = false;

    /// <summary>
    /// Every lookup uses Transform.Find with a fixed path, so a child renamed or moved in the
    /// prefab makes Find return null and the chained GetComponent throw a NullReferenceException
    /// here.
    /// </summary>
    void Awake()
    {
        Inst = this;

        //get the reference of the label
        coinLabel = transform.Find("UpPanel/CoinLabel").GetComponent<UILabel>();
        GoldLabel = transform.Find("UpPanel/GoldLabel").GetComponent<UILabel>();
        TitleLabel = transform.Find("UpPanel/TitleLabel").GetComponent<UILabel>();
        PlayerLevel = transform.Find("UpPanel/PlayerLvLabel").GetComponent<UILabel>();
        PlayerExp = transform.Find("UpPanel/ExpUpLine").GetComponent<UISprite>();
        HeartLabel = transform.Find("UpPanel/HeartLabel").GetComponent<UILabel>();
        HeartMaxLabel = transform.Find("UpPanel/HeartMaxLabel").GetComponent<UILabel>();
        MoveLabel = transform.Find("UpPanel/MoveLabel").GetComponent<UILabel>();
        MoveMaxLabel = transform.Find("UpPanel/MoveMaxLabel").GetComponent<UILabel>();
        EnergyRcTimeLabel = transform.Find("UpPanel/EnergyRcTimeLabel").GetComponent<UILabel>();

        BackLabel = transform.Find("UnderPanel/Back/BackLabel").GetComponent<UILabel>();
        TeamLabel = transform.Find("UnderPanel/Team/TeamLabel").GetComponent<UILabel>();
        HeroLabel = transform.Find("UnderPanel/Hero/HeroLabel").GetComponent<UILabel>();
        BagLabel = transform.Find("UnderPanel/BAG/BagLabel").GetComponent<UILabel>();
        ShopLabel = transform.Find("UnderPanel/Shop/ShopLabel").GetComponent<UILabel>();
        FeedLabel = transform.Find("UnderPanel/Feed/FeedLabel").GetComponent<UILabel>();

        MusicSprite = transform.Find("UpPanel/SetObj/Btns/MusicBtn").GetComponent<UISprite>();
        AudioSprite = transform.Find("UpPanel/SetObj/Btns/AudioBtn").GetComponent<UISprite>();

        MissionCompIcon = transform.Find("MissionCompIcon").GetComponent<UISprite>();

        GameStartlObj = transform.Find("GameStart").gameObject;

        ItemEffectTrans = transform.Find("ItemEffectObj");
        ItemEffectIcon = transform.Find("ItemEffectObj/ItemInst/Pic").GetComponent<UISprite>();
        ItemEffectDesTrans = transform.Find("ItemEffectObj/DescriptObj");
        ItemEffectDesLabel = transform.Find("ItemEffectObj/DescriptObj/DescriptLabel").GetComponent<UILabel>();
        ItemEffectTimeLabel = transform.Find("ItemEffectObj/TimeLabel").GetComponent<UILabel>();
        TalkGroup = transform.Find("TalkGroup");



        // If GameMain or its map origin is absent, only a message is printed and LocalStage stays
        // null; Init calls LocalStage.Init without a check, so it depends on this lookup
        // succeeding.
        if (GameMain.Inst)
        {
            if (GameMain.Inst._MapOriginPos != null)
            {
                LocalStage = GameMain.Inst._MapOriginPos.GetComponent<LocalCampStage>();
            }
            else
            {
                print("UI014_LocalCamp . No GameMain.Inst._MapOriginPos");
            }

        }
        else
        {
            print("UI014_LocalCamp . No GameMain.Inst");
        }
        // The screen starts hidden, and Open never activates it directly; LateUpdate switches it
        // on once the stage signals that its camp setup is complete.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 打開自己
    /// </summary>
    public void Open()
    {
        // The loading overlay shown here is hidden again in LateUpdate, when
        // LocalCampStage.Inst.IsCampInitComplete becomes true.
        UI000_Common.Inst.ShowLoading(true);
        Resources.UnloadUnusedAssets();
        // Init must run before the tutorial checks below, because it sets IsToTown, which decides
        // whether lesson 8 can open.
        Init();
        ReviewUI();

        //設定遊戲狀態 不是戰鬥中
        GameMain.Inst.gameState = GameState.LocalMap;

        //開啟教學篇------------------------------
        if (UI030_NewLession.Inst != null && !GameMain.saveData.NewTeachIsOvered_1)
        {
            UI030_NewLession.Inst.Open("1_1");
        }

        //戰鬥完升級----------------------------------------
        if (GameMain.Inst.IsInGameLevelUp)
        {
            // A pending level-up panel takes priority, so lessons 3 and 8 are not opened in the
            // same call; lesson 1_1 above can still open alongside it.
            UI028_LevelUpPanel.Inst.Open(LevelUpEnd);            
        }
        else if (UI030_NewLession.Inst != null && !GameMain.saveData.NewTeachIsOvered_3 && GameMain.saveData.NewTeachIsOvered_2)
        {
            UI030_NewLession.Inst.Open("3");
        }
        else if (IsToTown && UI030_NewLession.Inst != null && !GameMain.saveData.NewTeachIsOvered_8)
        {
            UI030_NewLession.Inst.Open("8");
        }

    }
    /// <summary>
    /// Passed to the level-up panel as its completion callback; it clears the flag so the next Open
    /// does not show the panel again, then refreshes the labels with the new level data.
    /// </summary>
    void LevelUpEnd() {
        GameMain.Inst.IsInGameLevelUp = false;
        ReviewUI();
    }


    /// <summary>
    /// Acts once per stage setup: after showing the screen and the 3D map camera it resets
    /// IsCampInitComplete to false, so a later Open waits until the stage raises the flag again.
    /// </summary>
    void LateUpdate()
    {
        if (LocalCampStage.Inst!=null && LocalCampStage.Inst.IsCampInitComplete)
        {
            //開啟字卡UI
            gameObject.SetActive(true);

            //開啟3DUI
            GameMain.Inst._UI3DMapCamera.gameObject.SetActive(true);

            UI000_Common.Inst.ShowLoading(false);

            LocalCampStage.Inst.IsCampInitComplete = false;
        }
    }

    //道具效果提示 按下
    public void ItemEffectPress()
    {
        // The description popup stays up only while the icon is held; ReviewUI also closes it on
        // every refresh.
        ItemEffectDesTrans.gameObject.SetActive(true);
    }

    //道具效果提示 放開
    public void ItemEffectRelease()
    {
        ItemEffectDesTrans.gameObject.SetActive(false);
    }

    /// <summary>
    /// 開啟營地
    /// </summary>
    public void ShowCamp()
    {
    }

    /// <summary>
    /// 初始化
    /// </summary>
    void Init()
    {
        //取得大圖ID
        ushort areaID = 0;
        // In debug mode the tiles and stage come from the test ID; otherwise LocalAreaID is cast
        // to ushort, so values above 65535 wrap.
        if (SolvariaDebug.Inst.StartToDebug)
        {
            areaID = SolvariaDebug.Inst.LocalMapTestID;
            
        }
        else
        {
            areaID = (ushort)GameMain.Inst.LocalAreaID;
        }

        // areaData is always read from GameMain.Inst.LocalAreaID rather than areaID, so in debug
        // mode the title, world and mission check follow the real area while the tiles follow the
        // test ID.
        StageData areaData = DataTableManager.GetStageData(GameMain.Inst.LocalAreaID);

        //更新「觸發完成關卡」
        for (int i = 0; i < GameMain.saveData.MissionActionRecord.Count; i++)
        {
            // MissionActionRecord and MissionCourseRecord are read as parallel lists by index. For
            // example, with records [7, 12], where mission 12 is EnterStage and its Request equals
            // this area's ID, MissionCourseRecord[1] becomes 1, which CheckMissionComplete then
            // reports as done.
            MissionData misData = DataTableManager.GetMissionData(GameMain.saveData.MissionActionRecord[i]);

            if (misData != null && misData.Type == MissionConditionType.EnterStage)
            {
                //這個任務完成
                if (areaData.ID == misData.Request)
                {
                    GameMain.saveData.MissionCourseRecord[i] = 1;
                }
            }
        }


        //讀資料
        List<CampMapData> data = DataTableManager.GetLocalMapTiles(areaID);

        //沒資料
        if(data==null) {
            // Returning here skips stage setup, the title and the button reset, although the
            // mission progress above has already been written.
            print("這區域地圖資料有錯 : " + areaID);
            return;
        }

        //設定物件                       
        LocalStage.Init(areaID);

        //一般路線
        if (areaID != GameMain.Inst.TOWN_MAP_ID)
        {

            // Outside the town, the area becomes the saved current stage and music is chosen by
            // world ID. For example, world 3 plays Sound/Music/LocalMap/3. The town branch sets
            // only a fixed title and leaves the current music playing.
            IsToTown = false;
            GameMain.saveData.CurrentStageID = areaID;
            // The area map walks the slime on the stage's own world after a portal.
            GameMain.Inst.WorldAreaID = (int)areaData.WorldID;
            TitleLabel.text = DataTableManager.GetTableString(areaData.AreaNameID);

            SoundManager.Inst.PlayMusic("Sound/Music/LocalMap/" + areaData.WorldID);
        }
        //從城鎮回來
        else
        {
            IsToTown = true;
            TitleLabel.text = DataTableManager.GetTableString(50105);
        }

        //按鈕
        for (int i = 0; i < GameStartlObj.transform.childCount; i++)
        {
            // Each child tween is rewound so StartAnim can play it forward again on the next
            // visit, and the collider starts disabled.
            GameStartlObj.transform.GetChild(i).GetComponent<UITweener>().ResetToBeginning();
        }
        GameStartlObj.GetComponent<BoxCollider>().enabled=(false);
    }

    /// <summary>
    /// 開啟標記傳送祭壇
    /// </summary>
    public void OpenSetTeleportMark()
    {
        //在城鄉中設定
        if (GameMain.Inst.LocalAreaID==GameMain.Inst.TOWN_MAP_ID)
        {
            // The checks run in a fixed order and the first match shows its dialog and stops:
            // town, trap tile, already marked tile, slime moving, hard mark limit, then the
            // capacity earned so far. The mark panel opens only when none apply.
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50222), null);            
        }
        //設定在陷阱上
        else if(LocalCampStage.Inst.SlimeCharacter.Cell.CData.TileClass == MapTileClass.Trap || LocalCampStage.Inst.SlimeCharacter.Cell.CData.TileClass == MapTileClass.DropTrap)
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50244), null);
        }
        else if (GameMain.saveData.MapMarkTileID.Contains(Convert.ToUInt32(LocalCampStage.Inst.SlimeCharacter.Cell.name)))
        {
            // The tile ID is parsed from the cell GameObject's name, and Convert.ToUInt32 throws
            // if that name is not numeric; MapMarkDescript is indexed by the same position as
            // MapMarkTileID.
            int markIndex = GameMain.saveData.MapMarkTileID.IndexOf(Convert.ToUInt32(LocalCampStage.Inst.SlimeCharacter.Cell.name));

            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50223) + "\n" + GameMain.saveData.MapMarkDescript[markIndex], null);
        }
        //角色移動中不可點
        else if (LocalCampStage.Inst!=null && LocalCampStage.Inst.SlimeAction == LocalCampStage.enumSlimeAction.moveing)
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50245), null);
        }
        else if (GameMain.saveData.MapMarkSrageID.Count >= GameMain.MAP_MARK_LIMIT)
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50201), null);
        }
        else if (GameMain.saveData.MapMarkSrageID.Count >= GameMain.MAP_MARK_INIT_AMOUNT + GameMain.saveData.MapMarkExpandAmount * 5)
        {
            // Earned capacity is MAP_MARK_INIT_AMOUNT plus five per expansion. For example, an
            // initial amount of 3 with 2 expansions allows 13 marks, and with 13 saved the dialog
            // shows "13 / 13" between two table strings.
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50274) +GameMain.saveData.MapMarkSrageID.Count+" / "+ (GameMain.MAP_MARK_INIT_AMOUNT + GameMain.saveData.MapMarkExpandAmount * 5)+DataTableManager.GetTableString(50275), null);            
        }
        else
        {
            SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
            UI021_TeleportMark.Inst.Open();
        }
    }

    /// <summary>
    /// 按下離開
    /// </summary>
    public void Back()
    {
        // This guard is shared by every leaving button: nothing happens while the slime is moving
        // or before the first tutorial is over.
        if (LocalCampStage.Inst.SlimeAction == LocalCampStage.enumSlimeAction.moveing || !GameMain.saveData.NewTeachIsOvered_1 )
        {
            return;
        }
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        ReleaseAll();

        if (GameMain.Inst.LocalAreaID == GameMain.Inst.TOWN_MAP_ID)
        {
            // Leaving from the town resets SlimePlaceTileInTown to 0; leaving any other area keeps
            // its value.
            GameMain.Inst.SlimePlaceTileInTown = 0;
        }
        // The main UI is shown from BackFinish, the mask's callback, whereas the other leaving
        // buttons call ShowUI immediately after opening the mask.
        UI000_Common.Inst.OpenAlphaMask(0.30f, 0, BackFinish);
    }
    void BackFinish() {
        GameMain.Inst.ShowUI(UIMember.UI002_Main);
    }

    /// <summary>
    /// Tears down everything the map owns: stage state and map, the slime object, any flying reward
    /// text with its camera, the 3D map camera and spawned talk entries. It dereferences
    /// LocalCampStage.Inst and SlimeCharacter without checks, so it must run while the stage still
    /// exists.
    /// </summary>
    public void ReleaseAll()
    {
        //清除場景
        LocalCampStage.Inst.Release();
        LocalCampStage.Inst.DestoryMap();

        Destroy(LocalCampStage.Inst.SlimeCharacter.gameObject);

        //移除可能要移除的獎勵文字
        if (LocalCampStage.Inst.RewardFlyObj != null)
        {
            // The reward counter is zeroed together with destroying the reward object, so no count
            // is left over for a text that no longer exists.
            LocalCampStage.Inst.RewardOutCounter = 0;

            GameMain.Inst._UICamReward.gameObject.SetActive(false);
            Destroy(LocalCampStage.Inst.RewardFlyObj.gameObject);
        }

        GameMain.Inst._UI3DMapCamera.gameObject.SetActive(false);

        //清空交談群組
        if (TalkGroup != null)
        {
            for (int i = 0; i < TalkGroup.transform.childCount; i++)
            {
                // Unity's Destroy takes effect at the end of the frame, so childCount does not
                // shrink during this loop and every child is reached.
                Destroy(TalkGroup.transform.GetChild(i).gameObject);
            }
        }
    }


    /// <summary>
    /// 開啟任務列表
    /// </summary>
    public void OpenMission()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        UI015_MissionList.Inst.Open();
    }

    /// <summary>
    /// 打開背包
    /// </summary>
    public void OpenBag()
    {
        if (LocalCampStage.Inst.SlimeAction == LocalCampStage.enumSlimeAction.moveing || !GameMain.saveData.NewTeachIsOvered_1)
        {
            return;
        }
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        ReleaseAll();
        UI000_Common.Inst.OpenAlphaMask(0.30f, 0, null);
        GameMain.Inst.ShowUI(UIMember.UI010_WorldBag);
    }

    /// <summary>
    /// 食譜
    /// </summary>
    public void EatOpen()
    {
        if (LocalCampStage.Inst.SlimeAction == LocalCampStage.enumSlimeAction.moveing || !GameMain.saveData.NewTeachIsOvered_1)
        {
            return;
        }
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        ReleaseAll();
        UI000_Common.Inst.OpenAlphaMask(0.30f, 0, null);
        GameMain.Inst.ShowUI(UIMember.UI012_EatMain);
    }

    /// <summary>
    /// 隊伍
    /// </summary>
    public void TeamOpen()
    {
        if (LocalCampStage.Inst.SlimeAction == LocalCampStage.enumSlimeAction.moveing || !GameMain.saveData.NewTeachIsOvered_1)
        {
            return;
        }
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        ReleaseAll();
        UI000_Common.Inst.OpenAlphaMask(0.30f, 1, null);
        GameMain.Inst.ShowUI(UIMember.UI004_BattleTeam);
    }

    /// <summary>
    /// 商店
    /// </summary>
    public void ShopOpen()
    {       

        if (LocalCampStage.Inst.SlimeAction == LocalCampStage.enumSlimeAction.moveing || !GameMain.saveData.NewTeachIsOvered_1)
        {
            return;
        }

        //判斷網路是否連線
        int networkType = GameMain.ConnectionStatus();

        // A connection status of 0 is treated as offline, and the shop does not open.
        if (networkType == 0)
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50202), null);
    
            return;
        }
        else if (IAPManager.Inst.IsInitialized() == false)
        {
            // When purchasing is not yet initialised, the shop opens later from IAPInitComplete,
            // or IAPInitFailed shows an error; no click sound or teardown happens until then.
            IAPManager.Inst.onIAPInitComplete = IAPInitComplete;

            IAPManager.Inst.onIAPInitFailed = IAPInitFailed;
            IAPManager.Inst.InitializePurchasing();
        }
        else
        {
            SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
            ReleaseAll();
            UI000_Common.Inst.OpenAlphaMask(0.30f, 1, null);
            GameMain.Inst.ShowUI(UIMember.UI029_Shop);
        }


    }

    /// <summary>
    /// Performs the same steps as the ready branch of ShopOpen, then clears both callbacks so a
    /// later initialisation elsewhere does not reopen the shop from this screen.
    /// </summary>
    public void IAPInitComplete()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        ReleaseAll();
        UI000_Common.Inst.OpenAlphaMask(0.30f, 1, null);
        GameMain.Inst.ShowUI(UIMember.UI029_Shop);

        IAPManager.Inst.onIAPInitComplete = null;
        IAPManager.Inst.onIAPInitFailed = null;
    }

    public void IAPInitFailed()
    {
        // Shows the failure dialog, then detaches both callbacks, exactly as IAPInitComplete does.
        UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50203), null);

        IAPManager.Inst.onIAPInitComplete = null;
        IAPManager.Inst.onIAPInitFailed = null;
    }


    /// <summary>
    /// 英雄角色
    /// </summary>
    public void HeroOpen()
    {
        if (LocalCampStage.Inst.SlimeAction == LocalCampStage.enumSlimeAction.moveing || !GameMain.saveData.NewTeachIsOvered_1)
        {
            return;
        }
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        ReleaseAll();
        UI000_Common.Inst.OpenAlphaMask(0.30f, 0, null);
        GameMain.Inst.ShowUI(UIMember.UI020_HeroShow);
    }


    /// <summary>
    /// 讀取UI狀態
    /// </summary>
    public void ReviewUI()
    {

        // Called from Open and from LevelUpEnd. The heart maximum comes from the constant
        // SLIME_HP_LIMIT and the energy maximum from save data; the current energy value is
        // written every physics step by FixedUpdate instead.
        coinLabel.text = GameMain.saveData.Coin.ToString();
        GoldLabel.text = GameMain.saveData.Gold.ToString();
        PlayerLevel.text = GameMain.saveData.Level.ToString();
        PlayerExp.fillAmount = UI002_Main.Inst.getExpLine();
        HeartLabel.text = GameMain.saveData.Hp.ToString(); 
        HeartMaxLabel.text = "/" + GameMain.SLIME_HP_LIMIT.ToString();
        MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue.ToString();
        BackLabel.text = DataTableManager.GetTableString(50027);
        TeamLabel.text = DataTableManager.GetTableString(50028);
        HeroLabel.text = DataTableManager.GetTableString(50029);
        BagLabel.text = DataTableManager.GetTableString(50030);
        ShopLabel.text = DataTableManager.GetTableString(50031);
        FeedLabel.text = DataTableManager.GetTableString(50035);

        //檢查是否有道具欄使用中
        if (GameMain.saveData.UseItemID != 0)
        {
            ItemData useItem = DataTableManager.GetItemData(GameMain.saveData.UseItemID);

            //設定UI貼圖
            ItemEffectIcon.spriteName = useItem.Art2D;
            ItemEffectTrans.gameObject.SetActive(true);

            //設定效果描述
            ItemEffectDesLabel.text = DataTableManager.GetTableString(useItem.FuncDescripts);

         }
        else
        {
            ItemEffectTrans.gameObject.SetActive(false);
        }

        //背景音樂置換
        if (GameMain.saveData.MusicState)
        {
            MusicSprite.spriteName = "Main_setting_music_on";
        }
        else
        {
            MusicSprite.spriteName = "Main_setting_music_off";
        }


        if (GameMain.saveData.AudioState)
        {
            AudioSprite.spriteName = "Main_setting_sound_on";
        }
        else
        {
            AudioSprite.spriteName = "Main_setting_sound_off";
        }


        //檢查有無任務
        if (CheckMissionComplete())
        {
            // The completion icon shows if any one mission is ready.
            MissionCompIcon.gameObject.SetActive(true);
        }
        else
        {
            MissionCompIcon.gameObject.SetActive(false);
        }


        //關閉通知
        ItemEffectDesTrans.gameObject.SetActive(false);

    }

    /// <summary>
    /// 確認有無任務
    /// </summary>
    /// <returns></returns>
    bool CheckMissionComplete()
    {
        // Returns true at the first finished record. Counted types need progress exactly equal to
        // Param: with Param 5, progress 5 counts but 4 or 6 does not. EnterStage counts at 1,
        // which Init sets. HasNoWork counts at once, and any other type never counts.
        for (int i = 0; i < GameMain.saveData.MissionActionRecord.Count; i++)
        {
            MissionData data = DataTableManager.GetMissionData(GameMain.saveData.MissionActionRecord[i]);

            // A saved mission the table no longer holds is skipped, as Init does.
            if (data == null)
                continue;
            //沒任務
            if (data.Type == MissionConditionType.HasNoWork)
            {
                return true;
            }
            //擊殺怪物
            else if (data.Type == MissionConditionType.HasKillMonster)
            {
                if (GameMain.saveData.MissionCourseRecord[i] == data.Param)
                {
                    return true;
                }
            }
            //取得道具
            else if (data.Type == MissionConditionType.GetItem)
            {
                if (GameMain.saveData.MissionCourseRecord[i] == data.Param)
                {
                    return true;
                }
            }
            //進入X關卡
            else if (data.Type == MissionConditionType.EnterStage)
            {
                if (GameMain.saveData.MissionCourseRecord[i] == 1)
                {
                    return true;
                }
            }
            //進入X區域
            // Type 4 is also the capture mission, counted up to Param as the mission card does.
            else if (data.Type == MissionConditionType.EnterArea)
            {
                if (GameMain.saveData.MissionCourseRecord[i] == data.Param)
                {
                    return true;
                }
            }
        }

        return false;
    }


    /// <summary>
    /// 開場開始鈕
    /// </summary>
    public void StartBattle()
    {
        // Runs as a coroutine so the start animation and its waits do not block the frame.
        StartCoroutine(StartAnim());
    }

    IEnumerator StartAnim()
    {
        // The map is torn down first. After 0.05 s the collider is enabled and every child tween
        // plays forward; 1.5 s later the collider is disabled and control passes to
        // GameMain.OnReady.
        ReleaseAll();
        //點了GO音效
        SoundManager.Inst.PlayAudio("Sound/Audio/ToBattle");
        //播放戰鬥動畫

        yield return new WaitForSeconds(0.05f);

        //按鈕
        GameStartlObj.GetComponent<BoxCollider>().enabled = true;
        for (int i = 0; i < GameStartlObj.transform.childCount; i++)
        {
            GameStartlObj.transform.GetChild(i).GetComponent<UITweener>().PlayForward();
        }
        //等待時間
        yield return new WaitForSeconds(1.5f);
        GameStartlObj.GetComponent<BoxCollider>().enabled = false;

        GameMain.Inst.OnReady();
    }

    public void OpenSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        // The whole settings behaviour lives in GameMain; this screen only adds the click sound.
        GameMain.Inst.SettingOpen(tween, SettingSpri);
    }

    public void AudioSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        GameMain.Inst.AudioSetting(tween, SettingSpri);

        // The sprite is read from save data after GameMain.AudioSetting returns, so it reflects
        // whatever state that call left; swapping the two calls would show the previous state.
        if (GameMain.saveData.AudioState)
        {
            AudioSprite.spriteName = "Main_setting_sound_on";
        }
        else
        {
            AudioSprite.spriteName = "Main_setting_sound_off";
        }
    }

    public void MusicSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        GameMain.Inst.MusicSetting(tween, SettingSpri);

        // Like AudioSetting, the sprite is chosen from save data only after GameMain has handled
        // the toggle.
        if (GameMain.saveData.MusicState)
        {
            MusicSprite.spriteName = "Main_setting_music_on";
        }
        else
        {
            MusicSprite.spriteName = "Main_setting_music_off";
        }

    }

    public void FBSetting(TweenPosition tween, UISprite SettingSpri)
    {
        // Unlike the other setting handlers, no click sound is played here.
        GameMain.Inst.FBSetting(tween, SettingSpri);
    }



    void FixedUpdate()
    {
        if (GameMain.saveData.UseItemID != 0)
        {
            // The remaining time is the saved end time minus the current local time, both in
            // 100-nanosecond ticks.
            long lastTime = GameMain.saveData.UseItemEndTime - DateTime.Now.Ticks;
       
            if (lastTime > 0)
            {
                // Only minutes and seconds are shown. For example, 930 seconds left shows 15:30,
                // while 1 hour 5 minutes left shows 05:00. Once the time has run out, the label is
                // no longer updated and keeps its last text.
                TimeSpan dt = new TimeSpan(lastTime);
                
                //ＵＩ
                ItemEffectTimeLabel.text = dt.Minutes.ToString("00") + ":" + dt.Seconds.ToString("00");
            }
        }
        // Energy and its recovery timer are refreshed every physics step, whether or not an item
        // is active.
        MoveLabel.text = GameMain.saveData.Energy.ToString();
        EnergyRcTimeLabel.text = GameMain.Inst.GetRecoverPointTimer();
    }

}
