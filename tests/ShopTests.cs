/*
 * Tests for the hub's shop. Each test drives the game through the Game harness, whose Run takes
 * scripted commands such as "call", "wait" and "show" and returns a text dump of the UI nodes it
 * shows. The tests then check that dump against GameMain.saveData. A purchase that
 * UnityPurchasing.PayNextPurchase has not paid fails and grants nothing.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// Product cells sit under this path inside UI029_Shop and are named by their index, 0 to 5.
    /// </summary>
    const string GRID = "Missions/Scroll View/Grid/";

    /// <summary>A continued game on the hub, its lessons over.</summary>
    static Game Hub(Action<PlayerSaveData> edit)
    {
        Game game = new Game();
        game.Enter();
        game = game.Restart();
        // The lesson flag is set before the caller's edit runs, so an edit can still change it.
        game.EditSave(s => { s.NewTeachIsOvered_1 = true; edit(s); });
        // Restarting after the edit makes the hub start from the edited save.
        game = game.Restart();
        game.Enter();
        return game;
    }

    [Fact]
    public void HubShopShowsTheSixProductsAndAnUnpaidPurchaseGrantsNothing()
    {
        using (Game game = Hub(s => { }))
        {
            string shop = game.Run("call UI002_Main.ShopOpen", "wait 1", "show UI Root/UI029_Shop");
            Assert.True(IAPManager.Inst.IsInitialized());
            Assert.Contains("UpPanel/TitleLabel: Shop", shop);
            Assert.Contains(GRID + "0/NameLabel: Bag of gold", shop);
            Assert.Contains(GRID + "2/CountLabel: X2500", shop);
            Assert.Contains(GRID + "4/Icon: [Shop_coin_2]", shop);
            Assert.Contains(GRID + "5/NameLabel: Energy refill", shop);
            // Exactly six cells, so the checks on cells 0, 2, 4 and 5 cover the grid's ends.
            Assert.Equal(6, GameObject.Find("UI Root/UI029_Shop/Missions/Scroll View/Grid").transform.childCount);

            // No pay was queued, so buying cell 1 fails. The log line names its store product, and
            // a confirm dialog opens.
            string bought = game.Run("call UI029_Shop.BuyIAP \"" + GRID + "1\"", "show");
            Assert.Contains("IAP 購買失敗 : store_gold_500", bought);
            Assert.Contains("ConfirmDialog/Board/MsgLabel: The purchase was not completed.", bought);
            // The header and the save both keep 30 gold, so the failed purchase grants nothing.
            Assert.Contains("UI029_Shop/UpPanel/GoldLabel: 30", bought);
            Assert.Equal(30, GameMain.saveData.Gold);

            // Back goes to the hub, since the game state is still the hub's.
            string back = game.Run("call UI000_Common.ConfirmClick", "call UI029_Shop.Back", "wait 1", "show");
            Assert.Contains("UI002_Main/UnderPanel/Shop/ShopLabel: Shop", back);
            Assert.DoesNotContain("UI029_Shop", back);
        }
    }

    [Fact]
    public void APaidPurchaseGrantsItsProductAndRefreshesTheHeader()
    {
        using (Game game = Hub(s => { s.Hp = 3; s.Energy = 5; }))
        {
            game.Run("call UI002_Main.ShopOpen", "wait 1");

            // One queued pay covers the energy refill in cell 5. It raises Hp from 3 to 10, fills
            // energy to its limit and zeroes the recover timer.
            UnityPurchasing.PayNextPurchase();
            string shown = game.Run("call UI029_Shop.BuyIAP \"" + GRID + "5\"", "show UI Root/UI029_Shop/UpPanel");
            Assert.Equal(10, GameMain.saveData.Hp);
            Assert.Equal(GameMain.saveData.EnergyLimitValue, GameMain.saveData.Energy);
            Assert.Equal(TimeSpan.Zero, GameMain.Inst.RecoverTime);
            // The header labels show the new values at once, without reopening the shop.
            Assert.Contains("HeartLabel: 10", shown);
            Assert.Contains("MoveLabel: 20", shown);

            UnityPurchasing.PayNextPurchase();
            shown = game.Run("call UI029_Shop.BuyIAP \"" + GRID + "3\"", "show UI Root/UI029_Shop/UpPanel");
            // The coin product in cell 3 sets coins to 55000, and the header matches.
            Assert.Equal(55000, GameMain.saveData.Coin);
            Assert.Contains("CoinLabel: 55000", shown);

            // The pay was for one purchase only.
            game.Run("call UI029_Shop.BuyIAP \"" + GRID + "0\"");
            // This third purchase had no pay queued, so gold stays at 30.
            Assert.Equal(30, GameMain.saveData.Gold);
        }
    }
}
