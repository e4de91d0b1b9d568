/*
 * Runs the battle screen's widgets and relays the player's taps to StageInfo and BattleMain. Awake
 * finds every widget by path and hides the screen, and Init then rebuilds it for a new battle:
 * party icons, one HP bar per unit and AP pips. Update keeps each bar's text in step with its unit
 * and times out the alert. The click handlers share a guard that lets input through only on the
 * player's turn when no action or round end is running. The win and lose coroutines end the
 * battle: they pay out rewards, save, and show a panel whose OK returns to the camp map.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The battle screen: turn bar, AP, the selected unit's info and skills, the party icons, alerts,
/// drops and the win and lose panels. BattleMain shows it when a battle scene starts.
/// </summary>
public class UI003_Battle : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other classes can reach the screen even while it is hidden.
    /// </summary>
    public static UI003_Battle Inst;

    /// <summary>
    /// Won tiles stay cleared this long (30 minutes, in ticks).
    /// </summary>
    public const long GENERAL_LEVEL_COLDDOWN = 30L * 60L * 10000000L;

    #region 回合列
    public UISprite TurnIcon;
    public UISprite GameTurnBg;
    public UILabel GameTurnCount;
    #endregion

    /// <summary>
    /// Tips over the party icons, hidden whenever the board tips are cleared.
    /// </summary>
    public UISprite[] playerUseTip = new UISprite[0];

    UILabel StageNameLabel;
    UILabel APLabel;
    Transform APPips;
    UILabel MoneyLabel;
    UILabel CopyRoundLabel;
    Transform Party;
    Transform SkillBar;
    UILabel InfoName;
    UILabel InfoHp;
    UILabel InfoAtk;
    Transform HpBars;
    GameObject HpBarTemplate;
    GameObject AlertObj;
    UILabel AlertLabel;
    GameObject StartPanel;
    GameObject DropPanel;
    UILabel DropItemsLabel;
    GameObject WinPanel;
    GameObject LosePanel;

    /// <summary>
    /// The units of the party icons, by party slot.
    /// </summary>
    CharacterUnit[] PartyUnits = new CharacterUnit[5];
    /// <summary>
    /// The unit of each HP bar; a bar is named by its index here.
    /// </summary>
    List<CharacterUnit> BarUnits = new List<CharacterUnit>();
    /// <summary>
    /// The unit whose skills fill the skill bar; OpenMonsterSkills sets it, and ClickSkill reads it
    /// to map a slot index to a skill.
    /// </summary>
    CharacterUnit SkillOwner;
    /// <summary>
    /// Kept from ItemDrop until the drop panel's OK hands these same items to
    /// StageInfo.TakeDropItems.
    /// </summary>
    List<ItemData> DropItems;
    /// <summary>
    /// The Time.time at which Update hides the alert; each new message pushes it forward.
    /// </summary>
    float AlertTime;

    /// <summary>
    /// Each path must exist under this object, or the GetComponent call on the missing child
    /// throws, so renaming a prefab child means changing its path here too.
    /// </summary>
    void Awake()
    {
        Inst = this;
        StageNameLabel = transform.Find("StageName").GetComponent<UILabel>();
        APLabel = transform.Find("AP/Label").GetComponent<UILabel>();
        APPips = transform.Find("AP/Pips");
        MoneyLabel = transform.Find("Money").GetComponent<UILabel>();
        CopyRoundLabel = transform.Find("CopyRound").GetComponent<UILabel>();
        Party = transform.Find("Party");
        SkillBar = transform.Find("Skills");
        InfoName = transform.Find("Info/Name").GetComponent<UILabel>();
        InfoHp = transform.Find("Info/Hp").GetComponent<UILabel>();
        InfoAtk = transform.Find("Info/Atk").GetComponent<UILabel>();
        HpBars = transform.Find("HpBars");
        HpBarTemplate = transform.Find("HpBars/Bar").gameObject;
        AlertObj = transform.Find("Alert").gameObject;
        AlertLabel = transform.Find("Alert/Label").GetComponent<UILabel>();
        StartPanel = transform.Find("StartPanel").gameObject;
        DropPanel = transform.Find("DropPanel").gameObject;
        DropItemsLabel = transform.Find("DropPanel/Items").GetComponent<UILabel>();
        WinPanel = transform.Find("WinPanel").gameObject;
        LosePanel = transform.Find("LosePanel").gameObject;

        // Replaces the empty default with one tip per party icon, in the same child order as
        // Party.
        playerUseTip = new UISprite[Party.childCount];
        for (int i = 0; i < Party.childCount; i++)
            playerUseTip[i] = Party.GetChild(i).Find("Tip").GetComponent<UISprite>();

        // Starts hidden; GameMain.ShowUI shows it.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Every frame each bar except the template is shown or hidden, and its text is rebuilt from
    /// its unit.
    /// </summary>
    void Update()
    {
        // HP bars follow their units.
        for (int i = 0; i < HpBars.childCount; i++)
        {
            Transform bar = HpBars.GetChild(i);
            // The template sits among the bars only as the source that CreateHpBar copies; it is
            // never shown.
            if (bar.gameObject == HpBarTemplate)
                continue;
            CharacterUnit unit = BarUnitOf(bar);
            // A unit with no Cell is off the board (a pack unit not yet placed), and an inactive
            // unit is gone, so its bar hides; UnitText depends on this check because it reads
            // Cell.name.
            bool show = unit != null && unit.Cell != null && unit.gameObject.activeSelf;
            bar.gameObject.SetActive(show);
            if (show)
                bar.Find("Label").GetComponent<UILabel>().text = UnitText(unit);
        }
        if (AlertObj.activeSelf && Time.time > AlertTime)
            AlertObj.SetActive(false);
    }

    CharacterUnit BarUnitOf(Transform bar)
    {
        int index;
        // A bar named "3" maps to BarUnits[3]; the template's non-numeric name fails the parse and
        // yields null.
        return int.TryParse(bar.name, out index) && index < BarUnits.Count ? BarUnits[index] : null;
    }

    string UnitText(CharacterUnit unit)
    {
        // A player unit gets "copy " if it is a shadow and nothing otherwise; a unit of any other
        // faction is labelled "enemy ".
        string side = unit.CharacterFaction == Faction.Player ? (unit.IsShadow ? "copy " : "") : "enemy ";
        return side + DataTableManager.GetTableString(unit.MData.NameID) + " Lv" + unit.PBData.Ability.Lv + " HP " + unit.Hp_cur + "/" + unit.Hp_max + " @" + unit.Cell.name;
    }

    #region 戰鬥開始與重置
    /// <summary>
    /// Sets the screen up for the battle BattleMain has just created.
    /// </summary>
    public void Init()
    {
        StageInfo stage = StageInfo.Inst;
        // Runs first so that bars from the previous battle are destroyed and BarUnits is emptied,
        // which makes the new bars' names restart at 0.
        ResetAllUI();
        StageNameLabel.text = BattleMain.Inst.BattleStageName;
        GameTurnCount.text = "TURN " + stage.RoundCounter;
        GameTurnCount.color = Color.white;
        TurnIcon.spriteName = "icon_talent";
        GameTurnBg.spriteName = "Top_Green";
        MoneyLabel.text = "0";

        // Resized to match the icons, so ClickCharacterIcon can index it by an icon's numeric
        // name.
        PartyUnits = new CharacterUnit[Party.childCount];
        for (int i = 0; i < Party.childCount; i++)
            Party.GetChild(i).gameObject.SetActive(false);
        for (int i = 0; i < stage.PlayersInPack.Count; i++)
        {
            CharacterUnit unit = stage.PlayersInPack[i];
            // A unit whose ListIndex has no icon gets no icon, which also keeps the PartyUnits
            // index in range.
            if (unit.ListIndex >= Party.childCount)
                continue;
            PartyUnits[unit.ListIndex] = unit;
            Transform icon = Party.GetChild(unit.ListIndex);
            icon.gameObject.SetActive(true);
            icon.Find("Icon").GetComponent<UISprite>().spriteName = unit.MData.GetArtIcon();
            icon.Find("Cost").GetComponent<UILabel>().text = unit.MData.Cost.ToString();
        }

        // Bars are made for units on the board and for those still in the pack; CreateHpBar hides
        // a pack unit's bar until the unit has a Cell.
        List<CharacterUnit> units = new List<CharacterUnit>();
        units.AddRange(stage.Players);
        units.AddRange(stage.Enemys);
        units.AddRange(stage.PlayersInPack);
        for (int i = 0; i < units.Count; i++)
            CreateHpBar(units[i]);
        ResetAPPoint();
    }

    /// <summary>
    /// An HP bar (with its aim mark) for unit.
    /// </summary>
    public void CreateHpBar(CharacterUnit unit)
    {
        GameObject bar = NGUITools.AddChild(HpBars.gameObject, HpBarTemplate);
        // The name is taken before the Add, so it equals the unit's index: with three bars
        // present, the new bar is named "3" and becomes BarUnits[3].
        bar.name = BarUnits.Count.ToString();
        BarUnits.Add(unit);
        // The unit keeps a reference to its own bar.
        unit.Hp_Inst = bar;
        bar.SetActive(unit.Cell != null);
    }

    public void StartPanelStart()
    {
        StartPanel.SetActive(true);
        StartPanel.transform.Find("Label").GetComponent<UILabel>().text = BattleMain.Inst.BattleStageName;
        // The panel hides itself after one second.
        CorutineInstance.Inst.TimeWaitEvent(() => StartPanel.SetActive(false), 1.0f);
    }

    /// <summary>
    /// A new player's first battle opens lesson 1_2.
    /// </summary>
    public void StartNewLession()
    {
        // Opens only if the lesson screen exists and lesson 1 is not yet done; EndLession sets
        // that flag when a battle ends.
        if (UI030_NewLession.Inst != null && !GameMain.saveData.NewTeachIsOvered_1)
            UI030_NewLession.Inst.Open("1_2");
    }

    public void ResetStartPanel()
    {
        StartPanel.SetActive(false);
    }

    public void ResetAllUI()
    {
        for (int i = HpBars.childCount - 1; i >= 0; i--)
        {
            // The template is kept so that later battles can still copy it.
            if (HpBars.GetChild(i).gameObject != HpBarTemplate)
                Destroy(HpBars.GetChild(i).gameObject);
        }
        BarUnits.Clear();
        AlertObj.SetActive(false);
        DropPanel.SetActive(false);
        WinPanel.SetActive(false);
        LosePanel.SetActive(false);
        CopyRoundLabel.gameObject.SetActive(false);
        // With null, every skill slot hides and SkillOwner clears; the info labels are left alone,
        // so the next line blanks them.
        OpenMonsterSkills(null);
        ResetSelectCharacterIcon();
        SetCharacterInfo(null);
        // Clears the dead marks that SetPlayerToDead left from the previous battle.
        for (int i = 0; i < Party.childCount; i++)
            Party.GetChild(i).Find("Dead").gameObject.SetActive(false);
    }
    #endregion

    #region 回合
    public void ResetAPPoint()
    {
        StageInfo stage = StageInfo.Inst;
        APLabel.text = "AP " + stage.APPoint_Cur + "/" + stage.APPoint_Max;
        for (int i = 0; i < APPips.childCount; i++)
        {
            Transform pip = APPips.GetChild(i);
            // With Cur 2, Max 4 and six pips, pips 0 to 3 show, 0 and 1 read "ap_on", 2 and 3 read
            // "ap_off", and pips 4 and 5 hide.
            pip.gameObject.SetActive(i < stage.APPoint_Max);
            pip.GetComponent<UISprite>().spriteName = i < stage.APPoint_Cur ? "ap_on" : "ap_off";
        }
    }

    public void SetCopyRoundText(string text)
    {
        // ResetAllUI hides this label, so it shows again only once a copy round sets its text.
        CopyRoundLabel.gameObject.SetActive(true);
        CopyRoundLabel.text = "COPY " + text;
    }

    public IEnumerator TurnBtnRotate()
    {
        Transform btn = transform.Find("EndTurnBtn");
        // Ten frames of 36 degrees each turn the button one full 360-degree circle.
        for (int i = 0; i < 10; i++)
        {
            btn.Rotate(new Vector3(0, 0, 36));
            yield return null;
        }
    }

    /// <summary>
    /// Shows the screen for the turn that has just begun.
    /// </summary>
    public void TurnedUIShow()
    {
        // ResetRound runs before StartRound flips the turn, so the turn ending is still set.
        bool playerNext = StageInfo.Inst.BattleTurn == TurnEnum.Enemy;
        // The end-turn button shows only when the turn starting is the player's.
        transform.Find("EndTurnBtn").gameObject.SetActive(playerNext);
        // On the player's turn the alert repeats GameTurnCount's current text, which Init set to
        // "TURN " plus the round count.
        ShowAlertMessage(playerNext ? GameTurnCount.text : "ENEMY TURN");
    }

    /// <summary>
    /// The end-turn button: the player's round ends, then the enemy plays.
    /// </summary>
    public void EndTurnClick()
    {
        StageInfo stage = StageInfo.Inst;
        // The same guard as the icon and skill clicks: input is ignored outside the player's turn,
        // while an action runs, or once a round end has begun.
        if (stage.BattleTurn != TurnEnum.Player || stage.playerAction == StageInfo.enumPlayerAction.action || stage.playerAction == StageInfo.enumPlayerAction.roundEnding)
            return;
        SoundManager.Inst.PlayAudio("Sound/Audio/Click04");
        // Set before the coroutine starts, so a second tap during SwitchTurn fails the guard
        // above.
        stage.playerAction = StageInfo.enumPlayerAction.roundEnding;
        StartCoroutine(EndTurn());
    }

    IEnumerator EndTurn()
    {
        StageInfo stage = StageInfo.Inst;
        // StartRound waits until SwitchTurn has fully run on StageInfo.
        yield return stage.StartCoroutine(stage.SwitchTurn());
        stage.StartRound();
    }

    public void CamLeftClick()
    {
        BattleMain.Inst.MainCamLeftRotate();
    }

    public void CamRightClick()
    {
        BattleMain.Inst.MainCamRightRotate();
    }
    #endregion

    #region 角色資訊
    public void SetCharacterInfo(CharacterUnit unit)
    {
        // Null blanks all three labels, which is how ResetAllUI clears them.
        InfoName.text = unit == null ? "" : DataTableManager.GetTableString(unit.MData.NameID);
        InfoHp.text = unit == null ? "" : "HP " + unit.Hp_cur + "/" + unit.Hp_max;
        InfoAtk.text = unit == null ? "" : "ATK " + unit.TotalyAtk;
    }

    /// <summary>
    /// Opens the skills of unit; null closes them.
    /// </summary>
    public void OpenMonsterSkills(CharacterUnit unit)
    {
        SkillOwner = unit;
        for (int i = 0; i < SkillBar.childCount; i++)
        {
            Transform slot = SkillBar.GetChild(i);
            // Slot i shows only if the unit has an i-th skill, so a two-skill unit leaves the
            // other slots hidden.
            bool show = unit != null && i < unit.Skills.Count;
            slot.gameObject.SetActive(show);
            if (!show)
                continue;
            SkillData sData = unit.Skills[i].skillData;
            slot.Find("Icon").GetComponent<UISprite>().spriteName = sData.Art;
            slot.Find("Name").GetComponent<UILabel>().text = DataTableManager.GetTableString(sData.NameID);
        }
        // Only a real unit refreshes the info labels; with null they keep their current text.
        if (unit != null)
            SetCharacterInfo(unit);
    }

    public void SelectCharacterIcon(CharacterUnit unit)
    {
        HilightSelectCharacterIcon(unit);
        OpenMonsterSkills(unit);
        // The unit must not be null, because its PBData is read here.
        BattleMain.Inst.CurrentSelectMonsterUID = unit.PBData.Ability.UID;
    }

    /// <summary>
    /// Highlights the icon of unit; null clears the highlight.
    /// </summary>
    public void HilightSelectCharacterIcon(CharacterUnit unit)
    {
        for (int i = 0; i < Party.childCount; i++)
            Party.GetChild(i).Find("Select").gameObject.SetActive(unit != null && unit.CharacterFaction == Faction.Player && unit.ListIndex == i);
    }

    public void ResetSelectCharacterIcon()
    {
        HilightSelectCharacterIcon(null);
    }

    public void SetPlayerToDead(CharacterUnit unit)
    {
        // Enemies and shadow copies leave the party icons as they are; only a real party member's
        // icon is marked dead.
        if (unit.CharacterFaction == Faction.Player && !unit.IsShadow && unit.ListIndex < Party.childCount)
            Party.GetChild(unit.ListIndex).Find("Dead").gameObject.SetActive(true);
    }

    /// <summary>
    /// A party icon: arms placing that monster (its free placing cells show arrows); a monster
    /// already on the board is selected instead.
    /// </summary>
    public void ClickCharacterIcon(GameObject icon)
    {
        StageInfo stage = StageInfo.Inst;
        if (stage.BattleTurn != TurnEnum.Player || stage.playerAction == StageInfo.enumPlayerAction.action || stage.playerAction == StageInfo.enumPlayerAction.roundEnding)
            return;
        // The icon's name is its party slot index; a non-numeric name makes int.Parse throw.
        CharacterUnit unit = PartyUnits[int.Parse(icon.name)];
        // An empty slot or a dead unit does nothing.
        if (unit == null || unit.GetHP() <= 0)
            return;
        // A unit already on the board goes through StageInfo's own selection instead of placing.
        if (stage.Players.Contains(unit))
        {
            stage.SelectPlayerAction(unit);
            return;
        }
        // Old tips are cleared before the placing arrows are drawn.
        stage.ClearAllTips();
        BattleMain.Inst.CurrentSelectMonsterUID = unit.PBData.Ability.UID;
        stage.playerAction = StageInfo.enumPlayerAction.plactMonster;
        HilightSelectCharacterIcon(unit);
        SetCharacterInfo(unit);
        stage.PlaceVectorArrow();
    }

    /// <summary>
    /// A skill icon: arms that skill of the selected unit.
    /// </summary>
    public void ClickSkill(GameObject slot)
    {
        StageInfo stage = StageInfo.Inst;
        int index = int.Parse(slot.name);
        // Checked before the turn guard, so a tap on a slot beyond the owner's skills returns
        // before anything else happens.
        if (SkillOwner == null || index >= SkillOwner.Skills.Count)
            return;
        if (stage.BattleTurn != TurnEnum.Player || stage.playerAction == StageInfo.enumPlayerAction.action || stage.playerAction == StageInfo.enumPlayerAction.roundEnding)
            return;
        BattleMain.Inst.CurrentSelectMonsterUID = SkillOwner.PBData.Ability.UID;
        BattleMain.Inst.CurrentSelectSkillID = SkillOwner.Skills[index].skillData.ID;
        // The skill mode is set before ToStartPlayerAction, which starts targeting for the chosen
        // skill.
        stage.playerAction = StageInfo.enumPlayerAction.skillToSelecting;
        stage.ToStartPlayerAction();
    }
    #endregion

    public void ShowAlertMessage(string message)
    {
        AlertObj.SetActive(true);
        AlertLabel.text = message;
        // The alert stays up for 1.5 seconds from its latest message.
        AlertTime = Time.time + 1.5f;
        print("Alert: " + message);
    }

    #region 獲得
    public IEnumerator AddMoney(int plusValue)
    {
        // Shows the battle's running total, BattleMoney, and finishes in one step.
        MoneyLabel.text = BattleMain.Inst.BattleMoney.ToString();
        yield break;
    }

    /// <summary>
    /// Shows the items dropped by the dead unit.
    /// </summary>
    public void ItemDrop(List<ItemData> items, CharacterUnit unit)
    {
        DropItems = items;
        string text = string.Empty;
        for (int i = 0; i < items.Count; i++)
            text += (i > 0 ? ", " : "") + DataTableManager.GetTableString(items[i].NameID);
        DropItemsLabel.text = text;
        DropPanel.SetActive(true);
    }

    /// <summary>
    /// The drop panel's OK: the chest closes and the items are taken.
    /// </summary>
    public void DropOKClick()
    {
        DropPanel.SetActive(false);
        // The chest's "open" animator flag is turned off before the items are taken.
        BattleMain.Inst.TreasureAnim.SetBool("open", false);
        StageInfo.Inst.TakeDropItems(DropItems);
    }
    #endregion

    #region 結算
    /// <summary>
    /// Pays out what the battle gathered and shows the win panel.
    /// </summary>
    public IEnumerator OpenWinPanel()
    {
        // The panel follows the end of the battle after one second.
        yield return new WaitForSeconds(1f);
        BattleMain battle = BattleMain.Inst;
        PlayerSaveData save = GameMain.saveData;

        save.Coin += battle.BattleMoney;
        // The level is read before the exp is added, so going from 4 to 5 sets IsInGameLevelUp.
        int level = save.Level;
        GameMain.Inst.AddSlimeExp(battle.BattleExp);
        if (save.Level > level)
            GameMain.Inst.IsInGameLevelUp = true;

        string items = string.Empty;
        foreach (KeyValuePair<uint, int> drop in battle.BattleDropItem)
        {
            for (int i = 0; i < drop.Value; i++)
                ItemManager.Inst.AddItem(ItemManager.Inst.CreateItem(drop.Key));
            // Each item is added one copy at a time, once per count, and the label lists it as
            // "name xcount".
            items += (items.Length > 0 ? ", " : "") + DataTableManager.GetTableString(DataTableManager.GetItemData(drop.Key).NameID) + " x" + drop.Value;
        }
        // Items count toward collect missions as ItemManager.AddItem takes them; kills and the
        // capture are counted here.
        foreach (KeyValuePair<uint, int> kill in battle.KillMonsters)
            UI015_MissionList.AddMissionCourse(EnumMissionType.Kill, kill.Key, kill.Value);
        // A CatchMonID of 0 means no capture.
        if (battle.CatchMonID != 0)
        {
            PlayerBaseUnit.CreateCatchPlayer(battle.CatchMonID);
            UI015_MissionList.AddMissionCourse(EnumMissionType.Capture, battle.CatchMonID, 1);
        }

        // A boss win also completes the stage; any camp tile's win cools the tile down.
        if (GameMain.Inst.IsBossFight)
            save.CompleteNewestStageID = (ushort)GameMain.Inst.BattleStageID;
        // An urgent mission battle comes from no camp tile: no cooldown to record.
        if (GameMain.Inst.BattleCampTileID != 0 && !save.GeneralLevelWinID.Contains(GameMain.Inst.BattleCampTileID))
        {
            // The two lists run in parallel: a tile ID and its expiry sit at the same index, and
            // the Contains check keeps a tile from being listed twice.
            save.GeneralLevelWinID.Add(GameMain.Inst.BattleCampTileID);
            // The expiry is now plus 18,000,000,000 ticks: 30 min × 60 s × 10,000,000 ticks per
            // second.
            save.GeneralLevelColdDownTime.Add(System.DateTime.Now.Ticks + GENERAL_LEVEL_COLDDOWN);
        }
        // Counted on every win, whatever the stage.
        save.AdBattleCount++;
        // The lesson flag is set before the Save below, so it is saved with the rewards.
        EndLession();
        GameMain.Inst.Save();

        WinPanel.SetActive(true);
        // The title text comes from the string table by its ID.
        WinPanel.transform.Find("Title").GetComponent<UILabel>().text = DataTableManager.GetTableString(51440);
        WinPanel.transform.Find("Coin").GetComponent<UILabel>().text = "+" + battle.BattleMoney;
        WinPanel.transform.Find("Exp").GetComponent<UILabel>().text = "EXP +" + battle.BattleExp;
        WinPanel.transform.Find("Items").GetComponent<UILabel>().text = items;
    }

    /// <summary>
    /// Finishing the first battle ends lesson 1.
    /// </summary>
    void EndLession()
    {
        // Only the first battle, while lesson 1 is unfinished and its screen exists, sets the flag
        // and hides that screen.
        if (UI030_NewLession.Inst != null && !GameMain.saveData.NewTeachIsOvered_1)
        {
            GameMain.saveData.NewTeachIsOvered_1 = true;
            UI030_NewLession.Inst.gameObject.SetActive(false);
        }
    }

    public IEnumerator OpenLosePanel()
    {
        // A loss pays nothing out: it ends the lesson and shows the panel.
        yield return new WaitForSeconds(1f);
        EndLession();
        LosePanel.SetActive(true);
        LosePanel.transform.Find("Title").GetComponent<UILabel>().text = DataTableManager.GetTableString(51441);
    }

    /// <summary>
    /// The win and lose panels' OK: back to the camp.
    /// </summary>
    public void EndOKClick()
    {
        WinPanel.SetActive(false);
        LosePanel.SetActive(false);
        // Clearing the tile ID means a later battle that sets none, such as an urgent mission,
        // records no cooldown in OpenWinPanel.
        GameMain.Inst.BattleCampTileID = 0;
        GameMain.Inst.GotoLocalMap();
    }
    #endregion
}
