/*
 * Runs a hex-grid battle stage (5 by 5 by default) as a scene-wide singleton. It builds the tiles
 * and their ground objects from map data and spawns the enemies. Each tile click becomes one step
 * of the player's turn through the enumPlayerAction state machine in ToStartPlayerAction. Moves,
 * placements and skill casts spend APPoint_Cur and hand off to CharacterUnit coroutines, whose
 * callbacks (MoveEnd, AttackEnd) set the state back to none. A turn change pairs StartRound, which
 * flips BattleTurn, with the SwitchTurn coroutine, which runs round-end buffs and tile traps,
 * refills action points and calls ResetRound. AttackEnd and ResetRound both run GameEndCheck,
 * which can set BattleTurn to Ending and stop further input.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds both the board (Tiles, Obstacles) and both armies (Players, Enemys). Most methods also
/// read BattleMain.Inst.CurrentSelectMon and UI003_Battle.Inst, so those singletons must exist
/// before any click or turn handler runs.
/// </summary>
public class StageInfo : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it is null until this component has awoken, and a second StageInfo
    /// would overwrite it.
    /// </summary>
    public static StageInfo Inst;

    /// <summary>
    /// Flat board array of height*width cells, indexed z*width + x. Awake allocates it and InitTile
    /// fills it, so entries stay null until InitTile runs.
    /// </summary>
    [HideInInspector]
    public HexCell[] Tiles;
    /// <summary>
    /// Current step of the player's input state machine. ClickTile and ToStartPlayerAction ignore
    /// input while it is action or roundEnding, so any path that sets action must end in a callback
    /// (MoveEnd or AttackEnd) that sets it back to none.
    /// </summary>
    public enumPlayerAction playerAction;
    /// <summary>
    /// Whose turn it is. StartRound toggles Player and Enemy; once GameEndingResult sets Ending,
    /// the click handlers, ResetRound and AttackEnd stop acting.
    /// </summary>
    public TurnEnum BattleTurn;
    /// <summary>
    /// Player action points. Moves spend MoveNeedAP, attacks and skills spend AttackNeedAP, and
    /// monster placement spends MData.Cost. They are regained by 3 at the end of each enemy turn
    /// and by 1 per lost player unit, both capped at APPoint_Max.
    /// </summary>
    public int APPoint_Cur;
    public int APPoint_Max;
    /// <summary>
    /// Each of these two flags is raised just before its round-end coroutine starts and cleared by
    /// that coroutine when it finishes; SwitchTurn polls it every frame to wait.
    /// </summary>
    public bool IsRoundendBuffShow;
    public bool IsRoundendTileTrapShow;
    public UITexture GameBg;

    /// <summary>
    /// Board dimensions, used to size Tiles and to turn a clicked hex into an index (X + Z*width +
    /// Z/2).
    /// </summary>
    public int width = 5;
    public int height = 5;

    [HideInInspector]
    public List<ObstacleUnit> Obstacles = new List<ObstacleUnit>();
    /// <summary>
    /// Living enemy units. InitEnemy fills the list and RemoveEnemy prunes it; an empty list makes
    /// GameEndCheck declare a win.
    /// </summary>
    public List<CharacterUnit> Enemys = new List<CharacterUnit>();
    /// <summary>
    /// Roster the player can summon from. GameEndCheck declares a loss when none of them has HP
    /// above zero, which includes the list being empty.
    /// </summary>
    public List<CharacterUnit> PlayersInPack = new List<CharacterUnit>();
    /// <summary>
    /// Player units on the board, slime included. Monsters join in the plactMonster step and leave
    /// in RemovePlayer.
    /// </summary>
    public List<CharacterUnit> Players = new List<CharacterUnit>();
    /// <summary>
    /// Spawn tiles for warrior, lancer and shield enemies, tried in list order. InitEnemy removes
    /// each tile it uses, so the list shrinks as enemies are placed.
    /// </summary>
    public List<byte> WarPlaceTileNumber = new List<byte>();
    /// <summary>
    /// Spawn tiles for archer and magic enemies: the same seven indices as WarPlaceTileNumber in
    /// reverse order. InitEnemy also consumes this list and counts its TileClass 2 tiles to limit
    /// how many extra enemies may spawn.
    /// </summary>
    public List<byte> ArcharPlaceTileNumber = new List<byte>();
    //玩家可放置怪物的格子
    public byte[] PlayerMonsterPlaceHole = new byte[] { 5, 10, 11, 15, 16, 21, 22 };
    private List<HexCell> CurrentMonsterMoveHole = new List<HexCell>();
    /// <summary>
    /// Cells currently showing a placement arrow; PlaceVectorArrow fills the list and ClearAllArrow
    /// closes each arrow and empties it.
    /// </summary>
    public List<HexCell> Arrows = new List<HexCell>();
    /// <summary>
    /// Tile index from the latest ClickTile. The none, plactMonster, selectedToAction and
    /// skillToAction steps read it instead of the cell argument.
    /// </summary>
    private int CurrentClickTileIndex = 99;
    /// <summary>
    /// Round number shown as TURN n. It is incremented only when an enemy turn ends in SwitchTurn,
    /// and GameEndCheck declares a loss once it exceeds BattleMaxRound.
    /// </summary>
    public int RoundCounter = 1;
    // Index into Players of the unit whose turn it is.
    public int roundActionPlayerNumber;

    /// <summary>
    /// AP cost of one move: 0 while DrameniaDebug's SkillDebug is on, else 1. It is read on every
    /// check, so toggling the debug flag takes effect at once.
    /// </summary>
    public int MoveNeedAP
    {
        get { return DrameniaDebug.Inst.SkillDebug ? 0 : 1; }
        private set { }
    }

    /// <summary>
    /// AP cost of one attack or skill cast, with the same debug rule as MoveNeedAP.
    /// </summary>
    public int AttackNeedAP
    {
        get { return DrameniaDebug.Inst.SkillDebug ? 0 : 1; }
        private set { }
    }

    private void Awake()
    {
        Inst = this;
        // Allocates only the array; the cells are created later by InitTile.
        Tiles = new HexCell[height * width];

        // Order matters: InitEnemy takes the first tile in each list that the enemy can stand on.
        WarPlaceTileNumber.Add(13);
        WarPlaceTileNumber.Add(7);
        WarPlaceTileNumber.Add(18);
        WarPlaceTileNumber.Add(2);
        WarPlaceTileNumber.Add(8);
        WarPlaceTileNumber.Add(3);
        WarPlaceTileNumber.Add(14);

        ArcharPlaceTileNumber.Add(14);
        ArcharPlaceTileNumber.Add(3);
        ArcharPlaceTileNumber.Add(8);
        ArcharPlaceTileNumber.Add(2);
        ArcharPlaceTileNumber.Add(18);
        ArcharPlaceTileNumber.Add(7);
        ArcharPlaceTileNumber.Add(13);

        // Requires a child at UI Root/BattleBg; Find returns null otherwise and the GetComponent
        // call throws.
        GameBg = transform.Find("UI Root/BattleBg").GetComponent<UITexture>();
    }

    private void Start()
    {
        // Draws the AP display once at start; UI003_Battle.Inst must already be assigned.
        UI003_Battle.Inst.ResetAPPoint();
    }

    /// <summary>
    /// Entry point for board clicks. It converts a world hit point to board-local space, derives
    /// the flat tile index and feeds it to the state machine.
    /// </summary>
    public void ClickTile(Vector3 position)
    {
        // Clicks are ignored outside the player's turn and while an action or round end is in
        // progress.
        if (BattleTurn != TurnEnum.Player || playerAction == enumPlayerAction.roundEnding || playerAction == enumPlayerAction.action)
            return;

        position = transform.InverseTransformPoint(position);
        HexCoordinates coordinates = HexCoordinates.FromPosition(position);
        // Z/2 is integer division, so each pair of rows adds one. For X=1, Z=3 on a width of 5
        // this gives 1 + 15 + 1 = 17.
        CurrentClickTileIndex = coordinates.X + coordinates.Z * width + coordinates.Z / 2;
        // Passes null, so every state reads the clicked tile from CurrentClickTileIndex.
        ToStartPlayerAction(null);
    }

    private static bool IsLession(string lession)
    {
        // True only while the tutorial window exists and is on the given step; used to block or
        // advance tutorial-specific clicks.
        return UI030_NewLession.Inst != null && UI030_NewLession.Inst.CurrentLession == lession;
    }

    private static List<CharacterUnit> EnemiesInRange(CharacterUnit unit)
    {
        // Filters the unit's attack range down to enemy-faction units; an empty result means the
        // unit has nothing to hit.
        return unit.SearchCanAttackInRange().FindAll(x => x.CharacterFaction == Faction.Enemy);
    }

    //選取史萊姆
    private void SelectSlime(CharacterUnit unit)
    {
        // Selecting the slime only opens its skill panel. Unlike other units, it shows no move or
        // attack tiles, because those are cleared here and not redrawn.
        ClearAllArrow();
        ClearAllTips();
        UI003_Battle.Inst.OpenMonsterSkills(unit);
        BattleMain.Inst.CurrentSelectMonsterUID = unit.PBData.Ability.UID;
        playerAction = enumPlayerAction.selectedToAction;
    }

    //選取己方怪物
    private void SelectOwnUnit(CharacterUnit unit)
    {
        // A unit that has already moved but can still attack, with no enemy in reach, gets an
        // alert but is still selected below.
        if (!unit.IsCanMove && unit.IsCanAttack)
        {
            if (EnemiesInRange(unit).Count <= 0)
                UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50261u));
        }
        MoveAndAtkShow(unit);
        UI003_Battle.Inst.HilightSelectCharacterIcon(unit);
        UI003_Battle.Inst.OpenMonsterSkills(unit);
        BattleMain.Inst.CurrentSelectMonsterUID = unit.PBData.Ability.UID;
        playerAction = enumPlayerAction.selectedToAction;
    }

    /// <summary>
    /// Shared final step for targeted skills: clears highlights and selection UI, then casts on the
    /// currently selected monster with AttackEnd as the completion callback.
    /// </summary>
    private void ShotSelectedSkill(List<CharacterUnit> targets, SkillData skill)
    {
        ClearAllArrow();
        ClearAllTips();
        UI003_Battle.Inst.HilightSelectCharacterIcon(null);
        UI003_Battle.Inst.OpenMonsterSkills(null);
        UI003_Battle.Inst.ResetSelectCharacterIcon();
        // The state becomes action before the cast so that AttackEnd, the completion callback, is
        // what sets it back to none. Setting it afterwards would undo a callback that had already
        // run.
        playerAction = enumPlayerAction.action;
        BattleMain.Inst.CurrentSelectMon.OnSkillShot(targets, skill, AttackEnd);
        // AP is spent when the cast starts, not when it completes.
        APPoint_Cur -= AttackNeedAP;
        UI003_Battle.Inst.ResetAPPoint();
        UI003_Battle.Inst.OpenMonsterSkills(null);
    }

    /// <summary>
    /// Dispatches one input according to playerAction. The cell argument is used only in the
    /// selectingPlayer step; other steps read Tiles[CurrentClickTileIndex], so callers outside
    /// ClickTile rely on that index already being set.
    /// </summary>
    public void ToStartPlayerAction(HexCell cell = null)
    {
        // Same guard as ClickTile, repeated because this method is also called directly.
        if (BattleTurn != TurnEnum.Player || playerAction == enumPlayerAction.roundEnding || playerAction == enumPlayerAction.action)
            return;

        switch (playerAction)
        {
            // Nothing selected: a click on one of the player's own units selects it, and a click
            // anywhere else does nothing.
            case enumPlayerAction.none:
            {
                cell = Tiles[CurrentClickTileIndex];
                CharacterUnit unit = Players.Find(x => x.Cell == cell);
                if (unit == null)
                    break;

                // During tutorial step 1_3 the slime cannot be selected, and selecting another
                // unit advances the tutorial to 1_4.
                if (unit is SlimeUnit)
                {
                    if (IsLession("1_3"))
                        return;
                    SelectSlime(unit);
                }
                else
                {
                    SelectOwnUnit(unit);
                    if (IsLession("1_3"))
                        UI030_NewLession.Inst.Open("1_4");
                }
                break;
            }
            // A monster from the pack is waiting to be placed; BattleMain.Inst.CurrentSelectMon is
            // that monster.
            case enumPlayerAction.plactMonster:
            {
                cell = Tiles[CurrentClickTileIndex];
                // A taken tile cancels placement if it holds an enemy or no character. If it holds
                // one of the player's units, the selection switches to that unit instead.
                if (cell.IsTaken)
                {
                    if (IsLession("1_2"))
                        return;

                    CharacterUnit unit = cell.GetCellCharacter();
                    if (unit == null || unit.CharacterFaction == Faction.Enemy)
                    {
                        playerAction = enumPlayerAction.none;
                        BattleMain.Inst.CurrentSelectMonsterUID = 0u;
                        ClearAllArrow();
                        ClearAllTips();
                    }
                    else if (unit.CharacterFaction == Faction.Player)
                    {
                        if (unit is SlimeUnit)
                            SelectSlime(unit);
                        else
                            SelectOwnUnit(unit);
                    }
                    break;
                }

                CharacterUnit monster = BattleMain.Inst.CurrentSelectMon;
                // Checks run in order: enough AP for the monster's cost, the monster accepts this
                // cell, then the cell is one of PlayerMonsterPlaceHole. Each failure keeps the
                // placement step active and shows an alert, except during tutorial step 1_2.
                if (APPoint_Cur < monster.MData.Cost)
                {
                    UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50132u));
                    return;
                }
                if (!monster.IsCellCanPut(cell))
                {
                    if (IsLession("1_2"))
                        return;
                    UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50133u));
                    return;
                }

                //是否為可放置的格子
                bool canPlace = false;
                // Finds the clicked cell's index by reference and looks it up among the placement
                // holes. For example, Tiles[11] is allowed because 11 is in the list, while
                // Tiles[12] is not.
                for (int tile = 0; tile < Tiles.Length && !canPlace; tile++)
                {
                    if (Tiles[tile] == cell)
                        canPlace = System.Array.IndexOf(PlayerMonsterPlaceHole, (byte)tile) >= 0;
                }
                // Debug mode allows placing on any tile that passed the earlier checks.
                if (DrameniaDebug.Inst.SkillDebug)
                    canPlace = true;

                if (!canPlace)
                {
                    if (IsLession("1_2"))
                        return;
                    UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50133u));
                    return;
                }

                // On success the monster joins Players, stands on the cell and pays its cost; the
                // step then returns to none with no unit selected.
                Players.Add(monster);
                monster.PutIntoStage(cell);
                APPoint_Cur -= monster.MData.Cost;
                UI003_Battle.Inst.ResetAPPoint();
                UI003_Battle.Inst.SetCharacterInfo(monster);
                monster.ToCheckAbilityTip(false);
                playerAction = enumPlayerAction.none;
                BattleMain.Inst.CurrentSelectMonsterUID = 0u;
                ClearAllArrow();
                ClearAllTips();
                // Placing a monster during tutorial step 1_2 advances the tutorial to 1_3.
                if (IsLession("1_2"))
                    UI030_NewLession.Inst.Open("1_3");
                break;
            }
            // Uses the passed cell when a caller supplies one. The clicked unit may belong to
            // either side, but SelectPlayerAction acts only on player-faction units.
            case enumPlayerAction.selectingPlayer:
            {
                if (cell == null)
                    cell = Tiles[CurrentClickTileIndex];

                List<CharacterUnit> units = new List<CharacterUnit>();
                units.AddRange(Players);
                units.AddRange(Enemys);
                SelectPlayerAction(units.Find(x => x.Cell == cell));
                break;
            }
            // A unit is selected: a click may reselect, attack an enemy, move, or cancel.
            case enumPlayerAction.selectedToAction:
            {
                cell = Tiles[CurrentClickTileIndex];
                CharacterUnit selected = BattleMain.Inst.CurrentSelectMon;
                if (cell.IsTaken)
                {
                    CharacterUnit tileMon = cell.GetCellCharacter();
                    // A taken cell with no character on it cancels the selection.
                    if (tileMon == null)
                    {
                        playerAction = enumPlayerAction.none;
                        BattleMain.Inst.CurrentSelectMonsterUID = 0u;
                        ClearAllArrow();
                        ClearAllTips();
                    }
                    else if (tileMon.CharacterFaction == Faction.Player)
                    {
                        if (tileMon is SlimeUnit)
                        {
                            SelectSlime(tileMon);
                        }
                        else
                        {
                            // Same alert case as SelectOwnUnit; this branch also stores the new
                            // unit's UID, which the branch below does not set here.
                            if (!tileMon.IsCanMove && tileMon.IsCanAttack && EnemiesInRange(tileMon).Count <= 0)
                            {
                                MoveAndAtkShow(tileMon);
                                playerAction = enumPlayerAction.selectedToAction;
                                BattleMain.Inst.CurrentSelectMonsterUID = tileMon.PBData.Ability.UID;
                                UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50261u));
                                return;
                            }
                            MoveAndAtkShow(tileMon);
                            playerAction = enumPlayerAction.selectedToAction;
                            UI003_Battle.Inst.SelectCharacterIcon(tileMon);
                        }
                    }
                    else if (tileMon.CharacterFaction == Faction.Enemy)
                    {
                        // Attacking an enemy needs AttackNeedAP, is never done by the slime, and
                        // needs the selected unit to still be able to attack.
                        if (APPoint_Cur < AttackNeedAP)
                        {
                            UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50100u));
                            return;
                        }
                        if (selected != null && selected is SlimeUnit)
                            return;

                        if (selected != null && selected.IsCanAttack)
                        {
                            // Find returns the unit or null, and Unity's object-to-bool conversion
                            // turns that into the in-range test; the attack itself uses Skills[0].
                            if (selected.SearchCanAttackInRange().Find(x => x.Cell == tileMon.Cell))
                            {
                                List<CharacterUnit> targets = new List<CharacterUnit>();
                                targets.Add(tileMon);
                                playerAction = enumPlayerAction.action;
                                selected.OnSkillShot(targets, selected.Skills[0].skillData, AttackEnd);
                                ResetAllTileHole();
                                APPoint_Cur -= AttackNeedAP;
                                UI003_Battle.Inst.ResetAPPoint();
                                UI003_Battle.Inst.OpenMonsterSkills(null);
                            }
                            else
                            {
                                print("準備攻擊 但目標有問題 : " + tileMon.Cell);
                            }
                        }
                    }
                }
                else if (selected != null && selected.IsCanMove && CheckHoleCanMove(cell))
                {
                    // Moving needs an empty cell that GetMoveHoles lists for the selected unit; AP
                    // is checked only once that holds.
                    if (APPoint_Cur < MoveNeedAP)
                    {
                        UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50100u));
                        return;
                    }

                    List<HexCell> path = selected.FindPath(new List<HexCell>(Tiles), cell);
                    // A null path leaves the state, AP and highlights unchanged, so the unit stays
                    // selected.
                    if (path == null)
                    {
                        print("玩家 巡路失敗 ");
                    }
                    else
                    {
                        // The move runs as a coroutine and calls MoveEnd when it finishes; until
                        // then playerAction is action and clicks are ignored. AP and
                        // IsThisRoundMoved are updated immediately, not on arrival.
                        StartCoroutine(selected.PlayMove(selected, path, cell, MoveEnd));
                        playerAction = enumPlayerAction.action;
                        ClearAllArrow();
                        ClearAllTips();
                        UI003_Battle.Inst.OpenMonsterSkills(null);
                        ResetAllTileHole();
                        APPoint_Cur -= MoveNeedAP;
                        UI003_Battle.Inst.ResetAPPoint();
                        BattleMain.Inst.CurrentSelectMon.IsThisRoundMoved = true;
                    }
                }
                else
                {
                    // Any other click, such as an unreachable empty tile, cancels the selection.
                    playerAction = enumPlayerAction.none;
                    BattleMain.Inst.CurrentSelectMonsterUID = 0u;
                    ClearAllArrow();
                    ClearAllTips();
                    UI003_Battle.Inst.OpenMonsterSkills(null);
                }
                break;
            }
            // A skill button was pressed for the selected unit, and CurrentSelectSkillID names the
            // skill. This step either casts at once, falls back to normal selection, or highlights
            // valid targets and moves to skillToAction.
            case enumPlayerAction.skillToSelecting:
            {
                CharacterUnit selected = BattleMain.Inst.CurrentSelectMon;
                SkillData skill = DataTableManager.GetSkillData(BattleMain.Inst.CurrentSelectSkillID);
                // Skill 70064 is cast immediately with the caster as its only target, provided the
                // unit can still attack and has the AP.
                if (BattleMain.Inst.CurrentSelectSkillID == 70064u)
                {
                    if (!selected.IsCanAttack)
                    {
                        UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50263u));
                    }
                    else if (APPoint_Cur < AttackNeedAP)
                    {
                        UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50100u));
                    }
                    else
                    {
                        ResetAllTileHole();
                        ClearAllArrow();
                        ClearAllTips();
                        List<CharacterUnit> targets = new List<CharacterUnit>();
                        targets.Add(selected);
                        playerAction = enumPlayerAction.action;
                        // With a BuffType.Number28 buff present, the unit's ability tip is shown
                        // before the cast.
                        if (selected.GetBuffInBody(BuffType.Number28) != null)
                            selected.ToCheckAbilityTip(true);
                        selected.OnSkillShot(targets, skill, AttackEnd);
                        APPoint_Cur -= AttackNeedAP;
                        UI003_Battle.Inst.ResetAPPoint();
                        UI003_Battle.Inst.OpenMonsterSkills(null);
                    }
                }
                else if (skill != null && skill.TargetFor == 7)
                {
                    // TargetFor 7 skills take no target and are cast through the selected unit's
                    // SlimeUnit OnSkillShotWorld, still costing AttackNeedAP.
                    if (APPoint_Cur < AttackNeedAP)
                    {
                        UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50100u));
                    }
                    else
                    {
                        ResetAllTileHole();
                        ClearAllArrow();
                        ClearAllTips();
                        playerAction = enumPlayerAction.action;
                        (selected as SlimeUnit).OnSkillShotWorld(skill, AttackEnd);
                        APPoint_Cur -= AttackNeedAP;
                        UI003_Battle.Inst.ResetAPPoint();
                    }
                }
                else if (BattleMain.Inst.CurrentSelectSkillID == selected.Skills[0].skillData.ID && !(selected is SlimeUnit))
                {
                    // Choosing a non-slime unit's first skill simply redisplays its move and
                    // attack tiles, the same as selecting the unit.
                    SelectPlayerAction(selected);
                }
                else if (CheckSkillHaveTarget(selected, skill))
                {
                    // When at least one valid target exists, the target tiles are lit and the next
                    // click is resolved by skillToAction.
                    ResetAllTileHole();
                    ClearAllArrow();
                    ClearAllTips();
                    HilightSkillHole(selected, skill);
                    UI003_Battle.Inst.HilightSelectCharacterIcon(selected);
                    playerAction = enumPlayerAction.skillToAction;
                }
                else
                {
                    // With no valid target, the step drops back to selectedToAction and shows an
                    // alert.
                    playerAction = enumPlayerAction.selectedToAction;
                    UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50262u));
                }
                break;
            }
            // Resolves the click that picks the target of the chosen skill.
            case enumPlayerAction.skillToAction:
            {
                CharacterUnit selected = BattleMain.Inst.CurrentSelectMon;
                if (selected == null || BattleMain.Inst.CurrentSelectSkillID == 0u)
                    return;

                // Clicking an empty tile cancels both the skill and the unit selection.
                if (!Tiles[CurrentClickTileIndex].IsTaken)
                {
                    playerAction = enumPlayerAction.none;
                    BattleMain.Inst.CurrentSelectMonsterUID = 0u;
                    BattleMain.Inst.CurrentSelectSkillID = 0u;
                    UI003_Battle.Inst.OpenMonsterSkills(null);
                    ClearAllArrow();
                    ClearAllTips();
                    break;
                }
                // Skill 70064 is never resolved here: the click is ignored and the step stays
                // skillToAction.
                if (BattleMain.Inst.CurrentSelectSkillID == 70064u)
                    break;

                // Range is computed once from the caster; the TargetFor cases below pick from it
                // or from a whole side.
                List<CharacterUnit> inRange = selected.SearchCanAttackInRange();
                List<CharacterUnit> targets = new List<CharacterUnit>();
                SkillData skill = DataTableManager.GetSkillData(BattleMain.Inst.CurrentSelectSkillID);
                cell = Tiles[CurrentClickTileIndex];
                // Skill 70000 is ignored here as well; CheckSkillHaveTarget and HilightSkillHole
                // also reject it.
                if (skill.ID == 70000u)
                    break;

                //依技能目標類型收集目標
                switch (skill.TargetFor)
                {
                    // 3: the caster itself, whatever tile was clicked.
                    case 3:
                        if (selected)
                            targets.Add(selected);
                        break;
                    // 1: one enemy in range on the clicked cell.
                    case 1:
                    {
                        CharacterUnit target = inRange.Find(x => x.Cell == cell && x.CharacterFaction == Faction.Enemy);
                        if (target)
                            targets.Add(target);
                        break;
                    }
                    // 5: every enemy, provided the clicked cell holds an enemy, whether or not it
                    // is in range.
                    case 5:
                    {
                        CharacterUnit occupant = cell.GetCellCharacter();
                        if (occupant != null && occupant.CharacterFaction == Faction.Enemy)
                        {
                            for (int i = 0; i < Enemys.Count; i++)
                            {
                                if (Enemys[i] != null)
                                    targets.Add(Enemys[i]);
                            }
                        }
                        break;
                    }
                    // 2: one non-slime player unit on the clicked cell, chosen from the range list
                    // with the caster appended so the caster can pick itself.
                    case 2:
                    {
                        inRange.Add(selected);
                        CharacterUnit target = inRange.Find(x => x.Cell == cell && x.CharacterFaction == Faction.Player && !(x is SlimeUnit));
                        if (target)
                            targets.Add(target);
                        break;
                    }
                    // 4: every non-slime player unit, when the clicked cell holds one.
                    case 4:
                    {
                        CharacterUnit occupant = cell.GetCellCharacter();
                        if (occupant != null && occupant.CharacterFaction == Faction.Player && !(occupant is SlimeUnit))
                        {
                            List<CharacterUnit> allies = Players.FindAll(x => !(x is SlimeUnit));
                            for (int i = 0; i < allies.Count; i++)
                            {
                                if (allies[i] != null)
                                    targets.Add(allies[i]);
                            }
                        }
                        break;
                    }
                    // 6: everyone in range, friend or foe, when the clicked cell holds any
                    // character.
                    case 6:
                    {
                        CharacterUnit occupant = cell.GetCellCharacter();
                        if (occupant != null)
                        {
                            for (int i = 0; i < inRange.Count; i++)
                            {
                                if (inRange[i] != null)
                                    targets.Add(inRange[i]);
                            }
                        }
                        break;
                    }
                    // 8: one unit of the caster's own faction in range on the clicked cell,
                    // excluding the caster.
                    case 8:
                    {
                        CharacterUnit target = inRange.Find(x => x.Cell == cell && x.CharacterFaction == selected.CharacterFaction && selected.Cell != x.Cell);
                        if (target)
                            targets.Add(target);
                        break;
                    }
                }

                // Targets found: check AP, then the placement condition, then cast.
                if (targets.Count > 0)
                {
                    if (APPoint_Cur < AttackNeedAP)
                    {
                        UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50100u));
                    }
                    else if (skill.ID >= 20166u && skill.ID <= 20171u)
                    {
                        //需有空位可放置
                        bool hasPlace = false;
                        // Skills 20166 to 20171 also need a free placement hole that the first
                        // target could be put on; one such hole is enough.
                        for (int i = 0; i < PlayerMonsterPlaceHole.Length; i++)
                        {
                            HexCell hole = Tiles[PlayerMonsterPlaceHole[i]];
                            if (!hole.IsTaken && targets[0].IsCellCanPut(hole))
                            {
                                hasPlace = true;
                                break;
                            }
                        }
                        if (hasPlace)
                            ShotSelectedSkill(targets, skill);
                        else
                            UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50230u));
                    }
                    else
                    {
                        ShotSelectedSkill(targets, skill);
                    }
                }
                else
                {
                    // With no targets, the alert depends on the target type. TargetFor values not
                    // listed give no alert, and the step stays skillToAction.
                    switch (skill.TargetFor)
                    {
                        case 3:
                            UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50264u));
                            break;
                        case 1:
                        case 5:
                            UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50265u));
                            break;
                        case 2:
                        case 4:
                            UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50266u));
                            break;
                        case 6:
                            UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50267u));
                            break;
                        case 8:
                            UI003_Battle.Inst.ShowAlertMessage(DataTableManager.GetTableString(50268u));
                            break;
                    }
                }
                break;
            }
        }
    }

    /// <summary>
    /// Selects a player-faction unit and shows its move and attack tiles; null or enemy units are
    /// ignored and leave the state unchanged.
    /// </summary>
    public void SelectPlayerAction(CharacterUnit SelectUnit)
    {
        if (SelectUnit != null && SelectUnit.CharacterFaction == Faction.Player)
        {
            MoveAndAtkShow(SelectUnit);
            UI003_Battle.Inst.HilightSelectCharacterIcon(SelectUnit);
            UI003_Battle.Inst.OpenMonsterSkills(SelectUnit);
            BattleMain.Inst.CurrentSelectMonsterUID = SelectUnit.PBData.Ability.UID;
            playerAction = enumPlayerAction.selectedToAction;
        }
    }

    /// <summary>
    /// Membership is tested by comparing all three cube coordinates rather than by reference; a
    /// null or empty hole list means no move.
    /// </summary>
    private bool CheckHoleCanMove(HexCell cell)
    {
        List<HexCell> holes = BattleMain.Inst.CurrentSelectMon.GetMoveHoles(new List<HexCell>(Tiles));
        if (holes != null && holes.Count > 0)
        {
            HexCell match = holes.Find(x => x.coordinates.X == cell.coordinates.X && x.coordinates.Y == cell.coordinates.Y && x.coordinates.Z == cell.coordinates.Z);
            return match != null;
        }
        return false;
    }

    /// <summary>
    /// Clears all highlights first. It then draws move tiles only while the unit can still move,
    /// and attack tiles only when it can attack and has an enemy in reach.
    /// </summary>
    private void MoveAndAtkShow(CharacterUnit unit)
    {
        ClearAllArrow();
        ClearAllTips();
        if (unit.IsCanMove)
            HilightMoveHole(unit);

        if (unit.IsCanAttack)
        {
            List<CharacterUnit> enemies = EnemiesInRange(unit);
            if (enemies != null && enemies.Count > 0)
                HilightAttackHole(unit);
        }
    }

    /// <summary>
    /// Completion callback for PlayMove: refreshes the moved unit's info and ability tip, then
    /// drops the selection and returns input to none.
    /// </summary>
    public void MoveEnd()
    {
        playerAction = enumPlayerAction.none;
        UI003_Battle.Inst.SetCharacterInfo(BattleMain.Inst.CurrentSelectMon);
        BattleMain.Inst.CurrentSelectMon.ToCheckAbilityTip(false);
        BattleMain.Inst.CurrentSelectMonsterUID = 0u;
        UI003_Battle.Inst.OpenMonsterSkills(null);
        ClearAllArrow();
        ClearAllTips();
    }

    /// <summary>
    /// Finishes the turn named by BattleTurn. It runs round-end buffs and then tile traps, refills
    /// the next side's action points, fires that side's RoundStart nature buffs, then calls
    /// ResetRound. It does not change BattleTurn itself; StartRound does.
    /// </summary>
    public IEnumerator SwitchTurn()
    {
        if (BattleTurn == TurnEnum.Player)
        {
            // Each flag is raised before its coroutine starts. A coroutine with nothing to wait
            // for finishes inside StartCoroutine and clears the flag at once, so raising the flag
            // afterwards would leave the loop waiting forever.
            IsRoundendBuffShow = true;
            StartCoroutine(RoundEndOfBuff());
            while (IsRoundendBuffShow)
                yield return 0;

            IsRoundendTileTrapShow = true;
            StartCoroutine(RoundEndOfTileTrap());
            while (IsRoundendTileTrapShow)
                yield return 0;

            // Enemy AP gains 3, capped at 6: 2 becomes 5, and 4 becomes 6.
            if (AIPlayer.Inst.APPoint_Cur >= 3)
                AIPlayer.Inst.APPoint_Cur = 6;
            else
                AIPlayer.Inst.APPoint_Cur += 3;

            for (int i = 0; i < Enemys.Count; i++)
            {
                // Only enemies with a nature buff whose effect ID is non-zero run it at round
                // start.
                if (Enemys[i].NatureBuff.effData != null && Enemys[i].NatureBuff.effData.ID != 0)
                    Enemys[i].NatureBuff.Excute(BuffInfo.EffectExcuMovement.RoundStart);
            }
        }
        else if (BattleTurn == TurnEnum.Enemy)
        {
            IsRoundendBuffShow = true;
            StartCoroutine(RoundEndOfBuff());
            while (IsRoundendBuffShow)
                yield return 0;

            IsRoundendTileTrapShow = true;
            StartCoroutine(RoundEndOfTileTrap());
            while (IsRoundendTileTrapShow)
                yield return 0;

            // Each shadow unit's remaining-round counter drops by one and is written to the
            // copy-round text.
            for (int i = 0; i < Players.Count; i++)
            {
                if (Players[i].IsShadow)
                {
                    Players[i].ShadowLastRound--;
                    UI003_Battle.Inst.SetCopyRoundText(Players[i].ShadowLastRound.ToString());
                }
            }

            // Player AP gains 3, capped at APPoint_Max: with a maximum of 8, 4 becomes 7 and 6
            // becomes 8.
            if (APPoint_Cur + 3 >= APPoint_Max)
                APPoint_Cur = APPoint_Max;
            else
                APPoint_Cur += 3;

            for (int i = 0; i < Players.Count; i++)
            {
                if (Players[i].NatureBuff.effData != null && Players[i].NatureBuff.effData.ID != 0)
                    Players[i].NatureBuff.Excute(BuffInfo.EffectExcuMovement.RoundStart);
            }
            UI003_Battle.Inst.ResetAPPoint();
            // The counter advances only after the enemy's turn, so one round is a player turn plus
            // an enemy turn.
            RoundCounter++;
        }
        UI003_Battle.Inst.StartCoroutine(UI003_Battle.Inst.TurnBtnRotate());
        // ResetRound runs GameEndCheck first, so the round-limit loss is detected as soon as the
        // counter passes BattleMaxRound.
        ResetRound();
    }

    /// <summary>
    /// Flips BattleTurn between Player and Enemy and sets the turn banner. Starting the enemy turn
    /// hands control to AIPlayer, and starting the player turn clears any pending action; Ending is
    /// left unchanged.
    /// </summary>
    public void StartRound()
    {
        if (BattleTurn == TurnEnum.Player)
        {
            BattleTurn = TurnEnum.Enemy;
            UI003_Battle.Inst.TurnIcon.spriteName = "icon_ boss";
            UI003_Battle.Inst.GameTurnBg.spriteName = "Top_Red";
            AIPlayer.Inst.Play();
        }
        else if (BattleTurn == TurnEnum.Enemy)
        {
            BattleTurn = TurnEnum.Player;
            UI003_Battle.Inst.TurnIcon.spriteName = "icon_talent";
            UI003_Battle.Inst.GameTurnBg.spriteName = "Top_Green";
            Inst.playerAction = enumPlayerAction.none;
        }
    }

    //回合結束時執行buff，回傳是否有buff被執行
    private bool ExcuteRoundEndBuffs(List<CharacterUnit> units)
    {
        // Collects each unit's buff list first, then visits every buff: those with Counter of 1 or
        // more run their RoundEnd effect, and the rest are ended. Returns true if any buff ran,
        // which decides whether RoundEndOfBuff pauses.
        bool executed = false;
        List<List<BuffInfo>> buffLists = new List<List<BuffInfo>>();
        for (int i = 0; i < units.Count; i++)
            buffLists.Add(units[i].BuffInfoList);

        for (int i = 0; i < buffLists.Count; i++)
        {
            for (int j = 0; j < buffLists[i].Count; j++)
            {
                BuffInfo buff = buffLists[i][j];
                if (buff.Counter >= 1)
                {
                    executed = true;
                    buff.Excute(BuffInfo.EffectExcuMovement.RoundEnd);
                }
                else
                {
                    buff.End();
                }
            }
        }
        return executed;
    }

    /// <summary>
    /// Handles only the side whose turn is ending; for the player side it also runs each non-slime
    /// unit's nature buff at round end. Clearing IsRoundendBuffShow at the end is what releases
    /// SwitchTurn.
    /// </summary>
    public IEnumerator RoundEndOfBuff()
    {
        bool IsHaveTarget = false;
        if (BattleTurn == TurnEnum.Player)
        {
            if (ExcuteRoundEndBuffs(Players))
                IsHaveTarget = true;

            for (int i = 0; i < Players.Count; i++)
            {
                if (!(Players[i] is SlimeUnit))
                    Players[i].NatureBuff.Excute(BuffInfo.EffectExcuMovement.RoundEnd);
            }
        }
        if (BattleTurn == TurnEnum.Enemy)
        {
            if (ExcuteRoundEndBuffs(Enemys))
                IsHaveTarget = true;
        }
        // The half-second pause happens only when some buff counted as executed.
        if (IsHaveTarget)
            yield return new WaitForSeconds(0.5f);

        IsRoundendBuffShow = false;
    }

    //火焰陷阱傷害
    private DmgUnit CreateFireDamage(CharacterUnit target)
    {
        // Damage is skill 30001's first effect ParmA times the stage difficulty: ParmA 5 at
        // difficulty 10 deals 50.
        SkillData skill = DataTableManager.GetSkillData(30001u);
        EffectsData effect = DataTableManager.GetEffectsData(skill.Effect1);
        DmgUnit dmg = new DmgUnit(skill);
        dmg.AtkTarget = target;
        dmg.value = (int)effect.ParmA * BattleMain.Inst.cData.Difficult;
        return dmg;
    }

    //岩漿傷害，依最大血量百分比
    private DmgUnit CreateMagmaDamage(CharacterUnit target)
    {
        SkillData skill = DataTableManager.GetSkillData(30002u);
        EffectsData effect = DataTableManager.GetEffectsData(skill.Effect1);
        DmgUnit dmg = new DmgUnit(skill);
        dmg.AtkTarget = target;
        // Percent of maximum HP, rounded up, with ParmA cast to long first: with ParmA 10, a 255
        // HP unit takes ceil(25.5) = 26.
        dmg.value = Mathf.CeilToInt(dmg.AtkTarget.GetMaxHP() * (long)effect.ParmA / 100f);
        return dmg;
    }

    /// <summary>
    /// Applies tile damage to units of the side whose turn is ending. TileClass 3 cells deal fire
    /// damage and TileClass 5 cells deal magma damage, delivered through the obstacle standing on
    /// the unit's cell.
    /// </summary>
    public IEnumerator RoundEndOfTileTrap()
    {
        List<ObstacleUnit> fires = new List<ObstacleUnit>();
        List<CharacterUnit> characters = new List<CharacterUnit>();
        characters.AddRange(Players);
        characters.AddRange(Enemys);

        for (int i = 0; i < characters.Count; i++)
        {
            CharacterUnit character = characters[i];
            // Units whose cell is not marked taken are skipped.
            if (!character.Cell.IsTaken)
                continue;

            if (character.Cell.TData.TileClass == 3)
            {
                if (BattleTurn == TurnEnum.Player)
                {
                    // Find is used for its side effect: the first obstacle on the unit's cell, for
                    // a unit of the ending side, is handed the damage via CatchData and returned.
                    // When nothing matches, Find yields null, and that null is still added to
                    // fires.
                    fires.Add(Obstacles.Find(x =>
                    {
                        if (x.parentCell != character.Cell || character.CharacterFaction != Faction.Player)
                            return false;
                        // A BuffType.Number32 buff blocks fire damage for player units and shows
                        // the ability tip instead.
                        if (character.GetBuffInBody(BuffType.Number32) != null)
                        {
                            character.ToCheckAbilityTip(true);
                            return false;
                        }
                        x.CatchData(CreateFireDamage(character));
                        return true;
                    }));
                }
                else if (BattleTurn == TurnEnum.Enemy)
                {
                    fires.Add(Obstacles.Find(x =>
                    {
                        if (x.parentCell != character.Cell || character.CharacterFaction != Faction.Enemy)
                            return false;
                        x.CatchData(CreateFireDamage(character));
                        return true;
                    }));
                }
            }
            if (character.Cell.TData.TileClass == 5)
            {
                if (BattleTurn == TurnEnum.Player)
                {
                    fires.Add(Obstacles.Find(x =>
                    {
                        if (x.parentCell != character.Cell || character.CharacterFaction != Faction.Player)
                            return false;
                        x.CatchData(CreateMagmaDamage(character));
                        return true;
                    }));
                }
                else if (BattleTurn == TurnEnum.Enemy)
                {
                    fires.Add(Obstacles.Find(x =>
                    {
                        if (x.parentCell != character.Cell || character.CharacterFaction != Faction.Enemy)
                            return false;
                        x.CatchData(CreateMagmaDamage(character));
                        return true;
                    }));
                }
            }
        }

        // All collected traps fire together after the scan; null entries are skipped.
        for (int i = 0; i < fires.Count; i++)
        {
            if (fires[i] != null)
                fires[i].StartDmg();
        }
        // The sound and the one-second pause follow whenever the list is non-empty, null entries
        // included.
        if (fires.Count > 0)
        {
            SoundManager.Inst.PlayAudio("Sound/Audio/Click03");
            yield return new WaitForSeconds(1f);
        }
        IsRoundendTileTrapShow = false;
    }

    /// <summary>
    /// Adds to the battle total immediately and starts the UI's money coroutine with the same
    /// amount.
    /// </summary>
    public void AddMoney(int plusValue)
    {
        BattleMain.Inst.BattleMoney += plusValue;
        StartCoroutine(UI003_Battle.Inst.AddMoney(plusValue));
    }

    public void AddExp(int plusValue)
    {
        BattleMain.Inst.BattleExp += (uint)plusValue;
    }

    /// <summary>
    /// Common start-of-turn cleanup, run after GameEndCheck. It clears both sides' moved and
    /// attacked flags, all tile highlights and the selection UI, and updates the turn label; an
    /// ended game returns before any of this.
    /// </summary>
    public void ResetRound()
    {
        GameEndCheck();
        if (BattleTurn == TurnEnum.Ending)
            return;

        for (int i = 0; i < Players.Count; i++)
        {
            Players[i].IsThisRoundAttacked = false;
            Players[i].IsThisRoundMoved = false;
        }
        for (int i = 0; i < Enemys.Count; i++)
        {
            Enemys[i].IsThisRoundAttacked = false;
            Enemys[i].IsThisRoundMoved = false;
        }
        ResetAllTileHole();
        ClearAllArrow();
        ClearAllTips();
        UI003_Battle.Inst.HilightSelectCharacterIcon(null);
        UI003_Battle.Inst.OpenMonsterSkills(null);
        UI003_Battle.Inst.ResetSelectCharacterIcon();
        UI003_Battle.Inst.GameTurnCount.text = "TURN " + RoundCounter.ToString();
        // When RoundCounter reaches BattleMaxRound, the label switches to LAST in orange and
        // starts its alpha tween; one more round makes GameEndCheck declare a loss.
        if (RoundCounter == BattleMain.Inst.BattleMaxRound)
        {
            UI003_Battle.Inst.GameTurnCount.text = "LAST";
            UI003_Battle.Inst.GameTurnCount.color = new Color32(255, 142, 0, 255);
            UI003_Battle.Inst.GameTurnCount.GetComponent<TweenAlpha>().enabled = true;
        }
        UI003_Battle.Inst.TurnedUIShow();
    }

    /// <summary>
    /// Shows an arrow on every free placement hole that the currently selected monster accepts,
    /// starting from a cleared arrow list.
    /// </summary>
    public void PlaceVectorArrow()
    {
        ClearAllArrow();
        for (int i = 0; i < PlayerMonsterPlaceHole.Length; i++)
        {
            HexCell hole = Tiles[PlayerMonsterPlaceHole[i]];
            if (!hole.IsTaken && BattleMain.Inst.CurrentSelectMon.IsCellCanPut(hole))
            {
                hole.OpenArrow();
                Arrows.Add(hole);
            }
        }
    }

    /// <summary>
    /// Null entries are skipped, and the list is emptied afterwards so later calls start from an
    /// empty list.
    /// </summary>
    public void ClearAllArrow()
    {
        if (Arrows == null)
            return;

        for (int i = 0; i < Arrows.Count; i++)
        {
            if (Arrows[i] != null)
                Arrows[i].CloseArrow();
        }
        Arrows.Clear();
    }

    /// <summary>
    /// Completion callback for attacks and skills, and the final step after loot. It checks for
    /// game end; if the battle continues, it refreshes the acting unit's info, clears the unit and
    /// skill selection, and returns input to none.
    /// </summary>
    public void AttackEnd()
    {
        if (BattleTurn != TurnEnum.Ending)
            GameEndCheck();

        if (BattleTurn != TurnEnum.Ending)
        {
            if (BattleMain.Inst.CurrentSelectMon)
                UI003_Battle.Inst.SetCharacterInfo(BattleMain.Inst.CurrentSelectMon);
            BattleMain.Inst.CurrentSelectMonsterUID = 0u;
            BattleMain.Inst.CurrentSelectSkillID = 0u;
            UI003_Battle.Inst.OpenMonsterSkills(null);
            playerAction = enumPlayerAction.none;
            ClearAllArrow();
            ClearAllTips();
        }
    }

    /// <summary>
    /// Starts a fresh move-hole list and draws the unit's reachable and blocked tiles.
    /// </summary>
    public void HilightMoveHole(CharacterUnit playerUnit)
    {
        CurrentMonsterMoveHole = new List<HexCell>();
        ShowMoveTiles(playerUnit);
    }

    /// <summary>
    /// Resets every attack mask and enemy aim marker, then lights the cells of enemies in the
    /// unit's range. The FindAll predicate also switches on the HP-bar aim for enemies whose
    /// CheckAimCanOpen accepts the attacker.
    /// </summary>
    public void HilightAttackHole(CharacterUnit player)
    {
        for (int i = 0; i < Tiles.Length; i++)
        {
            if (Tiles[i].AtkTileMask)
                Tiles[i].AtkTileMask.SetActive(false);
        }
        for (int i = 0; i < Enemys.Count; i++)
            Enemys[i].SetHpBarAim(false);

        List<CharacterUnit> targets = player.SearchCanAttackInRange().FindAll(x =>
        {
            if (x.CharacterFaction != Faction.Enemy)
                return false;
            if (x.CheckAimCanOpen(player))
                x.SetHpBarAim(true);
            return true;
        });
        for (int i = 0; i < targets.Count; i++)
        {
            if (targets[i].Cell.AtkTileMask)
                targets[i].Cell.AtkTileMask.SetActive(true);
        }
    }

    /// <summary>
    /// Reports whether a skill has at least one possible target without changing any highlight.
    /// TargetFor 2 and 3 always report true; other types need a qualifying unit whose cell has a
    /// SkillTileMask object. Returns false for skill 70000 and for any unlisted TargetFor.
    /// </summary>
    public bool CheckSkillHaveTarget(CharacterUnit player, SkillData sData)
    {
        bool hasTarget = false;
        List<CharacterUnit> inRange = player.SearchCanAttackInRange();
        if (sData.ID == 70000u)
            return false;

        switch (sData.TargetFor)
        {
            case 3:
            case 2:
                hasTarget = true;
                break;
            case 1:
                for (int i = 0; i < inRange.Count; i++)
                {
                    if (inRange[i].CharacterFaction == Faction.Enemy && inRange[i].Cell.SkillTileMask)
                        hasTarget = true;
                }
                break;
            case 5:
                for (int i = 0; i < Enemys.Count; i++)
                {
                    if (Enemys[i].CharacterFaction == Faction.Enemy && Enemys[i].Cell.SkillTileMask)
                        hasTarget = true;
                }
                break;
            case 4:
                for (int i = 0; i < Players.Count; i++)
                {
                    if (Players[i].CharacterFaction == Faction.Player && Players[i].Cell.SkillTileMask && !(Players[i] is SlimeUnit))
                        hasTarget = true;
                }
                break;
            case 6:
                for (int i = 0; i < inRange.Count; i++)
                {
                    if (inRange[i].Cell.SkillTileMask)
                        hasTarget = true;
                }
                break;
            case 8:
                for (int i = 0; i < inRange.Count; i++)
                {
                    if (inRange[i].CharacterFaction == player.CharacterFaction && inRange[i].Cell.SkillTileMask && inRange[i].Cell != player.Cell)
                        hasTarget = true;
                }
                break;
        }
        return hasTarget;
    }

    /// <summary>
    /// Hides every skill mask, then lights the cells the skill may target and returns whether any
    /// was lit. The cases follow CheckSkillHaveTarget, and TargetFor 2 and 3 also light the
    /// caster's own cell.
    /// </summary>
    public bool HilightSkillHole(CharacterUnit player, SkillData sData)
    {
        bool shown = false;
        for (int i = 0; i < Tiles.Length; i++)
        {
            if (Tiles[i].SkillTileMask)
                Tiles[i].SkillTileMask.SetActive(false);
        }

        List<CharacterUnit> inRange = player.SearchCanAttackInRange();
        if (sData.ID == 70000u)
            return false;

        switch (sData.TargetFor)
        {
            case 3:
                player.Cell.SkillTileMask.SetActive(true);
                shown = true;
                break;
            case 1:
                for (int i = 0; i < inRange.Count; i++)
                {
                    if (inRange[i].CharacterFaction == Faction.Enemy && inRange[i].Cell.SkillTileMask)
                    {
                        inRange[i].Cell.SkillTileMask.SetActive(true);
                        shown = true;
                    }
                }
                break;
            case 5:
                for (int i = 0; i < Enemys.Count; i++)
                {
                    if (Enemys[i].Cell.SkillTileMask)
                    {
                        Enemys[i].Cell.SkillTileMask.SetActive(true);
                        shown = true;
                    }
                }
                break;
            case 2:
                for (int i = 0; i < inRange.Count; i++)
                {
                    if (inRange[i].CharacterFaction == Faction.Player && inRange[i].Cell.SkillTileMask && !(inRange[i] is SlimeUnit))
                    {
                        inRange[i].Cell.SkillTileMask.SetActive(true);
                        shown = true;
                    }
                }
                player.Cell.SkillTileMask.SetActive(true);
                shown = true;
                break;
            case 4:
                for (int i = 0; i < Players.Count; i++)
                {
                    if (Players[i].Cell.SkillTileMask && !(Players[i] is SlimeUnit))
                    {
                        Players[i].Cell.SkillTileMask.SetActive(true);
                        shown = true;
                    }
                }
                break;
            case 6:
                for (int i = 0; i < inRange.Count; i++)
                {
                    if (inRange[i].Cell.SkillTileMask)
                    {
                        inRange[i].Cell.SkillTileMask.SetActive(true);
                        shown = true;
                    }
                }
                break;
            case 8:
                for (int i = 0; i < inRange.Count; i++)
                {
                    if (inRange[i].CharacterFaction == Faction.Player && inRange[i].Cell.SkillTileMask && inRange[i].Cell != player.Cell)
                    {
                        inRange[i].Cell.SkillTileMask.SetActive(true);
                        shown = true;
                    }
                }
                break;
        }
        return shown;
    }

    /// <summary>
    /// Broader than ResetAllTileHole: besides closing all four kinds of tile mask, it hides every
    /// player-use tip and every enemy aim marker.
    /// </summary>
    public void ClearAllTips()
    {
        for (int i = 0; i < Tiles.Length; i++)
        {
            if (Tiles[i].AtkTileMask)
                Tiles[i].CloseAtkMask();
            if (Tiles[i].MoveTileMask)
                Tiles[i].CloseMoveMask();
            if (Tiles[i].SkillTileMask)
                Tiles[i].CloseSkillMask();
            if (Tiles[i].NoneHexMask)
                Tiles[i].CloseNoneMask();
        }
        for (int i = 0; i < UI003_Battle.Inst.playerUseTip.Length; i++)
            UI003_Battle.Inst.playerUseTip[i].gameObject.SetActive(false);

        for (int i = 0; i < Enemys.Count; i++)
            Enemys[i].SetHpBarAim(false);
    }

    /// <summary>
    /// Closes old move and blocked masks, then shows move masks on reachable empty cells and
    /// blocked masks on the cells GetCannotMoveHoles returns.
    /// </summary>
    private void ShowMoveTiles(CharacterUnit unit)
    {
        List<HexCell> moveHoles = unit.GetMoveHoles(new List<HexCell>(Tiles));
        List<HexCell> blockedHoles = unit.GetCannotMoveHoles(new List<HexCell>(Tiles));
        for (int i = 0; i < Tiles.Length; i++)
        {
            // Only tiles that have a move-mask object are reset here, their blocked mask included.
            if (Tiles[i].MoveTileMask)
            {
                Tiles[i].CloseMoveMask();
                Tiles[i].CloseNoneMask();
            }
        }
        for (int i = 0; i < moveHoles.Count; i++)
        {
            if (moveHoles[i].MoveTileMask && !moveHoles[i].IsTaken)
                moveHoles[i].ShowMoveMask();
        }
        for (int i = 0; i < blockedHoles.Count; i++)
        {
            if (blockedHoles[i].NoneHexMask)
                blockedHoles[i].ShowNoneMask();
        }
    }

    /// <summary>
    /// Closes every tile mask that exists, without touching UI tips or enemy aim markers.
    /// </summary>
    public void ResetAllTileHole()
    {
        for (int i = 0; i < Tiles.Length; i++)
        {
            if (Tiles[i].MoveTileMask)
                Tiles[i].CloseMoveMask();
            if (Tiles[i].AtkTileMask)
                Tiles[i].CloseAtkMask();
            if (Tiles[i].SkillTileMask)
                Tiles[i].CloseSkillMask();
            if (Tiles[i].NoneHexMask)
                Tiles[i].CloseNoneMask();
        }
    }

    /// <summary>
    /// Builds the board from MapData, creating one cell per entry of GetMapTiles in row order, so
    /// that array needs at least width*height entries. It then names the cells and deactivates some
    /// of them.
    /// </summary>
    public void InitTile(MapData mData)
    {
        ushort[] mapTiles = mData.GetMapTiles();
        int index = 0;
        for (int z = 0; z < width; z++)
        {
            for (int x = 0; x < height; x++)
            {
                // index runs as z*5 + x on the default 5 by 5 board, matching the Tiles layout
                // that ClickTile's index formula reads.
                TileData tileData = DataTableManager.GetTileData(mapTiles[index]);
                InitCell(x, z, index, tileData);
                index++;
            }
        }

        //四個角落不使用
        int tileName = 1;
        // Indices 0, 4, 9, 19, 20 and 24 get DefaultDisable and a movement cost of 99; the other
        // cells are numbered from 1 in order.
        for (int i = 0; i < Tiles.Length; i++)
        {
            switch (i)
            {
                case 0:
                case 4:
                case 9:
                case 19:
                case 20:
                case 24:
                    Tiles[i].IsVisible = HexCell.TileVisibleType.DefaultDisable;
                    Tiles[i].MovementCost = 99;
                    break;
                default:
                    Tiles[i].gameObject.name = tileName.ToString();
                    tileName++;
                    break;
            }
        }

        // Cells whose visibility is still the enum's default value are deactivated; the rest are
        // renamed to their Tiles index.
        for (int i = 0; i < Tiles.Length; i++)
        {
            if (Tiles[i].IsVisible == default(HexCell.TileVisibleType))
                Tiles[i].gameObject.SetActive(false);
            else
                Tiles[i].gameObject.name = i.ToString();
        }
    }

    /// <summary>
    /// Creates one cell. It loads the tile model with a fallback, attaches HexCell, positions it on
    /// the hex grid, gives it a convex mesh collider and kinematic body, and adds any object
    /// standing on it.
    /// </summary>
    private void InitCell(int x, int z, int i, TileData tileData)
    {
        Vector3 position;
        // Hex layout with columns √3 apart, rows 1.5 apart, and odd rows shifted by half a column.
        // For x=2, row 1 gives (2 + 0.5 - 0) * √3 ≈ 4.33, and row 2 gives (2 + 1 - 1) * √3 ≈ 3.46
        // at z = 3.
        position.x = (x + z * 0.5f - z / 2) * 1.7320508f;
        position.y = 0f;
        position.z = z * 1.5f;

        GameObject model = GameMain.Inst.GetModel("Tile", tileData.Model);
        if (model == null)
            model = GameMain.Inst.GetModel("Tile", "ground_012");
        // If even the fallback model fails to load, Tiles[i] stays null.
        if (!model)
            return;

        HexCell cell = model.AddComponent<HexCell>();
        cell.TData = tileData;
        Tiles[i] = cell;
        cell.transform.SetParent(transform, false);
        cell.transform.localPosition = position;
        cell.coordinates = HexCoordinates.FromOffsetCoordinates(x, z);

        //隨機旋轉地塊
        int[] angles = new int[] { 0, 60, 120, 180, 240, 300 };
        // Picks one of six rotations in 60-degree steps, so the hex outline stays aligned with the
        // grid.
        int angle = angles[Random.Range(0, angles.Length)];
        Vector3 euler = cell.transform.eulerAngles;
        cell.transform.rotation = Quaternion.Euler(euler.x, angle, 0f);
        model.layer = 8;

        GameObject colliderObject;
        if (model.GetComponentInChildren<MeshRenderer>() != null)
            colliderObject = model.GetComponentInChildren<MeshRenderer>().gameObject;
        else if (model.GetComponentInChildren<SkinnedMeshRenderer>() != null)
            colliderObject = model.GetComponentInChildren<SkinnedMeshRenderer>().gameObject;
        else
            colliderObject = model;

        MeshCollider meshCollider = colliderObject.AddComponent<MeshCollider>();
        // TileClass 1 tiles use the tall collision mesh and all others the normal one; the
        // kinematic, gravity-free Rigidbody keeps physics from moving the tile.
        meshCollider.sharedMesh = tileData.TileClass == 1 ? GameMain.Inst.TileTallMesh : GameMain.Inst.TileNormalMesh;
        meshCollider.convex = true;

        Rigidbody body = colliderObject.AddComponent<Rigidbody>();
        body.useGravity = false;
        body.isKinematic = true;

        // A TileUpObject of 0 means nothing stands on the tile.
        if (tileData.TileUpObject == 0)
            return;

        TileData upData = DataTableManager.GetTileData(tileData.TileUpObject);
        GameObject upModel = GameMain.Inst.GetModel("Tile", upData.Model);
        if (upModel == null)
            upModel = GameMain.Inst.GetModel("Tile", "ground_021");
        if (upModel == null)
            return;

        upModel.transform.SetParent(model.transform);
        upModel.transform.localPosition = Vector3.zero;
        // Parented at the tile's origin, then raised to a world height of 0.7.
        upModel.transform.position = new Vector3(upModel.transform.position.x, 0.7f, upModel.transform.position.z);

        // TileClass picks the ObstacleUnit subtype: 1 and 2 a plain obstacle, 3 a trap, 4 water, 5
        // magma. All of them go into Obstacles, which RoundEndOfTileTrap searches by parentCell.
        if (tileData.TileClass == 1 || tileData.TileClass == 2)
        {
            ObstacleUnit obstacle = upModel.AddComponent<ObstacleUnit>();
            obstacle.Init(cell, tileData);
            Obstacles.Add(obstacle);
        }
        else if (tileData.TileClass == 3)
        {
            TrapUnit trap = upModel.AddComponent<TrapUnit>();
            trap.Init(cell, tileData);
            Obstacles.Add(trap);
        }
        else if (tileData.TileClass == 4)
        {
            WaterUnit water = upModel.AddComponent<WaterUnit>();
            water.Init(cell, tileData);
            Obstacles.Add(water);
        }
        else if (tileData.TileClass == 5)
        {
            MagmaUnit magma = upModel.AddComponent<MagmaUnit>();
            magma.Init(cell, tileData);
            Obstacles.Add(magma);
        }
        else
        {
            print("這地上物什麼屬性都沒有?");
        }
    }

    /// <summary>
    /// Spawns the stage's enemies: an optional main monster, then a weighted number of extra
    /// monsters drawn from the stage's rate table, capped by the free archer spawn tiles. Each
    /// enemy gets a component by occupation, a spawn tile, a level from difficulty, and boosted
    /// attack and HP.
    /// </summary>
    public void InitEnemy()
    {
        Dictionary<uint, byte> monsterRates = BattleMain.Inst.cData.GetMonsterToRateDic();
        List<uint> monsterIds = new List<uint>();
        int extraCount = 0;
        //依難度決定額外怪物數量的機率
        int[] easyWeights = new int[] { 50, 40, 10 };
        int[] normalWeights = new int[] { 30, 50, 20 };
        int[] hardWeights = new int[] { 0, 0, 100 };
        int[] weights;

        // Counts archer spawn tiles occupied by TileClass 2 ground objects; these reduce the room
        // for extra enemies.
        int blockedArcharTiles = 0;
        for (int i = 0; i < Tiles.Length; i++)
        {
            if (Tiles[i].TData.TileClass == 2 && ArcharPlaceTileNumber.Contains((byte)i))
                blockedArcharTiles++;
        }

        // MainProbability is a percent chance: Random.Range(0, 100) yields 0 to 99, so 100 always
        // adds the main monster and 0 never does.
        if (BattleMain.Inst.cData.MainProbability > Random.Range(0, 100))
            monsterIds.Add(BattleMain.Inst.cData.MainMonster);

        if (BattleMain.Inst.cData.Difficult <= 15)
            weights = easyWeights;
        else if (BattleMain.Inst.cData.Difficult > 15 && BattleMain.Inst.cData.Difficult <= 30)
            weights = normalWeights;
        else
            weights = hardWeights;

        // A roll of 1 to 99 against cumulative weights gives 2, 3 or 4 extra monsters. With the
        // easy weights 50, 40, 10, rolls 1-50 give 2, 51-90 give 3 and 91-99 give 4; the hard
        // weights always give 4.
        int roll = Random.Range(1, 100);
        int sum = 0;
        for (int i = 0; i < weights.Length; i++)
        {
            sum += weights[i];
            if (sum >= roll)
            {
                extraCount = i + 2;
                break;
            }
        }

        // One free archer tile is held back. For example, with 2 of the 7 archer tiles blocked, 5
        // remain and 4 after the reserve, so at most 4 extra monsters spawn.
        int freeTiles = ArcharPlaceTileNumber.Count - blockedArcharTiles;
        if (freeTiles <= 0)
        {
            print("這關設計有問題 至少要留一個位置給王");
            return;
        }
        freeTiles--;
        if (freeTiles < extraCount)
            extraCount = freeTiles;

        for (int i = 0; i < extraCount; i++)
        {
            int rate = 0;
            // A pick of 0 to 100 is checked against cumulative byte rates in dictionary order; if
            // the rates add up to less than the pick, no monster is added for that draw.
            int pick = Random.Range(0, 101);
            foreach (KeyValuePair<uint, byte> pair in monsterRates)
            {
                rate += pair.Value;
                if (rate >= pick)
                {
                    monsterIds.Add(pair.Key);
                    break;
                }
            }
        }

        for (int u = 0; u < monsterIds.Count; u++)
        {
            PlayerBaseUnit baseUnit = PlayerBaseUnit.CreateEnemyPlayer(monsterIds[u]);
            // In a boss fight the first spawned enemy is levelled at difficulty + 5; all others
            // are levelled at the difficulty.
            if (u == 0 && GameMain.Inst.IsBossFight)
                baseUnit.Ability.Lv = (ushort)(BattleMain.Inst.cData.Difficult + 5);
            else
                baseUnit.Ability.Lv = BattleMain.Inst.cData.Difficult;

            GameObject model = GameMain.Inst.GetModel("Models/Monster", baseUnit.MData.Model);
            if (model == null)
                model = GameMain.Inst.GetModel("Models/Monster", "monster_071");

            CharacterUnit enemy = null;
            if (baseUnit.MData.Occupation == (byte)MonsterOccupation.Warrior)
                enemy = model.AddComponent<WarriorUnit>();
            else if (baseUnit.MData.Occupation == (byte)MonsterOccupation.Lancer)
                enemy = model.AddComponent<LancersUnit>();
            else if (baseUnit.MData.Occupation == (byte)MonsterOccupation.Shield)
                enemy = model.AddComponent<ShieldUnit>();
            else if (baseUnit.MData.Occupation == (byte)MonsterOccupation.Archer)
                enemy = model.AddComponent<ArcharUnit>();
            else if (baseUnit.MData.Occupation == (byte)MonsterOccupation.Magic)
                enemy = model.AddComponent<MagicUnit>();

            if (enemy == null)
            {
                print("職業填寫有錯 : monster ID " + baseUnit.MData.ID);
                return;
            }
            enemy.PBData = baseUnit;
            enemy.MData = baseUnit.MData;

            int tileIndex = 0;
            // The first enemy always takes tile 8 without a placement check. Others take the first
            // tile in their occupation's list they can stand on, and that tile is removed so no
            // two such enemies share it.
            if (u == 0)
            {
                tileIndex = 8;
            }
            else if (baseUnit.MData.Occupation == (byte)MonsterOccupation.Warrior || baseUnit.MData.Occupation == (byte)MonsterOccupation.Lancer || baseUnit.MData.Occupation == (byte)MonsterOccupation.Shield)
            {
                byte[] places = WarPlaceTileNumber.ToArray();
                for (int i = 0; i < places.Length; i++)
                {
                    if (enemy.IsCellCanPut(Tiles[places[i]]))
                    {
                        tileIndex = WarPlaceTileNumber[i];
                        WarPlaceTileNumber.RemoveAt(i);
                        break;
                    }
                }
            }
            else if (baseUnit.MData.Occupation == (byte)MonsterOccupation.Archer || baseUnit.MData.Occupation == (byte)MonsterOccupation.Magic)
            {
                byte[] places = ArcharPlaceTileNumber.ToArray();
                for (int i = 0; i < places.Length; i++)
                {
                    if (enemy.IsCellCanPut(Tiles[places[i]]))
                    {
                        tileIndex = ArcharPlaceTileNumber[i];
                        ArcharPlaceTileNumber.RemoveAt(i);
                        break;
                    }
                }
            }
            else
            {
                print("這些職業都不再其中 : " + tileIndex);
            }

            // Index 0 means no spawn tile was found, and spawning stops for all remaining
            // monsters.
            if (tileIndex == 0)
            {
                print("怪物太多 障礙物太多 沒地方擺");
                break;
            }

            Enemys.Add(enemy);
            model.name = u.ToString();
            enemy.Cell = Tiles[tileIndex];
            enemy.ListIndex = u;
            enemy.CharacterFaction = Faction.Enemy;
            enemy.Init(baseUnit);
            // Both boosts grow with level over rarity: at level 20 and Rare 2, 20/2/100 = 0.1, so
            // attack 100 becomes 120 and HP 100 becomes 140, with current and maximum HP set to
            // the boosted base.
            enemy.TotalyAtk = Mathf.RoundToInt(enemy.TotalyAtk * (1.1f + enemy.PBData.Ability.Lv / enemy.MData.Rare / 100f));
            enemy.Hp_base = Mathf.RoundToInt(enemy.Hp_base * (1.3f + enemy.PBData.Ability.Lv / enemy.MData.Rare / 100f));
            enemy.Hp_cur = enemy.Hp_base;
            enemy.Hp_max = enemy.Hp_base;
        }
    }

    public void RemovePlayer(CharacterUnit unit)
    {
        // The death effect starts before the membership check, so it plays even for a unit not in
        // Players.
        StartCoroutine(DeadExplosion(unit));
        if (!Players.Contains(unit))
        {
            print("死掉的對象不在players列單裡");
            return;
        }

        // Frees the cell before clearing the unit's reference to it.
        unit.Cell.IsTaken = false;
        unit.gameObject.SetActive(false);
        unit.Cell = null;
        Players.RemoveAll(x => x == unit);
        UI003_Battle.Inst.SetCharacterInfo(unit);
        UI003_Battle.Inst.SetPlayerToDead(unit);
        // Refunds 1 AP, capped at APPoint_Max: with a maximum of 5, 4 becomes 5 and 5 stays 5.
        if (APPoint_Cur + 1 >= APPoint_Max)
            APPoint_Cur = APPoint_Max;
        else
            APPoint_Cur++;
        UI003_Battle.Inst.ResetAPPoint();
    }

    public void RemoveEnemy(CharacterUnit unit)
    {
        // Killing an enemy during tutorial step 1_4_1, while NewTeachIsOvered_1 is still false,
        // opens step 1_5.
        if (UI030_NewLession.Inst != null && !GameMain.saveData.NewTeachIsOvered_1 && UI030_NewLession.Inst.CurrentLession == "1_4_1")
            UI030_NewLession.Inst.Open("1_5");

        StartCoroutine(DeadExplosion(unit));
        // Hides the HP bar of every enemy that shares this unit's ListIndex; InitEnemy gives each
        // spawned enemy its loop index.
        for (int i = 0; i < Enemys.Count; i++)
        {
            if (unit.ListIndex == Enemys[i].ListIndex)
                Enemys[i].Hp_Inst.SetActive(false);
        }
        unit.Cell.IsTaken = false;
        unit.Cell = null;
        Enemys.RemoveAll(x => x == unit);

        // Counts kills per monster data ID in BattleMain.Inst.KillMonsters, adding the key on the
        // first kill.
        if (BattleMain.Inst.KillMonsters.ContainsKey(unit.MData.ID))
            BattleMain.Inst.KillMonsters[unit.MData.ID]++;
        else
            BattleMain.Inst.KillMonsters.Add(unit.MData.ID, 1);

        unit.gameObject.SetActive(false);
        UI003_Battle.Inst.SetPlayerToDead(unit);
        // Enemy AP gains 1, capped at 6: 5 or more becomes 6.
        if (AIPlayer.Inst.APPoint_Cur >= 5)
            AIPlayer.Inst.APPoint_Cur = 6;
        else
            AIPlayer.Inst.APPoint_Cur++;
        UI003_Battle.Inst.ResetAPPoint();
        // Drops and rewards are resolved last, and that coroutine either ends the action through
        // AttackEnd or opens the treasure flow.
        StartCoroutine(EnemyDeadDropItem(unit));
    }

    public IEnumerator DeadExplosion(CharacterUnit unit)
    {
        // Waits one frame before reading the unit's renderer and anchor.
        yield return null;
        // The dead unit and the pooled effect are both hidden, so inactive children are searched.
        SkinnedMeshRenderer MonSkinned = unit.GetComponentInChildren<SkinnedMeshRenderer>(true);
        // The pooled particle takes the dead unit's skinned material and appears at its buff_3
        // child; no effect is shown if the pool returns nothing.
        FXMotion fx = ParticlePool.Inst.LoadParticle(9811);
        if (fx)
        {
            fx.transform.GetComponentInChildren<Renderer>(true).sharedMaterial = MonSkinned.material;
            Transform anchor = unit.transform.Find("buff_3");
            fx.transform.position = anchor.position;
            fx.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Rolls each drop and records hits in BattleDropItem, then grants coin and experience. Finally
    /// it either opens the treasure animation, holding input in action, or ends the action with
    /// AttackEnd.
    /// </summary>
    public IEnumerator EnemyDeadDropItem(CharacterUnit data)
    {
        List<ItemData> DropItems = new List<ItemData>();
        Dictionary<uint, byte> MonDropItems;
        if (DrameniaDebug.Inst.SkillDebug)
        {
            //測試用，全部以100%掉落
            string dropText = string.Empty;
            // In debug mode every listed item gets a rate of 100, joined as id,100 pairs: items 5
            // and 7 give 5,100,7,100.
            for (int i = 0; i < DrameniaDebug.Inst.DropItems.Count; i++)
            {
                dropText += DrameniaDebug.Inst.DropItems[i];
                dropText += ",100";
                if (i + 1 != DrameniaDebug.Inst.DropItems.Count)
                    dropText += ",";
            }
            MonDropItems = MonsterData.GetMonsterDropItem(dropText);
        }
        else
        {
            MonDropItems = MonsterData.GetMonsterDropItem(data.MData.Item);
        }

        foreach (KeyValuePair<uint, byte> drop in MonDropItems)
        {
            ItemData item = DataTableManager.GetItemData(drop.Key);
            if (!CheckDropItemDrop(item, drop.Value))
                continue;

            if (BattleMain.Inst.BattleDropItem.ContainsKey(item.ID))
                BattleMain.Inst.BattleDropItem[item.ID]++;
            else
                BattleMain.Inst.BattleDropItem.Add(item.ID, 1);
            DropItems.Add(item);
        }

        if (data.MData.Coin > 0)
            AddMoney(data.MData.Coin);

        int difficult = BattleMain.Inst.cData.Difficult;
        // Experience = base Exp + 3 × difficulty + (0.11 × difficulty)^2.2, truncated. At
        // difficulty 10 with base 20: 20 + 30 + 1.1^2.2 ≈ 51.23, giving 51.
        int exp = (int)(data.MData.Exp + difficult * 3 + Mathf.Pow(difficult * 0.1f + difficult * 0.01f, 2.2f));
        AddExp(exp);

        // With loot, input stays blocked until TakeDropItems calls AttackEnd; without loot, the
        // action ends at once.
        if (DropItems.Count > 0)
        {
            playerAction = enumPlayerAction.action;
            BattleMain.Inst.TreasureAnim.Play("open");
            BattleMain.Inst.TreasureAnim.SetBool("open", true);
        }
        else
        {
            AttackEnd();
        }

        // The delay shrinks as BattleFrameRate rises: at a rate of 2 it lasts 0.75 seconds.
        yield return new WaitForSeconds(1.5f / GameMain.saveData.BattleFrameRate);
        if (DropItems.Count > 0)
            UI003_Battle.Inst.ItemDrop(DropItems, data);
    }

    /// <summary>
    /// Ends the loot step by calling AttackEnd, which returns input to none.
    /// </summary>
    public void TakeDropItems(List<ItemData> items)
    {
        AttackEnd();
    }

    /// <summary>
    /// Rolls 1 to 100. The rate gains difficulty/10 and then DropItemUpRate percent of itself, each
    /// truncated to a byte, and the item drops when the roll is below the result. For rate 20,
    /// difficulty 25 and up-rate 50: 20 + 2 = 22, 22 + 11 = 33, so rolls 1 to 32 succeed. Byte
    /// arithmetic wraps past 255.
    /// </summary>
    private bool CheckDropItemDrop(ItemData item, byte rate)
    {
        byte roll = System.Convert.ToByte(Random.Range(1, 101));
        rate += (byte)(BattleMain.Inst.cData.Difficult / 10f);
        rate += (byte)(rate * (BattleMain.Inst.DropItemUpRate / 100f));
        return roll < rate;
    }

    /// <summary>
    /// Checks end conditions in priority order: forced win, slime at 0 HP, no enemies left, round
    /// limit passed, no living pack member. The first match sets Ending and opens the win or lose
    /// panel; any later call only logs and returns.
    /// </summary>
    public void GameEndCheck()
    {
        if (BattleTurn == TurnEnum.Ending)
        {
            print("這局已經結束了 !");
            return;
        }

        if (BattleMain.Inst.ForceWinner)
        {
            GameEndingResult();
            StartCoroutine(UI003_Battle.Inst.OpenWinPanel());
        }
        else if (Players != null && Players.Count > 0 && Players.Find(x => x is SlimeUnit).GetHP() <= 0)
        {
            print("史萊姆沒血了 輸了");
            GameEndingResult();
            StartCoroutine(UI003_Battle.Inst.OpenLosePanel());
        }
        else if (Enemys.Count <= 0)
        {
            print("沒對手了 贏了");
            GameEndingResult();
            StartCoroutine(UI003_Battle.Inst.OpenWinPanel());
        }
        else if (RoundCounter > BattleMain.Inst.BattleMaxRound)
        {
            print("回合10 時間到 輸了");
            GameEndingResult();
            StartCoroutine(UI003_Battle.Inst.OpenLosePanel());
        }

        else if (PlayersInPack != null)
        {
            bool allDead = true;
            for (int i = 0; i < PlayersInPack.Count; i++)
            {
                if (PlayersInPack[i].GetHP() > 0)
                {
                    allDead = false;
                    break;
                }
            }
            if (allDead)
            {
                print("沒隊友可招喚 輸了");
                GameEndingResult();
                StartCoroutine(UI003_Battle.Inst.OpenLosePanel());
            }
        }
    }

    /// <summary>
    /// Once Ending is set, the click handlers, ResetRound and AttackEnd stop acting.
    /// </summary>
    public void GameEndingResult()
    {
        BattleTurn = TurnEnum.Ending;
    }

    /// <summary>
    /// Players are searched before Enemys, so a player unit is returned if units from both sides
    /// name the cell; an unoccupied cell returns null.
    /// </summary>
    public CharacterUnit CellToExangeCharacter(HexCell cell)
    {
        for (int i = 0; i < Players.Count; i++)
        {
            if (Players[i].Cell == cell)
                return Players[i];
        }
        for (int i = 0; i < Enemys.Count; i++)
        {
            if (Enemys[i].Cell == cell)
                return Enemys[i];
        }
        return null;
    }

    /// <summary>
    /// Input states read by ToStartPlayerAction; action and roundEnding block clicks. This class
    /// itself sets only none, selectedToAction, skillToAction and action.
    /// </summary>
    public enum enumPlayerAction
    {
        none = 0,
        plactMonster = 1,
        selectingPlayer = 2,
        selectedToAction = 3,
        skillToSelecting = 4,
        skillToAction = 5,
        action = 6,
        roundEnding = 7,
    }
}
