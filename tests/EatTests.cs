/*
 * Drives the feeding screen of a continued game through text commands and direct calls, checking
 * costs, rewards and random outcomes against GameMain.saveData and GameMain.Inst. OpenEat marks
 * lessons done, applies each test's save edit, optionally replaces talent rows from JSON, then
 * opens the screen. Times are DateTime ticks, and random rolls are pinned by seeding
 * UnityEngine.Random with a seed SeedWhere finds. The tests cover the treasure rock, tapping the
 * slime, eating items and rescued monsters into the element gauge, generating a monster from it,
 * and the level-up panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataTableDefine;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class EatTests
{
    /// <summary>
    /// DateTime ticks are 100 ns, so 10000000 of them make one second.
    /// </summary>
    const long SECOND = 10000000L;

    /// <summary>The hub of a continued game with its save changed by edit, then the eat screen.</summary>
    static Game OpenEat(Action<PlayerSaveData> edit, string talents = null)
    {
        Game game = new Game();
        game.Enter();
        game = game.Restart();
        game.EditSave(s =>
        {
            s.NewTeachIsOvered_1 = true;
            s.NewTeachIsOvered_7 = true;
            s.NewTeachIsOvered_7_1 = true;
            s.NewTeachIsOvered_7_2 = true;
            edit(s);
        });
        game = game.Restart();
        game.Enter();
        if (talents != null)
            DataTableManager.Instance.LoadIntoTable(EnumDataTables.TalentData, talents);
        game.Run("call UI002_Main.EatOpen", "wait 1");
        return game;
    }

    static void AddItem(PlayerSaveData s, uint uid, uint id, byte amount)
    {
        // Concat and ToArray rebuild the save array with one more entry; Amount is a byte, so at
        // most 255.
        s.ItemAB = s.ItemAB.Concat(new[] { new ItemAbility { Uid = uid, ID = id, Amount = amount } }).ToArray();
    }

    static void AddCatch(PlayerSaveData s, uint uid, uint id)
    {
        // The ability is built from the monster table row, then its UID is replaced so tests can
        // address it by a known key such as 900.
        PlayerAbility ab = PlayerAbility.PlayerABGenarator(DataTableManager.GetMonsterData(id), true);
        ab.UID = uid;
        s.CatchPlayerAB = s.CatchPlayerAB.Concat(new[] { ab }).ToArray();
    }

    /// <summary>A seed whose first roll of Random.Range(min, max) passes ok, for the roll the next call makes.</summary>
    static int SeedWhere(int min, int max, Func<int, bool> ok)
    {
        int seed = 0;
        while (!ok(new System.Random(seed).Next(min, max)))
            seed++;
        return seed;
    }

    /// <summary>
    /// Only the message label of the confirm dialog, so refusal texts are matched without the rest
    /// of the screen.
    /// </summary>
    static string Dialog(Game game)
    {
        return game.Run("show UI Root/UI000_Common/ConfirmDialog/Board/MsgLabel");
    }

    [Fact]
    public void OpenShowsTheGaugeCostRockAndWalkingSlimeAndTheLessons()
    {
        // The finish is an hour away; the timer is matched only up to 00:59:5, since a few seconds
        // may pass before the show.
        long finish = DateTime.Now.Ticks + 3600 * SECOND;
        using (Game game = OpenEat(s =>
            {
                // Lesson 7 is reopened so it is the lesson showing, and level 3 makes the shown
                // generation cost 300.
                s.NewTeachIsOvered_7 = false;
                s.Level = 3;
                s.EatMonElement = 40;
                s.SlimeType = 9;
                s.SlimeTreasureFinishTime = finish;
            }))
        {
            string shown = game.Run("show UI Root/UI012_EatMain");
            Assert.Contains("UpPanel/TitleLabel: Feed", shown);
            Assert.Contains("UnderPanel/MonElementLabel: 40 / 100", shown);
            Assert.Contains("UnderPanel/EatCoinLabel: 300", shown);
            Assert.Contains("UnderPanel/SlimeEvoAttri: [icons_attributes_body_01]", shown);
            Assert.Contains("rackObj/rockTime: 00:59:5", shown);
            Assert.Equal("7", UI030_NewLession.Inst.CurrentLession);

            // The slime appears on the first point and walks on to the others.
            Transform points = GameObject.Find("SlimeMovePoints").transform;
            // The slime is found by its clone name and must sit on the first move point right
            // after opening.
            GameObject slime = GameObject.Find("monster_000(Clone)");
            Assert.Equal(points.GetChild(0).position, slime.transform.position);
            game.Run("call UI030_NewLession.Close");
            bool walked = false;
            for (int i = 0; i < 20 && !walked; i++)
            {
                game.Run("wait 1");
                walked = slime.transform.position != points.GetChild(0).position;
            }
            Assert.True(walked);
        }

        // With lesson 7 done, a full gauge opens 7_2.
        using (Game game = OpenEat(s => { s.NewTeachIsOvered_7_2 = false; s.EatMonElement = 100; }))
            Assert.Equal("7_2", UI030_NewLession.Inst.CurrentLession);
    }

    [Fact]
    public void SlimeTapPaysCoinsShortensTheRockAndCracksIt()
    {
        long now = DateTime.Now.Ticks;
        // Each talent's Percents holds one value per level, and level 1 takes the second: 50 % for
        // talent 6, 4 coins for talent 7 and 255 for talent 8.
        string talents = "[{\"ID\": 6, \"Percents\": \"0,50\"}, {\"ID\": 7, \"Percents\": \"0,4\"}, {\"ID\": 8, \"Percents\": \"0,255\"}]";
        using (Game game = OpenEat(s =>
            {
                s.Level = 10;
                s.Coin = 100;
                s.Gold = 0;
                // TalentLevel is indexed by talent ID, so indices 6, 7 and 8 are at level 1.
                s.TalentLevel = new List<byte> { 0, 0, 0, 0, 0, 0, 1, 1, 1 };
                // Half a second before the 75 % break point.
                s.SlimeTreasureStartTime = now - 100 * SECOND;
                s.SlimeTreasureFinishTime = now + 300 * SECOND;
                // The 1.5 s cut moves the finish from now + 300 s to now + 298.5 s, before the
                // first break time of now + 299.5 s, and the rock then shows rock_04.
                s.SlimeTreasureBrokeTime = new List<long> { now + 299 * SECOND + SECOND / 2, now + 200 * SECOND, now + 100 * SECOND };
            }, talents))
        {
            long before = GameMain.saveData.SlimeTreasureFinishTime;
            // The gold roll misses: coins only, 1 + talent 4 + level 10 / 5.
            UnityEngine.Random.InitState(SeedWhere(1, 10001, r => r > 260));
            string shown = game.Run("call UI012_EatMain.SlimeAttackClick", "wait 1", "show UI Root/UI012_EatMain");
            // 100 coins plus 7 give 107, and the missed roll leaves gold at 0.
            Assert.Equal(107, GameMain.saveData.Coin);
            Assert.Equal(0, GameMain.saveData.Gold);
            // 1 s plus talent 6's 50 %.
            Assert.Equal(before - 15 * SECOND / 10, GameMain.saveData.SlimeTreasureFinishTime);
            Assert.Contains("rackObj/rockBg: [rock_04]", shown);
            Assert.Contains("UpPanel/CoinLabel: 107", shown);

            // The gold roll hits: out of 10000, base 5 plus talent 8's 255.
            UnityEngine.Random.InitState(SeedWhere(1, 10001, r => r <= 260));
            game.Run("call UI012_EatMain.SlimeAttackClick", "wait 1");
            // The second tap adds the same 7 coins, making 114, and one gold.
            Assert.Equal(114, GameMain.saveData.Coin);
            Assert.Equal(1, GameMain.saveData.Gold);
        }
    }

    [Fact]
    public void ReadyRockGivesEightItemsOfItsRarityAndClosingRollsTheNext()
    {
        // A finish of 1 tick is long past, so the rock is ready; the test expects items of
        // IData.Rare 3 for a saved rarity of 2.
        using (Game game = OpenEat(s => { s.SlimeTreasureFinishTime = 1; s.SlimeTreasureRare = 2; }))
        {
            int before = GameMain.Inst.ItemPack.Values.Sum(i => i.Amount);
            string shown = game.Run("call UI012_EatMain.OpenTreasure", "show UI Root/UI000_Common/SlimeGetItems");
            Assert.Equal(8, shown.Split('\n').Count(l => l.Contains("/NameLabel: ")));
            Assert.Equal(before + 8, GameMain.Inst.ItemPack.Values.Sum(i => i.Amount));
            Assert.All(GameMain.Inst.ItemPack.Values.Where(i => i.ID >= 53000), i => Assert.Equal(3, i.IData.Rare));

            long now = DateTime.Now.Ticks;
            game.Run("call UI000_Common.CloseSlimeGetItems");
            PlayerSaveData save = GameMain.saveData;
            // Closing rolls a new rarity whose wait comes from TreasureWaitTime; the start falls
            // within a minute of closing, and the breaks sit at a quarter, half and three quarters
            // of the wait, so a 400 s wait breaks at start + 100, 200 and 300 s.
            long wait = GameMain.TreasureWaitTime[save.SlimeTreasureRare];
            long start = save.SlimeTreasureStartTime;
            Assert.InRange(start, now, now + 60 * SECOND);
            Assert.Equal(start + wait, save.SlimeTreasureFinishTime);
            Assert.Equal(new List<long> { start + wait / 4, start + wait / 2, start + wait * 3 / 4 }, save.SlimeTreasureBrokeTime);
            Assert.Contains("rockTreasure: [TreasR" + save.SlimeTreasureRare + "]", game.Run("show UI Root/UI012_EatMain/rackObj"));
        }

        // A full bag refuses and the rock stays ready.
        using (Game game = OpenEat(s =>
            {
                s.SlimeTreasureFinishTime = 1;
                // ITEM_PACK_LIMIT items with distinct UIDs from 1000 up fill the bag before entry.
                for (uint i = 0; i < GameMain.ITEM_PACK_LIMIT; i++)
                    AddItem(s, 1000 + i, 53000, 1);
            }))
        {
            int before = GameMain.Inst.ItemPack.Count;
            game.Run("call UI012_EatMain.OpenTreasure");
            Assert.Contains("The item bag is full.", Dialog(game));
            Assert.Equal(before, GameMain.Inst.ItemPack.Count);
            // The finish time is still 1, so the rock stays ready for a later try.
            Assert.Equal(1, GameMain.saveData.SlimeTreasureFinishTime);
        }
    }

    [Fact]
    public void EatingPickedMaterialsGivesExpElementAndTraitAndOpensTheLevelUp()
    {
        // Talent 2 at level 1 adds 10 % to eaten exp: the 630 picked shows as 693 once eaten.
        string talents = "[{\"ID\": 2, \"Percents\": \"0,10\"}]";
        using (Game game = OpenEat(s =>
            {
                s.EatMonElement = 20;
                s.TalentLevel = new List<byte> { 0, 0, 1, 0, 0, 0, 0, 0, 0 };
                // UID 900 holds two of 53009, and UID 901 holds one of 53000.
                AddItem(s, 900, 53009, 2);
                AddItem(s, 901, 53000, 1);
            }, talents))
        {
            game.Run("call UI012_EatMain.MaterialOpen", "wait 0.5");
            // Two of the apples and the jelly; a third apple and a sixth pick are refused.
            string shown = game.Run("call UI013_EatMaterialEdit.ItemClick Bag/Grid/900", "call UI013_EatMaterialEdit.ItemClick Bag/Grid/900",
                "call UI013_EatMaterialEdit.ItemClick Bag/Grid/900", "call UI013_EatMaterialEdit.ItemClick Bag/Grid/901",
                "show UI Root/UI013_EatMaterialEdit");
            Assert.Contains("Bag/Grid/900/AmountLabel: x0", shown);
            Assert.Contains("UnderObj/ExpLabel: EXP + 630", shown);
            Assert.DoesNotContain("Select/3/NameLabel: Golden", shown);

            // Confirming removes both stacks and records each eaten unit in pick order.
            game.Run("call UI013_EatMaterialEdit.ConfirmClick");
            PlayerSaveData save = GameMain.saveData;
            Assert.Null(ItemManager.Inst.GetItem(900));
            Assert.Null(ItemManager.Inst.GetItem(901));
            Assert.Equal(new List<uint> { 53009, 53009, 53000 }, save.EattedItems);
            // 20 + 50 + 50 + 10 is capped at 100, which crossed 50 and rolled a trait.
            Assert.Equal(100, save.EatMonElement);
            Assert.NotEqual(0, save.SlimeType);
            Assert.Contains("ExpPlusValue: + 693", game.Run("show UI Root/UI012_EatMain"));
            // 693 exp lifts the level above 1, and the level-up panel shows a second later.
            Assert.True(save.Level > 1);

            game.Run("wait 1");
            Assert.Contains("Board/TitleLabel: Level up!", game.Run("show UI Root/UI028_LevelUpPanel"));
        }

        // A goblin fang has no model of its own: the stand-in model is eaten.
        using (Game game = OpenEat(s => AddItem(s, 900, 53200, 1)))
        {
            // The whole log of the eat and its four-second animation is searched for an exception.
            string log = game.Run("call UI012_EatMain.MaterialOpen", "wait 0.5", "call UI013_EatMaterialEdit.ItemClick Bag/Grid/900",
                "call UI013_EatMaterialEdit.ConfirmClick", "wait 4");
            Assert.DoesNotContain("Exception", log);
        }
    }

    [Fact]
    public void AbsorbingARescuedMonsterDropsGivesExpAndMayCaptureIt()
    {
        // Talent 4 lifts the capture chance past any roll.
        string talents = "[{\"ID\": 4, \"Percents\": \"0,100\"}, {\"ID\": 5, \"Percents\": \"0,50\"}]";
        using (Game game = OpenEat(s =>
            {
                // Talents 4 and 5 are at level 1, and monster 10306 is rescued under UID 900.
                s.EatMonElement = 97;
                s.TalentLevel = new List<byte> { 0, 0, 0, 0, 1, 1, 0, 0, 0 };
                AddCatch(s, 900, 10306);
            }, talents))
        {
            uint exp = GameMain.saveData.Exp;
            int items = GameMain.Inst.ItemPack.Values.Sum(i => i.Amount);
            string shown = game.Run("call UI012_EatMain.MonsterOpen", "wait 0.5",
                "tap UI Root/UI000_Common/MonPanel/Item/Scroll View/Grid/10306", "call MonItemManager.ItemClick",
                "show UI Root/UI000_Common/MonPanel");
            // The rescued monster is listed at Lv 1, with a glow frame on the selected cell.
            Assert.Contains("Grid/10306/Lv: Lv 1", shown);
            Assert.Contains("Grid/10306/GlowFrame: [bg_43_glow]", shown);

            // The details and back.
            shown = game.Run("call UI018_EatCatchMon.DetailClick", "wait 1", "show UI Root/UI009_MemberDetials /UpPanel/TitleLabel");
            Assert.Contains("Jelly Spearman", shown);
            game.Run("call UI009_MemberDetials.Back", "wait 0.5");

            game.Run("call UI018_EatCatchMon.EatClick");
            Assert.False(GameMain.Inst.CatchPack.ContainsKey(900));
            // Its exp (40) plus talent 5's half; rarity 2 gives 10 element, capped at 100.
            Assert.Contains("ExpPlusValue: + 60", game.Run("show UI Root/UI012_EatMain"));
            Assert.Equal(100, GameMain.saveData.EatMonElement);
            // Drops may add items, and the test requires that none are lost.
            Assert.True(GameMain.Inst.ItemPack.Values.Sum(i => i.Amount) >= items);

            // Captured: a new monster, shown after the evolution; the trait and gauge reset.
            Assert.True(GameMain.Inst.PlayerPack.ContainsKey(10306));
            game.Run("wait 8");
            Assert.Contains("TitleLabel: Jelly Spearman", game.Run("show UI Root/UI009_MemberDetials /UpPanel"));
            Assert.Equal(0, GameMain.saveData.EatMonElement);
        }
    }

    [Fact]
    public void CaptureRaisesAnOwnedSpeciesAndAMissedRollStillUsesTheMonsterUp()
    {
        string talents = "[{\"ID\": 4, \"Percents\": \"0,100\"}]";
        using (Game game = OpenEat(s =>
            {
                s.TalentLevel = new List<byte> { 0, 0, 0, 0, 1, 0, 0, 0, 0 };
                AddCatch(s, 900, 10002);
            }, talents))
        {
            // Species 10002 is already owned, so a capture adds a plus to it rather than a new
            // entry.
            PlayerBaseUnit owned = GameMain.Inst.PlayerPack[10002];
            int count = GameMain.Inst.PlayerPack.Count;
            UI012_EatMain.Inst.ToRetrive(GameMain.Inst.CatchPack[900]);
            game.Run("wait 8");
            Assert.Equal(1, owned.Ability.EvoCount);
            Assert.Equal(count, GameMain.Inst.PlayerPack.Count);
            // The details show the owned monster with its plus.
            Assert.Contains("IncLabel: 1", game.Run("show UI Root/UI009_MemberDetials /RightInfo"));
        }

        // Without talent, rarity 2 captures on a roll of 10 - 4 = 6 or less. A model that can't be
        // loaded is eaten as the stand-in model.
        using (Game game = OpenEat(s => AddCatch(s, 900, 10042)))
        {
            int count = GameMain.Inst.PlayerPack.Count;
            // The table row is changed after entry, so the eat that follows looks up the new model
            // name.
            DataTableManager.GetMonsterData(10042).Model = "monster_none";
            // A roll of 7 is one above the capture limit of 6, so the capture misses, yet the
            // monster still leaves the rescue box and no new one is added.
            UnityEngine.Random.InitState(SeedWhere(1, 101, r => r == 7));
            UI012_EatMain.Inst.ToRetrive(GameMain.Inst.CatchPack[900]);
            Assert.DoesNotContain("Exception", game.Run("wait 4"));
            Assert.False(GameMain.Inst.CatchPack.ContainsKey(900));
            Assert.Equal(count, GameMain.Inst.PlayerPack.Count);
            Assert.True(UI012_EatMain.Inst.gameObject.activeSelf);
        }
    }

    [Fact]
    public void GenerationMakesAMonsterFromTheTraitAndPaysTheCost()
    {
        using (Game game = OpenEat(s => { s.EatMonElement = 100; s.SlimeType = 12; s.Level = 2; s.Coin = 1000; s.TalentLevel[1] = 5; }))
        {
            // Talent 1 at Lv 5 takes 20% off the 200 coins; that cost is shown and paid.
            Assert.Contains("EatCoinLabel: 160", game.Run("show UI Root/UI012_EatMain/UnderPanel"));
            int count = GameMain.Inst.PlayerPack.Count;
            int plus = GameMain.Inst.PlayerPack.Values.Sum(p => (int)p.Ability.EvoCount);
            game.Run("call UI012_EatMain.ToGeneration");
            // A road monster (the trait) is new, or an owned one gains a plus.
            Assert.Equal(1, GameMain.Inst.PlayerPack.Count - count + GameMain.Inst.PlayerPack.Values.Sum(p => (int)p.Ability.EvoCount) - plus);
            // 1000 coins less the 160 shown leaves 840.
            Assert.Equal(840, GameMain.saveData.Coin);
            Assert.Equal(0, GameMain.saveData.EatMonElement);
            Assert.Equal(0, GameMain.saveData.SlimeType);
            Assert.Empty(GameMain.saveData.EattedItems);

            game.Run("wait 5");
            Assert.False(UI012_EatMain.Inst.gameObject.activeSelf);
            Assert.True(UI009_MemberDetials.Inst.gameObject.activeSelf);
        }
    }

    [Fact]
    public void GenerationRefusesAShortGaugeShortCoinsAndAFullPack()
    {
        // Gauge 60 is 40 short of 100, and at level 3 the cost is 300, one coin more than held.
        using (Game game = OpenEat(s => { s.EatMonElement = 60; s.Level = 3; s.Coin = 299; }))
        {
            game.Run("call UI012_EatMain.ToGeneration");
            Assert.Contains("Not enough element: 40 more needed.", Dialog(game));

            GameMain.saveData.EatMonElement = 100;
            game.Run("call UI000_Common.ConfirmClick", "call UI012_EatMain.ToGeneration");
            Assert.Contains("Not enough coins.", Dialog(game));

            GameMain.saveData.Coin = 300;
            // Add stores monster 10002 under keys from 20000 up until PLAYER_PACK_LIMIT; Add
            // throws if a key already exists.
            for (uint i = 0; GameMain.Inst.PlayerPack.Count < GameMain.PLAYER_PACK_LIMIT; i++)
                GameMain.Inst.PlayerPack.Add(20000 + i, GameMain.Inst.PlayerPack[10002]);
            game.Run("call UI000_Common.ConfirmClick", "call UI012_EatMain.ToGeneration");
            Assert.Contains("The monster pack is full.", Dialog(game));
            Assert.Equal(300, GameMain.saveData.Coin);
            Assert.Equal(100, GameMain.saveData.EatMonElement);
        }
    }

    [Fact]
    public void LevelUpPanelGrantsItsRewardsAndTheAdDoublesTheGold()
    {
        // The same level-up runs twice, once with no ad ready and once with one.
        foreach (bool adReady in new[] { false, true })
        {
            using (Game game = OpenEat(s =>
                {
                    s.Coin = 0;
                    s.Gold = 0;
                    s.Hp = 3;
                    s.Energy = 1;
                    // One apple gives enough exp for the level-up panel to show after a second.
                    AddItem(s, 900, 53009, 1);
                }))
            {
                game.Run("call UI012_EatMain.MaterialOpen", "wait 0.5", "call UI013_EatMaterialEdit.ItemClick Bag/Grid/900",
                    "call UI013_EatMaterialEdit.ConfirmClick", "wait 1");
                int level = GameMain.saveData.Level;
                // The panel's coin reward is 500 per level, so 1000 at level 2.
                Assert.Contains("Board/CoinLabel: " + level * 500, game.Run("show UI Root/UI028_LevelUpPanel"));

                if (adReady)
                    Advertisement.MakeNextAdReady();
                game.Run("call UI028_LevelUpPanel.ViewAds");
                if (adReady)
                    Assert.Contains("Board/GoldLabel: 20", game.Run("show UI Root/UI028_LevelUpPanel"));
                else
                    Assert.Contains("No video is available now.", Dialog(game));

                game.Run("call UI000_Common.ConfirmClick", "call UI028_LevelUpPanel.ConformClick", "wait 1");
                PlayerSaveData save = GameMain.saveData;
                Assert.Equal(level * 500, save.Coin);
                Assert.Equal(adReady ? 20 : 10, save.Gold);
                // Accepting refills hearts to 10 and energy to EnergyLimitValue, and hides the
                // panel.
                Assert.Equal(10, save.Hp);
                Assert.Equal(save.EnergyLimitValue, save.Energy);
                Assert.False(UI028_LevelUpPanel.Inst.gameObject.activeSelf);
            }
        }
    }

    [Fact]
    public void BackReturnsToTheHub()
    {
        using (Game game = OpenEat(s => { }))
        {
            game.Run("call UI012_EatMain.Back", "wait 1");
            Assert.False(UI012_EatMain.Inst.gameObject.activeSelf);
            Assert.True(UI002_Main.Inst.gameObject.activeSelf);
        }
    }
}
