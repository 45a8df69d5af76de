/*
 * These xUnit tests drive the ninjutsu tab of the equip-craft screen through a GameRun, then check
 * sprites, texts and fields of the current player. Each test calls OpenTab first: it boots, clicks
 * through to the tab and waits until both lists are filled. After that the test taps or drags UI
 * paths. The expected values come from the seed: 3500 money, two techniques in the bag, cell 1
 * locked, and slot 3 of the learnt row empty. Only the short-of-gold test edits the seed, through
 * OpenTab's callback.
 */
using System;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class TechniquesTests
{
    /// <summary>
    /// Both prefixes are joined to relative paths. N is the root of the tab, and Sys is the root of
    /// the dialogs and message boxes that appear over it.
    /// </summary>
    const string N = "MainMenuUIRoot/EquipCraftDialogs/EquipCraft/NinjutsuView/";
    const string Sys = "NvCommonUIManager/SystemUICamera/";

    static NvPlayer Player
    {
        // The getter reads through the manager on every access, so an assertion sees the player as
        // it stands after the clicks before it.
        get { return NvPlayerManager.getInstance().CurrentPlayer; }
    }

    /// <summary>
    /// The callback goes to the GameRun constructor. The gold test uses it to set owner gold to 100
    /// before the game boots.
    /// </summary>
    static GameRun OpenTab(Action<JsonNode> editSeed = null)
    {
        GameRun run = new GameRun(editSeed);
        run.Boot();
        run.Click("MainMenuUIRoot/Camera/EquipCraftButton");
        run.Click("MainMenuUIRoot/EquipCraftDialogs/EquipCraft/NinjutsuTab");
        // A learnt-slot icon and a first bag-cell icon both have to exist before the test acts.
        // After they appear, half a second more of game time passes.
        run.RunUntil(() => run.Find(N + "Learnt/Slot1/Icon") != null && run.Find(N + "Bag/CraftBagCell0/Slot/Icon") != null);
        run.Run(0.5f);
        return run;
    }

    [Fact]
    public void OpenShowsTheLearntTechniquesAndTheBagWithLockedCells()
    {
        using (GameRun run = OpenTab())
        {
            // In the seed, slot 1 holds craft_300001, slot 2 shows MP 25/100 and slot 3 is empty.
            // Bag cells 0 and 15 are filled and cell 1 is locked.
            Assert.Equal("craft_300001", run.Sprite(N + "Learnt/Slot1/Icon"));
            Assert.Equal("MP 25/100", run.Text(N + "Learnt/Slot2/Mp"));
            Assert.Null(run.Find(N + "Learnt/Slot3/Icon"));
            Assert.Equal("craft_300004", run.Sprite(N + "Bag/CraftBagCell15/Slot/Icon"));
            Assert.NotNull(run.Find(N + "Bag/CraftBagCell1/Lock"));
            Assert.Equal(2, Player.craft_in_bag);

            run.Click(N + "Bag/CraftBagCell0/Slot");
            Assert.Equal("Shadow Clone", run.Text(N + "Description/Name"));
            Assert.NotNull(run.Find(N + "EnchantButton"));
        }
    }

    [Fact]
    public void EquipIntoAnEmptySlotThenTakeOff()
    {
        using (GameRun run = OpenTab())
        {
            // Dragging bag cell 0 onto empty slot 3 equips craft_300003 at MP 40/100 and drops the
            // bag count from 2 to 1. Dragging it back reverses all three.
            run.Drag(N + "Bag/CraftBagCell0/Slot", N + "Learnt/Slot3");
            Assert.Equal("craft_300003", run.Sprite(N + "Learnt/Slot3/Icon"));
            Assert.Equal("MP 40/100", run.Text(N + "Learnt/Slot3/Mp"));
            Assert.Equal(1, Player.craft_in_bag);

            run.Drag(N + "Learnt/Slot3", N + "Bag/CraftBagCell0/Slot");
            Assert.Null(run.Find(N + "Learnt/Slot3/Icon"));
            Assert.Equal("craft_300003", run.Sprite(N + "Bag/CraftBagCell0/Slot/Icon"));
            Assert.Equal(2, Player.craft_in_bag);
        }
    }

    [Fact]
    public void SwapTwoLearntThenMoveOneToTheEmptySlot()
    {
        using (GameRun run = OpenTab())
        {
            // A drag between two filled learnt slots swaps them. A drag onto an empty slot moves
            // the technique and leaves its old slot empty.
            run.Drag(N + "Learnt/Slot1", N + "Learnt/Slot2");
            Assert.Equal("craft_300002", run.Sprite(N + "Learnt/Slot1/Icon"));
            Assert.Equal("craft_300001", run.Sprite(N + "Learnt/Slot2/Icon"));

            run.Drag(N + "Learnt/Slot2", N + "Learnt/Slot3");
            Assert.Null(run.Find(N + "Learnt/Slot2/Icon"));
            Assert.Equal("craft_300001", run.Sprite(N + "Learnt/Slot3/Icon"));
            Assert.Equal("MP 20/100", run.Text(N + "Learnt/Slot3/Mp"));
        }
    }

    [Fact]
    public void StrengthenRaisesTheLevelUntilTheDojoIsTooLow()
    {
        using (GameRun run = OpenTab())
        {
            run.Click(N + "Learnt/Slot2");
            run.Click(N + "EnchantButton");
            // The dialog shows the current level and the next one. One OK costs 360 gold and moves
            // both the dialog and slot 2 to +2.
            Assert.Equal("+1 > +2", run.Text(Sys + "CraftStrengthenDialog/Level"));
            run.Click(Sys + "CraftStrengthenDialog/OkButton");
            run.RunUntil(() => run.Text(Sys + "CraftStrengthenDialog/Level") == "+2 > +3");
            Assert.Equal("+2", run.Text(N + "Learnt/Slot2/Level"));
            Assert.Equal(3500 - 360, Player.money);
            // At +2 the dojo requirement shows in red. The second OK leaves the level at +2, and
            // Cancel removes the dialog.
            Assert.Equal("Needs the dojo at: [ff0000]1[-]Lv", run.Text(Sys + "CraftStrengthenDialog/Building"));

            run.Click(Sys + "CraftStrengthenDialog/OkButton");
            Assert.Equal("+2", run.Text(N + "Learnt/Slot2/Level"));
            run.Click(Sys + "CraftStrengthenDialog/CancelButton");
            Assert.Null(run.Find(Sys + "CraftStrengthenDialog/Level"));
        }
    }

    [Fact]
    public void StrengthenShortOfGoldShowsTheCost()
    {
        // A gold value of 100 is below the 150 that slot 1's technique costs, so the enchant
        // button gives a message box instead of the dialog.
        using (GameRun run = OpenTab(seed => seed["owner"]["gold"] = 100))
        {
            run.Click(N + "Learnt/Slot1");
            run.Click(N + "EnchantButton");
            Assert.Equal("Not enough gold: strengthening costs 150", run.Text(Sys + "MessageBox/Message"));
        }
    }

    [Fact]
    public void SellPaysThePrice()
    {
        using (GameRun run = OpenTab())
        {
            run.Click(N + "Bag/CraftBagCell15/Slot");
            run.Click(N + "SellButton");
            run.Click(Sys + "CraftSellDialog/OkButton");
            // Selling cell 15 adds 90 to the seed's 3500, empties the cell and drops the bag count
            // from 2 to 1.
            Assert.Equal(3500 + 90, Player.money);
            Assert.Null(run.Find(N + "Bag/CraftBagCell15/Slot/Icon"));
            Assert.Equal(1, Player.craft_in_bag);
        }
    }

    [Fact]
    public void LockedCellBuysOneMoreCell()
    {
        using (GameRun run = OpenTab())
        {
            // Tapping a locked cell opens the extend-slot panel under the charge UI. Confirming it
            // unlocks cell 1 and raises craft_slot to 3.
            run.Click(N + "Bag/CraftBagCell1/Slot");
            run.RunUntil(() => run.Find("ChargeUIRoot/Camera/Charge/ExtendSlot/Panel/ConfirmButton") != null);
            run.Click("ChargeUIRoot/Camera/Charge/ExtendSlot/Panel/ConfirmButton");
            run.RunUntil(() => run.Find(N + "Bag/CraftBagCell1/Lock") == null);
            Assert.Equal(3, Player.craft_slot);
        }
    }
}
