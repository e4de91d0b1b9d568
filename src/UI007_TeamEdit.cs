/*
 * Team-editing screen for the active party, GameMain.Inst.Partys[NowPartyIndex]. Open records the
 * screen's origin in GameMain, then Init fills the header labels and draws the party slots. It
 * also asks MonItemManager to list the player's monsters sorted by MonsterSortItem, with the party
 * highlighted. Clicking a listed monster adds it to the first empty slot or removes it, editing
 * the party list in place and redrawing the slots. OK returns to the battle-team screen only when
 * the party has a member, while Back returns without that check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI007_TeamEdit : MonoBehaviour {

	public static UI007_TeamEdit Inst;

	/// <summary>
	/// One slot per child of Team, in child order. UnderTeamMember pairs slot i with party entry i.
	/// </summary>
	List<GameObject>		TeamMembers = new List<GameObject>();
	UILabel			CoinLabel;
	UILabel			GoldLabel;
	UILabel			TitleLabel;
	UILabel			PlayerLevel;
	UILabel			HeartLabel;
	UILabel			HeartMaxLabel;
	UILabel			MoveLabel;
	UILabel			MoveMaxLabel;
	UILabel			EnergyRcTimeLabel;
	
	UISprite		FilterArrow;
	UISprite		FilterIcon;
	UISprite		URBtn_Bg,AttriBtn_Bg,LvBtn_Bg,PlusBtn_Bg, NoBtn_Bg;
	
	/// <summary>
	/// Flipped by every OpenSort call. Init does not reset it.
	/// </summary>
	bool		CurrentFilterOpenState;

	UILabel			AmountLabel;
	UILabel			OkkLabelLabel;
	UILabel			BackBtnLabel;
	/// <summary>
	/// Whether the list is drawn reversed. FilterSelect flips it when the same sort key is picked
	/// again, and Init resets it to false, while MonsterSortItem itself stays in GameMain.
	/// </summary>
	bool			IsReverse;


	void Awake()
	{
		Inst = this;
		
		CoinLabel = transform.Find("UpPanel/CoinLabel").GetComponent<UILabel>();
		GoldLabel = transform.Find("UpPanel/GoldLabel").GetComponent<UILabel>();
		TitleLabel = transform.Find("UpPanel/TitleLabel").GetComponent<UILabel>();
		PlayerLevel = transform.Find("UpPanel/PlayerLvLabel").GetComponent<UILabel>();
		HeartLabel = transform.Find("UpPanel/HeartLabel").GetComponent<UILabel>();
		HeartMaxLabel = transform.Find("UpPanel/HeartMaxLabel").GetComponent<UILabel>();
		MoveLabel = transform.Find("UpPanel/MoveLabel").GetComponent<UILabel>();
		MoveMaxLabel = transform.Find("UpPanel/MoveMaxLabel").GetComponent<UILabel>();
		EnergyRcTimeLabel = transform.Find("UpPanel/EnergyRcTimeLabel").GetComponent<UILabel>();
		
		URBtn_Bg = transform.Find("UpPanel/SetObj/Btns/UR/Btn").GetComponent<UISprite>();
		AttriBtn_Bg = transform.Find("UpPanel/SetObj/Btns/Attri/Btn").GetComponent<UISprite>();
		LvBtn_Bg = transform.Find("UpPanel/SetObj/Btns/Lv/Btn").GetComponent<UISprite>();
		PlusBtn_Bg = transform.Find("UpPanel/SetObj/Btns/Plus/Btn").GetComponent<UISprite>();
		NoBtn_Bg = transform.Find("UpPanel/SetObj/Btns/No/Btn").GetComponent<UISprite>();
		FilterIcon = transform.Find("UpPanel/SortBtn").GetComponent<UISprite>();
		FilterArrow = transform.Find("UpPanel/SortArrow").GetComponent<UISprite>();
		
		AmountLabel = transform.Find("UpPanel/AmountLabel").GetComponent<UILabel>();
		OkkLabelLabel = transform.Find("okBtnObj/okkLabel").GetComponent<UILabel>();
		BackBtnLabel = transform.Find("BackObj/BackLabel").GetComponent<UILabel>();
		
		Transform PlayTeam = transform.Find("Team");
		for (int i=0; i<PlayTeam.childCount; i++)
		{
			TeamMembers.Add(PlayTeam.GetChild(i).gameObject);
		}
		
		this.gameObject.SetActive(false);
	}


	public void Open ( )
	{
		GameMain.Inst.MonDetailFromState = MonDetailFrom.UI007_TeamEdit;
		Init();
		
		this.gameObject.SetActive(true);
		UI000_Common.Inst.OpenPanelAlpha(GetComponent<UIPanel>(), 0.1f, 0);
	}

	void Init ()
	{
		IsReverse = false;
		
		//顯示金額
		CoinLabel.text = GameMain.saveData.Coin.ToString();
		GoldLabel.text = GameMain.saveData.Gold.ToString();
		
		TitleLabel.text = DataTableManager.GetTableString(50037);
		PlayerLevel.text = GameMain.saveData.Level.ToString();
		HeartLabel.text = GameMain.saveData.Hp.ToString();
		HeartMaxLabel.text = "/" + GameMain.SLIME_HP_LIMIT.ToString();
		
		MoveMaxLabel.text = "/" + GameMain.saveData.EnergyLimitValue.ToString();
		
		OkkLabelLabel.text = DataTableManager.GetTableString(50063);
		BackBtnLabel.text = DataTableManager.GetTableString(50027);
		
		//顯示擁有怪物數量
		AmountLabel.text = GameMain.Inst.PlayerPack.Count + " / " + GameMain.PLAYER_PACK_LIMIT.ToString();
		
		//底下三個隊伍
		UnderTeamMember();
		
		//過濾鈕
		// The sort panel keeps its state across openings; the arrow shows that state.
		FilterArrow.spriteName = CurrentFilterOpenState ? "btn_filter_down" : "btn_filter_up";
		
		// Picks the header icon for the stored sort key. An unmatched key keeps the previous
		// sprite.
		if (GameMain.Inst.MonsterSortItem == SortItem.Lv)
		{
			FilterIcon.spriteName = "icons_filter_lv";
		}
		else if (GameMain.Inst.MonsterSortItem == SortItem.UR)
		{
			FilterIcon.spriteName = "icons_filter_rarity";
		}
		else if (GameMain.Inst.MonsterSortItem == SortItem.Attribute)
		{
			FilterIcon.spriteName = "icons_filter_attributes";
		}
		else if (GameMain.Inst.MonsterSortItem == SortItem.PlusValue)
		{
			FilterIcon.spriteName = "icons_upgrade";
		}else if(GameMain.Inst.MonsterSortItem == SortItem.ID){
			FilterIcon.spriteName = "No2";
		}
		//怪物頭像們
		MonItemManager.Inst.ShowItem(GameMain.Inst.PlayerPack, GameMain.Inst.MonsterSortItem, false);
		MonItemManager.Inst.AddEventCallbacks(ItemClick, ItemPress, ItemRelease);
		MonItemManager.Inst.HilightItems(GameMain.Inst.Partys[ GameMain.Inst.NowPartyIndex ]);
	}
	
	void ItemClick (PlayerBaseUnit unit)
	{
		SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
		
		List<UInt32> PList = GameMain.Inst.Partys[GameMain.Inst.NowPartyIndex];
		// An ID of 0 is treated as an empty item and ignored.
		if (unit.ID == 0)
		{
			return ;
		}
		// To remove a member, the old highlight is cleared first, every copy of the ID is dropped
		// and one 0 is appended, so later members shift left. Example: [7, 9, 12], clicking 9,
		// gives [7, 12, 0].
		if (PList.Contains(unit.ID))
		{
			MonItemManager.Inst.CloseTeamHilight(GameMain.Inst.Partys[GameMain.Inst.NowPartyIndex]);
			PList.RemoveAll(x => {
				if (unit.ID == x)
				{
					return true;
				}
				return false;
			});
			PList.Add(0);
			MonItemManager.Inst.HilightItems(PList);
		}
		//需要那個地方有空格 且必須不為空物件
		else if (PList.Contains(0))
		{
			// Adding fills the first empty slot: [7, 0, 0], clicking 4, gives [7, 4, 0]. A full
			// party that lacks the unit is left unchanged.
			int i = PList.IndexOf(0);
			PList[i] = unit.ID;
			MonItemManager.Inst.HilightItems(PList);
		}
		
		UnderTeamMember();
	}
	void ItemPress (PlayerBaseUnit Pb)
	{
		UI008_MemberInfo.Inst.Open(Pb);
	}
	void ItemRelease (PlayerBaseUnit Pb)
	{
	}
	
	void UnderTeamMember ()
	{
		// The party is indexed by slot, so it needs at least as many entries as Team has children.
		// Empty slots clear both sprites. Filled ones show the monster icon and a star sprite
		// built from a two-digit rarity, e.g. Rare 3 gives rare_03, resized to its pixel size.
		List<UInt32> PList = GameMain.Inst.Partys[GameMain.Inst.NowPartyIndex];
		
		for (int i=0; i<TeamMembers.Count; i++)
		{
			if (PList[i] != 0)
			{
				MonsterData Mdata = DataTableManager.GetMonsterData(PList[i]);
				
				Transform TeamPic = TeamMembers[i].transform;
				TeamPic.Find("Pic").GetComponent<UISprite>().spriteName = Mdata.GetArtIcon();
				UISprite Star = TeamPic.Find("Star").GetComponent<UISprite>();
				Star.spriteName = "rare_" + Mdata.Rare.ToString("00");
				Star.MakePixelPerfect();
			}
			else
			{
				Transform TeamPic = TeamMembers[i].transform;
				TeamPic.Find("Pic").GetComponent<UISprite>().spriteName = string.Empty;
				UISprite Star = TeamPic.Find("Star").GetComponent<UISprite>();
				Star.spriteName = string.Empty;
			}
		}
	}
	
	//編隊完畢
	public void OKPress ()
	{
		SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
		
		//檢查是否為空張
		List<UInt32> party = GameMain.Inst.Partys[GameMain.Inst.NowPartyIndex];
		bool hasMember = false;
		// The party counts as empty only when every entry is 0. In that case a dialog shows and
		// the screen stays open.
		for (int i=0; i<party.Count; i++)
		{
			if (party[i] != 0)
			{
				hasMember = true;
				break;
			}
		}
		
		if (!hasMember)
		{
			UI000_Common.Inst.ShowConfirmDialog(DataTableManager.GetTableString(50236), null);
			return;
		}
		
		UI000_Common.Inst.CloseMonPanel();
		GameMain.Inst.ShowUI(UIMember.UI004_BattleTeam);
	}
	
	//就地回到開始編輯
	public void Back ()
	{
		SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
		UI000_Common.Inst.CloseMonPanel();
		GameMain.Inst.ShowUI(UIMember.UI004_BattleTeam);
	}
	
	//過濾排序
	public void OpenSort (TweenPosition tween)
	{
		SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
		
		// The tween is enabled before it plays in either direction.
		tween.enabled = true;
		
		// All five buttons are reset to BTN_TURN2 first, so only the current sort key's button
		// ends with BTN_TURN.
		URBtn_Bg.spriteName = "BTN_TURN2";
		AttriBtn_Bg.spriteName = "BTN_TURN2";
		LvBtn_Bg.spriteName = "BTN_TURN2";
		PlusBtn_Bg.spriteName = "BTN_TURN2";
		NoBtn_Bg.spriteName = "BTN_TURN2";
		//顯示目前哪個
		if (GameMain.Inst.MonsterSortItem == SortItem.UR)
		{
			FilterIcon.spriteName = "icons_filter_rarity";
			URBtn_Bg.spriteName = "BTN_TURN";
		}
		else if (GameMain.Inst.MonsterSortItem == SortItem.Attribute)
		{
			FilterIcon.spriteName = "icons_filter_attributes";
			AttriBtn_Bg.spriteName = "BTN_TURN";
		}
		else if (GameMain.Inst.MonsterSortItem == SortItem.Lv)
		{
			FilterIcon.spriteName = "icons_filter_lv";
			LvBtn_Bg.spriteName = "BTN_TURN";
		}
		else if (GameMain.Inst.MonsterSortItem == SortItem.PlusValue)
		{
			FilterIcon.spriteName = "icons_upgrade";
			PlusBtn_Bg.spriteName = "BTN_TURN";
		}else if(GameMain.Inst.MonsterSortItem == SortItem.ID){
			FilterIcon.spriteName = "No2";
			NoBtn_Bg.spriteName = "BTN_TURN";
		}
		
		// The panel plays forward when closed and in reverse when open, then the state flips.
		if (CurrentFilterOpenState == false)
		{
			FilterArrow.spriteName = "btn_filter_down";
			tween.PlayForward();
		}
		else
		{
			FilterArrow.spriteName = "btn_filter_up";
			tween.PlayReverse();
		}
		CurrentFilterOpenState = !CurrentFilterOpenState;
	}
	
	//選取排序依據
	public void FilterSelect (TweenPosition tween, string name)
	{
		SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
		
		// Picking the current key again toggles IsReverse, and picking another key sets it false.
		// An unknown name changes no key but still redraws and toggles the panel.
		if (name == "Lv")
		{
			if(GameMain.Inst.MonsterSortItem == SortItem.Lv){
				IsReverse = !IsReverse;
			}else{
				IsReverse = false;
			}
			GameMain.Inst.MonsterSortItem = SortItem.Lv;
			FilterIcon.spriteName = "icons_filter_lv";
		}
		else if (name == "UR")
		{
			if(GameMain.Inst.MonsterSortItem == SortItem.UR){
				IsReverse =!IsReverse;
			}else{
				IsReverse = false;
			}
			GameMain.Inst.MonsterSortItem = SortItem.UR;
			FilterIcon.spriteName = "icons_filter_rarity";
		}
		else if (name == "Attri")
		{
			if(GameMain.Inst.MonsterSortItem == SortItem.Attribute){
				IsReverse = !IsReverse;
			}else{
				IsReverse = false;
			}
			GameMain.Inst.MonsterSortItem = SortItem.Attribute;
			FilterIcon.spriteName = "icons_filter_attributes";
		}
		else if (name == "Plus")
		{
			if(GameMain.Inst.MonsterSortItem == SortItem.PlusValue){
				IsReverse = !IsReverse;
			}else{
				IsReverse = false;
			}
			GameMain.Inst.MonsterSortItem = SortItem.PlusValue;
			FilterIcon.spriteName = "icons_upgrade";
		}
		else if (name == "No")
		{
			if(GameMain.Inst.MonsterSortItem == SortItem.ID){
				IsReverse = !IsReverse;
			}else{
				IsReverse = false;
			}
			GameMain.Inst.MonsterSortItem = SortItem.ID;
			FilterIcon.spriteName = "No2";
		}
		
		
		// The list is redrawn in the new order and the callbacks and highlights are re-added.
		// OpenSort then flips the panel state, so a pick made with the panel open closes it.
		MonItemManager.Inst.ShowItem(GameMain.Inst.PlayerPack, GameMain.Inst.MonsterSortItem, IsReverse);
		MonItemManager.Inst.AddEventCallbacks(ItemClick, ItemPress, ItemRelease);
		MonItemManager.Inst.HilightItems(GameMain.Inst.Partys[GameMain.Inst.NowPartyIndex]);
		OpenSort(tween);
	}
	
	//體力回復時間
	void FixedUpdate ()
	{
		// Runs every physics step while active, keeping the energy count and recovery timer
		// current. The maximum label is set only in Init.
		MoveLabel.text = GameMain.saveData.Energy.ToString();
		EnergyRcTimeLabel.text = GameMain.Inst.GetRecoverPointTimer();
	}
}
