/*
 * Opens the shop from the main menu and checks its hot and normal goods lists and a sale
 * countdown. It also checks buying through the BuySubPop panel: the running total against the
 * player's funds, payment in gold, refusal when gold is short, and the hand-off to the N-coin
 * prompt when N-coins are short. OpenShop can edit the seed JSON before boot, and it waits for the
 * first normal item's name.
 */
using System;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class ShopTests
{
    const string Dlg = "ShopUIRoot/Camera/ShopDlg/Panel/";
    const string Pop = Dlg + "BuySubPop/BuyPanel/";
    const string Hot = Dlg + "HotList/HotGrid/ShopItemFrame/";
    const string Normal = Dlg + "NormalList/NormalGrid/ShopItemFrame/";

    static GameRun OpenShop(Action<JsonNode> editSeed = null)
    {
        GameRun run = new GameRun(editSeed);
        run.Boot();
        run.Click("MainMenuUIRoot/Camera/ShopButton");
        run.RunUntil(() => run.Find(Normal + "Name") != null);
        return run;
    }

    /// <summary>Buy on a card, then +1 (count - 1) times.</summary>
    static void Pick(GameRun run, string card, int count)
    {
        run.Click(card + "BuyButton");
        for (int i = 1; i < count; i++)
            run.Click(Pop + "AddButton");
    }

    [Fact]
    public void OpenListsTheGoodsAndASaleCountsDown()
    {
        // A sale ending in 65 seconds reads 1min. Six more seconds bring it below 60, and it reads
        // under a minute.
        using (GameRun run = OpenShop(seed => seed["shop"]["goods"][0]["ends_in"] = 65))
        {
            Assert.Equal("Lucky Charm Bundle", run.Text(Hot + "Name"));
            Assert.Equal("30", run.Text(Hot + "OrgPriceNum"));
            Assert.Equal("[00ff00]20", run.Text(Hot + "CurPriceNum"));
            Assert.Equal("Time left:1min", run.Text(Hot + "RemainTime"));
            Assert.Equal("Stamina Tonic", run.Text(Normal + "Name"));
            // An item with no sale shows only its original price and an empty time.
            Assert.Equal("[00ff00]200", run.Text(Normal + "OrgPriceNum"));
            Assert.Equal("", run.Text(Normal + "RemainTime"));

            run.Run(6f);
            Assert.Equal("Time left:under a minute", run.Text(Hot + "RemainTime"));
        }
    }

    [Fact]
    public void BuyingPaysTheGoldAndShowsTheGoodAndTooManyIsRefused()
    {
        using (GameRun run = OpenShop())
        {
            Pick(run, Normal, 3);
            // Total/funds: 3 × 200 = 600 against 3500 gold, and paying leaves 2900.
            Assert.Equal("600/3500", run.Text(Pop + "Total"));
            run.Click(Pop + "ConfirmButton");
            run.RunUntil(() => run.Find("ItemUseMessage/ItemName") != null);
            Assert.Equal("Stamina Tonic", run.Text("ItemUseMessage/ItemName"));
            Assert.Equal(2900, NvPlayerManager.getInstance().CurrentPlayer.money);
            run.Click("ItemUseMessage/ItemUseOk");

            Pick(run, Normal, 15);
            // 15 × 200 = 3000 exceeds the 2900 left, so the funds turn red and confirm is refused
            // with the gold unchanged.
            Assert.Equal("3000/[ff0000]2900", run.Text(Pop + "Total"));
            run.Click(Pop + "ConfirmButton");
            Assert.Equal("Not enough gold.", run.Text("MessageBox/Message"));
            Assert.Null(run.Find("ItemUseMessage/ItemName"));
            Assert.Equal(2900, NvPlayerManager.getInstance().CurrentPlayer.money);
        }
    }

    [Fact]
    public void ShortOfNCoinHandsOverToTheChargePrompt()
    {
        using (GameRun run = OpenShop())
        {
            Pick(run, Hot, 3);
            // Hot goods are priced against the 40 N-coins: 3 × 20 = 60, shown in red.
            Assert.Equal("60/[ff0000]40", run.Text(Pop + "Total"));
            run.Click(Pop + "ConfirmButton");

            Assert.Equal("Not enough N-coins.", run.Text("NCoinNotEnough/Panel/Message"));
            Assert.Equal(40, NvPlayerManager.getInstance().CurrentPlayer.mCoin);
        }
    }

    [Fact]
    public void CloseDestroysTheShopAndItOpensAgain()
    {
        using (GameRun run = OpenShop())
        {
            run.Click(Dlg + "CloseButton");
            run.RunUntil(() => run.Find("ShopUIRoot") == null);
            Assert.Null(run.Find("ItemUseMessage"));

            run.Click("MainMenuUIRoot/Camera/ShopButton");
            run.RunUntil(() => run.Find(Normal + "Name") != null);
        }
    }
}
