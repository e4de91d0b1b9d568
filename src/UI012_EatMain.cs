/*
 * Drives the slime feeding screen. A wandering 3D slime can be tapped for coins and to shorten a
 * treasure countdown. Materials or caught monsters can be fed to it to raise experience and a
 * mutation gauge, and a full gauge can be turned into a new monster. Awake caches UI references
 * and the wander points, Open and Init refresh every label from GameMain.saveData and rebuild the
 * slime, and FixedUpdate runs the wander timer, the treasure countdown and the tap prompt.
 * ToEatting and ToRetrive change save data at once and then start coroutines that only play the
 * animation and end in Init or in the monster detail view, while ToGeneration draws rarity, trait
 * and occupation from weights shaped by the item IDs stored in EattedItems. The IsMoving and
 * IsEvoing flags are shared by the wander loop, taps and button handlers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UI012_EatMain : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so the last instance to wake is the one other panels reach through it.
	/// </summary>
	public static UI012_EatMain Inst;
	public uint MonsterID;

	private UILabel CoinLabel;
	private UILabel GoldLabel;
	private UILabel TitleLabel;
	//玩家等級
	private UILabel PlayerLevel;
	//玩家經驗條
	private UISprite PlayerExp;
	//體力
	private UILabel HeartLabel;
	private UILabel HeartMaxLabel;
	//行動力
	private UILabel MoveLabel;
	private UILabel MoveMaxLabel;
	private UILabel EnergyRcTimeLabel;
	//吸收要素
	private UILabel EatCoinLabel;
	private UILabel EatBtnLabel;
	private UILabel MonElementLabel;
	//史萊姆進化特性Icon
	private UISprite SlimeTypeIcon;
	//怪物酸資料
	private UILabel MonItemsLabel;
	//吸收道具獲得
	private GameObject GetItemInst;
	private GameObject GetItemPool;
	//設定
	private UILabel BackBtnLabel;
	private UILabel AbilityBtnLabel;
	private UILabel ItemBtnLabel;
	private UILabel PeryBtnLabel;
	private UISprite MusicSprite;
	private UISprite AudioSprite;
	//天賦界面
	private GameObject TalentPointObj;
	private UILabel TalentPointLabel;

	#region 3D 史萊姆
	/// <summary>
	/// Ticks taken off the treasure finish time per completed tap; one second until Init recomputes
	/// it from the tap-time talent.
	/// </summary>
	private long ClickSubtrackTime = TimeSpan.TicksPerSecond;
	//史萊姆點擊獲得的金錢
	private UILabel SlimeTreasureTimeLabel;
	private UISprite SlimeTreasureIcon;
	private UISprite SlimeTreasureIconMask;
	private UISprite SlimeClickTapIcon;
	private UISprite TreasureResultTip;
	private UISprite SlimeTreasureBg;
	//史萊姆的HP
	private GameObject SlimeTapOriginPos;
	private Animator SlimeStoneRackAnim;
	/// <summary>
	/// Remaining ticks until the treasure can be opened; 0 means ready, and OpenTreasure and
	/// FixedUpdate test for exactly 0, so every path that finds it negative clamps it to 0.
	/// </summary>
	private long SlimeLessOpenTimeTicks;
	/// <summary>
	/// Coins added per completed tap, recomputed in Init from the base, a talent and the player
	/// level.
	/// </summary>
	private int SlimeClickCoin;
	/// <summary>
	/// Chance out of 10000 that a tap also pays one Gold; a value of 25 means 0.25%.
	/// </summary>
	private int GetGoldRate;
	private GameObject Slime;
	/// <summary>
	/// Seconds counted in FixedUpdate since the slime last stopped; reaching SlimeStartMoveWaitTime
	/// starts the next walk.
	/// </summary>
	private float SlimeMoveTimeCounter;
	/// <summary>
	/// True while a walk tween runs, and set by the eating coroutines to hold the wander loop;
	/// FixedUpdate counts toward the next walk only while it is false.
	/// </summary>
	private bool IsMoving;
	/// <summary>
	/// True while an evolution sequence plays; it freezes the wander loop and makes the tap,
	/// treasure, navigation and generation handlers return at once.
	/// </summary>
	private bool IsEvoing;
	private Transform SlimeAttackPos;
	/// <summary>
	/// Target of the next walk, chosen in MoveSlimeFinish.
	/// </summary>
	private Transform SlimeNextPoint;
	private Animator Anim;
	/// <summary>
	/// Both timings are re-rolled between 3 and 8 seconds in MoveSlimeFinish, which Init calls at
	/// once, so these starting values are replaced before the first walk.
	/// </summary>
	private float SlimeStartMoveWaitTime = 2f;
	private float SlimeMoveDuration = 2f;
	/// <summary>
	/// Filled once in Awake from the children of GameMain's move-point object, in child order;
	/// index 0 is the spot Init and every animation put the slime back on.
	/// </summary>
	private List<Transform> SlimeMovePoints = new List<Transform> ();

	//吸收素材視窗
	private GameObject MaterialRateObj;
	//吸收要素Value
	private Transform ExpPlusValue;
	private Transform MonElementPlusValue;
	/// <summary>
	/// Material slots picked for eating; a UID of 0 is an empty slot, and Open resets the list to
	/// five empty slots.
	/// </summary>
	public List<uint> SelectMaterialUIDs;
	public PlayerBaseUnit SelectRetriveMon;
	private FXMotion fx;
	private FXMotion fx1;
	private FXMotion fx2;

	/// <summary>
	/// Set when feeding raises the level; the level-up panel is shown at the end of the eat
	/// animation or on the next Open, and LevelUpEnd clears it.
	/// </summary>
	private bool IsLevelUp;
	/// <summary>
	/// Hidden item models built by ToEatting and read by ToEattingAnimation, so they must be filled
	/// before that coroutine starts.
	/// </summary>
	private List<GameObject> ItemObjs;
	/// <summary>
	/// Items resolved from the last material UIDs; the references are kept after the items are
	/// deleted from the inventory.
	/// </summary>
	private List<ItemUnit> LastMaterialItems = new List<ItemUnit> ();
	private int PlusRate = 2;


	#endregion

	/// <summary>
	/// Caches each widget by its path under this panel; renaming or moving a child in the prefab
	/// makes Find return null and the GetComponent call on it throw a NullReferenceException.
	/// </summary>
	void Awake () {
		Inst = this;
		CoinLabel = transform.Find ("UpPanel/CoinLabel").GetComponent<UILabel>();
		GoldLabel = transform.Find ("UpPanel/GoldLabel").GetComponent<UILabel>();
		TitleLabel = transform.Find ("UpPanel/TitleLabel").GetComponent<UILabel> ();
		PlayerLevel = transform.Find ("UpPanel/PlayerLvLabel").GetComponent<UILabel> ();
		PlayerExp = transform.Find ("UpPanel/ExpUpLine").GetComponent<UISprite> ();
		HeartLabel = transform.Find ("UpPanel/HeartLabel").GetComponent<UILabel> ();	
		HeartMaxLabel = transform.Find ("UpPanel/HeartMaxLabel").GetComponent<UILabel> ();
		MoveLabel = transform.Find ("UpPanel/MoveLabel").GetComponent<UILabel> ();
		MoveMaxLabel = transform.Find ("UpPanel/MoveMaxLabel").GetComponent<UILabel> ();
		EnergyRcTimeLabel = transform.Find ("UpPanel/EnergyRcTimeLabel").GetComponent<UILabel> ();
		TalentPointObj = transform.Find ("UnderPanel/AbilityObj/TalentPoint").gameObject;
		TalentPointLabel = transform.Find ("UnderPanel/AbilityObj/TalentPoint/TalentPointLabel").GetComponent<UILabel> ();
		EatCoinLabel = transform.Find ("UnderPanel/EatCoinLabel").GetComponent<UILabel> ();
		EatBtnLabel = transform.Find ("UnderPanel/EatBtnObj/EatBtnLabel").GetComponent<UILabel> ();
		MonElementLabel = transform.Find ("UnderPanel/MonElementLabel").GetComponent<UILabel> ();
		SlimeTypeIcon = transform.Find ("UnderPanel/SlimeEvoAttri").GetComponent<UISprite> ();
		MonItemsLabel = transform.Find ("UnderPanel/MonItemsLabel").GetComponent<UILabel> ();
		MonItemsLabel.gameObject.SetActive (false);
		GetItemInst = transform.Find ("GetItemObj").gameObject;
		GetItemInst.SetActive (false);
		GetItemPool = transform.Find ("GetItemPool").gameObject;
		BackBtnLabel = transform.Find ("UnderPanel/BackObj/BackLabel").GetComponent<UILabel> ();
		AbilityBtnLabel = transform.Find ("UnderPanel/AbilityObj/BackLabel").GetComponent<UILabel> ();
		ItemBtnLabel = transform.Find ("UnderPanel/ItemObj/BackLabel").GetComponent<UILabel> ();
		PeryBtnLabel = transform.Find ("UnderPanel/PeryBg/BackLabel").GetComponent<UILabel> ();

		MusicSprite = transform.Find ("UpPanel/SetObj/Btns/MusicBtn").GetComponent<UISprite> ();
		AudioSprite = transform.Find ("UpPanel/SetObj/Btns/AudioBtn").GetComponent<UISprite> ();

		MonElementPlusValue = transform.Find ("MonElementPlusValue");
		MonElementPlusValue.gameObject.SetActive (false);
		ExpPlusValue = transform.Find ("ExpPlusValue");
		ExpPlusValue.gameObject.SetActive (false);

		MaterialRateObj = transform.Find ("EatMaterialRateVew").gameObject;
		MaterialRateObj.SetActive (false);

		// Deactivating the panel does not stop the rest of Awake, so the lookups below still run;
		// the screen stays hidden until something activates it, as ToEatting and ToRetrive do.
		gameObject.SetActive (false);

		SlimeTreasureTimeLabel = transform.Find ("rackObj/rockTime").GetComponent<UILabel> ();
		SlimeTreasureIcon = transform.Find ("rackObj/rockTreasure").GetComponent<UISprite> ();
		SlimeTreasureIconMask = transform.Find ("rackObj/rockCDMask").GetComponent<UISprite> ();
		SlimeTreasureBg = transform.Find ("rackObj/rockBg").GetComponent<UISprite> ();
		SlimeClickTapIcon = transform.Find ("TapTip").GetComponent<UISprite> ();
		TreasureResultTip = transform.Find ("TreasureResultTip").GetComponent<UISprite> ();
		SlimeStoneRackAnim = transform.Find ("rackObj").GetComponent<Animator> ();
		// The rack animator stays off until the first completed tap enables it to play the rocking
		// clip.
		SlimeStoneRackAnim.enabled = false;

		// Move points are taken from GameMain's object only when GameMain exists, in the order of
		// its children.
		if (GameMain.Inst != null) {
			GameObject points = GameMain.Inst._SlimeMovePoints;
			for (int i = 0; i < points.transform.childCount; i++) {
				SlimeMovePoints.Add (points.transform.GetChild (i));
			}

		}
	}

	/// <summary>
	/// Resets the material selection and refreshes the screen before fading it in. A pending
	/// level-up takes priority: its panel opens and LevelUpEnd later runs the lessons. Otherwise
	/// lesson 7 opens if unfinished, and lesson 7_2 opens only after lesson 7 is done and the gauge
	/// sits exactly at SLIME_MONELEMENT_LIMIT.
	/// </summary>
	public void Open () {
		SelectMaterialUIDs = new List<uint>(){0,0,0,0,0};
		SelectRetriveMon = null;
		Init ();
		UI000_Common.Inst.OpenAlphaMask (0.3f, 1, null);
		if (IsLevelUp) {
			UI028_LevelUpPanel.Inst.Open (new UI028_LevelUpPanel.OnLevelUpEndToDo (LevelUpEnd));
		} else {
			if (UI030_NewLession.Inst != null) {
				if (!GameMain.saveData.NewTeachIsOvered_7) {
					UI030_NewLession.Inst.Open ("7");
				}
			}
			if (UI030_NewLession.Inst != null) {
				if (!GameMain.saveData.NewTeachIsOvered_7_2) {
					if (GameMain.saveData.NewTeachIsOvered_7) {
						if (GameMain.saveData.EatMonElement == GameMain.SLIME_MONELEMENT_LIMIT) {
							UI030_NewLession.Inst.Open ("7_2");
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds every visible value from GameMain.saveData and the talent tables, recreates the
	/// slime if it has been destroyed, and recomputes the per-tap values. Open, the eat animations,
	/// LevelUpEnd and AddAllEatValue all end here, so calling it resyncs the screen after any
	/// save-data change.
	/// </summary>
	void Init () {
		// 玩家資料資訊
		CoinLabel.text = GameMain.saveData.Coin.ToString ();
		GoldLabel.text = GameMain.saveData.Gold.ToString ();
		TitleLabel.text = DataTableManager.GetTableString (50046);
		PlayerLevel.text = GameMain.saveData.Level.ToString ();
		PlayerExp.fillAmount = UI002_Main.Inst.getExpLine ();
		HeartLabel.text = GameMain.saveData.Hp.ToString ();
		HeartMaxLabel.text = "/" + GameMain.SLIME_HP_LIMIT.ToString ();
		MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue.ToString ();
		//吸收要素
		EatBtnLabel.text = DataTableManager.GetTableString (50039);
		//action Bar
		BackBtnLabel.text = DataTableManager.GetTableString (50027);
		AbilityBtnLabel.text = DataTableManager.GetTableString (50040);
		ItemBtnLabel.text = DataTableManager.GetTableString (50104);
		PeryBtnLabel.text = DataTableManager.GetTableString (50044);
		//設定
		if (GameMain.saveData.MusicState) {
			MusicSprite.spriteName = "Main_setting_music_on";
		} else {
			MusicSprite.spriteName = "Main_setting_music_off";
		}
		if (GameMain.saveData.AudioState) {
			AudioSprite.spriteName = "Main_setting_sound_on";
		} else {
			AudioSprite.spriteName = "Main_setting_sound_off";
		}
		//史萊姆特性值
		MonElementLabel.text = GameMain.saveData.EatMonElement + " / " + GameMain.SLIME_MONELEMENT_LIMIT;
		//吸收消耗要素
		int cost = GameMain.Inst.ExpTransLevel (GameMain.saveData.Exp) * 100;
		// This must match the cost that ToGeneration checks and subtracts.
		TalentData tData = DataTableManager.GetTalentData (1);
		// Cost is 100 coins per level less the talent-1 percentage, truncated to an int: level 5
		// with a 10% talent gives 500 - (int)(500 * 0.10) = 450.
		cost -= (int)(cost * (tData.GetTalentPercect (GameMain.saveData.TalentLevel [1]) / 100f));
		EatCoinLabel.text = cost.ToString ();
		//史萊姆點擊ICON
		SlimeClickTapIcon.gameObject.SetActive (true);
		//史萊姆特性改變ICON
		ChangeSlimeTypeIcon ();
		//吸收旁增加的數值
		MonElementPlusValue.gameObject.SetActive (false);
		MonItemsLabel.gameObject.SetActive (false);
		//天賦點數
		if (UI017_Talent.Inst.GetTalentPointAmount () > 0) {
			// The badge shows only when there are unspent talent points.
			TalentPointObj.SetActive (true);
			TalentPointLabel.text = UI017_Talent.Inst.GetTalentPointAmount ().ToString ();
		} else {
			TalentPointObj.SetActive (false);
		}

		GameMain.Inst._UI3DSlimeEatCamera.SetActive (true);
		// Unity reports a destroyed object as null, so after CloseSlime destroys the model this
		// builds a new one from the current SlimeType.
		if (Slime == null) {
			Slime = GetSlimeForData ();
		}
		Anim = Slime.GetComponentInChildren<Animator> ();
		// The slime starts on point 0 each time; MoveSlimeFinish below rolls fresh timings, an
		// idle clip and the next target, and clears IsMoving so FixedUpdate can start the wander
		// loop.
		Slime.transform.position = SlimeMovePoints [0].position;
		SlimeAttackPos = Slime.transform.Find ("Atk_offset");
		SlimeTapOriginPos = Slime.transform.Find ("Hp_offset").gameObject;
		MoveSlimeFinish ();

		//史萊姆點擊獲得的金錢
		TalentData coinTalent = DataTableManager.GetTalentData (7);
		// Coins per tap are base + talent-7 value + one coin per five levels, truncated: base 10,
		// talent 3 and level 12 give 10 + 3 + (int)2.4 = 15.
		SlimeClickCoin = GameMain.Inst.SlimeClickBaseMoney + coinTalent.GetTalentPercect (GameMain.saveData.TalentLevel [7]) + (int)(GameMain.saveData.Level / 5f);

		//獲取資料
		TalentData tapTimeTalent = DataTableManager.GetTalentData (6);
		// The tap time cut grows by the talent-6 percentage of the base: a base of one second
		// (10,000,000 ticks) with 20% gives 12,000,000 ticks per tap.
		ClickSubtrackTime = GameMain.Inst.SlimeClickBaseSubtrackTime + (long)(GameMain.Inst.SlimeClickBaseSubtrackTime * tapTimeTalent.GetTalentPercect (GameMain.saveData.TalentLevel [6]) / 100f);
		//史萊姆點擊機率獲得商城幣
		TalentData goldTalent = DataTableManager.GetTalentData (8);
		// The talent-8 value is added straight onto the base, on the same out-of-10000 scale that
		// SlimeAttackFinish rolls against.
		GetGoldRate = GameMain.Inst.SlimeClickBaseGetGoldRate + goldTalent.GetTalentPercect (GameMain.saveData.TalentLevel [8]);

		// A negative remainder means the treasure finished while the screen was closed; it is
		// clamped to 0 so the ready checks, which test for exactly 0, succeed.
		SlimeLessOpenTimeTicks = (GameMain.saveData.SlimeTreasureFinishTime - DateTime.Now.Ticks);
		SlimeTreasureIcon.spriteName = "TreasR" + GameMain.saveData.SlimeTreasureRare;

		if (SlimeLessOpenTimeTicks < 0) {
			SlimeLessOpenTimeTicks = 0;
			SlimeTreasureTimeLabel.text = "00:00:00";
		} else {
			// A DateTime built from the remaining ticks supplies the hour, minute and second
			// fields for the hh:mm:ss label.
			DateTime d = new DateTime (SlimeLessOpenTimeTicks);
			SlimeTreasureTimeLabel.text = d.Hour.ToString ("00") + ":" + d.Minute.ToString ("00") + ":" + d.Second.ToString ("00");
		}
		// The rock sprite is rebuilt from scratch. The loop runs from the last break time down,
		// and each threshold that the finish time is below overwrites the sprite, so the lowest
		// such index wins. With break times 1, 2 and 3 hours after start, a finish pulled to 2.5
		// hours is below only index 2 and shows rock_02; a finish at 0.5 hours ends on index 0 and
		// shows rock_04.
		SlimeTreasureBg.spriteName = "rock_01";
		int brokeStep = GameMain.saveData.SlimeTreasureBrokeTime.Count;
		for (int i = brokeStep - 1; i >= 0; i--) {
			//已損傷了
			if (GameMain.saveData.SlimeTreasureFinishTime < GameMain.saveData.SlimeTreasureBrokeTime [i]) {
				//一階
				if (i == 0) {
					SlimeTreasureBg.spriteName = "rock_04";
				//二階
				} else if (i == 1) {
					SlimeTreasureBg.spriteName = "rock_03";
				//三階
				} else if (i == 2) {
					SlimeTreasureBg.spriteName = "rock_02";
				}
			}
		}

	}

	/// <summary>
	/// Weighted roll over five equal weights of 20. The integer roll runs from 0 to 100 inclusive,
	/// and the first cumulative sum at or above it wins: 0 to 20 give 0, 21 to 40 give 1, and so on
	/// up to 81 to 100 giving 4. A roll of 45 passes 20 and 40 and stops at 60, giving 2. The
	/// result indexes GameMain.TreasureWaitTime and the TreasR sprite names.
	/// </summary>
	int GetTreasureRare () {
		List<int> TreasureChance = new List<int> ();
		int RandomNumber = 0;
		int AddRate = 0, ReturnResult = 0;
		TreasureChance.Add (20);
		TreasureChance.Add (20);
		TreasureChance.Add (20);
		TreasureChance.Add (20);
		TreasureChance.Add (20);
		RandomNumber = UnityEngine.Random.Range (0, 101);
		for (int i = 0; i < TreasureChance.Count; i++) {
			AddRate = AddRate + TreasureChance [i];
			if (AddRate >= RandomNumber) {
				ReturnResult = i;
				break;
			}
		}
		return ReturnResult; // 回傳等級(Result = 0 白 ; 1 藍 ; 2 綠 ; 3 紅；4 金)
	}

	//開啟史萊姆寶箱
	public void OpenTreasure() {
		// Opening works only once the countdown has reached exactly 0 and no evolution is playing;
		// with a full item pack only a message is shown and the treasure stays ready.
		if (IsEvoing) {
			return;
		}
		if (SlimeLessOpenTimeTicks == 0) {
			if (GameMain.Inst.CheckItemPackFull ()) {
				UI000_Common.Inst.ShowConfirmDialog (DataTableManager.GetTableString (50130), null);
			} else {
				// The items enter the inventory right away, while GetNewTreasure, which starts the
				// next countdown, runs only as the callback of the reward window.
				List<ItemData> RandomItems = DataTableManager.GetItemFromRare (GameMain.saveData.SlimeTreasureRare+1,8);
				UI000_Common.Inst.OpneSlimeGetItems (RandomItems, GetNewTreasure);
				for (int i = 0; i < RandomItems.Count; i++) {
					ItemUnit item = ItemManager.Inst.CreateItem (RandomItems [i].ID);
					ItemManager.Inst.AddItem (item);
				}
			}
		}
	}

	/// <summary>
	/// Starts a countdown of GameMain.TreasureWaitTime[rare] ticks from now and records three break
	/// times at 25%, 50% and 75% of it, which Init and SlimeAttackFinish compare the finish time
	/// against. An 8-hour wait started at time S gives break times S+2h, S+4h and S+6h.
	/// </summary>
	public void GetNewTreasure () {
		int rare = GetTreasureRare ();
		long nowTicks = DateTime.Now.Ticks;
		GameMain.saveData.SlimeTreasureFinishTime = nowTicks + (GameMain.TreasureWaitTime [rare]);
		GameMain.saveData.SlimeTreasureStartTime = nowTicks;
		GameMain.saveData.SlimeTreasureBrokeTime = new List<long> ();
		GameMain.saveData.SlimeTreasureBrokeTime.Add (nowTicks + (long)(GameMain.TreasureWaitTime [rare] * 0.25));
		GameMain.saveData.SlimeTreasureBrokeTime.Add (nowTicks + (long)(GameMain.TreasureWaitTime [rare] * 0.5));
		GameMain.saveData.SlimeTreasureBrokeTime.Add (nowTicks + (long)(GameMain.TreasureWaitTime [rare] * 0.75));
		SlimeTreasureBg.spriteName = "rock_01";
		GameMain.saveData.SlimeTreasureRare = rare;
		// Moving the remainder off 0 makes FixedUpdate resume recomputing it from the saved finish
		// time.
		SlimeLessOpenTimeTicks = GameMain.TreasureWaitTime [rare];
		SlimeTreasureIcon.spriteName = "TreasR" + GameMain.saveData.SlimeTreasureRare;
	}

	/// <summary>
	/// Runs three jobs each physics step: the wander timer, the treasure countdown, and the tap
	/// prompt and energy labels. Inside FixedUpdate, Unity's Time.deltaTime returns the fixed step,
	/// so the counter advances in fixed-step seconds.
	/// </summary>
	void FixedUpdate () {
		// The timer counts only while the slime stands still and no evolution plays; once it
		// reaches the rolled wait it resets and starts a walk, and MoveSlime sets IsMoving to stop
		// the counting.
		if (!IsMoving) {
			if (IsEvoing) {
				return;
			}
			if (SlimeMoveTimeCounter >= SlimeStartMoveWaitTime) {
				SlimeMoveTimeCounter = 0f;
				MoveSlime ();
			} else {
				SlimeMoveTimeCounter += Time.deltaTime;
			}
		}

		//寶箱時間
		if (SlimeLessOpenTimeTicks == 0) {
			// A ready treasure stays at 0 without reading the clock, until GetNewTreasure or Init
			// sets the remainder again.
			SlimeTreasureTimeLabel.text = "00:00:00";
			SlimeTreasureIconMask.fillAmount = 0f;
			TreasureResultTip.gameObject.SetActive (true);
		} else {
			SlimeLessOpenTimeTicks = (GameMain.saveData.SlimeTreasureFinishTime - DateTime.Now.Ticks);
			TreasureResultTip.gameObject.SetActive (false);
			if (SlimeLessOpenTimeTicks <= 0) {
				SlimeLessOpenTimeTicks = 0;
				SlimeTreasureTimeLabel.text = "00:00:00";
				SlimeTreasureIconMask.fillAmount = 0;
			} else {
				DateTime d = new DateTime (SlimeLessOpenTimeTicks);
				SlimeTreasureTimeLabel.text = d.Hour.ToString ("00") + ":" + d.Minute.ToString ("00") + ":" + d.Second.ToString ("00");
				// The mask shows the share of the wait still left: 2 hours left of an 8-hour wait
				// fills 0.25.
				SlimeTreasureIconMask.fillAmount = (float)SlimeLessOpenTimeTicks / (float)(GameMain.TreasureWaitTime [GameMain.saveData.SlimeTreasureRare]);
			}
		}
			
		if (SlimeClickTapIcon.gameObject.activeSelf && SlimeTapOriginPos != null && SlimeClickTapIcon != null && GameMain.Inst._UI3DSlimeEatCamera != null) {
			// The tap prompt follows the slime's Hp_offset child, converted from the 3D eat
			// camera's view into UI coordinates every step.
			SlimeClickTapIcon.transform.localPosition = GameMain.Inst.WorldPosTransUIPos (SlimeTapOriginPos.transform.position, GameMain.Inst._UI3DSlimeEatCamera.GetComponent<Camera> ());
		}
		//體力倒數計時
		MoveLabel.text = GameMain.saveData.Energy.ToString ();
		EnergyRcTimeLabel.text = GameMain.Inst.GetRecoverPointTimer ();
	}

	/// <summary>
	/// Handles a tap on the slime. It interrupts any walk, fires a shot effect toward a fixed
	/// point, and pays out in SlimeAttackFinish when the shot tween ends. Taps are ignored while a
	/// lesson panel is up, while the slime or its attack point is missing, or during evolution.
	/// </summary>
	public void SlimeAttackClick () {
		if (UI030_NewLession.Inst != null) {
			if (UI030_NewLession.Inst.gameObject.activeSelf) {
				return;
			}
		}
		IsMoving = false;
		if (Slime == null || SlimeAttackPos == null || IsEvoing) {
			return;
		}
		// Removing the walk tween stops the slime where it stands; with IsMoving cleared,
		// FixedUpdate later starts a new walk toward the same SlimeNextPoint.
		if (Slime.GetComponent<TweenPosition> ()) {
			Destroy (Slime.GetComponent<TweenPosition> ());
		}
		FXMotion effect = ParticlePool.Inst.LoadParticle (9820);
		if (effect != null) {
			effect.transform.position = SlimeAttackPos.position;
			effect.gameObject.SetActive (true);
		}
		FXMotion shotEffect = ParticlePool.Inst.LoadParticle (9822);
		if (shotEffect != null) {
			shotEffect.transform.position = SlimeAttackPos.position;
			shotEffect.gameObject.SetActive (true);
		}
		// Without the shot effect there is no flight to wait for: the tap pays at once.
		if (shotEffect == null) {
			SlimeAttackFinish ();
			return;
		}
		TweenPosition tween;
		if (shotEffect.GetComponent<TweenPosition> () == null) {
			tween = shotEffect.gameObject.AddComponent<TweenPosition> ();
		} else {
			tween = shotEffect.GetComponent<TweenPosition> ();
		}
		tween.from = SlimeAttackPos.position;
		tween.to = new Vector3 (-200, 0, 3);
		tween.duration = 0.5f;
		// NGUI's oneShot flag removes the callback after it fires, so a tween component reused on
		// later taps pays only once per flight.
		EventDelegate.Add (tween.onFinished, SlimeAttackFinish, true);
		tween.enabled = true;
		// Rewinding before playing makes a reused component start again from the attack point.
		tween.ResetToBeginning ();
		tween.PlayForward ();
		Slime.transform.LookAt (new Vector3 (-200, 0, 3));
		// Resetting the counter makes the slime wait a full SlimeStartMoveWaitTime after the tap
		// before walking again.
		SlimeMoveTimeCounter = 0;
		Anim.Play ("attack");

	}

	/// <summary>
	/// Pays out one tap: coins always, one Gold when the roll from 1 to 10000 is at or below
	/// GetGoldRate, then the rack rocks and the treasure finish time moves earlier.
	/// </summary>
	void SlimeAttackFinish () {
		//點擊音效
		SoundManager.Inst.PlayAudio("Sound/Audio/SlimeClickCoin");
		//加商城幣
		GameMain.saveData.Coin += SlimeClickCoin;
		//獲得商城幣機率
		int goldRoll = UnityEngine.Random.Range (1, 10001);
		// A rate of 50 wins on rolls 1 to 50, a 0.5% chance.
		if (GetGoldRate >= goldRoll) {
			GameMain.saveData.Gold += 1;
			GoldLabel.text = GameMain.saveData.Gold.ToString ();
			print ("恭喜得到商城幣 ! 機率 : "+ (GetGoldRate/10000f).ToString ());
			var rewardEffect = ParticlePool.Inst.LoadParticle (9826);
			if (rewardEffect != null) {
				rewardEffect.transform.position = new Vector3 (-200, 0.59f, 4.11f);
				rewardEffect.gameObject.SetActive (true);
			}
		} else {
			var rewardEffect = ParticlePool.Inst.LoadParticle (9821);
			if (rewardEffect != null) {
				rewardEffect.transform.position = new Vector3 (-200, 0.59f, 4.11f);
				rewardEffect.gameObject.SetActive (true);
			}
		}

		CoinLabel.text = GameMain.saveData.Coin.ToString ();
		SlimeStoneRackAnim.enabled = true;
		SlimeStoneRackAnim.Play ("rocker");
		//時間更改
		long old = GameMain.saveData.SlimeTreasureFinishTime;

		if (GameMain.saveData.SlimeTreasureFinishTime > ClickSubtrackTime) {
			//如果還沒過點擊該次開始寶箱的時間
			if (GameMain.saveData.SlimeTreasureStartTime <= GameMain.saveData.SlimeTreasureFinishTime) {
				// Subtraction happens only while the finish still lies at or after the start, so
				// once a tap has carried it below the start, further taps no longer move it.
				GameMain.saveData.SlimeTreasureFinishTime -= ClickSubtrackTime;
			}

			// A break time counts as crossed when the old finish was at or after it and the new
			// one is before it; the first crossed index plays the break effect and sets the same
			// stage sprite Init would compute. With break time S+2h and a finish half a second
			// after it, a one-second tap crosses index 1 and shows rock_03.
			for (int i = 0; i < GameMain.saveData.SlimeTreasureBrokeTime.Count; i++) {

				if (old >= GameMain.saveData.SlimeTreasureBrokeTime [i]) {
					if (GameMain.saveData.SlimeTreasureFinishTime < GameMain.saveData.SlimeTreasureBrokeTime [i]) {
						//下一個階段來了
						var breakEffect = ParticlePool.Inst.LoadParticle (9823);
						if (breakEffect != null) {
							breakEffect.transform.position = new Vector3 (-200, 0.59f, 4.11f);
							breakEffect.gameObject.SetActive (true);
						}
						if (i == 0) {
							SlimeTreasureBg.spriteName = "rock_04";
						} else if (i == 1) {
							SlimeTreasureBg.spriteName = "rock_03";
						} else if (i == 2) {
							SlimeTreasureBg.spriteName = "rock_02";
						}
						break;
					}
				}
			}
		} else {
			// Here the finish is set to the current time, which FixedUpdate then reads as no time
			// remaining.
			GameMain.saveData.SlimeTreasureFinishTime = DateTime.Now.Ticks;
		}
	}

	/// <summary>
	/// Starts a walk from the current position to SlimeNextPoint over SlimeMoveDuration seconds,
	/// reusing one TweenPosition on the slime; MoveSlimeFinish runs once when it ends and sets up
	/// the next walk.
	/// </summary>
	void MoveSlime () {
		if (Anim == null || Slime == null) {
			return;
		}
		Anim.SetBool ("ToMove", true);
		Anim.CrossFade ("move", 0.2f);  
		Slime.transform.LookAt (SlimeNextPoint);
		SlimeClickTapIcon.gameObject.SetActive (true);
		TweenPosition tween;
		if (Slime.GetComponent<TweenPosition> () == null) {
			tween = Slime.AddComponent<TweenPosition> ();
		} else {
			tween = Slime.GetComponent<TweenPosition> ();
		}
		tween.from = Slime.transform.position;
		tween.to = SlimeNextPoint.position;
		tween.duration = SlimeMoveDuration;
		EventDelegate.Add (tween.onFinished, MoveSlimeFinish, true);
		tween.enabled = true;
		tween.ResetToBeginning ();
		tween.PlayForward ();
		// IsMoving stops FixedUpdate from counting until MoveSlimeFinish clears it.
		IsMoving = true;
	}

	/// <summary>
	/// Ends a walk: faces the slime forward, rolls new wait and walk times between 3 and 8 seconds,
	/// cross-fades into a random idle clip and chooses the next point.
	/// </summary>
	void MoveSlimeFinish () {
		Slime.transform.rotation = Quaternion.Euler (0, 0, 0);
		SlimeStartMoveWaitTime = UnityEngine.Random.Range (3f, 8f);
		SlimeMoveDuration = UnityEngine.Random.Range (3f, 8f);
		Anim.SetBool ("ToMove", false);
		string idleClip = string.Empty;
		// The upper bound is exclusive, so idleIndex is 1 to 4.
		int idleIndex = UnityEngine.Random.Range (1, 5);
		if (idleIndex == 1) {
			idleClip = "idle";
		} else {
			idleClip = "idle_0" + idleIndex;
		}
		Anim.CrossFade (idleClip, 0.5f);
		// If the random point is where the slime already stands, the index moves to a neighbour:
		// the last index steps back and any other steps forward. With four points and the slime on
		// point 3, a roll of 3 becomes 2; on point 1, a roll of 1 becomes 2.
		int randomInt=UnityEngine.Random.Range(0,SlimeMovePoints.Count);
		if (SlimeMovePoints [randomInt].position == Slime.transform.position) {
			if (randomInt + 1 == SlimeMovePoints.Count) {
				randomInt--;
			} else if (randomInt == 0) {
				randomInt++;
			} else {
				randomInt++;
			}	
		}
		SlimeNextPoint = SlimeMovePoints [randomInt];
		IsMoving = false;
	}

	/// <summary>
	/// Restarts the clip on layer 0 from its beginning even when it is already playing.
	/// </summary>
	public void PlayAnim (string clipName) {	
		Anim.Play (clipName,0,0f);
	}

	/// <summary>
	/// Builds a new slime model for the saved SlimeType. Type 13 uses its own model, types 2 to 8
	/// get their own material and aura effect, and any other type gets the default material. Types
	/// 10 and 11 are scaled to 2 and 2.5 against 1.5 for the rest. The caller takes the returned
	/// object and positions it.
	/// </summary>
	public GameObject GetSlimeForData () {
		
		GameObject baseObj;
		Material material = null;
		FXMotion _fx = null;
		string folder = "Models/Slime";
		if (GameMain.saveData.SlimeType == 13) {
			baseObj = GameMain.Inst.GetModel ("Models/Monster", "monster_999");
		} else {
			baseObj = GameMain.Inst.GetModel ("Models/Monster", "monster_000");
		}

		if (GameMain.saveData.SlimeType == 2) {
			material = CommonFunction.LoadMaterialAsset (folder + "/monster_000_1");
			_fx = ParticlePool.Inst.LoadParticle (9702);
		} else if (GameMain.saveData.SlimeType == 3) {
			material = CommonFunction.LoadMaterialAsset (folder + "/monster_000_2");
			_fx = ParticlePool.Inst.LoadParticle (9702);
		} else if (GameMain.saveData.SlimeType == 4) {
			material = CommonFunction.LoadMaterialAsset (folder + "/monster_000_3");
			_fx = ParticlePool.Inst.LoadParticle (9703);
		} else if (GameMain.saveData.SlimeType == 5) {
			material = CommonFunction.LoadMaterialAsset (folder + "/monster_000_4");
			_fx = ParticlePool.Inst.LoadParticle (9704);
		} else if (GameMain.saveData.SlimeType == 6) {
			material = CommonFunction.LoadMaterialAsset (folder + "/monster_000_5");
			_fx = ParticlePool.Inst.LoadParticle (9705);
		} else if (GameMain.saveData.SlimeType == 7) {
			material = CommonFunction.LoadMaterialAsset (folder + "/monster_000_6");
			_fx = ParticlePool.Inst.LoadParticle (9706);
		} else if (GameMain.saveData.SlimeType == 8) {
			material = CommonFunction.LoadMaterialAsset (folder + "/monster_000_7");
			_fx = ParticlePool.Inst.LoadParticle (9707);
		} else {
			material = CommonFunction.LoadMaterialAsset (folder + "/monster_000_0");
		}
		// Every material slot on each skinned renderer is filled with the one chosen material,
		// keeping the model's slot count.
		SkinnedMeshRenderer[] renders = baseObj.GetComponentsInChildren<SkinnedMeshRenderer> ();
		for (int i = 0; i < renders.Length; i++) {
			List<Material> MList = new List<Material> ();
			for (int j = 0; j < renders [i].materials.Length; j++) {
				MList.Add (material);
			}
			renders [i].materials = MList.ToArray ();
		}
		if (_fx != null) {
			Transform Root = null;
			// The aura is attached to the model's buff_3 node so it moves with the slime.
			Root = baseObj.transform.Find ("buff_3");
			if (Root != null) {
				_fx.transform.position = Root.position;
			}
			_fx.transform.parent = Root.transform;
			_fx.transform.localPosition = Vector3.zero;
			_fx.gameObject.SetActive (true);
		}
			
		if (GameMain.saveData.SlimeType == 10) {
			baseObj.transform.localScale = (new Vector3 (2f, 2f, 2f));
		} else if (GameMain.saveData.SlimeType == 11) {
			baseObj.transform.localScale = (new Vector3 (2.5f, 2.5f, 2.5f));
		} else {
			baseObj.transform.localScale = (new Vector3 (1.5f, 1.5f, 1.5f));
		}
		return baseObj;
	}

	/// <summary>
	/// Tears down the 3D part of the screen: destroys the slime, hides the 3D camera and destroys
	/// the drop rows under GetItemPool. The exit paths call it, and the next Init builds a new
	/// slime because the destroyed one then reads as null.
	/// </summary>
	void CloseSlime () {
		if (Slime != null) {
			Destroy (Slime.gameObject);
		}
		IsMoving = false ;
		GameMain.Inst._UI3DSlimeEatCamera.SetActive (false);
		for (int i = 0; i < GetItemPool.transform.childCount; i++) {
			Destroy (GetItemPool.transform.GetChild (i).gameObject);
		}
	}

	//開啟吸收素材
	public void MaterialOpen () {
		// The navigation buttons share the same guards: nothing happens while a lesson panel is
		// open or an evolution plays, and the slime is torn down before the next screen is shown.
		if (UI030_NewLession.Inst != null) {
			if (UI030_NewLession.Inst.gameObject.activeSelf) {
				return;
			}
		}
		if (IsEvoing) {
			return;
		}
		SoundManager.Inst.PlayAudio ("Sound/Audio/Click04");
		CloseSlime ();
		UI000_Common.Inst.OpenAlphaMask (0.3f, 0, null);
		GameMain.Inst.ShowUI (UIMember.UI013_EatMaterialEdit);
	}

	//開啟吸收魔物視窗
	public void MonsterOpen () {
		if (UI030_NewLession.Inst != null) {
			if (UI030_NewLession.Inst.gameObject.activeSelf) {
				return;
			}
		}
		if (IsEvoing) {
			return;
		}
		SoundManager.Inst.PlayAudio ("Sound/Audio/Click04");
		CloseSlime ();
		UI000_Common.Inst.OpenAlphaMask (0.3f, 0, null);
		GameMain.Inst.ShowUI (UIMember.UI018_EatCatchMon);
	}

	//回到基地或目前地圖
	public void Back () {
		if (UI030_NewLession.Inst != null) {
			if (UI030_NewLession.Inst.gameObject.activeSelf) {
				return;
			}
		}
		if (IsEvoing) {
			return;
		}
		SoundManager.Inst.PlayAudio ("Sound/Audio/Click04");
		CloseSlime ();
		// The destination is picked in BackFinish, only after the fade completes.
		UI000_Common.Inst.OpenAlphaMask (0.3f, 0, BackFinish);
	}

	void BackFinish () {
		// gameState decides the return screen: the main screen from Main, otherwise the local
		// camp.
		if (GameMain.Inst.gameState == GameState.Main) {
			GameMain.Inst.ShowUI (UIMember.UI002_Main);
		} else {
			GameMain.Inst.ShowUI (UIMember.UI014_LocalCamp);
		}
	}

	/// <summary>
	/// Rolls the trait choice of SlimeGetTire 100 times and prints each resulting SlimeType,
	/// overwriting the saved type every time. It has no branch for attribute 1 or for out-of-range
	/// results, and in those cases the type stays as it was.
	/// </summary>
	public void TestAddSlimeTire () {
		for (int i = 0; i < 100; i++) {
			int result = UnityEngine.Random.Range (1, 101);
			if (result <= 50) {
				int r = GetAttriResult ();
				if (r == 0) {
					GameMain.saveData.SlimeType = 1;
				} else if (r == 2) {
					GameMain.saveData.SlimeType = 3;
				} else if (r == 3) {
					GameMain.saveData.SlimeType = 4;
				} else if (r == 4) {
					GameMain.saveData.SlimeType = 5;
				} else if (r == 5) {
					GameMain.saveData.SlimeType = 6;
				} else if (r == 6) {
					GameMain.saveData.SlimeType = 7;
				} else if (r == 7) {
					GameMain.saveData.SlimeType = 8;
				}
			} else if (result > 50 && result <= 75) {
				int body = GetBodyType ();
				if (body + 1 == 1) {
					GameMain.saveData.SlimeType = 9;
				} else if (body + 1 == 2) {
					GameMain.saveData.SlimeType = 10;
				} else if (body + 1 == 3) {
					GameMain.saveData.SlimeType = 11;
				}
			} else if (result > 75 && result <= 100) {
				int move = GetMoveType ();
				if (move == 0) {
					GameMain.saveData.SlimeType = 12;
				} else if (move == 1) {
					GameMain.saveData.SlimeType = 13;
				}
			}
			print (GameMain.saveData.SlimeType);
		}
	}

	/// <summary>
	/// Prints 100 draws of the monster ToGeneration would pick by the saved SlimeType when no
	/// item-made monster is chosen, with fresh rarity and occupation rolls each time.
	/// </summary>
	public void TestMutation () {
		for (int i = 0; i < 100; i++) {
			var pr = GetEatParas ();
			MonsterData mData = null;
			if (GameMain.saveData.SlimeType == 13) {
				mData = DataTableManager.GetEatMonsterMoveType (1, pr [0], pr [4]);
			} else if (GameMain.saveData.SlimeType == 12) {
				mData = DataTableManager.GetEatMonsterMoveType (0, pr [0], pr [4]);
			} else if (GameMain.saveData.SlimeType == 9) {
				mData = DataTableManager.GetEatMonsterBodyType (1, pr [0], pr [4]);
			} else if (GameMain.saveData.SlimeType == 10) {
				mData = DataTableManager.GetEatMonsterBodyType (2, pr [0], pr [4]);
			} else if (GameMain.saveData.SlimeType == 11) {
				mData = DataTableManager.GetEatMonsterBodyType (3, pr [0], pr [4]);
			} else if (GameMain.saveData.SlimeType == 1) {
				mData = DataTableManager.GetEatMonsterAttribute (0, pr [0], pr [4]);
			} else if (GameMain.saveData.SlimeType == 3) {
				mData = DataTableManager.GetEatMonsterAttribute (2, pr [0], pr [4]);
			} else if (GameMain.saveData.SlimeType == 4) {
				mData = DataTableManager.GetEatMonsterAttribute (3, pr [0], pr [4]);
			} else if (GameMain.saveData.SlimeType == 5) {
				mData = DataTableManager.GetEatMonsterAttribute (4, pr [0], pr [4]);
			} else if (GameMain.saveData.SlimeType == 6) {
				mData = DataTableManager.GetEatMonsterAttribute (5, pr [0], pr [4]);
			} else if (GameMain.saveData.SlimeType == 7) {
				mData = DataTableManager.GetEatMonsterAttribute (6, pr [0], pr [4]);
			} else if (GameMain.saveData.SlimeType == 8) {
				mData = DataTableManager.GetEatMonsterAttribute (7, pr [0], pr [4]);
			} else {
				print ("不屬於任何一個可進化選擇 : " + GameMain.saveData.SlimeType);
				GameMain.saveData.SlimeType = 12;
			}
			print ("Mon : " + mData.ID+" : " + DataTableManager.GetTableString(mData.NameID));
		}
	}

	/// <summary>
	/// Repeats ToGeneration's item-to-monster filtering and then its roll 100 times, printing each
	/// candidate whose rate reaches the roll.
	/// </summary>
	public void TestItemGetMonster () {
		MonsterData mData = null;
		Dictionary<uint, float> OriginalMonGetRates = GetItemToMonRate ();
		Dictionary<uint, float> MonGetRates = new Dictionary<uint, float> ();
		if (OriginalMonGetRates != null) {
			if (OriginalMonGetRates.Count > 0) {
				foreach (KeyValuePair<uint, float> value in OriginalMonGetRates) {
					var traceMData = DataTableManager.GetMonsterData (value.Key);
					if (traceMData.ID != 0) {
						if (GameMain.saveData.SlimeType == 13) {
							if (traceMData.MoveType == 1) {
								MonGetRates.Add (value.Key, value.Value);
							}
						} else if (GameMain.saveData.SlimeType == 12) {
							if (traceMData.MoveType == 0) {
								MonGetRates.Add (value.Key, value.Value);
							}
						} else if (GameMain.saveData.SlimeType == 9) {
							if (traceMData.BodType == 1) {
								MonGetRates.Add (value.Key, value.Value);
							}
						} else if (GameMain.saveData.SlimeType == 10) {
							if (traceMData.BodType == 2) {
								MonGetRates.Add (value.Key, value.Value);
							}
						} else if (GameMain.saveData.SlimeType == 11) {
							if (traceMData.BodType == 3) {
								MonGetRates.Add (value.Key, value.Value);
							}
						} else if (GameMain.saveData.SlimeType == 1) {
							if (traceMData.Attribute == 0) {
								MonGetRates.Add (value.Key, value.Value);
							}
						} else if (GameMain.saveData.SlimeType == 2) {
							if (traceMData.Attribute == 1) {
								MonGetRates.Add (value.Key, value.Value);
							}
						} else if (GameMain.saveData.SlimeType == 3) {
							if (traceMData.Attribute == 2) {
								MonGetRates.Add (value.Key, value.Value);
							}
						} else if (GameMain.saveData.SlimeType == 4) {
							if (traceMData.Attribute == 3) {
								MonGetRates.Add (value.Key, value.Value);
							}
						} else if (GameMain.saveData.SlimeType == 5) {
							if (traceMData.Attribute == 4) {
								MonGetRates.Add (value.Key, value.Value);
							}
						} else if (GameMain.saveData.SlimeType == 6) {
							if (traceMData.Attribute == 5) {
								MonGetRates.Add (value.Key, value.Value);
							}
						} else if (GameMain.saveData.SlimeType == 7) {
							if (traceMData.Attribute == 6) {
								MonGetRates.Add (value.Key, value.Value);
							}
						} else if (GameMain.saveData.SlimeType == 8) {
							if (traceMData.Attribute == 7) {
								MonGetRates.Add (value.Key, value.Value);
							}
						}
					}
				}
			}
		}
		//當終於決定史萊姆特性後又判斷有沒有增生出怪物
		if (MonGetRates.Count > 0) {
			for (int i = 0; i < 100; i++) {
				//決定出的怪物機率
				float MonsterRate = UnityEngine.Random.Range (1f, 100f);
				foreach (var value in MonGetRates) {
					if (value.Value >= MonsterRate) {
						print ("增生 物品生怪物 隨出來的機率 : " + value.Value + " , 怪物機率 : " + value.Value);
						mData = DataTableManager.GetMonsterData (value.Key);
					}
				}
			}
		}
	}

	/// <summary>
	/// Opens the rate window and writes each category's current weights as percent labels.
	/// Occupation labels are named 1 to n, matching the 1-based occupation values that items carry;
	/// the other groups use 0 to n-1.
	/// </summary>
	public void TestGetNatureSkill () {
		MaterialRateObj.gameObject.SetActive (true);
		var occusR = OccuRateCaculator ();
		var occusObj = MaterialRateObj.transform.Find ("Occus/rate");
		for (int i = 0; i < occusObj.childCount; i++) {
			occusObj.Find ((i + 1).ToString ()).GetComponent<UILabel> ().text = occusR [i].ToString () + "%";
		}
		var attriR = AttriRateCaculator ();
		var attrisObj = MaterialRateObj.transform.Find ("Attris/rate");
		for (int i = 0; i < attrisObj.childCount; i++) {
			attrisObj.Find ((i).ToString ()).GetComponent<UILabel> ().text = attriR [i].ToString () + "%";
		}
		var moveR = MoveTypeRateCaculator ();
		var moveObj = MaterialRateObj.transform.Find ("Fly/rate");
		for (int i = 0; i < moveObj.childCount; i++) {
			moveObj.Find ((i).ToString ()).GetComponent<UILabel> ().text = moveR [i].ToString () + "%";
		}
		var rareR = RareRateCaculator ();
		var rareObj = MaterialRateObj.transform.Find ("Rare/rate");
		for (int i = 0; i < rareObj.childCount; i++) {
			rareObj.Find ((i).ToString ()).GetComponent<UILabel> ().text = rareR [i].ToString () + "%";
		}
		var bodyR = BodyTypeRateCaculator ();
		var bodyObj = MaterialRateObj.transform.Find ("Size/rate");
		for (int i = 0; i < bodyObj.childCount; i++) {
			bodyObj.Find ((i).ToString ()).GetComponent<UILabel> ().text = bodyR [i].ToString () + "%";
		}
	}

	/// <summary>
	/// Types 1 and 3 to 8 show attribute icons, 9 to 11 body icons, and 12 and 13 movement icons;
	/// type 0, type 2 and any other value leave the sprite name empty.
	/// </summary>
	void ChangeSlimeTypeIcon () {
		string iconName = string.Empty;
		if (GameMain.saveData.SlimeType == 0) {
			iconName = string.Empty;
		} else if (GameMain.saveData.SlimeType == 1) {
			iconName = "attri_00";
		} else if (GameMain.saveData.SlimeType == 3) {
			iconName = "attri_02";
		} else if (GameMain.saveData.SlimeType == 4) {
			iconName = "attri_03";
		} else if (GameMain.saveData.SlimeType == 5) {
			iconName = "attri_04";
		} else if (GameMain.saveData.SlimeType == 6) {
			iconName = "attri_05";
		} else if (GameMain.saveData.SlimeType == 7) {
			iconName = "attri_06";
		} else if (GameMain.saveData.SlimeType == 8) {
			iconName = "attri_07";
		} else if (GameMain.saveData.SlimeType == 9) {
			iconName = "icons_attributes_body_01";
		} else if (GameMain.saveData.SlimeType == 10) {
			iconName = "icons_attributes_body_02";
		} else if (GameMain.saveData.SlimeType == 11) {
			iconName = "icons_attributes_body_03";
		} else if (GameMain.saveData.SlimeType == 12) {
			iconName = "icons_attributes_move";
		} else if (GameMain.saveData.SlimeType == 13) {
			iconName = "icons_attributes_fly";
		}
		SlimeTypeIcon.spriteName = iconName;
	}

	/// <summary>
	/// Feeds a caught monster to the slime. Save data changes at once: drops enter the inventory,
	/// experience and the gauge rise, and the caught unit is deleted at the end, so the coroutine
	/// chosen here only plays the animation. One catch roll decides the outcome: a duplicate of an
	/// owned monster, a new monster, or nothing.
	/// </summary>
	public void ToRetrive (PlayerBaseUnit caughtMon) {
		//吸收代表史萊姆價格吸收價格
		this.gameObject.SetActive (true);
		Dictionary<uint, int> dropCounts = new Dictionary<uint, int> ();
		Dictionary<uint, byte> ItemChance = new Dictionary<uint, byte> ();
		string MonGetItems = string.Empty;

		//捕獲的怪物判定素材的獲得
		ItemChance = MonsterData.GetMonsterDropItem (caughtMon.MData.Item);
		//掉落概率值判定
		//天賦圖鑑增加 level
		TalentData TDataCollect = DataTableManager.GetTalentData (3);
		// The collection talent as a fraction, so 20% becomes 0.2.
		float tCollect = TDataCollect.GetTalentPercect (GameMain.saveData.TalentLevel [3]) / 100f;
		foreach (var value in ItemChance) {
			//機率數值
			byte Rate = System.Convert.ToByte (UnityEngine.Random.Range (1, 101));
			//總機率
			byte allRate = value.Value;
			//加上天賦機率
			allRate += (byte)(allRate * tCollect);
			// A drop needs the roll from 1 to 100 to be strictly below the boosted rate: base 30
			// with a 0.2 talent becomes 36, so rolls 1 to 35 drop, a 35% chance. Counts are kept
			// per item ID so one animation row can show a quantity.
			if (Rate < allRate) {
				//成功機率
				ItemData dropData = DataTableManager.GetItemData (value.Key);
				//判斷重複item
				if (dropCounts.ContainsKey (dropData.ID)) {
					int count = dropCounts [dropData.ID];
					dropCounts [dropData.ID] = ++count;
				} else {
					dropCounts.Add (dropData.ID, 1);
				}
			}
		}

		//播放獲得物品動畫
		PlayGetItemAnimation (dropCounts);

		// Each dropped unit becomes its own inventory item, and its name is appended to
		// MonGetItems.
		foreach (var value in dropCounts) {
			for (int i = 0; i < value.Value ; i++) {
				//增加
				ItemUnit item = ItemManager.Inst.CreateItem (value.Key);
				ItemManager.Inst.AddItem (item);
				MonGetItems += DataTableManager.GetTableString (item.IData.NameID) + "\n";
			}
		}

		//add exp
		int addExp = caughtMon.MData.Exp;

		//經驗轉換
		var oldLevel = GameMain.Inst.ExpTransLevel (GameMain.saveData.Exp) ;
		//天賦  4  增生 經驗值 提升
		addExp += Mathf.RoundToInt (caughtMon.MData.Exp * (DataTableManager.GetTalentData (5).GetTalentPercect(GameMain.saveData.TalentLevel[5])/100f));
		//吸收的魔獸經驗值
		GameMain.Inst.AddSlimeExp ((uint)addExp);
		PlayerExp.fillAmount = UI002_Main.Inst.getExpLine ();
		// The popup shows the boosted amount: 40 exp with a 15% talent adds Mathf.RoundToInt(6.0)
		// = 6 and shows + 46.
		PlayLabelAnimation (ExpPlusValue, "+ " + addExp);
		PlayerLevel.text = GameMain.Inst.ExpTransLevel (GameMain.saveData.Exp).ToString ();
		// Comparing the level before and after marks a level-up for the panel shown at the end of
		// the animation.
		if (GameMain.Inst.ExpTransLevel (GameMain.saveData.Exp) > oldLevel) {
			IsLevelUp = true;
		} 
		int OldElement = GameMain.saveData.EatMonElement;
		int AddElement = caughtMon.MData.Rare * 5;
		// The gauge is capped at the limit, and the popup shows only what was really added: at 90
		// of 100, a rarity-3 monster worth 15 adds 10.
		if (GameMain.saveData.EatMonElement + AddElement > GameMain.SLIME_MONELEMENT_LIMIT) {
			AddElement = GameMain.SLIME_MONELEMENT_LIMIT - GameMain.saveData.EatMonElement;
			GameMain.saveData.EatMonElement = GameMain.SLIME_MONELEMENT_LIMIT;
		} else {
			GameMain.saveData.EatMonElement += (byte)AddElement;
		}
		// Crossing 50 from below rolls the slime's trait once; a feed that starts at 50 or more
		// cannot roll it again until the gauge has been reset to 0.
		if (OldElement < 50 && GameMain.saveData.EatMonElement >= 50) {
			SlimeGetTire ();
		}

		MonElementLabel.text = GameMain.saveData.EatMonElement.ToString () + " / " + GameMain.SLIME_MONELEMENT_LIMIT;
		PlayLabelAnimation (MonElementPlusValue, "+ " + AddElement);

		//天賦  5 為 增生時 捕獲魔物機率 提升
		TalentData catchTalent = DataTableManager.GetTalentData (4);

		byte roll = System.Convert.ToByte (UnityEngine.Random.Range (1, 101));
		// Catch chance falls with the square of rarity and is floored at 1. Rarity 2 with talent 3
		// gives 10 - 4 + 3 = 9, a 9% chance against the roll from 1 to 100; rarity 4 with no
		// talent gives -6, raised to 1.
		int chance = 10 - (int)Mathf.Pow (caughtMon.MData.Rare, 2) + catchTalent.GetTalentPercect (GameMain.saveData.TalentLevel [4]);
		if (chance < 1) {
			chance = 1;
		}
		print ("吸收獲得怪物機率 : " + chance + " , 隨機來的 : " + roll);
		if (chance >= roll) {
			// An owned monster with the same ID goes to the duplicate animation; otherwise a fresh
			// unit is created and shown as new.
			if (GameMain.Inst.PlayerPack.ContainsKey (caughtMon.ID)) {
				StartCoroutine (ToRetriveAnimationGetSameMonster (GameMain.Inst.PlayerPack [caughtMon.ID], caughtMon));
			} else {
				PlayerBaseUnit NewMons = PlayerBaseUnit.CreatePlayer (caughtMon.MData.ID);
				StartCoroutine (ToRetriveAnimationGetNewMonster (caughtMon, NewMons));
			}
		} else {
			// Lessons open here only without a level-up; with one, LevelUpEnd opens them after the
			// level panel closes.
			if (!IsLevelUp) {
				if (UI030_NewLession.Inst != null) {
					if (!GameMain.saveData.NewTeachIsOvered_7_1) {
						UI030_NewLession.Inst.Open ("7_1");
					}
				}
				if (UI030_NewLession.Inst != null) {
					if (!GameMain.saveData.NewTeachIsOvered_7_2) {
						if (GameMain.saveData.NewTeachIsOvered_7_1) {
							if (GameMain.saveData.EatMonElement >= GameMain.SLIME_MONELEMENT_LIMIT) {
								UI030_NewLession.Inst.Open ("7_2");
							}
						}
					}
				}
			}
			StartCoroutine (ToRetriveAnimationNoneMon (caughtMon));
		}
		// StartCoroutine runs each coroutine up to its first yield before returning, so the slime
		// and effects are already built when the caught unit is deleted.
		PlayerBaseUnit.DeleteCatchPlayer (caughtMon.Ability.UID);
	}

	/// <summary>
	/// Plays the eat and evolution sequence for a catch that duplicates an owned monster, then
	/// clears the gauge, the slime type and the eaten-item list and opens the owned unit's detail
	/// view. The timing is fixed: 0.4 s of eating, 3 s, cleanup, 0.5 s, then 3 s of evolution, and
	/// IsEvoing holds input for the whole sequence.
	/// </summary>
	IEnumerator ToRetriveAnimationGetSameMonster (PlayerBaseUnit OriginMon, PlayerBaseUnit NewMons) {
		SoundManager.Inst.PlayAudio ("Sound/Audio/ToRetrive");
		IsEvoing = true;
		List<GameObject> ItemObjs = new List<GameObject> ();
		SlimeClickTapIcon.gameObject.SetActive (false);
		GameMain.Inst._UI3DSlimeEatCamera.SetActive (true);
		Slime = GetSlimeForData ();
		Anim = Slime.GetComponentInChildren<Animator> ();
		Slime.transform.position = SlimeMovePoints [0].position;
		fx = ParticlePool.Inst.LoadParticle (9817);
		fx1 = ParticlePool.Inst.LoadParticle (9819);
		if (fx != null) {
			fx.transform.parent = Slime.transform;
			fx.transform.localPosition = Vector3.zero;
			// Dividing by the slime's scale cancels it, so the effect keeps its own size: on a
			// slime scaled 2, the effect gets 0.5.
			fx.transform.localScale = new Vector3 (1f / Slime.transform.localScale.x, 1f / Slime.transform.localScale.y, 1f / Slime.transform.localScale.z);
		}
		if (fx1 != null) {
			fx1.transform.parent = Slime.transform;
			fx1.transform.localPosition = Vector3.zero;
			fx1.transform.localScale = new Vector3 (1f / Slime.transform.localScale.x, 1f / Slime.transform.localScale.y, 1f / Slime.transform.localScale.z);
		}
		// The eaten model is attached to the EatItem_99 node inside the second effect so it moves
		// with that effect.
		var Parent = fx1 != null ? fx1.transform.Find ("EatItem_99") : null;
		//吸收怪物
		GameObject MonD = GameMain.Inst.GetModel ("Models/Monster", OriginMon.MData.Model);
		// A model that can't be loaded is replaced before it is used.
		if (MonD == null) {
			MonD = GameMain.Inst.GetModel ("Models/Monster", "monster_071");
		}
		yield return null;
		ItemObjs.Add (MonD);
		MonD.transform.parent = Parent;
		// Giving the model the slime's layer makes layer-based camera culling treat both alike.
		MonD.layer = Slime.layer;
		MonD.transform.localPosition = Vector3.zero;
		MonD.transform.localScale = Vector3.one;
		MonD.SetActive (true);
		if (fx != null) {
			fx.gameObject.SetActive (true);
		}
		if (fx1 != null) {
			fx1.gameObject.SetActive (true);
		}
		Anim.Play ("eat");
		yield return new WaitForSeconds (0.4f);
		for (int i = 0; i < ItemObjs.Count; i++) {
			ItemObjs [i].SetActive (false);
		}
		yield return new WaitForSeconds (3f);
		//destory
		for (int i = 0; i < ItemObjs.Count; i++) {
			Destroy (ItemObjs [i]);
		}
		if (fx != null) {
			Destroy (fx.gameObject);
		}
		if (fx1 != null) {
			Destroy (fx1.gameObject);
		}
		yield return new WaitForSeconds (0.5f);
		//destory over
		Slime.transform.position = SlimeMovePoints [0].position;
		// The slime goes back to point 0 with point 0's rotation, and its walk tween is removed so
		// the evolution plays in place.
		Slime.transform.rotation = SlimeMovePoints [0].rotation;
		TweenPosition tween = Slime.GetComponent<TweenPosition> ();
		if (tween != null) {
			Destroy (tween);
		}
		Anim.Play ("evolution");
		fx2 = ParticlePool.Inst.LoadParticle (9818);
		if (fx2 != null) {
			fx2.transform.localPosition = SlimeMovePoints [0].position;
			fx2.transform.localScale = Vector3.one;
			fx2.gameObject.SetActive (true);
		}
		yield return new WaitForSeconds (3f);
		IsEvoing = false;
		this.gameObject.SetActive (false);

		// The gauge, trait and EattedItems are cleared only after the animation, so every rate
		// calculator starts from base weights on the next feeding.
		GameMain.saveData.EatMonElement = 0;
		GameMain.saveData.SlimeType = 0;
		GameMain.saveData.EattedItems = new List<uint> ();
		// The owned unit gets this increment and is the one shown; NewMons, the eaten unit, has
		// left the rescue box.
		OriginMon.Ability.EvoCount += 1;
		CloseSlime ();
		UI000_Common.Inst.OpenAlphaMask (0.5f, 1, null);
		GameMain.Inst.MonDetailFromState = MonDetailFrom.UI018_EatCatchMon_GetNewMon;
		UI009_MemberDetials.Inst.Open (OriginMon, true);
	}

	/// <summary>
	/// Runs the same eat and evolution sequence as the duplicate case, then hides the slime and
	/// shows the new monster's model playing its attack clip. Only after that wait are the gauge,
	/// trait and eaten items cleared and the new unit's detail view opened.
	/// </summary>
	IEnumerator ToRetriveAnimationGetNewMonster (PlayerBaseUnit OriginMon, PlayerBaseUnit NewMons) {
		SoundManager.Inst.PlayAudio ("Sound/Audio/ToRetrive");
		IsEvoing = true;
		SlimeClickTapIcon.gameObject.SetActive (false);
		List<GameObject> ItemObjs = new List<GameObject> ();
		GameMain.Inst._UI3DSlimeEatCamera.SetActive (true);
		Slime = GetSlimeForData ();
		Anim = Slime.GetComponentInChildren<Animator> ();
		Slime.transform.position = SlimeMovePoints [0].position;
		fx = ParticlePool.Inst.LoadParticle (9817);
		fx1 = ParticlePool.Inst.LoadParticle (9819);
		if (fx != null) {
			fx.transform.parent = Slime.transform;
			fx.transform.localPosition = Vector3.zero;
			fx.transform.localScale = new Vector3 (1f / Slime.transform.localScale.x, 1f / Slime.transform.localScale.y, 1f / Slime.transform.localScale.z);
		}
		if (fx1 != null) {
			fx1.transform.parent = Slime.transform;
			fx1.transform.localPosition = Vector3.zero;
			fx1.transform.localScale = new Vector3 (1f / Slime.transform.localScale.x, 1f / Slime.transform.localScale.y, 1f / Slime.transform.localScale.z);
		}
		var Parent = fx1 != null ? fx1.transform.Find ("EatItem_99") : null;
		//吸收怪物
		GameObject MonD = GameMain.Inst.GetModel ("Models/Monster", OriginMon.MData.Model);
		if (MonD == null) {
			MonD = GameMain.Inst.GetModel ("Models/Monster", "monster_071");
		}
		yield return null;
		ItemObjs.Add (MonD);
		MonD.transform.parent = Parent;
		MonD.layer = Slime.layer;
		MonD.transform.localPosition = Vector3.zero;
		MonD.transform.localScale = Vector3.one;
		MonD.SetActive (true);
		if (fx != null) {
			fx.gameObject.SetActive (true);
		}
		if (fx1 != null) {
			fx1.gameObject.SetActive (true);
		}
		Anim.Play ("eat");
		yield return new WaitForSeconds (0.4f);
		for (int i = 0; i < ItemObjs.Count; i++) {
			ItemObjs [i].SetActive (false);
		}
		yield return new WaitForSeconds (3f);
		//destory
		for (int i = 0; i < ItemObjs.Count; i++) {
			Destroy (ItemObjs [i]);
		}
		if (fx != null) {
			Destroy (fx.gameObject);
		}
		if (fx1 != null) {
			Destroy (fx1.gameObject);
		}
		yield return new WaitForSeconds (0.5f);
		//destory over
		Slime.transform.position = SlimeMovePoints [0].position;
		Slime.transform.rotation = SlimeMovePoints [0].rotation;
		TweenPosition tween = Slime.GetComponent<TweenPosition> ();
		if (tween != null) {
			Destroy (tween);
		}
		IsEvoing = true;
		Anim.Play ("evolution");
		fx2 = ParticlePool.Inst.LoadParticle (9818);
		if (fx2 != null) {
			fx2.transform.localPosition = SlimeMovePoints [0].position;
			fx2.transform.localScale = Vector3.one;
			fx2.gameObject.SetActive (true);
		}
		yield return new WaitForSeconds (3f);
		Slime.SetActive (false);
		//吸收後獲得怪物
		GameObject NewMonster = GameMain.Inst.GetModel ("Models/Monster", NewMons.MData.Model);
		if (NewMonster == null) {
			NewMonster = GameMain.Inst.GetModel ("Models/Monster", "monster_071");
		}
		NewMonster.transform.position = SlimeMovePoints [0].position;
		Animator NewMonAnim = NewMonster.GetComponentInChildren<Animator> ();
		NewMonAnim.Play ("attack");

		// The short wait gives the Animator time to enter the attack state before its speed is
		// read.
		yield return new WaitForSeconds (0.01f);
		float AttackTime = 0f;
		var clips = NewMonAnim.runtimeAnimatorController.animationClips;
		// The wait is the attack clip's length divided by the state speed, so a 1.2 s clip at
		// speed 2 waits 0.6 s; if several clip names contain attack, the last one found sets it.
		for (int i = 0; i < clips.Length; i++) {
			//Get current of spe
			if (clips [i].name.Contains ("attack")) {
				float cur = 1f / NewMonAnim.GetCurrentAnimatorStateInfo (0).speed;
				AttackTime = clips [i].length * cur;
			}
		}
		yield return new WaitForSeconds (AttackTime);
		IsEvoing = false;
		this.gameObject.SetActive (false);
		GameMain.saveData.EatMonElement = 0;
		GameMain.saveData.SlimeType = 0;
		GameMain.saveData.EattedItems = new List<uint> ();
		Destroy (NewMonster.gameObject);
		CloseSlime ();
		UI000_Common.Inst.OpenAlphaMask (0.5f, 1, null);
		GameMain.Inst.MonDetailFromState = MonDetailFrom.UI018_EatCatchMon_GetNewMon;
		UI009_MemberDetials.Inst.Open (NewMons, true);
	}

	/// <summary>
	/// Plays only the eating part for a catch that yields no monster. It sets IsMoving rather than
	/// IsEvoing, so the wander loop pauses but the buttons stay live; Init at the end runs
	/// MoveSlimeFinish, which clears IsMoving again.
	/// </summary>
	IEnumerator ToRetriveAnimationNoneMon (PlayerBaseUnit OriginMon) {
		SoundManager.Inst.PlayAudio ("Sound/Audio/ToRetrive");
		IsMoving = true;
		SlimeClickTapIcon.gameObject.SetActive (false);
		List<GameObject> ItemObjs = new List<GameObject> ();
		GameMain.Inst._UI3DSlimeEatCamera.SetActive (true);
		Slime = GetSlimeForData ();
		Anim = Slime.GetComponentInChildren<Animator> ();
		Slime.transform.position = SlimeMovePoints [0].position;
		fx = ParticlePool.Inst.LoadParticle (9817);
		fx1 = ParticlePool.Inst.LoadParticle (9819);
		if (fx != null) {
			fx.transform.parent = Slime.transform;
			fx.transform.localPosition = Vector3.zero;
			fx.transform.localScale = new Vector3 (1f / Slime.transform.localScale.x, 1f / Slime.transform.localScale.y, 1f / Slime.transform.localScale.z);
		}
		if (fx1 != null) {
			fx1.transform.parent = Slime.transform;
			fx1.transform.localPosition = Vector3.zero;
			fx1.transform.localScale = new Vector3 (1f / Slime.transform.localScale.x, 1f / Slime.transform.localScale.y, 1f / Slime.transform.localScale.z);
		}
		var Parent = fx1 != null ? fx1.transform.Find ("EatItem_99") : null;
		//吸收怪物
		GameObject MonD = GameMain.Inst.GetModel ("Models/Monster", OriginMon.MData.Model);
		if (MonD == null) {
			MonD = GameMain.Inst.GetModel ("Models/Monster", "monster_071");
		}
		yield return null;
		ItemObjs.Add (MonD);
		MonD.transform.parent = Parent;
		MonD.layer = Slime.layer;
		MonD.transform.localPosition = Vector3.zero;
		MonD.transform.localScale = Vector3.one;
		MonD.SetActive (true);
		if (fx != null) {
			fx.gameObject.SetActive (true);
		}
		if (fx1 != null) {
			fx1.gameObject.SetActive (true);
		}
		Anim.Play ("eat");
		yield return new WaitForSeconds (0.4f);
		for (int i = 0; i < ItemObjs.Count; i++) {
			ItemObjs [i].SetActive (false);
		}
		//彈出視窗等級
		if (IsLevelUp) {
			// The level panel opens while the effects still play; its callback LevelUpEnd later
			// runs Init again.
			UI028_LevelUpPanel.Inst.Open (new UI028_LevelUpPanel.OnLevelUpEndToDo (LevelUpEnd));
		}
		yield return new WaitForSeconds (3f);
		//destory
		for (int i = 0; i < ItemObjs.Count; i++) {
			Destroy (ItemObjs [i]);
		}
		if (fx != null) {
			Destroy (fx.gameObject);
		}
		if (fx1 != null) {
			Destroy (fx1.gameObject);
		}

		Init ();
	}
		

	/// <summary>
	/// Feeds the selected materials. Each resolved item's ID is appended to
	/// GameMain.saveData.EattedItems, which every rate calculator reads until a generation or a
	/// retrieve clears it. Experience and the gauge are applied and the items deleted before the
	/// animation coroutine starts.
	/// </summary>
	public void ToEatting (List<uint> materialUIDs) {
		//吸收素材
		this.gameObject.SetActive (true);
		SlimeClickTapIcon.gameObject.SetActive (false);
		SelectMaterialUIDs = materialUIDs;
		int ExpItem = 0;
		int MutationRateItem = 0;
		LastMaterialItems = new List<ItemUnit> ();
		for (int i = 0; i < materialUIDs.Count; i++) {
			// UID 0 marks an empty slot; UIDs not found in the inventory are skipped as well.
			if (materialUIDs [i] == 0) {
				continue;
			}
			ItemUnit item = ItemManager.Inst.GetItem (materialUIDs [i]);
			if (item != null) {
				LastMaterialItems.Add (item);
				GameMain.saveData.EattedItems.Add (item.ID);
			}
		}


		for (int i = 0; i < LastMaterialItems.Count; i++) {
			ExpItem += (int)LastMaterialItems [i].Exp;
			MutationRateItem += LastMaterialItems [i].MutationRate;
		}

		//天賦  2 增生 素材經驗提升
		TalentData expTalent = DataTableManager.GetTalentData (2);
		// Material experience gains the talent-2 percentage, rounded: 120 exp with 10% adds 12 for
		// 132.
		ExpItem += Mathf.RoundToInt (ExpItem * (expTalent.GetTalentPercect(GameMain.saveData.TalentLevel[2])/100f));
		
		var oldLevel = GameMain.Inst.ExpTransLevel(GameMain.saveData.Exp) ;
		GameMain.Inst.AddSlimeExp ((uint)ExpItem);
		PlayerExp.fillAmount = UI002_Main.Inst.getExpLine ();
		PlayLabelAnimation (ExpPlusValue, "+ " + ExpItem);
		PlayerLevel.text = GameMain.Inst.ExpTransLevel (GameMain.saveData.Exp).ToString ();
		if (GameMain.Inst.ExpTransLevel (GameMain.saveData.Exp) > oldLevel) {
			IsLevelUp = true;
		}

		int OldElement = GameMain.saveData.EatMonElement;
		// The gauge is capped at the limit, and the popup shows the capped amount: at 95 of 100
		// with 12 offered, 5 is added.
		if (GameMain.saveData.EatMonElement + MutationRateItem > GameMain.SLIME_MONELEMENT_LIMIT) {
			MutationRateItem = (GameMain.SLIME_MONELEMENT_LIMIT - GameMain.saveData.EatMonElement);
			GameMain.saveData.EatMonElement = GameMain.SLIME_MONELEMENT_LIMIT;
		} else {
			GameMain.saveData.EatMonElement += (byte)MutationRateItem; 
		}
		if (OldElement < 50 && GameMain.saveData.EatMonElement >= 50) {
			SlimeGetTire ();
		}
		//判斷原子
		MonElementLabel.text = GameMain.saveData.EatMonElement.ToString () + " / " + GameMain.SLIME_MONELEMENT_LIMIT;
		//變化的原子數值
		PlayLabelAnimation (MonElementPlusValue, "+ " + MutationRateItem);

		//刪除吸收素材
		for (int i = 0; i < SelectMaterialUIDs.Count; i++) {
			if (SelectMaterialUIDs [i] == 0) {
				continue;
			}
			// One unit of each selected item is deleted by UID.
			ItemManager.Inst.DeleteItem (SelectMaterialUIDs [i], 1);
		}
		//吸收素材動畫
		ItemObjs = new List<GameObject> ();
		for (int i = 0; i < LastMaterialItems.Count; i++) {
			// A missing model is replaced before it is added to ItemObjs, which the animation uses.
			if (LastMaterialItems [i].IData.ID == 0) {
				continue;
			}
			GameObject itemModel = GameMain.Inst.GetModel ("Models/Item", LastMaterialItems [i].Art3D);
			if (itemModel == null) {
				itemModel = GameMain.Inst.GetModel ("Models/Item", "i_50005");
			}
			ItemObjs.Add (itemModel);
			itemModel.SetActive (false);
		}
		// The coroutine takes over the slime from its first frame; the lesson checks below run
		// immediately, while the animation is still at its start.
		StartCoroutine (ToEattingAnimation (LastMaterialItems));
		if (!IsLevelUp) {
			//吸收原子 滿 100 時 時候
			if (UI030_NewLession.Inst != null) {
				if (!GameMain.saveData.NewTeachIsOvered_7_1) {
					UI030_NewLession.Inst.Open ("7_1");
				}
			}
			if (UI030_NewLession.Inst != null) {
				if (!GameMain.saveData.NewTeachIsOvered_7_2) {
					if (GameMain.saveData.NewTeachIsOvered_7_1) {
						if (GameMain.saveData.EatMonElement >= GameMain.SLIME_MONELEMENT_LIMIT) {
							UI030_NewLession.Inst.Open ("7_2");
						}
					}
				}
			}
		}

	}

	/// <summary>
	/// Rebuilds the slime at point 0 and attaches each prepared item model to the effect child at
	/// the same position as the model in ItemObjs. After 0.4 s of eating the models are hidden and
	/// the level panel opens if needed; after 3 more seconds the models and effects are destroyed
	/// and Init refreshes the screen.
	/// </summary>
	IEnumerator ToEattingAnimation (List<ItemUnit> Items) {
		SoundManager.Inst.PlayAudio ("Sound/Audio/ToEatting");
		IsMoving = true;
		SlimeClickTapIcon.gameObject.SetActive (false);
		GameMain.Inst._UI3DSlimeEatCamera.SetActive (true);
		Slime = GetSlimeForData ();
		Anim = Slime.GetComponentInChildren<Animator> ();
		Slime.transform.position = SlimeMovePoints [0].position;
		fx = ParticlePool.Inst.LoadParticle (9817);
		fx1 = ParticlePool.Inst.LoadParticle (9819);
		if (fx != null) {
			fx.transform.parent = Slime.transform;
			fx.transform.localPosition = Vector3.zero;
			fx.transform.localScale = new Vector3 (1f / Slime.transform.localScale.x, 1f / Slime.transform.localScale.y, 1f / Slime.transform.localScale.z);
		}
		if (fx1 != null) {
			fx1.transform.parent = Slime.transform;
			fx1.transform.localPosition = Vector3.zero;
			fx1.transform.localScale = new Vector3 (1f / Slime.transform.localScale.x, 1f / Slime.transform.localScale.y, 1f / Slime.transform.localScale.z);
		}
		int counter = 0;
		for (int i = 0; i < ItemObjs.Count; i++) {
			// Model i goes under child i of the second effect, so that effect needs at least as
			// many children as ItemObjs has models.
			var Parent = fx1 != null ? fx1.transform.GetChild (counter) : null;
			//吸收素材材料動畫 驅除
			ItemObjs[i].SetActive (true);
			GameObject itemModel = ItemObjs [i];
			itemModel.transform.parent = Parent;
			itemModel.layer = Slime.layer;
			itemModel.transform.localPosition = Vector3.zero;
			itemModel.transform.localScale = Vector3.one;
			if (itemModel == null) {
				itemModel = GameMain.Inst.GetModel ("Models/Item", "i_50005");
			}
			itemModel.SetActive (true);
			counter++;
		}
		if (fx != null) {
			fx.gameObject.SetActive (true);
		}
		if (fx1 != null) {
			fx1.gameObject.SetActive (true);
		}
		Anim.Play ("eat");
		yield return new WaitForSeconds (0.4f);
		for (int i = 0; i < ItemObjs.Count; i++) {
			ItemObjs [i].SetActive (false);
		}
		//彈出視窗等級
		if (IsLevelUp) {
			UI028_LevelUpPanel.Inst.Open (new UI028_LevelUpPanel.OnLevelUpEndToDo (LevelUpEnd));
		}
		yield return new WaitForSeconds (3f);
		//destory
		for (int i = 0; i < ItemObjs.Count; i++) {
			Destroy (ItemObjs [i]);
		}
		if (fx != null) {
			Destroy (fx.gameObject);
		}
		if (fx1 != null) {
			Destroy (fx1.gameObject);
		}
		Init ();
	}

	/// <summary>
	/// Rolls the slime's trait when the gauge first reaches 50. Rolls 1 to 50 pick an attribute
	/// type (attribute r gives type r + 1), 51 to 75 a body type (9 to 11), and 76 to 100 a
	/// movement type (12 or 13). Out-of-range results fall back to a fixed type and are printed.
	/// The weights depend on the items eaten so far.
	/// </summary>
	void SlimeGetTire () {
		int traitRoll = UnityEngine.Random.Range (1, 101);
		if (traitRoll <= 50) {
			// Attribute 1 has weight 0 in AttriRateCaculator, so type 2 is not reached through
			// this roll.
			int r = GetAttriResult (null);
			if (r == 0) {
				GameMain.saveData.SlimeType = 1;
			} else if (r == 1) {
				GameMain.saveData.SlimeType = 2;
			} else if (r == 2) {
				GameMain.saveData.SlimeType = 3;
			} else if (r == 3) {
				GameMain.saveData.SlimeType = 4;
			} else if (r == 4) {
				GameMain.saveData.SlimeType = 5;
			} else if (r == 5) {
				GameMain.saveData.SlimeType = 6;
			} else if (r == 6) {
				GameMain.saveData.SlimeType = 7;
			} else if (r == 7) {
				GameMain.saveData.SlimeType = 8;
			} else {
				GameMain.saveData.SlimeType = 7;
				print ("50%決定屬性有誤 Result : "+r);
			}
		} else if (traitRoll > 50 && traitRoll <= 75) {
			int body = GetBodyType ();
			if (body + 1 == 1) {
				GameMain.saveData.SlimeType = 9;
			} else if (body + 1 == 2) {
				GameMain.saveData.SlimeType = 10;
			} else if (body + 1 == 3) {
				GameMain.saveData.SlimeType = 11;
			} else {
				GameMain.saveData.SlimeType = 10;
				print ("50%決定體型有誤 Result : " + body);
			}
		} else if (traitRoll > 75) {
			int move = GetMoveType ();
			if (move == 0) {
				GameMain.saveData.SlimeType = 12;
			} else if (move == 1) {
				GameMain.saveData.SlimeType = 13;
			} else {
				GameMain.saveData.SlimeType = 13;
				print ("50%決定飛行有誤 Result : " + move);
			}
		} else {
			print ("進行第一階段變化有錯 : ClassA" + traitRoll);
			GameMain.saveData.SlimeType = 12;
		}
		ChangeSlimeTypeIcon ();

	}

	/// <summary>
	/// Turns a full gauge into a monster. Checks run in order (gauge at the limit, enough coins,
	/// room in the player pack), and each failure only shows a message. A monster made from eaten
	/// items may be chosen, otherwise one is drawn by the slime's trait, rarity and occupation.
	/// Coins are paid and the gauge, trait and eaten-item list reset only when a unit is produced.
	/// </summary>
	public void ToGeneration () {
		if (IsEvoing) {
			return ;
		}
		// The shown cost, reduced by the talent, is both checked and subtracted further down.
		int cost = GameMain.Inst.ExpTransLevel (GameMain.saveData.Exp) * 100;
		TalentData tData = DataTableManager.GetTalentData (1);
		cost -= (int)(cost * (tData.GetTalentPercect (GameMain.saveData.TalentLevel [1]) / 100f));
		if (GameMain.saveData.EatMonElement < GameMain.SLIME_MONELEMENT_LIMIT) {
			string tip = DataTableManager.GetTableString (50106);
			// The message reports the missing gauge: at 70 of 100, {#a} becomes 30.
			string missing = (GameMain.SLIME_MONELEMENT_LIMIT - GameMain.saveData.EatMonElement).ToString ();
			tip = tip.Replace ("{#a}", missing);
			UI000_Common.Inst.ShowConfirmDialog (tip, null);
		} else if (GameMain.saveData.Coin < cost) {
			UI000_Common.Inst.ShowConfirmDialog (DataTableManager.GetTableString (50102), null);
		} else if (GameMain.Inst.CheckPlayerPackFull ()) {
			UI000_Common.Inst.ShowConfirmDialog (DataTableManager.GetTableString (50096), null);
		} else {
			// Index 0 holds the rarity 1 to 5 and index 4 the occupation; the monster lookups
			// below use these two.
			int[] eParas = GetEatParas ();
			MonsterData mData = null;
			Dictionary<uint,float> OriginalMonGetRates = GetItemToMonRate ();
			Dictionary<uint,float> MonGetRates = new Dictionary<uint, float> ();
			// Only item-made monsters whose move type, body type or attribute matches the slime's
			// trait stay candidates; type 0 keeps none.
			if(OriginalMonGetRates!=null){
				if (OriginalMonGetRates.Count > 0) {
					foreach (KeyValuePair<uint,float> value in OriginalMonGetRates) {
						var traceMData = DataTableManager.GetMonsterData (value.Key);
						if (traceMData.ID != 0) {
							if (GameMain.saveData.SlimeType == 13) {
								if (traceMData.MoveType == 1) {
									MonGetRates.Add (value.Key, value.Value);
								}
							} else if (GameMain.saveData.SlimeType == 12) {
								if (traceMData.MoveType == 0) {
									MonGetRates.Add (value.Key, value.Value);
								}
							} else if (GameMain.saveData.SlimeType == 9) {
								if (traceMData.BodType == 1) {
									MonGetRates.Add (value.Key, value.Value);
								}
							} else if (GameMain.saveData.SlimeType == 10) {
								if (traceMData.BodType == 2) {
									MonGetRates.Add (value.Key, value.Value);
								}
							} else if (GameMain.saveData.SlimeType == 11) {
								if (traceMData.BodType == 3) {
									MonGetRates.Add (value.Key, value.Value);
								}
							} else if (GameMain.saveData.SlimeType == 1) {
								if (traceMData.Attribute == 0) {
									MonGetRates.Add (value.Key, value.Value);
								}
							} else if (GameMain.saveData.SlimeType == 2) {
								if (traceMData.Attribute == 1) {
									MonGetRates.Add (value.Key, value.Value);
								}
							} else if (GameMain.saveData.SlimeType == 3) {
								if (traceMData.Attribute == 2) {
									MonGetRates.Add (value.Key, value.Value);
								}
							} else if (GameMain.saveData.SlimeType == 4) {
								if (traceMData.Attribute == 3) {
									MonGetRates.Add (value.Key, value.Value);
								}
							} else if (GameMain.saveData.SlimeType == 5) {
								if (traceMData.Attribute == 4) {
									MonGetRates.Add (value.Key, value.Value);
								}
							} else if (GameMain.saveData.SlimeType == 6) {
								if (traceMData.Attribute == 5) {
									MonGetRates.Add (value.Key, value.Value);
								}
							} else if (GameMain.saveData.SlimeType == 7) {
								if (traceMData.Attribute == 6) {
									MonGetRates.Add (value.Key, value.Value);
								}
							} else if (GameMain.saveData.SlimeType == 8) {
								if (traceMData.Attribute == 7) {
									MonGetRates.Add (value.Key, value.Value);
								}
							}
						}
					}
				}
			}
			//當終於決定史萊姆特性後又判斷有沒有增生出怪物
			if (MonGetRates.Count > 0) {
				//決定出的怪物機率
				float MonsterRate = UnityEngine.Random.Range (1f, 100f);
				// Each candidate whose rate is at or above the roll is assigned in turn, so the
				// last qualifying entry in dictionary order wins. Rates are 0.5 per eaten item
				// carrying that key, so six such items give 3.0, which qualifies only on rolls
				// from 1 to 3, about a 2% chance.
				foreach (var value in MonGetRates) {
					if (value.Value >= MonsterRate) {
						print ("增生 物品生怪物 隨出來的機率 : " + value.Value + " , 怪物機率 : " + value.Value);
						mData = DataTableManager.GetMonsterData (value.Key);
					}
				}
			}
			//如果增生不為增生物品出來的怪物
			if (mData==null) {
				if (GameMain.saveData.SlimeType == 13) {
					mData = DataTableManager.GetEatMonsterMoveType (1, eParas [0], eParas [4]);
				} else if (GameMain.saveData.SlimeType == 12) {
					mData = DataTableManager.GetEatMonsterMoveType (0, eParas [0], eParas [4]);
				} else if (GameMain.saveData.SlimeType == 9) {
					mData = DataTableManager.GetEatMonsterBodyType (1, eParas [0], eParas [4]);
				} else if (GameMain.saveData.SlimeType == 10) {
					mData = DataTableManager.GetEatMonsterBodyType (2, eParas [0], eParas [4]);
				} else if (GameMain.saveData.SlimeType == 11) {
					mData = DataTableManager.GetEatMonsterBodyType (3, eParas [0], eParas [4]);
				} else if (GameMain.saveData.SlimeType == 1) {
					mData = DataTableManager.GetEatMonsterAttribute (0, eParas [0], eParas [4]);
				} else if (GameMain.saveData.SlimeType == 3) {
					mData = DataTableManager.GetEatMonsterAttribute (2, eParas [0], eParas [4]);
				} else if (GameMain.saveData.SlimeType == 4) {
					mData = DataTableManager.GetEatMonsterAttribute (3, eParas [0], eParas [4]);
				} else if (GameMain.saveData.SlimeType == 5) {
					mData = DataTableManager.GetEatMonsterAttribute (4, eParas [0], eParas [4]);
				} else if (GameMain.saveData.SlimeType == 6) {
					mData = DataTableManager.GetEatMonsterAttribute (5, eParas [0], eParas [4]);
				} else if (GameMain.saveData.SlimeType == 7) {
					mData = DataTableManager.GetEatMonsterAttribute (6, eParas [0], eParas [4]);
				} else if (GameMain.saveData.SlimeType == 8) {
					mData = DataTableManager.GetEatMonsterAttribute (7, eParas [0], eParas [4]);
				} else {
					print ("不屬於任何一個可進化選擇 : " + GameMain.saveData.SlimeType);
					GameMain.saveData.SlimeType = 12;
				}
			}	
			// With no monster, nothing is paid or reset; the rolls are printed and the trait is
			// set to 12.
			if (mData == null) {
				print ("增生出錯誤的怪物");
				print ("Paras [0] : " + eParas [0]);
				print ("Paras [1] : " + eParas [1]);
				print ("Paras [2] : " + eParas [2]);
				print ("Paras [3] : " + eParas [3]);
				print ("Paras [4] : " + eParas [4]);
				print ("Paras [5] : " + eParas [5]);
				GameMain.saveData.SlimeType = 12;

			} else {
				SoundManager.Inst.PlayAudio ("Sound/Audio/Click04");
				// For an owned ID, that unit's evolution count rises instead of a unit being
				// added.
				if (GameMain.Inst.PlayerPack.ContainsKey (mData.ID)) {
					GameMain.saveData.EatMonElement = 0;
					GameMain.saveData.SlimeType = 0;
					GameMain.saveData.Coin -= cost;
					GameMain.saveData.EattedItems = new List<uint>();
					//增加進化次數
					GameMain.Inst.PlayerPack [mData.ID].Ability.EvoCount += 1;
					StartCoroutine (ToGenerationAnimationGetSameMonster (mData));
				}else if(mData.ID==10000){
					print ("增生出 10000 的怪物");
					print ("Paras [0] : " + eParas [0]);
					print ("Paras [1] : " + eParas [1]);
					print ("Paras [2] : " + eParas [2]);
					print ("Paras [3] : " + eParas [3]);
					print ("Paras [4] : " + eParas [4]);
					print ("Paras [5] : " + eParas [5]);
				}else if(mData.ID==10999){
					print ("增生出 10999 的怪物");
					print ("Paras [0] : " + eParas [0]);
					print ("Paras [1] : " + eParas [1]);
					print ("Paras [2] : " + eParas [2]);
					print ("Paras [3] : " + eParas [3]);
					print ("Paras [4] : " + eParas [4]);
					print ("Paras [5] : " + eParas [5]);
				} else {
					PlayerBaseUnit NewMons = PlayerBaseUnit.CreatePlayer (mData.ID);
					// Payment and reset happen only after a unit has been created.
					if (NewMons != null) {
						GameMain.saveData.EatMonElement = 0;
						GameMain.saveData.SlimeType = 0;
						GameMain.saveData.Coin -= cost;
						GameMain.saveData.EattedItems = new List<uint>();
						//新獲得怪物存入遊戲內  背包中
						StartCoroutine (ToGenerationAnimationGetNewMonter (NewMons));
					} else {
						print ("獲得魔物有誤");
					}
				}
			}
		}
	}

	/// <summary>
	/// Evolves the existing slime in place at point 0 for 3 seconds, then opens the owned unit's
	/// details. It relies on the Slime and Anim set by Init or an earlier animation.
	/// </summary>
	IEnumerator ToGenerationAnimationGetSameMonster (MonsterData Mon) {
		SoundManager.Inst.PlayAudio ("Sound/Audio/ToGeneration");
		SlimeClickTapIcon.gameObject.SetActive (false);
		Slime.transform.position = SlimeMovePoints [0].position;
		Slime.transform.rotation = SlimeMovePoints [0].rotation;
		TweenPosition tween = Slime.GetComponent<TweenPosition> ();
		if (tween != null) {
			Destroy (tween);
		}
		IsEvoing = true;
		Anim.Play ("evolution");
		fx2 = ParticlePool.Inst.LoadParticle (9818);
		if (fx2 != null) {
			fx2.transform.localPosition = SlimeMovePoints [0].position;
			fx2.transform.localScale = Vector3.one;
			fx2.gameObject.SetActive (true);
		}
		yield return new WaitForSeconds (3f);
		IsEvoing = false;
		this.gameObject.SetActive (false);
		//吸收後獲得怪物
		GameMain.Inst.MonSelectNatureFromState = MonSelectNatureSkillFrom.UI012_EatMain;
		CloseSlime ();
		GameMain.Inst.MonDetailFromState = MonDetailFrom.UI012_EatMain_General;
		UI009_MemberDetials.Inst.Open (GameMain.Inst.PlayerPack [Mon.ID], true);
	}

	/// <summary>
	/// Evolves the slime, then swaps it for the new monster's model playing its attack clip before
	/// opening the new unit's details; the attack wait is worked out as in
	/// ToRetriveAnimationGetNewMonster.
	/// </summary>
	IEnumerator ToGenerationAnimationGetNewMonter (PlayerBaseUnit NewMons) {
		SoundManager.Inst.PlayAudio ("Sound/Audio/ToGeneration");
		SlimeClickTapIcon.gameObject.SetActive (false);
		Slime.transform.position = SlimeMovePoints [0].position;
		Slime.transform.rotation = SlimeMovePoints [0].rotation;
		TweenPosition tween = Slime.GetComponent<TweenPosition> ();
		if (tween != null) {
			Destroy (tween);
		}
		IsEvoing = true;
		Anim.Play ("evolution");
		fx2 = ParticlePool.Inst.LoadParticle (9818);
		if (fx2 != null) {
			fx2.transform.localPosition = SlimeMovePoints [0].position;
			fx2.transform.localScale = Vector3.one;
			fx2.gameObject.SetActive (true);
		}
		yield return new WaitForSeconds (3f);
		Slime.SetActive (false);
		//吸收後獲得怪物
		GameObject NewMonster = GameMain.Inst.GetModel ("Models/Monster", NewMons.MData.Model);
		if (NewMonster == null) {
			NewMonster = GameMain.Inst.GetModel ("Models/Monster", "monster_071");
		}
		NewMonster.transform.position = SlimeMovePoints [0].position;
		Animator NewMonAnim = NewMonster.GetComponentInChildren<Animator> ();
		NewMonAnim.Play ("attack");
		yield return new WaitForSeconds (0.01f);
		float AttackTime = 0f;
		var clips = NewMonAnim.runtimeAnimatorController.animationClips;
		for (int i = 0; i < clips.Length; i++) {
			//Get current of spe
			if (clips [i].name.Contains ("attack")) {
				float cur = 1f / NewMonAnim.GetCurrentAnimatorStateInfo (0).speed;
				AttackTime = clips [i].length * cur;
			}
		}
		yield return new WaitForSeconds (AttackTime);
		IsEvoing = false;
		this.gameObject.SetActive (false);
		Destroy (NewMonster.gameObject);
		CloseSlime ();
		UI000_Common.Inst.OpenAlphaMask (0.5f, 1, null);
		GameMain.Inst.MonDetailFromState = MonDetailFrom.UI012_EatMain_General;
		UI009_MemberDetials.Inst.Open (NewMons, true);
	}

	/// <summary>
	/// Weighted roll over six tiers whose weights sum to 100 for rarities 1 to 5. The roll runs 1
	/// to 100 and the first cumulative sum at or above it wins: for rarity 1 the sums are 15, 65,
	/// 85, 95, 98, 100, so 70 gives tier 2. Tier 0 returns 80000 and other tiers a random ability
	/// of that tier; an unknown rarity leaves the list empty and returns 80000.
	/// </summary>
	uint GetNaturalSkill (MonsterData mData) {
		//random 出特性
		List<int> RareChance = new List<int> ();
		
		if (mData.Rare == 1) {
			RareChance.Add (15);
			RareChance.Add (50);
			RareChance.Add (20);
			RareChance.Add (10);
			RareChance.Add (3);
			RareChance.Add (2);
		}
		
		if (mData.Rare == 2) {
			RareChance.Add (10);
			RareChance.Add (15);
			RareChance.Add (50);
			RareChance.Add (20);
			RareChance.Add (3);
			RareChance.Add (2);
		}
		
		if (mData.Rare == 3) {
			RareChance.Add (5);
			RareChance.Add (10);
			RareChance.Add (15);
			RareChance.Add (50);
			RareChance.Add (15);
			RareChance.Add (5);
		}
		
		if (mData.Rare == 4) {
			RareChance.Add (0);
			RareChance.Add (0);
			RareChance.Add (10);
			RareChance.Add (30);
			RareChance.Add (50);
			RareChance.Add (10);
		}
		
		if (mData.Rare == 5) {
			RareChance.Add (0);
			RareChance.Add (0);
			RareChance.Add (0);
			RareChance.Add (20);
			RareChance.Add (30);
			RareChance.Add (50);
		}
		
		int RandomNumber = UnityEngine.Random.Range (1, 101);
		int AddRate = 0, ReturnResult = 0;
		for (int i = 0; i < RareChance.Count; i++) {
			AddRate = AddRate + RareChance [i];
			if (AddRate >= RandomNumber) {
				ReturnResult = i;
				break;
			}
		}
		if (ReturnResult == 0) {
			return 80000;
		}
		return DataTableManager.GetRandomNaturalAbility (ReturnResult).ID;
	}

	/// <summary>
	/// Refreshes the screen through Init and nothing more.
	/// </summary>
	void GetEatFinish () {
		Init ();
	}

	/// <summary>
	/// Bundles one roll of each category: [0] rarity 1 to 5, [1] attribute, [2] body index, [3]
	/// movement index, [4] occupation index, [5] always 0. Each roll reads the current EattedItems
	/// weights.
	/// </summary>
	int[] GetEatParas () {
		int[] result = new int[6];
		result [0] = GetRareResult ();
		result [1] = GetAttriResult ();
		result [2] = GetBodyType ();
		result [3] = GetMoveType ();
		result [4] = GetOccuResult ();
		result [5] = 0;
		return result;
	}

	/// <summary>
	/// Float roll from 0 to the summed rarity weights; the first cumulative sum at or above it
	/// gives the rarity, returned 1-based. With base weights 30, 30, 20, 9, 1 (total 90), a roll of
	/// 75 passes 30 and 60 and stops at 80, giving rarity 3.
	/// </summary>
	public int GetRareResult () {
		float[] RareChance = new float[5];
		float TempAddRate=0,RandomNumber=0;
		int ReturnResult=0;
		float AddRate=0;
		RareChance = RareRateCaculator ();
		for (int i = 0; i < RareChance.Length; i++) {
			TempAddRate += RareChance [i];
		}
		RandomNumber = UnityEngine.Random.Range (0, TempAddRate);
		for (int i = 0; i < RareChance.Length; i++) {
			AddRate = AddRate + RareChance [i];
			if (AddRate >= RandomNumber) {
				ReturnResult = i+1;
				break;
			}
		}
		return ReturnResult; // 回傳等級(Result = 1 2 3 4 5 )
	}

	/// <summary>
	/// Starts from 30, 30, 20, 9, 1 and adds the talent-0 value to rarities 3 to 5, so talent 2
	/// gives 30, 30, 22, 11, 3. Each eaten item adds 0.5 to the 1-based slots named by its Rare and
	/// Rare2 fields unless they hold ITEM_EMPTY_VALUE.
	/// </summary>
	float[] RareRateCaculator () {
		float[] RareRates = new float[5];
		RareRates [0] = 30f;
		RareRates [1] = 30f;
		RareRates [2] = 20f;
		RareRates [3] = 9f;
		RareRates [4] = 1f;

		//天賦
		byte TalentV = DataTableManager.GetTalentData (0).GetTalentPercect (GameMain.saveData.TalentLevel [0]);
		RareRates [2] += TalentV;
		RareRates [3] += TalentV;
		RareRates [4] += TalentV;

		//進化素材轉換數值
		for (int i = 0; i < GameMain.saveData.EattedItems.Count; i++) {
			ItemData traceData = DataTableManager.GetItemData (GameMain.saveData.EattedItems [i]);
			if (traceData.Rare != GameMain.ITEM_EMPTY_VALUE) {
				RareRates [traceData.Rare - 1] += 0.5f;
			}
			if (traceData.Rare2 != GameMain.ITEM_EMPTY_VALUE) {
				if (traceData.Rare2 == 0) {
					print (traceData.ID);
				}
				RareRates [traceData.Rare2 - 1] += 0.5f;
			}
		}
		return RareRates;
	}
		
	//判斷體型  取得體型
	public int GetBodyType () {
		// Returns a 0-based body index drawn from BodyTypeRateCaculator, which SlimeGetTire maps
		// to types 9 to 11. With base weights 45, 30, 25, a roll of 80 passes 45 and 75 and stops
		// at 100, giving 2. The total sums as many weights as BodyType has values.
		float AddRate = 0;
		int ReturnResult = 0;
		float TempRate = 0, RandomNumber = 0;
		int EnumCount = Enum.GetValues (typeof(BodyType)).Length;

		List<float> BodyTypeRates = BodyTypeRateCaculator ();
		for (int i = 0; i < EnumCount; i++) {
			TempRate += BodyTypeRates [i];
		}
		RandomNumber = UnityEngine.Random.Range (0, TempRate);

		for (int i = 0; i < BodyTypeRates.Count; i++) {
			AddRate = AddRate + BodyTypeRates [i];
			if (AddRate >= RandomNumber) {
				ReturnResult = i;
				break;
			}
		}
		return ReturnResult;
	}

	/// <summary>
	/// Base weights 45, 30, 25; each eaten item adds 0.5 to the slot for its 1-based BodyType.
	/// </summary>
	List<float> BodyTypeRateCaculator () {
		List<float> BodyRate = new List<float> ();
		//體型基本機率
		BodyRate.Add (45f);
		BodyRate.Add (30f);
		BodyRate.Add (25f);

		for (int i = 0; i < GameMain.saveData.EattedItems.Count; i++) {
			ItemData traceItem = DataTableManager.GetItemData (GameMain.saveData.EattedItems [i]);
			if (traceItem.BodyType != GameMain.ITEM_EMPTY_VALUE) {
				BodyRate [traceItem.BodyType - 1] += 0.5f;
			}
		}
		return BodyRate;
	}

	//判斷移動型態 
	public int GetMoveType () {
		// Same draw as GetBodyType over MoveTypeRateCaculator: 0 maps to type 12 and 1 to type 13,
		// and with base weights 30 and 10, 1 comes up about a quarter of the time.
		float AddRate = 0;
		int ReturnResult = 0;
		float TempRate = 0, RandomNumber = 0;
		int EnumCount = Enum.GetValues (typeof(MonsterMoveType)).Length;

		List<float> MoveTypeRates = MoveTypeRateCaculator ();
		for (int i = 0; i < EnumCount; i++) {
			TempRate += MoveTypeRates [i];
		}
		RandomNumber = UnityEngine.Random.Range (0, TempRate);

		for (int i = 0; i < MoveTypeRates.Count; i++) {
			AddRate = AddRate + MoveTypeRates [i];
			if (AddRate >= RandomNumber) {
				ReturnResult = i;
				break;
			}
		}
		return ReturnResult;
	}

	/// <summary>
	/// Base weights 30 and 10; items add 0.5 at their MoveType used directly as a 0-based index.
	/// </summary>
	List<float> MoveTypeRateCaculator () {
		List<float> MRate = new List<float> ();
		MRate.Add (30f);
		MRate.Add (10f);

		for (int i = 0; i < GameMain.saveData.EattedItems.Count; i++) {
			ItemData traceData = DataTableManager.GetItemData (GameMain.saveData.EattedItems [i]);
			if (traceData.MoveType != GameMain.ITEM_EMPTY_VALUE) {
				MRate [traceData.MoveType] += 0.5f;
			}
		}
		return MRate;
	}

	//判斷特生 使用
	public int GetOccuResult (List<int> Except = null) {
		// Same draw over the occupation weights, returning a 0-based index.
		float AddRate = 0;
		int ReturnResult = 0;
		float TempRate = 0, RandomNumber = 0;
		int EnumCount = Enum.GetValues (typeof(MonsterOccupation)).Length;

		List<float> OccuTypeRates = OccuRateCaculator ();
		for (int i = 0; i < EnumCount; i++) {
			TempRate += OccuTypeRates [i];
		}
		RandomNumber = UnityEngine.Random.Range (0, TempRate);

		for (int i = 0; i < OccuTypeRates.Count; i++) {
			AddRate = AddRate + OccuTypeRates [i];
			if (AddRate >= RandomNumber) {
				ReturnResult = i;
				break;
			}
		}
		return ReturnResult;
	}

	//判斷特生 使用
	List<float> OccuRateCaculator () {
		// Items add 0.5 at their 1-based Occupation on top of these base weights.
		List<float> OccuRate = new List<float> ();
		OccuRate.Add (15f);//法師
		OccuRate.Add (20f);//狂戰
		OccuRate.Add (25f);//戰士
		OccuRate.Add (15f);//牧師
		OccuRate.Add (25f);//獵人
		for (int i = 0; i < GameMain.saveData.EattedItems.Count; i++) {
			ItemData traceData = DataTableManager.GetItemData (GameMain.saveData.EattedItems [i]);
			if (traceData.Occupation != GameMain.ITEM_EMPTY_VALUE) {
				OccuRate [traceData.Occupation - 1] += 0.5f;
			}
		}
		return OccuRate;
	}

	//判斷屬性 
	public int GetAttriResult (List<int> Except = null) {
		// Same draw over the attribute weights, returning the attribute index 0 to 7.
		float AddRate = 0;
		int ReturnResult = 0;
		float TempAddRate = 0, RandomNumber = 0;
		int EnumCount = Enum.GetValues (typeof(AttributeType)).Length;
		List<float> AttriRates = AttriRateCaculator ();
		for (int i = 0; i < EnumCount; i++) {
			TempAddRate += AttriRates [i];
		}
		RandomNumber = UnityEngine.Random.Range (0, TempAddRate);
		for (int i = 0; i < AttriRates.Count; i++) {
			AddRate = AddRate + AttriRates [i];
			if (AddRate >= RandomNumber) {
				ReturnResult = i;
				break;
			}
		}
		return ReturnResult;
	}

	/// <summary>
	/// Every attribute starts at 1 except index 1, and items add 0.5 at their 0-based Attribute.
	/// Index 1 is forced back to 0 after the item bonuses, so it is never drawn: its cumulative sum
	/// equals that of index 0, which is tested first.
	/// </summary>
	List<float> AttriRateCaculator () {
		List<float> AttriRate = new List<float> ();
		AttriRate.Add (1f);
		AttriRate.Add (0f);
		AttriRate.Add (1f);
		AttriRate.Add (1f);
		AttriRate.Add (1f);
		AttriRate.Add (1f);
		AttriRate.Add (1f);
		AttriRate.Add (1f);
		for (int i = 0; i < GameMain.saveData.EattedItems.Count; i++) {
			ItemData traceData = DataTableManager.GetItemData (GameMain.saveData.EattedItems [i]);
			if (traceData.Attribute != GameMain.ITEM_EMPTY_VALUE) {
				AttriRate [traceData.Attribute] += 0.5f;
			}
		}
		AttriRate [1] = 0;
		return AttriRate;
	}


	/// <summary>
	/// Maps each item Race value found in EattedItems to 0.5 per item, so three items sharing a
	/// value give 1.5. ToGeneration looks these keys up as monster IDs and treats the sums as
	/// percent chances.
	/// </summary>
	public Dictionary<uint,float> GetItemToMonRate () {
		Dictionary<uint,float> ItemToMonRates = new Dictionary<uint, float> ();
		for (int i = 0; i < GameMain.saveData.EattedItems.Count; i++) {
			ItemData traceData = DataTableManager.GetItemData (GameMain.saveData.EattedItems [i]);
			if (traceData.Race != GameMain.ITEM_EMPTY_VALUE) {
				if (ItemToMonRates.ContainsKey (traceData.Race)) {
					ItemToMonRates [traceData.Race] += 0.5f;
				} else {
					ItemToMonRates.Add (traceData.Race, 0.5f);
				}
			}
		}
		return ItemToMonRates;
	}


	/// <summary>
	/// Draws a race with weights from RaceRateCaculator and returns the index offset by 5000, the
	/// base that race values use in RaceRateCaculator.
	/// </summary>
	public int GetRaceResult (List<int> Except = null) {
		float AddRate = 0;
		int ReturnResult = 0;
		float TempAddRate = 0, RandomNumber = 0;
		int EnumCount = Enum.GetValues (typeof(Race)).Length;
		List<float> RaceRates = RaceRateCaculator ();
		for (int i = 0; i < EnumCount; i++) {
			TempAddRate += RaceRates [i];
		}
		RandomNumber = UnityEngine.Random.Range (0, TempAddRate+1);
		for (int i = 0; i < RaceRates.Count; i++) {
			AddRate = AddRate + RaceRates [i];
			if (AddRate >= RandomNumber) {
				ReturnResult = i + 5000;
				break;
			}
		}
		return ReturnResult;
	}

	/// <summary>
	/// Splits 100 evenly across the Race values and adds 1 per eaten item of that race: with five
	/// races each starts at 20, and one item of race 5002 raises index 2 to 21.
	/// </summary>
	List<float> RaceRateCaculator () {
		int EnumCount = Enum.GetValues (typeof(Race)).Length;
		float AverageRate = 100f / EnumCount;
		List<float> RaceRate = new List<float> ();
		for (int i = 0; i < EnumCount; i++) {
			RaceRate.Add (AverageRate);
		}
		for (int i = 0; i < GameMain.saveData.EattedItems.Count; i++) {
			ItemData traceData = DataTableManager.GetItemData (GameMain.saveData.EattedItems [i]);
			if (traceData.Race != GameMain.ITEM_EMPTY_VALUE) {
				RaceRate [(int)(traceData.Race-5000)] += 1;
			}
		}
		return RaceRate;
	}

	//天賦按鈕
	public void OpenTalent () {
		// Uses the same guards as the other navigation buttons; after the fade, OpenTalentFinish
		// sets the talent screen's origin flag before showing it.
		if (UI030_NewLession.Inst != null) {
			if (UI030_NewLession.Inst.gameObject.activeSelf) {
				return;
			}
		}
		if (IsEvoing) {
			return;
		}
		SoundManager.Inst.PlayAudio ("Sound/Audio/Click04");
		CloseSlime ();
		UI000_Common.Inst.OpenAlphaMask (0.3f, 0, OpenTalentFinish);
	}

	void OpenTalentFinish () {
		UI017_Talent.Inst.FromEatMainOrLocalMap = 1;
		GameMain.Inst.ShowUI (UIMember.UI017_Talent);
	}

	/// <summary>
	/// Adds one row per dropped item under GetItemPool, stacked 80 units upward from the template
	/// and with staggered tweens: row 2 sits 160 above the template, rotates after 0.6 s and fades
	/// after 2.8 s. The background follows the item rarity, a count over 1 is appended as xN, and
	/// CloseSlime destroys the rows.
	/// </summary>
	void PlayGetItemAnimation (Dictionary<uint,int> Items) {
		int row = 0;
		int RowHeight = 80;
		foreach (var value in Items) {
			ItemData itemData = DataTableManager.GetItemData (value.Key);
			GameObject rowObj = NGUITools.AddChild (GetItemPool.gameObject, GetItemInst);
			rowObj.SetActive (true);
			rowObj.transform.Find ("Bg").GetComponent<UISprite> ().spriteName = "Item_Color" + itemData.Rare;
			if (value.Value > 1) {
				rowObj.transform.Find ("Label").GetComponent<UILabel> ().text = DataTableManager.GetTableString (itemData.NameID) + " x" + value.Value;
			} else {
				rowObj.transform.Find ("Label").GetComponent<UILabel> ().text = DataTableManager.GetTableString (itemData.NameID);
			}
			rowObj.transform.localPosition = new Vector3 (GetItemInst.transform.localPosition.x, GetItemInst.transform.localPosition.y + (row * (RowHeight)), 0f);
			TweenRotation tween = rowObj.GetComponent<TweenRotation> ();
			tween.enabled = true;
			tween.delay = row * 0.3f;
			TweenAlpha tween1 = rowObj.GetComponent<TweenAlpha> ();
			tween1.enabled = true;
			tween1.delay = 2f + row * 0.4f;
			row++;
		}
	}

	/// <summary>
	/// Rewinds and replays both tweens so the popup floats and fades again each time, even if the
	/// previous run had not finished.
	/// </summary>
	public void PlayLabelAnimation (Transform label, string Content) {
		label.gameObject.SetActive (true);
		label.GetComponent<UILabel> ().text = Content;
		TweenPosition tween = label.GetComponent<TweenPosition> ();
		tween.ResetToBeginning ();
		tween.PlayForward ();
		tween.enabled = true;
		TweenAlpha tween1 = label.GetComponent<TweenAlpha> ();
		tween1.ResetToBeginning ();
		tween1.PlayForward ();
		tween1.enabled = true;
	}

	//無付素材時  隨機特性
	public uint GetNatureSkill (MonsterData mData) {
		// Weighted roll over the rarity's six tier weights after lowering tier 0 by the talent-1
		// level, clamped to 0..100. For rarity 1 at level 5, tier 0 drops from 50 to 45 and the
		// total to 95, so rolls 1 to 45 out of 1..95 return 80000; later tiers return a random
		// ability of that tier.
		List<byte> RareChance = new List<byte> ();
		RareChance = GetRareNatureSkillData (mData.Rare);
		byte DropR = RareChance [0];
		DropR = (byte)(Mathf.Clamp (DropR - GameMain.saveData.TalentLevel [1], 0, 100));
		RareChance [0] = DropR;
		int TempRate = 0;
		for (int i = 0; i < RareChance.Count; i++) {
			TempRate += RareChance [i];
		}
		int RandomNumber = UnityEngine.Random.Range (1, TempRate+1);
		int AddRate = 0, ReturnResult = 0;
		for (int i = 0; i < RareChance.Count; i++) {
			AddRate = AddRate + RareChance [i];
			if (AddRate >= RandomNumber) {
				ReturnResult = i;
				break;
			}
		}
		if (ReturnResult == 0) {
			return 80000;
		}
		return DataTableManager.GetRandomNaturalAbility (ReturnResult).ID;
	}

	/// <summary>
	/// Six tier weights for each rarity 1 to 5, each row summing to 100; any other rarity gets an
	/// empty list.
	/// </summary>
	List<byte> GetRareNatureSkillData (byte Rare) {
		List<byte> RareV = new List<byte> ();
		if (Rare == 1) {
			RareV.Add (50);
			RareV.Add (25);
			RareV.Add (17);
			RareV.Add (5);
			RareV.Add (2);
			RareV.Add (1);
		} else if (Rare == 2) {
			RareV.Add (40);
			RareV.Add (20);
			RareV.Add (25);
			RareV.Add (11);
			RareV.Add (3);
			RareV.Add (1);
		} else if (Rare == 3) {
			RareV.Add (30);
			RareV.Add (10);
			RareV.Add (23);
			RareV.Add (30);
			RareV.Add (5);
			RareV.Add (2);
		} else if (Rare == 4) {
			RareV.Add (20);
			RareV.Add (5);
			RareV.Add (12);
			RareV.Add (28);
			RareV.Add (30);
			RareV.Add (5);

		} else if (Rare == 5) {
			RareV.Add (10);
			RareV.Add (2);
			RareV.Add (3);
			RareV.Add (30);
			RareV.Add (35);
			RareV.Add (20);

		}
		return RareV;
	}

	/// <summary>
	/// Fills the gauge to the limit without the trait roll that feeding triggers at 50, then
	/// refreshes the screen.
	/// </summary>
	public void AddAllEatValue () {
		GameMain.saveData.EatMonElement = GameMain.SLIME_MONELEMENT_LIMIT;
		Init ();
	}

	/// <summary>
	/// Hides the rate window that TestGetNatureSkill opens.
	/// </summary>
	public void CloseMaterialView () {
		MaterialRateObj.gameObject.SetActive (false);

	}

	//設定開關
	public void OpenSetting (TweenPosition tween, UISprite SettingSpri) {
		// The settings open only when no lesson panel covers the screen.
		if (UI030_NewLession.Inst != null) {
			if (UI030_NewLession.Inst.gameObject.activeSelf) {
				return;
			}
		}
		SoundManager.Inst.PlayAudio ("Sound/Audio/Click04");
		GameMain.Inst.SettingOpen (tween, SettingSpri);
	}

	public void AudioSetting (TweenPosition tween, UISprite SettingSpri) {
		SoundManager.Inst.PlayAudio ("Sound/Audio/Click04");
		GameMain.Inst.AudioSetting (tween, SettingSpri);
		// The icon is read back from save data after GameMain toggles it, so it follows the stored
		// state.
		if (GameMain.saveData.AudioState) {
			AudioSprite.spriteName = "Main_setting_sound_on";
		} else {
			AudioSprite.spriteName = "Main_setting_sound_off";
		}
	}

	public void MusicSetting (TweenPosition tween, UISprite SettingSpri) {
		SoundManager.Inst.PlayAudio ("Sound/Audio/Click04");
		GameMain.Inst.MusicSetting (tween, SettingSpri);
		if (GameMain.saveData.MusicState) {
			MusicSprite.spriteName = "Main_setting_music_on";
		} else {
			MusicSprite.spriteName = "Main_setting_music_off";
		}
	}

	public void FBSetting (TweenPosition tween, UISprite SettingSpri) {
		GameMain.Inst.FBSetting (tween, SettingSpri);
	}

	/// <summary>
	/// Callback of the level-up panel. It clears the pending flag, opens lesson 7_1 if unfinished,
	/// then opens lesson 7_2 once 7_1 is done and the gauge is at or above the limit, and refreshes
	/// the screen.
	/// </summary>
	public void LevelUpEnd () {
		IsLevelUp = false;
		if (UI030_NewLession.Inst != null) {
			if (!GameMain.saveData.NewTeachIsOvered_7_1) {
				UI030_NewLession.Inst.Open ("7_1");
			}
		}
		if (UI030_NewLession.Inst != null) {
			if (!GameMain.saveData.NewTeachIsOvered_7_2) {
				if (GameMain.saveData.NewTeachIsOvered_7_1) {
					if (GameMain.saveData.EatMonElement >= GameMain.SLIME_MONELEMENT_LIMIT) {
						UI030_NewLession.Inst.Open ("7_2");
					}
				}
			}
		}
		Init ();
	}
}
