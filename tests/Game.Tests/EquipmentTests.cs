/*
 * Checks the equipment tab of the equip and craft dialog: the chosen character's card, worn gear,
 * the bag, and the enchant, sell and cell-extension actions. OpenTab boots a GameRun, taps
 * EquipCraftButton and waits until the card names Hayate and bag cell 0 shows an icon, then runs
 * 0.5 more. Confirmation dialogs and messages appear under NvCommonUIManager's system camera
 * (Sys), and the cell extension under ChargeUIRoot. Money checks start from the default seed's
 * 3500 gold.
 */
using System;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class EquipmentTests
{
    const string V = "MainMenuUIRoot/EquipCraftDialogs/EquipCraft/EquipView/";
    const string Card = V + "AvatarShow/AvatarShow/Card/";
    const string Sys = "NvCommonUIManager/SystemUICamera/";

    static NvPlayer Player
    {
        get { return NvPlayerManager.getInstance().CurrentPlayer; }
    }

    static GameRun OpenTab(Action<JsonNode> editSeed = null)
    {
        GameRun run = new GameRun(editSeed);
        run.Boot();
        run.Click("MainMenuUIRoot/Camera/EquipCraftButton");
        run.RunUntil(() => run.Find(Card + "Name") != null && run.Text(Card + "Name") == "Hayate" && run.Find(V + "Bag/EquipBagCell0/Slot/Icon") != null);
        run.Run(0.5f);
        return run;
    }

    [Fact]
    public void OpenShowsTheFirstCharacterItsGearAndTheBag()
    {
        using (GameRun run = OpenTab())
        {
            // On open the card shows Hayate, with worn slot 1 empty and equip_100002 in slot 2.
            // Bag cells 0 and 15 hold gear, cell 1 carries a Forbid mark, and the bag count is 3.
            Assert.Equal("head_200003", run.Sprite(V + "Heads/CharaHead2/Head"));
            Assert.Equal("avatar_200001", run.Sprite(V + "AvatarShow/AvatarShow/Avatar"));
            Assert.Equal("BG_lv2", run.Sprite(V + "AvatarShow/AvatarShow/BG/Sprite"));
            Assert.StartsWith("HP 560  STR 48", run.Text(Card + "Stats"));
            Assert.Equal("equip_100002", run.Sprite(V + "Worn/Slot2/Icon"));
            Assert.Null(run.Find(V + "Worn/Slot1/Icon"));
            Assert.Equal("equip_100001", run.Sprite(V + "Bag/EquipBagCell0/Slot/Icon"));
            Assert.Equal("equip_100005", run.Sprite(V + "Bag/EquipBagCell15/Slot/Icon"));
            Assert.NotNull(run.Find(V + "Bag/EquipBagCell1/Slot/Forbid"));
            Assert.Equal(3, Player.equip_in_bag);

            // Tapping head 2 switches the card, stats and worn gear to Gen.
            run.Click(V + "Heads/CharaHead2");
            Assert.Equal("Gen", run.Text(Card + "Name"));
            Assert.Equal("equip_100004", run.Sprite(V + "Worn/Slot4/Icon"));
        }
    }

    [Fact]
    public void TapGearDescribesIt()
    {
        using (GameRun run = OpenTab())
        {
            run.Click(V + "Bag/EquipBagCell1/Slot");
            // Chain Mail needs Lv 20, shown in red, and its base attributes are listed with their
            // bonus in parentheses.
            Assert.Equal("Chain Mail", run.Text(V + "Description/Name"));
            Assert.Equal("[ff0000]Lv 20", run.Text(V + "Description/Require"));
            Assert.Equal("HP 60 (+20)  DEF 30 (+15)", run.Text(V + "Description/BaseAttr"));
            Assert.NotNull(run.Find(V + "EnchantButton"));
        }
    }

    [Fact]
    public void PutOnThenTakeOffMovesTheSwordAndTheStats()
    {
        using (GameRun run = OpenTab())
        {
            // Dragging from bag cell 0 to worn slot 1 equips the piece: STR goes from 48 to 68 and
            // the bag count from 3 to 2.
            run.Drag(V + "Bag/EquipBagCell0/Slot", V + "Worn/Slot1");
            Assert.Equal("equip_100001", run.Sprite(V + "Worn/Slot1/Icon"));
            Assert.Null(run.Find(V + "Bag/EquipBagCell0/Slot/Icon"));
            Assert.StartsWith("HP 560  STR 68", run.Text(Card + "Stats"));
            Assert.Equal(2, Player.equip_in_bag);

            // gear of another type or above the character's level is not taken
            run.Drag(V + "Bag/EquipBagCell1/Slot", V + "Worn/Slot2");
            Assert.Equal("equip_100002", run.Sprite(V + "Worn/Slot2/Icon"));

            // Dragging it back into empty cell 2 undoes the move, giving STR 48 and 3 pieces in
            // the bag.
            run.Drag(V + "Worn/Slot1", V + "Bag/EquipBagCell2/Slot");
            Assert.Null(run.Find(V + "Worn/Slot1/Icon"));
            Assert.Equal("equip_100001", run.Sprite(V + "Bag/EquipBagCell2/Slot/Icon"));
            Assert.StartsWith("HP 560  STR 48", run.Text(Card + "Stats"));
            Assert.Equal(3, Player.equip_in_bag);
        }
    }

    [Fact]
    public void EnchantTwiceRaisesTheLevelAndTakesTheCosts()
    {
        using (GameRun run = OpenTab())
        {
            // The first enchant costs 200 and the second 400, and after each OK the dialog shows
            // the next step. Two steps leave the item at +2 and gold at 3500 - 200 - 400 = 2900.
            run.Click(V + "Bag/EquipBagCell0/Slot");
            run.Click(V + "EnchantButton");
            Assert.Equal("Costs: 200", run.Text(Sys + "EquipStrengthenDialog/Cost"));
            run.Click(Sys + "EquipStrengthenDialog/OkButton");
            run.RunUntil(() => run.Text(Sys + "EquipStrengthenDialog/Level") == "+1 > +2");
            run.Click(Sys + "EquipStrengthenDialog/OkButton");
            run.RunUntil(() => run.Text(Sys + "EquipStrengthenDialog/Level") == "+2 > +3");
            Assert.Equal("+2", run.Text(V + "Bag/EquipBagCell0/Slot/Level"));
            Assert.Equal(3500 - 200 - 400, Player.money);
        }
    }

    [Fact]
    public void EnchantShortOfGoldClosesThenShowsTheCost()
    {
        // With 250 gold the first enchant (200) goes through, leaving 50; the dialog closes and
        // the item is +1. The next try costs 400 and shows a message instead of the dialog.
        using (GameRun run = OpenTab(seed => seed["owner"]["gold"] = 250))
        {
            run.Click(V + "Bag/EquipBagCell0/Slot");
            run.Click(V + "EnchantButton");
            run.Click(Sys + "EquipStrengthenDialog/OkButton");
            run.RunUntil(() => run.Find(Sys + "EquipStrengthenDialog/Level") == null);
            Assert.Equal(50, Player.money);
            Assert.Equal("+1", run.Text(V + "Bag/EquipBagCell0/Slot/Level"));

            run.Click(V + "EnchantButton");
            Assert.Equal("Not enough gold: strengthening costs 400", run.Text(Sys + "MessageBox/Message"));
        }
    }

    [Fact]
    public void SellPaysThePriceAndEmptiesTheCell()
    {
        using (GameRun run = OpenTab())
        {
            // Chain Mail sells for 380: gold goes from 3500 to 3880, cell 1 is emptied and 2
            // pieces are left in the bag.
            run.Click(V + "Bag/EquipBagCell1/Slot");
            run.Click(V + "SellButton");
            Assert.Equal("Sells for: 380", run.Text(Sys + "EquipSellDialog/Price"));
            run.Click(Sys + "EquipSellDialog/OkButton");
            Assert.Equal(3500 + 380, Player.money);
            Assert.Null(run.Find(V + "Bag/EquipBagCell1/Slot/Icon"));
            Assert.Equal(2, Player.equip_in_bag);
        }
    }

    [Fact]
    public void LockedCellBuysOneMoreCell()
    {
        // With equip_slot 12, cell 6 is locked and cell 5 is not. Tapping the locked cell opens
        // the charge ExtendSlot dialog, whose confirm unlocks cell 6 and raises equip_slot to 13.
        using (GameRun run = OpenTab(seed => seed["owner"]["equip_slot"] = 12))
        {
            Assert.NotNull(run.Find(V + "Bag/EquipBagCell6/Lock"));
            Assert.Null(run.Find(V + "Bag/EquipBagCell5/Lock"));
            run.Click(V + "Bag/EquipBagCell6/Slot");
            run.RunUntil(() => run.Find("ChargeUIRoot/Camera/Charge/ExtendSlot/Panel/ConfirmButton") != null);
            run.Click("ChargeUIRoot/Camera/Charge/ExtendSlot/Panel/ConfirmButton");
            run.RunUntil(() => run.Find(V + "Bag/EquipBagCell6/Lock") == null);
            Assert.Equal(13, Player.equip_slot);
        }
    }

    [Fact]
    public void ReopenReadsTheCachedList()
    {
        using (GameRun run = OpenTab())
        {
            // Closing and reopening fills the bag again with the same items, and
            // NvEquipmentUISceneView.isCache is true afterwards.
            run.Click("MainMenuUIRoot/EquipCraftDialogs/EquipCraft/CloseButton");
            run.Click("MainMenuUIRoot/Camera/EquipCraftButton");
            run.RunUntil(() => run.Find(V + "Bag/EquipBagCell0/Slot/Icon") != null);
            Assert.Equal("equip_100005", run.Sprite(V + "Bag/EquipBagCell15/Slot/Icon"));
            Assert.True(NvEquipmentUISceneView.isCache);
        }
    }
}
