/*
 * Shows the list of urgent missions that are currently in their open window and starts a battle
 * when one is picked. Open first adds every mission whose unlock condition now holds to four
 * parallel save-data lists indexed by position in UrgentOpenSort. It then asks
 * CheckUrgentMissionIsStarting which of them are open, builds one slot per open mission and
 * refreshes the header. BattleClick checks bag space, energy, hearts and whether the round is
 * still unplayed. It then spends the energy, marks the round used, closes the list and starts the
 * battle. Back and ResetItems destroy the spawned slots, and ResetItems rebuilds the list by
 * calling Open again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI027_UrgentMissionList : MonoBehaviour {

    #region Field
    public static UI027_UrgentMissionList Inst;
    //----Up Components----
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
    UILabel BackBtnLabel;
    //----Store Components ----
    GameObject MissionInst;
    UIGrid MissionGrid;
    MissionData CurrentMission;
    List<Transform> StoreObjs;
    /// <summary>
    /// Parallel to OpenMissionLastTime: entry i of both lists describes the same open mission, and
    /// MissionInitialize reads them by the same index.
    /// </summary>
    List<UInt16> OpenMissionID = new List<UInt16>();
    List<long> OpenMissionLastTime = new List<long>();// 抓出剩餘關卡解鎖時間 大於等於0 : 已開放時間  -1 : 冷卻時間
    #endregion
    #region Event        
    void Awake() 
    {
        // The static Inst is how slots and other panels reach this list, so only one instance
        // should exist.
        Inst = this;
        //----Get Up Components----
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
        BackBtnLabel = transform.Find("BackObj/BackLabel").GetComponent<UILabel>();
        //----Get Store Components----
        MissionInst = transform.Find("Board").gameObject;
        MissionGrid = transform.Find("Missions/Scroll View/Grid").GetComponent<UIGrid>();
        // The panel caches its children and then hides itself; MissionInitialize turns it back on
        // when the list is built.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// this UI is activate call
    /// </summary>
    public void Open()
    {
        //----Review Up Setting----
        CoinLabel.text = GameMain.saveData.Coin.ToString();
        GoldLabel.text = GameMain.saveData.Gold.ToString();
        PlayerLevel.text = GameMain.saveData.Level.ToString();
        PlayerExp.fillAmount = UI002_Main.Inst.getExpLine();
        HeartLabel.text = GameMain.saveData.Hp.ToString();
        HeartMaxLabel.text = "/" + GameMain.SLIME_HP_LIMIT.ToString();
        MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue.ToString();
        TitleLabel.text = DataTableManager.GetTableString(50205);
        BackBtnLabel.text = DataTableManager.GetTableString(50027);

        //----Initialize----
        StoreObjs = new List<Transform>();
        OpenMissionID = new List<UInt16>();
        OpenMissionLastTime = new List<long>();

        //----確認緊急任務是否符合條件並自動開放----
        CheckAllUrgentMissionConformCondition();
        //----確認已被開放的任務表是否任務關卡還在開啟時間內 : 有則抓出id與時間----
        for (int i = 0; i < GameMain.saveData.UrgentOpenSort.Count; i++)
        {
            UrgentMissionData _uData = DataTableManager.GetUrgentMissionData(GameMain.saveData.UrgentOpenSort[i]);
            long leftTime = CheckUrgentMissionIsStarting(_uData);
            // -1 (cooling down) and -2 (not found) are both filtered out, so only missions inside
            // an open window get a slot; leftTime is ticks elapsed since that window began.
            if (leftTime >= 0)
            {
                OpenMissionID.Add(_uData.ID);
                OpenMissionLastTime.Add(leftTime);
            }
        }
        //----執行UI生成----
        MissionInitialize();
        ReviewUI();
    }

    /// <summary>
    /// 重新整理緊急任務關卡解鎖資訊
    /// </summary>
    public void ResetItems()
    {
        // Slots from the previous build are destroyed before Open makes new ones; otherwise the
        // grid would show each mission twice.
        for (int i = 0; i < StoreObjs.Count; i++)
        {
            Destroy(StoreObjs[i].gameObject);
        }
        StoreObjs.Clear();
        Open();
    }

    /// <summary>
    /// 生成緊急任務關卡列表
    /// </summary>
    void MissionInitialize()
    {       
        gameObject.SetActive(true);
        for (int i = 0; i < OpenMissionID.Count; i++)
        {
            // Each slot is a copy of the Board template added under the grid, and it is tracked in
            // StoreObjs so that Back and ResetItems can destroy it.
            GameObject slotObj = NGUITools.AddChild(MissionGrid.gameObject, MissionInst);
            UrgentMissionData _uData = DataTableManager.GetUrgentMissionData(OpenMissionID[i]);
            slotObj.GetComponent<UrgentMissionSlot>().Init(_uData,OpenMissionLastTime[i]);
            StoreObjs.Add(slotObj.transform);
        }

        // Asks the grid to lay out the newly added children again.
        MissionGrid.repositionNow = true;
    }

    /// <summary>
    /// 點擊緊急任務開始戰鬥
    /// </summary>
    /// <param name="slot"></param>
    public void BattleClick(UrgentMissionSlot slot)
    {
        //----檢查背包是否已滿 : 檢查怪物清單是否已滿----

        if (GameMain.Inst.CheckItemPackFull())
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50237), null);
            return;
        }
        if (GameMain.Inst.CheckPlayerCatchFull())
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50238), null);
            return;
        }

        //----如果步數不足 阻擋 / 如果愛心不足 阻擋----
        if (GameMain.saveData.Energy < slot._uData.APCost)
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50239), null);
            return;
        }
        if (GameMain.saveData.Hp <= 0)
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50240), null);
            return;
        }

        if(GameMain.Inst.CheckNatureSkillPackFull()){
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50252), null);
            return;
        }


        // 檢查該緊急任務能否進行 : 不行代表當日場次已滿 , 不進行
        if (!GameMain.saveData.UrgentMissionCanPlay[GameMain.saveData.UrgentOpenSort.IndexOf(slot._uData.ID)])
            return;


        ///----執行開始遊戲動作----

        if (LocalCampStage.Inst.CameraFollow != null)
            LocalCampStage.Inst.CameraFollow.gameObject.SetActive(false);

        // When energy is at its cap before spending, the current time is stored as the moment
        // energy drops below the cap.
        if (GameMain.saveData.Energy == GameMain.saveData.EnergyLimitValue)
            GameMain.saveData.EnergyLessPointTime = DateTime.Now.Ticks;

        GameMain.Inst.BattleCampID = slot._uData.CampID;
        GameMain.saveData.Energy -= slot._uData.APCost;
        // The round is used once its battle starts; CheckUrgentMissionIsStarting frees the next one.
        GameMain.saveData.UrgentMissionCanPlay[GameMain.saveData.UrgentOpenSort.IndexOf(slot._uData.ID)] = false;
        // Back runs before StartBattle; it destroys the slots, and slot belongs to one of them.
        // Its fields are read before and after, which still works because Destroy takes effect at
        // the end of the frame.
        Back();
        GameMain.Inst.BattleStageName = DataTableManager.GetTableString(slot._uData.NameID);
        UI014_LocalCamp.Inst.StartBattle();
    }

    /// <summary>
    /// 更新介面顯示
    /// </summary>
    public void ReviewUI()
    {
        //----Up----
        CoinLabel.text = GameMain.saveData.Coin.ToString();
        GoldLabel.text = GameMain.saveData.Gold.ToString();
        PlayerExp.fillAmount = UI002_Main.Inst.getExpLine();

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
        StoreObjs.Clear();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 確認緊急任務是否符合條件並自動開放
    /// </summary>
    public void CheckAllUrgentMissionConformCondition()
    {
        // Missions are only ever added here, never removed, so UrgentOpenSort grows as the player
        // meets more conditions.
        Dictionary<uint, UrgentMissionData> allMissionData = DataTableManager.GetAllUrgentMission();
        foreach (var item in allMissionData)
        {
            if (CheckUrgentMissionConformCondition(item.Value))
            {
                if (!GameMain.saveData.UrgentOpenSort.Contains(item.Value.ID))
                {
                    // All four lists are appended together so they stay aligned by index. The
                    // round starts at 1 with play allowed, and the first window opens now.
                    GameMain.saveData.UrgentOpenSort.Add(item.Value.ID);
                    GameMain.saveData.UrgentMissionPlayRound.Add(1);
                    GameMain.saveData.UrgentMissionCanPlay.Add(true);
                    GameMain.saveData.UrgentStartTime.Add(DateTime.Now.Ticks);
                }
            }
        }
    }

    /// <summary>
    /// 遊戲玩家是否符合緊急任務開啟條件
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public bool CheckUrgentMissionConformCondition(UrgentMissionData data)
    {
        // 255 代表沒設定區域條件 : 有設定則依區域ID判斷 , 否則依玩家等級判斷
        if (data.UnlockAreaID != 255)
        {
            StageData stageData = DataTableManager.GetStageData(GameMain.saveData.CompleteNewestStageID);
            if (stageData != null && stageData.WorldID >= data.UnlockAreaID)
            {
                return true;
            }
            else {
                return false;
            }
        }
        else if (data.UnlockLevel != 0)
        {
            // The level condition is used only when no area is set. If neither an area nor a level
            // is set, the mission never unlocks.
            if (GameMain.saveData.Level >= data.UnlockLevel)
            {
                return true;
            }
            else {
                return false;
            }
        }
        else {
            print("確認緊急任務是否可以開啟 參數有錯誤 MID : " + data.ID);
            return false;
        }
    }

    /// <summary>
    /// 確認緊急任務是否正被開啟 ; 
    /// 回傳 : -1 代表 正處於冷卻時間 ; >=0 代表 正處於開啟狀態
    /// 回傳 -2 代表判斷異常 , 判斷該緊急任務ID 沒有加入已開啟清單
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public long CheckUrgentMissionIsStarting(UrgentMissionData data)
    {
        if (GameMain.saveData.UrgentOpenSort.Contains(data.ID))
        {
            // Each cycle is an open window of LastMinute followed by a cooldown of ColdDownMinute,
            // repeating from the stored start. The loop subtracts whole cycles until the elapsed
            // time falls in a window or a cooldown.
            long StartTime = GameMain.saveData.UrgentStartTime[GameMain.saveData.UrgentOpenSort.IndexOf(data.ID)];
            long LastTime = data.LastMinute * 60 * TimeSpan.TicksPerSecond;// 設定關卡開啟時間
            long ColdTime = data.ColdDownMinute * 60 * TimeSpan.TicksPerSecond;// 設定關卡冷卻時間
            long checkLeftTime = DateTime.Now.Ticks - StartTime;// 確認剩餘時間差
            int checkBackCount = 0;// 確認回合數
            // Example with a 30 minute window and a 90 minute cooldown, 125 minutes after the
            // start. Round 1: 125-30=95, and 95-90=5 because 95 is not under 90. Round 2: 5 is
            // under 30, so round 2 is recorded and 5 minutes in ticks is returned. At 50 minutes
            // the result would be -1 (20 is under 90).
            while (checkLeftTime >= 0)
            {
                checkBackCount++;
                if (checkLeftTime < LastTime)
                {
                    // 如果該回合數 > 已記錄回合數 則該關卡可進行
                    if (checkBackCount > GameMain.saveData.UrgentMissionPlayRound[GameMain.saveData.UrgentOpenSort.IndexOf(data.ID)])
                    {
                        GameMain.saveData.UrgentMissionPlayRound[GameMain.saveData.UrgentOpenSort.IndexOf(data.ID)] = checkBackCount;
                        GameMain.saveData.UrgentMissionCanPlay[GameMain.saveData.UrgentOpenSort.IndexOf(data.ID)] = true;
                    }

                    // 時間差 < 設定時間 : 回傳 該關已開啟時間
                    return checkLeftTime;

                }
                else
                {
                    checkLeftTime -= LastTime;
                    if (checkLeftTime < ColdTime)
                    {
                        // 時間剩餘 < 冷卻時間 : 回傳 -1
                        return -1;
                    }
                    else // 運算出有剩餘 則繼續疊加減去時間
                    {
                        checkLeftTime -= ColdTime;                       
                    }
                }                
            }
        }
        // Reached when the ID is not in UrgentOpenSort, and also when the current time is earlier
        // than the stored start, because the loop body then never runs.
        print("確認計算該緊急任務是否開始有錯 ! 被開啟的任務清單沒有該ID : " + data.ID);
        return -2;
    }


    /// <summary>
    /// 開啟設定欄位
    /// </summary>
    public void OpenSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        GameMain.Inst.SettingOpen(tween, SettingSpri);
    }

    /// <summary>
    /// 音效設定
    /// </summary>
    public void AudioSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        GameMain.Inst.AudioSetting(tween, SettingSpri);
        // The sprite is updated after GameMain changes AudioState, so it shows the new state.
        if (GameMain.saveData.AudioState)
            AudioSprite.spriteName = "Main_setting_sound_on";
        else
            AudioSprite.spriteName = "Main_setting_sound_off";
    }

    /// <summary>
    /// 背景音樂設定
    /// </summary>
    public void MusicSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        GameMain.Inst.MusicSetting(tween, SettingSpri);
        // The sprite is updated after GameMain changes MusicState, so it shows the new state.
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
        // Runs each physics step while the panel is active, so the energy count and the recovery
        // timer stay current while the list is open.
        MoveLabel.text = GameMain.saveData.Energy.ToString();
        EnergyRcTimeLabel.text = GameMain.Inst.GetRecoverPointTimer();
    }
    #endregion
}
