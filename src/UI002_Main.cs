/*
 * Drives the main world-map screen: Awake caches its widgets by hierarchy path, and Init or Open
 * fills them from GameMain.saveData and the data tables. Init and FromLocalMapBack decide which
 * world areas to show from stage progress, and place a slime model and a particle effect over the
 * current areas. Buttons call the remaining public methods, which play a click, tear down the
 * slime model through CloseSlimeModel, and hand off to GameMain, another screen or the shop.
 * FixedUpdate keeps the energy and item-buff countdown labels current while the object is active.
 * Awake must run before any other member, since every method uses the cached references.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI002_Main : MonoBehaviour {

    /// <summary>
    /// set instance
    /// </summary>
    public static UI002_Main Inst;

    #region UI Variables
    GameObject UIMainPanel;
    GameObject UnderPanel;
    UILabel CoinLabel;
    UILabel GoldLabel;
    UILabel TitleLabel;
    UILabel PlayerLevel;
    UISprite PlayerExp;
    UILabel HeartLabel;
    UILabel HeartMaxLabel;
    UILabel MoveLabel;
    UILabel MoveMaxLabel;
    UILabel EnergyRcTimeLabel;

    UISprite MusicSprite;
    UISprite AudioSprite;
    UISprite PerformanceSprite;

    //下方面板文字
    UILabel TownLabel;
    UILabel TeamLabel;
    UILabel HeroLabel;
    UILabel BagLabel;
    UILabel ShopLabel;
    UILabel FeedLabel;

    //假史莱姆
    private GameObject Slime;

    //地图背景
    UITexture MapMaskTexture;
    UITexture Mapexture;

    //世界地图选点
    List<GameObject> AreaGameObjs = new List<GameObject>();
    /// <summary>
    /// Parallel to AreaGameObjs: the same index holds the same child's parsed ID, which AreaClick
    /// checks before opening an area.
    /// </summary>
    List<int> AreaIds = new List<int>();


    //Buff effect
    Transform ItemEffectTrans;
    UISprite ItemEffectIcon;
    Transform ItemEffectDesTrans;
    UILabel ItemEffectDesLabel;
    UILabel ItemEffectTimeLabel;
    Transform BuffEffectTrans;
    Transform BuffEffectDesTrans;
    UILabel BuffEffectDesLabel;
    UILabel BuffEffectTimeLabel;
    /// <summary>
    /// Particle marking the area now in progress; Init, FromLocalMapBack and CloseSlimeModel
    /// destroy or replace it.
    /// </summary>
    FXMotion fx;

    #endregion

    #region Unity functions

    void Awake()
    {
        Inst = this;

        // Each Find below must resolve, or the following GetComponent or .gameObject throws
        // NullReferenceException, so renaming a child in the prefab breaks this screen at load.
        UIMainPanel = transform.Find("MainPanel").gameObject;
        UnderPanel = transform.Find("UnderPanel").gameObject;

        CoinLabel = transform.Find("UpPanel/CoinLabel").GetComponent<UILabel>();
        GoldLabel = transform.Find("UpPanel/GoldLabel").GetComponent<UILabel>();
        TitleLabel = transform.Find("UpPanel/TitleLabel").GetComponent<UILabel>();
        PlayerLevel = transform.Find("UpPanel/PlayerLvLabel").GetComponent<UILabel>();
        PlayerExp = transform.Find("UpPanel/ExpUpLine").GetComponent<UISprite>();

        HeartLabel = transform.Find("UpPanel/HeartLabel").GetComponent<UILabel>();
        HeartMaxLabel = transform.Find("UpPanel/HeartMaxLabel").GetComponent<UILabel>();
        MoveLabel = transform.Find("UpPanel/MoveLabel").GetComponent<UILabel>();
        MoveMaxLabel = transform.Find("UpPanel/MoveMaxLabel").GetComponent<UILabel>();
        EnergyRcTimeLabel = transform.Find("UpPanel/EnergyRcTimeLabel").GetComponent<UILabel>();

        MusicSprite = transform.Find("UpPanel/SetObj/Btns/MusicBtn").GetComponent<UISprite>();
        AudioSprite = transform.Find("UpPanel/SetObj/Btns/AudioBtn").GetComponent<UISprite>();
        PerformanceSprite = transform.Find("UpPanel/SetObj/Btns/Perforce").GetComponent<UISprite>();

        TownLabel = transform.Find("UnderPanel/Town/TownLabel").GetComponent<UILabel>();
        TeamLabel = transform.Find("UnderPanel/Team/TeamLabel").GetComponent<UILabel>();
        HeroLabel = transform.Find("UnderPanel/Hero/HeroLabel").GetComponent<UILabel>();
        BagLabel = transform.Find("UnderPanel/BAG/BagLabel").GetComponent<UILabel>();
        ShopLabel = transform.Find("UnderPanel/Shop/ShopLabel").GetComponent<UILabel>();
        FeedLabel = transform.Find("UnderPanel/Feed/FeedLabel").GetComponent<UILabel>();

        MapMaskTexture = UIMainPanel.transform.Find("BgMask").GetComponent<UITexture>();
        Mapexture = UIMainPanel.transform.Find("Bg").GetComponent<UITexture>();

        Transform worldTrans = UIMainPanel.transform.Find("Worlds").transform;
        for (int i = 0; i < worldTrans.childCount; i++)
        {
            // Convert.ToInt32 throws FormatException for a child whose name is not a plain
            // integer, so every child of Worlds must be named by its numeric world ID.
            AreaIds.Add(Convert.ToInt32(worldTrans.GetChild(i).name));
            AreaGameObjs.Add(worldTrans.GetChild(i).gameObject);
        }

        ItemEffectTrans = transform.Find("MainPanel/ItemEffectObj");
        ItemEffectIcon = transform.Find("MainPanel/ItemEffectObj/ItemInst/Pic").GetComponent<UISprite>();
        ItemEffectDesTrans = transform.Find("MainPanel/ItemEffectObj/DescriptObj");
        ItemEffectDesLabel = transform.Find("MainPanel/ItemEffectObj/DescriptObj/DescriptLabel").GetComponent<UILabel>();
        ItemEffectTimeLabel = transform.Find("MainPanel/ItemEffectObj/TimeLabel").GetComponent<UILabel>();

        BuffEffectTrans = transform.Find("MainPanel/RewardEffectObj");
        BuffEffectDesTrans = transform.Find("MainPanel/RewardEffectObj/DescriptObj");
        BuffEffectDesLabel = transform.Find("MainPanel/RewardEffectObj/DescriptObj/DescriptLabel").GetComponent<UILabel>();
        BuffEffectTimeLabel = transform.Find("MainPanel/RewardEffectObj/TimeLabel").GetComponent<UILabel>();
    }

    #endregion

    #region UI Functions

    public void Close()
    {
        UIMainPanel.SetActive(false);
        UnderPanel.SetActive(false);

    }

    public void Open()
    {
        // Until the first tutorial is finished, the main screen is skipped and play goes straight
        // into the fixed local area 60001.
        if (!GameMain.saveData.NewTeachIsOvered_1)
        {
            GameMain.Inst.LocalAreaID = 60001;
            UI006_LocalMap.Inst.GotoArea();
        }
        else
        {
            Init();

            GameMain.Inst.gameState = GameState.Main;

            UI000_Common.Inst.ShowLoading(false);

            SoundManager.Inst.PlayMusic("Sound/Music/Main");

        }




    }

    /// <summary>
    /// Initialize Main UI
    /// </summary>
    public void Init()
    {
        // Rebuilds the whole screen from saved data and can be called again; earlier slime and
        // particle objects are destroyed below before new ones are made.
        Mapexture.mainTexture = CommonFunction.LoadTextureAsset("Bg/MAP");

        CoinLabel.text = GameMain.saveData.Coin.ToString();
        GoldLabel.text = GameMain.saveData.Gold.ToString();
        TitleLabel.text = DataTableManager.GetTableString(50224);
        PlayerLevel.text = GameMain.saveData.Level.ToString();
        PlayerExp.fillAmount = getExpLine();




        HeartLabel.text = GameMain.saveData.Hp.ToString();
        // The heart maximum is a game-wide constant, while the move maximum below comes from the
        // save, so only the latter can differ between players.
        HeartMaxLabel.text = "/" + GameMain.SLIME_HP_LIMIT;

        MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue;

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

        if(GameMain.saveData.IsOpenPerformance)
        {
            PerformanceSprite.spriteName = "Main_setting_high";
        }
        else
        {
            PerformanceSprite.spriteName = "Main_setting_low";
        }
       

        //底部栏文字
        TownLabel.text = DataTableManager.GetTableString(50105);
        TeamLabel.text = DataTableManager.GetTableString(50028);
        HeroLabel.text = DataTableManager.GetTableString(50029);
        BagLabel.text = DataTableManager.GetTableString(50030);
        ShopLabel.text = DataTableManager.GetTableString(50031);
        FeedLabel.text = DataTableManager.GetTableString(50035);

        // The implicit bool test on a UnityEngine.Object is false for both null and already
        // destroyed objects, so a repeated Init is harmless.
        if (Slime)
        {
            //关闭前一个史莱姆
            Destroy(Slime);
        }
        //关闭粒子
        if (fx != null)
        {
            Destroy(fx.gameObject);
        }

        // All areas start hidden; the progress checks below switch back on only the ones the
        // player has reached.
        for (int i = 0; i < AreaGameObjs.Count; i++)
        {
            AreaGameObjs[i].SetActive(false);
        }

        StageData currentMap = DataTableManager.GetStageData(GameMain.saveData.NewestStageID);
        StageData lastStage = DataTableManager.GetLastStage();

        // A CurrentStageID of zero means no current stage, so no slime is placed. Otherwise the
        // slime goes over the area whose name equals that stage's WorldID, with the area's
        // SlimePos UI position converted into a world position for the 3D UI camera.
        if (GameMain.saveData.CurrentStageID != 0)
        {
            StageData currentWorldMap = DataTableManager.GetStageData(GameMain.saveData.CurrentStageID);
            for (int k = 0; k < AreaGameObjs.Count; k++)
            {
                int id=Convert.ToInt32(AreaGameObjs[k].name);
                if(id==currentWorldMap.WorldID)
                {
                   GameObject slimepos= AreaGameObjs[k].transform.Find("SlimePos").gameObject;
                   GameMain.Inst._UI3DCamera.SetActive(true);
                   Slime = UI012_EatMain.Inst.GetSlimeForData();
                   Camera ui3DCamera = GameMain.Inst._UI3DCamera.GetComponent<Camera>();
                   Vector3 pos = GameMain.Inst.UIPosTransWorldPos(slimepos.transform.localPosition, ui3DCamera);
                   Slime.transform.position = pos;
                }
               
            }
        }

        // Once the final stage is recorded as completed, every area is shown as cleared and the
        // mask texture is removed.
        if (lastStage.ID == GameMain.saveData.CompleteNewestStageID)
        {
            MapMaskTexture.mainTexture=null;
            for(int j=0;j<AreaGameObjs.Count;j++)
            {
                AreaGameObjs[j].transform.Find("NewIcon").gameObject.SetActive(true);
                AreaGameObjs[j].transform.Find("NewLabel").gameObject.SetActive(false);
                AreaGameObjs[j].SetActive(true);
            }
        }
        else
        {
            //如果当前关卡未通过 显示当前打通的区域
            for (int q = 0; q < AreaGameObjs.Count; q++)
            {
                int worldid = Convert.ToInt32((AreaGameObjs[q]).name);

                // Example: with children named 1, 2, 3 and a newest stage in world 2, area 1 is
                // shown as cleared, area 2 gets the particle and mask, and area 3 stays hidden
                // from the earlier loop.
                if (worldid < currentMap.WorldID)
                {
                    AreaGameObjs[q].transform.Find("NewIcon").gameObject.SetActive(true);
                    AreaGameObjs[q].transform.Find("NewLabel").gameObject.SetActive(false);
                    AreaGameObjs[q].SetActive(true);
                }
                else if (worldid == currentMap.WorldID)
                {
                    AreaGameObjs[q].transform.Find("NewIcon").gameObject.SetActive(true);
                    //播放粒子
                    fx = ParticlePool.Inst.LoadParticle(9827);
                    GameMain.Inst._UIDialogue3DCamera.SetActive(true);
                    Camera dialogueCamera = GameMain.Inst._UIDialogue3DCamera.GetComponent<Camera>();

                    if (fx != null)
                    {
                        fx.transform.position = AreaGameObjs[q].transform.Find("NewLabel").position;
                        fx.gameObject.SetActive(true);
                    }
                    // The mask path uses the child index q, not the world ID, so in the example
                    // above it loads "Bg/AreaMapMash/1"; mask assets must follow the child order
                    // under Worlds.
                    MapMaskTexture.mainTexture = CommonFunction.LoadTextureAsset("Bg/AreaMapMash/" + q);
                    AreaGameObjs[q].SetActive(true);
                }
            }
        }


     
        #region Buff Initialize
        // A non-zero UseItemID means an item buff is active; its icon and description come from
        // that item's table row.
        if (GameMain.saveData.UseItemID != 0)
        {
            ItemData itemData = DataTableManager.GetItemData(GameMain.saveData.UseItemID);
            ItemEffectIcon.spriteName = itemData.Art2D;
            ItemEffectTrans.gameObject.SetActive(true);
            ItemEffectDesLabel.text = DataTableManager.GetTableString(itemData.FuncDescripts);
        }
        else
        {
            ItemEffectTrans.gameObject.SetActive(false);
        }

        if (GameMain.saveData.UseAdBuff)
        {
            BuffEffectTrans.gameObject.SetActive(true);
            BuffEffectDesLabel.text = DataTableManager.GetTableString(50118);
        }
        else
        {
            BuffEffectTrans.gameObject.SetActive(false);
        }

        // Both description popups start hidden and appear only while ItemEffectPress holds them
        // open.
        ItemEffectDesTrans.gameObject.SetActive(false);
        BuffEffectDesTrans.gameObject.SetActive(false);
        #endregion


        UIMainPanel.SetActive(true);
        UnderPanel.SetActive(true);

    }

    /// <summary>
    /// Shows the description of each active buff while the buff icon is held; buffs that are
    /// inactive keep their popup hidden.
    /// </summary>
    public void ItemEffectPress()
    {
        if (GameMain.saveData.UseItemID != 0)
        {
            ItemEffectDesTrans.gameObject.SetActive(true);
        }

        if (GameMain.saveData.UseAdBuff)
        {
            BuffEffectDesTrans.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Counterpart of ItemEffectPress: hides the same popups on release, checking the same save
    /// flags.
    /// </summary>
    public void ItemEffectRelease()
    {
        if (GameMain.saveData.UseItemID != 0)
        {
            ItemEffectDesTrans.gameObject.SetActive(false);
        }

        if (GameMain.saveData.UseAdBuff)
        {
            BuffEffectDesTrans.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// set
    /// </summary>
    public void OpenSetting(TweenPosition tween, UISprite SettingSpri)
    {

        // The click is played here, so callers such as AreaClick that route through OpenSetting do
        // not play a second one.
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

        GameMain.Inst.SettingOpen(tween, SettingSpri);
    }
    public void AudioSetting(TweenPosition tween, UISprite SettingSpri)
    {

        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

        //开关音效
        GameMain.Inst.AudioSetting(tween, SettingSpri);
        //更改按钮图片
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
        //开关音乐
        GameMain.Inst.MusicSetting(tween, SettingSpri);
        //更改按钮图片
        if (GameMain.saveData.MusicState)
        {
            MusicSprite.spriteName = "Main_setting_music_on";
        }
        else
        {
            MusicSprite.spriteName = "Main_setting_music_off";
        }

    }
    /// <summary>
    /// Unlike the audio, music and performance toggles, this and LanguageSetting only delegate to
    /// GameMain and refresh no sprite on this screen.
    /// </summary>
    public void FBSetting(TweenPosition tween, UISprite SettingSpri)
    {
        GameMain.Inst.FBSetting(tween, SettingSpri);

    }
    public void LanguageSetting(TweenPosition tween, UISprite SettingSpri)
    {
        GameMain.Inst.LanguageSetting(tween, SettingSpri);
    }

    public void PerformanceSetting(TweenPosition tween, UISprite SettingSpri)
    {
        // GameMain flips IsOpenPerformance first; the sprite below then shows the new value.
        GameMain.Inst.PerformanceSetting(tween, SettingSpri);

        if(GameMain.saveData.IsOpenPerformance)
        {
            PerformanceSprite.spriteName = "Main_setting_high";
        }
        else
        {
            PerformanceSprite.spriteName = "Main_setting_low";
        }

    }


    /// <summary>
    /// get title name
    /// </summary>
    /// <returns></returns>
    public string GetTitleLv()
    {
        // Builds the level caption, for example level 7 gives "Lv 7".
        return "Lv " + GameMain.saveData.Level;
    }

    /// <summary>
    /// get exp value(0f~1f)
    /// </summary>
    /// <returns></returns>
    public float getExpLine()
    {
       // The value feeds PlayerExp.fillAmount in Init.
       return GameMain.saveData.LevelPercent;
    }

    /// <summary>
    /// 世界地图区域点击
    /// </summary>
    /// <param name="Area"></param>
    /// <param name="tween"></param>
    /// <param name="SettingSpri"></param>
    public void AreaClick(GameObject Area, TweenPosition tween, UISprite SettingSpri)
    {
        // The clicked object's name is parsed as its world ID, so it throws FormatException for a
        // non-numeric name; IDs not found under Worlds are ignored.
        int id = Convert.ToInt32(Area.name);
        if (AreaIds.Contains(id))
        {
            // When the settings panel is showing, its toggle is called first to close it, and that
            // call plays the click; the other branch plays the click itself.
            if (SettingSpri.spriteName == "Main_Top_Setting_on")
            {
                OpenSetting(tween, SettingSpri);
                // The slime and particle are removed before the local map opens, so the map is
                // free of them until FromLocalMapBack draws them again.
                CloseSlimeModel();
                GameMain.Inst.WorldAreaID = id;
                UI006_LocalMap.Inst.Open();
            }
            else
            {
                SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
                CloseSlimeModel();
                GameMain.Inst.WorldAreaID = id;
                UI006_LocalMap.Inst.Open();
            }
        }


    }

    /// <summary>
    /// Removes the slime and area particle and turns off both 3D UI cameras; every handoff to
    /// another screen in this class calls it first except WorldMapOpen.
    /// </summary>
    public void CloseSlimeModel()
    {
        if (Slime != null)
        {
            Destroy(Slime);
        }
        if (fx != null)
        {
            Destroy(fx.gameObject);
        }

        GameMain.Inst._UI3DCamera.SetActive(false);
        GameMain.Inst._UIDialogue3DCamera.SetActive(false);
      
    }

    /// <summary>
    /// Open town
    /// </summary>
    public void OpenTown()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

        CloseSlimeModel();


        //Loading指示
        UI000_Common.Inst.ShowLoading(true);

        //等待Loading完成
        CorutineInstance.Inst.TimeWaitEvent(OpenLocalCamp, 0.5f);
    }


    private void OpenLocalCamp()
    {

        //设置显示的gameid
        GameMain.Inst.LocalAreaID = GameMain.Inst.TOWN_MAP_ID;

        //显示营地ui
        gameObject.SetActive(false);

        GameMain.Inst.ShowUI(UIMember.UI014_LocalCamp);


    }


    private void OpenFinish()
    {

    }





    #endregion

    #region open othe ui page
    /// <summary>
    /// open world map page
    /// </summary>
    public void WorldMapOpen()
    {
        // This opens the world map without a click sound and without CloseSlimeModel, so the slime
        // and cameras stay as they are.
        UI000_Common.Inst.OpenAlphaMask(0.3f);

        GameMain.Inst.ShowUI(UIMember.UI005_WorldMap);

    }

    /// <summary>
    /// open bag page
    /// </summary>
    public void BagOpen()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

        CloseSlimeModel();

        UI000_Common.Inst.OpenAlphaMask(0.3f);

        GameMain.Inst.ShowUI(UIMember.UI010_WorldBag);
     

    }

    /// <summary>
    /// open eat page
    /// </summary>
    public void EatOpen()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

        CloseSlimeModel();

        UI000_Common.Inst.OpenAlphaMask(0.3f);

        GameMain.Inst.ShowUI(UIMember.UI012_EatMain);
     

    }

    /// <summary>
    /// open team page
    /// </summary>
    public void TeamOpen()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

        CloseSlimeModel();

        // Team, shop and hero pass a second argument of 1 to OpenAlphaMask, while bag and eat pass
        // only the 0.3 value.
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1);

        GameMain.Inst.ShowUI(UIMember.UI004_BattleTeam);

 

    }

    /// <summary>
    /// open shop used iap
    /// </summary>
    public void ShopOpen()
    {

        int connectionstatus = GameMain.ConnectionStatus();

        // A status of zero stops here with a message dialog, and no purchasing setup is attempted.
        if (connectionstatus == 0)
        {
           
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50202), null);

            return;
        }

        // The first time, the shop is not opened here; the callbacks are registered before
        // InitializePurchasing so that IAPInitComplete can open it once setup ends.
        if (!IAPManager.Inst.IsInitialized())
        {
            IAPManager.Inst.onIAPInitComplete =new IAPManager.OnIAPInitComplete(IAPInitComplete);
            IAPManager.Inst.onIAPInitFailed =new IAPManager.OnIAPInitFault(IAPInitFailed);
            //商店未初始化 初始化 隔开进入商店的方式
            IAPManager.Inst.InitializePurchasing();

        }
        else
        {

            SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

            CloseSlimeModel();

            UI000_Common.Inst.OpenAlphaMask(0.3f, 1);

            GameMain.Inst.ShowUI(UIMember.UI029_Shop);

        }

       

    }

    public void IAPInitComplete()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

        CloseSlimeModel();

        UI000_Common.Inst.OpenAlphaMask(0.3f, 1);

        GameMain.Inst.ShowUI(UIMember.UI029_Shop);

        // The completion callback is cleared after use so that a later setup run does not open the
        // shop again on its own.
        IAPManager.Inst.onIAPInitComplete = null;
    }

       
    /// <summary>
    /// Reports a failed setup with a message dialog; the shop stays closed.
    /// </summary>
    public void IAPInitFailed()
    {
        UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50203), null);
    }

    
    /// <summary>
    /// open hero page
    /// </summary>
    public void HeroOpen()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

        CloseSlimeModel();

        UI000_Common.Inst.OpenAlphaMask(0.3f, 1);

        GameMain.Inst.ShowUI(UIMember.UI020_HeroShow);

    }
    #endregion


    //世界地图跳转回来这个方法
    public void FromLocalMapBack()
    {

        // Called on return from the local map, it redraws the slime and area progress the same way
        // Init does but skips the label, buff and panel setup. It does not first hide the areas or
        // destroy an earlier slime or particle, relying on AreaClick's CloseSlimeModel before the
        // local map opened.
        if (GameMain.saveData.CurrentStageID != 0)
        {
            StageData currentWorldMap = DataTableManager.GetStageData(GameMain.saveData.CurrentStageID);
            for (int k = 0; k < AreaGameObjs.Count; k++)
            {
                int id = Convert.ToInt32(AreaGameObjs[k].name);
                if (id == currentWorldMap.WorldID)
                {
                    GameObject slimepos = AreaGameObjs[k].transform.Find("SlimePos").gameObject;
                    GameMain.Inst._UI3DCamera.SetActive(true);
                    Slime = UI012_EatMain.Inst.GetSlimeForData();
                    Camera ui3DCamera = GameMain.Inst._UI3DCamera.GetComponent<Camera>();
                    Vector3 pos = GameMain.Inst.UIPosTransWorldPos(slimepos.transform.localPosition, ui3DCamera);
                    Slime.transform.position = pos;
                }

            }
        }



        StageData currentMap = DataTableManager.GetStageData(GameMain.saveData.NewestStageID);
        StageData lastStage = DataTableManager.GetLastStage();
     
        if (lastStage.ID == GameMain.saveData.CompleteNewestStageID)
        {
            MapMaskTexture.mainTexture = null;
            for (int j = 0; j < AreaGameObjs.Count; j++)
            {
                AreaGameObjs[j].transform.Find("NewIcon").gameObject.SetActive(true);
                AreaGameObjs[j].transform.Find("NewLabel").gameObject.SetActive(false);
                AreaGameObjs[j].SetActive(true);
            }
        }
        else
        {
            //如果当前关卡未通过 显示当前打通的区域
            for (int q = 0; q < AreaGameObjs.Count; q++)
            {
                int worldid = Convert.ToInt32((AreaGameObjs[q]).name);

                if (worldid < currentMap.WorldID)
                {
                    AreaGameObjs[q].transform.Find("NewIcon").gameObject.SetActive(true);
                    AreaGameObjs[q].transform.Find("NewLabel").gameObject.SetActive(false);
                    AreaGameObjs[q].SetActive(true);
                }
                else if (worldid == currentMap.WorldID)
                {
                    AreaGameObjs[q].transform.Find("NewIcon").gameObject.SetActive(true);
                    //播放粒子
                    fx = ParticlePool.Inst.LoadParticle(9827);
                   
                    GameMain.Inst._UIDialogue3DCamera.SetActive(true);
                    Camera dialogueCamera = GameMain.Inst._UIDialogue3DCamera.GetComponent<Camera>();

                    if (fx != null)
                    {
                        fx.transform.position = AreaGameObjs[q].transform.Find("NewLabel").position;
                        fx.gameObject.SetActive(true);
                    }


                    MapMaskTexture.mainTexture = CommonFunction.LoadTextureAsset("Bg/AreaMapMash/" + q);
                    AreaGameObjs[q].SetActive(true);
                }
            }
        }



    }

    #region Update Functions

    /// <summary>
    /// Runs each physics step while the object is active, refreshing the time-based labels without
    /// waiting for Init.
    /// </summary>
    void FixedUpdate()
    {
        if (GameMain.saveData.UseItemID != 0)
        {
            // Both values are DateTime ticks of 100 nanoseconds, so UseItemEndTime must be stored
            // as a DateTime.Now tick count for the difference to be meaningful.
            long leftTime = GameMain.saveData.UseItemEndTime - DateTime.Now.Ticks;

            if (leftTime > 0)
            {
                TimeSpan remain = new TimeSpan(leftTime);
                // Minutes and Seconds are the TimeSpan components, not totals, so 1 h 5 min 3 s
                // left shows as "05:03". Once the time runs out, the label keeps its last text.
                ItemEffectTimeLabel.text = remain.Minutes.ToString("00") + ":" + remain.Seconds.ToString("00");
            }
        }

        // The current energy and its recovery timer are refreshed every step, whether or not a
        // buff is active.
        MoveLabel.text = GameMain.saveData.Energy.ToString();
        EnergyRcTimeLabel.text = GameMain.Inst.GetRecoverPointTimer();
    }
    #endregion
}
