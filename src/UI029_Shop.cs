/*
 * Shop screen that lists products and starts in-app purchases. Open builds one slot per ShopData
 * entry by copying the Board template into the grid. It then refreshes the header and fades in an
 * alpha mask. BuyIAP hands the product ID to IAPManager and registers ReviewUI as the completion
 * callback, so the coin and gold labels update after a purchase. Back destroys the slots,
 * refreshes the local camp screen, and returns to the main or camp UI depending on the game state.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI029_Shop : MonoBehaviour {

    #region Field
    public static UI029_Shop Inst;
    //----Store Components ----
    GameObject BoardInst;
    UIGrid MissionGrid;
    MissionData CurrentMission;
    List<Transform> StoreObjs;
    //----Up Components----
    UILabel CoinLabel;
    UILabel GoldLabel;
    UILabel TitleLabel;
    UILabel PlayerLevel;
    UILabel HeartLabel;
    UILabel HeartMaxLabel;
    UILabel MoveLabel;
    UILabel MoveMaxLabel;
    UILabel EnergyRcTimeLabel;
    UILabel BackBtnLabel;
    UISprite MusicSprite;
    UISprite AudioSprite;
    # endregion
    #region Event        
    void Awake() 
    {
        Inst = this;
        //----Get Up Components----
        CoinLabel = transform.Find("UpPanel/CoinLabel").GetComponent<UILabel>();
        GoldLabel = transform.Find("UpPanel/GoldLabel").GetComponent<UILabel>();
        TitleLabel = transform.Find("UpPanel/TitleLabel").GetComponent<UILabel>();
        PlayerLevel = transform.Find("UpPanel/PlayerLvLabel").GetComponent<UILabel>();
        HeartLabel = transform.Find("UpPanel/HeartLabel").GetComponent<UILabel>();
        HeartMaxLabel = transform.Find("UpPanel/HeartMaxLabel").GetComponent<UILabel>();
        MoveLabel = transform.Find("UpPanel/MoveLabel").GetComponent<UILabel>();
        MoveMaxLabel = transform.Find("UpPanel/MoveMaxLabel").GetComponent<UILabel>();
        EnergyRcTimeLabel = transform.Find("UpPanel/EnergyRcTimeLabel").GetComponent<UILabel>();
        MusicSprite = transform.Find("UpPanel/SetObj/Btns/MusicBtn").GetComponent<UISprite>();
        AudioSprite = transform.Find("UpPanel/SetObj/Btns/AudioBtn").GetComponent<UISprite>();
        BackBtnLabel = transform.Find("BackObj/BackLabel").GetComponent<UILabel>();
        //----Get Store Components----
        BoardInst = transform.Find("Board").gameObject;
        MissionGrid = transform.Find("Missions/Scroll View/Grid").GetComponent<UIGrid>();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// this UI is activate call
    /// </summary>
    public void Open()
    {
        //----Initialize----
        StoreObjs = new List<Transform>();

        MissionInitialize();

        //----Review Up Setting----
        ReviewUI();
        
        // MissionInitialize has already activated the panel, so this call changes nothing by the
        // time it runs.
        gameObject.SetActive(true); 
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1, null);
    }

    /// <summary>
    /// 生成商店商品列表
    /// </summary>
    void MissionInitialize()
    {       
        gameObject.SetActive(true);

        for (int i = 0; i < GameMain.Inst.ShopData.Count ; i++)
        {
            // Each slot is added to StoreObjs before Init, so it is tracked for Back even if Init
            // fails.
            GameObject slotObj = NGUITools.AddChild(MissionGrid.gameObject, BoardInst);
            StoreObjs.Add(slotObj.transform);
            slotObj.GetComponent<ShopSlot>().Init(GameMain.Inst.ShopData[i]);
        }

        MissionGrid.repositionNow = true;
    }

    /// <summary>
    /// 更新介面顯示
    /// </summary>
    public void ReviewUI()
    {
        //----Up----
        CoinLabel.text = GameMain.saveData.Coin.ToString();
        GoldLabel.text = GameMain.saveData.Gold.ToString();
        // The whole header, including the title and back label, is rewritten on every call, so
        // this method also serves as the IAP completion refresh.
        PlayerLevel.text = GameMain.saveData.Level.ToString();
        HeartLabel.text = GameMain.saveData.Hp.ToString();
        HeartMaxLabel.text = "/" + 10.ToString();
        MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue.ToString();
        TitleLabel.text = DataTableManager.GetTableString(50031);
        BackBtnLabel.text = DataTableManager.GetTableString(50027);
        //----Set----
        if (GameMain.saveData.MusicState)
            MusicSprite.spriteName = "Main_setting_music_on";
        else
            MusicSprite.spriteName = "Main_setting_music_off";

        if (GameMain.saveData.AudioState)
            AudioSprite.spriteName = "Main_setting_sound_on";
        else
            AudioSprite.spriteName = "Main_setting_sound_off";
    }

    /// <summary>
    /// 回到上一層
    /// </summary>
    public void Back()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        for (int i = 0; i < StoreObjs.Count; i++)
        {
            Destroy(StoreObjs[i].gameObject);
        }
        // The camp screen is refreshed before the next UI is shown, so it reflects any purchase
        // made in the shop.
        UI014_LocalCamp.Inst.ReviewUI();

        StoreObjs.Clear();
        // The screen that was showing before is chosen again from gameState: the main UI in the
        // Main state, otherwise the local camp.
        if (GameMain.Inst.gameState == GameState.Main)
            GameMain.Inst.ShowUI(UIMember.UI002_Main);
        else
            GameMain.Inst.ShowUI(UIMember.UI014_LocalCamp);
    }

    /// <summary>
    /// IAPButton Click
    /// </summary>
    /// <param name="data"></param>
    public void BuyIAP(ShopSlotData data)
    {
        // A null product is ignored, and no callback is registered for it.
        if(data != null)
        {
            // Overwrites any earlier callback, so the latest purchase from this shop refreshes the
            // labels.
            IAPManager.Inst.onIAPComplete = new IAPManager.OnIAPComplete(ReviewUI);
            IAPManager.Inst.StoreIAPDoing(data.ProductID);
        }
    }

    /// <summary>
    /// 開啟設定欄位
    /// </summary>
    public void OpenSetting(TweenPosition tween,UISprite SettingSpri){
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        GameMain.Inst.SettingOpen(tween,SettingSpri);
    }

    /// <summary>
    /// 音效設定
    /// </summary>
    public void AudioSetting(TweenPosition tween,UISprite SettingSpri){
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        GameMain.Inst.AudioSetting(tween,SettingSpri);
        // The sprite is set after GameMain changes AudioState, so it shows the new state.
        if (GameMain.saveData.AudioState)
            AudioSprite.spriteName = "Main_setting_sound_on";
        else
            AudioSprite.spriteName = "Main_setting_sound_off";
    }

    /// <summary>
    /// 背景音樂設定
    /// </summary>
    public void MusicSetting(TweenPosition tween,UISprite SettingSpri){
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        GameMain.Inst.MusicSetting(tween,SettingSpri);
        // The sprite is set after GameMain changes MusicState, so it shows the new state.
        if (GameMain.saveData.MusicState)
            MusicSprite.spriteName = "Main_setting_music_on";
        else
            MusicSprite.spriteName = "Main_setting_music_off";
    }

    public void FBSetting(TweenPosition tween, UISprite SettingSpri)
    {
        GameMain.Inst.FBSetting(tween, SettingSpri);
    }
    #endregion
    #region Process
    void FixedUpdate()
    {
        // Refreshed each physics step while the shop is open, so energy recovery shows live.
        MoveLabel.text = GameMain.saveData.Energy.ToString();
        EnergyRcTimeLabel.text = GameMain.Inst.GetRecoverPointTimer();
    }
    #endregion
}
