using System;
using UnityEngine;
using Xunit;

public class CampTests
{
    /// <summary>A new game in the first camp with lesson 1_1 closed, on a save changed by edit.</summary>
    static Game Camp(Action<PlayerSaveData> edit = null)
    {
        Game game = new Game();
        game.Enter();
        if (edit != null)
        {
            game = game.Restart();
            game.EditSave(edit);
            game = game.Restart();
            game.Enter();
        }
        game.Run("call UI030_NewLession.Close");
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
}
