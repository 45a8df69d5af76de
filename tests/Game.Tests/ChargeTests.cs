/*
 * Exercises the purchase dialogs under ChargeUIRoot: energy, coin top-up, harvest cooldown, traps
 * and bag cells. Each fact boots a GameRun and takes the ChargeSceneController from
 * NvPlayerManager once it is set. It then sets up one dialog's controller and opens it with
 * SetStatus(STAT_INIT) or a controller method, waiting for its panel with Shown. Finally it clicks
 * buttons and checks labels and the current player's coins, energy and slots. Completion callbacks
 * on the controllers tell the fact when a purchase has finished.
 */
using System;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class ChargeTests
{
    const string Root = "ChargeUIRoot/Camera/Charge/";

    /// <summary>
    /// Read anew on each access, so checks see the player's values after each purchase.
    /// </summary>
    static NvPlayer Player
    {
        get { return NvPlayerManager.getInstance().CurrentPlayer; }
    }

    /// <summary>Boots and waits for the charge scene, as a screen asking for the controller does.</summary>
    static ChargeSceneController Boot(GameRun run)
    {
        run.Boot();
        ChargeSceneController ctrl = null;
        // The lambda both stores and tests the controller, so it is captured as soon as
        // NvPlayerManager exposes it. A further 0.1 of run time follows before it is used.
        run.RunUntil(() => (ctrl = NvPlayerManager.getInstance().ChargeController) != null);
        run.Run(0.1f);
        return ctrl;
    }

    /// <summary>Waits until the dialog's panel shows and its in animation is over.</summary>
    static void Shown(GameRun run, string dlg)
    {
        run.RunUntil(() => run.Find(Root + dlg + "/Panel") != null);
        run.Run(0.6f);
    }

    [Fact]
    public void EnergyRefillShowsTheOfferAndBuysIt()
    {
        using (GameRun run = new GameRun())
        {
            BuyEnergyController dlg = Boot(run).GetComponentInChildren<BuyEnergyController>();
            bool told = false;
            // The callback marks completion, and coins and energy are checked only after the wait
            // on it below.
            dlg.m_CustomCb = () => told = true;
            // The type is set before STAT_INIT, which opens the dialog with that type's price and
            // caption.
            dlg.SetType(BuyEnergyController.E_BUYTYPE.TYPE_PVE);
            dlg.SetStatus(E_BASIC_STAT.STAT_INIT);
            Shown(run, "BuyEnergy");
            Assert.Equal("10", run.Text(Root + "BuyEnergy/Panel/NCoin"));
            Assert.Equal("30", run.Text(Root + "BuyEnergy/Panel/Energy"));
            Assert.Equal("Dungeon energy", run.Text(Root + "BuyEnergy/Panel/EnergyCaption"));

            run.Click(Root + "BuyEnergy/Panel/ConfirmButton");
            run.RunUntil(() => told);
            // Coins drop by the 10 shown, from the 40 the default seed gives (the top-up fact ends
            // at 40 untouched). Energy ends at 60 and the panel closes.
            Assert.Equal(30, Player.mCoin);
            Assert.Equal(60, Player.energy);
            Assert.Null(run.Find(Root + "BuyEnergy/Panel"));
        }
    }

    [Fact]
    public void EnergyShortOfCoinsOpensThePromptAndFullEnergyWarns()
    {
        // 5 coins are below the 10 the PVE refill costs, and PVP energy is set to 20.
        using (GameRun run = new GameRun(seed => { seed["owner"]["mcoin"] = 5; seed["owner"]["energy_pvp"] = 20; }))
        {
            BuyEnergyController dlg = Boot(run).GetComponentInChildren<BuyEnergyController>();
            dlg.SetType(BuyEnergyController.E_BUYTYPE.TYPE_PVE);
            dlg.SetStatus(E_BASIC_STAT.STAT_INIT);
            // Short of coins, the PVE refill opens the NCoinNotEnough prompt in place of the
            // BuyEnergy panel.
            Shown(run, "NCoinNotEnough");
            Assert.Null(run.Find(Root + "BuyEnergy/Panel"));
            run.Click(Root + "NCoinNotEnough/Panel/CancelButton");

            // The PVP refill is refused with a message before any panel opens or any coin is
            // charged, so the 5 coins stay.
            dlg.SetType(BuyEnergyController.E_BUYTYPE.TYPE_PVP);
            dlg.SetStatus(E_BASIC_STAT.STAT_INIT);
            run.RunUntil(() => run.Find("MessageBox/Message") != null);
            Assert.Equal("You can't buy more of that now.", run.Text("MessageBox/Message"));
            Assert.Null(run.Find(Root + "BuyEnergy/Panel"));
            Assert.Equal(5, Player.mCoin);
        }
    }

    [Fact]
    public void TopUpFromThePromptStaysUnpaidOnThisPlatform()
    {
        using (GameRun run = new GameRun())
        {
            // InsuffientNCoin opens the prompt directly, and its Charge button swaps it for the
            // BuyNCoin panel.
            Boot(run).InsuffientNCoin();
            Shown(run, "NCoinNotEnough");
            run.Click(Root + "NCoinNotEnough/Panel/ChargeButton");
            Shown(run, "BuyNCoin");
            Assert.Null(run.Find(Root + "NCoinNotEnough/Panel"));
            Assert.Equal("0", run.Text(Root + "BuyNCoin/Panel/NCoin"));

            // Confirming leaves the panel open and the bank balance at 0, so nothing is paid here.
            // Cancelling closes the panel with the player's 40 coins unchanged.
            run.Click(Root + "BuyNCoin/Panel/ConfirmButton");
            Assert.NotNull(run.Find(Root + "BuyNCoin/Panel"));
            Assert.Equal(0, MobageUnity.Bank.Balance);
            run.Click(Root + "BuyNCoin/Panel/CancelButton");
            Assert.Null(run.Find(Root + "BuyNCoin/Panel"));
            Assert.Equal(40, Player.mCoin);
        }
    }

    [Fact]
    public void HarvestCooldownIsBoughtAndTheStructureClearedOrWarnedWhenNotNeeded()
    {
        using (GameRun run = new GameRun())
        {
            BuyHarvestController dlg = Boot(run).GetComponentInChildren<BuyHarvestController>();
            // A plot object made for the run, with location 3 to match the BuildingData below and
            // a gather counter of 7. It is registered as the last selected structure through the
            // player's data exchange proxy.
            NvStructure plot = new GameObject("Plot").AddComponent<NvStructure>();
            plot.location = 3;
            plot.mGatherCounter = 7;
            (Player.GetProxy((int)NvProxy.EProxyType.ePT_PlayerDataXChange) as NvPlayerDataXChange).LastSelectedStructure = plot;

            // Harvest purchase for building 600001 at location 3, with 290 and the display name
            // Farm. The panel prices it at 5 coins and 5 minutes.
            dlg.SetBldgData(new BuildingData { bldg_id = 600001, location = 3 }, 290, "Farm");
            dlg.SetStatus(E_BASIC_STAT.STAT_INIT);
            Shown(run, "BuyHarvest");
            Assert.Equal("Harvest Farm now", run.Text(Root + "BuyHarvest/Panel/Building"));
            Assert.Equal("5", run.Text(Root + "BuyHarvest/Panel/NCoin"));
            Assert.Equal("5", run.Text(Root + "BuyHarvest/Panel/Minutes"));

            // Confirming charges 5 coins (40 to 35) and resets the registered plot's counter to 0.
            run.Click(Root + "BuyHarvest/Panel/ConfirmButton");
            run.RunUntil(() => Player.mCoin == 35);
            Assert.Equal(0, plot.mGatherCounter);

            // Opening again for the same building warns instead of offering a purchase.
            dlg.SetStatus(E_BASIC_STAT.STAT_INIT);
            run.RunUntil(() => run.Find("MessageBox/Message") != null);
            Assert.Equal("This building can be harvested already.", run.Text("MessageBox/Message"));
        }
    }

    [Fact]
    public void ElevenTrapsCostElevenTimesThePriceAndGoIntoTheInventory()
    {
        using (GameRun run = new GameRun())
        {
            BuyTrapController dlg = Boot(run).GetComponentInChildren<BuyTrapController>();
            NvInventoryProxy.NvOverlappableItem bought = null;
            // The callback receives the bought stack, and the wait below ends on it.
            dlg.m_CustomCB = (ok, item) => bought = item;
            dlg.m_BuyType = BuyTrapController.E_BUY_TYPE.TRAP;
            // Trap 205010 costs 3 coins each against the 40 coins held; Cost reads total/coins.
            dlg.ItemId = 205010;
            dlg.SetStatus(E_BASIC_STAT.STAT_INIT);
            Shown(run, "BuyTrap");
            Assert.Equal("Spike Trap", run.Text(Root + "BuyTrap/Panel/Name"));
            Assert.Equal("3/40", run.Text(Root + "BuyTrap/Panel/Cost"));

            // 1 + 10 + 1 = 12 traps for 36 coins. Another +10 gives 22 traps for 66 coins, which
            // exceeds 40 and is wrapped in red markup. Then -10 and -1 bring it back to 11 traps
            // for 33 coins.
            run.Click(Root + "BuyTrap/Panel/PlusTenButton");
            run.Click(Root + "BuyTrap/Panel/PlusButton");
            Assert.Equal("36/40", run.Text(Root + "BuyTrap/Panel/Cost"));
            run.Click(Root + "BuyTrap/Panel/PlusTenButton");
            Assert.Equal("[ff0000]66[-]/40", run.Text(Root + "BuyTrap/Panel/Cost"));
            run.Click(Root + "BuyTrap/Panel/MinusTenButton");
            run.Click(Root + "BuyTrap/Panel/MinusButton");
            Assert.Equal("11", run.Text(Root + "BuyTrap/Panel/Num"));
            Assert.Equal("33/40", run.Text(Root + "BuyTrap/Panel/Cost"));

            // Buying 11 leaves 40 - 33 = 7 coins and returns one stack of 11.
            run.Click(Root + "BuyTrap/Panel/ConfirmButton");
            run.RunUntil(() => bought != null);
            Assert.Equal(11, bought.overlappedCount);
            Assert.Equal(7, Player.mCoin);
        }
    }

    [Fact]
    public void ABagCellIsBoughtAndTheOpenerTold()
    {
        using (GameRun run = new GameRun())
        {
            ChargeSceneController ctrl = Boot(run);
            bool told = false;
            // The callback is set after ShowExtend and before Confirm, and it fires once the
            // purchase is done.
            ctrl.ShowExtend(ExtendSlotController.E_EXTEND_TYPE.TYPE_NINJUTSU);
            ctrl.m_ExtendCtrl.m_CustomCB = () => told = true;
            Shown(run, "ExtendSlot");
            // A cell costs 10 coins and the Slot label reads 3. After buying, craft_slot is 3 and
            // coins are 40 - 10 = 30.
            Assert.Equal("10", run.Text(Root + "ExtendSlot/Panel/NCoin"));
            Assert.Equal("3", run.Text(Root + "ExtendSlot/Panel/Slot"));

            run.Click(Root + "ExtendSlot/Panel/ConfirmButton");
            run.RunUntil(() => told);
            Assert.Equal(3, Player.craft_slot);
            Assert.Equal(30, Player.mCoin);
        }
    }
}
