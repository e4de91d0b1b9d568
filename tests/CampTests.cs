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
        ushort stage = GameMain.saveData.CurrentStageID;
        uint world = DataTableManager.GetStageData(stage).WorldID;
        game.Run("call UI002_Main.WorldMapOpen", "wait 1", "call UI005_WorldMap.AreaClick Areas/" + world, "wait 1",
            "call UI006_LocalMap.LocalAreaClick Stages/" + world + "/" + stage, "wait 2");
        return game;
    }

    static Vector3 SlimeAt()
    {
        return LocalCampStage.Inst.SlimeUint.transform.position;
    }

    [Fact]
    public void TappingANeighbourHopsTheSlimeThereAndSavesTheTile()
    {
        using (Game game = Camp())
        {
            // The slime starts on the 23rd tile; 935 is no neighbour of it and is ignored.
            Assert.Equal("922", LocalCampStage.Inst.SlimeUint.Cell.name);
            game.Run("tap 935", "wait 1");
            Assert.Equal("922", LocalCampStage.Inst.SlimeUint.Cell.name);

            game.Run("tap 921", "wait 1");
            Vector3 tile = GameObject.Find("921").transform.position;
            Assert.Equal(new Vector3(tile.x, 0.7f, tile.z), SlimeAt());
            Assert.Equal(921u, GameMain.saveData.LocalCampTileID);
            Assert.Equal(1, GameMain.saveData.AdMoveCount);
            // Tiles 920-922 open lesson 2_1.
            Assert.Equal("2_1", UI030_NewLession.Inst.CurrentLession);
        }
    }

    [Fact]
    public void HexCoordinatesInvertTheCampLayout()
    {
        for (int z = 0; z < 6; z++)
        {
            for (int x = 0; x < 9; x++)
            {
                Vector3 pos = new Vector3((x + z * 0.5f - z / 2) * 1.7320508f, 0, z * 1.5f);
                HexCoordinates c = HexCoordinates.FromPosition(pos + new Vector3(0.3f, 0, -0.3f));
                Assert.Equal(HexCoordinates.FromOffsetCoordinates(x, z), c);
                Assert.Equal(-c.X - c.Z, c.Y);
                // ClickTile's index of the cell.
                Assert.Equal(x + z * 9, c.X + c.Z * 9 + c.Z / 2);
            }
        }
    }

    [Fact]
    public void AChestGivesItsRewardOnceAndAFireTrapCostsAHeart()
    {
        using (Game game = Camp())
        {
            game.Run("tap 923", "wait 2");
            Assert.Equal(5100, GameMain.saveData.Coin);
            Assert.Contains(923u, GameMain.saveData.TreasureTakeRecord);
            Assert.Null(LocalCampStage.Inst.SlimeUint.Cell.GetDecorate());
            string shown = game.Run("show UI Root/UI000_Common/GetPanel");
            Assert.Contains("Board/NameLabel: Coins", shown);
            Assert.Contains("Board/AmountLabel: x100", shown);

            // The slime cannot move while the panel is up.
            game.Run("tap 913", "wait 1");
            Assert.Equal("923", LocalCampStage.Inst.SlimeUint.Cell.name);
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
            FillBag();
            game.Run("tap 921", "wait 1");
            Assert.Equal("922", LocalCampStage.Inst.SlimeUint.Cell.name);
            Assert.Contains("the slime can't move", game.Run("show UI Root/UI000_Common"));
        }
    }

    static void FillBag()
    {
        ItemUnit any = System.Linq.Enumerable.First(GameMain.Inst.ItemPack.Values);
        for (uint i = 0; GameMain.Inst.ItemPack.Count < GameMain.ITEM_PACK_LIMIT; i++)
            GameMain.Inst.ItemPack[900000 + i] = any;
    }

    [Fact]
    public void TheClearedStagesPortalMovesOnAndTheNextEntryStartsOnTheDefaultTile()
    {
        using (Game game = Camp(s => { s.NewestStageID = 60001; s.CompleteNewestStageID = 60001; }))
        {
            game.Run("tap 931", "wait 3");
            Assert.Equal(60002, GameMain.saveData.NewestStageID);
            Assert.Equal(60002, GameMain.saveData.CurrentStageID);
            Assert.Equal(0u, GameMain.saveData.LocalCampTileID);
            Assert.Contains("TitleLabel: Green Plains 2", game.Run("show UI Root/UI014_LocalCamp/UpPanel"));
            Assert.Equal("1022", LocalCampStage.Inst.SlimeUint.Cell.name);
        }
    }

    [Fact]
    public void TheLastPortalPlaysTheEndingAndTheEndPage()
    {
        using (Game game = Camp(s => { s.NewestStageID = 60007; s.CompleteNewestStageID = 60007; s.CurrentStageID = 60007; }))
        {
            game.Run("tap 1531", "wait 2");
            Assert.NotNull(GameObject.Find("ED(Clone)"));
            game.Run("wait 5");
            Assert.Contains("UI031_GameEndPage/TitleLabel: The End", game.Run("show"));
            Assert.Equal(70, GameMain.Inst.PLAYER_MONSTER_LEVEL_LIMIT);
        }
    }
}
