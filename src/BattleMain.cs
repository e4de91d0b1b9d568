/*
 * Sets up and runs one battle scene and holds its shared state in a singleton reached through
 * Inst. Awake caches child cameras, tweens and camera positions, and Start prepares the hidden
 * treasure chest. CreateBattle first tears down any previous stage through ResetAllData. It then
 * builds the map, the slime unit and the party units, sets action points, and schedules the UI,
 * particle preloading, music and the treasure reveal. During play, Update turns mouse releases
 * into tile clicks on StageInfo, FixedUpdate turns the view from touch drags, and the rotate
 * methods step the main camera around six fixed positions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleMain : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points at whichever BattleMain woke last.
    /// </summary>
    public static BattleMain Inst;

    /// <summary>
    /// A fixed limit of 10, kept apart from the instance field BattleMaxRound, which also starts at
    /// 10 but can differ per object.
    /// </summary>
    public const int BATTLE_ROUND_LIMIT = 10;

    /// <summary>
    /// Stage row that CreateBattle loads from the stage ID; its Model names the map prefab under
    /// Map/ and its MapBg the background texture.
    /// </summary>
    public CampData cData;
    /// <summary>
    /// Map row that CreateBattle loads from the map ID and passes to StageInfo.InitTile to build
    /// the tiles.
    /// </summary>
    public MapData mData;

    public int BattleMaxRound = 10;

    /// <summary>
    /// 本回合被殺死的怪物
    /// </summary>
    public Dictionary<uint, int> KillMonsters = new Dictionary<uint, int>();

    /// <summary>
    /// 本回合掉落的物品
    /// </summary>
    public Dictionary<uint, int> BattleDropItem = new Dictionary<uint, int>();

    /// <summary>
    /// 寶箱本體
    /// </summary>
    public GameObject TreasureObj;
    /// <summary>
    ///  吸收目標位置
    /// </summary>
    public Transform CamLookTrans;

    /// <summary>
    /// 寶箱動畫
    /// </summary>
    public Animator TreasureAnim;

    public TweenPosition MonPlaceTween;
    public TweenPosition MonSkillBackTween;
    public TweenPosition ItemFlyTween;

    #region 玩家操作相關
    /// <summary>
    /// 玩家選取的怪物 0 ~ 4
    /// </summary>
    public CharacterUnit CurrentSelectUnitToPlace;

    /// <summary>
    /// Finds the selected unit by matching CurrentSelectMonsterUID against each unit's ability UID.
    /// While the player is placing monsters it searches the reserve list PlayersInPack; otherwise
    /// it searches a copy of the on-board Players list. Returns null when no unit matches.
    /// </summary>
    public CharacterUnit CurrentSelectMon
    {
        get
        {
            List<CharacterUnit> Objectlist = new List<CharacterUnit>();

            if (StageInfo.Inst.playerAction == StageInfo.enumPlayerAction.plactMonster)
            {
                // Uses the pack list itself rather than a copy; Find only reads it, so the list is
                // not changed.
                Objectlist = StageInfo.Inst.PlayersInPack; 
            }
            else
            {
                Objectlist.AddRange(StageInfo.Inst.Players);
            }

            return Objectlist.Find(
                delegate(CharacterUnit x){
                    if(x.PBData.Ability.UID == CurrentSelectMonsterUID)
                    {
                        return true;
                    }

                    return false;
                }
                );
        }
    }

    /// <summary>
    /// 玩家選取的怪物ID
    /// </summary>
    public uint CurrentSelectMonsterUID;

    /// <summary>
    /// 玩家選取的技能
    /// </summary>
    public uint CurrentSelectSkillID;

    #endregion 

    #region 戰場鏡頭相關
    public Transform[] MainCamPos;
    public Camera MainCam;
    public Transform MainCamTrans;
    /// <summary>
    /// Index from 0 to 5 into MainCamPos; the rotate methods wrap it, so stepping left from 0 gives
    /// 5 and stepping right from 5 gives 0.
    /// </summary>
    private int MainCamIndex;
    /// <summary>
    /// True while StartMoveMainCam runs; the rotate methods ignore input until it clears, so only
    /// one camera move runs at a time.
    /// </summary>
    private bool IsMainCamMoving;

    public Camera ItemCam;

    #endregion

    public byte DropItemUpRate;                                    //掉寶率上升

    /// <summary>
    /// Child object that the main camera keeps facing while StartMoveMainCam moves it.
    /// </summary>
    private GameObject WorldCamLooked;

    /// <summary>
    /// Map instance that CreateBattle creates and ResetAllData destroys.
    /// </summary>
    private GameObject stage;

    public bool ForceWinner;                                           //強制告訴戰鬥無論打贏打輸結果為打贏

    #region 戰鬥結算獲得相關資訊
    public int BattleMoney;                                    //此戰結束將做出獲得多少錢的動作
    public uint BattleExp;                                     //此戰結束將獲得多少經驗
    public uint CatchMonID;                                    //此戰結束將要捕獲的怪物
    #endregion

    /// <summary>
    /// Read in FixedUpdate: while true, the first touch's horizontal drag rotates the camera pivot.
    /// </summary>
    public bool IsKeyDown;
    public Vector3 KeyDownPos;                              //按下之後 要減去的position

    private uint MapID;
    public uint[] monsters;

    /// <summary>
    ///  BattleInfo
    /// </summary>
    public string BattleStageName;

    /// <summary>
    /// 讀取到的道具池
    /// </summary>
    public GameObject ItemPool;

    #region 切換主鏡頭的時候，從66度旋轉到0點的賦值
    /// <summary>
    /// Update compares CamLookTrans.rotation with this value and ignores taps whenever the pivot
    /// has been turned away from it.
    /// </summary>
    public Quaternion MapOrignRotation;
    #endregion

    /// <summary>
    /// Set when a press starts over an object named Icon and cleared on the next release, so that
    /// release does not also count as a tile click.
    /// </summary>
    bool IsMouseDownInSkillIcon;

    private float _StartX;

    #region 取得單前行動控制玩家

    /// <summary>
    /// Indexes the on-board Players list by StageInfo's roundActionPlayerNumber, which must be a
    /// valid index into that list.
    /// </summary>
    public CharacterUnit CurrentActionPlayer
    {
        get
        {
            return StageInfo.Inst.Players[StageInfo.Inst.roundActionPlayerNumber];
        }
    }
    #endregion 


    /// <summary>
    /// Runs before Start. Shows the battle UI, then caches children by fixed names; MainCamPos has
    /// six slots, filled from the children of MapCameraPos named 0, 1, 2 and so on.
    /// </summary>
    void Awake()
    {
        Inst = this;
        GameMain.Inst.ShowUI(UIMember.UI003_Battle);
        GameObject MainCamPosObj = transform.Find("MapCameraPos").gameObject;
        MainCamPos = new Transform[6];

        for (int i = 0; i < MainCamPosObj.transform.childCount;i++)
        {
            MainCamPos[i] = MainCamPosObj.transform.Find(i.ToString());
        }

        WorldCamLooked = transform.Find("WorldCamLooked").gameObject;
        MainCam = transform.Find("CamLook/WorldCamera").GetComponent<Camera>();
        MainCamTrans = MainCam.transform;

        ItemCam = transform.Find("ItemCamera").GetComponent<Camera>();

        ItemPool = transform.Find("ItemPool").gameObject;

        MonPlaceTween = transform.Find("MonPlaceTween").GetComponent<TweenPosition>();
        MonSkillBackTween = transform.Find("MonSkillBackTween").GetComponent<TweenPosition>();
        ItemFlyTween = transform.Find("ItemFlyTween").GetComponent<TweenPosition>();


        // CamLook is the pivot that the world camera looks at and that touch drags rotate.
        CamLookTrans = transform.Find("CamLook");
    }

    /// <summary>
    /// Loads the treasure chest and moves it and all its descendants, inactive ones included, onto
    /// layer 13. It then gives the chest a fixed pose and hides it until TreasureShow reveals it.
    /// </summary>
    void Start()
    {
        TreasureObj = GameMain.Inst.GetModel("Models/Objects", "Treasure");
        Transform[] AllTrans = TreasureObj.GetComponentsInChildren<Transform>(true);

        for (int i = 0; i < AllTrans.Length;i++ )
        {
            AllTrans[i].gameObject.layer = 13;
        }
        TreasureAnim = TreasureObj.GetComponentInChildren<Animator>();

        TreasureObj.transform.position = new Vector3(-1.8f, 2.03f,-0.8f);        
        TreasureObj.transform.localRotation = Quaternion.Euler(new Vector3(0.9f, -168, -0.000353666f));
        TreasureObj.layer = 13;
        TreasureObj.SetActive(false);
    }

    /// <summary>
    /// 創造戰鬥用的物件
    /// </summary>
    /// <param name="stageID">關卡ID</param>
    /// <param name="MapID">地圖ID</param>
    public void CreateBattle(uint stageID,uint MapID,string StageName = "")
    {
        // Clears the previous battle first, so its stage, units and reward totals do not carry
        // into this one.
        ResetAllData();
        ItemCam.gameObject.SetActive(true);

        cData = DataTableManager.GetCampData(stageID);
        mData = DataTableManager.GetMapData(MapID);
        BattleStageName = StageName;

        // The stage prefab path is Map/ followed by cData.Model; a StageInfo component is added to
        // the new instance, and the setup below goes through StageInfo.Inst.
        stage = Instantiate(Resources.Load("Map/" + cData.Model)) as GameObject;
        stage.AddComponent<StageInfo>();

        // The performance setting gives soft shadows to both scene lights, found by name;
        // otherwise they get no shadows.
        if (GameMain.saveData.IsOpenPerformance)
        {
            GameObject.Find("Directional light").GetComponent<Light>().shadows = LightShadows.Soft;
            GameObject.Find("Spotlight").GetComponent<Light>().shadows = LightShadows.Soft;
        }
        else
        {
            GameObject.Find("Directional light").GetComponent<Light>().shadows = LightShadows.None;
            GameObject.Find("Spotlight").GetComponent<Light>().shadows = LightShadows.None;
        }

        StageInfo.Inst.GameBg.mainTexture = CommonFunction.LoadTextureAsset("Bg/Battle/" + cData.MapBg);
        StageInfo.Inst.InitTile(mData);
        StageInfo.Inst.InitEnemy();


        // The slime is built by CreateEnemyPlayer(10000) but given the player faction. It joins
        // the on-board Players list at once on tile 15, with list index 999 so it stays apart from
        // party slots numbered from 0.
        GameObject SlimeObj;
        SlimeObj = UI012_EatMain.Inst.GetSlimeForData();
        PlayerBaseUnit SlimePlayer = PlayerBaseUnit.CreateEnemyPlayer(10000);
        SlimeUnit Sunit = SlimeObj.AddComponent<SlimeUnit>();
        Sunit.CharacterFaction = Faction.Player;
        Sunit.ListIndex = 999;
        Sunit.Cell = StageInfo.Inst.Tiles[15];
        Sunit.Init(SlimePlayer);
        StageInfo.Inst.Players.Add(Sunit);

        // Party monsters are built from the current party's slots: a slot value of 0 is empty and
        // skipped, and any other value is a key into PlayerPack.
        List<uint> Monsters = GameMain.Inst.Partys[GameMain.saveData.NowPartyIndex];

        for (int i = 0; i < Monsters.Count; i++)
        {
            if (Monsters[i] == 0) continue;

            PlayerBaseUnit Player = GameMain.Inst.PlayerPack[Monsters[i]];
            // A model that fails to load falls back to monster_016, so the unit still has a body.
            GameObject obj = GameMain.Inst.GetModel("Models/Monster", Player.MData.Model);
            if (obj == null)
            {
                obj = GameMain.Inst.GetModel("Models/Monster", "monster_016");
            }

            CharacterUnit Unit = null;

            // The occupation picks the unit subclass; a value outside the five listed leaves Unit
            // null, and that slot is reported and skipped.
            switch (Player.MData.Occupation)
            {
                case (byte)MonsterOccupation.Warrior:
                    Unit = obj.AddComponent<WarriorUnit>();
                    break;
                case (byte)MonsterOccupation.Lancer:
                    Unit = obj.AddComponent<LancersUnit>();
                    break;
                case (byte)MonsterOccupation.Shield:
                    Unit = obj.AddComponent<ShieldUnit>();
                    break;
                case (byte)MonsterOccupation.Archer:
                    Unit = obj.AddComponent<ArcharUnit>();
                    break;
                case (byte)MonsterOccupation.Magic:
                    Unit = obj.AddComponent<MagicUnit>();
                    break;
            }

            if (Unit == null)
            {
                print("職業填寫有錯 : monster ID > " + Player.MData.ID + " , occu > " + Player.MData.Occupation);
                continue;
            }

            // ListIndex keeps the party slot number, so slots {5, 0, 8} give units with indexes 0
            // and 2. Party units start hidden in PlayersInPack, not on the board.
            Unit.ListIndex = i;
            Unit.CharacterFaction = Faction.Player;
            Unit.Init(Player);
            obj.SetActive(false);
            StageInfo.Inst.PlayersInPack.Add(Unit);
        }

        // Action points grow by one for every 30 player levels through integer division: level 29
        // gives 6, level 45 gives 7 and level 90 gives 9. The battle starts with a full pool.
        StageInfo.Inst.APPoint_Max = (6 + GameMain.saveData.Level / 30);
        StageInfo.Inst.APPoint_Cur = StageInfo.Inst.APPoint_Max;

        // UI timing from this call: the start panel after 1 second, the treasure after 2 seconds
        // through TreasureShow, and the lesson panel after 2.5 seconds.
        UI003_Battle.Inst.Init();
        CorutineInstance.Inst.TimeWaitEvent(UI003_Battle.Inst.StartPanelStart, 1.0f);
        CorutineInstance.Inst.TimeWaitEvent(UI003_Battle.Inst.StartNewLession, 2.5f);

        // The camera is aimed at the pivot now, while particles and music begin loading a frame
        // later in their coroutines.
        MainCamTrans.LookAt(CamLookTrans);
        StartCoroutine(LoadParticle());
        StartCoroutine(LoadMusic());
        StartCoroutine(TreasureShow());


    }

    /// <summary>
    /// Waits one frame, then loads into ParticlePool and hides, for every pack, on-board and enemy
    /// unit, the start, hit and flying particles of its three displays plus its attribute aura.
    /// This readies them before the first skill; display particles that come back null are skipped.
    /// </summary>
    IEnumerator LoadParticle()
    {
        yield return null;
        FXMotion fx;
        for (int i = 0; i < StageInfo.Inst.PlayersInPack.Count; i++)
        {
            MonsterData MD = StageInfo.Inst.PlayersInPack[i].MData;

            // 放技能的三個Display 準備。
            DisplayData DD = DataTableManager.GetDisplayData(MD.Display1);
            fx = ParticlePool.Inst.LoadParticle(DD.StartPar);
            if (fx != null)
                fx.gameObject.SetActive(false);
            fx = ParticlePool.Inst.LoadParticle(DD.HitPar);
            if (fx != null)
                fx.gameObject.SetActive(false);
            fx = ParticlePool.Inst.LoadParticle(DD.FlyPar);
            if (fx != null)
                fx.gameObject.SetActive(false);
            DisplayData DD2 = DataTableManager.GetDisplayData(MD.Display2);
            fx = ParticlePool.Inst.LoadParticle(DD2.StartPar);
            if (fx != null)
                fx.gameObject.SetActive(false);
            fx = ParticlePool.Inst.LoadParticle(DD2.HitPar);
            if (fx != null)
                fx.gameObject.SetActive(false);
            fx = ParticlePool.Inst.LoadParticle(DD2.FlyPar);
            if (fx != null)
                fx.gameObject.SetActive(false);
            DisplayData DD3 = DataTableManager.GetDisplayData(MD.Display3);
            fx = ParticlePool.Inst.LoadParticle(DD3.StartPar);
            if (fx != null)
                fx.gameObject.SetActive(false);
            fx = ParticlePool.Inst.LoadParticle(DD3.HitPar);
            if (fx != null)
                fx.gameObject.SetActive(false);
            fx = ParticlePool.Inst.LoadParticle(DD3.FlyPar);
            if (fx != null)
                fx.gameObject.SetActive(false);

            // 屬性光暈
            ushort auraID = 9900;
            // Aura IDs are 9900 plus the attribute, so attribute 3 loads particle 9903.
            auraID += MD.Attribute;
            ParticlePool.Inst.LoadParticle(auraID).gameObject.SetActive(false);
        }

        for (int i = 0; i < StageInfo.Inst.Players.Count; i++)
        {
            MonsterData MD = StageInfo.Inst.Players[i].MData;

            // 放技能的三個Display 準備。
            DisplayData DD = DataTableManager.GetDisplayData(MD.Display1);
            fx = ParticlePool.Inst.LoadParticle(DD.StartPar);
            if (fx != null)
                fx.gameObject.SetActive(false);
            fx = ParticlePool.Inst.LoadParticle(DD.HitPar);
            if (fx != null)
                fx.gameObject.SetActive(false);
            fx = ParticlePool.Inst.LoadParticle(DD.FlyPar);
            if (fx != null)
                fx.gameObject.SetActive(false);
            DisplayData DD2 = DataTableManager.GetDisplayData(MD.Display2);
            fx = ParticlePool.Inst.LoadParticle(DD2.StartPar);
            if (fx != null)
                fx.gameObject.SetActive(false);
            fx = ParticlePool.Inst.LoadParticle(DD2.HitPar);
            if (fx != null)
                fx.gameObject.SetActive(false);
            fx = ParticlePool.Inst.LoadParticle(DD2.FlyPar);
            if (fx != null)
                fx.gameObject.SetActive(false);
            DisplayData DD3 = DataTableManager.GetDisplayData(MD.Display3);
            fx = ParticlePool.Inst.LoadParticle(DD3.StartPar);
            if (fx != null)
                fx.gameObject.SetActive(false);
            fx = ParticlePool.Inst.LoadParticle(DD3.HitPar);
            if (fx != null)
                fx.gameObject.SetActive(false);
            fx = ParticlePool.Inst.LoadParticle(DD3.FlyPar);
            if (fx != null)
                fx.gameObject.SetActive(false);

            // 屬性光暈
            ushort auraID = 9900;
            auraID += MD.Attribute;
            ParticlePool.Inst.LoadParticle(auraID).gameObject.SetActive(false);
        }

        for (int i = 0; i < StageInfo.Inst.Enemys.Count; i++)
        {
            MonsterData MD = StageInfo.Inst.Enemys[i].MData;

            // For enemies the first display comes from GetDisplayID of Skill1, while the second
            // and third use Display2 and Display3 directly.
            DisplayData DD = DataTableManager.GetDisplayData(MD.GetDisplayID(MD.Skill1));
            fx = ParticlePool.Inst.LoadParticle(DD.StartPar);
            if (fx != null)
                fx.gameObject.SetActive(false);
            fx = ParticlePool.Inst.LoadParticle(DD.HitPar);
            if (fx != null)
                fx.gameObject.SetActive(false);
            fx = ParticlePool.Inst.LoadParticle(DD.FlyPar);
            if (fx != null)
                fx.gameObject.SetActive(false);
            DisplayData DD2 = DataTableManager.GetDisplayData(MD.Display2);
            fx = ParticlePool.Inst.LoadParticle(DD2.StartPar);
            if (fx != null)
                fx.gameObject.SetActive(false);
            fx = ParticlePool.Inst.LoadParticle(DD2.HitPar);
            if (fx != null)
                fx.gameObject.SetActive(false);
            fx = ParticlePool.Inst.LoadParticle(DD2.FlyPar);
            if (fx != null)
                fx.gameObject.SetActive(false);
            DisplayData DD3 = DataTableManager.GetDisplayData(MD.Display3);
            fx = ParticlePool.Inst.LoadParticle(DD3.StartPar);
            if (fx != null)
                fx.gameObject.SetActive(false);
            fx = ParticlePool.Inst.LoadParticle(DD3.HitPar);
            if (fx != null)
                fx.gameObject.SetActive(false);
            fx = ParticlePool.Inst.LoadParticle(DD3.FlyPar);
            if (fx != null)
                fx.gameObject.SetActive(false);

            // 屬性光暈
            ushort auraID = 9900;
            auraID += MD.Attribute;
            ParticlePool.Inst.LoadParticle(auraID).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Waits one frame, then, when music is on in the save data, plays the boss track for boss
    /// fights and the normal battle track otherwise.
    /// </summary>
    IEnumerator LoadMusic()
    {
        yield return null;
        if (GameMain.saveData.MusicState)
        {
            if (GameMain.Inst.IsBossFight)
                SoundManager.Inst.PlayMusic("Sound/Music/BattleBoss");
            else
                SoundManager.Inst.PlayMusic("Sound/Music/Battle");
        }
    }

    /// <summary>
    /// Reveals the treasure 2 seconds after CreateBattle starts this coroutine.
    /// </summary>
    IEnumerator TreasureShow()
    {
        yield return new WaitForSeconds(2f);
        TreasureObj.SetActive(true);
    }

    /// <summary>
    /// 再來一場
    /// </summary>
    /// <param name="stageNumber"></param>
    public void ResetBattle(uint stageNumber)
    {
    }

    /// <summary>
    /// 重置戰鬥資訊
    /// </summary>
    public void ResetAllData()
    {
        // Does nothing when no StageInfo exists. Otherwise it clears the UI, arrows and tips,
        // destroys every pack and enemy unit as well as the stage and its StageInfo, then gives
        // StageInfo fresh lists and default values.
        if (StageInfo.Inst)
        {
            print("Battle : 清空所有資料開始");
            UI003_Battle.Inst.ResetAllUI();
            StageInfo.Inst.ClearAllArrow();
            StageInfo.Inst.ClearAllTips();

            for (int i = 0; i < StageInfo.Inst.PlayersInPack.Count; i++)
            {
                Destroy(StageInfo.Inst.PlayersInPack[i].gameObject);
            }

            for (int i = 0; i < StageInfo.Inst.Enemys.Count; i++)
            {
                Destroy(StageInfo.Inst.Enemys[i].gameObject);
            }
            // The old stage goes only after its arrows, tips and units are cleared.
            DestroyImmediate(StageInfo.Inst);
            DestroyImmediate(stage);

            StageInfo.Inst.PlayersInPack = new List<CharacterUnit>();
            StageInfo.Inst.Players = new List<CharacterUnit>();
            StageInfo.Inst.Enemys = new List<CharacterUnit>();
            StageInfo.Inst.Obstacles = new List<ObstacleUnit>();

            // Placement orders: the war list is 13, 7, 18, 2, 8, 3, 14, and the archer list holds
            // the same tiles in reverse order.
            StageInfo.Inst.WarPlaceTileNumber = new List<byte>();
            StageInfo.Inst.WarPlaceTileNumber.Add(13);
            StageInfo.Inst.WarPlaceTileNumber.Add(7);
            StageInfo.Inst.WarPlaceTileNumber.Add(18);
            StageInfo.Inst.WarPlaceTileNumber.Add(2);
            StageInfo.Inst.WarPlaceTileNumber.Add(8);
            StageInfo.Inst.WarPlaceTileNumber.Add(3);
            StageInfo.Inst.WarPlaceTileNumber.Add(14);

            StageInfo.Inst.ArcharPlaceTileNumber = new List<byte>();
            StageInfo.Inst.ArcharPlaceTileNumber.Add(14);
            StageInfo.Inst.ArcharPlaceTileNumber.Add(3);
            StageInfo.Inst.ArcharPlaceTileNumber.Add(8);
            StageInfo.Inst.ArcharPlaceTileNumber.Add(2);
            StageInfo.Inst.ArcharPlaceTileNumber.Add(18);
            StageInfo.Inst.ArcharPlaceTileNumber.Add(7);
            StageInfo.Inst.ArcharPlaceTileNumber.Add(13);

            // The round counter restarts at 1, and the kill and drop tallies and rewards are
            // zeroed.
            StageInfo.Inst.RoundCounter = 1;

            KillMonsters.Clear();
            BattleDropItem.Clear();

            BattleMoney = 0;
            BattleExp = 0;
            CatchMonID = 0;

            // Restores normal game speed, so a speed changed during the last battle does not carry
            // over.
            Time.timeScale = 1.0f;

            ParticlePool.Inst.Clear();

            UI003_Battle.Inst.ResetStartPanel();
        }
    }

    /// <summary>
    /// Moves the main camera in a straight line toward MainCamPos[MainCamIndex] at 10 units per
    /// second and re-aims it at WorldCamLooked each frame. MoveTowards lands exactly on the target
    /// once it is within one step, so the loop ends; it then clears IsMainCamMoving.
    /// </summary>
    IEnumerator StartMoveMainCam()
    {
        Transform CamPos = MainCamPos[MainCamIndex];

        while(new Vector3(MainCam.transform.position.x,MainCam.transform.position.y,MainCam.transform.position.z) != new Vector3(CamPos.position.x,CamPos.position.y,CamPos.position.z))
        {
            MainCam.transform.position = Vector3.MoveTowards(MainCam.transform.position,new Vector3(CamPos.transform.position.x,CamPos.transform.position.y,CamPos.transform.position.z),Time.deltaTime * 10);
            MainCam.transform.LookAt(WorldCamLooked.transform);
            yield return 0;
        }

        IsMainCamMoving = false;
    }

    public void MainCamLeftRotate()
    {
        if (IsMainCamMoving)
        {
            return;
        }
        // Stepping left from index 0 gives -1, which wraps to 5.
        MainCamIndex--;
        if(MainCamIndex <= -1)
        {
            MainCamIndex = 5;
        }
        IsMainCamMoving = true;
        StartCoroutine(StartMoveMainCam());               
    }

    public void MainCamRightRotate()
    {
        if (IsMainCamMoving)
        {
            return;
        }
        // Stepping right from 5 gives 6, which the modulo wraps to 0.
        MainCamIndex++;
        if(MainCamIndex >= 6)
        {
            MainCamIndex %= 6;
        }
        IsMainCamMoving = true;
        StartCoroutine(StartMoveMainCam());
    }

    /// <summary>
    /// While IsKeyDown is set, a horizontal touch movement of more than 5 pixels in a step turns
    /// the pivot about the Y axis by one fifth of that movement in degrees, so a 20 pixel drag
    /// turns it 4 degrees. The camera is re-aimed at the pivot before the turn.
    /// </summary>
    void FixedUpdate()
    {
        if (IsKeyDown)
        {
            Vector2  pos = Input.GetTouch(0).deltaPosition;

            if (Mathf.Abs(pos.x) > 5)
            {
                MainCamTrans.LookAt(CamLookTrans);
                CamLookTrans.Rotate(new Vector3(0,pos.x / 5,0));
            }

        }
    }

    /// <summary>
    /// Turns a left mouse release into a tile click unless the pointer is over a UI object named
    /// Back or Yes, the lesson panel is open, the pivot is turned away from MapOrignRotation, or
    /// the press began on a skill icon.
    /// </summary>
    void Update()
    {
        if(UICamera.hoveredObject != null)
        {
            if (UICamera.hoveredObject.name == "Back" ||
                UICamera.hoveredObject.name == "Yes"
                ) return;

            if (UICamera.hoveredObject.name == "Icon" && Input.GetMouseButtonDown(0))
            {
                IsMouseDownInSkillIcon = true;
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            if(UI030_NewLession.Inst && UI030_NewLession.Inst.gameObject.activeSelf)
            {
                return;
            }

            if (MapOrignRotation != CamLookTrans.rotation)
            {
                return;
            }

            if (IsMouseDownInSkillIcon)
            {
                IsMouseDownInSkillIcon = false;
                return;
            }

            // Casts a ray of up to 100 units from Camera.main through the pointer against the
            // tile, bgstage and npc layers and passes the hit point to StageInfo.ClickTile.
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            int layer = LayerMask.GetMask(new string[] { "tile", "bgstage", "npc" });
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 100, layer))
            {
                StageInfo.Inst.ClickTile(hit.point);
            }
        }
    }



    #region 戰鬥參考函式
    /// <summary>
    /// Ues NGUI pos transform to world pos
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public Vector3 TransPos(Vector3 pos)
    { 
        // Projects a world point through the battle camera to the screen, sets the depth to zero,
        // and maps the point back through the current UI camera, giving a UI-space position over
        // the 3D point.
        Vector3 targetSceenPos = MainCam.WorldToScreenPoint(pos);
        targetSceenPos.z = 0;
        return UICamera.currentCamera.ScreenToWorldPoint(targetSceenPos);
    }

    /// <summary>
    /// Maps an occupation to a number: warriors and shields get 2; lancers, archers and mages get
    /// 1; any other value prints a message and gives 0.
    /// </summary>
    public int OccuTransWalk(byte occupation)
    {
        if (occupation == (byte)MonsterOccupation.Warrior)
        {
            return 2;
        }
        else if (occupation == (byte)MonsterOccupation.Lancer)
        {
            return 1;
        }
        else if (occupation == (byte)MonsterOccupation.Shield)
        {
            return 2;
        }
        else if (occupation == (byte)MonsterOccupation.Archer)
        {
            return 1;
        }
        else if (occupation == (byte)MonsterOccupation.Magic)
        {
            return 1;
        }

        print("什麼職業都沒對應到");
        return 0;
    }
    #endregion 
}
