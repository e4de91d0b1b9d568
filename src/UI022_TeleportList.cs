/*
 * Shows the saved map marks as a scrollable list of teleport slots and lets the player jump to one
 * or delete one. Open clones the hidden Board template once per entry in
 * GameMain.saveData.MapMarkSrageID under the grid, and ReviewUI then fills the header from save
 * data and table strings. The clones are tracked in BoardParentObjs so that Back and
 * RemoveTeleportMark can destroy them, and the list is rebuilt from scratch on every open and
 * every removal. Mark data sits in three parallel save lists (stage ID, tile ID, description) that
 * share one index, and the clicked object's name is parsed back into that index.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UI022_TeleportList : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other code can reach this panel through it once the panel has awoken.
    /// </summary>
    public static UI022_TeleportList Inst           = null;

    //Board物件
    GameObject BoardInst;
    /// <summary>
    /// BoardInst is the slot template that is cloned for each mark, and BoardGrid is the parent the
    /// clones go under.
    /// </summary>
    UIGrid BoardGrid;
    /// <summary>
    /// Holds the clones made by MissionInitialize; each clone is destroyed and the list emptied
    /// before any rebuild or close.
    /// </summary>
    List<Transform> BoardParentObjs;

    UILabel CoinLabel;                          //金幣
    UILabel GoldLabel;                          //鑽石
    UILabel TitleLabel;

    UILabel PlayerLevel;                        //玩家等級
    UILabel HeartLabel;                         //體力
    UILabel HeartMaxLabel;                      //體力最大值
    UILabel MoveLabel;                          //行動力
    UILabel MoveMaxLabel;                       //行動力最大值
    UILabel EnergyRcTimeLabel;                  //體力回復計時器

    UISprite MusicSprite;
    UISprite AudioSprite;

    UILabel BackBtnLabel;
    UILabel CostTitleLabel;
    UILabel TeleprtLimitLabel;
    UILabel TeleprtLimitTitleLabel;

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
        MusicSprite = this.transform.Find("UpPanel/SetObj/Btns/MusicBtn").GetComponent<UISprite>();
        AudioSprite = this.transform.Find("UpPanel/SetObj/Btns/AudioBtn").GetComponent<UISprite>();
        BackBtnLabel = this.transform.Find("BackObj/BackLabel").GetComponent<UILabel>();
        CostTitleLabel = this.transform.Find("CostTitleLabel").GetComponent<UILabel>();
        TeleprtLimitLabel = this.transform.Find("TeleprtLimitLabel").GetComponent<UILabel>();
        TeleprtLimitTitleLabel = this.transform.Find("TeleprtLimitTitleLabel").GetComponent<UILabel>();

        //個體排序區
        BoardInst = this.transform.Find("Board").gameObject;
        BoardGrid = this.transform.Find("BoardLists/Scroll View/Grid").GetComponent<UIGrid>();

        // All references are cached first and the panel then hides itself, so it starts hidden
        // until Open runs; FixedUpdate is not called while the object is inactive.
        this.gameObject.SetActive(false);
    }

    //跟上方UI初始化的不一樣，這個每次都會使用Reset。
    public void Open()
    {
        // Starts a fresh tracking list for the slots about to be cloned.
        BoardParentObjs = new List<Transform>();

        MissionInitialize();
        ReviewUI();
    }

    void MissionInitialize()
    {
        // Showing the panel happens here, so both Open and the rebuild in RemoveTeleportMark leave
        // it visible.
        this.gameObject.SetActive(true);

        // One clone per saved mark, and each TeleportSlot gets its list index i; with no marks the
        // grid stays empty.
        for (int i = 0; i < GameMain.saveData.MapMarkSrageID.Count; i++)
        {
            GameObject BoardParentObj = NGUITools.AddChild(BoardGrid.gameObject, BoardInst);
            BoardParentObjs.Add(BoardParentObj.transform);
            BoardParentObj.GetComponent<TeleportSlot>().Init(i);
        }

        // Tells the UIGrid to lay out the newly added children.
        BoardGrid.repositionNow = true;
    }

    public void ReviewUI()
    {
        CoinLabel.text = GameMain.saveData.Coin.ToString();
        GoldLabel.text = GameMain.saveData.Gold.ToString();

        PlayerLevel.text = GameMain.saveData.Level.ToString();
        HeartLabel.text = GameMain.saveData.Hp.ToString();
        HeartMaxLabel.text = "/" + GameMain.SLIME_HP_LIMIT.ToString();
        // MoveLabel itself is not set here; FixedUpdate refreshes it.
        MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue.ToString();

        TitleLabel.text = DataTableManager.GetTableString(50220);
        BackBtnLabel.text = DataTableManager.GetTableString(50027);
        CostTitleLabel.text = DataTableManager.GetTableString(50221);
        // The limit title is blanked and only the numeric limit is shown.
        TeleprtLimitTitleLabel.text = "";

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

        // Used over total mark slots, where the total is the base amount plus five per expansion;
        // with 3 marks, 2 expansions and a base of B it reads "3 / B+10".
        TeleprtLimitLabel.text = GameMain.saveData.MapMarkSrageID.Count + " / " + (GameMain.MAP_MARK_INIT_AMOUNT + GameMain.saveData.MapMarkExpandAmount * 5);
    }

    public void Back()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

        // Destroys every clone, then clears the list so it never points at destroyed slots.
        for (int i = 0; i < BoardParentObjs.Count; i++)
            Destroy(BoardParentObjs[i].gameObject);

        BoardParentObjs.Clear();
        this.gameObject.SetActive(false);
    }

    //前往標記點。
    public void GotoMapMark(GameObject obj)
    {
        if (obj != null)
        {
            // The object's name must be a number; Convert.ToInt32 throws FormatException
            // otherwise.
            int markIndex = System.Convert.ToInt32(obj.name);

            //如果大於List的總數量。
            if (markIndex >= GameMain.saveData.MapMarkSrageID.Count)
            {
                print("這個 Teleport index 有錯 ListIndex : " + markIndex);
                return;
            }

            // A teleport is ignored while the slime is still moving.
            if (LocalCampStage.Inst.SlimeAction == LocalCampStage.enumSlimeAction.moveing)
                return;

            // A teleport costs 2 Gold; with less, a dialog is shown and nothing is changed.
            if (GameMain.saveData.Gold < 2)
            {
                UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50248));
                return;
            }

            // Tears down the slot list and hides the panel before save data changes; markIndex was
            // already read from the name.
            Back();

            // The same index picks the stage and the tile, so both lists must stay aligned; the
            // stage is also stored as a ushort in CurrentStageID.
            GameMain.Inst.LocalAreaID = GameMain.saveData.MapMarkSrageID[markIndex];
            GameMain.saveData.CurrentStageID = (ushort)GameMain.Inst.LocalAreaID;
            GameMain.saveData.LocalCampTileID = GameMain.saveData.MapMarkTileID[markIndex];
            // Gold is taken only after every check above has passed.
            GameMain.saveData.Gold -= 2;

            // MissionCourseRecord is indexed in step with MissionActionRecord, and every
            // EnterStage mission whose Request equals the new stage gets its entry set to 1.
            for (int i = 0; i < GameMain.saveData.MissionActionRecord.Count; i++)
            {
                MissionData mission = DataTableManager.GetMissionData(GameMain.saveData.MissionActionRecord[i]);
                if (mission != null && mission.Type == MissionConditionType.EnterStage && mission.Request == GameMain.saveData.CurrentStageID)
                {
                    GameMain.saveData.MissionCourseRecord[i] = 1;
                }
            }

            UI014_LocalCamp.Inst.ReleaseAll();
            UI000_Common.Inst.ShowLoading(true);
            GameMain.Inst._UI3DCamera.SetActive(false);
            // The local camp is shown through OpenLocalCamp after a 0.5 second wait, while the
            // loading screen is up.
            CorutineInstance.Inst.TimeWaitEvent(OpenLocalCamp, 0.5f);
        }
    }

    void OpenLocalCamp()
    {
        this.gameObject.SetActive(false);
        GameMain.Inst.ShowUI(UIMember.UI014_LocalCamp);
    }

    //移除標記點。
    public void RemoveTeleportMark(GameObject obj)
    {
        if (obj != null)
        {
            int markIndex = System.Convert.ToInt32(obj.name);

            //如果大於List的總數量。
            if (markIndex >= GameMain.saveData.MapMarkSrageID.Count)
            {
                print("這個 Teleport index 有錯 ListIndex : " + markIndex);
                return;
            }

            SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

            // The same index is removed from all three lists to keep them parallel, and later
            // marks shift down by one: removing index 1 of 4 moves the old marks 2 and 3 to 1 and
            // 2.
            GameMain.saveData.MapMarkSrageID.RemoveAt(markIndex);
            GameMain.saveData.MapMarkTileID.RemoveAt(markIndex);
            GameMain.saveData.MapMarkDescript.RemoveAt(markIndex);

            // A full rebuild makes each slot's index match the shifted positions.
            for (int i = 0; i < BoardParentObjs.Count; i++)
                Destroy(BoardParentObjs[i].gameObject);

            BoardParentObjs.Clear();
            MissionInitialize();
            ReviewUI();
        }
    }

    public void OpenSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        GameMain.Inst.SettingOpen(tween, SettingSpri);
    }

    public void AudioSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        GameMain.Inst.AudioSetting(tween, SettingSpri);
        
        // After GameMain.Inst.AudioSetting runs, the icon is set from the saved AudioState so it
        // matches whatever that call left.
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

        // As with audio, the icon follows the saved MusicState after GameMain.Inst.MusicSetting.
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
        // Unlike the other setting buttons, no click sound is played here.
        GameMain.Inst.FBSetting(tween, SettingSpri);
    }
    /// <summary>
    /// 體力, 行動力計時器
    /// </summary>
    void FixedUpdate()
    {
        // Runs every physics step while the panel is active, which keeps energy and its recovery
        // timer current.
        MoveLabel.text = GameMain.saveData.Energy.ToString();
        EnergyRcTimeLabel.text = GameMain.Inst.GetRecoverPointTimer();
    }
}
