/*
 * Checks the first boot and the lobby by driving the game through Game's command host: the starter
 * save, offline energy catch-up, the hub toggles and language, the buff icons, when the save is
 * written, and the store roll. Most tests start from NewGame or Continue. Continue edits save.json
 * between two restarts, so the next boot loads the edited values. The tests then assert on
 * GameMain.saveData, the GameMain.Inst packs and the text that the show command prints. Times are
 * built from DateTime.Now ticks, and seconds pass during a run, so time labels are matched by
 * prefix.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataTableDefine;
using UnityEngine;
using Xunit;

public class LobbyTests
{
    /// <summary>
    /// One minute in DateTime ticks: 60 seconds × 10,000,000 ticks of 100 ns each.
    /// </summary>
    const long MINUTE = 600000000L;

    /// <summary>
    /// Boots on a fresh save folder and taps through the login, so the lobby and a new player's
    /// save exist when it returns.
    /// </summary>
    static Game NewGame()
    {
        Game game = new Game();
        game.Enter();
        return game;
    }

    /// <summary>The login screen again after a new game, on its save changed by edit.</summary>
    static Game Continue(Action<PlayerSaveData> edit)
    {
        // Restarting first puts the game back on the login screen. The second restart then quits
        // from there, where quitting writes no save (as the quit test checks), so the edited file
        // is what the next boot loads.
        Game game = NewGame().Restart();
        game.EditSave(edit);
        return game.Restart();
    }

    [Fact]
    public void NewGameMakesTheStarterProfileAndOpensTheFirstLesson()
    {
        using (Game game = NewGame())
        {
            PlayerSaveData save = GameMain.saveData;
            Assert.Equal("GuestPlayer", save.PlayerName);
            Assert.Equal(7, GameMain.Inst.NaturePack.Count);
            Assert.Equal(new List<uint> { 10002, 10003, 10005, 10004, 0 }, GameMain.Inst.Partys[0]);
            Assert.Equal(4, GameMain.Inst.CatchPack.Count);
            Assert.Equal(5, GameMain.Inst.ItemPack.Values.First(i => i.ID == 50022).Amount);
            // Compared as one array so a failure shows every starter value together: level, coin,
            // gold, hearts, energy and language.
            Assert.Equal(new[] { 1, 5000, 30, 10, 20, 2 }, new[] { save.Level, save.Coin, save.Gold, save.Hp, save.Energy, save.Laguage });
            Assert.True(File.Exists(Path.Combine(game.SaveDir, "save.json")));

            // The hub sends a new player to the first area, where lesson 1_1 opens.
            Assert.Equal(60001, save.CurrentStageID);
            Assert.Equal("1_1", UI030_NewLession.Inst.CurrentLession);
            Assert.Contains("UI030_NewLession/Board/TextLabel: Welcome to the camp!", game.Run("show"));

            // The first store roll and the slime chest.
            Assert.Equal(DataTableManager.GetStoreRowCount() * GameMain.STORE_ROW_COUNT_LIMIT, save.StoreCommodityRecord.Count);
            Assert.NotEqual(0, save.SlimeTreasureFinishTime);
        }
    }

    [Fact]
    public void ContinueKeepsTheSaveAndGivesBackEnergyForTheTimeAway()
    {
        // 17 minutes away with 4 minutes already counted toward the next point: 3 + 1 points.
        long now = DateTime.Now.Ticks;
        // Captured inside the edit, so the list written to the file can be compared with the one
        // the boot loads.
        List<bool> store = null;
        using (Game game = Continue(s =>
            {
                store = s.StoreCommodityRecord;
                s.Energy = 5;
                s.Coin = 1234;
                // Starting from 5 energy, the 4 points the test expects give the 9 asserted below.
                s.EnergyOffLineTime = now - 17 * MINUTE;
                s.EnergyLessPointTime = now - 21 * MINUTE;
            }))
        {
            game.Enter();

            Assert.Equal(9, GameMain.saveData.Energy);
            Assert.Equal(1234, GameMain.saveData.Coin);
            Assert.Equal(store, GameMain.saveData.StoreCommodityRecord);
            // The four starter monsters come back from the save.
            Assert.Equal(4, GameMain.Inst.PlayerPack.Count);
            // The anchor moved by the 4 points granted; 1 minute of the next is counted already.
            Assert.Equal(now - 21 * MINUTE + 4 * GameMain.RECOVER_ENERGY_TIME, GameMain.saveData.EnergyLessPointTime);
        }
    }

    [Fact]
    public void EnergyCatchUpStopsCountingAtTheLimit()
    {
        long now = DateTime.Now.Ticks;
        using (Game game = Continue(s =>
            {
                s.Energy = 18;
                // An hour away would grant far more than the 2 points left below the limit of 20,
                // so the result shows the cap, not the elapsed time.
                s.EnergyOffLineTime = now - 60 * MINUTE;
                s.EnergyLessPointTime = now - 60 * MINUTE;
            }))
        {
            game.Enter();

            // Points granted offline stop at the limit, and a full bar drops the recovery anchor.
            Assert.Equal(20, GameMain.saveData.Energy);
            Assert.Equal(0, GameMain.saveData.EnergyLessPointTime);
            // With the anchor at 0 there is nothing to count down, so the timer text is empty.
            Assert.Equal(string.Empty, GameMain.Inst.GetRecoverPointTimer());
        }
    }

    [Fact]
    public void HubTogglesFlipTheirIconsAndFlagsAndHoldAfterRestart()
    {
        // Marks the first lesson done; otherwise it opens over the hub for a new player, as the
        // first test shows.
        using (Game first = Continue(s => s.NewTeachIsOvered_1 = true))
        {
            first.Enter();
            // Each toggle call gets two object paths under UpPanel as arguments; the leading space
            // separates them from the method name.
            string toggles = " UpPanel/SetObj UpPanel/SettingBtn";

            string shown = first.Run("call UI002_Main.MusicSetting" + toggles, "call UI002_Main.AudioSetting" + toggles,
                "call UI002_Main.PerformanceSetting" + toggles, "show UI Root/UI002_Main/UpPanel");
            Assert.Contains("SetObj/Btns/MusicBtn: [Main_setting_music_off]", shown);
            Assert.Contains("SetObj/Btns/AudioBtn: [Main_setting_sound_off]", shown);
            Assert.Contains("SetObj/Btns/Perforce: [Main_setting_high]", shown);
            // The performance toggle also changes the scene lights, and soft shadows go with the
            // high setting.
            Assert.Equal(LightShadows.Soft, GameMain.Inst.AllLightCollection[0].shadows);

            // The flags are read before Enter, so they must hold without the lobby being rebuilt.
            Game game = first.Restart();
            Assert.False(GameMain.saveData.MusicState);
            Assert.False(GameMain.saveData.AudioState);
            Assert.True(GameMain.saveData.IsOpenPerformance);
            shown = game.Enter() + game.Run("show UI Root/UI002_Main");
            Assert.Contains("UpPanel/SetObj/Btns/MusicBtn: [Main_setting_music_off]", shown);
            // 5000 is the starter coin count, unchanged by the toggles.
            Assert.Contains("UpPanel/CoinLabel: 5000", shown);
            Assert.Contains("UpPanel/MoveMaxLabel: /20", shown);
            Assert.Contains("UpPanel/HeartMaxLabel: /10", shown);
        }
    }

    [Fact]
    public void LanguagePanelSwitchesTheTableStrings()
    {
        using (Game game = Continue(s => s.NewTeachIsOvered_1 = true))
        {
            game.Enter();
            // The panel is opened first, then entry 0 is clicked, and the Town label switches to
            // that language's table string.
            game.Run("call UI002_Main.LanguageSetting UpPanel/SetObj UpPanel/SettingBtn", "call UI000_Common.LanguageClick 0");
            Assert.Contains("UnderPanel/Town/TownLabel: 城鎮", game.Run("show UI Root/UI002_Main"));

            // Entry 2 gives the English label, and 2 is the value the save keeps.
            game.Run("call UI002_Main.LanguageSetting UpPanel/SetObj UpPanel/SettingBtn", "call UI000_Common.LanguageClick 2");
            Assert.Contains("UnderPanel/Town/TownLabel: Town", game.Run("show UI Root/UI002_Main"));
            Assert.Equal(2, GameMain.saveData.Laguage);
        }
    }

    [Fact]
    public void BuffIconsShowWhileTheirBuffsLast()
    {
        long now = DateTime.Now.Ticks;
        using (Game game = Continue(s =>
            {
                s.NewTeachIsOvered_1 = true;
                // An item buff with 50022 and the ad buff both have 10 more minutes to run.
                s.UseItemID = 50022;
                s.UseItemEndTime = now + 10 * MINUTE;
                s.UseAdBuff = true;
                s.UseAdBuffEndTime = now + 10 * MINUTE;
            }))
        {
            string hub = game.Enter() + game.Run("show UI Root/UI002_Main/MainPanel");
            Assert.Contains("ItemEffectObj/ItemInst/Pic: [i_50022]", hub);
            // Matched by prefix because a few seconds pass between setting the end time and the
            // show, so the label reads 09:5x.
            Assert.Contains("ItemEffectObj/TimeLabel: 09:5", hub);
            Assert.Contains("RewardEffectObj/Pic: [Main_ad_buff]", hub);

            // Once the buffs run out they are cleared, and the hub no longer shows them.
            GameMain.saveData.UseItemEndTime = now - 1;
            GameMain.saveData.UseAdBuffEndTime = now - 1;
            // The short wait lets the running game see the expired times before Init rebuilds the
            // hub.
            game.Run("wait 0.1");
            UI002_Main.Inst.Init();
            hub = game.Run("show UI Root/UI002_Main/MainPanel");
            Assert.Equal(0u, GameMain.saveData.UseItemID);
            Assert.DoesNotContain("ItemEffectObj", hub);
            Assert.DoesNotContain("RewardEffectObj", hub);
        }
    }

    [Fact]
    public void QuittingOnTheLoginWritesNothingAndPausingInTheLobbySaves()
    {
        using (Game game = new Game())
        {
            // Quitting while still on the login screen must leave no save.json.
            game.Run("quit");
            Assert.False(File.Exists(Path.Combine(game.SaveDir, "save.json")));

            game.Enter();
            GameMain.saveData.Coin = 777;
            // Pausing in the lobby writes the save. The text is matched with a space after the
            // colon, which is how the indented file is written.
            game.Run("pause true");
            Assert.Contains("\"Coin\": 777", File.ReadAllText(Path.Combine(game.SaveDir, "save.json")));
        }
    }

    [Fact]
    public void StoreRollFlagsSixWeightedSlotsPerStoreAndClearsThePurchases()
    {
        using (Game game = NewGame())
        {
            // Store 1: only slots 3..9 have weight; store 2: every slot has.
            string Goods(int store, Func<int, int> weight) =>
                "{\"ID\":" + store + string.Concat(Enumerable.Range(1, 15).Select(n => ",\"Commodity" + n + "\":\"50012,100," + weight(n) + "\"")) + "}";
            // Goods(1, w) builds {"ID":1,"Commodity1":"50012,100,0",...} with 15 entries of item,
            // price and weight. Store 1 gets weight 20 on Commodity3..9 only, store 2 gets weight
            // 5 on all of them, and these rows replace the loaded store table.
            DataTableManager.Instance.LoadIntoTable(EnumDataTables.StoreData,
                "[" + Goods(1, n => n >= 3 && n <= 9 ? 20 : 0) + "," + Goods(2, n => 5) + "]");
            // Every slot is marked bought, so the roll has to clear them all.
            for (int i = 0; i < GameMain.saveData.StoreBuyRecord.Count; i++)
                GameMain.saveData.StoreBuyRecord[i] = true;

            GameMain.Inst.RefreshStore();

            List<bool> record = GameMain.saveData.StoreCommodityRecord;
            // Commodity3..9 are indices 2..8, which makes seven weighted slots. Six of them are
            // flagged, and none of the zero-weight slots is.
            List<int> first = Enumerable.Range(0, 15).Where(i => record[i]).ToList();
            Assert.Equal(6, first.Count);
            Assert.All(first, i => Assert.InRange(i, 2, 8));
            // Store 2's block, 15..29, gets six slots as well.
            Assert.Equal(6, Enumerable.Range(15, 15).Count(i => record[i]));
            Assert.DoesNotContain(true, GameMain.saveData.StoreBuyRecord);
            Assert.True(GameMain.Inst.StoreNextRefreshTimeCatch > DateTime.Now);
        }
    }
}
