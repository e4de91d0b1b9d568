/*
 * Plays whole battles through the Game harness with text commands (tap, call, show, wait) and
 * checks the state kept in the StageInfo, BattleMain and GameMain singletons and in the save.
 * Battle starts a new game, closes the opening lesson, fixes the random seed and walks onto a
 * battle tile, so each test starts on the same board. Run, Place and PlayRounds then feed the taps
 * and calls, and Run closes any lesson panel that would block them. Tests read the board back both
 * from the objects and from the text that show prints. Each test wraps its Game in a using block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
    /// <summary>
    /// Tile objects under the stage clone are named by number, so Stage + "16" addresses tile 16
    /// for both tap and show.
    /// </summary>
    const string Stage = "Stage_01(Clone)/";

    /// <summary>
    /// A new game walked from the first camp onto its battle tile (912: camp 88001); lesson 1 runs
    /// unless lessonDone marks it done on the way. The seed fixes the enemies: on 912, a captain
    /// on 8, a goblin on 13 and an archer on 14.
    /// </summary>
    static Game Battle(bool lessonDone = true, params string[] walk)
    {
        Game game = new Game();
        game.Enter();
        // The new-lesson panel is open on entry and is closed before the walk, so the tap on the
        // tile is not swallowed.
        game.Run("call UI030_NewLession.Close");
        // The flag is set before the walk so the battle sees it when it starts. False lets lesson
        // 1 run inside the battle, as the first test checks with steps 1_2 to 1_5.
        GameMain.saveData.NewTeachIsOvered_1 = lessonDone;
        // Seeding right before the walk makes the enemies drawn on arrival the same on every run
        // for the same walk.
        UnityEngine.Random.InitState(7);
        // With no walk given, only tile 912 is tapped. The boss test passes its own three steps
        // instead.
        game.Run(walk.Length > 0 ? walk : new[] { "tap 912" });
        // Gives the walk and the battle's start time to finish before the caller acts.
        game.Run("wait 6");
        return game;
    }

    /// <summary>Runs commands, first closing a lesson panel that would swallow the taps.</summary>
    static string Run(Game game, params string[] lines)
    {
        string log = string.Empty;
        foreach (string line in lines)
        {
            // This is checked before every line, not once, because a lesson step can reopen the
            // panel after any command. The step id is written into the log, e.g. "lesson 1_3\n",
            // so tests can see which steps ran.
            if (UI030_NewLession.Inst != null && UI030_NewLession.Inst.gameObject.activeSelf)
                log += "lesson " + UI030_NewLession.Inst.CurrentLession + "\n" + game.Run("call UI030_NewLession.Close");
            log += game.Run(line);
        }
        return log;
    }

    static string Tap(HexCell cell)
    {
        // Cell 16 gives "tap Stage_01(Clone)/16".
        return "tap " + Stage + cell.name;
    }

    static bool Shown(string path)
    {
        // Used to tell whether the win, lose or drop panel is up.
        return GameObject.Find("UI Root/UI003_Battle/" + path) != null;
    }

    static string Place(Game game, int slot, int tile)
    {
        // Clicking the slot's icon enters placing mode, the tap places the unit on the tile, and
        // the one-second wait lets the placing finish. The output is returned so that refusals
        // such as the AP alert can be checked.
        return Run(game, "call UI003_Battle.ClickCharacterIcon Party/" + slot, "tap " + Stage + tile, "wait 1");
    }

    static int Distance(HexCell c, List<CharacterUnit> units)
    {
        // Gives the fewest steps from the cell to any of the units. An empty list gives 0, so once
        // no enemies are left every hole ties with the unit's own cell and PlayRounds moves
        // nobody.
        return units.Count == 0 ? 0 : units.Min(u => c.DistanceTo(u.Cell));
    }

    /// <summary>
    /// Plays the player's side by taps: each unit on the board walks toward the enemies when none
    /// is in range and attacks one that is; the rest of the party is placed while AP lasts; then
    /// the turn ends. Until the battle ends or maxRounds pass.
    /// </summary>
    static string PlayRounds(Game game, int maxRounds)
    {
        string log = string.Empty;
        // The loop stops as soon as BattleTurn is Ending, so a win or loss in an early round
        // leaves the remaining rounds unplayed.
        for (int round = 0; round < maxRounds && StageInfo.Inst.BattleTurn != TurnEnum.Ending; round++)
        {
            StageInfo s = StageInfo.Inst;
            // ToList takes a snapshot, so the foreach is not disturbed if the list changes while
            // the commands run.
            foreach (CharacterUnit u in s.Players.ToList())
            {
                // Slimes take no action here. Units with no cell also do nothing, and so does
                // every unit once AP has run out or the battle has ended.
                if (u is SlimeUnit || u.Cell == null || s.APPoint_Cur < 1 || s.BattleTurn == TurnEnum.Ending)
                    continue;
                // This is a lambda rather than a value because the target must be looked up again
                // after a move, which can bring an enemy into range.
                Func<CharacterUnit> target = () => u.SearchCanAttackInRange().FirstOrDefault(x => x.CharacterFaction == Faction.Enemy);
                if (target() == null)
                {
                    // Takes the reachable hole nearest to any enemy. The unit moves only if that
                    // hole is strictly closer than the cell it stands on, so it never steps
                    // sideways or back.
                    HexCell hole = u.GetMoveHoles(s.Tiles.ToList()).OrderBy(c => Distance(c, s.Enemys)).FirstOrDefault();
                    if (hole != null && Distance(hole, s.Enemys) < Distance(u.Cell, s.Enemys))
                        log += Run(game, Tap(u.Cell), Tap(hole), "wait 1");
                }
                // AP is checked again because the move may have spent some. The tests show a move
                // costing 1.
                if (target() != null && s.APPoint_Cur >= 1)
                {
                    log += Run(game, Tap(u.Cell), Tap(target().Cell), "wait 1");
                    // A kill may open the chest: its panel's OK frees the board.
                    for (int k = 0; k < 10 && s.playerAction == StageInfo.enumPlayerAction.action; k++)
                        log += Shown("DropPanel") ? Run(game, "show UI Root/UI003_Battle/DropPanel", "call UI003_Battle.DropOKClick") : Run(game, "wait 0.5");
                }
            }
            // Next, each pack member that is not on the board, is still alive and costs no more
            // than the AP left is placed. Its icon click fills Arrows with the free placing tiles,
            // and the first of them is tapped.
            foreach (CharacterUnit u in s.PlayersInPack.ToList())
            {
                if (s.Players.Contains(u) || u.GetHP() <= 0 || s.APPoint_Cur < u.MData.Cost || s.BattleTurn == TurnEnum.Ending)
                    continue;
                log += Run(game, "call UI003_Battle.ClickCharacterIcon Party/" + u.ListIndex);
                if (s.Arrows.Count > 0)
                    log += Run(game, Tap(s.Arrows[0]), "wait 1");
            }
            if (s.BattleTurn != TurnEnum.Ending)
                log += Run(game, "call UI003_Battle.EndTurnClick", "wait 14");
        }
        // The two extra seconds let the win or lose panel open before the caller checks it.
        return log + Run(game, "wait 2");
    }

    [Fact]
    public void ABattleTileBattleIsPlayedToTheWinPayoutAndBackToTheCamp()
    {
        using (Game game = Battle(lessonDone: false))
        {
            string screen = game.Run("show UI Root/UI003_Battle");
            Assert.Contains("GameTurnCount: TURN 1", screen);
            Assert.Contains("AP/Label: AP 6/6", screen);
            Assert.Contains("Party/3/Icon: [monster_004]", screen);
            Assert.Contains("Slime Lv1 HP 500/500 @15", screen);
            Assert.Contains("enemy Goblin Captain Lv1 HP 105/105 @8", screen);
            // Because lessonDone is false, lesson 1 resumes inside the battle at step 1_2.
            Assert.Equal("1_2", UI030_NewLession.Inst.CurrentLession);
            Assert.Equal(19, StageInfo.Inst.Tiles.Count(t => t.gameObject.activeSelf));

            PlayerSaveData save = GameMain.saveData;
            int coin = save.Coin;
            int enemys = StageInfo.Inst.Enemys.Count;
            // A collect mission taken: two of item 50012, which goblins drop.
            save.MissionActionRecord.Add(103);
            save.MissionCourseRecord.Add(0);
            // And the town's kill mission: three goblins (10201).
            save.MissionActionRecord.Add(102);
            save.MissionCourseRecord.Add(0);
            // Sums Amount over every stack with the id, since one item id can sit in several
            // ItemPack entries.
            Func<uint, int> amount = id => GameMain.Inst.ItemPack.Values.Where(i => i.ID == id).Sum(i => i.Amount);
            // These counts are read before the battle so that the drops can be checked as
            // differences.
            int fangs = amount(53200), stones = amount(50012);
            // Eight rounds is the cap; the asserts below need every enemy dead by then.
            string log = PlayRounds(game, 8);

            // Lesson 1 walked through 1_2 to 1_5 and ended with the battle.
            foreach (string step in new[] { "1_2", "1_3", "1_4", "1_4_1", "1_5" })
                Assert.Contains("lesson " + step + "\n", log);
            Assert.True(save.NewTeachIsOvered_1);
            Assert.Empty(StageInfo.Inst.Enemys);
            Assert.True(Shown("WinPanel"));
            Assert.False(Shown("LosePanel"));
            BattleMain battle = BattleMain.Inst;
            Assert.True(battle.BattleMoney > 0);
            // The win pays BattleMoney into Coin exactly once.
            Assert.Equal(coin + battle.BattleMoney, save.Coin);
            Assert.True(save.Level > 1 || save.LevelPercent > 0);
            Assert.Equal(save.Level > 1, GameMain.Inst.IsInGameLevelUp);
            // The captain's fang dropped, and the panel showed it.
            Assert.Contains("Items: Goblin Fang", log);
            Assert.Equal(fangs + battle.BattleDropItem[53200], amount(53200));
            Assert.Equal(stones + battle.BattleDropItem[50012], amount(50012));
            // Each enemy present at the start must be counted once in KillMonsters.
            Assert.Equal(enemys, battle.KillMonsters.Values.Sum());
            // Mission 103's progress equals the number of 50012 dropped. Mission 102 counts goblin
            // kills but stops at 3, e.g. 4 kills give 3.
            Assert.Equal(battle.BattleDropItem[50012], save.MissionCourseRecord[0]);
            Assert.Equal(Math.Min(battle.KillMonsters[10201], 3), save.MissionCourseRecord[1]);
            Assert.True(save.MissionCourseRecord[1] > 0);
            Assert.Contains(912u, save.GeneralLevelWinID);
            // The won tile's cooldown end is stored as ticks at the same index as the tile's id in
            // GeneralLevelWinID, and it must lie in the future.
            Assert.True(save.GeneralLevelColdDownTime[save.GeneralLevelWinID.IndexOf(912)] > DateTime.Now.Ticks);
            Assert.Equal(1, save.AdBattleCount);

            // The three-second wait lets the way back to the camp finish.
            game.Run("call UI003_Battle.EndOKClick", "wait 3");
            Assert.True(UI014_LocalCamp.Inst.gameObject.activeSelf);
        }
    }

    static string Names(IEnumerable<HexCell> cells)
    {
        // Sorts the tile names as numbers, so 5 comes before 10. A name that is not a number makes
        // int.Parse throw.
        return string.Join(",", cells.Select(c => c.name).OrderBy(n => int.Parse(n)));
    }

    [Fact]
    public void PlacingTakesTheCostAndIsRefusedWhenAPIsShortOrTheTileIsWrong()
    {
        using (Game game = Battle())
        {
            StageInfo s = StageInfo.Inst;
            game.Run("call UI003_Battle.ClickCharacterIcon Party/0");
            Assert.Equal(StageInfo.enumPlayerAction.plactMonster, s.playerAction);
            // The slime holds 15, so the other placing tiles show arrows.
            Assert.Equal("5,10,11,16,21,22", Names(s.Arrows));
            Assert.Contains("16/Arrow: [arrow]", game.Run("show " + Stage.TrimEnd('/')));

            // 12 is no placing tile.
            Assert.Contains("Alert: You can't place it here", game.Run("tap " + Stage + "12"));
            // The refused tap spends no AP.
            Assert.Equal(6, s.APPoint_Cur);

            Place(game, 0, 16);
            Place(game, 1, 11);
            Place(game, 2, 10);
            // The mage's two rings leave out its own tile.
            CharacterUnit mage = s.Players.Single(p => p is MagicUnit);
            Assert.DoesNotContain(mage, mage.SearchCanAttackInRange());
            // The three placings together use up all 6 AP.
            Assert.Equal(0, s.APPoint_Cur);
            Assert.Contains("AP/Label: AP 0/6", game.Run("show UI Root/UI003_Battle"));
            Assert.True(s.Tiles[16].IsTaken);
            Assert.Equal(4, s.Players.Count);

            string log = Place(game, 3, 5);
            // Slot 3 costs more than the 0 AP left, so it is neither placed nor charged.
            Assert.Contains("Alert: Not enough AP to summon", log);
            Assert.False(s.Tiles[5].IsTaken);
            Assert.Equal(4, s.Players.Count);

            // A tile held by an enemy drops the placing.
            game.Run("tap " + Stage + "8");
            Assert.Equal(StageInfo.enumPlayerAction.none, s.playerAction);
            Assert.Empty(s.Arrows);
        }
    }

    [Fact]
    public void SelectingShowsTheRangesAndAMoveWalksTheFoundPathOnceARound()
    {
        using (Game game = Battle())
        {
            StageInfo s = StageInfo.Inst;
            Place(game, 0, 16);
            // Players[0] is the slime, so the unit placed first is Players[1].
            CharacterUnit warrior = s.Players[1];
            string board = game.Run("tap " + Stage + "16", "show " + Stage.TrimEnd('/'));
            // Two steps over free tiles; the slime's 15 and the rock on 23 are blocked.
            Assert.Equal("5,6,7,10,11,12,17,18,21,22", Names(warrior.GetMoveHoles(s.Tiles.ToList())));
            Assert.Contains("7/MoveMask: [mask_move]", board);
            Assert.Contains("15/NoneMask: [mask_none]", board);
            Assert.Contains("23/NoneMask: [mask_none]", board);
            Assert.Contains("Skills/0/Name: Slash", game.Run("show UI Root/UI003_Battle"));

            // The path goes round the rock.
            HexCell from = warrior.Cell;
            // Cell is moved by hand only to ask FindPath from 22. It is restored so that the tap
            // below starts from 16.
            warrior.Cell = s.Tiles[22];
            // The path lists the tiles to walk without the starting one: from 22 to 18 by way of
            // 17.
            Assert.Equal("17,18", string.Join(",", warrior.FindPath(s.Tiles.ToList(), s.Tiles[18]).Select(c => c.name)));
            // A blocked tile gives null, not an empty path.
            Assert.Null(warrior.FindPath(s.Tiles.ToList(), s.Tiles[23]));
            warrior.Cell = from;

            game.Run("tap " + Stage + "7", "wait 1");
            Assert.Same(s.Tiles[7], warrior.Cell);
            Assert.True(s.Tiles[7].IsTaken);
            Assert.False(s.Tiles[16].IsTaken);
            // Placing slot 0 left 4 AP, and the move cost 1.
            Assert.Equal(3, s.APPoint_Cur);

            // Once a round: a second move tile only drops the selection.
            game.Run("tap " + Stage + "7", "tap " + Stage + "6", "wait 1");
            Assert.Same(s.Tiles[7], warrior.Cell);
            Assert.Equal(3, s.APPoint_Cur);
            Assert.Equal(StageInfo.enumPlayerAction.none, s.playerAction);
        }
    }

    [Fact]
    public void AttacksAndSkillsHitTheirTargetsForOneAP()
    {
        using (Game game = Battle())
        {
            StageInfo s = StageInfo.Inst;
            Place(game, 0, 11);
            CharacterUnit warrior = s.Players[1];
            CharacterUnit goblin = s.Enemys.First(e => e.Cell.name == "13");

            // 13 is out of the warrior's reach: nothing happens.
            game.Run("tap " + Stage + "11", "tap " + Stage + "13", "wait 2");
            Assert.Equal(goblin.Hp_max, goblin.Hp_cur);
            // Placing slot 0 took 2 of the 6 AP; the refused attack took none.
            Assert.Equal(4, s.APPoint_Cur);

            // The warrior first steps to 12, which brings 13 into reach, and is then selected
            // again to attack.
            string kill = game.Run("tap " + Stage + "11", "tap " + Stage + "12", "wait 1", "tap " + Stage + "12", "tap " + Stage + "13", "wait 3");
            // Skill 0 (100 % of attack) kills the goblin: coins, exp and the kill are counted.
            Assert.Equal(0, goblin.Hp_cur);
            // Its explosion's debris takes its look.
            Assert.DoesNotContain("Exception", kill);
            Assert.Same(goblin.GetComponentInChildren<SkinnedMeshRenderer>(true).material,
                ParticlePool.Inst.transform.Find("9811/Debris").GetComponent<Renderer>().material);
            Assert.DoesNotContain(goblin, s.Enemys);
            Assert.False(s.Tiles[13].IsTaken);
            // From 4 AP after placing, 1 went on the move and 1 on the attack.
            Assert.Equal(2, s.APPoint_Cur);
            Assert.Equal(1, BattleMain.Inst.KillMonsters[10201]);
            Assert.Equal(20, BattleMain.Inst.BattleMoney);
            Assert.True(BattleMain.Inst.BattleExp > 8);
            Assert.True(warrior.IsThisRoundAttacked);
            // Its drop opens the chest; the board waits for the drop panel's OK.
            Assert.Contains("DropPanel/Items: ", game.Run("show UI Root/UI003_Battle"));
            Assert.Equal("open", BattleMain.Inst.TreasureAnim.state);
            Assert.Equal(StageInfo.enumPlayerAction.action, s.playerAction);
            game.Run("call UI003_Battle.DropOKClick");
            Assert.Equal(StageInfo.enumPlayerAction.none, s.playerAction);

            // The slime's skills: 70000 never has a target; guard (70064, self) puts buff 28 on it.
            string log = game.Run("tap " + Stage + "15", "call UI003_Battle.ClickSkill Skills/0");
            Assert.Contains("Alert: No target for this skill", log);
            game.Run("call UI003_Battle.ClickSkill Skills/1", "wait 2");
            CharacterUnit slime = s.Players[0];
            Assert.Equal(2, slime.GetBuffInBody(BuffType.Number28).Counter);
            Assert.Equal(1, s.APPoint_Cur);
            slime.LessHp(100);
            // Under the guard, 100 damage costs only 50 HP.
            Assert.Equal(slime.Hp_max - 50, slime.Hp_cur);
            Assert.Contains("Alert: Already acted this round", game.Run("tap " + Stage + "15", "call UI003_Battle.ClickSkill Skills/1"));

            // Next round: the shadow copy (20166, on an ally) stands on the first free placing tile.
            slime.IsThisRoundAttacked = false;
            game.Run("call UI003_Battle.ClickSkill Skills/3");
            Assert.Equal(StageInfo.enumPlayerAction.skillToAction, s.playerAction);
            Assert.Contains("12/SkillMask: [mask_skill]", game.Run("show " + Stage.TrimEnd('/')));
            game.Run("tap " + Stage + "12", "wait 2");
            CharacterUnit copy = s.Players.Single(p => p.IsShadow);
            Assert.Equal("5", copy.Cell.name);
            Assert.Equal(2, copy.ShadowLastRound);
            Assert.Equal(0, s.APPoint_Cur);
        }
    }

    [Fact]
    public void APartyMonstersOwnSkillTargetsWhatItsRowNames()
    {
        using (Game game = Battle())
        {
            StageInfo s = StageInfo.Inst;
            Place(game, 0, 11);
            CharacterUnit warrior = s.Players[1];
            CharacterUnit goblin = s.Enemys.First(e => e.Cell.name == "13");

            // Skill1 80005 (TargetFor 1): no enemy in reach from 11, one from 12.
            Assert.Contains("Alert: No target for this skill", game.Run("tap " + Stage + "11", "call UI003_Battle.ClickSkill Skills/1"));
            game.Run("tap " + Stage + "12", "wait 1", "tap " + Stage + "12", "call UI003_Battle.ClickSkill Skills/1");
            Assert.Equal(StageInfo.enumPlayerAction.skillToAction, s.playerAction);
            Assert.Contains("13/SkillMask: [mask_skill]", game.Run("show " + Stage.TrimEnd('/')));
            // 150 % of the warrior's attack, for 1 AP.
            Assert.Contains("10201 @13 -" + warrior.TotalyAtk * 3 / 2, game.Run("tap " + Stage + "13", "wait 2"));
            Assert.Equal(2, s.APPoint_Cur);
            game.Run("call UI003_Battle.DropOKClick");

            // Skill1 80011 (TargetFor 3): only its own cell, and a guard buff on itself.
            s.APPoint_Cur = 6;
            Place(game, 1, 10);
            CharacterUnit archer = s.Players[2];
            string board = game.Run("tap " + Stage + "10", "call UI003_Battle.ClickSkill Skills/1", "show " + Stage.TrimEnd('/'));
            Assert.Contains("10/SkillMask: [mask_skill]", board);
            Assert.DoesNotContain("12/SkillMask", board);
            game.Run("tap " + Stage + "10", "wait 2");
            Assert.Equal(2, archer.GetBuffInBody(BuffType.Number28).Counter);
            Assert.Null(warrior.GetBuffInBody(BuffType.Number28));
            // Of the 6 AP, the archer's placing took 2 and the skill took 1, leaving 3.
            Assert.Equal(3, s.APPoint_Cur);
        }
    }

    [Fact]
    public void EndingTheTurnBurnsOnTrapsLetsTheEnemyPlayAndRefillsAP()
    {
        using (Game game = Battle())
        {
            StageInfo s = StageInfo.Inst;
            Place(game, 3, 11);
            Place(game, 0, 16);
            CharacterUnit shield = s.Players[1];
            // The unit from slot 3 steps from 11 onto 12, the fire tile.
            game.Run("tap " + Stage + "11", "tap " + Stage + "12", "wait 1");
            // The slime's guard lasts two rounds.
            game.Run("tap " + Stage + "15", "call UI003_Battle.ClickSkill Skills/1", "wait 1");
            BuffInfo guard = s.Players[0].GetBuffInBody(BuffType.Number28);
            Assert.Equal(2, guard.Counter);
            Assert.Equal(0, s.APPoint_Cur);

            // The fire on 12 burns 5 x difficulty 1 at the end of the player's round, after the buffs.
            string log = game.Run("call UI003_Battle.EndTurnClick", "wait 1.7");
            Assert.Contains("10004 @12 -5 HP", log);
            Assert.Equal(TurnEnum.Enemy, s.BattleTurn);
            // The enemy side begins its turn with a full 6 AP.
            Assert.Equal(6, AIPlayer.Inst.APPoint_Cur);
            Assert.Contains("TurnIcon: [icon_ boss]", game.Run("show UI Root/UI003_Battle"));

            log = game.Run("wait 14");
            // With the first burn removed from the log, another hit on 12 must still appear during
            // the enemy's turn.
            Assert.Contains("10004 @12 -", log.Replace("10004 @12 -5 HP", ""));
            Assert.True(AIPlayer.Inst.APPoint_Cur < 6);
            Assert.Equal(TurnEnum.Player, s.BattleTurn);
            Assert.Equal(2, s.RoundCounter);
            Assert.Equal(3, s.APPoint_Cur);
            // The two-round guard has counted down by one.
            Assert.Equal(1, guard.Counter);
            Assert.False(shield.IsThisRoundMoved);
            string screen = game.Run("show UI Root/UI003_Battle");
            Assert.Contains("GameTurnCount: TURN 2", screen);
            Assert.Contains("TurnIcon: [icon_talent]", screen);

            // Round 10 is the last; past it the battle is lost.
            s.RoundCounter = 9;
            game.Run("call UI003_Battle.EndTurnClick", "wait 16");
            Assert.Contains("GameTurnCount: LAST", game.Run("show UI Root/UI003_Battle"));
            game.Run("call UI003_Battle.EndTurnClick", "wait 16");
            Assert.Equal(TurnEnum.Ending, s.BattleTurn);
            Assert.True(Shown("LosePanel"));
        }
    }

    [Fact]
    public void TheSlimeFallingLosesTheBattleAndTheLosePanelPaysNothing()
    {
        using (Game game = Battle())
        {
            PlayerSaveData save = GameMain.saveData;
            int coin = save.Coin;
            CharacterUnit slime = StageInfo.Inst.Players[0];
            // Turns are ended without any action for up to ten rounds, until the enemies bring the
            // battle to its end.
            for (int i = 0; i < 10 && StageInfo.Inst.BattleTurn != TurnEnum.Ending; i++)
                game.Run("call UI003_Battle.EndTurnClick", "wait 16");

            Assert.Equal(0, slime.GetHP());
            Assert.True(Shown("LosePanel"));
            Assert.False(Shown("WinPanel"));
            // A loss leaves coin, level, won tiles and the battle count as they were.
            Assert.Equal(coin, save.Coin);
            Assert.Equal(1, save.Level);
            Assert.Empty(save.GeneralLevelWinID);
            Assert.Equal(0, save.AdBattleCount);

            game.Run("call UI003_Battle.EndOKClick", "wait 3");
            Assert.True(UI014_LocalCamp.Inst.gameObject.activeSelf);
        }
    }

    [Fact]
    public void APackAllDownLosesButAForcedWinOpensOnlyTheWinPanel()
    {
        // The test runs once without ForceWinner and once with it, each on a fresh battle.
        foreach (bool force in new[] { false, true })
        {
            using (Game game = Battle())
            {
                foreach (CharacterUnit unit in StageInfo.Inst.PlayersInPack)
                    unit.Hp_cur = 0;
                BattleMain.Inst.ForceWinner = force;
                // The slime's guard ends in AttackEnd, which checks the end.
                game.Run("tap " + Stage + "15", "call UI003_Battle.ClickSkill Skills/1", "wait 3");
                Assert.Equal(TurnEnum.Ending, StageInfo.Inst.BattleTurn);
                Assert.Equal(force, Shown("WinPanel"));
                Assert.Equal(!force, Shown("LosePanel"));
            }
        }
    }

    [Fact]
    public void ABossWinCompletesTheStageAndCoolsTheTile()
    {
        // The walk goes to 913 and then taps 914, the boss tile, instead of 912.
        using (Game game = Battle(true, "tap 913", "wait 2", "tap 914"))
        {
            Assert.True(GameMain.Inst.IsBossFight);
            CharacterUnit boss = StageInfo.Inst.Enemys[0];
            Assert.Equal(10203u, boss.MData.ID);
            Assert.Equal(8, boss.PBData.Ability.Lv);

            PlayRounds(game, 10);
            Assert.True(Shown("WinPanel"));
            Assert.Equal(60001, GameMain.saveData.CompleteNewestStageID);
            Assert.Equal(new List<uint> { 914 }, GameMain.saveData.GeneralLevelWinID);
        }
    }

    [Fact]
    public void AnUrgentMissionBattleEntersTheSameWay()
    {
        Game first = new Game();
        first.Enter();
        // The save is edited between two restarts, so the second game loads with lessons 1, 8 and
        // 9 marked done.
        first = first.Restart();
        first.EditSave(s => s.NewTeachIsOvered_1 = s.NewTeachIsOvered_8 = s.NewTeachIsOvered_9 = true);
        using (Game game = first.Restart())
        {
            game.Enter();
            // An attribute-6 monster in the party: its aura loads like the others'.
            PlayerBaseUnit.CreatePlayer(10302);
            // Slot 4 of the first party gets the new monster, so it joins the battle.
            GameMain.Inst.Partys[0][4] = 10302;
            game.Run("call UI002_Main.OpenTown", "wait 3", "tap 5223", "wait 1", "tap 5214");
            Assert.DoesNotContain("Exception", game.Run("call UI027_UrgentMissionList.BattleClick \"Missions/Scroll View/Grid/1\"", "wait 6"));

            // The urgent mission's battle uses camp 88001, the same camp as tile 912's.
            Assert.Equal(88001u, BattleMain.Inst.cData.ID);
            Assert.Equal(18, GameMain.saveData.Energy);
            string screen = game.Run("show UI Root/UI003_Battle");
            Assert.Contains("StageName: Dusk Raid", screen);
            Assert.Contains("GameTurnCount: TURN 1", screen);
            Assert.Contains("Slime Lv1 HP 500/500 @15", screen);
        }
    }
}

