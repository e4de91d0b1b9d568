using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
    const string Stage = "Stage_01(Clone)/";

    /// <summary>
    /// A new game walked from the first camp onto its battle tile 912 (camp 88001); lesson 1 is
    /// left to run unless done is set. The seed fixes the enemies: a captain on 8, goblins or
    /// archers on the enemy slots.
    /// </summary>
    static Game Battle(bool lessonDone = true, int seed = 7)
    {
        Game game = new Game();
        game.Enter();
        if (lessonDone)
        {
            game = game.Restart();
            game.EditSave(s => s.NewTeachIsOvered_1 = true);
            game = game.Restart();
            game.Enter();
        }
        game.Run("call UI030_NewLession.Close");
        UnityEngine.Random.InitState(seed);
        game.Run("tap 912", "wait 6");
        return game;
    }

    /// <summary>Runs commands, first closing a lesson panel that would swallow the taps.</summary>
    static string Run(Game game, params string[] lines)
    {
        string log = string.Empty;
        foreach (string line in lines)
        {
            if (UI030_NewLession.Inst != null && UI030_NewLession.Inst.gameObject.activeSelf)
                log += game.Run("call UI030_NewLession.Close");
            log += game.Run(line);
        }
        return log;
    }

    static string Tap(HexCell cell)
    {
        return "tap " + Stage + cell.name;
    }

    static bool Shown(string path)
    {
        return GameObject.Find("UI Root/UI003_Battle/" + path) != null;
    }

    static string Place(Game game, int slot, int tile)
    {
        return Run(game, "call UI003_Battle.ClickCharacterIcon Party/" + slot, "tap " + Stage + tile, "wait 1");
    }

    static int Distance(HexCell c, List<CharacterUnit> units)
    {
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
        for (int round = 0; round < maxRounds && StageInfo.Inst.BattleTurn != TurnEnum.Ending; round++)
        {
            StageInfo s = StageInfo.Inst;
            foreach (CharacterUnit u in s.Players.ToList())
            {
                if (u is SlimeUnit || u.Cell == null || s.APPoint_Cur < 1 || s.BattleTurn == TurnEnum.Ending)
                    continue;
                Func<CharacterUnit> target = () => u.SearchCanAttackInRange().FirstOrDefault(x => x.CharacterFaction == Faction.Enemy);
                if (target() == null)
                {
                    HexCell hole = u.GetMoveHoles(s.Tiles.ToList()).OrderBy(c => Distance(c, s.Enemys)).FirstOrDefault();
                    if (hole != null && Distance(hole, s.Enemys) < Distance(u.Cell, s.Enemys))
                        log += Run(game, Tap(u.Cell), Tap(hole), "wait 1");
                }
                if (target() != null && s.APPoint_Cur >= 1)
                {
                    log += Run(game, Tap(u.Cell), Tap(target().Cell), "wait 2");
                    if (Shown("DropPanel"))
                        log += Run(game, "show UI Root/UI003_Battle/DropPanel", "call UI003_Battle.DropOKClick", "wait 1");
                }
            }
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
            Assert.Equal("1_2", UI030_NewLession.Inst.CurrentLession);
            Assert.Equal(19, StageInfo.Inst.Tiles.Count(t => t.gameObject.activeSelf));

            PlayerSaveData save = GameMain.saveData;
            int coin = save.Coin;
            int enemys = StageInfo.Inst.Enemys.Count;
            string log = PlayRounds(game, 8);

            // Lesson 1 walked through 1_3, 1_4 and 1_5 and ended with the battle.
            Assert.True(save.NewTeachIsOvered_1);
            Assert.Empty(StageInfo.Inst.Enemys);
            Assert.True(Shown("WinPanel"));
            Assert.False(Shown("LosePanel"));
            BattleMain battle = BattleMain.Inst;
            Assert.True(battle.BattleMoney > 0);
            Assert.Equal(coin + battle.BattleMoney, save.Coin);
            Assert.True(save.Level > 1 || save.LevelPercent > 0);
            Assert.Equal(save.Level > 1, GameMain.Inst.IsInGameLevelUp);
            foreach (KeyValuePair<uint, int> drop in battle.BattleDropItem)
                Assert.Equal(drop.Value, GameMain.Inst.ItemPack.Values.Where(i => i.ID == drop.Key).Sum(i => i.Amount));
            Assert.Equal(enemys, battle.KillMonsters.Values.Sum());
            Assert.Contains(912u, save.GeneralLevelWinID);
            Assert.True(save.GeneralLevelColdDownTime[save.GeneralLevelWinID.IndexOf(912)] > DateTime.Now.Ticks);
            Assert.Equal(1, save.AdBattleCount);

            game.Run("call UI003_Battle.EndOKClick", "wait 3");
            Assert.True(UI014_LocalCamp.Inst.gameObject.activeSelf);
        }
    }
}
