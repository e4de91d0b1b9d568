/*
 * Runs the login screen. Awake registers this object as the shared instance and finds the version
 * label and start collider under its own transform. Start sets the game state to login, shows the
 * app version and, when offline, loads every data table from JSON text assets under Resources.
 * ClickToStart either shows the loading screen and goes straight to WaitForStart, or first builds
 * a new guest save through GuestLogin, which resets packs and parties, grants starting units and
 * items, fills the save fields, saves, and then calls WaitForStart through the alpha mask.
 * WaitForStart enters the lobby only when offline and then destroys this UI.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using DataTableDefine;

public class UI001_Login : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so the most recently woken login screen is the one referenced.
	/// </summary>
	public static UI001_Login Inst = null;
	[HideInInspector]
	public BoxCollider ClickToStartColli;
	[HideInInspector]
	public UILabel VersionLabel;
	public UITexture BgTexture;

	void Awake ()
	{
		UI001_Login.Inst = this;
		// These child paths must match the prefab hierarchy; if Find returns null, the
		// GetComponent call throws.
		VersionLabel = transform.Find ("Version").GetComponent<UILabel> ();
		ClickToStartColli = transform.Find ("ClickToStart/Text (1)").GetComponent<BoxCollider> ();
	}
	// Use this for initialization
	void Start ()
	{
		
		GameMain.Inst.gameState = GameState.Login;
		VersionLabel.text = "Ver " + Application.version;
		// Tables are loaded from local assets only in offline mode; online, Start loads nothing.
		if (GameMain.Inst.Offline) {
			LoadTableFromResources ();
		}
	}
		

	public void ClickToStart ()
	{
		// With the skill-debug flag set, guest creation is skipped even when no player name is
		// saved.
		if (DrameniaDebug.Inst.SkillDebug) {
			UI000_Common.Inst.ShowLoading (true);
			UI000_Common.Inst.OpenAlphaMask (0, WaitForStart);
		} else {
			// A null or empty saved name counts as no account, so a fresh guest save is built;
			// otherwise the existing save is used as is.
			if (string.IsNullOrEmpty (GameMain.saveData.PlayerName)) {
				GuestLogin ();
			} else {
				UI000_Common.Inst.ShowLoading (true);
				WaitForStart ();
			}
		}
	}

	public void RunLoadingBar (float DataCount, float Now, string msg = "下載更新檔")
	{
	}
	//進入遊戲
	public void WaitForStart ()
	{
		// When online, this method only destroys the login UI.
		if (GameMain.Inst.Offline) {
			GameMain.Inst.EnterLobby ();

		}

		GameMain.Inst.DestroyUI (UIMember.UI001_Login);
	}
	//離線讀取本地json
	private void LoadTableFromResources ()
	{
		// Each table enum value maps through RetrieveEnum to a FileName under Resources/json; a
		// table whose asset is missing is skipped silently and stays unloaded.
		foreach (EnumDataTables Table in System.Enum.GetValues(typeof(EnumDataTables))) 
		{
			EnumClassValue TableValue = CommonFunction.RetrieveEnum<EnumClassValue>( Table );
		


			TextAsset Asset 
				= Resources.Load ("json/" + TableValue.FileName, typeof(TextAsset)) as TextAsset;

				if(Asset != null ){
					DataTableManager.Instance.LoadIntoTable(Table, Asset.text);	
				}
		}
		LoadCompelete ();
	}

	public void LoadCompelete ()
	{
	}

	public void PlayAudio ()
	{
	}
	//測試帳號，創建帳號，進入遊戲
	public void GuestLogin(){
		GameMain.saveData.PlayerName = "GuestPlayer";
		GameMain.saveData.Account = "100000000";
		GameMain.saveData.Password = "<password>";
		GameMain.saveData.Version = Application.version;
		GameMain.Inst.ItemPack.Clear ();
		GameMain.Inst.PlayerPack.Clear ();
		GameMain.Inst.ItemPack.Clear ();
		GameMain.Inst.CatchPack.Clear ();
		GameMain.Inst.NaturePack.Clear ();
		GameMain.Inst.Partys.Clear ();

		NatureAbilityManager.Inst.AddItem (NatureAbilityManager.Inst.CreateItem (80042));
		NatureAbilityManager.Inst.AddItem (NatureAbilityManager.Inst.CreateItem (80045));
		NatureAbilityManager.Inst.AddItem (NatureAbilityManager.Inst.CreateItem (80005));
		NatureAbilityManager.Inst.AddItem (NatureAbilityManager.Inst.CreateItem (80037));
		NatureAbilityManager.Inst.AddItem (NatureAbilityManager.Inst.CreateItem (80071));
		NatureAbilityManager.Inst.AddItem (NatureAbilityManager.Inst.CreateItem (80011));
		NatureAbilityManager.Inst.AddItem (NatureAbilityManager.Inst.CreateItem (80085));

		PlayerBaseUnit Player1 =PlayerBaseUnit.CreatePlayer(10002);
		PlayerBaseUnit Player2 =PlayerBaseUnit.CreatePlayer(10003);
		PlayerBaseUnit Player3 =PlayerBaseUnit.CreatePlayer(10005);
		PlayerBaseUnit Player4 =PlayerBaseUnit.CreatePlayer(10004);

		// Builds three parties of five zero IDs, then replaces party 0 with a list of four player
		// IDs, so the first party holds four entries and the others five.
		for (int I = 0; I < 3; I++)
		{
			List<uint> Party = new List<uint>() {0, 0, 0, 0, 0};

			GameMain.Inst.Partys.Add (Party);
				
		}
		List<uint> FirstParty = new List<uint> ();

		FirstParty.Add (Player1.ID);
		FirstParty.Add (Player2.ID);
		FirstParty.Add (Player3.ID);
		FirstParty.Add (Player4.ID);
		GameMain.Inst.Partys [0] = FirstParty;
		// The returned catch units are not kept here.
		PlayerBaseUnit.CreateCatchPlayer (10046);
		PlayerBaseUnit.CreateCatchPlayer (10042);
		PlayerBaseUnit.CreateCatchPlayer (10022);
		PlayerBaseUnit.CreateCatchPlayer (10100);


		// Together with the next loop this grants 5 + 10 × 4 = 45 items.
		for (int I = 0; I < 5; I++) {
			ItemManager.Inst.AddItem (ItemManager.Inst.CreateItem (50022));
		}

		for (int I = 0; I < 10; I++) {
			
			ItemManager.Inst.AddItem (ItemManager.Inst.CreateItem (50012));
			ItemManager.Inst.AddItem (ItemManager.Inst.CreateItem (50017));
			ItemManager.Inst.AddItem (ItemManager.Inst.CreateItem (50029));
			ItemManager.Inst.AddItem (ItemManager.Inst.CreateItem (50028));
		}

		GameMain.saveData.Level = 1;
		GameMain.saveData.LevelPercent = 0.0f;
		GameMain.saveData.Coin = 5000;
		GameMain.saveData.Gold = 30;
		//體力
		GameMain.saveData.Hp = 10;
		//晶力
		GameMain.saveData.Energy = 20;
		//比天亮還大的日期就會執行商店更新
		GameMain.saveData.StoreLastRefreshTime = GameMain.Inst.FindCurrentPreRefreshStoreDateTime (DateTime.Now).Ticks;


		long TimeNow;
		TimeNow = DateTime.Now.Ticks;
  		// Finish time is now plus TreasureWaitTime[0] ticks, and the break points fall at 25%, 50%
  		// and 75% of that wait; for a wait of 4000 ticks they are now + 1000, 2000 and 3000, with
  		// finish at now + 4000, and the cast truncates any fraction.
  		GameMain.saveData.SlimeTreasureFinishTime = TimeNow+GameMain.TreasureWaitTime[0];
		GameMain.saveData.SlimeTreasureStartTime = TimeNow;
		GameMain.saveData.SlimeTreasureBrokeTime = new List<long>();
		GameMain.saveData.SlimeTreasureBrokeTime.Add(TimeNow+(long)(GameMain.TreasureWaitTime[0]*0.25));
		GameMain.saveData.SlimeTreasureBrokeTime.Add(TimeNow+(long)(GameMain.TreasureWaitTime[0]*0.5));
		GameMain.saveData.SlimeTreasureBrokeTime.Add(TimeNow+(long)(GameMain.TreasureWaitTime[0]*0.75));
		GameMain.saveData.SlimeTreasureRare = 0;
		GameMain.saveData.SlimeType = 0;
		//已打關卡
		GameMain.saveData.NewestStageID = 60001;//已打關卡
		// Nine talent slots, each starting at level 0.
		GameMain.saveData.TalentLevel = new List<byte> ();
		GameMain.saveData.TalentLevel.Add (0);
		GameMain.saveData.TalentLevel.Add (0);
		GameMain.saveData.TalentLevel.Add (0);
		GameMain.saveData.TalentLevel.Add (0);
		GameMain.saveData.TalentLevel.Add (0);
		GameMain.saveData.TalentLevel.Add (0);
		GameMain.saveData.TalentLevel.Add (0);
		GameMain.saveData.TalentLevel.Add (0);
		GameMain.saveData.TalentLevel.Add (0);
		//緊急任務已開啟排序(已開啟任務ID)
		GameMain.saveData.UrgentOpenSort = new List<ushort>();
		//緊急任務遊玩回合數((int)任務ID，(int)遊玩輪數)
		GameMain.saveData.UrgentMissionPlayRound = new List<int>();
		//緊急任務可否遊玩((int)任務ID, (bool)可遊玩否)
		GameMain.saveData.UrgentMissionCanPlay = new List<bool> ();
		//緊急任務起始時間((int)任務ID,(long)起始時間Ticks)
		GameMain.saveData.UrgentStartTime = new List<long>();
		long TimeNowNew;
		TimeNowNew = DateTime.Now.Ticks;

		// Both energy timestamps start at creation time.
		GameMain.saveData.EnergyRecoverFullTime = TimeNowNew;
		GameMain.saveData.EnergyOffLineTime = TimeNowNew;

		GameMain.saveData.IsOpenPerformance = false;

		//語言
		print ("使用者語系 : " + Application.systemLanguage.ToString ());
		// Any Chinese system language selects language 0; every other language selects 2.
		if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional) {
			GameMain.saveData.Laguage = 0;
			//遊戲設定
			GameSetting.SetLanguageSetting (GameMain.saveData.Laguage);
		} else {
			GameMain.saveData.Laguage = 2;
			//遊戲設定
			GameSetting.SetLanguageSetting (GameMain.saveData.Laguage);
		}

		// The save is written before the mask opens, so the guest data is stored before
		// WaitForStart runs.
		GameMain.Inst.Save ();

		UI000_Common.Inst.OpenAlphaMask (0, WaitForStart);
	}

}
