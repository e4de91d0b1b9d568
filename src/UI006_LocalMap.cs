/*
 * Shows the stages of one world area and moves the player between them. Init builds the view from
 * GameMain.Inst.WorldAreaID and the save data, places the slime model on the current stage, and
 * fades the panel in. ClearStage, NextStage and Open all go through Init, and NextStage and
 * MovementAnimation use the slime it placed. IsMoveing is the shared lock: it is set while the
 * clear board or the walk animation runs, and LocalAreaClick and Back return early while it is
 * true.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI006_LocalMap : MonoBehaviour
{
	public static UI006_LocalMap Inst;
	
	/// <summary>
	/// One entry per child of Stages. Each child is a group named by a world area id, and that
	/// group's own children are stage entries named by stage id.
	/// </summary>
	List<GameObject> stages;
	UITexture BgTexture;
	UILabel LocalMapName;
	TweenAlpha Tween;
	UIPanel Panel;
	
	GameObject Slime;
	/// <summary>
	/// Lock checked by LocalAreaClick and Back. It is set during the clear board and the walk, and
	/// cleared by ClearFinish and at the end of MovementAnimation.
	/// </summary>
	bool IsMoveing;
	
	//完成一張地圖
	GameObject ClearVew;
	UILabel ClearVewTitle, ClearVewContent;
	UILabel ClearVewBtnLabel;
	TweenScale ClearVewBoardTs;
	
	/// <summary>
	/// Stage id from the last LocalAreaClick, kept so the ChangeArea confirm callback can read it
	/// later.
	/// </summary>
	int ClickStageID;
	FXMotion fx, fx1;
	GameObject ED;
	void Awake ()
	{
		Inst = this;
		stages = new List<GameObject>();
		
		Transform stagesRoot = transform.Find("Stages").transform;
		for (int i=0; i<stagesRoot.childCount; i++)
		{
			stages.Add(stagesRoot.GetChild(i).gameObject);
		}
		BgTexture = transform.Find("Bg").GetComponent<UITexture>();
		Tween = GetComponent<TweenAlpha>();
		Panel = GetComponent<UIPanel>();
		LocalMapName = transform.Find("TitleNamr").GetComponent<UILabel>();
		
		ClearVew = transform.Find("ClearVew").gameObject;
		ClearVewTitle = transform.Find("ClearVew/front/Board/TitleLabel").GetComponent<UILabel>();
		ClearVewContent = transform.Find("ClearVew/front/Board/ContentLabel").GetComponent<UILabel>();
		ClearVewBtnLabel = transform.Find("ClearVew/front/Board/BtnObj/Label").GetComponent<UILabel>();
		ClearVewBoardTs = transform.Find("ClearVew/front/Board/").GetComponent<TweenScale>();
		ClearVew.SetActive(false);
		
		this.gameObject.SetActive(false);
	}
	
	public void Open ()
	{
		UI002_Main.Inst.CloseSlimeModel();
		Init();
	}
	
	void Init ()
	{
		// The panel starts invisible, so the OpenPanelAlpha call at the end fades it in from zero.
		Panel.alpha = 0;
		
		WorldMapData WorldData = DataTableManager.GetWorldMapData((UInt32)GameMain.Inst.WorldAreaID);
		//改名
		LocalMapName.text = DataTableManager.GetTableString(WorldData.NameID);
		//換圖档
		BgTexture.mainTexture = CommonFunction.LoadTextureAsset("Bg/LocalMap/L_" + WorldData.BgID.ToString());
		
		GameObject areaGroup = null;
		// Every area group is hidden first, so only the group whose name matches WorldAreaID is
		// visible after the next loop.
		for (int i=0; i<stages.Count; i++)
		{
			stages[i].SetActive(false);
		}
		for (int i=0; i<stages.Count; i++)
		{
			if (stages[i].name == GameMain.Inst.WorldAreaID.ToString())
			{
				areaGroup = stages[i];
				areaGroup.SetActive(true);
				break;
			}
		}
		
		if (areaGroup != null)
		{
			// Every stage entry and both of its icons start hidden. The next pass turns on only
			// the entries the save data has reached, so stages above NewestStageID stay hidden.
			for (int i=0; i<areaGroup.transform.childCount; i++)
			{
				GameObject stage = areaGroup.transform.GetChild(i).gameObject;
				
				stage.SetActive(false);
				stage.transform.Find("NewIcon").gameObject.SetActive(false);
				stage.transform.Find("ClearIcon").gameObject.SetActive(false);
			}
			
			for (int i=0; i<areaGroup.transform.childCount; i++)
			{
				GameObject stage = areaGroup.transform.GetChild(i).gameObject;
				int StageID = 0;
				// A name that does not parse leaves StageID at 0, which the check below treats as
				// an empty slot.
				int.TryParse(stage.name, out StageID);
				//不是空的開啟
				if (StageID != 0)
				{
					// Example: with NewestStageID 5 and CompleteNewestStageID 4, stages below 5
					// show ClearIcon and stage 5 shows NewIcon. Once CompleteNewestStageID is 5,
					// stage 5 shows ClearIcon too.
					StageData tSdata = DataTableManager.GetStageData((UInt32)StageID);
					
					UILabel _name = stage.transform.Find("NameLabel").GetComponent<UILabel>();
					GameObject New = stage.transform.Find("NewIcon").gameObject;
					GameObject Clear = stage.transform.Find("ClearIcon").gameObject;
					
					//打過的地圖
					if (StageID < GameMain.saveData.NewestStageID)
					{
						stage.SetActive(true);
						_name.text = DataTableManager.GetTableString(tSdata.AreaNameID);
						Clear.gameObject.SetActive(true);
					}
					//打過的最後一張地圖->打過但還不用顯示完成
					else if (StageID == GameMain.saveData.NewestStageID)
					{
						//地圖已顯示過過關得鎖
						if (StageID == GameMain.saveData.CompleteNewestStageID)
						{
							stage.SetActive(true);
							_name.text = DataTableManager.GetTableString(tSdata.AreaNameID);
							Clear.gameObject.SetActive(true);
						}
						//地圖正顯示過關的鎖,要顯示過關動畫
						else
						{
							stage.SetActive(true);
							_name.text = DataTableManager.GetTableString(tSdata.AreaNameID);
							New.gameObject.SetActive(true);
						}
					}
					
					//主角出現的位置
					if (StageID == GameMain.saveData.CurrentStageID)
					{
						//主角
						GameMain.Inst._UI3DCamera.SetActive(true);
						// Slime is assigned only here, so NextStage and MovementAnimation need the
						// current stage to be in this group. The entry's UI position is converted
						// to a world position for the 3D UI camera.
						Slime = UI012_EatMain.Inst.GetSlimeForData();
						Camera tCamera = GameMain.Inst._UI3DCamera.GetComponent<Camera>();
						Vector3 pos = GameMain.Inst.UIPosTransWorldPos(stage.transform.localPosition, tCamera);
						//設置世界座標位置
						Slime.transform.position = pos;
					}
				}
			}
		}
		else
		{
			print("區域地圖ID有錯 : " + GameMain.Inst.WorldAreaID);
		}
		this.gameObject.SetActive(true);
		UI000_Common.Inst.OpenPanelAlpha(Panel, 0.3f, 0);
	}
	
	void OpenFinish ()
	{
	}
	
	public void ClearStage ()
	{
		// Reaching the table's last stage plays the ending. Any other clear shows the clear board
		// and keeps IsMoveing set until ClearFinish.
		if (DataTableManager.GetLastStage().ID == GameMain.saveData.NewestStageID)
		{
			GameMain.Inst.PLAYER_MONSTER_LEVEL_LIMIT = 70;
			Inst.Open();
			if (Slime)
			{
				Destroy(Slime);
			}
			// 播ED動畫
			StartCoroutine(StartEDView());
		}
		else
		{
			print("過世界");
			
			GameMain.Inst.ShowUI(UIMember.UI002_Main);
			Inst.Open();
			IsMoveing = true;
			//過關了
			ClearVew.SetActive(true);
			
			ClearVewTitle.text = DataTableManager.GetTableString(50160); 
			
			StageData newestStage = DataTableManager.GetStageData(GameMain.saveData.NewestStageID);
			// {#a} in the text is replaced by the name of the world that contains NewestStageID.
			ClearVewContent.text = DataTableManager.GetTableString(50178).Replace("{#a}", DataTableManager.GetTableString(DataTableManager.GetWorldMapData(newestStage.WorldID).NameID));
			ClearVewBtnLabel.text = DataTableManager.GetTableString(50063);
			ClearVewBoardTs.ResetToBeginning();
			ClearVewBoardTs.PlayForward();
			//星星特效
			fx = ParticlePool.Inst.LoadParticle(9813);
			if(fx!=null){
				fx.gameObject.SetActive(true);
			};
			fx1 = ParticlePool.Inst.LoadParticle(9814);
			if(fx1!=null){
				fx1.gameObject.SetActive(true);
			};
			
			SoundManager.Inst.PlayAudio("Sound/Audio/ClearStage");
		}
	}
	
	IEnumerator StartEDView()
	{
		// 播放ED動畫
		SoundManager.Inst.PlayMusic("Sound/Music/ED");
		ED = Instantiate(CommonFunction.LoadGameObject("OPED", "ED"));
		// If the loaded prefab has no Director_ED, OnEDEnd is never hooked and the map stays
		// visible.
		Director_ED Dir = ED.GetComponentInChildren<Director_ED>();
		if (Dir)
		{
			Dir.OnEDDirEnd = OnEDEnd;
			//關閉目前UI
			gameObject.SetActive(false);
			UI014_LocalCamp.Inst.gameObject.SetActive(false);
		}
		else
		{
			print("ED的腳本丟了");
		}
		// The coroutine yields a single frame. OnEDEnd runs only through the OnEDDirEnd delegate
		// handed to Director_ED.
		yield return null;
	}
	void OnEDEnd()
	{
		if(ED != null){
			Destroy(ED.gameObject);
		}
		// 進入遊戲結束訊息
		GameMain.Inst.ShowUI(UIMember.UI031_GameEndPage);
	}
	
	//播完動畫顯示
	public void ClearAnimation ()
	{
		if(fx != null){
			Destroy(fx.gameObject);
		}
		if(fx1 != null){
			Destroy(fx1.gameObject);
		}
		UI000_Common.Inst.OpenPanelAlpha(Panel, 0.3f, 1, new EventDelegate.Callback(ClearFinish));
	}
	void ClearFinish ()
	{
		ClearVew.SetActive(false);
		GameMain.Inst._UI3DCamera.SetActive(false);
		IsMoveing = false;
		//開啟下一個地圖
		UI002_Main.Inst.Init();
	}
	
	
	public		void		NextStageTest( )
	{
		if (Slime)
		{
			Destroy(Slime);
		}
		StartCoroutine( StartEDView() );
	}
	
	public void NextStage ()
	{
		GameMain.Inst.ShowUI(UIMember.UI002_Main);
		Inst.Open();
		
		//主角相機
		GameMain.Inst._UI3DCamera.SetActive(true);
		
		//本區域
		GameObject areaGroup = null;
		for (int i=0; i<stages.Count; i++)
		{
			if (stages[i].name == GameMain.Inst.WorldAreaID.ToString())
			{
				areaGroup = stages[i];
				areaGroup.SetActive(true);
				break;
			}
		}
		
		
		//在這的地圖ID為跑xml過的出生ID
		ushort ColdSID = (UInt16)(GameMain.saveData.CurrentStageID - 1);
		// The walk goes from the stage one below CurrentStageID to CurrentStageID. For example,
		// CurrentStageID 7 moves the slime from entry 6 to entry 7. If either entry is missing, no
		// walk starts.
		ushort HotSID = GameMain.saveData.CurrentStageID;
		
		//現在冷熱,和現在所在的物件
		GameObject ColdStage = null, HotStage = null;
		
		//找出目前的冷熱物件
		for (int i=0; i<areaGroup.transform.childCount; i++)
		{
			GameObject stage = areaGroup.transform.GetChild(i).gameObject;
			int _sid = 0;
			int.TryParse(stage.name, out _sid);
			
			if (_sid == ColdSID)
			{
				ColdStage = stage;
			}
			else if (_sid == HotSID)
			{
				HotStage = stage;
			}
		}
		
		if (ColdStage != null && HotStage != null)
		{
			Camera tCamera = GameMain.Inst._UI3DCamera.GetComponent<Camera>();
			Vector3 coldpos = GameMain.Inst.UIPosTransWorldPos(ColdStage.transform.localPosition, tCamera);
			Vector3 hotpos = GameMain.Inst.UIPosTransWorldPos(HotStage.transform.localPosition, tCamera);
			
			//設置世界座標位置
			Slime.transform.position = coldpos;
			
			//世界座標移動
			StartCoroutine(MovementAnimation(coldpos, hotpos));
		}
	}
	
	/// <summary>
	/// Moves the slime 0.03 world units per frame, so a distance of 1.5 takes 50 frames.
	/// MoveTowards lands exactly on the target once it is within a step, which lets the equality
	/// check end the loop. The method then releases IsMoveing, hides the camera and slime, sets
	/// LocalAreaID to the current stage and opens the local camp.
	/// </summary>
	protected virtual IEnumerator MovementAnimation(Vector3 from, Vector3 to)
	{
		//播放走動畫
		Slime.GetComponentInChildren<Animator>().Play("move");
		
		float dis = Vector3.Distance(from, to);
		
		bool IsFinish = false;
		IsMoveing = true;
		//開始移動到目標
		while (!IsFinish)
		{
			Slime.transform.position = Vector3.MoveTowards(Slime.transform.position, to, 0.03f);
			
			if (Slime.transform.position == to)
			{
				IsFinish = true;
			}
			yield return null;
		}
		IsMoveing = false;
		GameMain.Inst._UI3DCamera.SetActive(false);
		if (Slime)
		{
			Destroy(Slime);
		}
		//關閉第一關UI
		this.gameObject.SetActive(false);
		
		GameMain.Inst.LocalAreaID = GameMain.saveData.CurrentStageID;
		GameMain.Inst.ShowUI(UIMember.UI014_LocalCamp);
	}
	
	public void LocalAreaClick (GameObject stage)
	{
		if (IsMoveing)
		{
			return;
		}
		// Throws on a non-numeric entry name. There are three cases. If a stage is current and a
		// different one is clicked, a confirm dialog appears and ChangeArea runs only on yes.
		// Clicking the current stage, or any stage when none is current, goes straight in. An id
		// of 0 only logs.
		ClickStageID = System.Convert.ToInt32(stage.name);
		
		//不等於當前地圖 且不為0
		if (ClickStageID != GameMain.saveData.CurrentStageID && GameMain.saveData.CurrentStageID != 0)
		{
			//提示是否轉換地圖
			string TipString = DataTableManager.GetTableString(50128);
			
			StageData cData = DataTableManager.GetStageData(GameMain.saveData.CurrentStageID);
			StageData tData = DataTableManager.GetStageData((UInt16)ClickStageID);
			
			if (cData != null && tData != null)
			{
				string cStageString = DataTableManager.GetTableString(cData.AreaNameID);
				string tStageString = DataTableManager.GetTableString(tData.AreaNameID);
				
				TipString = TipString.Replace("{#a}", cStageString);
				TipString = TipString.Replace("{#b}", tStageString);
				UI000_Common.Inst.ShowQuesConfirmDialog(TipString, new EventDelegate.Callback(ChangeArea), null);
			}
			else
			{
				print("區域地圖資料有錯 : cData : " + cData + " , tData : " + tData);
			}
		}
		//過關後 直接進入下一個地圖
		else if (ClickStageID != 0)
		{
			GameMain.Inst.LocalAreaID = ClickStageID;
			SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
			GotoArea();
		}
		else
		{
			print("區域地圖ID有錯 : " + GameMain.Inst.LocalAreaID);
		}
	}
	
	public void GotoArea ()
	{
		GameMain.saveData.CurrentStageID = (UInt16)GameMain.Inst.LocalAreaID;
		// NewestStageID only grows. With NewestStageID 5, moving to stage 3 keeps 5, and moving to
		// 6 raises it to 6.
		if (GameMain.saveData.NewestStageID <= (UInt16)GameMain.Inst.LocalAreaID)
		{
			GameMain.saveData.NewestStageID = (UInt16)GameMain.Inst.LocalAreaID;
		}
		//刷新－監聽移動Mission完成
		for (int i = 0; i < GameMain.saveData.MissionActionRecord.Count; i++) {
			// MissionCourseRecord is indexed in step with MissionActionRecord. Each MoveMap
			// mission whose Request equals the new stage is marked 1.
			MissionData tData = DataTableManager.GetMissionData(GameMain.saveData.MissionActionRecord[i]);
			if (tData != null && tData.Type == (UInt16)MissionAction.MoveMap) {
				if (tData.Request == GameMain.saveData.CurrentStageID) {
					GameMain.saveData.MissionCourseRecord[i] = 1;
				}
			}
		}
		
		//播放loading畫面
		UI000_Common.Inst.ShowLoading(true);
		GameMain.Inst._UI3DCamera.SetActive(false);
		CorutineInstance.Inst.TimeWaitEvent(new EventDelegate.Callback(OpenLocalCamp), 0.5f);
	}
	void OpenLocalCamp ()
	{
		if (Slime)
		{
			Destroy(Slime);
		}
		this.gameObject.SetActive(false);
		
		GameMain.Inst.ShowUI(UIMember.UI014_LocalCamp);
	}
	void ChangeArea ()
	{
		GameMain.Inst.LocalAreaID = ClickStageID;
		// Only a confirmed change of stage resets LocalCampTileID. Entering the current stage
		// keeps it.
		GameMain.saveData.LocalCampTileID = 0;
		GotoArea();
	}
	
	public void Back ()
	{
		if (IsMoveing)
		{
			return;
		}
		
		GameMain.Inst._UI3DCamera.SetActive(false);
		// CloseFinish runs as the fade's callback, so the slime and this object are removed only
		// after the fade finishes.
		UI000_Common.Inst.OpenPanelAlpha(Panel, 0.3f, 1, new EventDelegate.Callback(CloseFinish));
		SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
	}
	
	void CloseFinish ()
	{
		if (Slime)
		{
			Destroy(Slime);
		}
		UI002_Main.Inst.FromLocalMapBack();
		this.gameObject.SetActive(false);
	}
}
