/*
 * Shows the player's battle teams as 3D monster models arranged on a carousel of slot positions.
 * Alongside sits a stats panel for one selected member and a header with currency, level, stamina
 * and energy. Open starts the Init coroutine, which builds one hidden model per member of every
 * party up to that party's first empty slot, names each model after its party index, and then
 * places and shows only the party in CurrentPartyIndex. Swipes rotate the visible models one slot
 * through RotateTeam and RotateFinish, ChangeTeamLeft and ChangeTeamRight slide whole parties in
 * and out, and IsMoveing blocks new moves while a tween runs. Leaving through Back, EditPress or
 * OpenDetial destroys the models with Close3DChara, and PreTeamIndex records which party Init
 * shows next time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Core;
using System.Xml.XPath;

public class UI004_BattleTeam : MonoBehaviour
{
    /// <summary>
    /// UI靜態宣告(公開式)
    /// </summary>
    public static UI004_BattleTeam Inst;

    #region UI宣告

    /// <summary>
    /// 金幣文字
    /// </summary>
    private UILabel CoinLabel;

    /// <summary>
    /// 鑽石文字
    /// </summary>
    private UILabel GoldLabel;

    /// <summary>
    /// 上方文字
    /// </summary>
    private UILabel TitleLabel;

    /// <summary>
    /// 玩家等級
    /// </summary>
    private UILabel PlayerLevel;
    /// <summary>
    /// 經驗條
    /// </summary>
    private UISprite PlayerExp;

    /// <summary>
    /// 體力文字
    /// </summary>
    private UILabel HeartLabel;
    // 體力上限
    private UILabel HeartMaxLabel;

    /// <summary>
    /// 行動力文字
    /// </summary>
    private UILabel MoveLabel;
    // 行動力上限
    private UILabel MoveMaxLabel;

    /// <summary>
    /// 行動力回復倒數
    /// </summary>
    private UILabel EnergyRcTimeLabel;

    /// <summary>
    /// 隊伍標籤
    /// </summary>
    private UILabel TeamLabel;

    /// <summary>
    /// 滑動下方的選定光暈
    /// </summary>
    private UISprite SelectSprite;

    /// <summary>
    /// 切換隊伍按鈕icon
    /// </summary>
    private UISprite ChangeTeamBtnIcon;

    /// <summary>
    /// 人物屬性種類
    /// </summary>
    private UISprite CharaInfoAttribute;

    /// <summary>
    /// 人物稀有度icon
    /// </summary>
    private List<GameObject> CharaInfoRare = new List<GameObject>();

    /// <summary>
    /// 人物醫生職業icon
    /// </summary>
    private UISprite CharaInfoOccuIcon;

    /// <summary>
    /// 人物飛行icon
    /// </summary>
    private UISprite CharaInfoFlyIcon;

    /// <summary>
    /// 人物LV
    /// </summary>
    private UILabel CharaInfoLVLabel;

    /// <summary>
    /// 人物cost
    /// </summary>
    private UILabel CharaInfoCostLable;

    /// <summary>
    /// 人物種族
    /// </summary>
    private UILabel CharaInfoRaceLable;

    /// <summary>
    /// 人物血量
    /// </summary>
    private UILabel CharaInfoHpLable;

    /// <summary>
    /// 人物攻擊力
    /// </summary>
    private UILabel CharaInfoAtkLable;

    /// <summary>
    /// 人物職業
    /// </summary>
    private UILabel CharaInfoOccuLable;

    /// <summary>
    /// 人物血量優化
    /// </summary>
    private UILabel CharaInfoHpTierLable;

    /// <summary>
    /// 人物攻擊力優化
    /// </summary>
    private UILabel CharaInfoAtkTierLable;

    /// <summary>
    /// 人物技能icon
    /// </summary>
    private UISprite CharaInfoSkillIcon;

    /// <summary>
    /// 人物技能標題
    /// </summary>
    private UILabel CharaInfoSkillName;

    /// <summary>
    /// 人物技能描述
    /// </summary>
    private UILabel CharaInfoSkillDescription;

    /// <summary>
    /// Fixed caption labels beside the stat values; Init fills them from the string table once per
    /// opening, while the CharaInfo value labels change with each shown member.
    /// </summary>
    private UILabel ChaLVText, ChaCostText, ChaAtkText, ChaHpText, ChaRaceText,ChaClassText;

    //隊伍頁面index標記
    private List<GameObject> TeamIndexIcons = new List<GameObject>();

    /// <summary>
    /// Captions of the back and edit buttons, set from the string table each time Init runs.
    /// </summary>
    private UILabel BackBtnLabel, EditBtnLabel;
    #endregion

    #region 物件宣告
    /// <summary>
    /// Local positions of the playerPos children in hierarchy order; slot i holds the i-th shown
    /// member of the current party, and RotateTeam moves models between these entries.
    /// </summary>
    private List<Vector3> TeamMamberPos = new List<Vector3>();

    /// <summary>
    /// 角色資訊 3D 物件
    /// </summary>
    private List<GameObject> CharacModels = new List<GameObject>();
 
    /// <summary>
    /// 圖片lebel集合
    /// </summary>
    private List<UISprite> MonstersIconSprite = new List<UISprite>();

    /// <summary>
    /// 光暈切換字串
    /// </summary>
    string TeamLineOpenSpriteStr = "Line_Select";
    /// <summary>
    /// Sprite names for the selection glow: the first marks that the party on screen is the saved
    /// main party, the Dark one that it is not.
    /// </summary>
    string TeamLineCloseSpriteStr = "Line_Select_Dark";

    /// <summary>
    /// 切換按紐切換字串
    /// </summary>
    string TeamBtbOpenSpriteStr = "Icon_Select";
    /// <summary>
    /// Button icon names, used the opposite way to the glow: when the party on screen is already
    /// the main one, the button shows the UnSelect icon.
    /// </summary>
    string TeamBtbCloseSpriteStr = "Icon_UnSelect";
    #endregion

    #region 變數宣告
    /// <summary>
    /// 目前選取的隊伍index
    /// </summary>
    private int TeamIndex = 0;

    /// <summary>
    /// 是否按下滑動切換中
    /// </summary>
    private bool IsMoveing = false;

    /// <summary>
    /// 鬆開時候的手指座標
    /// </summary>
    private Vector2 ReleasePoint = new Vector2();

    /// <summary>
    /// 目前詳情角色
    /// </summary>
    private PlayerBaseUnit CurrentCharacter = null;

    /// <summary>
    /// 目前詳情的角色index
    /// </summary>
    private int CurrentInfoCharacterIndex = 0;

    /// <summary>
    /// 目前還在哪個隊伍陣列中
    /// </summary>
    public int CurrentPartyIndex;

    /// <summary>
    /// 回到來源的隊伍
    /// </summary>
    public int PreTeamIndex = 0;

    /// <summary>
    /// 回到來源角色
    /// </summary>
    public int PreInfoCharacterIndex = 0;

    /// <summary>
    /// 是否正在按下螢幕
    /// </summary>
    private bool IsPressOn;
    #endregion

    #region Unity methods

    /// <summary>
    /// Caches every widget by child path, so renaming a child in the prefab makes its Find return
    /// null and the following GetComponent call throw. It ends by hiding the page; Init shows it
    /// again once the models are ready.
    /// </summary>
    void Awake()
    {
        // Set first so other pages can reach this one through the static Inst as soon as it wakes.
        Inst = this;

        CoinLabel = transform.Find("UpPanel/CoinLabel").GetComponent<UILabel>();
        GoldLabel = transform.Find("UpPanel/GoldLabel").GetComponent<UILabel>();
        TitleLabel = transform.Find("UpPanel/TitleLabel").GetComponent<UILabel>();

        //玩家經驗值
        PlayerLevel = transform.Find("UpPanel/PlayerLvLabel").GetComponent<UILabel>();
        PlayerExp = transform.Find("UpPanel/ExpUpLine").GetComponent<UISprite>();

        //體力
        HeartLabel = transform.Find("UpPanel/HeartLabel").GetComponent<UILabel>();
        HeartMaxLabel = transform.Find("UpPanel/HeartMaxLabel").GetComponent<UILabel>();

        //能量
        MoveLabel = transform.Find("UpPanel/MoveLabel").GetComponent<UILabel>();
        MoveMaxLabel = transform.Find("UpPanel/MoveMaxLabel").GetComponent<UILabel>();
        EnergyRcTimeLabel = transform.Find("UpPanel/EnergyRcTimeLabel").GetComponent<UILabel>();

        //滑動切換角色隊伍位置
        TeamLabel = transform.Find("TeamLabel").gameObject.GetComponent<UILabel>();
        SelectSprite = transform.Find("SelectBg").gameObject.GetComponent<UISprite>();
        ChangeTeamBtnIcon = transform.Find("ChangeTeamObj/Btn").gameObject.GetComponent<UISprite>();
        GameObject MemberPositionObj = transform.Find("playerPos").gameObject;
        // The slot count equals the number of playerPos children; Init shows at most that many
        // members of a party and only logs any extra.
        for (int i = 0; i < MemberPositionObj.transform.childCount; i++)
        {
            TeamMamberPos.Add(MemberPositionObj.transform.GetChild(i).localPosition);
        }

        CharaInfoAttribute = transform.Find("CharaInfo/ChaAttribute").gameObject.GetComponent<UISprite>();
        Transform RareParent = transform.Find("CharaInfo/ChaRareObj");
        // One child per rarity level; SetCharacterInfo shows only the child whose index plus one
        // equals the unit's rarity.
        for (int i = 0; i < RareParent.childCount; i++)
        {
            CharaInfoRare.Add(RareParent.GetChild(i).gameObject);
        }
        CharaInfoLVLabel = transform.Find("CharaInfo/ChaLVLabel").gameObject.GetComponent<UILabel>();
        CharaInfoCostLable = transform.Find("CharaInfo/ChaLCostabel").gameObject.GetComponent<UILabel>();
        CharaInfoRaceLable = transform.Find("CharaInfo/ChaRaceLabel").gameObject.GetComponent<UILabel>();
        CharaInfoHpLable = transform.Find("CharaInfo/ChaLHpabel").gameObject.GetComponent<UILabel>();
        CharaInfoHpTierLable = transform.Find("CharaInfo/ChaHpTierLable").gameObject.GetComponent<UILabel>();
        CharaInfoAtkLable = transform.Find("CharaInfo/ChaLAtkLabel").gameObject.GetComponent<UILabel>();
        CharaInfoAtkTierLable = transform.Find("CharaInfo/ChaAtkTierLable").gameObject.GetComponent<UILabel>();
        CharaInfoOccuLable = transform.Find("CharaInfo/ChaClassLabel").gameObject.GetComponent<UILabel>();
        CharaInfoOccuIcon = transform.Find("CharaInfo/ChaOccu").gameObject.GetComponent<UISprite>();
        CharaInfoFlyIcon = transform.Find("CharaInfo/ChaFly").gameObject.GetComponent<UISprite>();
        ChaLVText = transform.Find("CharaInfo/ChaLVText").gameObject.GetComponent<UILabel>();
        ChaCostText = transform.Find("CharaInfo/ChaCostText").gameObject.GetComponent<UILabel>();
        ChaAtkText = transform.Find("CharaInfo/ChaAtkText").gameObject.GetComponent<UILabel>();
        ChaHpText = transform.Find("CharaInfo/ChaHpText").gameObject.GetComponent<UILabel>();
        ChaRaceText = transform.Find("CharaInfo/ChaRaceText").gameObject.GetComponent<UILabel>();
        ChaClassText = transform.Find("CharaInfo/ChaClassText").gameObject.GetComponent<UILabel>();
        CharaInfoSkillIcon = transform.Find("CharaInfo/SkillIcon").gameObject.GetComponent<UISprite>();
        CharaInfoSkillName = transform.Find("CharaInfo/ChaSkillNameLabel").gameObject.GetComponent<UILabel>();
        CharaInfoSkillDescription = transform.Find("CharaInfo/ChaSkillDescLabel").gameObject.GetComponent<UILabel>();

        Transform TeamIndexParent = transform.Find("MainPageIndex");
        // One page marker per party; SetTeamIndexIcon lights the marker whose index equals
        // CurrentPartyIndex.
        for (int i = 0; i < TeamIndexParent.childCount; i++)
        {
            TeamIndexIcons.Add(TeamIndexParent.GetChild(i).gameObject);
        }

        BackBtnLabel = transform.Find("BackObj/Label").GetComponent<UILabel>();
        EditBtnLabel = transform.Find("EditObj/Label").GetComponent<UILabel>();

        gameObject.SetActive(false);
    }
    #endregion




    #region 開啟視窗

    /// <summary>
    /// 開啟視窗
    /// </summary>
    public void Open()
    {
        // The loading overlay stays up until the end of Init, which turns it off.
        UI000_Common.Inst.ShowLoading(true);
        // Marks this page in GameMain.Inst.MonDetailFromState as the origin before any member
        // detail page is opened from it.
        GameMain.Inst.MonDetailFromState = MonDetailFrom.UI004_BattleTeam;

        StartCoroutine(Init());

        // Tutorial step 4 opens only when the tutorial page exists and the save data has not
        // marked that step as finished.
        if (UI030_NewLession.Inst != null)
        {
            if (!GameMain.saveData.NewTeachIsOvered_4)
            {
                UI030_NewLession.Inst.Open("4");
            }
        }
    }

    /// <summary>
    /// 頁面初始化
    /// </summary>
    /// <returns></returns>
    private IEnumerator Init()
    {
        // Waits one frame before filling widgets, so the call to Open returns before the page is
        // built.
        yield return null;

        

        // Coin and gold are written once per Init and are not refreshed while the page stays open.
        CoinLabel.text = GameMain.saveData.Coin.ToString();
        GoldLabel.text = GameMain.saveData.Gold.ToString();
        TitleLabel.text = DataTableManager.GetTableString(50037);

        //玩家等級
        PlayerLevel.text = GameMain.saveData.Level.ToString();
        // The experience bar fill comes from the main page's calculation, so UI002_Main.Inst must
        // already exist.
        PlayerExp.fillAmount = UI002_Main.Inst.getExpLine();

        //體力
        HeartLabel.text = GameMain.saveData.Hp.ToString();
        // Stamina shows current over the fixed SLIME_HP_LIMIT; for energy only the limit is set
        // here, since the current value is written in FixedUpdate.
        HeartMaxLabel.text = "/" + GameMain.SLIME_HP_LIMIT.ToString();
        MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue.ToString();

        //單位按鈕
        BackBtnLabel.text = DataTableManager.GetTableString(50027);
        EditBtnLabel.text = DataTableManager.GetTableString(50038);
      
        ChaLVText.text = DataTableManager.GetTableString(50021);
        ChaCostText.text = DataTableManager.GetTableString(50020);
        ChaAtkText.text = DataTableManager.GetTableString(50023);
        ChaHpText.text = DataTableManager.GetTableString(50022);
        ChaRaceText.text = DataTableManager.GetTableString(50018);
        ChaClassText.text = DataTableManager.GetTableString(50024);

        // Back, EditPress and OpenDetial destroy the previous models through Close3DChara before
        // this list is replaced on the next opening.
        CharacModels = new List<GameObject>();

        //加入之前的角色並開啟
        for (int i = 0; i < GameMain.TEAM_LIMIT; i++)
        {
            List<uint> Party = GameMain.Inst.Partys[i];
            for (int j = 0; j < Party.Count; j++)
            {
                // Yields once per member so model loading spreads over several frames.
                yield return null;

                //pass
                if (Party[j] == 0)
                    break;

                MonsterData mData = DataTableManager.GetMonsterData(Party[j]);
                GameObject chara = GameMain.Inst.GetModel("Models/Monster", mData.Model);

                //找不到時替換馬鈴薯人
                if (chara == null)
                {
                    // Falls back to a stock model when the monster's model cannot be loaded, so
                    // every filled slot still has something to show and rotate.
                    chara = GameMain.Inst.GetModel("Models/Monster", "monster_016");
                }

                // The party index as the name is the only link from a model to its party; the
                // placement loop below, RotateTeam and both team-change coroutines find a party's
                // models by comparing the name with CurrentPartyIndex.ToString().
                chara.name = i.ToString() ;

                // Models are added in party order, then member order, so within one party the list
                // order matches slot order.
                CharacModels.Add(chara);
                chara.SetActive(false);
            }
        }

        //當下顯示狀況
        CurrentInfoCharacterIndex = 0;
        CurrentPartyIndex = PreTeamIndex;
        // Only indices 0, 1 and 2 have a team name; any other index leaves the label's previous
        // text.
        if(CurrentPartyIndex==0)
        {
            TeamLabel.text = DataTableManager.GetTableString(50231);
        }else if (CurrentPartyIndex == 1)
        {
            TeamLabel.text = DataTableManager.GetTableString(50232);
        }
        else if(CurrentPartyIndex == 2)
        {
            TeamLabel.text = DataTableManager.GetTableString(50233);
        }
  
        
        // Compares the viewed party with the saved main party to choose the glow and button icons.
        if (CurrentPartyIndex == GameMain.saveData.NowPartyIndex)
        {
            SelectSprite.spriteName = TeamLineOpenSpriteStr;
            ChangeTeamBtnIcon.spriteName = TeamBtbCloseSpriteStr;
        }
        else
        {
            SelectSprite.spriteName = TeamLineCloseSpriteStr;
            ChangeTeamBtnIcon.spriteName = TeamBtbOpenSpriteStr;
        }

        // Shows the first member of the viewed party, or clears the panel when PlayerPack has no
        // entry for that ID.
        if(GameMain.Inst.PlayerPack.ContainsKey(GameMain.Inst.Partys[CurrentPartyIndex][0]))
        {
            SetCharacterInfo(GameMain.Inst.PlayerPack[GameMain.Inst.Partys[CurrentPartyIndex][0]]);
        }
        else
        {
            SetCharacterInfo();
        }

        SetTeamIndexIcon();


        int index = 0;

        for (int k = 0; k < CharacModels.Count; k++)
        {
            // Every model gets a disabled TweenPosition here; RotateTeam and the team-change
            // coroutines later fetch it with GetComponent and reuse it.
            CharacModels[k].AddComponent<TweenPosition>().enabled = false;

            // Only the viewed party's models are placed and shown; the rest stay hidden. For
            // example, if party 1 holds three members, its models take slots 0, 1 and 2 in list
            // order.
            if (CharacModels[k].name == CurrentPartyIndex.ToString())
            {
                if (index < TeamMamberPos.Count)
                {
                    CharacModels[k].transform.position = TeamMamberPos[index];
                    CharacModels[k].SetActive(true);
                    index++;
                }
                else
                {
                    print("TeamMamberPos 的 index 超出範圍 : " + index);
                }
                
            }
        }

        // Loading ends only after every model is placed, and then the 3D camera and the page turn
        // on together.
        UI000_Common.Inst.ShowLoading(false);
        GameMain.Inst._UI3DCamera.SetActive(true);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 頁面按下
    /// </summary>
    public void OnCharaUpPress()
    {
        // Marks a press so Update samples the touch axis each frame until release.
        IsPressOn = true;
    }

    /// <summary>
    /// 頁面鬆開 3D切換
    /// </summary>
    public void OnCharaUpRelease()
    {
        // Direction follows the sign of the last axis sample taken while pressed: positive x
        // rotates with MoveTo true, negative with false, and a zero x does nothing.
        if (ReleasePoint != Vector2.zero)
        {
            if (ReleasePoint.x > 0)
            {
                RotateTeam(true);
            }
            else if (ReleasePoint.x < 0)
            {
                RotateTeam(false);
            }
        }
        IsPressOn = false;
    }

    #endregion


    private void Update()
    {
        //按下時處理旋轉
        if (IsPressOn)
        {
            // Keeps overwriting ReleasePoint, so at release it holds the axis from the last frame
            // of the press.
            ReleasePoint = GameMain.Inst.GetTouchAxis();
        }
    }
    #region 滑動隊伍處理
    /// <summary>
    /// MoveTo true shifts each visible model to the previous slot and advances the info index;
    /// false does the opposite. Only the current party's models move, and each moved model's tween
    /// ends in RotateFinish.
    /// </summary>
    public void RotateTeam(bool MoveTo)
    {
        //目前隊伍數量
        uint MemberIdSum = 0;
        // The sum of IDs is zero when every ID is zero, which marks an empty party, and an empty
        // party does not rotate.
        for (int i = 0; i < GameMain.Inst.Partys[CurrentPartyIndex].Count; i++)
        {
            MemberIdSum += GameMain.Inst.Partys[CurrentPartyIndex][i];
        }

        // From here IsMoveing stays true until a tween's finish callback, so swipes during an
        // animation are dropped.
        if (IsMoveing || MemberIdSum ==0)
            return;

        IsMoveing = true;

        // Models are matched to slots by comparing their current position with these slot
        // positions.
        List<Vector3> TeamMamberPosList = new List<Vector3>(TeamMamberPos);

        if (MoveTo)
        {
            // Forward wraps from the last member back to the first; if TEAM_MEMBER_COUNT is 5,
            // index 4 becomes 0.
            if (CurrentInfoCharacterIndex + 1 >= GameMain.TEAM_MEMBER_COUNT)
            {
                CurrentInfoCharacterIndex = 0;
            }
            else
            {
                CurrentInfoCharacterIndex++;
            }
        }
        else
        {
            if (CurrentInfoCharacterIndex <= 0)
            {
                CurrentInfoCharacterIndex = 4;
            }
            else
            {
                CurrentInfoCharacterIndex--;
            }
        }
        
        //進行旋轉
        for (int i = 0; i < CharacModels.Count; i++)
        {
            //找到當下的隊伍編號
            Vector3 CurPos = TeamMamberPosList.Find(x => x == CharacModels[i].transform.position && CharacModels[i].name == CurrentPartyIndex.ToString());

            //表示不在當下隊伍組中
            // A slot may lie at the origin, so the match itself is tested, not the position found.
            if (CharacModels[i].name != CurrentPartyIndex.ToString() || !TeamMamberPosList.Contains(CharacModels[i].transform.position))
                continue;

            // The target slot wraps. With MoveTo true, slot 0 goes to the last slot and slot k
            // goes to k-1; with false, the last slot goes to 0 and slot k goes to k+1. With five
            // slots, a model in slot 0 moves to slot 4 when MoveTo is true.
            int MoveTargetIndex = 0;

            //第一個
            if (MoveTo)
            {
                //反轉
                if (TeamMamberPosList.IndexOf(CurPos) == 0)
                {
                    MoveTargetIndex = TeamMamberPosList.Count - 1;
                }
                else
                {
                    MoveTargetIndex = TeamMamberPosList.IndexOf(CurPos) - 1;
                    
                }
            }
            else
            {
                //最後一個
                if (TeamMamberPosList.IndexOf(CurPos) == TeamMamberPosList.Count - 1)
                {
                    MoveTargetIndex = 0;
                }
                else
                {
                    MoveTargetIndex = TeamMamberPosList.IndexOf(CurPos) + 1;
       
                }
            }

            

            // Reuses the TweenPosition added in Init; ResetToBeginning before PlayForward makes
            // the tween restart from the new start value.
            TweenPosition TP = CharacModels[i].GetComponent<TweenPosition>();
            TP.from = CharacModels[i].transform.position;
            TP.to = TeamMamberPosList[MoveTargetIndex];
            TP.duration = 0.2f;
            TP.ResetToBeginning();
            TP.PlayForward();
            TP.enabled = true;

            // The callback is added as one-shot, so it is removed after firing and does not pile
            // up over swipes; with several models moving, it runs once per finished model.
            EventDelegate.Add(TP.onFinished, new EventDelegate.Callback(RotateFinish), true);
        }
    }

    /// <summary>
    /// 介面緩慢切換完畢
    /// </summary>
    private void RotateFinish()
    {
        //切換完畢，可進行再次切換
        IsMoveing = false;

        // Shows the member now at CurrentInfoCharacterIndex, or clears the panel when PlayerPack
        // has no entry for that ID.
        List<uint> PartyMembers = GameMain.Inst.Partys[CurrentPartyIndex];
        uint PartyMemberId = PartyMembers[CurrentInfoCharacterIndex];

        //角色ＵＩ介面改變
        if (GameMain.Inst.PlayerPack.ContainsKey(PartyMemberId))
        {
            SetCharacterInfo(GameMain.Inst.PlayerPack[PartyMemberId]);
        }
        else
        {
            SetCharacterInfo();
        }

        SetTeamIndexIcon();

    }

    #endregion

    #region 3D模型左右兩律切換隊伍區域


    /// <summary>
    /// 右切換隊伍
    /// </summary>
    public void ChangeTeamRight()
    {
        // Ignored while a rotation or team slide is running.
        if (IsMoveing)
            return;

        // The click sound plays even at the last party, where the coroutine then changes nothing.
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

        StartCoroutine(ChangeTeamRightBehevior());
        
    }

    IEnumerator ChangeTeamRightBehevior()
    {
        // Kept so the outgoing party's models can still be found by name after CurrentPartyIndex
        // changes.
        int beforeIndex = CurrentPartyIndex;

        //是否讓目前隨成員不動
        if (CurrentPartyIndex + 1 >= GameMain.TEAM_LIMIT)
        {
            //不動
            CurrentPartyIndex = 2;
        }
        else
        {
            // Below the last party, the index moves right by one and the info index resets to the
            // first member; at the last party, the branch above only sets the index to 2, with no
            // animation or refresh.
            CurrentPartyIndex++;
            //每次隊伍更新都要歸零
            CurrentInfoCharacterIndex = 0;

            // Counts incoming models so each takes the next slot in list order, matching the
            // placement Init uses.
            int InsertPartyIndex = 0;
            for (int i = 0; i < CharacModels.Count; i++)
            {
                TweenPosition TP = CharacModels[i].GetComponent<TweenPosition>();

                //originParty往右切退
                if (beforeIndex.ToString() == CharacModels[i].name)
                {
                    // The outgoing party slides 10 units right from where it stands; it is moved
                    // aside, not deactivated.
                    TP.from = CharacModels[i].transform.position;
                    TP.to = new Vector3(CharacModels[i].transform.position.x + 10, CharacModels[i].transform.position.y, CharacModels[i].transform.position.z);
                    TP.duration = 0.5f;
                    TP.ResetToBeginning();
                    TP.PlayForward();
                    TP.enabled = true;
                }

                //隊伍插入
                if (CharacModels[i].name == CurrentPartyIndex.ToString())
                {
                    // Incoming models start 10 units left of their slot and slide in, so both
                    // parties travel rightward together.
                    TP.from = new Vector3(TeamMamberPos[InsertPartyIndex].x - 10, TeamMamberPos[InsertPartyIndex].y, TeamMamberPos[InsertPartyIndex].z);
                    TP.to = new Vector3(TeamMamberPos[InsertPartyIndex].x, TeamMamberPos[InsertPartyIndex].y, TeamMamberPos[InsertPartyIndex].z); ;
                    TP.duration = 0.5f;
                    TP.ResetToBeginning();
                    TP.PlayForward();
                    TP.enabled = true;
                    InsertPartyIndex++;
                    // Activated here because Init left every model outside the viewed party
                    // hidden.
                    TP.gameObject.SetActive(true);
                }
            }

            // Set after the tweens start; the half-second wait below matches their 0.5 duration,
            // and the flag clears once the panel is refreshed.
            IsMoveing = true;

            yield return new WaitForSeconds(0.5f);

            // After the slide, the panel shows the new party's first member, or is cleared when
            // PlayerPack lacks that ID.
            List<uint> party = GameMain.Inst.Partys[CurrentPartyIndex];
            uint PartyMemberId = party[0];

            //有此角色
            if (GameMain.Inst.PlayerPack.ContainsKey(PartyMemberId))
            {
                //  有此角色
                SetCharacterInfo(GameMain.Inst.PlayerPack[PartyMemberId]);
            }
            else
            {
                //沒角色可為空
                SetCharacterInfo();
            }



            SetTeamIndexIcon();
            IsMoveing = false;

            // The team name and the glow and button icons follow the same rules as in Init.
            if (CurrentPartyIndex == 0)
            {
                TeamLabel.text = DataTableManager.GetTableString(50231);
            }
            else if (CurrentPartyIndex == 1)
            {
                TeamLabel.text = DataTableManager.GetTableString(50232);
            }
            else if (CurrentPartyIndex == 2)
            {
                TeamLabel.text = DataTableManager.GetTableString(50233);
            }

            if (CurrentPartyIndex == GameMain.saveData.NowPartyIndex)
            {
                SelectSprite.spriteName = TeamLineOpenSpriteStr;
                ChangeTeamBtnIcon.spriteName = TeamBtbCloseSpriteStr;
            }
            else
            {
                SelectSprite.spriteName = TeamLineCloseSpriteStr;
                ChangeTeamBtnIcon.spriteName = TeamBtbOpenSpriteStr;
            }
        }
    }

    /// <summary>
    /// 左切換隊伍
    /// </summary>
    public void ChangeTeamLeft()
    {
        if (IsMoveing)
            return;

        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

        StartCoroutine(ChangeTeamLeftBehevior());
    }

    /// <summary>
    /// Mirrors ChangeTeamRightBehevior: the old party slides 10 units left, the new one enters from
    /// 10 units right, and at party 0 nothing moves.
    /// </summary>
    IEnumerator ChangeTeamLeftBehevior()
    {
        int beforeIndex = CurrentPartyIndex;
        //是否讓目前隨成員不動
        if (CurrentPartyIndex - 1 < 0)
        {
            //不動
            CurrentPartyIndex = 0;
        }
        else
        {
            CurrentPartyIndex--;
            //每次隊伍更新都要歸零
            CurrentInfoCharacterIndex = 0;

            int InsertPartyIndex = 0;
            for (int i = 0; i < CharacModels.Count; i++)
            {
                TweenPosition TP = CharacModels[i].GetComponent<TweenPosition>();

                //originParty往左切退
                if (beforeIndex.ToString() == CharacModels[i].name)
                {
                    TP.from = CharacModels[i].transform.position;
                    TP.to = new Vector3(CharacModels[i].transform.position.x - 10, CharacModels[i].transform.position.y, CharacModels[i].transform.position.z);
                    TP.duration = 0.5f;
                    TP.ResetToBeginning();
                    TP.PlayForward();
                    TP.enabled = true;
                }

                //隊伍插入
                if (CharacModels[i].name == CurrentPartyIndex.ToString())
                {
                    TP.from = new Vector3(TeamMamberPos[InsertPartyIndex].x + 10, TeamMamberPos[InsertPartyIndex].y, TeamMamberPos[InsertPartyIndex].z);
                    TP.to = new Vector3(TeamMamberPos[InsertPartyIndex].x, TeamMamberPos[InsertPartyIndex].y, TeamMamberPos[InsertPartyIndex].z); ;
                    TP.duration = 0.5f;
                    TP.ResetToBeginning();
                    TP.PlayForward();
                    TP.enabled = true;
                    InsertPartyIndex++;
                    TP.gameObject.SetActive(true);
                }
            }

            IsMoveing = true;

            yield return new WaitForSeconds(0.5f);

          
             
            List<uint> party = GameMain.Inst.Partys[CurrentPartyIndex];
            uint PartyMemberId = party[0];

            //有此角色
            if (GameMain.Inst.PlayerPack.ContainsKey(PartyMemberId))
            {
                //  有此角色
                SetCharacterInfo(GameMain.Inst.PlayerPack[PartyMemberId]);
            }
            else
            {
                //沒角色可為空
                SetCharacterInfo();
            }



            SetTeamIndexIcon();
            IsMoveing = false;

            if (CurrentPartyIndex == 0)
            {
                TeamLabel.text = DataTableManager.GetTableString(50231);
            }
            else if (CurrentPartyIndex == 1)
            {
                TeamLabel.text = DataTableManager.GetTableString(50232);
            }
            else if (CurrentPartyIndex == 2)
            {
                TeamLabel.text = DataTableManager.GetTableString(50233);
            }

            if (CurrentPartyIndex == GameMain.saveData.NowPartyIndex)
            {
                SelectSprite.spriteName = TeamLineOpenSpriteStr;
                ChangeTeamBtnIcon.spriteName = TeamBtbCloseSpriteStr;
            }
            else
            {
                SelectSprite.spriteName = TeamLineCloseSpriteStr;
                ChangeTeamBtnIcon.spriteName = TeamBtbOpenSpriteStr;
            }
        }
        
    }

    #endregion

    #region 更新體力和能力值
    private void FixedUpdate()
    {
        // Current energy and its recovery countdown refresh on every physics step, unlike the
        // other header values, which are set once per Init.
        MoveLabel.text = GameMain.saveData.Energy.ToString();
        EnergyRcTimeLabel.text = GameMain.Inst.GetRecoverPointTimer();
    }

    #endregion


    #region UI按紐
    /// <summary>
    /// 返回目前主要頁面
    /// </summary>
    public void Back()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

        // Models are destroyed before switching pages, and PreTeamIndex resets so the next Open
        // starts on the first party.
        Close3DChara();

        PreTeamIndex = 0;
        // Returns to the main page when the game state is Main, otherwise to the local camp page.
        if (GameMain.Inst.gameState == GameState.Main)
        {
            GameMain.Inst.ShowUI(UIMember.UI002_Main);
        }
        else
        {
            GameMain.Inst.ShowUI(UIMember.UI014_LocalCamp);
        }

               
    }



    /// <summary>
    /// 編輯按鈕按下
    /// </summary>
    public void EditPress()
     {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

        // Remembers the viewed party so Init reopens on it after editing; it is also written to
        // GameMain.Inst.NowPartyIndex, not to the saved main party in saveData.
        PreTeamIndex = CurrentPartyIndex;
        Close3DChara();
        GameMain.Inst.NowPartyIndex = CurrentPartyIndex;
        UI000_Common.Inst.OpenAlphaMask(0.3f, 1, null);
        GameMain.Inst.ShowUI(UIMember.UI007_TeamEdit);

    }

    /// <summary>
    /// 關閉目前隊伍角色
    /// </summary>
    private void Close3DChara()
    {
        //刪除含有角色的go
        for (int i = 0; i < CharacModels.Count; i--, i++)
        {
            // The step i--, i++ leaves i at 0, so each pass destroys and removes the head of the
            // list until the list is empty.
            Destroy(CharacModels[i]);
            CharacModels.RemoveAt(i);
        }

        // The 3D camera goes off with the models; Init turns it back on.
        GameMain.Inst._UI3DCamera.SetActive(false);
    }
    #endregion


    #region 角色資訊小視窗

    /// <summary>
    /// 設定角色資訊
    /// </summary>
    /// <param name="pbData"></param>
    private void SetCharacterInfo(PlayerBaseUnit pbData = null)
    {
        //沒該隊伍角色
        if (pbData == null)
        {
            // With no member, every panel field is blanked and all rarity markers are hidden.
            CharaInfoAttribute.spriteName = string.Empty;
            for (int i = 0; i < CharaInfoRare.Count; i++)
            {
                CharaInfoRare[i].SetActive(false);
            }

            CharaInfoLVLabel.text = string.Empty;
            CharaInfoCostLable.text = string.Empty;
            CharaInfoRaceLable.text = string.Empty;
            CharaInfoHpLable.text = string.Empty;
            CharaInfoAtkLable.text = string.Empty;

            CharaInfoSkillIcon.spriteName = string.Empty;
            CharaInfoSkillName.text = string.Empty;
            CharaInfoSkillDescription.text = string.Empty;
            CharaInfoHpTierLable.text = string.Empty;
            CharaInfoAtkTierLable.text = string.Empty;

            CharaInfoOccuLable.text = string.Empty;
            CharaInfoOccuIcon.spriteName = string.Empty;
            CharaInfoFlyIcon.spriteName = string.Empty;
        }
        else
        {
            CharaInfoAttribute.spriteName = pbData.MData.GetAttributeIcon();

            // One rarity marker shows, the one at index Rare - 1; for Rare 3 only child 2 is
            // active, and a rarity of 0 or above the marker count shows none.
            for (int i = 0; i < CharaInfoRare.Count; i++)
            {
                if (i + 1 == pbData.MData.Rare)
                {
                    CharaInfoRare[i].SetActive(true);
                }
                else
                {
                    CharaInfoRare[i].SetActive(false);
                }
            }

            CharaInfoOccuIcon.spriteName = pbData.MData.GetOccuIcon();
            CharaInfoFlyIcon.spriteName = pbData.MData.GetFlyIcon();

            CharaInfoLVLabel.text = pbData.Lv.ToString();
            CharaInfoCostLable.text = pbData.MData.Cost.ToString();
            CharaInfoRaceLable.text = DataTableManager.GetTableString(pbData.MData.Race);
            CharaInfoHpLable.text = pbData.GetHp().ToString();

            CharaInfoOccuLable.text = pbData.MData.GetOccuStr();

            CharaInfoAtkLable.text = pbData.GetAtk().ToString();

            // The skill icon and description come from Skill1's table row, while the title comes
            // from the unit itself.
            SkillData skill = DataTableManager.GetSkillData(pbData.MData.Skill1);
            CharaInfoSkillIcon.spriteName = skill.Art;
            CharaInfoSkillName.text = pbData.DetialSkillTitle();
            CharaInfoSkillDescription.text = DataTableManager.GetTableString(skill.Descripts);


            // A unit with neither tier nor evolutions shows no bonus text.
            if (pbData.Ability.Tier == 0 && pbData.Ability.EvoCount == 0)
            {
                CharaInfoHpTierLable.text = string.Empty;
                CharaInfoAtkTierLable.text = string.Empty;
            }
            else
            {
                // Each tier adds 15 percent and each evolution 3 percent; Tier 2 with EvoCount 1
                // gives 30 + 3 = 33, shown as +33% on both the HP and attack labels.
                int bonusPercent = 0;
                bonusPercent += (pbData.Ability.Tier * 15);
                bonusPercent += (pbData.Ability.EvoCount * 3);

                CharaInfoHpTierLable.text = "+" + bonusPercent + "%";
                CharaInfoAtkTierLable.text = "+" + bonusPercent + "%";
            }
        }
    }

    /// <summary>
    /// 設定隊伍榜位是否亮顯
    /// </summary>
    private void SetTeamIndexIcon()
    {
        //顯示隊伍榜位索引
        for (int i = 0; i < TeamIndexIcons.Count; i++)
        {
            // Each marker has a child named Enable, shown only for the marker whose index matches
            // the viewed party.
            if (i == CurrentPartyIndex)
            {
                TeamIndexIcons[i].transform.Find("Enable").gameObject.SetActive(true);
            }
            else
            {
                TeamIndexIcons[i].transform.Find("Enable").gameObject.SetActive(false);
            }
        }

    }

    #endregion

    #region 設定隊伍主切換


    /// <summary>
    /// 選擇主要隊伍
    /// </summary>
    public void SetMainTeam()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

        // A party counts as usable if any ID is nonzero, wherever that member sits.
        List<uint> party = GameMain.Inst.Partys[CurrentPartyIndex];

        bool IshasMemberInTeam = false;

        for (int j = 0; j < party.Count; j++)
        {
            if (party[j] != 0)
            {
                IshasMemberInTeam = true;
                break;
            }
        }

        //隊伍裡面至少有一名角色
        if (IshasMemberInTeam)
        {
            // Writes the viewed party into save data as the main party, narrowed to a byte, and
            // lights the glow at once.
            GameMain.saveData.NowPartyIndex = (byte)CurrentPartyIndex;
            SelectSprite.spriteName = TeamLineOpenSpriteStr;
            ChangeTeamBtnIcon.spriteName = TeamBtbCloseSpriteStr;
        }
        else
        {
            //提示部隊需有一名隊員
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50236), null);
        }

    }



    #endregion


    #region 顯示角色詳情

    /// <summary>
    /// 開啟角色詳情頁面
    /// </summary>
    public void OpenDetial()
    {
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");

        // Uses the member at the current info index, so the choice follows swipe rotation.
        List<uint> party = GameMain.Inst.Partys[CurrentPartyIndex];
        uint PartyMemberId = party[CurrentInfoCharacterIndex];

        if(GameMain.Inst.PlayerPack.ContainsKey(PartyMemberId))
        {
            // Before the detail page opens, this page hides, stores its party in PreTeamIndex and
            // destroys its models, so returning to it rebuilds them through Init.
            gameObject.SetActive(false);
            UI000_Common.Inst.OpenAlphaMask(0.3f, 1, null);

            //紀錄返回位置
            PreTeamIndex = CurrentPartyIndex;
            //關閉角色
            Close3DChara();

            //開啟角色詳細頁面
            UI009_MemberDetials.Inst.Open(GameMain.Inst.PlayerPack[PartyMemberId], true);
        }
        else if(PartyMemberId == 0)
        {
            // An empty slot with ID 0 shows a notice instead of a detail page, while a nonzero ID
            // missing from PlayerPack is only logged.
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50242), null);
        }
        else
        {
            print("隊伍沒出現的數字 " + PartyMemberId);
        }
        
    }

    #endregion


    #region 設定條設定

    /// <summary>
    /// The four settings handlers only forward the tween and sprite to the matching GameMain
    /// method, which holds the settings behaviour.
    /// </summary>
    public void OpenSetting(TweenPosition tween, UISprite SettingSpri)
    {
        GameMain.Inst.SettingOpen(tween, SettingSpri);
    }

    public void AudioSetting(TweenPosition tween, UISprite SettingSpri)
    {
        GameMain.Inst.AudioSetting(tween, SettingSpri);


    }

    public void MusicSetting(TweenPosition tween, UISprite SettingSpri)
    {
        GameMain.Inst.MusicSetting(tween, SettingSpri);

    }

    public void FBSetting(TweenPosition tween, UISprite SettingSpri)
    {
        GameMain.Inst.FBSetting(tween, SettingSpri);

    }


    #endregion
}
