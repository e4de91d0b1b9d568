/*
 * Drives the local camp and its maps through a Game object that takes text commands: taps on tile
 * or object names, calls to UI handlers, waits in seconds, and shows whose text output is searched
 * for label paths and values. Each test builds its camp with Camp and then reads
 * GameMain.saveData, GameMain.Inst and the scene singletons directly. Tests also write save fields
 * between commands, so the order of direct writes and Run calls matters.
 */
using System;
using UnityEngine;
using Xunit;

public class CampTests
{
    /// <summary>
    /// A new game in the first camp with lesson 1_1 closed; or, on its save changed by edit with
    /// the lessons done, the camp of the saved stage entered through the world map.
    /// </summary>
    static Game Camp(Action<PlayerSaveData> edit = null)
    {
        Game game = new Game();
        game.Enter();
        if (edit == null)
        {
            game.Run("call UI030_NewLession.Close");
            return game;
        }
        game = game.Restart();
        game.EditSave(s =>
        {
            s.NewTeachIsOvered_1 = s.NewTeachIsOvered_2 = s.NewTeachIsOvered_3 = s.NewTeachIsOvered_8 = true;
            edit(s);
        });
        game = game.Restart();
        game.Enter();
        // The stage comes from the save and its world from the stage table, and both name the map
        // objects clicked next: stage 60001 in world 1 gives Areas/1 and then Stages/1/60001.
        ushort stage = GameMain.saveData.CurrentStageID;
        uint world = DataTableManager.GetStageData(stage).WorldID;
        game.Run("call UI002_Main.WorldMapOpen", "wait 1", "call UI005_WorldMap.AreaClick Areas/" + world, "wait 1",
            "call UI006_LocalMap.LocalAreaClick Stages/" + world + "/" + stage, "wait 2");
        return game;
    }

    static Vector3 SlimeAt()
    {
        return LocalCampStage.Inst.SlimeCharacter.transform.position;
    }

    [Fact]
    public void TappingANeighbourHopsTheSlimeThereAndSavesTheTile()
    {
        using (Game game = Camp())
        {
            // The slime starts on the 23rd tile; 935 is no neighbour of it and is ignored.
            Assert.Equal("922", LocalCampStage.Inst.SlimeCharacter.Cell.name);
            game.Run("tap 935", "wait 1");
            Assert.Equal("922", LocalCampStage.Inst.SlimeCharacter.Cell.name);

            game.Run("tap 921", "wait 1");
            Vector3 tile = GameObject.Find("921").transform.position;
            // The hop lands on the tile's x and z at a fixed height of 0.7.
            Assert.Equal(new Vector3(tile.x, 0.7f, tile.z), SlimeAt());
            Assert.Equal(921u, GameMain.saveData.LocalCampTileID);
            Assert.Equal(1, GameMain.saveData.AdMoveCount);
            // Tiles 920-922 open lesson 2_1.
            Assert.Equal("2_1", UI030_NewLession.Inst.CurrentLession);
        }
    }

    [Fact]
    public void AChestGivesItsRewardOnceAndAFireTrapCostsAHeart()
    {
        using (Game game = Camp())
        {
            // The panel reads x100 and the coins end at 5100, so the new game holds 5000 coins
            // before the chest.
            game.Run("tap 923", "wait 2");
            Assert.Equal(5100, GameMain.saveData.Coin);
            Assert.Contains(923u, GameMain.saveData.TreasureTakeRecord);
            Assert.Null(LocalCampStage.Inst.SlimeCharacter.Cell.GetDecorate());
            string shown = game.Run("show UI Root/UI000_Common/GetPanel");
            Assert.Contains("Board/NameLabel: Coins", shown);
            Assert.Contains("Board/AmountLabel: x100", shown);

            // The slime cannot move while the panel is up.
            game.Run("tap 913", "wait 1");
            Assert.Equal("923", LocalCampStage.Inst.SlimeCharacter.Cell.name);
            // Closing the panel first lets the same tap go through, and the trap on 913 then
            // leaves 9 hearts.
            game.Run("call UI000_Common.CloseGetPanel", "tap 913", "wait 1");
            Assert.Equal(9, GameMain.saveData.Hp);

            // Back on the opened chest nothing more is given.
            game.Run("tap 923", "wait 2");
            Assert.Equal(5100, GameMain.saveData.Coin);
        }
    }

    [Fact]
    public void AFullBagBlocksMoving()
    {
        using (Game game = Camp())
        {
            // With the bag at ITEM_PACK_LIMIT the hop to a neighbour is refused and the slime
            // stays on 922.
            FillBag();
            game.Run("tap 921", "wait 1");
            Assert.Equal("922", LocalCampStage.Inst.SlimeCharacter.Cell.name);
            Assert.Contains("The item bag is full.", game.Run("show UI Root/UI000_Common"));
        }
    }

    /// <summary>
    /// Stores the first ItemUnit under keys 900000, 900001 and so on until the pack holds
    /// ITEM_PACK_LIMIT entries, all pointing at one object; Enumerable.First throws if the pack is
    /// empty.
    /// </summary>
    static void FillBag()
    {
        ItemUnit any = System.Linq.Enumerable.First(GameMain.Inst.ItemPack.Values);
        for (uint i = 0; GameMain.Inst.ItemPack.Count < GameMain.ITEM_PACK_LIMIT; i++)
            GameMain.Inst.ItemPack[900000 + i] = any;
    }

    [Fact]
    public void TheClearedStagesPortalMovesOnAndTheNextEntryStartsOnTheDefaultTile()
    {
        // With the newest stage also the last cleared one, the portal on 931 is open.
        using (Game game = Camp(s => { s.NewestStageID = 60001; s.CompleteNewestStageID = 60001; }))
        {
            game.Run("tap 931", "wait 3");
            // Newest and current stage both step to 60002, and the saved tile drops to 0, so the
            // new stage starts on its default tile 1022.
            Assert.Equal(60002, GameMain.saveData.NewestStageID);
            Assert.Equal(60002, GameMain.saveData.CurrentStageID);
            Assert.Equal(0u, GameMain.saveData.LocalCampTileID);
            Assert.Contains("TitleLabel: Green Plains 2", game.Run("show UI Root/UI014_LocalCamp/UpPanel"));
            Assert.Equal("1022", LocalCampStage.Inst.SlimeCharacter.Cell.name);
        }
    }

    [Fact]
    public void TheLastPortalPlaysTheEndingAndTheEndPage()
    {
        using (Game game = Camp(s => { s.NewestStageID = 60007; s.CompleteNewestStageID = 60007; s.CurrentStageID = 60007; }))
        {
            game.Run("tap 1531", "wait 2");
            // The ending's clone exists two seconds after the tap; five seconds later the end page
            // shows and the level limit reads 70.
            Assert.NotNull(GameObject.Find("ED(Clone)"));
            game.Run("wait 5");
            Assert.Contains("UI031_GameEndPage/TitleLabel: The End", game.Run("show"));
            Assert.Equal(70, GameMain.Inst.PLAYER_MONSTER_LEVEL_LIMIT);
        }
    }

    [Fact]
    public void TheWorldMapNamesTheAreasAndOpensAnAreaMap()
    {
        // Newest stage 60006 lies in world 2, so the hub can open that world's map.
        using (Game game = Camp(s => s.NewestStageID = 60006))
        {
            game.Run("call UI014_LocalCamp.Back", "wait 1", "call UI002_Main.WorldMapOpen", "wait 1");
            Assert.Contains("Areas/2/NameLabel: Dark Forest", game.Run("show UI Root/UI005_WorldMap"));

            game.Run("call UI005_WorldMap.AreaClick Areas/1", "wait 1");
            Assert.Contains("Stages/1/60001/NameLabel: Green Plains 1", game.Run("show UI Root/UI006_LocalMap"));

            game.Run("call UI006_LocalMap.Back", "wait 1", "call UI005_WorldMap.Back", "wait 1");
            Assert.True(UI002_Main.Inst.gameObject.activeSelf);
            Assert.False(UI005_WorldMap.Inst.gameObject.activeSelf);

            // The hub's own map opens the second world once it is reached.
            game.Run("call UI002_Main.AreaClick MainPanel/Worlds/2 UpPanel/SetObj UpPanel/SettingBtn", "wait 1");
            Assert.Contains("Stages/2/60006/NameLabel: Dark Forest 1", game.Run("show UI Root/UI006_LocalMap"));
        }
    }

    [Fact]
    public void TheAreaMapAsksBeforeSwitchingStage()
    {
        // 60002 is cleared and 60003 reached but not cleared, so the map shows a clear icon, a new
        // icon and nothing for 60004.
        using (Game game = Camp(s => { s.NewestStageID = 60003; s.CompleteNewestStageID = 60002; s.LocalCampTileID = 921; }))
        {
            game.Run("call UI014_LocalCamp.Back", "wait 1", "call UI002_Main.AreaClick MainPanel/Worlds/1 UpPanel/SetObj UpPanel/SettingBtn", "wait 1");
            string shown = game.Run("show UI Root/UI006_LocalMap");
            Assert.Contains("Stages/1/60002/ClearIcon", shown);
            Assert.Contains("Stages/1/60003/NewIcon", shown);
            Assert.DoesNotContain("60004", shown);

            game.Run("call UI006_LocalMap.LocalAreaClick Stages/1/60003");
            Assert.Contains("Leave Green Plains 1 for Green Plains 3?", game.Run("show UI Root/UI000_Common"));
            game.Run("call UI000_Common.YesClick", "wait 2");
            Assert.Equal(60003, GameMain.saveData.CurrentStageID);
            // The switch starts on 60003's default tile 1122, not on the saved 921.
            Assert.Equal("1122", LocalCampStage.Inst.SlimeCharacter.Cell.name);
        }
    }

    [Fact]
    public void ABattleTileCostsEnergyAndEntersTheBattleAfterTheGoAnimation()
    {
        using (Game game = Camp())
        {
            // Half a second in, energy has gone from 20 to 19 and the battle's camp and tile are
            // recorded, but the battle screen opens only later.
            game.Run("tap 912", "wait 0.5");
            Assert.Equal(19, GameMain.saveData.Energy);
            Assert.Equal(88001u, GameMain.Inst.BattleCampID);
            Assert.Equal(912u, GameMain.Inst.BattleCampTileID);
            Assert.False(UI003_Battle.Inst.gameObject.activeSelf);

            game.Run("wait 1.5");
            Assert.True(UI003_Battle.Inst.gameObject.activeSelf);
        }
    }

    [Fact]
    public void BattleTilesRefuseInTheScriptsOrder()
    {
        // All four checks fail at first; clearing them one at a time shows the order in which they
        // are tested.
        using (Game game = Camp())
        {
            FillBag();
            FillRescueBox();
            // Energy counted from now does not come back during the test.
            GameMain.saveData.EnergyLessPointTime = DateTime.Now.Ticks;
            GameMain.saveData.Energy = 0;
            GameMain.saveData.Hp = 0;
            Assert.Contains("Your bag is full.", Refusal(game, "912"));
            GameMain.Inst.ItemPack.Clear();
            Assert.Contains("The rescue box is full", Refusal(game, "912"));
            GameMain.Inst.CatchPack.Clear();
            Assert.Contains("Not enough energy.", Refusal(game, "912"));
            GameMain.saveData.Energy = 2;
            Assert.Contains("No hearts left", Refusal(game, "912"));

            // A boss needs 3.
            GameMain.saveData.Hp = 10;
            // The chest hop comes first and its panel is closed, since the panel blocks taps; 914
            // is then tapped from the chest tile.
            game.Run("tap 923", "wait 2", "call UI000_Common.CloseGetPanel");
            Assert.Contains("a boss battle needs 3", Refusal(game, "914"));
            Assert.Equal(2, GameMain.saveData.Energy);
        }
    }

    /// <summary>
    /// Reads the confirm dialog half a second after the tap, confirms it so the next refusal starts
    /// without a dialog, and checks that no battle opened.
    /// </summary>
    static string Refusal(Game game, string tile)
    {
        string shown = game.Run("tap " + tile, "wait 0.5", "show UI Root/UI000_Common/ConfirmDialog");
        game.Run("call UI000_Common.ConfirmClick");
        Assert.False(UI003_Battle.Inst.gameObject.activeSelf);
        return shown;
    }

    /// <summary>
    /// Same filling as FillBag, for CatchPack up to PLAYER_CATCH_LIMIT; the box must not be empty.
    /// </summary>
    static void FillRescueBox()
    {
        PlayerBaseUnit any = System.Linq.Enumerable.First(GameMain.Inst.CatchPack.Values);
        for (uint i = 0; GameMain.Inst.CatchPack.Count < GameMain.PLAYER_CATCH_LIMIT; i++)
            GameMain.Inst.CatchPack[900000 + i] = any;
    }

    [Fact]
    public void AWonTileIsWalkedOnWhileItCoolsDownAndItsMonsterComesBackAfter()
    {
        // 600000000 ticks of 100 ns are 60 seconds, so the cooldown ends a minute from now.
        long later = DateTime.Now.Ticks + 600000000L;
        // The win list and cooldown list are filled side by side, so index 0 of both is tile 912.
        using (Game game = Camp(s => { s.CurrentStageID = 60001; s.GeneralLevelWinID.Add(912); s.GeneralLevelColdDownTime.Add(later); }))
        {
            // While cooling down the won tile shows no monster, and walking onto it leaves energy
            // at 20.
            Assert.Null(GameObject.Find("912").GetComponent<HexCellLocal>().GetDecorate());
            game.Run("tap 912", "wait 1");
            Assert.Equal(912u, GameMain.saveData.LocalCampTileID);
            Assert.Equal(20, GameMain.saveData.Energy);

            // Cooled down: back once the slime has left the tile.
            GameMain.saveData.GeneralLevelColdDownTime[0] = 0;
            // The monster returns only once the slime hops off to 922, and the tile's win entry is
            // removed.
            game.Run("tap 922", "wait 1");
            Assert.NotNull(GameObject.Find("912").GetComponent<HexCellLocal>().GetDecorate());
            Assert.Empty(GameMain.saveData.GeneralLevelWinID);
        }
    }

    [Fact]
    public void ATeleportMarkIsSavedListedJumpedToAndRemoved()
    {
        using (Game game = Camp(s => { s.CurrentStageID = 60001; }))
        {
            // On a trap no mark can be set.
            game.Run("tap 913", "wait 1", "call UI014_LocalCamp.OpenSetTeleportMark");
            Assert.Contains("can't be set on a trap", game.Run("show UI Root/UI000_Common"));
            // After the refusal the slime hops to the chest on 923 and its panel is closed, so the
            // mark is set off the trap.
            game.Run("call UI000_Common.ConfirmClick", "tap 923", "wait 2", "call UI000_Common.CloseGetPanel");

            game.Run("call UI014_LocalCamp.OpenSetTeleportMark", "call UIInput.set_value Chest", "call UI021_TeleportMark.SaveMark", "call UI000_Common.ConfirmClick");
            // The three mark arrays stay parallel: stage, tile and text share one index.
            Assert.Equal(new ushort[] { 60001 }, GameMain.saveData.MapMarkSrageID);
            Assert.Equal(new uint[] { 923 }, GameMain.saveData.MapMarkTileID);
            Assert.Equal(new[] { "Chest" }, GameMain.saveData.MapMarkDescript);
            game.Run("call UI014_LocalCamp.OpenSetTeleportMark");
            // A second mark on the same tile is refused with the existing text; the expected
            // string holds a literal backslash followed by n.
            Assert.Contains("already has a teleport mark:\\nChest", game.Run("show UI Root/UI000_Common"));
            game.Run("call UI000_Common.ConfirmClick");

            // The altar lists it; a jump costs 2 gold.
            game.Run("tap 924", "wait 1");
            Assert.Contains("Grid/0/DesLabel: Chest", game.Run("show UI Root/UI022_TeleportList"));
            game.Run("call UI022_TeleportList.GotoMapMark \"BoardLists/Scroll View/Grid/0\"", "wait 2");
            Assert.Equal("923", LocalCampStage.Inst.SlimeCharacter.Cell.name);
            // Gold 28 after a 2-gold jump means 30 before it.
            Assert.Equal(28, GameMain.saveData.Gold);

            game.Run("tap 924", "wait 1", "call UI022_TeleportList.RemoveTeleportMark \"BoardLists/Scroll View/Grid/0\"");
            Assert.Empty(GameMain.saveData.MapMarkTileID);
            Assert.Empty(GameMain.saveData.MapMarkDescript);
        }
    }

    [Fact]
    public void TheRewardCreatureOffersAnAdAndRewardsOnlyAFinishedOne()
    {
        // The energy timers are set to now so energy does not refill during the test; AdMoveCount
        // 100 in the save reads 0 after entry.
        using (Game game = Camp(s => { s.CurrentStageID = 60001; s.AdMoveCount = 100; s.Coin = 0; s.Gold = 0; s.Energy = 1; s.EnergyLessPointTime = s.EnergyOffLineTime = DateTime.Now.Ticks; }))
        {
            Assert.Equal(0, GameMain.saveData.AdMoveCount);
            game.Run("tap RewardPlane");
            // Unity's == treats a destroyed object as null, which Assert.Null would not.
            Assert.True(LocalCampStage.Inst.RewardFlyObj == null);
            game.Run("call UI000_Common.RewardViewClick");
            Assert.Contains("No video is available now.", game.Run("show UI Root/UI000_Common"));
            Assert.Equal(new[] { 0, 0, 1 }, new[] { GameMain.saveData.Coin, GameMain.saveData.Gold, GameMain.saveData.Energy });
            Assert.False(GameMain.saveData.UseAdBuff);
            game.Run("call UI000_Common.ConfirmClick");

            // A finished ad grants what AdRewardPlayEnd gives for the creature's type.
            int type = LocalCampStage.Inst.RewardType;
            // Readies one ad, then calls ViewADs directly rather than through a tap.
            UnityEngine.Advertisements.Advertisement.MakeNextAdReady();
            LocalCampStage.Inst.ViewADs();
            Assert.Equal(type == 0 ? 20 : 1, GameMain.saveData.Energy);
            Assert.Equal(type == 1, GameMain.saveData.UseAdBuff);
            Assert.Equal(type == 2 ? 30000 : 0, GameMain.saveData.Coin);
            Assert.Equal(type == 3 ? 15 : 0, GameMain.saveData.Gold);
        }
    }
}
