/*
 * Covers the town services: the map store, missions, the ability and talent teachers, the secret
 * store, urgent missions and the hotel. Town builds a continued game standing in the town. Each
 * test then works through the host's text commands: tap a cell, call a Class.Method with object
 * paths as arguments, show a UI subtree, or wait some seconds. It asserts on the printed text and
 * on GameMain.saveData. Refusals are read through Dialog, and each one is dismissed with
 * UI000_Common.ConfirmClick before the next click, so that click reaches its panel. The final test
 * calls the urgent-mission timing checks directly, with no town.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ServicesTests
{
    /// <summary>
    /// The same one-minute tick count as in LobbyTests.
    /// </summary>
    const long MINUTE = 600000000L;

    /// <summary>
    /// A game continued in the town, past the first lessons, on a save changed by edit; the slime
    /// stands on 5222, next to the store (5212), the mission NPC (5213), the talent (5230) and
    /// ability (5231) teachers.
    /// </summary>
    static Game Town(Action<PlayerSaveData> edit = null)
    {
        Game game = new Game();
        game.Enter();
        // Entering once and restarting puts a save on disk and leaves the game on the login screen
        // before the edit.
        game = game.Restart();
        game.EditSave(s =>
        {
            s.NewTeachIsOvered_1 = true;
            s.NewTeachIsOvered_8 = true;
            s.NewTeachIsOvered_9 = true;
            // The caller's edit runs after the lesson flags, so it can undo one of them, as the
            // ability test does with lesson 9.
            if (edit != null)
                edit(s);
        });
        game = game.Restart();
        game.Enter();
        // The three-second wait lets the town stage load, so the tile taps below find their cells.
        game.Run("call UI002_Main.OpenTown", "wait 3");
        return game;
    }

    static string Dialog(Game game)
    {
        // Prints the confirm dialog subtree; the tests match its message text.
        return game.Run("show UI Root/UI000_Common/ConfirmDialog");
    }

    [Fact]
    public void MapStoreSellsItsRollPaysInCoinsAndRollsAgainOnceTheRefreshTimePassed()
    {
        using (Game game = Town())
        {
            // Store 1 has slot 0 (50012 for 100 coins) and slot 5 (book 80005 for 1500) on sale.
            PlayerSaveData save = GameMain.saveData;
            // Only store 1's own 15 flags are rewritten: slots 0 and 5 are on sale and the rest
            // are off.
            for (int i = 0; i < 15; i++)
                save.StoreCommodityRecord[i] = i == 0 || i == 5;
            string shown = game.Run("tap 5212", "show UI Root/UI000_Common/MapStore");
            Assert.Same(DataTableManager.GetStoreData(1), UI000_Common.Inst.CurrentStoreData);
            Assert.Contains("Goods/Grid/0/NameLabel: Small apple", shown);
            Assert.Contains("Goods/Grid/5/PriceLabel: 1500", shown);
            // Two price labels show that cards are built only for flagged slots.
            Assert.Equal(2, shown.Split('\n').Count(l => l.Contains("PriceLabel")));
            int onSale = 0;
            // Summed over every entry of the item, so the count does not depend on how the apples
            // are stacked.
            int apples = GameMain.Inst.ItemPack.Values.Where(i => i.ID == 50012).Sum(i => i.Amount);

            // Short of coins, then a full bag: refused, nothing changes.
            save.Coin = 1;
            game.Run("call UI000_Common.MapStoreBuyClick MapStore/Board/Goods/Grid/" + onSale);
            Assert.Contains("Not enough coins.", Dialog(game));
            save.Coin = 5000;
            // ITEM_PACK_LIMIT extra items under keys starting at 100000 fill the bag; the same
            // keys remove them afterwards.
            for (uint i = 0; i < GameMain.ITEM_PACK_LIMIT; i++)
                GameMain.Inst.ItemPack.Add(100000 + i, ItemManager.Inst.CreateItem(50012));
            game.Run("call UI000_Common.ConfirmClick", "call UI000_Common.MapStoreBuyClick MapStore/Board/Goods/Grid/" + onSale);
            Assert.Contains("Your bag is full.", Dialog(game));
            // Neither refusal marked the slot as bought.
            Assert.False(save.StoreBuyRecord[onSale]);
            for (uint i = 0; i < GameMain.ITEM_PACK_LIMIT; i++)
                GameMain.Inst.ItemPack.Remove(100000 + i);

            game.Run("call UI000_Common.ConfirmClick", "call UI000_Common.MapStoreBuyClick MapStore/Board/Goods/Grid/" + onSale);
            // 5000 − 100 = 4900.
            Assert.Equal(4900, save.Coin);
            Assert.True(save.StoreBuyRecord[onSale]);
            Assert.Equal(apples + 1, GameMain.Inst.ItemPack.Values.Where(i => i.ID == 50012).Sum(i => i.Amount));
            Assert.Contains("Grid/" + onSale + "/SoldOut", game.Run("show UI Root/UI000_Common/MapStore"));

            // A refresh hour passed while the game was closed: the next opening rolls again and
            // clears the purchases.
            game.Run("call UI000_Common.CloseMapStore");
            // The game restarts from the lobby, the last refresh is set a day back on disk, and
            // the game boots again so the past refresh hour is loaded.
            Game again = game.Restart();
            again.EditSave(s => s.StoreLastRefreshTime = DateTime.Now.AddDays(-1).Ticks);
            again = again.Restart();
            again.Enter();
            again.Run("call UI002_Main.OpenTown", "wait 3");
            save = GameMain.saveData;
            // The slot is still bought after the boot, because the roll happens when the store is
            // tapped, not at startup.
            Assert.True(save.StoreBuyRecord[onSale]);
            again.Run("tap 5212");
            Assert.False(save.StoreBuyRecord[onSale]);
            Assert.True(GameMain.Inst.StoreNextRefreshTimeCatch > DateTime.Now);
            // With its real table, store 1 rolls six slots, like the weighted roll in LobbyTests.
            Assert.Equal(6, save.StoreCommodityRecord.Take(15).Count(x => x));

            // A refresh while the store is open shows the new roll at once.
            int sold = Enumerable.Range(0, 15).First(i => save.StoreCommodityRecord[i]);
            again.Run("call UI000_Common.MapStoreBuyClick MapStore/Board/Goods/Grid/" + sold, "call UI000_Common.ConfirmClick");
            Assert.Contains("SoldOut", again.Run("show UI Root/UI000_Common/MapStore"));
            // Called directly while the store is open, so the open panel has to redraw itself.
            GameMain.Inst.RefreshStore();
            string rolled = again.Run("show UI Root/UI000_Common/MapStore");
            Assert.Equal(6, rolled.Split('\n').Count(l => l.Contains("PriceLabel")));
            Assert.DoesNotContain("SoldOut", rolled);
        }
    }

    [Fact]
    public void MissionIsTakenCountedConfirmedAndLeavesTheList()
    {
        using (Game game = Town())
        {
            PlayerSaveData save = GameMain.saveData;
            // The NPC on 5213 offers mission 103.
            string shown = game.Run("tap 5213", "show UI Root/UI000_Common/MissionDialogue");
            Assert.Contains("Board/DesLabel: Collect Small apple x2", shown);
            game.Run("call UI000_Common.MissionYesClick");
            Assert.Equal(new List<ushort> { 103 }, save.MissionActionRecord);
            // Accepting records 103 and removes the NPC's decoration from its tile.
            Assert.Null(GameObject.Find("5213").GetComponent<HexCellLocal>().GetDecorate());

            // Items collected count, up to the target; the badge shows once it is reached.
            ItemManager.Inst.AddItem(ItemManager.Inst.CreateItem(50012));
            game.Run("call UI014_LocalCamp.OpenMission");
            Assert.Contains("Grid/103/MissionTargetLabel: Small apple : 1 / 2", game.Run("show UI Root/UI015_MissionList"));
            Assert.DoesNotContain("Grid/103/Confirm", game.Run("show UI Root/UI015_MissionList"));
            // Clicking a card that has no Confirm button must not complete the mission.
            game.Run("call UI015_MissionList.ConfirmClick Missions/Grid/103");
            Assert.Empty(save.MissionCompleteRecord);

            // Five apples are reported at once, but the counter stops at the target of 2.
            UI015_MissionList.AddMissionCourse(EnumMissionType.Collect, 50012, 5);
            // ReviewUI refreshes the camp so that the completion badge shows.
            UI014_LocalCamp.Inst.ReviewUI();
            Assert.Contains("MissionCompIcon: [icon_mission_complete]", game.Run("show UI Root/UI014_LocalCamp"));
            // Closing and reopening the list rebuilds it with the new count.
            shown = game.Run("call UI015_MissionList.Close", "call UI014_LocalCamp.OpenMission", "show UI Root/UI015_MissionList");
            Assert.Contains("Grid/103/MissionTargetLabel: Small apple : 2 / 2", shown);

            game.Run("call UI015_MissionList.ConfirmClick Missions/Grid/103");
            // Confirming moves 103 from the taken list to the done list.
            Assert.Equal(new List<ushort> { 103 }, save.MissionCompleteRecord);
            Assert.Empty(save.MissionActionRecord);
            Assert.Contains("Board/EmptyLabel: No missions taken.", game.Run("show UI Root/UI015_MissionList"));
            Assert.DoesNotContain("MissionCompIcon", game.Run("show UI Root/UI014_LocalCamp"));

            // A done mission's NPC is not offered again.
            game.Run("call UI015_MissionList.Close", "tap 5213", "wait 1");
            Assert.False(UI000_Common.Inst.GetMissionDialogueObj().activeSelf);
        }
    }

    [Fact]
    public void MissionCardsSkipAMissionTheTableLacksAndACaptureCountsUpToItsTarget()
    {
        // A save holding a mission (199) the table no longer has, and a capture (105) one short.
        using (Game game = Town(s =>
            {
                // MissionActionRecord and MissionCourseRecord are read as parallel lists: 199 has
                // progress 0 and 105 has progress 1.
                s.MissionActionRecord.AddRange(new ushort[] { 199, 105 });
                s.MissionCourseRecord.AddRange(new ushort[] { 0, 1 });
            }))
        {
            // Changes 105's entry in the loaded table so that progress 1 is one short of its
            // target.
            DataTableManager.GetMissionData(105).Param = 2;
            string shown = game.Run("call UI014_LocalCamp.OpenMission", "show UI Root/UI015_MissionList");
            // The output is checked for exception text, so the unknown 199 has to be skipped while
            // the cards are built.
            Assert.DoesNotContain("Exception", shown);
            Assert.DoesNotContain("Grid/199", shown);
            Assert.DoesNotContain("Grid/105/Confirm", shown);

            // One capture of 10003 raises 105 to 1 + 1 = 2, which reaches its target.
            UI015_MissionList.AddMissionCourse(EnumMissionType.Capture, 10003, 1);
            shown = game.Run("call UI015_MissionList.Close", "call UI014_LocalCamp.OpenMission", "show UI Root/UI015_MissionList");
            Assert.Contains("Grid/105/Confirm", shown);
            Assert.DoesNotContain("Exception", game.Run("call UI015_MissionList.ConfirmClick Missions/Grid/105"));
            Assert.Equal(new List<ushort> { 105 }, GameMain.saveData.MissionCompleteRecord);
        }
    }

    [Fact]
    public void AbilityTeacherTeachesAChosenBookAndUsesItUp()
    {
        // Lesson 9 is left unfinished, so it starts at the teacher.
        using (Game game = Town(s => s.NewTeachIsOvered_9 = false))
        {
            game.Run("tap 5231", "wait 0.5");
            Assert.True(UI023_AbilitySelectHero.Inst.gameObject.activeSelf);
            Assert.Equal("9", UI030_NewLession.Inst.CurrentLession);
            PlayerBaseUnit mon = GameMain.Inst.PlayerPack[10003];
            // Closes the lesson, then selects 10003 in the shared monster panel and confirms it.
            game.Run("call UI030_NewLession.Close", "tap UI Root/UI000_Common/MonPanel/Item/Scroll View/Grid/10003",
                "call MonItemManager.ItemClick", "call UI023_AbilitySelectHero.OKPress", "wait 0.5");
            Assert.Contains("MonLabel: Fire Newt : Budding Power", game.Run("show UI Root/UI024_AbilitySelectToMon"));

            // Picks a book whose ID differs from the monster's current skill, so the swap can be
            // seen.
            NatureAbilityUnit book = GameMain.Inst.NaturePack.Values.First(b => b.ID != mon.Ability.NartualSkill);
            int books = GameMain.Inst.NaturePack.Count;
            Assert.Contains("NaturePack/Grid/" + book.Uid + "/Pic: [" + book.Art2D + "]", game.Run("show UI Root/UI024_AbilitySelectToMon"));
            // OKPress with no book chosen is refused.
            game.Run("call UI024_AbilitySelectToMon.OKPress");
            Assert.Contains("Please choose the skill to swap.", Dialog(game));

            game.Run("call UI000_Common.ConfirmClick", "call UI024_AbilitySelectToMon.BookClick NaturePack/Grid/" + book.Uid,
                "call UI024_AbilitySelectToMon.OKPress");
            // The taught book becomes the skill and is used up: it is gone from NaturePack, which
            // has one entry fewer.
            Assert.Equal(book.ID, mon.Ability.NartualSkill);
            Assert.False(GameMain.Inst.NaturePack.ContainsKey(book.Uid));
            Assert.Equal(books - 1, GameMain.Inst.NaturePack.Count);

            game.Run("call UI000_Common.ConfirmClick", "call UI024_AbilitySelectToMon.Back", "wait 2");
            Assert.True(UI014_LocalCamp.Inst.gameObject.activeSelf);
            // Going back clears the chosen monster.
            Assert.Null(GameMain.Inst.NatureAbSelectMonBase);
        }
    }

    [Fact]
    public void TalentTeacherSpendsPointsUpToTheLimitAndGoesBackToTheCamp()
    {
        // Level 8 with lesson 7 done shows 7 points at the teacher.
        using (Game game = Town(s => { s.Level = 8; s.NewTeachIsOvered_7 = true; }))
        {
            game.Run("tap 5230", "wait 0.5");
            // 2 marks the local map as the place the talent screen was opened from; the eat screen
            // gives 1 below.
            Assert.Equal(2, UI017_Talent.Inst.FromEatMainOrLocalMap);
            Assert.Contains("PointLabel: Points left: 7", game.Run("show UI Root/UI017_Talent"));

            // Talent 3 hits its limit after five clicks, so the sixth spends nothing and 7 − 5 = 2
            // points remain.
            for (int i = 0; i < 6; i++)
                game.Run("call UI017_Talent.AddClick 3");
            Assert.Equal(GameMain.TALENT_LEVEL_LIMIT, GameMain.saveData.TalentLevel[3]);
            string shown = game.Run("show UI Root/UI017_Talent");
            Assert.Contains("Talents/Grid/3/LevelLabel: Lv.5 / 5", shown);
            Assert.Contains("Talents/Grid/3/ValueLabel: +25", shown);
            Assert.DoesNotContain("Grid/3/AddBtn", shown);

            // Three clicks on talent 0 spend the last 2 points; the third click finds none left.
            game.Run("call UI017_Talent.AddClick 0", "call UI017_Talent.AddClick 0", "call UI017_Talent.AddClick 0");
            Assert.Equal(2, GameMain.saveData.TalentLevel[0]);
            Assert.Equal(0, UI017_Talent.Inst.GetTalentPointAmount());

            game.Run("call UI017_Talent.Back", "wait 2");
            Assert.True(UI014_LocalCamp.Inst.gameObject.activeSelf);

            // From the eat screen's talent button, Back returns there.
            game.Run("call UI014_LocalCamp.EatOpen", "wait 1", "call UI012_EatMain.OpenTalent", "wait 1");
            Assert.Equal(1, UI017_Talent.Inst.FromEatMainOrLocalMap);
            game.Run("call UI017_Talent.Back", "wait 1");
            Assert.True(UI012_EatMain.Inst.gameObject.activeSelf);
        }
    }

    [Fact]
    public void SecretStoreOpensInItsHoursAndSellsForGold()
    {
        using (Game game = Town())
        {
            // Closed: no NPC, and tapping its tile just moves there.
            GameMain.Inst.SecretStoreRefreshTimeHour = new List<int>();
            // Leaving and reopening the town rebuilds it with the changed hours, and tapping 5221
            // then 5211 walks the slime onto the store tile.
            game.Run("call UI014_LocalCamp.Back", "wait 1", "call UI002_Main.OpenTown", "wait 3", "tap 5221", "wait 1", "tap 5211", "wait 1");
            Assert.False(UI026_SecretStoreList.Inst.gameObject.activeSelf);
            Assert.Equal("5211", LocalCampStage.Inst.SlimeCharacter.Cell.name);

            // Open from its hour on.
            GameMain.Inst.SecretStoreRefreshTimeHour = new List<int> { DateTime.Now.Hour };
            game.Run("call UI014_LocalCamp.Back", "wait 1", "call UI002_Main.OpenTown", "wait 3", "tap 5221", "wait 1", "tap 5211");
            Assert.True(UI026_SecretStoreList.Inst.SecretStoreCheckInOpenTime());
            string shown = game.Run("show UI Root/UI026_SecretStoreList");
            // 30 is the starter gold.
            Assert.Contains("Board/MoneyLabel: 30", shown);
            Assert.Contains("Money: [icon_gold]", shown);

            // Store 3's flags sit at 30..44, and the first on-sale slot there is the one bought.
            int slot = Enumerable.Range(0, 15).First(i => GameMain.saveData.StoreCommodityRecord[30 + i]);
            // The commodity string holds item, price and weight, and field 1 is the price.
            int price = int.Parse(DataTableManager.GetStoreData(3).GetCommodityStr()[slot].Split(',')[1]);
            game.Run("call UI026_SecretStoreList.BuyClick Board/Goods/Grid/" + slot);
            Assert.Equal(30 - price, GameMain.saveData.Gold);
            Assert.True(GameMain.saveData.StoreBuyRecord[30 + slot]);
        }
    }

    [Fact]
    public void UrgentMissionCardsShowTheOpenOnesAndBattleClickRefusesWithoutEnergyOrUsesTheRound()
    {
        using (Game game = Town())
        {
            GameMain.saveData.Energy = 1;
            // One energy is below the cost of 2, and the recovery anchor is set to now.
            GameMain.saveData.EnergyLessPointTime = DateTime.Now.Ticks;
            string shown = game.Run("tap 5223", "wait 1", "tap 5214", "show UI Root/UI027_UrgentMissionList/Missions");
            // Mission 1 unlocks by level; 2 needs a cleared world, 3 level 10.
            Assert.Equal(new List<ushort> { 1 }, GameMain.saveData.UrgentOpenSort);
            Assert.Contains("Grid/1/NameLabel: Dusk Raid", shown);
            // The mission is open for 30 minutes and seconds pass during the run, so the label is
            // matched as 29:5x.
            Assert.Contains("Grid/1/TimeLabel: Time left 29:5", shown);
            Assert.Contains("Grid/1/CostLabel: Energy 2", shown);

            // The path holds a space, so it is quoted to pass as one argument.
            game.Run("call UI027_UrgentMissionList.BattleClick \"Missions/Scroll View/Grid/1\"");
            Assert.Contains("Not enough energy.", Dialog(game));
            Assert.Equal(1, GameMain.saveData.Energy);

            // A started battle uses the round: the same card refuses until the next round.
            GameMain.saveData.Energy = 2;
            // Two energy pays the cost, the round is used up, and CanPlay turns false.
            game.Run("call UI000_Common.ConfirmClick", "call UI027_UrgentMissionList.BattleClick \"Missions/Scroll View/Grid/1\"");
            Assert.Equal(new List<bool> { false }, GameMain.saveData.UrgentMissionCanPlay);
            Assert.Equal(0, GameMain.saveData.Energy);
        }
    }

    [Fact]
    public void HotelRefillsTheHeartsForCoins()
    {
        using (Game game = Town(s => { s.Hp = 2; s.Coin = 600; }))
        {
            game.Run("tap 5223", "wait 1", "tap 5224");
            Assert.Contains("Board/HeartLabel: 2 / 10", game.Run("show UI Root/UI025_Hotel"));
            game.Run("call UI025_Hotel.RestClick");
            Assert.Equal(10, GameMain.saveData.Hp);
            // The rest refills the hearts to 10 and costs HOTEL_PRICE.
            Assert.Equal(600 - UI025_Hotel.HOTEL_PRICE, GameMain.saveData.Coin);

            // The second rest fails because the 600 − HOTEL_PRICE left after the first is below
            // the price.
            GameMain.saveData.Hp = 4;
            game.Run("call UI000_Common.ConfirmClick", "call UI025_Hotel.RestClick");
            Assert.Contains("Not enough coins.", Dialog(game));
            Assert.Equal(4, GameMain.saveData.Hp);
        }
    }

    [Fact]
    public void UrgentMissionOpensForItsMinutesThenCoolsDownAndReopensPlayable()
    {
        using (Game game = new Game())
        {
            game.Enter();
            UI027_UrgentMissionList list = UI027_UrgentMissionList.Inst;
            UrgentMissionData m = DataTableManager.GetUrgentMissionData(1);  // 30 min open, 90 min cool-down
            PlayerSaveData save = GameMain.saveData;
            // Returns -2 for a fresh save whose mission has not started.
            Assert.Equal(-2, list.CheckUrgentMissionIsStarting(m));

            // A new player has cleared no world: the area rule does not unlock, the level rule does.
            Assert.False(list.CheckUrgentMissionConformCondition(DataTableManager.GetUrgentMissionData(2)));
            Assert.True(list.CheckUrgentMissionConformCondition(m));
            Assert.False(list.CheckUrgentMissionConformCondition(DataTableManager.GetUrgentMissionData(3)));
            // Fills the per-mission lists; CanPlay for slot 0 is then set false, as if the round
            // had been played.
            list.CheckAllUrgentMissionConformCondition();
            save.UrgentMissionCanPlay[0] = false;

            long now = DateTime.Now.Ticks;
            save.UrgentStartTime[0] = now - 10 * MINUTE;
            // 10 minutes into the 30 open minutes. The result is the ticks since the round began,
            // with a minute of slack for the run.
            long open = list.CheckUrgentMissionIsStarting(m);
            Assert.InRange(open, 10 * MINUTE, 11 * MINUTE);
            // Still the same round, so the mission stays unplayable.
            Assert.False(save.UrgentMissionCanPlay[0]);

            save.UrgentStartTime[0] = now - 60 * MINUTE;
            // 60 minutes is past the 30 open minutes, so the mission is in its cool-down and the
            // result is -1.
            Assert.Equal(-1, list.CheckUrgentMissionIsStarting(m));

            // Round 2 opens 120 minutes after the start and may be played again.
            save.UrgentStartTime[0] = now - 125 * MINUTE;
            // 125 = 120 + 5, so this is 5 minutes into round 2.
            Assert.InRange(list.CheckUrgentMissionIsStarting(m), 5 * MINUTE, 6 * MINUTE);
            Assert.Equal(2, save.UrgentMissionPlayRound[0]);
            Assert.True(save.UrgentMissionCanPlay[0]);
        }
    }
}
