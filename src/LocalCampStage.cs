/*
 * Builds and runs a hex-grid camp map in Unity. A coroutine lays out the map table one row of nine
 * tiles per frame, decorates the cells with NPCs, chests, portals and monsters, and places the
 * player's slime. LateUpdate turns mouse clicks into raycasts and finds the clicked cell, which
 * then moves the slime one step, starts a battle or opens a panel. Movement is a handshake:
 * MovementAnimation sets a target and waits, and LateUpdate steps the slime toward it and flags
 * arrival. After each move ExcuBehaviourEnd applies the tile's effect, saves the slime's position
 * and may spawn a timed reward creature, whose ad callback chain grants the reward. InitTile's
 * camera setup needs Start to have run first, and Release and DestoryMap drop the lists and
 * destroy the tile objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LocalCampStage : MonoBehaviour
{


    /// <summary>
    /// Singleton handle assigned in Start. LateUpdate and RemoveReward read the reward state
    /// through it, so it must point at this same instance.
    /// </summary>
    public static LocalCampStage Inst;
    //地圖上的格子
    List<HexCellLocal> Tiles;

    /// <summary>
    /// Columns per map row. InitTile reads the table in rows of this length and ClickTile uses it
    /// to turn hex coordinates back into a Tiles index, so both must agree with the table's layout.
    /// </summary>
    const int RowTileCount = 9;

    public UnityStandardAssets.Utility.SmoothFollow CameraFollow;
    /// <summary>
    /// Created in InitTile on the cell whose ID matches the chosen spawn tile. Its Cell field is
    /// the slime's current cell, and HilightMoveHole, MovementAnimation, ClickTile and
    /// ExcuBehaviourEnd all read it.
    /// </summary>
    public CharacterSlimeUnit SlimeCharacter;
    //可行走的格子
    List<HexCellLocal> OpenedBehaviourTiles;
    /// <summary>
    /// Set to true once every row is built and the camera and move highlights are in place;
    /// InitTile does not set it back to false when a new build starts.
    /// </summary>
    public bool IsCampInitComplete;
    HexCellLocal PreTile;

    /// <summary>
    /// Last cell picked by ClickTile; MissioniYesClick hides this cell's decoration when a mission
    /// is accepted.
    /// </summary>
    HexCellLocal ClickHexCell;

    /// <summary>
    /// The reward creature now on screen, or null when there is none. CheckRewardCounter creates
    /// it, and either a click on it or the out-timer in LateUpdate destroys it. Unity's overloaded
    /// null test makes a destroyed object compare equal to null, and the checks below depend on
    /// that.
    /// </summary>
    public GameObject RewardFlyObj;
    /// <summary>
    /// Which of the four rewards, 0 to 3, the current creature offers. CheckRewardCounter picks it,
    /// and AdRewardPlayEnd reads it again after the creature is gone.
    /// </summary>
    [HideInInspector]
    public int RewardType;
    /// <summary>
    /// Seconds the current creature has been shown, grown by Time.deltaTime in LateUpdate; reaching
    /// RewardOutTime sends it away, so with the default 30 it leaves about 30 s after it appears.
    /// </summary>
    [HideInInspector]
    public float RewardOutCounter;
    public float RewardOutTime = 30;


    /// <summary>
    /// Mission offered by the last click on an untaken class 8 NPC. MissioniYesClick reads its Type
    /// and ID, and MissioniNoClick clears it.
    /// </summary>
    private MissionData TakeMission;

    public enum enumSlimeAction
    {
        none, moveing, talking, fighting
    }

    /// <summary>
    /// Input gate. ClickTile acts only while this is none. MovementAnimation sets it to moveing,
    /// and ExcuBehaviourEnd sets it back to none after the tile's effect, so clicks are ignored for
    /// the whole move, including any chest delay.
    /// </summary>
    public enumSlimeAction SlimeAction;

    /// <summary>
    /// IsStartMove and IsMoveGoal form the handshake between MovementAnimation and LateUpdate. The
    /// coroutine raises IsStartMove and waits, LateUpdate moves the slime and raises IsMoveGoal on
    /// arrival, and the coroutine then lowers both.
    /// </summary>
    public bool IsStartMove;
    bool IsMoveGoal;
    /// <summary>
    /// Chooses the target height in LateUpdate: 1.4 when the step's cell is class 1, else 0.7, the
    /// same Y that MovementAnimation puts in MoveTargetPos.
    /// </summary>
    bool IsOnTallGround = false;
    Vector3 MoveTargetPos;

    /// <summary>
    /// World units the slime may cover in one frame at 60 fps. MovementAnimation sets it for each
    /// move, and LateUpdate scales it by the frame rate.
    /// </summary>
    float MaxMoveDis;
    /// <summary>
    /// The slime's neighbour cells that it can walk onto, rebuilt by HilightMoveHole after every
    /// build and every move.
    /// </summary>
    List<HexCellLocal> CurrentMoveHoles = new List<HexCellLocal>();

    /// <summary>
    /// Cells of class 6 and 10 with an empty ParmB, not counting the slime's spawn cell, collected
    /// in InitTile. LateUpdate passes each one to BornEnemys every frame, so a beaten monster comes
    /// back when its cooldown ends.
    /// </summary>
    List<HexCellLocal> LevelTiles = new List<HexCellLocal>();

    /// <summary>
    /// Sets the singleton and caches the follow script on the map camera. InitTile's call to
    /// InitCarema uses that script, so the map must not be built before Start has run.
    /// </summary>
    void Start()
    {
        Inst = this;

        CameraFollow = GameMain.Inst._UI3DMapCamera.GetComponent<UnityStandardAssets.Utility.SmoothFollow>();
    }


    /// <summary>
    /// StartCoroutine runs InitTile up to its first yield before returning, so the spawn search
    /// finishes before the resets below. The tile rows are then built over the following frames.
    /// </summary>
    public void Init(ushort localMapID)
    {
        StartCoroutine(InitTile(localMapID));
        TakeMission = null;
        ClickHexCell = null;
        SlimeAction = enumSlimeAction.none;
        GameMain.Inst.IsBossFight = false;
    }
    /// <summary>
    /// Waits 0.3 s after the map is built, then checks whether a reward creature is due.
    /// </summary>
    IEnumerator WaitForInit()
    {
        yield return new WaitForSeconds(0.3f);
        CheckRewardCounter();
    }

    /// <summary>
    /// 初始化整個營地地圖, 每一幀畫 9 個, 減少卡頓時間
    /// </summary>
    /// <param name="localMapID">營地地圖ID.</param>
    public IEnumerator InitTile(ushort localMapID)
    {
        // Each build starts from fresh lists. Tiles gets one entry per built table row,
        // placeholders included, so its index follows the table order.
        Tiles = new List<HexCellLocal>();//地圖上的格子
        LevelTiles = new List<HexCellLocal>();
        OpenedBehaviourTiles = new List<HexCellLocal>();
        // 0 means no spawn cell found yet; each search below tests it before trying the next
        // fallback.
        uint SlimeTileID = 0;
        List<CampMapData> camps = DataTableManager.GetLocalMapTiles(localMapID);

        //先尋找出史萊姆站在第幾個格子上.
        if (GameMain.Inst.LocalAreaID == GameMain.Inst.TOWN_MAP_ID)
        {
            //如果是在城鎮中
            for (int i = 0; i < camps.Count; i++)
            {
                // In the town the slime's place is kept in GameMain's SlimePlaceTileInTown rather
                // than in the save data, and the stored ID is used only if some table row carries
                // it.
                if (camps[i].ID == GameMain.Inst.SlimePlaceTileInTown)
                {
                    SlimeTileID = GameMain.Inst.SlimePlaceTileInTown;
                    break;
                }
            }
            //沒有在城鎮中找到存檔時的史萊姆站的地方 , 那就在第22格出生.
            if (SlimeTileID == 0)
            {
                for (int i = 0; i < camps.Count; i++)
                {
                    // Fallback spawn is the 23rd table entry (index 22); if the table has 22 or
                    // fewer entries SlimeTileID stays 0 and no slime is created, so later code
                    // that reads SlimeCharacter fails.
                    if (i == 22)
                    {
                        SlimeTileID = camps[i].ID;
                        break;
                    }
                }
            }
        }
        else
        {
            //目前史萊姆站在營地地圖的第幾格
            if (GameMain.saveData.LocalCampTileID == 0)
            {
                //沒有任何存檔的情況下 , 那就在第22格出生.
                for (int i = 0; i < camps.Count; i++)
                {
                    if (i == 22)
                    {
                        SlimeTileID = camps[i].ID;
                        break;
                    }
                }
            }
            else
            {
                //有任何存檔的情況下 , 讀取存檔中儲存的營地格子
                for (int i = 0; i < camps.Count; i++)
                {
                    // The saved camp tile is used only if the current table still contains it; an
                    // ID from another map falls through to the index 22 fallback below.
                    if (camps[i].ID == GameMain.saveData.LocalCampTileID)
                    {
                        SlimeTileID = GameMain.saveData.LocalCampTileID;
                        break;
                    }
                }
                //沒有在存檔中找到存檔儲存的營地格子的話 , 那就在第22格出生.
                if (SlimeTileID == 0)
                {
                    for (int i = 0; i < camps.Count; i++)
                    {
                        if (i == 22)
                        {
                            SlimeTileID = camps[i].ID;
                            break;
                        }
                    }
                }
            }
        }

        //計算一下實際需要生成幾個生成體

        int zCount = camps.Count / RowTileCount;
        // Rows built = table entries / 9 with integer division, so entries past the last full row
        // are never built: 100 entries give 11 rows and 99 tiles. TileCounter walks the table in
        // the same row-major order.
        int TileCounter = 0;
        // Columns are laid out from this map object's world X, and rows run along world Z starting
        // from 0.
        float OriginPos = transform.position.x;
        for (int z = 0; z < zCount; z++)
        {
            // One yield per row spreads the build across frames, so a 99-entry table takes 11
            // frames of nine tiles each.
            yield return null;
            for (int x = 0; x < RowTileCount; x++)
            {
                Vector3 newHex = new Vector3();
                // Pointy-top hex layout with cell width sqrt(3) (1.7320508) and row spacing 1.5.
                // The term z*0.5 - z/2 uses integer division: z=1 gives 0.5, z=2 gives 0 and z=3
                // gives 0.5, so odd rows shift right by half a cell. For example, x=2, z=1 lands
                // 2.5*1.732 ≈ 4.33 right of OriginPos.
                newHex.x = (x + z * 0.5f - z / 2) * 1.7320508f + OriginPos;
                newHex.y = 0;
                newHex.z = z * 1.5f;

                CampMapData data = camps[TileCounter];

                GameObject tileModel = null;
                // Class 12 rows get an empty placeholder instead of a model, so Tiles still holds
                // one entry for them and later indices stay in step with the grid.
                if (data.TileClass == 12)
                {
                    Tiles.Add(new HexCellLocal());
                    TileCounter++;
                    continue;
                }

                // A missing ParmA, or a model name that is not found, falls back to ground_012, so
                // every non-placeholder row gets a tile model.
                if (!string.IsNullOrEmpty(data.ParmA))
                {
                    tileModel = GameMain.Inst.GetModel("Tile", data.ParmA);
                    if (tileModel == null)
                    {
                        tileModel = GameMain.Inst.GetModel("Tile", "ground_012");
                    }
                }
                else
                {
                    tileModel = GameMain.Inst.GetModel("Tile", "ground_012");
                }



                HexCellLocal newCell = tileModel.AddComponent<HexCellLocal>();

                int[] AngleA = new int[] { 0, 60, 120, 180, 240, 300 };
                // Random.Range with int arguments excludes the max, so the index is 0 to 5 and the
                // tile gets one of six 60-degree turns, all of which leave a hexagon's outline
                // unchanged. The chosen angle is reused below for the decoration yaw.
                int angleIndex = UnityEngine.Random.Range(0, AngleA.Length);
                int angle = AngleA[angleIndex];
                newCell.transform.rotation = Quaternion.Euler(newCell.transform.eulerAngles.x, +angle, 0);

                //把地形可穿過高山的 HexCellLocal 過高山的時候 史萊姆的高度要調整
                if (data.TileClass == 2 || data.TileClass == 11 || data.TileClass == 12)
                {
                    //do nothing
                }
                else if (data.TileClass == 1)
                {
                    // The collider goes on the first child with a MeshRenderer, else the first
                    // child with a SkinnedMeshRenderer, else the tile root. Class 1 uses
                    // TileTallMesh and the branch below uses TileNormalMesh, while classes 2 and
                    // 11 get no collider at all, so the click raycast in LateUpdate cannot hit
                    // those tiles.
                    GameObject TempMeshObj;

                    if (tileModel.GetComponentInChildren<MeshRenderer>() != null)
                    {
                        TempMeshObj = tileModel.GetComponentInChildren<MeshRenderer>().gameObject;
                    }
                    else if (tileModel.GetComponentInChildren<SkinnedMeshRenderer>() != null)
                    {
                        TempMeshObj = tileModel.GetComponentInChildren<SkinnedMeshRenderer>().gameObject;
                    }
                    else
                    {
                        TempMeshObj = tileModel.gameObject;
                    }

                    MeshCollider NowCollider = TempMeshObj.AddComponent<MeshCollider>();
                    NowCollider.sharedMesh = GameMain.Inst.TileTallMesh;
                    NowCollider.convex = true;
                }
                else
                {
                    GameObject TempMeshObj;

                    if (tileModel.GetComponentInChildren<MeshRenderer>() != null)
                    {
                        TempMeshObj = tileModel.GetComponentInChildren<MeshRenderer>().gameObject;
                    }
                    else if (tileModel.GetComponentInChildren<SkinnedMeshRenderer>() != null)
                    {
                        TempMeshObj = tileModel.GetComponentInChildren<SkinnedMeshRenderer>().gameObject;
                    }
                    else
                    {
                        TempMeshObj = tileModel.gameObject;
                    }

                    MeshCollider NowCollider = TempMeshObj.AddComponent<MeshCollider>();
                    NowCollider.sharedMesh = GameMain.Inst.TileNormalMesh;
                    NowCollider.convex = true;
                }

                // The cell gets its row data through Init, and later code reads it back through
                // CData. The GameObject is named after the table ID, and ExcuBehaviourEnd compares
                // that name as text.
                newCell.Init(data);
                Tiles.Add(newCell);
                tileModel.name = data.ID.ToString();
                newCell.transform.SetParent(transform, false);
                newCell.transform.position = newHex;
                // Grid coordinates come from the loop's column and row, not from the world
                // position set above.
                newCell.coordinates = HexCoordinates.FromOffsetCoordinates(x, z);

                // The slime's cell gets no NPC, chest or monster; only a trap model can be placed
                // on it. The spawn height above the cell is 1.4 for classes 1 and 11 and 0.7 for
                // the rest.
                if (data.ID == SlimeTileID)
                {
                    float YOffset = 0;
                    if (data.TileClass == 1 || data.TileClass == 11)
                    {
                        YOffset = 1.4f;
                    }
                    else
                    {
                        YOffset = 0.7f;
                    }

                    // Only on the slime's cell is the trap model taken from ParmB here; other
                    // cells with a ParmB are decorated by the general ParmB branch below.
                    if (data.TileClass == MapTileClass.Trap)
                    {
                        GameObject trapModel = null;
                        //取得主角史萊姆現在所在的格子是重火場 , 那就要生成 重火場的模型 在這個格子上.
                        trapModel = GameMain.Inst.GetModel("Tile", data.ParmB);
                        if (trapModel == null)
                        {
                            trapModel = GameMain.Inst.GetModel("Tile", "ground_012");
                        }
                        newCell.SetDecorate(trapModel);
                    }

                    GameObject slimeModel = UI012_EatMain.Inst.GetSlimeForData();
                    SlimeCharacter = slimeModel.AddComponent<CharacterSlimeUnit>();
                    SlimeCharacter.Cell = newCell;
                    Vector3 NowPos = new Vector3(newCell.transform.position.x, newCell.transform.position.y + YOffset, newCell.transform.position.z);
                    SlimeCharacter.transform.position = NowPos;
                }
                else
                {
                    //若不是主角所在的格子, 那就依照類型來生成生物或者寶箱.

                    GameObject decorate = null;

                    //如果特殊部分的格子要加入物件的話
                    if (!string.IsNullOrEmpty(data.ParmB))
                    {
                        // ParmB is tested first in this chain, so a row with any ParmB gets that
                        // model and skips every class rule below; such a class 6 or 10 row is also
                        // never added to LevelTiles.
                        decorate = GameMain.Inst.GetModel("Tile", data.ParmB);
                        if (decorate == null)
                        {
                            decorate = GameMain.Inst.GetModel("Tile", "ground_012");
                        }
                    }

                    //如果是寶箱
                    else if (data.TileClass == 7)
                    {
                        //如果沒有在取得的清單中 , 只有未取得的寶箱 , 才會生成寶箱
                        if (!GameMain.saveData.TreasureTakeRecord.Contains(data.ID))
                        {
                            // Chests are spawned only for IDs missing from TreasureTakeRecord.
                            // ExcuBehaviourEnd adds the ID when a chest is opened, so a taken
                            // chest stays gone on later builds.
                            decorate = GameMain.Inst.GetModel("Models/Objects", "Treasure");
                            if (decorate == null)
                            {
                                decorate = GameMain.Inst.GetModel("Tile", "ground_012");
                            }
                            // Decorations face yaw 180 minus the tile's random angle, so an angle
                            // of 120 gives 60.
                            decorate.transform.rotation = Quaternion.Euler(0, 180 - angle, 0);
                        }
                    }
                    else if (data.TileClass == 14)
                    {
                        //如果沒有在取得的清單中 , 只有未取得的寶箱 , 才會生成寶箱
                        if (!GameMain.saveData.TreasureTakeRecord.Contains(data.ID))
                        {
                            // Class 14 shows a particle instead of a model, also keyed on
                            // TreasureTakeRecord. It has no ground_012 fallback, so a missing
                            // asset leaves the cell bare.
                            decorate = GameMain.Inst.GetModel("Particles", "GlowChance");
                        }
                    }
                    //如果是主線任務
                    else if (data.TileClass == 8)
                    {
                        //如果沒有在取得的清單中 , 只有未完成的任務 , 才會生成有任務圖示的NPC
                        if (!GameMain.saveData.MissionActionRecord.Contains((ushort)data.ParmD) && !GameMain.saveData.MissionCompleteRecord.Contains((ushort)data.ParmD))
                        {

                            //生成NPC
                            MonsterData MonData = DataTableManager.GetMonsterData(data.ParmC);
                            // This NPC appears only while the mission in ParmD is neither in
                            // MissionActionRecord nor in MissionCompleteRecord, and a null
                            // MonsterData leaves the cell bare. ClickTile repeats the same record
                            // test before offering the mission.
                            if (MonData != null)
                            {
                                decorate = GameMain.Inst.GetModel("Models/Monster", MonData.Model);

                                //因為表上出現錯誤了 , 換新怪就換這裡比較省事.
                                if (decorate == null)
                                {
                                    // A monster model that is not found falls back to monster_071,
                                    // here and in the NPC branches below.
                                    decorate = GameMain.Inst.GetModel("Models/Monster", "monster_071");
                                }

                                //如果有表上的對話ID , 那就生成NPC對話
                                if (data.ParmE != 0)
                                {
                                    MonsterTalkSelf SetTalk = decorate.AddComponent<MonsterTalkSelf>();
                                    // ParmE is a string-table ID for the NPC's talk line; a ParmE
                                    // of 0 means the NPC gets no talk.
                                    SetTalk.Init(DataTableManager.GetTableString(data.ParmE));
                                }

                                //取得NPC上方的圖示.
                                NPCTipHint SetHint = decorate.AddComponent<NPCTipHint>();
                                SetHint.Init(NPCTipHint.enumNPCHintType.Mission);

                                decorate.transform.rotation = Quaternion.Euler(0, 180 - angle, 0);
                            }

                        }

                    }
                    else if (data.TileClass == 15)
                    {
                        //在剛開始遊戲的時候 , 只有下一個關卡可以生成傳送門 , 已經完成的任務會顯示完成的mark
                        if (GameMain.saveData.NewestStageID == data.LocalMapID && GameMain.saveData.CompleteNewestStageID == data.LocalMapID)
                        {
                            // The portal model appears only when both the newest stage and the
                            // newest completed stage equal this map's ID; ExcuBehaviourEnd checks
                            // the same two values before it moves on.
                            decorate = GameMain.Inst.GetModel("Models/Objects", "Teleport");
                            if (decorate == null)
                            {
                                decorate = GameMain.Inst.GetModel("Tile", "ground_012");
                            }
                        }
                    }
                    else if (data.TileClass == 19)
                    {
                        // Class 19 always gets a portal model; clicking it opens the teleport list
                        // instead of moving the slime.
                        decorate = GameMain.Inst.GetModel("Models/Objects", "Teleport");
                        if (decorate == null)
                        {
                            decorate = GameMain.Inst.GetModel("Tile", "ground_012");
                        }
                    }
                    else if (data.TileClass == 13)
                    {
                        //如果沒有在取得的清單中 , 只有未取得的彩蛋 , 才會生成彩蛋
                        if (!GameMain.saveData.ChanceTakeRecord.Contains(data.ID))
                        {
                            // Class 13 appears only while its ID is missing from ChanceTakeRecord,
                            // and it gets no icon above it.
                            MonsterData MonData = DataTableManager.GetMonsterData(data.ParmC);
                            decorate = GameMain.Inst.GetModel("Models/Monster", MonData.Model);

                            //因為表上出現錯誤了 , 換新怪就換這裡比較省事.
                            if (decorate == null)
                            {
                                decorate = GameMain.Inst.GetModel("Models/Monster", "monster_071");
                            }

                            //如果有表上的對話ID , 那就生成NPC對話
                            if (data.ParmE != 0)
                            {
                                MonsterTalkSelf SetTalk = decorate.AddComponent<MonsterTalkSelf>();
                                SetTalk.Init(DataTableManager.GetTableString(data.ParmE));
                            }

                            decorate.transform.rotation = Quaternion.Euler(0, 180 - angle, 0);
                        }
                    }


                    //生成區塊名稱
                    else if (data.TileClass == 16 || data.TileClass == 17 || data.TileClass == 20 || data.TileClass == 21)
                    {
                        //生成NPC
                        MonsterData MonData = DataTableManager.GetMonsterData(data.ParmC);
                        // Classes 16, 17, 20 and 21 always spawn their NPC, with no save-record
                        // test; the class only decides which icon goes above it.
                        if (MonData != null)
                        {
                            decorate = GameMain.Inst.GetModel("Models/Monster", MonData.Model);

                            //因為表上出現錯誤了 , 換新怪就換這裡比較省事.
                            if (decorate == null)
                            {
                                decorate = GameMain.Inst.GetModel("Models/Monster", "monster_071");
                            }


                            decorate.transform.rotation = Quaternion.Euler(0, 180 - angle, 0);


                            //如果有表上的對話ID , 那就生成NPC對話
                            if (data.ParmE != 0)
                            {
                                MonsterTalkSelf SetTalk = decorate.AddComponent<MonsterTalkSelf>();
                                SetTalk.Init(DataTableManager.GetTableString(data.ParmE));
                            }

                            if (data.TileClass == 16)
                            {
                                //取得NPC上方的圖示.
                                NPCTipHint SetHint = decorate.AddComponent<NPCTipHint>();
                                SetHint.Init(NPCTipHint.enumNPCHintType.AbilityTeach);
                            }
                            else if (data.TileClass == 17)
                            {
                                //取得NPC上方的圖示.
                                NPCTipHint SetHint = decorate.AddComponent<NPCTipHint>();
                                SetHint.Init(NPCTipHint.enumNPCHintType.TalentTeach);
                            }
                            else if (data.TileClass == 20)
                            {
                                NPCTipHint SetHint = decorate.AddComponent<NPCTipHint>();
                                SetHint.Init(NPCTipHint.enumNPCHintType.EmergencyMis);
                            }
                            else if (data.TileClass == 21)
                            {
                                NPCTipHint SetHint = decorate.AddComponent<NPCTipHint>();
                                SetHint.Init(NPCTipHint.enumNPCHintType.Hotel);
                            }

                        }
                    }
                    else if (data.TileClass == 18)
                    {
                        //如果秘密商店是在開啟時間內
                        if (UI026_SecretStoreList.Inst.SecretStoreCheckInOpenTime())
                        {
                            //生成NPC
                            MonsterData MonData = DataTableManager.GetMonsterData(data.ParmC);
                            // The secret store NPC is spawned only if the store is open when the
                            // map is built. SetSecretStoreDecorateDisable can hide it later, and
                            // ClickTile tests whether the decoration still exists.
                            if (MonData != null)
                            {
                                decorate = GameMain.Inst.GetModel("Models/Monster", MonData.Model);

                                //因為表上出現錯誤了 , 換新怪就換這裡比較省事.
                                if (decorate == null)
                                {
                                    decorate = GameMain.Inst.GetModel("Models/Monster", "monster_071");
                                }


                                decorate.transform.rotation = Quaternion.Euler(0, 180 - angle, 0);


                                //如果有表上的對話ID , 那就生成NPC對話
                                if (data.ParmE != 0)
                                {
                                    MonsterTalkSelf SetTalk = decorate.AddComponent<MonsterTalkSelf>();
                                    SetTalk.Init(DataTableManager.GetTableString(data.ParmE));
                                }


                                //取得NPC上方的圖示.
                                NPCTipHint SetHint = decorate.AddComponent<NPCTipHint>();
                                SetHint.Init(NPCTipHint.enumNPCHintType.SecretStore);
                            }
                        }
                    }

                    //若是武鬥會戰鬥格
                    else if ((data.TileClass == 6 || data.TileClass == 10))
                    {
                        // Added whether or not the monster is shown now, so BornEnemys can bring
                        // it back once its cooldown ends.
                        LevelTiles.Add(newCell);

                        // A fight already won, found in GeneralLevelWinID, leaves the cell empty
                        // until BornEnemys brings the monster back.
                        if (!GameMain.saveData.GeneralLevelWinID.Contains(newCell.CData.ID))
                        {

                            //生成NPC
                            MonsterData MonData = DataTableManager.GetMonsterData(data.ParmC);
                            if (MonData != null)
                            {
                                decorate = GameMain.Inst.GetModel("Models/Monster", MonData.Model);

                                //因為表上出現錯誤了 , 換新怪就換這裡比較省事.
                                if (decorate == null)
                                {
                                    decorate = GameMain.Inst.GetModel("Models/Monster", "monster_071");
                                }

                                //如果有表上的對話ID , 那就生成NPC對話
                                if (data.ParmE != 0)
                                {
                                    MonsterTalkSelf SetTalk = decorate.AddComponent<MonsterTalkSelf>();
                                    SetTalk.Init(DataTableManager.GetTableString(data.ParmE));
                                }

                                if (data.TileClass == 9)
                                {
                                    //取得NPC上方的圖示.
                                    NPCTipHint SetHint = decorate.AddComponent<NPCTipHint>();
                                    SetHint.Init(NPCTipHint.enumNPCHintType.Store);
                                }
                                else if (data.TileClass == 10)
                                {
                                    //取得NPC上方的圖示.
                                    NPCTipHint SetHint = decorate.AddComponent<NPCTipHint>();
                                    SetHint.Init(NPCTipHint.enumNPCHintType.Boss);
                                }

                                NPCUnderTip SetLvHint = decorate.AddComponent<NPCUnderTip>();
                                // The level label reads the camp table row with ID ParmD, the same
                                // ID that ClickTile stores in BattleCampID when the fight starts.
                                SetLvHint.Init("LV." + DataTableManager.GetCampData(data.ParmD).Difficult);

                                decorate.transform.rotation = Quaternion.Euler(0, 180 - angle, 0);
                            }
                        }
                    }
                    else if (data.ParmC != 0)
                    {
                        //生成NPC
                        MonsterData MonData = DataTableManager.GetMonsterData(data.ParmC);
                        // Any other row with a monster ID in ParmC gets a plain NPC. Class 9 rows
                        // get the store icon, and ClickTile opens the store named by ParmD.
                        if (MonData != null)
                        {
                            decorate = GameMain.Inst.GetModel("Models/Monster", MonData.Model);

                            //因為表上出現錯誤了 , 換新怪就換這裡比較省事.
                            if (decorate == null)
                            {
                                decorate = GameMain.Inst.GetModel("Models/Monster", "monster_071");
                            }

                            //如果有表上的對話ID , 那就生成NPC對話
                            if (data.ParmE != 0)
                            {
                                MonsterTalkSelf SetTalk = decorate.AddComponent<MonsterTalkSelf>();
                                SetTalk.Init(DataTableManager.GetTableString(data.ParmE));
                            }

                            if (data.TileClass == 9)
                            {
                                //取得NPC上方的圖示.
                                NPCTipHint SetHint = decorate.AddComponent<NPCTipHint>();
                                SetHint.Init(NPCTipHint.enumNPCHintType.Store);
                            }
                            else if (data.TileClass == 10)
                            {
                                //取得NPC上方的圖示.
                                NPCTipHint SetHint = decorate.AddComponent<NPCTipHint>();
                                SetHint.Init(NPCTipHint.enumNPCHintType.Boss);
                            }

                            decorate.transform.rotation = Quaternion.Euler(0, 180 - angle, 0);

                        }
                    }



                    // SetDecorate runs only when something was created; rows that fail every test
                    // above keep just the tile.
                    if (decorate != null)
                    {
                        newCell.SetDecorate(decorate);
                    }
                }

                // Advances once per cell, and the continue above advances it for placeholders too,
                // so it stays equal to z*9 + x.
                TileCounter++;
            }
        }
        // These run only after all rows exist, because HilightMoveHole needs SlimeCharacter and
        // every neighbour in Tiles; WaitForInit's reward check follows 0.3 s later.
        InitCarema();
        HilightMoveHole();
        IsCampInitComplete = true;
        StartCoroutine(WaitForInit());
    }

    /// <summary>
    /// Makes the map camera follow the slime; if no spawn cell was found it only prints a message.
    /// </summary>
    void InitCarema()
    {
        if (SlimeCharacter != null && SlimeCharacter.transform)
        {
            CameraFollow.SetTarget(SlimeCharacter.transform);
        }
        else
        {
            print("The slime target is null");
        }
    }



    /// <summary>
    /// Drops the references to the cells but destroys no objects; DestoryMap removes the tile
    /// GameObjects. A full garbage collection is forced afterwards.
    /// </summary>
    public void Release()
    {

        Tiles = new List<HexCellLocal>();//地圖上的格子
        LevelTiles = new List<HexCellLocal>();
        OpenedBehaviourTiles = new List<HexCellLocal>();//可行走的格子
        CurrentMoveHoles = new List<HexCellLocal>();

        System.GC.Collect();
    }

    /// <summary>
    /// 點擊視窗
    /// </summary>
    /// <param name="position"> 世界座標</param>
    public void ClickTile(Vector3 position)
    {
        // The hit point is moved into this map's local space, because the tiles were placed
        // relative to its origin.
        position = transform.InverseTransformPoint(position);
        HexCoordinates coordinates = HexCoordinates.FromPosition(position);
        // Tiles holds every table row in order, so row z starts at index 9*z, and Z/2 is added
        // back to X. For example, X 2 and Z 3 give 2 + 27 + 1 = 30.
        int index = coordinates.X + coordinates.Z * RowTileCount + coordinates.Z / 2;
        // A point off the map, or on a row not built yet, has no cell.
        if (index < 0 || index >= Tiles.Count)
            return;
        HexCellLocal cell = Tiles[index];
        ClickHexCell = cell;
        // A click counts only while the slime is idle and the cell is a highlighted neighbour in
        // OpenedBehaviourTiles; other clicks are ignored.
        if (SlimeAction == enumSlimeAction.none)
        {
            if (OpenedBehaviourTiles.Contains(cell))
            {
                // These classes, like the fall-back cases below, take a one-cell path; Move still
                // refuses when the item pack is full.
                if (cell.CData.TileClass == 0 || cell.CData.TileClass == 1 || cell.CData.TileClass == MapTileClass.DropTrap || cell.CData.TileClass == 5 || cell.CData.TileClass == 7 || cell.CData.TileClass == MapTileClass.Trap)
                {

                    List<HexCellLocal> targetPath = new List<HexCellLocal>();
                    targetPath.Add(cell);
                    Move(cell, targetPath);

                }
                else if (cell.CData.TileClass == 6)
                {
                    //該地圖還在冷卻中
                    if (CheckGeneralLevelIsColddown(cell.CData.ID))
                    {
                        List<HexCellLocal> targetPath = new List<HexCellLocal>();
                        targetPath.Add(cell);
                        Move(cell, targetPath);
                    }
                    else
                    {
                        //可以進去戰鬥
                        if (GameMain.Inst.CheckItemPackFull())
                        {
                            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50237), null);
                            return;
                        }
                        else if (GameMain.Inst.CheckPlayerCatchFull())
                        {
                            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50238), null);
                            return;
                        }
                        else if (GameMain.saveData.Energy < 1)
                        {
                            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50239), null);
                            return;
                        }
                        else if (GameMain.saveData.Hp <= 0)
                        {
                            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50240), null);
                            return;
                        }
                        else
                        {
                            //如果是從額滿狀態進來 刷新一個新的倒數時間
                            if (GameMain.saveData.Energy == GameMain.saveData.EnergyLimitValue)
                            {
                                // When energy was at its cap the regen clock was idle, so it
                                // restarts from now. This must run before the decrement below, or
                                // the cap test would never match.
                                GameMain.saveData.EnergyLessPointTime = System.DateTime.Now.Ticks;
                            }

                            //關閉獎勵UI
                            GameMain.Inst._UICamReward.gameObject.SetActive(false);


                            // The battle data is set before OpenAlphaMask, so it is in place when
                            // the 0.3 s mask calls TransformToFight.
                            GameMain.saveData.Energy -= 1;
                            GameMain.Inst.BattleCampID = cell.CData.ParmD;
                            GameMain.Inst.BattleCampTileID = cell.CData.ID;
                            StageData sData = DataTableManager.GetStageData(cell.CData.LocalMapID);

                            GameMain.Inst.BattleStageName = DataTableManager.GetTableString(sData.AreaNameID);
                            UI000_Common.Inst.OpenAlphaMask(0.3f, 0, TransformToFight);
                        }
                    }
                }
                else if (cell.CData.TileClass == 10)
                {
                    //該地圖還在冷卻中
                    if (CheckGeneralLevelIsColddown(cell.CData.ID))
                    {
                        List<HexCellLocal> targetPath = new List<HexCellLocal>();
                        targetPath.Add(cell);
                        Move(cell, targetPath);
                    }
                    else
                    {
                        //可以進去戰鬥
                        if (GameMain.Inst.CheckItemPackFull())
                        {
                            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50237), null);
                            return;
                        }
                        else if (GameMain.Inst.CheckPlayerCatchFull())
                        {
                            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50238), null);
                            return;
                        }
                        else if (GameMain.saveData.Energy < 3)
                        {
                            // Boss fights (class 10) need and spend 3 energy instead of 1. This
                            // path also sets BattleStageID and IsBossFight, which Init sets back
                            // to false.
                            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50241), null);
                            return;
                        }
                        else if (GameMain.saveData.Hp <= 0)
                        {
                            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50240), null);
                            return;
                        }
                        else
                        {
                            //如果是從額滿狀態進來 刷新一個新的倒數時間
                            if (GameMain.saveData.Energy == GameMain.saveData.EnergyLimitValue)
                            {
                                GameMain.saveData.EnergyLessPointTime = System.DateTime.Now.Ticks;
                            }

                            //關閉獎勵UI
                            GameMain.Inst._UICamReward.gameObject.SetActive(false);


                            GameMain.saveData.Energy -= 3;
                            GameMain.Inst.BattleCampID = cell.CData.ParmD;
                            GameMain.Inst.IsBossFight = true;
                            GameMain.Inst.BattleStageID = SlimeCharacter.Cell.CData.LocalMapID;
                            StageData sData = DataTableManager.GetStageData(cell.CData.LocalMapID);
                            GameMain.Inst.BattleStageName = DataTableManager.GetTableString(sData.AreaNameID);
                            GameMain.Inst.BattleCampTileID = cell.CData.ID;
                            UI000_Common.Inst.OpenAlphaMask(0.3f, 0, TransformToFight);
                        }
                    }
                }
                else if (cell.CData.TileClass == 9)
                {
                    SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
                    // Store tiles open their store at once, with no move, using the store table
                    // row named by ParmD.
                    StoreData sData = DataTableManager.GetStoreData(cell.CData.ParmD);
                    UI000_Common.Inst.OpenMapStore(sData);
                }
                else if (cell.CData.TileClass == 15)
                {
                    List<HexCellLocal> targetPath = new List<HexCellLocal>();
                    targetPath.Add(cell);
                    Move(cell, targetPath);
                }
                else if (cell.CData.TileClass == 8)
                {
                    //如果沒有在取得的清單中 , 只有未取得的任務 , 才會要去按契約
                    if (!GameMain.saveData.MissionActionRecord.Contains((ushort)cell.CData.ParmD) && !GameMain.saveData.MissionCompleteRecord.Contains((ushort)cell.CData.ParmD))
                    {
                        // An untaken mission opens the offer dialog instead of moving. The mission
                        // is kept in TakeMission for the Yes and No callbacks.
                        SoundManager.Inst.PlayAudio("Sound/Audio/Click01");
                        MissionData mData = DataTableManager.GetMissionData(cell.CData.ParmD);
                        TakeMission = mData;

                        UI000_Common.Inst.OpenMissionStart(mData, new EventDelegate.Callback(MissioniYesClick), new EventDelegate.Callback(MissioniNoClick), false);
                    }
                    else
                    {
                        List<HexCellLocal> targetPath = new List<HexCellLocal>();
                        targetPath.Add(cell);
                        Move(cell, targetPath);
                    }

                }
                else if (cell.CData.TileClass == 13 || cell.CData.TileClass == 14)
                {
                    List<HexCellLocal> targetPath = new List<HexCellLocal>();
                    targetPath.Add(cell);
                    Move(cell, targetPath);
                }
                else if (cell.CData.TileClass == 16)
                {
                    if (Inst.SlimeAction == enumSlimeAction.moveing)
                    {
                        return;
                    }
                    SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
                    // Going to the ability or talent screen closes the camp UI first; the talent
                    // screen is opened from the mask's callback, OpenTalentFinish.
                    UI014_LocalCamp.Inst.ReleaseAll();
                    UI000_Common.Inst.OpenAlphaMask(0.3f, 0, null);
                    GameMain.Inst.ShowUI(UIMember.UI023_AbilitySelectHero);
                }
                else if (cell.CData.TileClass == 17)
                {
                    if (Inst.SlimeAction == enumSlimeAction.moveing)
                    {
                        return;
                    }
                    SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
                    UI014_LocalCamp.Inst.ReleaseAll();
                    UI000_Common.Inst.OpenAlphaMask(0.3f, 0, OpenTalentFinish);
                }
                else if (cell.CData.TileClass == 18)
                {
                    //可以移動前往 ,  且 秘密商店已經有生成出來
                    if (UI026_SecretStoreList.Inst.SecretStoreCheckInOpenTime() && cell.GetDecorate() != null)
                    {
                        // The store opens only if it is in its open time and its NPC still exists;
                        // otherwise the slime just steps onto the cell.
                        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
                        UI026_SecretStoreList.Inst.Open();
                    }
                    else
                    {
                        List<HexCellLocal> targetPath = new List<HexCellLocal>();
                        targetPath.Add(cell);
                        Move(cell, targetPath);
                    }
                }
                else if (cell.CData.TileClass == 20)
                {
                    SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
                    UI027_UrgentMissionList.Inst.Open();
                }
                else if (cell.CData.TileClass == 21)
                {
                    SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
                    UI025_Hotel.Inst.Open();
                }
                else if (cell.CData.TileClass == 19)
                {
                    SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
                    //開啟傳送列表
                    UI022_TeleportList.Inst.Open();
                }
            }
        }
    }

    void OpenTalentFinish()
    {
        UI017_Talent.Inst.FromEatMainOrLocalMap = 2;
        GameMain.Inst.ShowUI(UIMember.UI017_Talent);
    }

    /// <summary>
    /// 該武鬥會卡片沒有贏過或已經冷卻完畢 就回傳false
    /// </summary>
    /// <returns><c>true</c>, 武鬥會卡片有贏過且還在冷卻中 , <c>false</c>武鬥會卡片沒有贏過或已冷卻完畢.</returns>
    bool CheckGeneralLevelIsColddown(uint CampID)
    {
        // GeneralLevelWinID and GeneralLevelColdDownTime are parallel lists: an ID's index in the
        // first picks its cooldown end time, in ticks, in the second.
        if (GameMain.saveData.GeneralLevelWinID.Contains(CampID))
        {

            long CheckTime = GameMain.saveData.GeneralLevelColdDownTime[GameMain.saveData.GeneralLevelWinID.IndexOf(CampID)];

            //地圖物件還在冷卻中
            if (CheckTime - System.DateTime.Now.Ticks > 0)
            {
                // The stored value is the moment the cooldown ends, so any positive gap to now
                // means the fight is still cooling; an end 5 s ahead is 50,000,000 ticks away and
                // gives true.
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Runs every unblocked LateUpdate for each LevelTiles cell, and acts only when the fight was
    /// won, its cooldown is over and the slime is not on the cell. It then deletes the win record,
    /// so each win respawns the monster once.
    /// </summary>
    void BornEnemys(HexCellLocal HexData)
    {
        if (GameMain.saveData.GeneralLevelWinID.Contains(HexData.CData.ID))
        {
            //地圖物件已經冷卻過了 , 可以打了
            if (!CheckGeneralLevelIsColddown(HexData.CData.ID))
            {
                //如果角色不站在上面
                if (SlimeCharacter != null && SlimeCharacter.Cell != HexData)
                {
                    // The time entry is removed first, while IndexOf can still find the ID;
                    // removing the ID first would lose its index.
                    GameMain.saveData.GeneralLevelColdDownTime.RemoveAt(GameMain.saveData.GeneralLevelWinID.IndexOf(HexData.CData.ID));
                    GameMain.saveData.GeneralLevelWinID.Remove(HexData.CData.ID);

                    GameObject decorate = null;

                    //生成NPC
                    MonsterData MonData = DataTableManager.GetMonsterData(HexData.CData.ParmC);
                    if (MonData != null)
                    {
                        decorate = GameMain.Inst.GetModel("Models/Monster", MonData.Model);

                        //因為表上出現錯誤了 , 換新怪就換這裡比較省事.
                        if (decorate == null)
                        {
                            decorate = GameMain.Inst.GetModel("Models/Monster", "monster_071");
                        }

                        //如果有表上的對話ID , 那就生成NPC對話
                        if (HexData.CData.ParmE != 0)
                        {
                            MonsterTalkSelf SetTalk = decorate.AddComponent<MonsterTalkSelf>();
                            SetTalk.Init(DataTableManager.GetTableString(HexData.CData.ParmE));
                        }

                        if (HexData.CData.TileClass == 10)
                        {
                            //取得NPC上方的圖示.
                            NPCTipHint SetHint = decorate.AddComponent<NPCTipHint>();
                            SetHint.Init(NPCTipHint.enumNPCHintType.Boss);
                        }


                        NPCUnderTip SetLvHint = decorate.AddComponent<NPCUnderTip>();
                        SetLvHint.Init("LV." + DataTableManager.GetCampData(HexData.CData.ParmD).Difficult);

                        //生成動畫
                        decorate.transform.GetComponentInChildren<Animator>().Play("attack");

                        //生成落下種子的動畫
                        TweenPosition PlaceAniTween = decorate.transform.GetComponentInChildren<Animator>().gameObject.AddComponent<TweenPosition>();
                        // The drop tween copies its from, to, duration and curve from the template
                        // on GameMain, and runs on the Animator's object.
                        PlaceAniTween.from = GameMain.Inst._MonPlaceTween.from;
                        PlaceAniTween.to = GameMain.Inst._MonPlaceTween.to;
                        PlaceAniTween.duration = GameMain.Inst._MonPlaceTween.duration;
                        PlaceAniTween.animationCurve = GameMain.Inst._MonPlaceTween.animationCurve;
                        PlaceAniTween.PlayForward();

                        // Uses the tile's stored random yaw, matching the 180 - angle rule used in
                        // InitTile.
                        decorate.transform.rotation = Quaternion.Euler(0, 180 - HexData.transform.localEulerAngles.y, 0);
                    }



                    if (decorate != null)
                    {
                        HexData.SetDecorate(decorate);

                        //生成生種子的特效
                        ushort Effect = 9900;
                        Effect += MonData.Attribute;
                        FXMotion tempFx = ParticlePool.Inst.LoadParticle(Effect);
                        if (tempFx)
                        {
                            tempFx.transform.position = decorate.transform.position;
                            tempFx.gameObject.SetActive(true);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Accepting hides the clicked NPC. For the five listed mission types it appends the mission ID
    /// and a progress of 0 to MissionActionRecord and MissionCourseRecord together, which keeps the
    /// two lists index-aligned. Other types only hide the NPC.
    /// </summary>
    public void MissioniYesClick()
    {

        // Relies on TakeMission having been set by the same ClickTile call that set ClickHexCell.
        if (ClickHexCell != null)
        {
            SoundManager.Inst.PlayAudio("Sound/Audio/Click06");
            ClickHexCell.DisableDecorate();


            //做出NPC消失的旅程
            if (TakeMission.Type == MissionConditionType.HasNoWork)
            {
                //出現該任務
                GameMain.saveData.MissionActionRecord.Add(TakeMission.ID);
                GameMain.saveData.MissionCourseRecord.Add(0);
            }
            else if (TakeMission.Type == MissionConditionType.HasKillMonster)
            {
                //出現該任務
                GameMain.saveData.MissionActionRecord.Add(TakeMission.ID);
                GameMain.saveData.MissionCourseRecord.Add(0);
            }
            else if (TakeMission.Type == MissionConditionType.GetItem)
            {
                //出現該任務
                GameMain.saveData.MissionActionRecord.Add(TakeMission.ID);
                GameMain.saveData.MissionCourseRecord.Add(0);
            }
            else if (TakeMission.Type == MissionConditionType.EnterStage)
            {
                //出現該任務
                GameMain.saveData.MissionActionRecord.Add(TakeMission.ID);
                GameMain.saveData.MissionCourseRecord.Add(0);
            }
            else if (TakeMission.Type == MissionConditionType.EnterArea)
            {
                //出現該任務
                GameMain.saveData.MissionActionRecord.Add(TakeMission.ID);
                GameMain.saveData.MissionCourseRecord.Add(0);
            }


            UI014_LocalCamp.Inst.ReviewUI();
        }

    }

    public void MissioniNoClick()
    {
        // Declining only forgets the offer; the NPC stays, so the mission can be offered again.
        TakeMission = null;
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
    }

    //~~~~~~~~~~~~~~Tile 移動可行地~~~~~~~~~~~~~~~~~~~
    //關閉開啟的格子
    void CloseTileMask()
    {
        // Only cells with MoveTileMask set had a mask shown, so only those are closed.
        for (int i = 0; i < OpenedBehaviourTiles.Count; i++)
        {
            if (OpenedBehaviourTiles[i].MoveTileMask)
            {
                OpenedBehaviourTiles[i].CloseMoveMask();
            }
        }
    }

    /// <summary>
    /// Rebuilds the clickable set. The old masks are closed, and of the given cells only those with
    /// MoveTileMask set are shown and added to OpenedBehaviourTiles, which ClickTile tests.
    /// </summary>
    void FrameControl(List<HexCellLocal> holes)
    {

        CloseTileMask();


        OpenedBehaviourTiles.Clear();

        for (int i = 0; i < holes.Count; i++)
        {
            if (holes[i].MoveTileMask)
            {
                holes[i].ShowMoveMask();
                OpenedBehaviourTiles.Add(holes[i]);
            }
        }

    }

    /// <summary>
    /// Highlights the slime's walkable neighbours. GetNeighbours gets a copy of Tiles, and
    /// duplicates are dropped before FrameControl; SlimeCharacter and its Cell must exist.
    /// </summary>
    public void HilightMoveHole()
    {
        CurrentMoveHoles = new List<HexCellLocal>();
        List<HexCellLocal> tempCurrentMoveHoles = SlimeCharacter.Cell.GetNeighbours(new List<HexCellLocal>(Tiles)).FindAll(new System.Predicate<HexCellLocal>(SlimeCharacter.IsCellTraversable));
        for (int i = 0; i < tempCurrentMoveHoles.Count; i++)
        {
            if (!CurrentMoveHoles.Contains(tempCurrentMoveHoles[i]))
                CurrentMoveHoles.Add(tempCurrentMoveHoles[i]);
        }
        FrameControl(CurrentMoveHoles);
    }


    /// <summary>
    /// 呼叫角色移動動畫协程，将角色移动到指定地格
    /// </summary>
    /// <param name="destinationCell">AlivePlaceCell.</param>
    /// <param name="path">路徑.</param>

    public virtual void Move(HexCellLocal destinationCell, List<HexCellLocal> path)
    {
        // A full item pack blocks every move, not only battles, and shows its own dialog.
        if (GameMain.Inst.CheckItemPackFull())
        {
            UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50130), null);
            return;
        }

        if (path == null)
        {
            Debug.LogError("移動路徑是空的");
            return;
        }
        if (SlimeAction == enumSlimeAction.moveing)
        {
            print("Slime is moveing");
            return;
        }

        StartCoroutine(MovementAnimation(path));


    }

    /// <summary>
    /// 角色移動的協程 , 移動玩路徑加緒格內的佔據腳色位置 , 移動完後呼叫技能檢測協程
    /// </summary>
    /// <param name="path">移動路徑</param>
    protected virtual IEnumerator MovementAnimation(List<HexCellLocal> path)
    {

        if (GameMain.saveData.SlimeType == 13)
        {
            SoundManager.Inst.PlayAudio("Sound/Audio/MoveFly");
        }
        else
        {
            SoundManager.Inst.PlayAudio("Sound/Audio/MoveWalk");
        }
        SlimeAction = enumSlimeAction.moveing;
        SlimeCharacter.PlayAnim("move");
        float SlimeItemAddSpeed = 1;
        // An active item with UseClass 3 scales the time per step by 1/ParamA, so a ParamA of 2
        // halves it and doubles the speed.
        if (GameMain.saveData.UseItemID != 0L)
        {
            ItemData iData = DataTableManager.GetItemData(GameMain.saveData.UseItemID);
            if (iData.UseClass == 3)
            {
                SlimeItemAddSpeed = 1f / iData.ParamA;
            }
        }
        else
        {
            SlimeItemAddSpeed = 1;
        }

        // sqrt(3) is the gap between neighbouring cell centres in InitTile's layout.
        float dis = Mathf.Sqrt(3);//地格距離
        float AniTime = SlimeCharacter.GetAnimClipTime("move");//取得動畫時間
        AniTime = AniTime / 3 * SlimeItemAddSpeed;//取得一部要花幾秒

        // For example, a 0.9 s move clip with no item gives 0.3 s per cell. With fixedDeltaTime
        // 0.02, MaxMoveDis is 1.732 / 0.3 * 0.02 ≈ 0.115, so at 60 fps LateUpdate crosses one cell
        // in 15 frames.
        MaxMoveDis = dis / AniTime * Time.fixedDeltaTime;//求出一個FPS移動多大的單位.

        // Masks stay closed for the whole move; HilightMoveHole reopens them at the end.
        CloseTileMask();
        PreTile = SlimeCharacter.Cell;
        for (int i = 0; i < path.Count; i++)
        {

            var cell = path[i];
            SlimeCharacter.Turned(cell);

            // The target Y follows the step's cell, 1.4 on class 1 and 0.7 elsewhere, and
            // LateUpdate uses the same heights.
            if (cell.CData.TileClass == 1)
            {
                IsOnTallGround = true;
                MoveTargetPos = new Vector3(cell.transform.position.x, 1.4f, cell.transform.position.z);
            }
            else
            {
                IsOnTallGround = false;
                MoveTargetPos = new Vector3(cell.transform.position.x, 0.7f, cell.transform.position.z);
            }

            IsStartMove = true;

            // Cell is set to the step's destination before the slime arrives, so during the move
            // it already names the target.
            SlimeCharacter.Cell = cell;

            // Waits frame by frame for LateUpdate. While a blocking panel is open LateUpdate
            // returns early, so the move pauses until the panel closes.
            while (!IsMoveGoal)
            {
                yield return null;
            }
            // Both flags are lowered before the next step, so a stale arrival flag cannot end that
            // step at once.
            IsMoveGoal = false;
            IsStartMove = false;

        }



        SlimeCharacter.Anim.SetBool("ToMove", false);
        SlimeCharacter.Direction = CharacterSlimeUnit.Forward.forward;//方向翻轉
        SlimeCharacter.SetCharacterForward(new Vector3(0, (int)SlimeCharacter.Direction, 0));//角色按照方向旋轉360度
        SlimeCharacter.Anim.SetBool("ToMove", false);
        SlimeCharacter.PlayAnim("idle");
        // Neighbours are recomputed from the new cell, then ExcuBehaviourEnd applies the tile's
        // effect and sets SlimeAction back to none.
        HilightMoveHole();
        StartCoroutine(ExcuBehaviourEnd());
    }

    /// <summary>
    /// Handles input and movement each frame. Nothing here runs while the battle UI or any listed
    /// panel is active, which also pauses BornEnemys, the move, the reward timer and clicks.
    /// </summary>
    void LateUpdate()
    {
        if (UI003_Battle.Inst != null && UI003_Battle.Inst.gameObject.activeSelf)
            return;

        if ((UI015_MissionList.Inst != null && UI015_MissionList.Inst.gameObject.activeSelf) ||
            (UI021_TeleportMark.Inst != null && UI021_TeleportMark.Inst.gameObject.activeSelf) ||
            (UI022_TeleportList.Inst != null && UI022_TeleportList.Inst.gameObject.activeSelf) ||
            (UI025_Hotel.Inst != null && UI025_Hotel.Inst.gameObject.activeSelf) ||
            (UI026_SecretStoreList.Inst != null && UI026_SecretStoreList.Inst.gameObject.activeSelf) ||
            (UI027_UrgentMissionList.Inst != null && UI027_UrgentMissionList.Inst.gameObject.activeSelf) ||
            (UI030_NewLession.Inst != null && UI030_NewLession.Inst.gameObject.activeSelf) ||
            (UI000_Common.Inst != null && UI000_Common.Inst.GetMissionDialogueObj().activeSelf) ||
            (UI000_Common.Inst != null && UI000_Common.Inst.GetMapStore().activeSelf) ||
            (UI000_Common.Inst != null && UI000_Common.Inst.GetGetPanel().activeSelf) ||
            (UI000_Common.Inst != null && UI000_Common.Inst.GetConfirmDialog().activeSelf) ||
            (UI000_Common.Inst != null && UI000_Common.Inst.GetRewardPanel().activeSelf))
            return;

        // Checked every unblocked frame, so a cooldown that ends while the slime stands elsewhere
        // brings its monster back within a frame.
        for (int i = 0; i < LevelTiles.Count; i++)
        {
            BornEnemys(LevelTiles[i]);
        }


        if (IsStartMove)
        {

            float tempApsFps = 0;

            // Frame rate is capped at 60 before scaling the step, so slow frames move further: at
            // 30 fps the step is MaxMoveDis * 2, at 45 fps MaxMoveDis * 1.33.
            float ApsFps = 1.0f / Time.deltaTime;
            if (ApsFps > 60)
            {
                tempApsFps = 60;
            }
            else
            {
                tempApsFps = ApsFps;
            }

            if (IsOnTallGround)
            {
                SlimeCharacter.transform.position = Vector3.MoveTowards(SlimeCharacter.transform.position, new Vector3(MoveTargetPos.x, 1.4f, MoveTargetPos.z), MaxMoveDis * (60 / tempApsFps));
            }
            else
            {
                SlimeCharacter.transform.position = Vector3.MoveTowards(SlimeCharacter.transform.position, new Vector3(MoveTargetPos.x, 0.7f, MoveTargetPos.z), MaxMoveDis * (60 / tempApsFps));
            }

            // MoveTowards returns the target itself once it is within one step, so the exact
            // comparison is reached; the target Y here matches the Y set in MovementAnimation.
            if (SlimeCharacter.transform.position == MoveTargetPos)
            {
                IsMoveGoal = true;
            }
        }

        //判斷有沒有看廣告倒數10秒的按鈕要出現
        if (RewardFlyObj != null)
        {
            //倒數出場時間
            if (RewardOutCounter >= RewardOutTime)
            {
                // After RewardOutTime seconds the out animation plays and RemoveReward destroys
                // the creature 1 s later; the counter resets, so this fires only once.
                GameMain.Inst.RewardFlyAnim.Play("Reward_Out");
                RewardOutCounter = 0;
                StartCoroutine(RemoveReward());
            }
            else
            {
                RewardOutCounter += Time.deltaTime;
            }
        }


        // The reward camera is tested first; a hit on RewardPlane consumes the click and returns,
        // so the map beneath it is not clicked.
        if (Input.GetMouseButtonUp(0))
        {
            Ray RewardRay = GameMain.Inst._UICamReward.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(RewardRay, out hit, 10000.0f))
            {
                if (Inst.RewardFlyObj != null && hit.collider.name == "RewardPlane")
                {
                    print("撥放鳥邀影片");

                    // The creature is destroyed on click so it cannot be claimed twice; RewardType
                    // is kept for AdRewardPlayEnd. The next one gets its full time out.
                    Destroy(Inst.RewardFlyObj.gameObject);
                    RewardOutCounter = 0;


                    string TitleTxt = string.Empty;
                    string DesTxt = string.Empty;
                    // Each RewardType has its own title and description string pair, shown by the
                    // reward panel with ViewADs as the confirm callback.
                    if (RewardType == 0)
                    {
                        TitleTxt = DataTableManager.GetTableString(50115);
                        DesTxt = DataTableManager.GetTableString(50116);
                    }
                    else if (RewardType == 1)
                    {
                        TitleTxt = DataTableManager.GetTableString(50117);
                        DesTxt = DataTableManager.GetTableString(50118);
                    }
                    else if (RewardType == 2)
                    {
                        TitleTxt = DataTableManager.GetTableString(50119);
                        DesTxt = DataTableManager.GetTableString(50120);
                    }
                    else if (RewardType == 3)
                    {
                        TitleTxt = DataTableManager.GetTableString(50121);
                        DesTxt = DataTableManager.GetTableString(50122);
                    }

                    GameMain.Inst._UICamReward.gameObject.SetActive(false);
                    UI000_Common.Inst.OpenRewardPanel(RewardType, TitleTxt, DesTxt, ViewADs);
                    return;
                }

            }



            // The map ray reuses hit, and ClickTile then finds the cell under the hit point.
            Ray ray = GameMain.Inst._UI3DMapCamera.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray, out hit, 10000.0f))
            {
                ClickTile(hit.point);
            }
        }
    }
    /// <summary>
    /// If a click already destroyed the creature during the 1 s wait, the null test skips the
    /// second destroy.
    /// </summary>
    IEnumerator RemoveReward()
    {
        yield return new WaitForSeconds(1f);
        if (Inst.RewardFlyObj != null)
        {
            Inst.RewardOutCounter = 0;
            GameMain.Inst._UICamReward.gameObject.SetActive(false);
            Destroy(Inst.RewardFlyObj.gameObject);
        }
    }
    /// <summary>
    /// While a creature is shown, both counters are zeroed so they cannot build up. Otherwise 10
    /// battles or 100 moves spawn one, and the counters are zeroed again; AdMoveCount grows by one
    /// per finished move in ExcuBehaviourEnd.
    /// </summary>
    public void CheckRewardCounter()
    {
        if (RewardFlyObj != null)
        {
            GameMain.saveData.AdBattleCount = 0;
            GameMain.saveData.AdMoveCount = 0;
        }
        else
        {
            if (GameMain.saveData.AdBattleCount >= 10 || GameMain.saveData.AdMoveCount >= 100)
            {
                //開啟UI camera (活入房間)圖層 , 讓UI camera 看得到看廣告要獲得獎勵的UI畫面
                GameMain.Inst._UICamReward.gameObject.SetActive(true);

                string FlyMonID = string.Empty;


                //一次能讓鳥邀飛的只會有一種 , 並且只有一隻
                RewardType = Random.Range(0, 4);

                // Integer Random.Range excludes 4, so RewardType is 0 to 3, each with its own
                // model.
                if (RewardType == 0)
                {
                    FlyMonID = "monster_152";
                }
                else if (RewardType == 1)
                {
                    FlyMonID = "monster_156";
                }
                else if (RewardType == 2)
                {
                    FlyMonID = "monster_047";
                }
                else if (RewardType == 3)
                {
                    FlyMonID = "monster_167";
                }
                else
                {
                    print("出現鳥妖的例外了");
                }

                RewardFlyObj = GameMain.Inst.GetModel("Models/Monster", FlyMonID);
                // Parented under RewardFlyAnim so its Reward_In and Reward_Out animations carry
                // it. The true argument includes inactive children in the layer change below.
                RewardFlyObj.transform.parent = GameMain.Inst.RewardFlyAnim.transform;
                //讓所有飛行生物的圖層變成獎勵UI看得到的圖層
                foreach (Transform t in RewardFlyObj.GetComponentsInChildren<Transform>(true))
                {
                    t.gameObject.layer = 4;
                }
                RewardFlyObj.layer = 4;//把主物件自己也換成圖層

                RewardFlyObj.transform.localPosition = Vector3.zero;
                RewardFlyObj.transform.localRotation = Quaternion.Euler(0, 0, 0);
                RewardFlyObj.transform.localScale = Vector3.one;
                GameMain.Inst.RewardFlyAnim.Play("Reward_In");


                GameMain.saveData.AdBattleCount = 0;
                GameMain.saveData.AdMoveCount = 0;
            }
        }
    }

    /// <summary>
    /// Returns the length of the first clip on the slime's controller whose name contains clipName,
    /// or 0 when the name is null or no clip matches.
    /// </summary>
    public float GetAnimClipTime(string clipName)
    {

        if (clipName == null)
        {
            print(("name : " + clipName + " 進來的動畫是 null"));
            return 0;
        }

        AnimationClip[] clips = SlimeCharacter.Anim.runtimeAnimatorController.animationClips;
        for (int i = 0; i < clips.Length; i++)
        {
            if (clips[i].name.Contains(clipName))
            {
                return clips[i].length;
            }
        }
        print(("name : " + clipName + " 沒有取到動畫"));
        return 0;
    }


    /// <summary>
    /// 執行角色移動結束後的動作 : 觸發地形背後掛的事件/ 觸發怪物生成等事件
    /// </summary>
    /// <returns>The behaviour end.</returns>
    public IEnumerator ExcuBehaviourEnd()
    {

        // Tile effects apply only at the end of a move, while the position save, tutorial check
        // and counters below run on every call.
        if (SlimeAction == enumSlimeAction.moveing)
        {
            //踩到地雷不受移動限制
            if (SlimeCharacter.Cell.CData.TileClass == MapTileClass.Trap)
            {
                // Each arrival on a trap plays its decoration and costs 1 HP.
                SlimeCharacter.Cell.PlayDecorate();
                SlimeCharacter.LessHp(1);
            }
            //傳送門
            else if (SlimeCharacter.Cell.CData.TileClass == 15)
            {
                //在剛開始遊戲的時候 , 只有下一個關卡可以生成傳送門 , 已經完成的任務會顯示完成的mark
                if (GameMain.saveData.NewestStageID == SlimeCharacter.Cell.CData.LocalMapID && GameMain.saveData.CompleteNewestStageID == SlimeCharacter.Cell.CData.LocalMapID)
                {
                    // For example, take a last stage ID of 30. Newest 12 with stage 13 in the same
                    // world makes CurrentStageID and NewestStageID 13 and loads it through
                    // NextStage. If stage 13 is in another world, NewestStageID becomes 13,
                    // CurrentStageID 0 and ClearStage runs. Newest 30 becomes 31, and a later pass
                    // clamps it back to 30. If stage 13 is missing from the table, nothing
                    // changes.
                    StageData Laststage = DataTableManager.GetLastStage();

                    //如果新的關卡已經是最後 , 就只能無限前往最後一個關卡
                    if (GameMain.saveData.NewestStageID > Laststage.ID)
                    {
                        GameMain.saveData.NewestStageID = Laststage.ID;
                        //清理營地地圖上的史萊姆位置記錄
                        GameMain.saveData.LocalCampTileID = 0;
                        GameMain.saveData.CurrentStageID = 0;
                        UI014_LocalCamp.Inst.ReleaseAll();
                        UI006_LocalMap.Inst.ClearStage();
                    }
                    else if (Laststage.ID == GameMain.saveData.NewestStageID)
                    {
                        //清理營地地圖上的史萊姆位置記錄
                        GameMain.saveData.LocalCampTileID = 0;
                        GameMain.saveData.CurrentStageID = 0;
                        UI014_LocalCamp.Inst.ReleaseAll();
                        UI006_LocalMap.Inst.ClearStage();
                        GameMain.saveData.NewestStageID += 1;
                    }
                    else if (Laststage.ID > GameMain.saveData.NewestStageID)
                    {

                        StageData CurrentStage = DataTableManager.GetStageData(GameMain.saveData.NewestStageID);
                        StageData NextStage = DataTableManager.GetStageData(GameMain.saveData.NewestStageID + 1u);

                        if (NextStage != null)
                        {
                            if (NextStage.WorldID != CurrentStage.WorldID)
                            {
                                GameMain.saveData.NewestStageID += 1;
                                //清理營地地圖上的史萊姆位置記錄
                                GameMain.saveData.LocalCampTileID = 0;
                                GameMain.saveData.CurrentStageID = 0;
                                UI014_LocalCamp.Inst.ReleaseAll();
                                UI006_LocalMap.Inst.ClearStage();
                            }
                            else
                            {
                                //測試傳送門能否正常使用 , 每次移到格子上 , 若解鎖了 , 關卡大於 01 ~ 05 , 那最新關卡 就要進入 正常的營地生成
                                GameMain.saveData.CurrentStageID = (ushort)(GameMain.saveData.NewestStageID + 1);
                                GameMain.saveData.NewestStageID += 1;
                                //清理營地地圖上的史萊姆位置記錄
                                GameMain.saveData.LocalCampTileID = 0;
                                UI014_LocalCamp.Inst.ReleaseAll();
                                UI006_LocalMap.Inst.NextStage();
                            }
                        }
                    }
                    else
                    {
                        print("關卡有問題啊 !");
                    }
                }
            }
            else if (SlimeCharacter.Cell.CData.TileClass == 6 || SlimeCharacter.Cell.CData.TileClass == 10 || SlimeCharacter.Cell.CData.TileClass == 13 || SlimeCharacter.Cell.CData.TileClass == 14)
            {

            }
            //寶箱
            else if (SlimeCharacter.Cell.CData.TileClass == 7 && !GameMain.saveData.TreasureTakeRecord.Contains(SlimeCharacter.Cell.CData.ID))
            {
                //開啟前要播放粒子
                SlimeCharacter.Cell.OpenTreasure(SlimeCharacter.transform.Find("buff_1").transform.position);

                //開啟 延遲1秒結算
                yield return new WaitForSeconds(1f);

                //音效
                SoundManager.Inst.PlayAudio("Sound/Audio/OpenTreasure");

                //開啟 延遲0.5秒出現獎勵
                yield return new WaitForSeconds(0.5f);

                // ParmC picks the reward kind, 0 to 5, and ParmD is the amount or the item or
                // ability ID. Any other ParmC grants nothing but still closes and records the
                // chest.
                CampMapData data = SlimeCharacter.Cell.CData;

                if (data.ParmC == 0)
                {
                    GameMain.saveData.Coin += (int)data.ParmD;
                    //跳出訊息
                    UI000_Common.Inst.GetNormalPanel(UI000_Common.NormalGetClass.Coin, data.ParmD);
                }
                else if (data.ParmC == 1)
                {
                    GameMain.saveData.Gold += (int)data.ParmD;
                    //跳出訊息
                    UI000_Common.Inst.GetNormalPanel(UI000_Common.NormalGetClass.Gold, data.ParmD);
                }
                else if (data.ParmC == 2)
                {
                    GameMain.saveData.Hp += (int)data.ParmD;
                    //跳出訊息
                    UI000_Common.Inst.GetNormalPanel(UI000_Common.NormalGetClass.Hp, data.ParmD);
                }
                else if (data.ParmC == 3)
                {
                    GameMain.saveData.Energy += (int)data.ParmD;
                    //跳出訊息
                    UI000_Common.Inst.GetNormalPanel(UI000_Common.NormalGetClass.Energy, data.ParmD);
                }
                else if (data.ParmC == 4)
                {
                    ItemUnit item = ItemManager.Inst.CreateItem(data.ParmD);
                    ItemManager.Inst.AddItem(item);
                    //跳出訊息
                    UI000_Common.Inst.OpenGetItemPanel(item.IData, 1);
                }
                else if (data.ParmC == 5)
                {
                    NatureAbilityUnit Nature = NatureAbilityManager.Inst.CreateItem(data.ParmD);
                    NatureAbilityManager.Inst.AddItem(Nature);
                    //跳出訊息
                    UI000_Common.Inst.OpenGetNatureSkillPanel(Nature.SData, 1);
                }

                //關掉寶箱
                SlimeCharacter.Cell.DisableDecorate();

                // Recording the ID keeps the chest from being spawned in later builds or opened
                // again.
                GameMain.saveData.TreasureTakeRecord.Add(SlimeCharacter.Cell.CData.ID);
            }

            SlimeAction = enumSlimeAction.none;
        }


        // In the town the place goes to GameMain; elsewhere it goes to the save data.
        if (GameMain.Inst.LocalAreaID == GameMain.Inst.TOWN_MAP_ID)
        {
            GameMain.Inst.SlimePlaceTileInTown = SlimeCharacter.Cell.CData.ID;
        }
        // A portal that moved on has left this stage, and its cleared tile stays cleared.
        else if (GameMain.saveData.CurrentStageID == SlimeCharacter.Cell.CData.LocalMapID)
        {
            GameMain.saveData.LocalCampTileID = SlimeCharacter.Cell.CData.ID;
        }

        if (UI030_NewLession.Inst != null && !GameMain.saveData.NewTeachIsOvered_2)
        {
            // Tile names are their table IDs, set in InitTile, so this tests for three tile IDs;
            // the test runs only until NewTeachIsOvered_2 is set.
            if (SlimeCharacter.Cell.name == "920" ||
                SlimeCharacter.Cell.name == "921" ||
                SlimeCharacter.Cell.name == "922")
            {
                UI030_NewLession.Inst.Open("2_1");
            }
        }

        GameMain.saveData.AdMoveCount++;
        CheckRewardCounter();
        UI014_LocalCamp.Inst.ReviewUI();



        //不知道為什麼不加這個會報錯
        yield return null;
    }

    /// <summary>
    /// Called by the fade mask opened in ClickTile; hides the camera follow object and hands over
    /// to the camp UI's battle start.
    /// </summary>
    void TransformToFight()
    {
        CameraFollow.gameObject.SetActive(false);
        UI014_LocalCamp.Inst.StartBattle();
    }

    /// <summary>
    /// Destroys every child, always at index 0: DestroyImmediate removes it at once and shifts the
    /// rest down, and the count is read only once at the start. The true argument allows assets to
    /// be destroyed as well.
    /// </summary>
    public void DestoryMap()
    {
        for (var i = this.transform.childCount; i > 0; --i)

            DestroyImmediate(this.transform.GetChild(0).gameObject, true);
    }

    /// <summary>
    /// Hides the decoration on the first class 18 cell only.
    /// </summary>
    public void SetSecretStoreDecorateDisable()
    {
        for (int i = 0; i < Tiles.Count; i++)
        {
            // Class 12 placeholders hold no data.
            if (Tiles[i].CData != null && Tiles[i].CData.TileClass == 18)
            {
                Tiles[i].DisableDecorate();
                break;
            }
        }
    }

    /// <summary>
    /// Starts the ad chain: it shows loading and asks ADManager whether an ad is ready. On success
    /// loading is hidden and the ad plays with AdRewardPlayEnd as its callback; on failure loading
    /// is hidden and a dialog is shown.
    /// </summary>
    public void ViewADs()
    {
        print("開始確認影片可否撥放");
        UI000_Common.Inst.ShowLoading(true);
        ADManager.Inst.CheckRewardIsReady(RewardLoadComplete, RewardLoadFault);
    }

    void RewardLoadComplete()
    {
        print("回傳影片下載 - 成功");
        UI000_Common.Inst.ShowLoading(false);
        ADManager.Inst.ShowRewardAD(AdRewardPlayEnd);
    }
    void RewardLoadFault()
    {
        print("回傳影片下載 - 失敗");
        UI000_Common.Inst.ShowLoading(false);
        UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50288), null);

    }


    /// <summary>
    /// Grants the reward picked when the creature appeared; RewardType still holds it after the
    /// creature was destroyed.
    /// </summary>
    void AdRewardPlayEnd()
    {
        print("完成影片 給獎勵");
        if (RewardType == 0)
        {
            GameMain.saveData.Energy = GameMain.saveData.EnergyLimitValue;
            GameMain.saveData.Hp = GameMain.SLIME_HP_LIMIT;
            GameMain.saveData.EnergyLessPointTime = 0;
            // Energy and HP are filled to their limits and the energy clocks restart from now.
            GameMain.saveData.EnergyRecoverFullTime = GameMain.saveData.EnergyOffLineTime = System.DateTime.Now.Ticks;
            GameMain.Inst.RecoverTime = System.TimeSpan.Zero;
        }
        else if (RewardType == 1)
        {
            GameMain.saveData.UseItemID = 0;
            GameMain.saveData.UseItemEndTime = 0;

            GameMain.saveData.UseAdBuff = true;
            // Ticks are 100 ns, so one second is 10,000,000 ticks and 1800 s gives a 30-minute
            // buff. The active item above is cleared before the buff starts.
            GameMain.saveData.UseAdBuffEndTime = System.DateTime.Now.Ticks + 1800 * 10000000L;
        }
        else if (RewardType == 2)
        {
            GameMain.saveData.Coin += 30000;
        }
        else if (RewardType == 3)
        {
            GameMain.saveData.Gold += 15;
        }
        UI000_Common.Inst.ShowLoading(false);
        UI014_LocalCamp.Inst.ReviewUI();
    }


}
