/*
 * Keeps the game's global state in one persistent singleton: the save data, the in-memory monster,
 * item, skill-book and party collections rebuilt from it, the lobby UI panels and cameras, and
 * timers for energy, buffs and store refreshes. Awake finds scene objects, marks them to survive
 * scene loads and loads the save, so that Start can compute screen constants and start either the
 * intro or the title-screen monster. EnterLobby then builds every panel under the UI root, loads
 * the Main scene and restores store stock, treasure timers and offline energy from the save. After
 * that, ShowUI switches between panels and LateUpdate ticks energy and buff expiry. Save flattens
 * the collections back into save arrays, and it runs on pause and on quit once the game has left
 * the login state.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

public class GameMain : MonoBehaviour
{
    //==========================================  WiFi ===========================================//
    public bool Offline = true;
    /// <summary>
    /// Server address and port, handed to a new NetworkManager each time StartSmartFoxServer runs.
    /// </summary>
    public string IPAdress;
    public int Port;
    public string Zone;
    /// <summary>
    /// Set true only after StartSmartFoxServer has built the manager and called StartSmartFox.
    /// </summary>
    private bool IsStartConnection = false;
    private NetworkManager networkManager;
    //=========================================================================================================//
    public bool UseAssetBundles = false;
    /// <summary>
    /// The scene load currently being awaited. LoadLevel, LoadMainSceneUI, GotoMainSceneUI and
    /// GotoLocalMapSceneUI each overwrite it with their own operation before yielding on it.
    /// </summary>
    private AsyncOperation async;
    /// <summary>
    /// Singleton reference assigned in Awake; other code reaches this component through it, and a
    /// second GameMain would replace it when its own Awake runs.
    /// </summary>
    public static GameMain Inst;
    public static BundleManager bundleManager;

    [HideInInspector]
    public bool IsParticleUse;

    /// <summary>
    /// The three atlases stay null until the end of LoadMainSceneUI, which copies them from the
    /// UI026 and UI019 panel singletons created there.
    /// </summary>
    [HideInInspector]
    public UIAtlas UIAtlas_HeadIcon;
    [HideInInspector]
    public UIAtlas UIAtlas_AbilitySkill;
    [HideInInspector]
    public UIAtlas UIAtlas_ItemIcon;

    /// <summary>
    /// Raised in LoadMainSceneUI after store, treasure and refresh data are prepared; LateUpdate
    /// does not tick energy until it is true.
    /// </summary>
    [HideInInspector]
    public bool IsGameSaveDataLoadComplete;

    /// <summary>
    /// The screen values are filled in Start. RESOLUTION_RATE is pixel width over height,
    /// SCREEN_FIX_HEIGHT is the UIRoot manual height, and SCREEN_WIDTH is their product. A
    /// 1920x1080 screen with manual height 720 gives a rate of about 1.778, width 1280, half width
    /// 640 and half height 360. The two coordinate converters near the end depend on these values.
    /// </summary>
    public static float RESOLUTION_RATE;
    public static float SCREEN_WIDTH;
    public static float SCREEN_WIDTH_HALF;
    public static float SCREEN_HEIGHT_HALF;
    public static int SCREEN_FIX_HEIGHT;

    // 當前遊戲狀態
    [HideInInspector]
    public GameState gameState;
    // 怪物詳細頁來源
    [HideInInspector]
    public MonDetailFrom MonDetailFromState;
    // 技能選啟動技能頁來源
    [HideInInspector]
    public MonSelectNatureSkillFrom MonSelectNatureFromState;

    public AudioClip BattleAudioClip;
    public AudioClip BattleBOSSAudioClip;

    // 獎勵亮下來後動畫
    public Animator RewardFlyAnim;
    
    // Object
    #region LobbyUI
    [HideInInspector]
    public GameObject _UIRoot;
    /// <summary>
    /// Panel instances are null until LoadMainSceneUI adds them under _UIRoot, apart from the login
    /// panel found in Awake. ShowUI dereferences most of them, so it may only run after that
    /// coroutine has created them.
    /// </summary>
    private GameObject _UI001_Login = null;
    private GameObject _UI002_Main = null;
    private GameObject _UI003_Battle = null;
    private GameObject _UI004_BattleTeam = null;
    private GameObject _UI005_WorldMap = null;
    private GameObject _UI006_LocalMap = null;
    private GameObject _UI007_TeamEdit = null;
    private GameObject _UI008_MemberInfo = null;
    private GameObject _UI009_MemberDetials = null;
    private GameObject _UI010_WorldBag = null;
    private GameObject _UI012_EatMain = null;
    private GameObject _UI013_EatMaterialEdit = null;
    private GameObject _UI014_LocalCamp = null;
    private GameObject _UI015_MissionList = null;
    private GameObject _UI017_Talent = null;
    private GameObject _UI018_EatCatchMon = null;
    private GameObject _UI019_EatChoseMon = null;
    private GameObject _UI020_HeroShow = null;
    private GameObject _UI021_TeleportMark = null;
    private GameObject _UI022_TeleportList = null;
    private GameObject _UI023_AbilitySelectHero = null;
    private GameObject _UI024_AbilitySelectToMon = null;
    private GameObject _UI025_Hotel = null;
    private GameObject _UI026_SecretStoreList = null;
    private GameObject _UI027_UrgentMissionList = null;
    private GameObject _UI028_LevelUpPanel = null;

    private GameObject _UI029_Shop = null;
    private GameObject _UI030_NewLession = null;
    private GameObject _UI031_GameEndPage = null;

    [HideInInspector]
    public GameObject _UI3DCamera;
    [HideInInspector]
    public Camera _UI3DMapCamera;
    [HideInInspector]
    public GameObject _UIDialogue3DCamera;

    [HideInInspector]
    public GameObject _UI3DSlimeEatCamera;
    [HideInInspector]
    public Camera _UICamReward;

    [HideInInspector]
    public Camera _UICamAlert;
    [HideInInspector]
    public Camera _UICameraCom;

    // 地圖中心原點
    [HideInInspector]
    public GameObject _MapOriginPos;

    // 史萊姆走動的點
    [HideInInspector]
    public GameObject _SlimeMovePoints;

    /// <summary>
    /// Marker whose TweenPosition settings, rotation and scale are copied onto the title-screen
    /// monster in StartOpenMonster.
    /// </summary>
    private Transform _GameOpenMonPos;
    /// <summary>
    /// Model names under Models/Monster; StartOpenMonster picks one of these nine uniformly at
    /// random on each launch that skips the intro.
    /// </summary>
    private List<string> OpenMonsterIDs = new List<string>()
    {
        "monster_999",
        "monster_149",
        "monster_148",
        "monster_143",
        "monster_144",
        "monster_146",
        "monster_139",
        "monster_134",
        "monster_042"
    };

    #endregion

    // Save Data
    // 玩家身上物品
    public Dictionary<uint, PlayerBaseUnit> PlayerPack = new Dictionary<uint, PlayerBaseUnit>();

    // 玩家身上道具
    public Dictionary<uint, ItemUnit> ItemPack = new Dictionary<uint, ItemUnit>();

    // 救援箱精靈
    public Dictionary<uint, PlayerBaseUnit> CatchPack = new Dictionary<uint, PlayerBaseUnit>();

    // 玩家身上技能書
    public Dictionary<uint, NatureAbilityUnit> NaturePack = new Dictionary<uint, NatureAbilityUnit>();

    // 隊伍設置
    public List<List<uint>> Partys = new List<List<uint>>();

    // 燈光資料集合
    [HideInInspector]
    public List<Light> AllLightCollection = new List<Light>();

    /// <summary>
    /// TEAM_LIMIT teams of TEAM_MEMBER_COUNT members give TEAM_MEMBER_TOTAL slots. Save writes
    /// Partys into an array of TEAM_MEMBER_TOTAL entries and LoadItem cuts the saved array every
    /// TEAM_MEMBER_COUNT entries, so 3 times 5 must stay equal to 15 whenever any of these change.
    /// </summary>
    public const int TEAM_LIMIT = 3;
    public const int TEAM_MEMBER_COUNT = 5;
    public const int TEAM_MEMBER_TOTAL = 15;
    /// <summary>物品堆疊最大數量</summary>
    public const int ITEM_STACK_LINIT = 99;
    /// <summary>物品欄位最大數量</summary>
    public const int ITEM_PACK_LIMIT = 200;
    /// <summary>精靈欄位最大數量</summary>
    public const int PLAYER_PACK_LIMIT = 112;
    /// <summary>自然技能欄位最大數量</summary>
    public const int NATURESKILL_PACK_LIMIT = 200;
    /// <summary>救援箱欄位最大數量</summary>
    public const int PLAYER_CATCH_LIMIT = 200;
    /// <summary> 傳送陣標記面板起始可顯示數量</summary>
    public const int MAP_MARK_INIT_AMOUNT = 10;
    /// <summary> 傳送陣標記面板可顯示數量上限 </summary>
    public const int MAP_MARK_LIMIT = 50;

    [HideInInspector]
    public int NowPartyIndex = 0;

    [HideInInspector]
    public int WorldAreaID = 0;
    [HideInInspector]
    public int LocalAreaID = 0;

    /// <summary>
    /// Camp to fight in; StartBattleMainLoad reads it outside the skill-debug path to look up the
    /// camp and its map.
    /// </summary>
    [HideInInspector]
    public uint BattleCampID;
    [HideInInspector]
    public uint BattleCampTileID;
    [HideInInspector]
    public uint BattleStageID;
    // 是否是王戰
    [HideInInspector]
    public bool IsBossFight;

    /// <summary>
    /// Passed unchanged to BattleMain.CreateBattle on every path that starts a battle.
    /// </summary>
    [HideInInspector]
    public String BattleStageName = String.Empty;

    //====================================================================//

    [HideInInspector]
    public SortItem MonsterSortItem = SortItem.Lv;

    /// <summary>
    /// The field has the same name as its enum type; in expressions such as SortItem.UR C# resolves
    /// the name to the enum, so the assignments in Start set this field.
    /// </summary>
    [HideInInspector]
    public SortItem SortItem = SortItem.UR;

    [HideInInspector]
    public SortItem SortAbility = SortItem.UR;

    //====================================================================//

    /// <summary>
    /// 自然技能選擇畫面:精靈資料
    /// </summary>
    public PlayerBaseUnit NatureAbSelectMonBase;

    /// <summary>
    /// 自然技能選擇畫面:技能資料
    /// </summary>
    public NatureAbilityUnit NatureAbSelectAbBase;

    //====================================================================//
    //Local Map 
    [HideInInspector]
    public TweenPosition _MonPlaceTween;
    //====================================================================//

    //商店物品書 
    [HideInInspector]
    public List<ShopSlotData> ShopData = new List<ShopSlotData>();
    //====================================================================//

    //泥巴史萊姆 怪物
    [HideInInspector]
    public ushort TOWN_MAP_ID = 60052;
    public const int SLIME_HP_LIMIT = 10;

    /// <summary>
    /// Time left until the next energy point, recomputed each LateUpdate while energy is below the
    /// cap; a zero span makes GetRecoverPointTimer return an empty string.
    /// </summary>
    public TimeSpan RecoverTime = new TimeSpan();
    /// <summary>
    /// DateTime ticks are 100 ns, so 3,000,000,000 ticks are 300 seconds; every energy calculation
    /// divides tick differences by this value or adds it to the anchor.
    /// </summary>
    public const long RECOVER_ENERGY_TIME = 3000000000; //五分鐘
    [HideInInspector]
    public float EnergyCounter = 0f;
    [HideInInspector]
    public bool IsInGameLevelUp = false;

    /// <summary>
    /// Store refresh hours in ascending order. FindNextRefreshStoreDateTime and
    /// FindCurrentPreRefreshStoreDateTime both scan the list front to back and rely on that order.
    /// The next-refresh search also treats hour 23 as rolling over to tomorrow's first entry.
    /// </summary>
    [HideInInspector]
    private List<int> StoreRefreshTimeHour = new List<int>()
    {
        7, 12, 18,21,23
    };

    /// <summary>距離下次刷新的時間戳記 </summary>
    public DateTime StoreNextRefreshTimeCatch = new DateTime();

    /// <summary>商店資料 DB 最大筆數 </summary>
    public const int STORE_ROW_COUNT_LIMIT = 15;

    /// <summary>商店單次刷新數量 </summary>
    public const int STORE_SHOWITEM_COUNT = 6;

    public const int EVO_COUNT_LIMIT = 100;
    public const int MONSTER_STAR_VALUE = 5;
    public const int MONSTER_LEVEL_LIMIT = 100;
    /// <summary>
    /// Starts at MAP_MARK_LIMIT (50) and is reassigned in LoadMainSceneUI to 70, or back to 50,
    /// depending on the saved newest stage.
    /// </summary>
    [HideInInspector]
    public int PLAYER_MONSTER_LEVEL_LIMIT = MAP_MARK_LIMIT;

    /// <summary>
    /// 傳送陣 面板 戰力計算 上限
    /// </summary>
    public const int SLIME_BATTLEVALUE_LIMIT = 100;
    /// <summary>
    /// 傳送陣 面板 五色值 計算 上限
    /// </summary>
    public const int SLIME_MONELEMENT_LIMIT = 100;

    public const int ITEM_EMPTY_VALUE = 99;

    /// <summary>秘密商店持續時間 (現為兩小時)/// </summary>
    public const long SECRETSOTRE_LAST_TIME = 72000000000; //2Hour
    
    /// <summary>秘密商店刷新時間 (現為早上十一點 & 下午五點 & 晚上九點 )</summary>
    public List<int> SecretStoreRefreshTimeHour;

    [HideInInspector]
    public enum SlimeClassType
    {
        /// <summary>
        /// None is 0, so a default value means no class. The other values form three runs: eight
        /// attributes from 1 to 8, body sizes 9 to 11 and move types 12 and 13.
        /// </summary>
        None = 0,
        Attribute_0 = 1,
        Attribute_1 = 2,
        Attribute_2 = 3,
        Attribute_3 = 4,
        Attribute_4 = 5,
        Attribute_5 = 6,
        Attribute_6 = 7,
        Attribute_7 = 8,
        BodyType_S = 9,
        BodyType_M = 10,
        BodyType_L = 11,
        MoveType_Road = 12,
        MoveType_Fly = 13,

    }

    /// <summary>如果不能購買 教是該色彩//</summary>
    public static Color COLOR_FOR_DISABLE_BTN = new Color(0.6f, 0.43f, 0.43f);

    /// <summary>
    /// Channels are written as byte over 255, so this is (0, 1, 0), full green.
    /// </summary>
    public static Color COLOR_FOR_GREEN_BLOOD_LABEL = new Color(0f / 255f, 255f / 255f, 0f / 255f);

    public static Color COLOR_FOR_GENERAL = new Color(1f, 1f, 1f);

    // 玩家資料
    public static PlayerSaveData saveData;

    public const int TALENT_LEVEL_LIMIT = 5;

    [HideInInspector]
    public uint SlimePlaceTileInTown;


    //====================================================================//
    // 碰撞體Mesh 不要加Collider 直接使用Mesh
    [HideInInspector]
    public Mesh TileNormalMesh;
    /// <summary>
    /// Both tile meshes are taken in Start from hidden model instances through
    /// MeshFilter.sharedMesh, so no collider component is added for them.
    /// </summary>
    [HideInInspector]
    public Mesh TileTallMesh;

    //====================================================================//
    [HideInInspector]
    public int SlimeClickBaseMoney = 1;
    [HideInInspector]
    public long SlimeClickBaseSubtrackTime = 10000000;
    [HideInInspector]
    public int SlimeClickBaseGetGoldRate = 5;

    /// <summary>寶箱開啟基礎等待時間清單 由小到大排列</summary>
    public static List<long> TreasureWaitTime = new List<long>()
    {
        5000000000,
        10000000000,
        30000000000,
        50000000000,
        100000000000
    };
    //====================================================================//
    #region 排序 三欄位 字串管理
    /// <summary> UV 按鈕用字串 </summary>
    public const string SORT_RARITY_ICON_STR = "icons_filter_rarity";
    /// <summary> RU 按鈕用字串 </summary>
    public const string SORT_LV_ICON_STR = "icons_filter_lv";
    /// <summary> LR 按鈕用字串 </summary>
    public const string SORT_ATTRIBUTE_ICON_STR = "icons_filter_attributes";

    /// <summary> 技能排序 綠色技能物件字串 </summary>
    public const string SORT_SKILLGREEN_ICON_STR = "icon_skill_green";

    /// <summary> 技能排序 專武升級值物件字串 </summary>
    public const string SORT_PLUSVALUE_ICON_STR = "icons_upgrade";

    /// <summary> 技能排序 技能星等物件字串 </summary>
    public const string SORT_ID_ICON_STR = "No2";

    /// <summary> 按鈕一般圖片字串 </summary>
    public const string BTN_NORMAL_ICON_STR = "BTN_TURN";

    /// <summary> 按鈕灰色圖片字串 </summary>
    public const string BTN_GRAY_ICON_STR = "BTN_TURN2";

    /// <summary> 箭頭窗口打開字串 </summary>
    public const string ARROW_OPEN_STR = "btn_filter_down";

    /// <summary> 箭頭窗口關掉字串 </summary>
    public const string ARROW_CLOSE_STR = "btn_filter_up";

    /// <summary> 音樂圖標一般字串 </summary>
    public const string MUSIC_NORMAL_ICON_STR = "Main_setting_music_on";

    /// <summary> 音樂圖標灰色字串 </summary>
    public const string MUSIC_GARY_ICON_STR = "Main_setting_music_off";

    /// <summary> 音效圖標一般字串 </summary>
    public const string AUDIO_NORMAL_ICON_STR = "Main_setting_sound_on";

    /// <summary> 音效圖標灰色字串 </summary>
    public const string AUDIO_GARY_ICON_STR = "Main_setting_sound_off";

    /// <summary> 演出圖標一般字串 </summary>
    public const string PERFORMANCE_NORMAL_ICON_STR = "Main_setting_high";

    /// <summary> 演出圖標灰色字串 </summary>
    public const string PERFORMANCE_GARY_ICON_STR = "Main_setting_low";
    #endregion

    #region Start
    /// <summary>
    /// Unity calls every active object's Awake before any Start in the loaded scene, so Inst is set
    /// and saveData is loaded by the time Start here and in other components reads them.
    /// </summary>
    private void Awake()
    {
        // Assigned first so that anything later in Awake that goes through Inst already finds this
        // instance.
        Inst = this;


        // GameObject.Find returns only active objects, so every name looked up here must exist and
        // be active in the starting scene. The GetComponent calls on a missing result would throw
        // before the rest of Awake runs.
        _UIRoot = GameObject.Find("UI Root");
        _UI001_Login = GameObject.Find("UI001_Login");


        _UI3DCamera = GameObject.Find("UI3DCamera");
        _UI3DMapCamera = GameObject.Find("UI3DMapCamera").GetComponent<Camera>();

        _MapOriginPos = GameObject.Find("MapOriginPos");
        _UIDialogue3DCamera = GameObject.Find("UIDialogue3DCamera");
        _UI3DSlimeEatCamera = GameObject.Find("UI3DSlimeEatCamera");
        _UICameraCom = GameObject.Find("UICameraCom").GetComponent<Camera>();

        _UICamReward = GameObject.Find("UICamReward").GetComponent<Camera>();

        _UICamAlert = GameObject.Find("UICameraAlert").GetComponent<Camera>();

        _GameOpenMonPos = GameObject.Find("GameStartMonPos").transform;

        _MonPlaceTween = GameObject.Find("MonPlaceTween").GetComponent<TweenPosition>();
        
        // A name with a slash is searched as a hierarchy path, so Reward_Cube must be a child of
        // the object named GameMain.
        RewardFlyAnim = GameObject.Find("GameMain/Reward_Cube").GetComponent<Animator>();

        // The Light created here is replaced by the first Find result. AllLightCollection ends up
        // holding the three scene lights that OpenPerformerce and ClosePerformerce switch.
        Light _Llight = new Light();
        _Llight = GameObject.Find("llight_1").GetComponent<Light>();
        AllLightCollection.Add(_Llight);
        _Llight = GameObject.Find("llight_2").GetComponent<Light>();
        AllLightCollection.Add(_Llight);
        _Llight = GameObject.Find("llight_3").GetComponent<Light>();
        AllLightCollection.Add(_Llight);
        
        //===============================================

        _UI3DCamera.SetActive(false);
        // Cameras are turned off only after all Find calls, because Find cannot locate inactive
        // objects; the stored references remain usable while the objects are inactive.
        _UIDialogue3DCamera.SetActive(false);
        _UI3DMapCamera.gameObject.SetActive(false);
        _UICamReward.gameObject.SetActive(false);
        

        // 切換場景 不刪除的遊戲物件
        DontDestroyOnLoad(this.gameObject);
        // These objects survive the LoadSceneAsync and LoadLevelAsync calls below, which keeps the
        // panel, camera and marker references valid across the Main and Battle scenes.
        DontDestroyOnLoad(_UIRoot);
        DontDestroyOnLoad(_UI3DCamera);
        DontDestroyOnLoad(_UI3DMapCamera);
        DontDestroyOnLoad(_MapOriginPos);
        DontDestroyOnLoad(_UIDialogue3DCamera);
        DontDestroyOnLoad(_UI3DSlimeEatCamera);
        // Passing a component such as this TweenPosition, or one of the cameras, keeps the whole
        // GameObject hierarchy it sits on.
        DontDestroyOnLoad(_MonPlaceTween);
        DontDestroyOnLoad(_UICamReward);
        DontDestroyOnLoad(_UICamAlert);
        DontDestroyOnLoad(GameObject.Find("ParticleManager"));

        _SlimeMovePoints = GameObject.Find("SlimeMovePoints");

        DontDestroyOnLoad(_SlimeMovePoints);

        //===============================================
        LoadData();

        Application.runInBackground = true;//游戏窗口始终激活，不管游戏窗口时显示还是隐藏

        
    }

    /// <summary>
    /// Runs after Awake has loaded saveData. It derives the screen constants, extracts the tile
    /// meshes, resets the sorting defaults and the secret-store hours, then starts either the intro
    /// coroutine or the title-monster coroutine.
    /// </summary>
    void Start()
    {
        // Converting to float avoids integer division: 1920 / 1080 as ints would give 1 instead of
        // about 1.778.
        RESOLUTION_RATE = Convert.ToSingle(Screen.width) / Convert.ToSingle(Screen.height);
        SCREEN_FIX_HEIGHT = _UIRoot.GetComponent<UIRoot>().manualHeight;
        SCREEN_WIDTH = RESOLUTION_RATE * SCREEN_FIX_HEIGHT;
        SCREEN_WIDTH_HALF = SCREEN_WIDTH / 2f;
        SCREEN_HEIGHT_HALF = SCREEN_FIX_HEIGHT / 2f;
        //===============================================
        GameObject NormalCollider = GetModel("Others", "TileNormalCollider");
        // The instance exists only to supply its mesh, so it is hidden immediately. GetModel
        // returns null on a bad path, and this line would then throw.
        NormalCollider.SetActive(false);
        TileNormalMesh = NormalCollider.GetComponent<MeshFilter>().sharedMesh;

        GameObject TallCollider = GetModel("Others", "TileTallCollider");
        TallCollider.SetActive(false);
        TileTallMesh = TallCollider.GetComponent<MeshFilter>().sharedMesh;


        // 排序預設值
        SortItem = SortItem.UR;
        MonsterSortItem = SortItem.Lv;
        SortAbility = SortItem.UR;

        // Assigned here rather than at its declaration, so it is null for any code that reads it
        // before Start.
        SecretStoreRefreshTimeHour = new List<int>()
        {
            11, 17, 21
        };


        // A save that has already watched the intro skips straight to the random title monster;
        // otherwise the intro plays and OnOPEnd sets the flag.
        if (saveData.IsOPViewed == true)
        {
            StartCoroutine(StartOpenMonster());
        }
        else
        {
            StartCoroutine(StartOPView());
        }

        // Caps rendering at 60 fps and gives async loads, such as the panel and scene loads, high
        // background priority.
        Application.targetFrameRate = 60;
        Application.backgroundLoadingPriority = UnityEngine.ThreadPriority.High;
    }


    /// <summary>
    /// Plays the intro music, instantiates the intro prefab and hands OnOPEnd to its Director. The
    /// login click collider is disabled while the intro runs.
    /// </summary>
    IEnumerator StartOPView()
    {
        SoundManager.Inst.PlayMusic("Sound/Music/OP");

        GameObject OP = Instantiate(CommonFunction.LoadGameObject("OPED", "OP"));
        Director Dir = OP.GetComponentInChildren<Director>();
       
        // Unity's bool conversion is false when no Director is found. In that case the collider
        // stays enabled and OnOPEnd is never hooked up, so IsOPViewed stays false.
        if (Dir)
        {
             UI001_Login.Inst.ClickToStartColli.enabled = false;
             _UI3DSlimeEatCamera.SetActive(false);
           
            Dir.OnOPDirEnd = OnOPEnd;
        }
        else
        {
            print("OP的腳本丟了");
        }

        // Yields a single frame; the rest of the intro is driven by the Director callback.
        yield return null;
    }

    /// <summary>
    /// Called when the intro ends. The flag makes later launches take StartOpenMonster; it stays in
    /// memory until a later Save hands saveData to SaveLoadData.SaveData.
    /// </summary>
    private void OnOPEnd()
    {
        saveData.IsOPViewed = true;
        UI001_Login.Inst.ClickToStart();
    }

    /// <summary>
    /// Waits one second on the login screen, then spawns a random monster that plays its move
    /// animation along the marker's tween path.
    /// </summary>
    IEnumerator StartOpenMonster()
    {
        SoundManager.Inst.PlayMusic("Sound/Music/FirstOP");

        yield return new WaitForSeconds(1f);
        // If the player has already left the login state during the wait, no monster is spawned.
        if (Inst.gameState != GameState.Login)
            yield break;

        // Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
        // Count - 1, here 0 to 8.
        GameObject Mon = Inst.GetModel("Models/Monster", OpenMonsterIDs[UnityEngine.Random.Range(0, OpenMonsterIDs.Count)]);
        Mon.GetComponentInChildren<Animator>().Play("move");
        Mon.layer = 18;

        // The marker's TweenPosition is used as a template: from, to, style, duration and curve
        // are copied so the monster follows the authored path, and enabling the new tween starts
        // it.
        TweenPosition tween = Mon.AddComponent<TweenPosition>();
        TweenPosition MarkerTween = _GameOpenMonPos.GetComponent<TweenPosition>();
        tween.from = MarkerTween.from;
        tween.style = MarkerTween.style;
        tween.to = MarkerTween.to;
        tween.duration = MarkerTween.duration;
        tween.animationCurve = MarkerTween.animationCurve;
        tween.enabled = true;

        Mon.transform.rotation = _GameOpenMonPos.rotation;
        Mon.transform.localScale = _GameOpenMonPos.localScale;
    }


    #endregion

    #region 下載Unity連結預設

    /// <summary>
    /// 讀取玩家存檔
    /// </summary>
    public void LoadData()
    {
        // Replaces the static saveData. Awake calls this before Start, and before every other
        // method that reads saveData.
        saveData = SaveLoadData.LoadData();
        
    }

    /// <summary>
    /// Change Scene
    /// </summary>
    /// <param name="sceneName"></param>
    public void ChangeScene(string sceneName, EventDelegate.Callback evt = null)
    {
        // The callback is wrapped in an EventDelegate only when one is given, so LoadLevel can
        // skip it on null.
        if (evt != null)
        {
            StartCoroutine(LoadLevel(sceneName, new EventDelegate(evt)));
        }
        else
        {
            StartCoroutine(LoadLevel(sceneName));
        }
    }

    /// <summary>
    /// Async Load Scene
    /// </summary>
    /// <param name="sceneName"></param>
    /// <returns></returns>
    private IEnumerator LoadLevel(string sceneName, EventDelegate evnDelegate = null)
    {
        // Yielding the AsyncOperation resumes this coroutine once the scene has finished loading,
        // so the delegate runs in the new scene. EnterBattle relies on this to start BattleMain
        // only after Battle has loaded.
        async = SceneManager.LoadSceneAsync(sceneName);
        yield return async;

        if (evnDelegate != null)
        {
            evnDelegate.Execute();
        }
    }

    // Input's one-frame release is read once a frame, in Update.
    private void Update()
    {
        //===================================================
        //----------------------------滑鼠粒子
        if (UI002_Main.Inst != null)
        {
            // When the primary mouse button is released while the main panel singleton exists, a
            // pooled particle is placed at the ray origin, which is the point on the UI camera's
            // near plane under the pointer. A null result from the pool skips the effect.
            if (Input.GetMouseButtonUp(0))
            {
                FXMotion FXMo = ParticlePool.Inst.LoadParticle(9825);
                if (FXMo != null)
                {
                    Ray Myray = _UICameraCom.ScreenPointToRay(Input.mousePosition);
                    FXMo.transform.position = Myray.origin;
                    FXMo.gameObject.SetActive(true);
                }
            }
        }
    }

    #endregion

    #region WiFi
    public void StartSmartFoxServer()
    {
        // Each call builds a new NetworkManager from IPAdress and Port and starts it; the previous
        // manager reference, if any, is replaced.
        networkManager = new NetworkManager(IPAdress, Port);
        networkManager.StartSmartFox();
        IsStartConnection = true;
    }
    #endregion

    #region UI置換

    /// <summary>
    /// 按下遊戲開始 & OP結束時 進入遊戲
    /// </summary>
    public void DestroyUI(UIMember member)
    {
        // Only the login panel is handled; any other member value falls through and nothing is
        // destroyed.
        switch (member)
        {
            case UIMember.UI001_Login:
                Destroy(_UI001_Login);
                break;
        }
    }

    /// <summary>
    /// 進入遊戲
    /// </summary>
    public void EnterLobby()
    {
        // Setting the state to Main before loading means OnApplicationPause and OnApplicationQuit
        // save from this point on, since they skip only the Login state.
        UI000_Common.Inst.ShowLoading(true);
        Inst.gameState = GameState.Main;
        StartCoroutine(LoadMainSceneUI());
        return;


    }

    /// <summary>
    /// Builds the lobby. It rebuilds the packs from the save, instantiates every panel under
    /// _UIRoot one per frame, loads the Main scene, shows the main panel and optionally starts a
    /// debug battle. It then prepares store, treasure, energy, sound and shop data before marking
    /// the save data ready.
    /// </summary>
    IEnumerator LoadMainSceneUI()
    {
        // Runs before any panel is created, so panels that read the packs find them filled from
        // the save.
        LoadItem();
        // Each yield returns the new GameObject, which Unity treats as a wait of one frame, so the
        // panels are created one per frame. Because they sit under _UIRoot, which Awake marked
        // persistent, they survive the Main scene load below.
        yield return _UI002_Main = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI002_Main")); _UI002_Main.name = "UI002_Main";

        yield return _UI003_Battle = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI003_Battle")); _UI003_Battle.name = "UI003_Battle";

        yield return _UI004_BattleTeam = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI004_BattleTeam")); _UI004_BattleTeam.name = "UI004_BattleTeam";

        yield return _UI005_WorldMap = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI005_WorldMap")); _UI005_WorldMap.name = "UI005_WorldMap";

        yield return _UI006_LocalMap = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI006_LocalMap")); _UI006_LocalMap.name = "UI006_LocalMap";

        yield return _UI007_TeamEdit = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI007_TeamEdit")); _UI007_TeamEdit.name = "UI007_TeamEdit";

        yield return _UI008_MemberInfo = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI008_MemberInfo")); _UI008_MemberInfo.name = "UI008_MemberInfo";

        yield return _UI009_MemberDetials = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI009_MemberDetials")); _UI009_MemberDetials.name = "UI009_MemberDetials ";

        yield return _UI010_WorldBag = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI010_WorldBag")); _UI010_WorldBag.name = "UI010_WorldBag";

        yield return _UI012_EatMain = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI012_EatMain")); _UI012_EatMain.name = "UI012_EatMain";

        yield return _UI013_EatMaterialEdit = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI013_EatMaterialEdit")); _UI013_EatMaterialEdit.name = "UI013_EatMaterialEdit";

        yield return _UI014_LocalCamp = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI014_LocalCamp")); _UI014_LocalCamp.name = "UI014_LocalCamp";

        yield return _UI015_MissionList = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI015_MissionList")); _UI015_MissionList.name = "UI015_MissionList";

        yield return _UI017_Talent = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI017_Talent")); _UI017_Talent.name = "UI017_Talent";

        yield return _UI018_EatCatchMon = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI018_EatCatchMon")); _UI018_EatCatchMon.name = "UI018_EatCatchMon";

        yield return _UI019_EatChoseMon = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI019_EatChoseMon")); _UI019_EatChoseMon.name = "UI019_EatChoseMon";

        yield return _UI020_HeroShow = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI020_HeroShow")); _UI020_HeroShow.name = "UI020_HeroShow";

        yield return _UI021_TeleportMark = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI021_TeleportMark")); _UI021_TeleportMark.name = "UI021_TeleportMark";

        yield return _UI022_TeleportList = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI022_TeleportList")); _UI022_TeleportList.name = "UI022_TeleportList";

        yield return _UI023_AbilitySelectHero = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI023_AbilitySelectHero")); _UI023_AbilitySelectHero.name = "UI023_AbilitySelectHero";

        yield return _UI024_AbilitySelectToMon = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI024_AbilitySelectToMon")); _UI024_AbilitySelectToMon.name = "UI024_AbilitySelectToMon";

        yield return _UI025_Hotel = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI025_Hotel")); _UI025_Hotel.name = "UI025_Hotel";

        yield return _UI026_SecretStoreList = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI026_SecretStoreList")); _UI026_SecretStoreList.name = "UI026_SecretStoreList";

        yield return _UI027_UrgentMissionList = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI027_UrgentMissionList")); _UI027_UrgentMissionList.name = "UI027_UrgentMissionList";

        yield return _UI028_LevelUpPanel = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI028_LevelUpPanel")); _UI028_LevelUpPanel.name = "UI028_LevelUpPanel";

        yield return _UI029_Shop = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI029_Shop")); _UI029_Shop.name = "UI029_Shop";


        // The tutorial panel is created only while at least one tutorial flag is unset. Otherwise
        // _UI030_NewLession stays null, and ShowUI never touches it.
        if (CheckNewLessionIdEnd() == false)
        {
            yield return _UI030_NewLession = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI030_NewLession")); _UI030_NewLession.name = "UI030_NewLession";
            _UI030_NewLession.layer = 22;
        }

        yield return _UI031_GameEndPage = NGUITools.AddChild(_UIRoot, (GameObject)Resources.Load("UI/UI031_GameEndPage")); _UI031_GameEndPage.name = "UI031_GameEndPage";

        // Loading Main replaces the current scene, while the persistent root keeps the panels just
        // created.
        async = Application.LoadLevelAsync("Main");
        yield return async;

        _UI3DSlimeEatCamera.gameObject.SetActive(false);
        // Activates the main panel alone and calls its Open.
        ShowUI(UIMember.UI002_Main);

        UI000_Common.Inst.OpenAlphaMask();

        // 技能測試
        if (DrameniaDebug.Inst.SkillDebug == true)
        {
            // Skill-debug path: empties the player pack, builds a five-member test party in slot 0
            // and starts a battle through OnReady. The code after this block keeps running in the
            // same frame, because OnReady only starts the scene load as a coroutine.
            Inst.PlayerPack.Clear();

            PlayerBaseUnit unit;

            if (DrameniaDebug.Inst.SkillDebug == true)
            {
                unit = PlayerBaseUnit.CreatePlayer(DrameniaDebug.Inst.MonsterID);
                unit.Ability.Lv = 1;
                unit.Ability.currentExp = 0;
                unit.Ability.NartualSkill = DrameniaDebug.Inst.AbilityID;

                // An ID of 0 marks a failed lookup. The yield break ends the whole coroutine, so
                // the store, treasure, energy and shop setup below does not run.
                if (unit.ID == 0)
                {
                    print("技能測試填錯角色ID : " + DrameniaDebug.Inst.MonsterID);
                    yield break;
                }
            }
            else
            {
                unit = PlayerBaseUnit.CreatePlayer(10018); //固定音浪745
            }
            
                    
                    //亞爾凡斯12自然雙錘
                    PlayerBaseUnit Monster001 = PlayerBaseUnit.CreatePlayer(10001);
                    Monster001.Ability.EvoCount = 10;
                    Monster001.Ability.NartualSkill = 80033; // 取回
                    
                    
                    //地獄幽靈ALEX79自然旋風 
                    PlayerBaseUnit Monster002 = PlayerBaseUnit.CreatePlayer(10152);
                    Monster002.Ability.NartualSkill = 80033; // 取回

                    //小迷糊12火火爐般身軀(General)
                    PlayerBaseUnit Monster003 = PlayerBaseUnit.CreatePlayer(10149);
                    Monster003.Ability.NartualSkill = 80004; //火之低語
                    

                    //碧奧60沙塵武宏
                    PlayerBaseUnit Monster004 = PlayerBaseUnit.CreatePlayer(10156);
                    Monster004.Ability.NartualSkill = 80038; // 驚悚之力 这个我用来测试被动

                //====================================================================//

                // 編隊1
                Inst.Partys.Clear();

                // Three empty teams of five zero IDs are created first so that Partys has all
                // TEAM_LIMIT slots; then slot 0 is swapped for the test team.
                for (int i = 0; i < GameMain.TEAM_LIMIT; i++)
                {
                    List<uint> EmptyTeam = new List<uint>(new uint[GameMain.TEAM_MEMBER_COUNT]);
                    Inst.Partys.Add(EmptyTeam);
                }

                List<uint> TestTeam = new List<uint>();

                TestTeam.Add(unit.ID);
                TestTeam.Add(Monster001.ID);
                TestTeam.Add(Monster002.ID);
                TestTeam.Add(Monster003.ID);
                TestTeam.Add(Monster004.ID);
                Inst.Partys[0] = TestTeam;
                
                //====================================================================//
                Inst.BattleCampID = DrameniaDebug.Inst.StageID;
                // Points the saved party index at slot 0, which holds the test team.
                GameMain.saveData.NowPartyIndex = 0;

                Inst.OnReady();
            }
            
        // A save with no store flags gets storeCol times 15 false entries in both lists; for
        // example, 4 store rows give 60 each. RefreshStore indexes them by (store ID - 1) * 15 +
        // slot, so both lists must have this size before it runs, and the result is saved at once.
        if (saveData.StoreCommodityRecord.Count <= 0)
        {
            int storeCol = DataTableManager.GetStoreRowCount();

            for (int i = 0; i < storeCol; i++)
            {
                for (int x = 0; x < STORE_ROW_COUNT_LIMIT; x++)
                {
                    saveData.StoreCommodityRecord.Add(false);
                    saveData.StoreBuyRecord.Add(false);
                }
            }

            print("進行商店刷新 第一次進遊戲");
            RefreshStore();
            Save();
        }

        // 史萊姆寶箱使用視窗時才會倒數
        // 事實記錄 (打開寶箱起始/結束時間)
        // 第一次創建角色到遊戲  設定
        if (saveData.SlimeTreasureFinishTime == 0)
        {
            // First launch only. TreasureWaitTime[0] is 5,000,000,000 ticks, or 500 seconds, so
            // the box finishes 500 s from now. Its three break points fall at 25, 50 and 75
            // percent, which is 125, 250 and 375 s from now.
            var TimeNow = DateTime.Now.Ticks;
            saveData.SlimeTreasureFinishTime = TimeNow + TreasureWaitTime[0];
            saveData.SlimeTreasureStartTime = TimeNow;
            saveData.SlimeTreasureBrokeTime = new List<long>();
            saveData.SlimeTreasureBrokeTime.Add(TimeNow + (long)(TreasureWaitTime[0] * 0.25));
            saveData.SlimeTreasureBrokeTime.Add(TimeNow + (long)(TreasureWaitTime[0] * 0.5));
            saveData.SlimeTreasureBrokeTime.Add(TimeNow + (long)(TreasureWaitTime[0] * 0.75));
            saveData.SlimeTreasureRare = 0;
        }

        //============================================
        // The next refresh after the saved last roll: one that passed while the game was closed
        // rolls the stores when one is opened.
        StoreNextRefreshTimeCatch = FindNextRefreshStoreDateTime(new DateTime(saveData.StoreLastRefreshTime));
        // Raised before the offline-energy step. LateUpdate cannot run in between because no yield
        // separates them, so the first tick already sees the updated energy.
        IsGameSaveDataLoadComplete = true;
        //============================================

        if (saveData.Energy < saveData.EnergyLimitValue)
        {
            // Offline recovery, traced in seconds with one point per 300 s. Closed for 700 s gives
            // 2 whole points and 100 s left over. If the anchor was 250 s older than the save
            // time, 100 + 250 = 350 s yields one more point. The anchor then moves forward 900 s,
            // leaving the clock 50 s into the next point.
            var TimeTicksNow = DateTime.Now.Ticks;
            var TimeOffLine = TimeTicksNow - saveData.EnergyOffLineTime;
            
            // Integer division drops the remainder, which is carried into the next step as
            // TimeOffLineLeft.
            var TimeOffLinePoints = (int)(TimeOffLine / RECOVER_ENERGY_TIME);
            saveData.Energy += TimeOffLinePoints;

            var TimeOffLineLeft = TimeOffLine - (TimeOffLinePoints * RECOVER_ENERGY_TIME);
            
            // Time that had already accrued toward the next point when the game was saved:
            // EnergyOffLineTime is written by Save, and EnergyLessPointTime is the point anchor.
            var PerTimeLeft = saveData.EnergyOffLineTime - saveData.EnergyLessPointTime;

            var PerRecoverTime = (int)((TimeOffLineLeft + PerTimeLeft) / RECOVER_ENERGY_TIME);
            saveData.Energy += PerRecoverTime;
            
            // The anchor moves by exactly the time consumed by the awarded points, so partial
            // progress toward the next point is kept for LateUpdate.
            saveData.EnergyLessPointTime += (TimeOffLinePoints * RECOVER_ENERGY_TIME) + (PerRecoverTime * RECOVER_ENERGY_TIME);

            // At or above the cap the points stop at EnergyLimitValue and the anchor is reset to 0.
            if (saveData.Energy >= saveData.EnergyLimitValue)
            {
                saveData.Energy = saveData.EnergyLimitValue;
                saveData.EnergyLessPointTime = 0;
            }
        }

        // The save stores on/off states while the sound manager takes a mute flag, hence the
        // negation.
        SoundManager.Inst.MuteMusic(!saveData.MusicState);
        SoundManager.Inst.MuteAudio(!saveData.AudioState);

        // When the saved newest stage ID is above the ID of the table's last stage, the monster
        // level cap becomes 70; otherwise it returns to MAP_MARK_LIMIT, which is 50.
        if (DataTableManager.GetLastStage().ID< saveData.NewestStageID)
        {
            PLAYER_MONSTER_LEVEL_LIMIT = 70;
        }
        else
        {
            PLAYER_MONSTER_LEVEL_LIMIT = MAP_MARK_LIMIT;
        }

       
        //============================================
        InitShopItemData();

        // The atlases are read from the UI026 and UI019 panel singletons instantiated earlier in
        // this coroutine.
        UIAtlas_HeadIcon = UI026_SecretStoreList.Inst.HeadIconUIAtlas;
        UIAtlas_AbilitySkill = UI019_EatChoseMon.Inst.AbilitySkillUIAtlas;
        UIAtlas_ItemIcon = UI026_SecretStoreList.Inst.ItemIconUIAtlas;

        // Stamps the running application version into the save on each lobby load.
        saveData.Version = Application.version;
        //============================================
        print("開始遊戲");
    }

    /// <summary>
    /// True only when all fifteen tutorial flags are set; any one still false keeps the tutorial
    /// panel in the lobby.
    /// </summary>
    private bool CheckNewLessionIdEnd()
    {
        if (saveData.NewTeachIsOvered_1 && saveData.NewTeachIsOvered_2 && saveData.NewTeachIsOvered_3 &&
             saveData.NewTeachIsOvered_4 && saveData.NewTeachIsOvered_5 && saveData.NewTeachIsOvered_5_1 && saveData.NewTeachIsOvered_6 &&
             saveData.NewTeachIsOvered_7 && saveData.NewTeachIsOvered_7_1 && saveData.NewTeachIsOvered_7_2 && saveData.NewTeachIsOvered_7_3 &&
             saveData.NewTeachIsOvered_8 && saveData.NewTeachIsOvered_9 && saveData.NewTeachIsOvered_9_1 && saveData.NewTeachIsOvered_9_2)
            return true;
        else
            return false;
    }

    /// <summary>
    /// 商店頁面顯示資料設定
    /// </summary>
    private void InitShopItemData()
    {
        // Builds the six fixed shop entries in slot order 0 to 5, each tied to an IAP product
        // constant and a string-table name. Count is display text; the last entry takes it from
        // the string table. The entries are appended without clearing ShopData, so each call adds
        // six more.
        ShopSlotData One = new ShopSlotData();
        One.ProductID = IAPManager.PRODUCT_StoreGold50;
        One.SlotType = 0;
        One.NameID = 50280;
        One.BuyType = 1;
        One.Count = "X50";

        ShopSlotData Two = new ShopSlotData();
        Two.ProductID = IAPManager.PRODUCT_StoreGold500;
        Two.SlotType = 1;
        Two.NameID = 50281;
        Two.BuyType = 1;
        Two.Count = "X500";

        ShopSlotData Three = new ShopSlotData();
        Three.ProductID = IAPManager.PRODUCT_StoreGold2500;
        Three.SlotType = 2;
        Three.NameID = 50282;
        Three.BuyType = 1;
        Three.Count = "X2500";

        ShopSlotData Four = new ShopSlotData();
        Four.ProductID = IAPManager.PRODUCT_StoreCoin50000;
        Four.SlotType = 3;
        Four.NameID = 50283;
        Four.BuyType = 0;
        Four.Count = "X50000";

        ShopSlotData Five = new ShopSlotData();
        Five.ProductID = IAPManager.PRODUCT_StoreCoin500000;
        Five.SlotType = 4;
        Five.NameID = 50284;
        Five.BuyType = 0;
        Five.Count = "X500000";

        ShopSlotData Six = new ShopSlotData();
        Six.ProductID = IAPManager.PRODUCT_StoreRecover;
        Six.SlotType = 5;
        Six.NameID = 50115;
        Six.BuyType = 2;
        Six.Count = DataTableManager.GetTableString(50116); // 購買次數


        Inst.ShopData.Add(One);
        Inst.ShopData.Add(Two);
        Inst.ShopData.Add(Three);
        Inst.ShopData.Add(Four);
        Inst.ShopData.Add(Five);
        Inst.ShopData.Add(Six);

    }
    #endregion

    #region Update 

    /// <summary>
    /// Per-frame timers: grants energy points as they come due, and clears the item and ad buffs
    /// once their end tick has passed.
    /// </summary>
    private void LateUpdate()
    {
        if (saveData.Energy < saveData.EnergyLimitValue && IsGameSaveDataLoadComplete)
        {
            // Time when the next point is due: the anchor plus one 300 s interval. TicksLeft is
            // passed straight to TimeSpan.
            long NextPointTime = saveData.EnergyLessPointTime + RECOVER_ENERGY_TIME;
            long TicksLeft = NextPointTime - System.DateTime.Now.Ticks;
            RecoverTime = new TimeSpan(TicksLeft);
            // A negative gap means the due time has passed, so one point is granted and the anchor
            // advances 300 s. When several intervals have elapsed, one point is granted per frame
            // until the anchor catches up or the cap is reached.
            if (TicksLeft < 0)
            {
                saveData.EnergyLessPointTime += RECOVER_ENERGY_TIME;
                saveData.Energy += 1;
                if (saveData.Energy >= saveData.EnergyLimitValue)
                    RecoverTime = new TimeSpan(0);
            }
        }
        //============================================
        // 刷新物品Buff
        if (saveData.UseItemID != 0)
        {
            // Remaining ticks of the active item buff. At zero or below, both the ID and the end
            // tick are reset, which stops this check on later frames.
            long Second = saveData.UseItemEndTime - DateTime.Now.Ticks;
            if (Second <= 0)
            {
                saveData.UseItemID = 0;
                saveData.UseItemEndTime = 0;
            }
        }

        // 刷新影片Buff
        if (saveData.UseAdBuff == true)
        {
            // Same expiry rule for the ad buff, keyed on the flag instead of an item ID.
            long Second = saveData.UseAdBuffEndTime - DateTime.Now.Ticks;
            if (Second <= 0)
            {
                saveData.UseAdBuff = false;
                saveData.UseAdBuffEndTime = 0;
            }
        }
    }

    /// <summary>
    /// Empty while no timer applies. Otherwise it shows minutes and seconds with the seconds not
    /// padded, so 4 min 5 s shows as 4 : 5, and whole hours are not shown.
    /// </summary>
    public string GetRecoverPointTimer()
    {
        if (RecoverTime.Ticks == 0)
        {
            return string.Empty;
        }

        return RecoverTime.Minutes.ToString() + " : " + RecoverTime.Seconds;
    }
    #endregion

    #region 商店刷新

    /// <summary>
    /// 找出離現在時間最近的刷新時間
    /// </summary>
    /// <param name="Now"></param>
    /// <returns></returns>
    public DateTime FindNextRefreshStoreDateTime(DateTime Now)
    {
        // Scans the ascending hour list for the first entry later than the given hour; hour 23
        // instead goes to tomorrow's first hour. With 7, 12, 18, 21, 23: 10:30 gives today 12:00,
        // 22:10 gives today 23:00, 03:00 gives today 07:00 and 23:15 gives tomorrow 07:00. With
        // this list every hour from 0 to 23 reaches a break, so the default DateTime is not
        // returned.
        DateTime RefreshDateTime = new DateTime();

        for (int i = 0; i < StoreRefreshTimeHour.Count; i++)
        {
            //----------------------------
            //若現在時間小於某個預設刷新時間 則下個刷新時間為該時間
            if (Now.Hour < StoreRefreshTimeHour[i])
            {
                //若該預設值為最後一個 且现在時間 小於該預設時間 則下次的刷新時間變為隔天的預設刷新清單第一個時間
                if ((i + 1) > StoreRefreshTimeHour.Count)
                {
                    RefreshDateTime = new DateTime(Now.Year, Now.Month, Now.Day, StoreRefreshTimeHour[0], 0, 0);
                }
                //若該預設刷新值不是最後一個時間 則為目前預設值
                else
                {
                    RefreshDateTime = new DateTime(Now.Year, Now.Month, Now.Day, StoreRefreshTimeHour[i], 0, 0);
                }
                break;
            }
            else if (Now.Hour == 23)
            {
                DateTime Tomorrow = Now.AddDays(1);
                RefreshDateTime = new DateTime(Tomorrow.Year, Tomorrow.Month, Tomorrow.Day, StoreRefreshTimeHour[0], 0, 0);
                break;
            }

        }

        return RefreshDateTime;
    }

    /// <summary>
    /// 找出在此時間的起始刷新時間
    /// </summary>
    /// <param name="Now"></param>
    /// <returns></returns>
    public DateTime FindCurrentPreRefreshStoreDateTime(DateTime Now)
    {
        // Finds the start of the refresh window that contains the given time, which is the last
        // listed hour not after it. With 7, 12, 18, 21, 23: 10:30 gives today 07:00, 12:40 gives
        // today 12:00 and 23:10 gives today 23:00. 05:00, before the first entry, gives yesterday
        // 23:00.
        DateTime RefreshDateTime = new DateTime();

        for (int i = 0; i < StoreRefreshTimeHour.Count; i++)
        {
            //若時間清單的現在刷新小時要比 現在目前的小進位 且為第0號時
            //則現在刷新小時為前一天的 時間清單終點  如果不是第0號 則直接是刷新後的預設值
            if (StoreRefreshTimeHour[i] > Now.Hour)
            {
                if (i == 0)
                {
                    DateTime Yesterday = Now.AddDays(-1);
                    RefreshDateTime = new DateTime(Yesterday.Year, Yesterday.Month, Yesterday.Day, StoreRefreshTimeHour[StoreRefreshTimeHour.Count - 1], 0, 0);
                }
                else
                {
                    RefreshDateTime = new DateTime(Now.Year, Now.Month, Now.Day, StoreRefreshTimeHour[(i - 1)], 0, 0);
                }

                break;
            }
            //若時間清單的現在刷新小時要比 現在目前的一樣大 則
            //則現在刷新小時為目前時間
            else if (StoreRefreshTimeHour[i] == Now.Hour)
            {
                RefreshDateTime = new DateTime(Now.Year, Now.Month, Now.Day, StoreRefreshTimeHour[(i)], 0, 0);
                break;
            }
        }

        return RefreshDateTime;

    }

    /// <summary>
    /// 迷域商店刷新 
    ///  1.功能刷新 2.下一次刷新時間 3.目前的刷新時間 4.領取商店 5.購買則扣款 
    /// </summary>
    public void RefreshStore()
    {
        print("進行商品刷新 !!!!");
        //====================================================

        for (int i = 0; i < saveData.StoreCommodityRecord.Count; i++)
        {
            // Every slot of every store is reset before the new roll, so StoreBuyRecord must be at
            // least as long as StoreCommodityRecord.
            saveData.StoreCommodityRecord[i] = false;
            saveData.StoreBuyRecord[i] = false;
        }

        // Store IDs run from 1 to the row count, matching the 1-based loop below.
        int storeCol = DataTableManager.GetStoreRowCount();

        for (int i = 1; i <= storeCol; i++)
        {
            StoreData storeData = DataTableManager.GetStoreData((uint)i);
            List<string> forSaleSeedsStr = storeData.GetCommodityStr();
            // First flag of this store in the shared lists: store ID 3 starts at (3 - 1) * 15 = 30
            // and owns entries 30 to 44.
            int forSaleSeedIndex = ((storeData.ID - 1) * STORE_ROW_COUNT_LIMIT);
            List<byte> forSaleSeedWeight = new List<byte>();
            List<int> forSaleSeed = new List<int>();

            // 每回最多15筆 將其字串切割出來後轉為登錄出現機率的值到List
            for (int j = 0; j < STORE_ROW_COUNT_LIMIT; j++)
            {
                // Each commodity string is comma separated, and its third field is the weight,
                // parsed as a byte from 0 to 255. For this loop to succeed, the store needs at
                // least 15 such strings, each with three fields or more.
                var Seed = forSaleSeedsStr[j].Split(',');
                byte weight = System.Convert.ToByte(Seed[2]);
                forSaleSeedWeight.Add(weight);
            }

            // 隨機挑選出商店六個物品
            for (int x = 0; x < STORE_SHOWITEM_COUNT; x++)
            {
                int weightSum = 0; // 如果隨機到0 就是打底數值0-255
                // Recomputed for each of the six draws, because a picked slot's weight is zeroed.
                int totalLimit = 0;

                for (int y = 0; y < forSaleSeedWeight.Count; y++)
                {
                    totalLimit += forSaleSeedWeight[y];
                }

                // Weighted roll. The int overload of Random.Range excludes the upper bound, so
                // choseSeek lies in 1..totalLimit. The first slot whose running sum reaches
                // choseSeek is picked.
                int choseSeek = UnityEngine.Random.Range(1, totalLimit + 1);

                // Example with weights 10, 0, 30: the total is 40, and a roll of 25 sees running
                // sums 10, 10, 40 and picks slot 2. If every remaining weight is 0, Range(1, 1)
                // returns 1, no sum reaches it and that draw adds nothing. A store with fewer than
                // six positive weights therefore shows fewer items.
                for (int z = 0; z < forSaleSeedWeight.Count; z++)
                {
                    weightSum += forSaleSeedWeight[z];

                    if (weightSum >= choseSeek)
                    {
                        forSaleSeed.Add(z);
                        // Zeroing the picked weight removes it from later draws, so the six items
                        // of one store are distinct.
                        forSaleSeedWeight[z] = 0;
                        break;
                    }
                }
            }

            //------------------------

            for (int x = 0; x < forSaleSeed.Count; x++)
            {
                // Marks each picked slot at the store's base index plus the slot number.
                saveData.StoreCommodityRecord[forSaleSeedIndex + forSaleSeed[x]] = true;
            }
        }
        // ==========================================
        var nowTime = System.DateTime.Now;
        // The stored last refresh is the start of the current window, not the moment of the roll:
        // a roll at 10:30 stores today 07:00 and schedules the next refresh for 12:00.
        saveData.StoreLastRefreshTime = (FindCurrentPreRefreshStoreDateTime(nowTime).Ticks);
        Inst.StoreNextRefreshTimeCatch = FindNextRefreshStoreDateTime(nowTime);

        // An open map store with data is closed and rebuilt so it shows the new stock; otherwise
        // only a message is printed.
        if (UI000_Common.Inst.GetMapStore().activeSelf && UI000_Common.Inst.CurrentStoreData != null)
        {
            UI000_Common.Inst.CloseMapStore();
            UI000_Common.Inst.RefreshMapStore();
        }
        else
        {
            print("重整商店時 CurrentStoreData = null . or Store : " + UI000_Common.Inst.GetMapStore().activeSelf);
        }
    }
    #endregion

    #region 物品讀取需要資料
    /// <summary>
    /// Rebuilds the four pack dictionaries and the party lists from the save arrays. Dictionary.Add
    /// throws on a repeated key, so each array must hold unique Uid, ID or UID values.
    /// </summary>
    private void LoadItem()
    {
        //============================================================

        ItemPack.Clear();
        ItemData _ItemData;
        for (int i = 0; i < saveData.ItemAB.Length; i++)
        {
            _ItemData = DataTableManager.GetItemData(saveData.ItemAB[i].ID);
            ItemPack.Add(saveData.ItemAB[i].Uid, new ItemUnit(_ItemData, saveData.ItemAB[i]));
        }

        NaturePack.Clear();
        SkillData _SkillData;
        for (int i = 0; i < saveData.PlayerNatureAB.Length; i++)
        {
            _SkillData = DataTableManager.GetSkillData(saveData.PlayerNatureAB[i].ID);
            NaturePack.Add(saveData.PlayerNatureAB[i].Uid, new NatureAbilityUnit(_SkillData, saveData.PlayerNatureAB[i]));
        }

        PlayerPack.Clear();
        for (int i = 0; i < saveData.PlayerAB.Length; i++)
        {
            // Owned monsters are keyed by ID here, while captured ones below are keyed by UID.
            PlayerPack.Add(saveData.PlayerAB[i].ID, new PlayerBaseUnit(saveData.PlayerAB[i]));
        }

        CatchPack.Clear();
        for (int i = 0; i < saveData.CatchPlayerAB.Length; i++)
        {
            CatchPack.Add(saveData.CatchPlayerAB[i].UID, new PlayerBaseUnit(saveData.CatchPlayerAB[i]));
        }

        Partys.Clear();
        List<uint> TeamList = new List<uint>();
        for (int i = 0; i < saveData.Partys.Length; i++)
        {
            // A new team starts at every multiple of TEAM_MEMBER_COUNT, so entries 0-4 form team
            // 0, 5-9 team 1 and 10-14 team 2. A length that is not a multiple of 5 leaves the last
            // team short.
            if (i % TEAM_MEMBER_COUNT == 0)
            {
                TeamList = new List<uint>();
                Partys.Add(TeamList);
            }

            TeamList.Add(saveData.Partys[i]);
        }

    }
    #endregion

    #region 回到大廳

    /// <summary>
    /// Shows the loading screen, then reloads Main and shows the main panel before hiding the
    /// loading screen.
    /// </summary>
    public void GotoLobby()
    {
        UI000_Common.Inst.ShowLoading(true);
        StartCoroutine(GotoMainSceneUI());
    }

    IEnumerator GotoMainSceneUI()
    {
        yield return new WaitForSeconds(0.1f);
        async = Application.LoadLevelAsync("Main");
        yield return async;

        ShowUI(UIMember.UI002_Main);

        UI000_Common.Inst.ShowLoading(false);

        UI000_Common.Inst.OpenAlphaMask();
    }

    /// <summary>
    /// Music switches immediately, before the coroutine has loaded Main, while the camp panel
    /// appears only after the load and a further second.
    /// </summary>
    public void GotoLocalMap()
    {
        StartCoroutine(GotoLocalMapSceneUI());
        //====================================
        SoundManager.Inst.MuteMusic(!GameMain.saveData.MusicState);
        SoundManager.Inst.PlayMusic("Sound/Music/Main");
    }

    IEnumerator GotoLocalMapSceneUI()
    {
        async = Application.LoadLevelAsync("Main");
        yield return async;

        yield return new WaitForSeconds(1f);
        ShowUI(UIMember.UI014_LocalCamp);
    }

    #endregion

    #region 關閉所有UI


    /// <summary>
    /// Every listed panel is set active exactly when it matches member, so at most one of them
    /// stays on. The member info, member details, EatChoseMon, level-up and tutorial panels are not
    /// touched here and keep their state.
    /// </summary>
    public void ShowUI(UIMember member)
    {
        _UI002_Main.SetActive(member == UIMember.UI002_Main);
        _UI003_Battle.SetActive(member == UIMember.UI003_Battle);
        _UI004_BattleTeam.SetActive(member == UIMember.UI004_BattleTeam);
        _UI005_WorldMap.SetActive(member == UIMember.UI005_WorldMap);
        _UI006_LocalMap.SetActive(member == UIMember.UI006_LocalMap);
        _UI007_TeamEdit.SetActive(member == UIMember.UI007_TeamEdit);
        _UI010_WorldBag.SetActive(member == UIMember.UI010_WorldBag);
        _UI012_EatMain.SetActive(member == UIMember.UI012_EatMain);
        _UI013_EatMaterialEdit.SetActive(member == UIMember.UI013_EatMaterialEdit);
        _UI014_LocalCamp.SetActive(member == UIMember.UI014_LocalCamp);
        _UI017_Talent.SetActive(member == UIMember.UI017_Talent);
        _UI018_EatCatchMon.SetActive(member == UIMember.UI018_EatCatchMon);
        _UI020_HeroShow.SetActive(member == UIMember.UI020_HeroShow);
        _UI021_TeleportMark.SetActive(member == UIMember.UI021_TeleportMark);
        _UI022_TeleportList.SetActive(member == UIMember.UI022_TeleportList);
        _UI023_AbilitySelectHero.SetActive(member == UIMember.UI023_AbilitySelectHero);
        _UI024_AbilitySelectToMon.SetActive(member == UIMember.UI024_AbilitySelectToMon);
        _UI025_Hotel.SetActive(member == UIMember.UI025_Hotel);
        _UI026_SecretStoreList.SetActive(member == UIMember.UI026_SecretStoreList);
        _UI027_UrgentMissionList.SetActive(member == UIMember.UI027_UrgentMissionList);
        _UI029_Shop.SetActive(member == UIMember.UI029_Shop);
        _UI031_GameEndPage.SetActive(member == UIMember.UI031_GameEndPage);

        // 剛開啟UI更新  例如 : 打開後才會去刷新進來前的Pack
        switch (member)
        {
            // Only these panels get an Open call; the battle, teleport, hotel, secret store and
            // urgent mission panels are shown without one.
            case UIMember.UI002_Main:
                UI002_Main.Inst.Open();
                break;
            case UIMember.UI004_BattleTeam:
                UI004_BattleTeam.Inst.Open();
                break;
            case UIMember.UI005_WorldMap:
                UI005_WorldMap.Inst.Open();
                break;
            case UIMember.UI006_LocalMap:
                UI006_LocalMap.Inst.Open();
                break;
            case UIMember.UI007_TeamEdit:
                UI007_TeamEdit.Inst.Open();
                break;
            case UIMember.UI010_WorldBag:
                UI010_WorldBag.Inst.Open();
                break;
            case UIMember.UI012_EatMain:
                UI012_EatMain.Inst.Open();
                break;
            case UIMember.UI013_EatMaterialEdit:
                UI013_EatMaterialEdit.Inst.Open();
                break;
            case UIMember.UI014_LocalCamp:
                UI014_LocalCamp.Inst.Open();
                break;
            case UIMember.UI017_Talent:
                UI017_Talent.Inst.Open();
                break;
            case UIMember.UI018_EatCatchMon:
                UI018_EatCatchMon.Inst.Open();
                break;
            case UIMember.UI020_HeroShow:
                UI020_HeroShow.Inst.Open();
                break;

            case UIMember.UI023_AbilitySelectHero:
                UI023_AbilitySelectHero.Inst.Open();
                break;
            case UIMember.UI024_AbilitySelectToMon:
                UI024_AbilitySelectToMon.Inst.Open();
                break;
            case UIMember.UI029_Shop:
                UI029_Shop.Inst.Open();
                break;
            case UIMember.UI031_GameEndPage:
                UI031_GameEndPage.Inst.Open();
                break;
        }

        // Runs on every panel switch and frees assets that nothing in the scene references any
        // more.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Unity's bool check skips null or already destroyed textures. Otherwise the texture is
    /// destroyed and unloaded, and a sweep for unused assets follows.
    /// </summary>
    public void UnLoadAssetsTesture2D(Texture Texture)
    {
        if (Texture)
        {
            GameObject.Destroy(Texture);
            Resources.UnloadAsset(Texture);
            Resources.UnloadUnusedAssets();
        }
    }
    #endregion

    #region 戰鬥準備與開始
    /// <summary>
    /// Entry point for starting a battle; it only forwards to EnterBattle.
    /// </summary>
    public void OnReady()
    {
        EnterBattle();
    }

    public void EnterBattle()
    {
        print("開始change sence");
        // ChangeScene only starts the load, so the battle panel is shown at once, before Battle
        // has loaded; EnterBattleFinish runs once the load completes.
        Inst.ChangeScene("Battle", EnterBattleFinish);
        Inst.ShowUI(UIMember.UI003_Battle);
    }

    void EnterBattleFinish()
    {
        print("結束change sence");
        StartCoroutine(StartBattleMainLoad());
    }

    IEnumerator StartBattleMainLoad()
    {
        GameObject Go = Resources.Load("Map/BattleMain") as GameObject;
        // Yielding the new instance waits one frame before BattleMain.Inst is used below.
        yield return Instantiate(Go);

        // 需要把不必要的提早關掉
        _UI3DMapCamera.gameObject.SetActive(false);

        // Fallback camp and map IDs, used when a lookup below does not supply one.
        uint LastBattleCampID = 88001;
        uint LastMapID = 6001;
        if (DrameniaDebug.Inst.SkillDebug == true)
        {
            CampData cData = DataTableManager.GetCampData(DrameniaDebug.Inst.StageID);
            // In the debug path an ID of 0 marks a missing table row. With no camp, the debug map
            // is used with the fallback camp ID; with neither a camp nor a map, only a message is
            // printed.
            if(cData.ID == 0)
            {
                MapData mData = DataTableManager.GetMapData(DrameniaDebug.Inst.MapID);

                if (mData.ID == 0)
                {
                    print("沒填寫關卡 & 地圖");
                }
                else
                {
                    BattleMain.Inst.CreateBattle(LastBattleCampID, DrameniaDebug.Inst.MapID, Inst.BattleStageName);
                }
            }
        else
            {
                LastBattleCampID = DrameniaDebug.Inst.StageID;
                cData = DataTableManager.GetCampData(DrameniaDebug.Inst.StageID);
                LastMapID = StageData.GetMapID(cData.MapID);
                BattleMain.Inst.CreateBattle(LastBattleCampID, LastMapID, Inst.BattleStageName);
            }
        }
        else
        {
            LastBattleCampID = BattleCampID;
            CampData cData = DataTableManager.GetCampData(LastBattleCampID);
            // When the camp lookup returns null, the fallback map ID is kept so that the map
            // lookup still runs. The checks below then print which lookup failed, and no battle is
            // created.
            LastMapID = cData != null ? StageData.GetMapID(cData.MapID) : LastMapID;
            MapData mData = DataTableManager.GetMapData(LastMapID);

            if (cData == null)
            {
                print("戰鬥ID有錯 " + LastBattleCampID);
            }
            else if (mData == null)
            {
                print("地圖有錯 ID : " + LastMapID);
            }
            else
            {
                BattleMain.Inst.CreateBattle(LastBattleCampID, LastMapID, Inst.BattleStageName);
            }
        }
    }
    #endregion

    #region 存檔
    /// <summary>
    /// Writes the in-memory packs back into fresh save arrays in dictionary enumeration order,
    /// flattens the parties, stamps the offline time and hands saveData to SaveLoadData. Nothing
    /// happens while saveData is null.
    /// </summary>
    public void Save()
    {
        if (saveData != null)
        {
            //===============================================          
            //============================================
            // 物品
            saveData.ItemAB = new ItemAbility[ItemPack.Count];

            int itemIndex = 0;
            foreach (ItemUnit item in ItemPack.Values)
            {
                saveData.ItemAB[itemIndex] = item.Abilty;
                itemIndex++;
            }

            //============================================
            // 精靈
            saveData.PlayerAB = new PlayerAbility[PlayerPack.Count];

            int playerIndex = 0;
            foreach (PlayerBaseUnit item in PlayerPack.Values)
            {
                saveData.PlayerAB[playerIndex] = item.Ability;
                playerIndex++;
            }

            //============================================
            // 救援箱精靈
            saveData.CatchPlayerAB = new PlayerAbility[CatchPack.Count];

            int catchIndex = 0;
            foreach (PlayerBaseUnit item in CatchPack.Values)
            {
                saveData.CatchPlayerAB[catchIndex] = item.Ability;
                catchIndex++;
            }

            //============================================
            // 技能書
            saveData.PlayerNatureAB = new NatureAbilityAB[NaturePack.Count];

            int natureIndex = 0;
            foreach (NatureAbilityUnit item in NaturePack.Values)
            {
                saveData.PlayerNatureAB[natureIndex] = item.Ability;
                natureIndex++;
            }
            //============================================
            // 隊伍
            saveData.Partys = new uint[TEAM_MEMBER_TOTAL];

            int partyIndex = 0;
            // Parties are flattened team by team into the fixed 15-entry array. Their total member
            // count must not exceed TEAM_MEMBER_TOTAL, and fewer members leave trailing zeros.
            for (int i = 0; i < Partys.Count; i++)
            {
                List<uint> party = Partys[i];

                for (int x = 0; x < party.Count; x++)
                {
                    saveData.Partys[partyIndex] = party[x];
                    partyIndex++;
                }
            }
            //============================================
            saveData.EnergyOffLineTime = DateTime.Now.Ticks;
            // The EnergyOffLineTime stamped just above is what LoadMainSceneUI subtracts from the
            // clock on the next launch to award offline energy.
            SaveLoadData.SaveData(saveData);
        }
    }
    #endregion

    #region 道具數值計算

    /// <summary>
    /// 道具包符包未滿
    /// </summary>
    public bool CheckItemPackFull()
    {
        // Full means the count has reached the limit, 200 here; the three checks below follow the
        // same rule with their own limits.
        if (Inst.ItemPack.Count >= ITEM_PACK_LIMIT)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 精靈包符包未滿
    /// </summary>
    public bool CheckPlayerPackFull()
    {
        if (PlayerPack.Count >= PLAYER_PACK_LIMIT)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 捕獲怪物是否滿了
    /// </summary>
    public bool CheckPlayerCatchFull()
    {
        if (CatchPack.Count >= PLAYER_CATCH_LIMIT)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 技能(自然技能)欄位是否滿了
    /// </summary>
    public bool CheckNatureSkillPackFull()
    {
        if (Inst.NaturePack.Count >= NATURESKILL_PACK_LIMIT)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Adds experience across as many levels as it covers. Level n costs n * 50 points, and
    /// LevelPercent is the fraction of the current level already done. For level 3 at 0.4 plus 200,
    /// the remaining cost is 150 * 0.6 = 90, giving level 4 with 110 left. Level 4 costs 200, so
    /// LevelPercent becomes 110 / 200 = 0.55.
    /// </summary>
    public void AddSlimeExp(uint addExp)
    {
        int _currentLevel = GameMain.saveData.Level;

        float _levelPercent = GameMain.saveData.LevelPercent;

        uint _addExp = addExp;

        int safeCounter = 0;

        while (_addExp > 0)
        {
            safeCounter++;

            // Stops at the 201st pass, so one call raises the level by at most 200.
            if (safeCounter > 200)
                break;

            uint _levelUpExp = ToolLevelTransExp(_currentLevel);

            // Only the unfinished part of the level is charged, rounded to the nearest whole
            // point.
            _levelUpExp = (uint)Mathf.RoundToInt(_levelUpExp * (1f - _levelPercent));

            if (_addExp >= _levelUpExp)
            {
                _currentLevel++;
                GameMain.saveData.Level += 1;
                GameMain.saveData.LevelPercent = 0;
                _levelPercent = 0;
                _addExp -= _levelUpExp;
            }
            else
            {
                GameMain.saveData.LevelPercent += (float)_addExp / ToolLevelTransExp(_currentLevel);
                break;
            }
        }
    }

    public int ExpTransLevel(uint exp)
    {
        return GameMain.saveData.Level;
    }

    /// <summary>
    /// Counts levels from 1, where level n costs n squared plus 19n: 20 for level 1, 42 for level 2
    /// and 66 for level 3. With 70 points, 70 - 20 = 50 reaches level 2 and 50 - 42 = 8 reaches
    /// level 3. Since 8 is below 66, the result is 3.
    /// </summary>
    public int ExpTransLevelTemp(uint exp)
    {

        int _level = 1;
        uint _addExp = exp;

        while (_addExp > 0)
        {
            uint _levelUpExp = (uint)Mathf.Pow(_level, 2) + (uint)(_level * 19);
            if (_addExp >= _levelUpExp)
            {
                _level++;
                _addExp -= _levelUpExp;
            }
            else
            {
                break;
            }
        }

        return _level;
    }

    /// <summary>
    /// A level's cost is the level times MAP_MARK_LIMIT (50), so level 3 needs 150.
    /// </summary>
    public uint ToolLevelTransExp(int level)
    {
        return (uint)(level * MAP_MARK_LIMIT);
    }
   
    /// <summary>
    /// The sprite name is the toggle state. The off sprite switches to on and plays the tween
    /// forward; any other name switches to off and plays it in reverse. The tween is enabled first
    /// so that either direction can play.
    /// </summary>
    public void SettingOpen(TweenPosition tween, UISprite SettingSpri)
    {
        tween.enabled = true;
        if (SettingSpri.spriteName == "Main_Top_Setting_off")
        {
            SettingSpri.spriteName = "Main_Top_Setting_on";
            tween.PlayForward();
        }
        else
        {
            SettingSpri.spriteName = "Main_Top_Setting_off";
            tween.PlayReverse();
        }

    }

    /// <summary>
    /// Each settings toggle first flips the panel through SettingOpen, then flips its saved flag
    /// and applies it; the sound manager takes a mute flag, hence the negation.
    /// </summary>
    public void AudioSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SettingOpen( tween,  SettingSpri);
        GameMain.saveData.AudioState = !GameMain.saveData.AudioState;
            SoundManager.Inst.MuteAudio(!GameMain.saveData.AudioState);
    }

    public void MusicSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SettingOpen(tween, SettingSpri);
        GameMain.saveData.MusicState = !GameMain.saveData.MusicState;
            SoundManager.Inst.MuteMusic(!GameMain.saveData.MusicState);
    }

    public void FBSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SettingOpen(tween, SettingSpri);

        Application.OpenURL("https://fanpage.example/SlimeLegend/");

    }

    public void LanguageSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SettingOpen(tween, SettingSpri);
        UI000_Common.Inst.OpenLanguagePanel();

    }

    /// <summary>
    /// Flips the saved performance flag and applies the matching light and quality profile.
    /// </summary>
    public void PerformanceSetting(TweenPosition tween, UISprite SettingSpri)
    {
        SettingOpen(tween, SettingSpri);

        GameMain.saveData.IsOpenPerformance = !GameMain.saveData.IsOpenPerformance;

        if (GameMain.saveData.IsOpenPerformance == true)
            OpenPerformerce();
        else
            ClosePerformerce();
    }

    /// <summary>
    /// Reads the first touch, so callers must ensure Input.touchCount is above 0 or GetTouch
    /// throws. A moving touch returns its delta divided by 9, so (18, -27) becomes (2, -3); any
    /// other phase returns zero.
    /// </summary>
    public Vector2 GetTouchAxis()
    {
        Touch _Touch = Input.GetTouch(0);
        if (_Touch.phase == TouchPhase.Moved)
        {
            float x = _Touch.deltaPosition.x / 9f;
            float y = _Touch.deltaPosition.y / 9f;

            return new Vector2(x, y);
        }
        else
        {
            return Vector2.zero;
        }
    }
    #endregion

    #region 離開遊戲-強制停止遊戲
    /// <summary>
    /// On pause, a local notification is scheduled for the treasure finish time, with title string
    /// 50287 and a body chosen from 50285 or 50286, since the int Random.Range excludes its upper
    /// bound. On resume, all notifications are cleared. Outside the login state the game is also
    /// saved.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            var txt = DataTableManager.GetTableString(((uint)UnityEngine.Random.Range(50285, 50287)));
            CorutineInstance.NotificationMessage(DataTableManager.GetTableString(50287), txt, new DateTime(saveData.SlimeTreasureFinishTime), false);
        }
        else
        {
            CorutineInstance.CleanAllNotification();
        }

        if (gameState != GameState.Login)
        {
            Save();
        }
    }

    /// <summary>
    /// Same login-state guard as OnApplicationPause; the packs are filled by LoadItem only after
    /// EnterLobby has switched the state to Main.
    /// </summary>
    void OnApplicationQuit()
    {
        if (gameState != GameState.Login)
        {
            Save();
        }
    }
    #endregion

    #region 取得3D模型

    /// <summary>
    /// Loads and instantiates a model. On a missing asset or a failed cast it logs the path and
    /// returns null.
    /// </summary>
    public GameObject GetModel(string Path, string ModelName)
    {
        UnityEngine.Object Obj = CommonFunction.LoadGameObject(Path, ModelName);
        if (Obj != null)
        {
            GameObject Go = Instantiate(Obj) as GameObject;
            if (Go != null)
            {
                return Go;
            }
            else
            {
                Debug.Log("Instantiate 時出錯 " + Path);
            }
        }
        else
        {
            Debug.Log("模型路徑有錯" + Path + "/" + ModelName);
        }

        return null;
    }
    #endregion

    #region 座標轉換

    /// <summary>
    /// Maps a world point through the camera's viewport (0 to 1) into UI units centred on the
    /// middle of the screen. With width 1280 and height 720, viewport (0.75, 0.5) becomes (960 -
    /// 640, 360 - 360) = (320, 0); z is always 0.
    /// </summary>
    public Vector3 WorldPosTransUIPos(Vector3 OriginPos, Camera _3DCamera)
    {
        Vector3 MovePos = _3DCamera.WorldToViewportPoint(OriginPos);

        return new Vector3(MovePos.x * SCREEN_WIDTH - SCREEN_WIDTH_HALF,(MovePos.y * SCREEN_FIX_HEIGHT - SCREEN_HEIGHT_HALF), 0f);
    }

    /// <summary>
    /// Inverse mapping into screen pixels at depth 20 from the camera. On a 1920x1080 screen with
    /// the same UI size, (320, 0) becomes x = 960 / 1280 * 1920 = 1440 and y = 360 / 720 * 1080 =
    /// 540. ScreenToWorldPoint turns that into a world point 20 units in front of the camera.
    /// </summary>
    public Vector3 UIPosTransWorldPos(Vector3 OriginPos, Camera _3DCamera)
    {
        //--------------------------------------------
        // 將UI上的座標轉為世界座標
        Vector3 UIPosTransWorldPos = new Vector3
       (
           ((OriginPos.x + SCREEN_WIDTH_HALF) / SCREEN_WIDTH * Screen.width),
           ((OriginPos.y + SCREEN_HEIGHT_HALF) / SCREEN_FIX_HEIGHT * Screen.height),
           20
        );

        return _3DCamera.ScreenToWorldPoint(UIPosTransWorldPos);
    }
    #endregion

    #region 效能處理
    /// <summary>
    /// Sets soft shadows on the three collected lights and selects quality level 5.
    /// ClosePerformerce below switches shadows off and selects level 2; both numbers are indices
    /// into the project's quality list.
    /// </summary>
    public void OpenPerformerce()
    {
        for (int i = 0; i < AllLightCollection.Count; i++)
        {
            AllLightCollection[i].shadows = LightShadows.Soft;
        }
        QualitySettings.SetQualityLevel(5);
    }

    public void ClosePerformerce()
    {
        for (int i = 0; i < AllLightCollection.Count; i++)
        {
            AllLightCollection[i].shadows = LightShadows.None;
        }
        QualitySettings.SetQualityLevel(2);
    }

    /// <summary>
    /// Maps Unity's reachability value to the constants declared at the end of the class, with -1
    /// for any other value.
    /// </summary>
    public static int ConnectionStatus()
    {
        int status;

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            status = NotReachable;
        }
        else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            status = ReachableViaLocalAreaNetwork;
        }
        else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            status = ReachableViaCarrierDataNetwork;
        }
        else
        {
            status = -1;
        }

        return status;
    }
    #endregion

    /// <summary>
    /// Values returned by ConnectionStatus.
    /// </summary>
    public const int NotReachable = 0;
    public const int ReachableViaLocalAreaNetwork = 1;
    public const int ReachableViaCarrierDataNetwork = 2;
}
