/*
 * Tests for the team and monster screens: battle teams, team edit, sorting of the monster list,
 * member details, tier upgrades, stat growth and the bag. Each test starts from Hub, a continued
 * game with three tutorial flags set. It drives screens through Game.Run and checks both the text
 * dump and GameMain state such as PlayerPack, Partys and saveData. Pick, Active and Order give the
 * shared ways to choose a list cell, to see whether a node is live, and to read the list's order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TeamTests
{
    /// <summary>
    /// Cells of the shared monster list live under this path and are named by monster id.
    /// </summary>
    const string GRID = "UI Root/UI000_Common/MonPanel/Item/Scroll View/Grid/";

    /// <summary>A new game, continued on the hub with the tutorials the team screens open done.</summary>
    static Game Hub()
    {
        Game game = new Game();
        game.Enter();
        game = game.Restart();
        // All three flags are set in one edit, and the restart makes the edited save the one the
        // hub opens with.
        game.EditSave(s =>
        {
            s.NewTeachIsOvered_1 = true;
            s.NewTeachIsOvered_4 = true;
            s.NewTeachIsOvered_5_1 = true;
        });
        game = game.Restart();
        game.Enter();
        return game;
    }

    /// <summary>Taps a cell of the monster list and runs the list's click handler.</summary>
    static string Pick(Game game, uint id)
    {
        // The tap comes first in the same Run, so the click handler acts on that cell.
        return game.Run("tap " + GRID + id, "call MonItemManager.ItemClick");
    }

    static bool Active(string path)
    {
        // GameObject.Find returns only active objects, so Active is false both for a missing node
        // and for a hidden one.
        GameObject go = GameObject.Find(path);
        return go != null;
    }

    [Fact]
    public void BattleTeamsShowSwipeSwitchSetMainAndOpenTheShownMember()
    {
        using (Game game = Hub())
        {
            // Party 1 opens with the 10002 fighter in front, whose base HP is 600 and ATK is 120.
            game.Run("call UI002_Main.TeamOpen", "wait 1");
            string info = game.Run("show UI Root/UI004_BattleTeam");
            Assert.Contains("TeamLabel: Team 1", info);
            Assert.Contains("CharaInfo/ChaLHpabel: 600", info);
            Assert.Contains("CharaInfo/ChaLAtkLabel: 120", info);
            Assert.Contains("CharaInfo/ChaClassLabel: Fighter", info);
            Assert.Contains("CharaInfo/ChaRaceLabel: Beast", info);
            Assert.Contains("CharaInfo/ChaSkillNameLabel: Skill : Whisper of Fire", info);

            // A swipe to the right brings the second member to the front.
            game.Run("touch 90 0", "call UI004_BattleTeam.OnCharaUpPress", "wait 0.1", "call UI004_BattleTeam.OnCharaUpRelease", "touch", "wait 0.5");
            Assert.Contains("ChaLHpabel: 520", game.Run("show UI Root/UI004_BattleTeam/CharaInfo"));

            // Left on the first party stays there, and Details still opens the member shown.
            game.Run("call UI004_BattleTeam.ChangeTeamLeft", "wait 1", "call UI004_BattleTeam.OpenDetial", "wait 1");
            Assert.Contains("UpPanel/TitleLabel: Fire Newt", game.Run("show"));
            // Back from details returns to the battle team screen, not the hub.
            game.Run("call UI009_MemberDetials.Back", "wait 1");
            Assert.True(Active("UI Root/UI004_BattleTeam"));

            // The empty second party can't be the main one.
            game.Run("call UI004_BattleTeam.ChangeTeamRight", "wait 1", "call UI004_BattleTeam.SetMainTeam");
            Assert.Contains("TeamLabel: Team 2", game.Run("show UI Root/UI004_BattleTeam"));
            Assert.Contains("A team needs at least one member.", game.Run("show UI Root/UI000_Common/ConfirmDialog"));
            Assert.Equal(0, GameMain.saveData.NowPartyIndex);
            // Setting the first party, already the main one, as main again leaves the index at 0.
            game.Run("call UI000_Common.ConfirmClick", "call UI004_BattleTeam.ChangeTeamLeft", "wait 1", "call UI004_BattleTeam.SetMainTeam");
            Assert.Equal(0, GameMain.saveData.NowPartyIndex);

            game.Run("call UI004_BattleTeam.Back", "wait 1");
            Assert.True(Active("UI Root/UI002_Main"));
        }
    }

    [Fact]
    public void TeamEditAddsAndRemovesMembersShowsTheCardAndRefusesAnEmptyParty()
    {
        using (Game game = Hub())
        {
            // The edit opens on the second party, which is empty in a fresh save.
            game.Run("call UI002_Main.TeamOpen", "wait 1", "call UI004_BattleTeam.ChangeTeamRight", "wait 1",
                "call UI004_BattleTeam.EditPress", "wait 1");
            string list = game.Run("show " + GRID.TrimEnd('/'));
            // Every owned monster has a cell, each at level 1.
            foreach (uint id in GameMain.Inst.PlayerPack.Keys)
                Assert.Contains(id + "/Lv: Lv 1", list);
            // The 4 matches the four monsters in PlayerPack.
            Assert.Contains("AmountLabel: 4 / 112", game.Run("show UI Root/UI007_TeamEdit"));

            // The edited party (2) is empty; the main party (1) is not.
            game.Run("call UI007_TeamEdit.OKPress");
            Assert.Contains("A team needs at least one member.", game.Run("show UI Root/UI000_Common/ConfirmDialog"));
            game.Run("call UI000_Common.ConfirmClick");

            // Picking 10004 puts it in the first slot, shows its picture there and marks its cell
            // with 1.
            Pick(game, 10004);
            Assert.Contains("Member1/Pic: [monster_004]", game.Run("show UI Root/UI007_TeamEdit/Team"));
            Assert.Contains("Number/number: 1", game.Run("show " + GRID + "10004"));

            // Held half a second: the member card.
            game.Run("tap " + GRID + "10005", "call MonItemManager.ItemPress", "wait 0.6", "call MonItemManager.ItemRelease");
            Assert.Contains("Board/HpLabel: HP 480", game.Run("show UI Root/UI008_MemberInfo"));

            // OK stores the party as five ids with 0 for empty slots. It closes the list and the
            // card and returns to the battle team screen on Team 2, with 10004's HP 800 in front.
            game.Run("call UI007_TeamEdit.OKPress", "wait 1");
            Assert.Equal(new List<uint> { 10004, 0, 0, 0, 0 }, GameMain.Inst.Partys[1]);
            Assert.False(Active("UI Root/UI000_Common/MonPanel"));
            Assert.False(Active("UI Root/UI008_MemberInfo"));
            Assert.Contains("TeamLabel: Team 2", game.Run("show UI Root/UI004_BattleTeam"));
            Assert.Contains("ChaLHpabel: 800", game.Run("show UI Root/UI004_BattleTeam/CharaInfo"));

            // Back keeps the edit, and the list cell is cleared when it holds no monster.
            game.Run("call UI004_BattleTeam.EditPress", "wait 1");
            Pick(game, 10004);
            game.Run("call UI007_TeamEdit.Back", "wait 1");
            Assert.Equal(new List<uint> { 0, 0, 0, 0, 0 }, GameMain.Inst.Partys[1]);
            Assert.True(Active("UI Root/UI004_BattleTeam"));
        }
    }

    [Fact]
    public void PartyRemovalShiftsMembersForwardAndAFullPartyTakesNoMore()
    {
        using (Game game = Hub())
        {
            // Six more monsters are created so the main party can be filled to its five slots.
            PlayerBaseUnit.CreatePlayer(10022);
            foreach (uint id in new uint[] { 10300, 10301, 10302, 10303, 10304 })
                PlayerBaseUnit.CreatePlayer(id);
            // The 11th cell, in the third row: out of sight until the list is dragged.
            PlayerBaseUnit.CreatePlayer(10042);
            game.Run("call UI002_Main.TeamOpen", "wait 1", "call UI004_BattleTeam.EditPress", "wait 1");

            // Removing 10003 from the main party shifts the members after it forward. 10005's mark
            // becomes 2, and 10003's cell loses its mark.
            Pick(game, 10003);
            Assert.Equal(new List<uint> { 10002, 10005, 10004, 0, 0 }, GameMain.Inst.Partys[0]);
            Assert.Contains("Number/number: 2", game.Run("show " + GRID + "10005"));
            Assert.DoesNotContain("Number", game.Run("show " + GRID + "10003"));

            // 10022 fills the fourth slot.
            Pick(game, 10022);
            // A 1-unit drag held for 0.02 s scrolls the list so the cell of 10042 can be tapped.
            game.Run("tap UI Root/UI000_Common/MonPanel/Item/DragArea", "touch 0 1", "wait 0.02", "touch");
            Pick(game, 10042);
            // With all five slots filled, picking 10003 again adds nothing.
            Pick(game, 10003);
            Assert.Equal(new List<uint> { 10002, 10005, 10004, 10022, 10042 }, GameMain.Inst.Partys[0]);
        }
    }

    static List<string> Order()
    {
        Transform grid = GameObject.Find(GRID.TrimEnd('/')).transform;
        List<string> names = new List<string>();
        // Unused cells are named "unuse" and come after the used ones, so the loop stops at the
        // first of them.
        for (int i = 0; i < grid.childCount && grid.GetChild(i).name != "unuse"; i++)
            names.Add(grid.GetChild(i).name);
        return names;
    }

    [Fact]
    public void ListSortsByEachKeyAndTheSameKeyAgainReverses()
    {
        using (Game game = Hub())
        {
            Dictionary<uint, PlayerBaseUnit> pack = GameMain.Inst.PlayerPack;
            // Levels 3, 1, 9, 5 and evolution counts 7 and 2 give each sort key a distinct order
            // to check.
            pack[10002].Ability.Lv = 3;
            pack[10003].Ability.Lv = 1;
            pack[10005].Ability.Lv = 9;
            pack[10004].Ability.Lv = 5;
            pack[10003].Ability.EvoCount = 7;
            pack[10004].Ability.EvoCount = 2;
            game.Run("call UI002_Main.TeamOpen", "wait 1", "call UI004_BattleTeam.EditPress", "wait 1");
            string sort = "call UI007_TeamEdit.FilterSelect UpPanel/SetObj ";

            // The first No sort is ascending by id, and the same key again reverses it.
            game.Run(sort + "No");
            Assert.Equal(new[] { "10002", "10003", "10004", "10005" }, Order());
            game.Run(sort + "No");
            Assert.Equal(new[] { "10005", "10004", "10003", "10002" }, Order());
            // Ascending by level: 10003 (1), 10002 (3), 10004 (5), 10005 (9).
            game.Run(sort + "Lv");
            Assert.Equal(new[] { "10003", "10002", "10004", "10005" }, Order());
            game.Run(sort + "Lv");
            Assert.Equal(new[] { "10005", "10004", "10002", "10003" }, Order());
            game.Run(sort + "Attri");
            Assert.Equal(new[] { "10002", "10003", "10004", "10005" }, Order());
            // Plus sorts by evolution count, so 10004 (2) comes before 10003 (7). The first two
            // cells both have 0 and are skipped, as their order between them is not checked.
            game.Run(sort + "Plus");
            Assert.Equal(new[] { "10004", "10003" }, Order().Skip(2));
            Assert.Contains("10003/PlusValue: +7", game.Run("show " + GRID.TrimEnd('/')));
            // The UR sort keeps all four cells.
            game.Run(sort + "UR");
            Assert.Equal(4, Order().Count);
            // The party's marks follow the cells.
            Assert.Contains("10004/Number/number: 4", game.Run("show " + GRID.TrimEnd('/')));

            // A cell left empty drops the "EVO MAX" frame of the monster it held.
            pack[10005].Ability.EvoCount = 100;
            game.Run(sort + "No");
            Assert.Contains("10005/Outline: [bg_43_EVO MAX]", game.Run("show " + GRID.TrimEnd('/')));
            // After the monster is deleted and the list is sorted again, the frame is gone from
            // every cell.
            PlayerBaseUnit.DeletePlayer(10005);
            game.Run(sort + "No");
            Assert.DoesNotContain("EVO MAX", game.Run("show " + GRID.TrimEnd('/')));
        }
    }

    [Fact]
    public void MemberDetailsShowTheNumbersTurnAttackAndGoBack()
    {
        using (Game game = Hub())
        {
            game.Run("call UI002_Main.HeroOpen", "wait 1");
            // Opened from the hero screen, a pick opens member details once the 1 s wait lets the
            // screen come up.
            Pick(game, 10005);
            game.Run("wait 1");
            string shown = game.Run("show");
            foreach (string s in new[] { "RightInfo/HpLabel: 480", "RightInfo/AtkLabel: 130", "RightInfo/CostLabel: 2",
                "RightInfo/OccuLabel: Mage", "RightInfo/RaceLabel: Bird", "AbilityInfoTitle: Ability : Budding Power",
                "skillInfoTitle: Skill : Gale Step", "UpgradeDesLabel: Can be upgraded at LV.10", "UpgradeCoinLabel: 10000" })
                Assert.Contains(s, shown);

            GameObject model = UI009_MemberDetials.Inst.CharacModel;
            // A drag of 60 units while pressed turns the model and does not start the attack
            // animation.
            game.Run("touch 60 0", "call UI009_MemberDetials.Charac3DPress", "wait 0.1", "touch 0 0", "call UI009_MemberDetials.Charac3DRelease");
            Assert.NotEqual(Quaternion.identity, model.transform.rotation);
            Assert.NotEqual("attack", model.GetComponent<Animator>().state);
            // Press and release with no move, then a click, plays the attack.
            game.Run("call UI009_MemberDetials.Charac3DPress", "call UI009_MemberDetials.Charac3DRelease", "call UI009_MemberDetials.Charac3DClick", "touch");
            Assert.Equal("attack", model.GetComponent<Animator>().state);

            // Opened from the hero screen, Back returns there and Back again to the hub.
            game.Run("call UI009_MemberDetials.Back", "wait 1");
            Assert.True(Active("UI Root/UI020_HeroShow"));
            Assert.True(Active("UI Root/UI000_Common/MonPanel"));
            game.Run("call UI020_HeroShow.Back", "wait 1");
            Assert.True(Active("UI Root/UI002_Main"));
            Assert.False(Active("UI Root/UI000_Common/MonPanel"));
        }
    }

    [Fact]
    public void TierUpgradeNeedsTheLevelAndTheCoinsAndShowsAtOnce()
    {
        using (Game game = Hub())
        {
            game.Run("call UI002_Main.HeroOpen", "wait 1");
            Pick(game, 10002);
            game.Run("wait 1");
            PlayerBaseUnit pb = GameMain.Inst.PlayerPack[10002];

            // Level 1: refused without a word.
            game.Run("call UI009_MemberDetials.AdvanceClick");
            Assert.Equal(0, pb.Ability.Tier);
            Assert.False(Active("UI Root/UI000_Common/ConfirmDialog"));

            // Level 10 with 5000 coins: not enough.
            pb.Ability.Lv = 10;
            game.Run("call UI009_MemberDetials.AdvanceClick");
            Assert.Contains("Not enough coins.", game.Run("show UI Root/UI000_Common/ConfirmDialog"));
            Assert.Equal(0, pb.Ability.Tier);
            Assert.Equal(5000, (int)GameMain.saveData.Coin);
            game.Run("call UI000_Common.ConfirmClick");

            GameMain.saveData.Coin = 20000;
            pb.Ability.EvoCount = 2;
            // With 20000 coins the upgrade takes 10000 and reaches tier 1. The next one asks for
            // level 20 and 15000 coins.
            game.Run("call UI009_MemberDetials.AdvanceClick");
            Assert.Equal(1, pb.Ability.Tier);
            Assert.Equal(10000, (int)GameMain.saveData.Coin);
            string shown = game.Run("show");
            Assert.Contains("CurrentUpLabel: UP. 1/[sub]4[/sub]", shown);
            Assert.Contains("UpgradeDesLabel: Can be upgraded at LV.20", shown);
            Assert.Contains("UpgradeCoinLabel: 15000", shown);
            // The HP bonus first shows the tier's +15%. Once its fade ends, the label shows the
            // +6% from two evolutions.
            Assert.Contains("RightInfo/HpPlusLabel: UP. +15%", shown);
            // The bonus labels take turns as their fades end.
            shown = game.Run("wait 1.1", "show");
            Assert.Contains("RightInfo/HpPlusLabel: INC. +6%", shown);
            Assert.Contains("RightInfo/AtkPlusLabel: INC. +6%", shown);

            // Level 10 is short for tier 2.
            game.Run("call UI009_MemberDetials.AdvanceClick");
            Assert.Equal(1, pb.Ability.Tier);
        }
    }

    [Fact]
    public void StatsGrowWithLevelTierAndEvolution()
    {
        using (Game game = Hub())
        {
            PlayerBaseUnit fighter = GameMain.Inst.PlayerPack[10002];   // HP1 600, ATK1 120, rare 1
            PlayerBaseUnit defender = GameMain.Inst.PlayerPack[10004];  // HP1 800, ATK1 90
            Assert.Equal(new[] { 600, 120 }, new[] { fighter.GetHp(), fighter.GetAtk() });

            // Lv 7: 600 + 6 × 0.96 + 5 × 60 + 6 × 60.
            fighter.Ability.Lv = 7;
            Assert.Equal(1265, fighter.GetHp());
            // Lv 10, tier 1, +2: base 1808 / 362, then +21%.
            fighter.Ability.Lv = 10;
            fighter.Ability.Tier = 1;
            fighter.Ability.EvoCount = 2;
            Assert.Equal(new[] { 2187, 438 }, new[] { fighter.GetHp(), fighter.GetAtk() });
            // A defender's rates: HP 1.2, ATK 0.18 a level.
            defender.Ability.Lv = 2;
            Assert.Equal(new[] { 961, 108 }, new[] { defender.GetHp(), defender.GetAtk() });

            // The battle team info shows the same computed HP and the combined +21%.
            game.Run("call UI002_Main.TeamOpen", "wait 1");
            string info = game.Run("show UI Root/UI004_BattleTeam/CharaInfo");
            Assert.Contains("ChaLHpabel: 2187", info);
            Assert.Contains("ChaHpTierLable: +21%", info);
        }
    }

    [Fact]
    public void BagListsItemsAndUsingTheBuffItemStartsItsBuff()
    {
        using (Game game = Hub())
        {
            // Bag cells are named by each item's Uid, not its item ID, so the test looks up the
            // Uids first.
            game.Run("call UI002_Main.BagOpen", "wait 1");
            ItemUnit potion = GameMain.Inst.ItemPack.Values.First(i => i.ID == 50022);
            ItemUnit apple = GameMain.Inst.ItemPack.Values.First(i => i.ID == 50012);
            string bag = game.Run("show UI Root/UI010_WorldBag");
            Assert.Contains("Items/Grid/" + potion.Uid + "/AmountLabel: x5", bag);
            Assert.Contains("Items/Grid/" + apple.Uid + "/AmountLabel: x10", bag);

            // An item without a buff can't be used.
            game.Run("call UI010_WorldBag.ItemClick Items/Grid/" + apple.Uid, "call UI010_WorldBag.UseClick");
            Assert.DoesNotContain("UseBtn", game.Run("show UI Root/UI010_WorldBag/InfoObj"));
            Assert.Equal(0u, GameMain.saveData.UseItemID);

            // Ticks are taken before use, so the end time can be checked against a window around
            // 1800 s (10,000,000 ticks a second).
            long before = DateTime.Now.Ticks;
            game.Run("call UI010_WorldBag.ItemClick Items/Grid/" + potion.Uid, "call UI010_WorldBag.UseClick");
            // Using the potion records its ID and end time, drops its count from 5 to 4 and opens
            // a dialog.
            Assert.Equal(50022u, GameMain.saveData.UseItemID);
            Assert.InRange(GameMain.saveData.UseItemEndTime - before, 1799 * 10000000L, 1801 * 10000000L);
            Assert.Contains("AmountLabel: x4", game.Run("show UI Root/UI010_WorldBag/Items/Grid/" + potion.Uid));
            Assert.Contains("Swift potion is in effect.", game.Run("show UI Root/UI000_Common/ConfirmDialog"));

            // Back on the hub, the main panel shows the active item's icon.
            game.Run("call UI000_Common.ConfirmClick", "call UI010_WorldBag.Back", "wait 1");
            Assert.Contains("ItemEffectObj/ItemInst/Pic: [i_50022]", game.Run("show UI Root/UI002_Main/MainPanel"));
        }
    }
}
