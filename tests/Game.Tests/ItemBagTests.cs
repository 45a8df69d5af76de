using UnityEngine;
using Xunit;

public class ItemBagTests
{
    const string Page = "MainMenuUIRoot/ItemDialog/ItemPage/";
    const string Buttons = Page + "ButtonPanel/Anchor-Center/ButtonOffset/ButtonGroup/";
    const string Sell = "NvCommonUIManager/SystemUICamera/ItemSellDlg/";
    const string Use = "NvCommonUIManager/SystemUICamera/ItemUseMessage/";

    // Seeded slots (filled column-first): 2 Old Lantern, 5 Herb Bundle x5, 6 Empty Box, 8 Healing Salve, 9 Traveler's Pack x3.
    static GameRun OpenBag()
    {
        GameRun run = new GameRun();
        run.Boot();
        run.Click("MainMenuUIRoot/Camera/ItemDialogButton");
        // Slot 5 holds a stack in the seed, so its Number label appearing means the inventory
        // reply has filled the list; reading slots right after the tap would race the request.
        run.RunUntil(() => run.Find(Page + "ItemBagList/ItemBagSlot5/Number") != null);
        return run;
    }

    static string Slot(GameRun run, int i)
    {
        // Throws rather than returning null when the slot has no Icon child, so it is used only on
        // filled slots; empty ones are checked with Find directly.
        return run.Find(Page + "ItemBagList/ItemBagSlot" + i + "/Icon").GetComponent<UISprite>().spriteName + " " + run.Text(Page + "ItemBagList/ItemBagSlot" + i + "/Number");
    }

    static bool Shown(GameRun run, string path)
    {
        return run.Find(path) != null;
    }

    [Fact]
    public void OpenListsTheSeededItems()
    {
        using (GameRun run = OpenBag())
        {
            Assert.Equal("item_203001 5", Slot(run, 5));
            Assert.Equal("item_203002 3", Slot(run, 9));
            // Slot 0 holds a material, listed ahead of the seeded items, and slot 3 is empty, so
            // it has no Icon at all.
            Assert.Equal("mat_204001 6", Slot(run, 0));
            Assert.Null(run.Find(Page + "ItemBagList/ItemBagSlot3/Icon"));
        }
    }

    [Fact]
    public void SelectShowsNameLevelAndTheUseButtonsTheItemAllows()
    {
        using (GameRun run = OpenBag())
        {
            run.Click(Page + "ItemBagList/ItemBagSlot2");
            // A single item shows X1 and its level requirement in red; with only one there is
            // nothing to use all of.
            Assert.Equal("Old Lantern [-]X1", run.Text(Page + "ItemName"));
            Assert.Equal("Needs Lv.[ff0000]20[-]", run.Text(Page + "ItemRegLevel"));
            Assert.True(Shown(run, Buttons + "UseButton"));
            Assert.False(Shown(run, Buttons + "UseAllButton"));

            // A stack of three adds the use-all button, and an item with no level requirement
            // hides that label altogether.
            run.Click(Page + "ItemBagList/ItemBagSlot9");
            Assert.True(Shown(run, Buttons + "UseAllButton"));
            Assert.False(Shown(run, Page + "ItemRegLevel"));

            run.Click(Page + "ItemBagList/ItemBagSlot8");
            Assert.Equal("Healing Salve [-]X2", run.Text(Page + "ItemName"));
            // Healing Salve can be sold but not used.
            Assert.False(Shown(run, Buttons + "UseButton"));
            Assert.True(Shown(run, Buttons + "SellButton"));
        }
    }

    [Fact]
    public void SellTakesCountWithinTheStackAndPaysHalfPrice()
    {
        using (GameRun run = OpenBag())
        {
            run.Click(Page + "ItemBagList/ItemBagSlot5");
            run.Click(Buttons + "SellButton");
            // Plus raises the count from 1 to 2, and 2 × 15 gives the 30 coins shown; after OK,
            // gold goes from 3500 to 3530 and the stack from 5 to 3.
            run.Click(Sell + "PlusButton");
            Assert.Equal("2", run.Text(Sell + "Num"));
            Assert.Equal("30", run.Text(Sell + "CoinNum"));
            run.Click(Sell + "OkButton");
            Assert.Equal("item_203001 3", Slot(run, 5));
            Assert.Equal("Gold 3530", run.Text("MainMenuUIRoot/Camera/PlayerGold"));

            run.Click(Buttons + "SellButton");
            // Bounds: Max sets the 3 left and Plus cannot pass it; Min drops to 1 and Minus cannot
            // go below it. Selling all 3 pays 45 (3530 + 45 = 3575) and empties slot 5, so the
            // list closes up and slot 5 then shows the item_203002 stack.
            run.Click(Sell + "MaxButton");
            run.Click(Sell + "PlusButton");
            Assert.Equal("3", run.Text(Sell + "Num"));
            run.Click(Sell + "MinusButton");
            run.Click(Sell + "MinButton");
            run.Click(Sell + "MinusButton");
            Assert.Equal("1", run.Text(Sell + "Num"));
            run.Click(Sell + "MaxButton");
            run.Click(Sell + "OkButton");
            Assert.Equal("Gold 3575", run.Text("MainMenuUIRoot/Camera/PlayerGold"));
            Assert.Equal("item_203002 3", Slot(run, 5));
        }
    }

    [Fact]
    public void UseOneShowsItsRewardAndAnEmptyOneTheNotice()
    {
        using (GameRun run = OpenBag())
        {
            run.Click(Page + "ItemBagList/ItemBagSlot5");
            run.Click(Buttons + "UseButton");
            // Using one Herb Bundle rewards two Healing Salves: the bundle drops from 5 to 4, and
            // after OK the salve stack in slot 8 goes from 2 to 4.
            Assert.Equal("Healing Salve", run.Text(Use + "ItemName"));
            Assert.Equal("X2", run.Text(Use + "ItemNum"));
            Assert.Equal("item_203001 4", Slot(run, 5));
            run.Click(Use + "ItemUseOk");
            Assert.Equal("item_30001 4", Slot(run, 8));

            run.Click(Page + "ItemBagList/ItemBagSlot6");
            run.Click(Buttons + "UseButton");
            // The Empty Box gives nothing, so a message box opens instead of the reward dialog.
            Assert.Equal("Nothing came of it.", run.Text("NvCommonUIManager/SystemUICamera/MsgItemUseInfo/Message"));

            run.Click(Page + "ItemBagList/ItemBagSlot2");
            run.Click(Buttons + "UseButton");
            // Using the Old Lantern leaves slot 2 holding a different item, item_203003, with a
            // count of 1.
            Assert.Equal("item_203003 1", Slot(run, 2));
        }
    }

    [Fact]
    public void UseAfterAPauseShowsItsRewardAndAUsePendingOverAPauseLeavesUseWorking()
    {
        using (GameRun run = OpenBag())
        {
            // OnApplicationPause goes to the parent of ItemBagList, the page object; a pause and
            // resume before any use must leave use working.
            GameObject page = run.Find(Page + "ItemBagList").transform.parent.gameObject;
            page.SendMessage("OnApplicationPause", true);
            page.SendMessage("OnApplicationPause", false);
            run.Click(Page + "ItemBagList/ItemBagSlot5");
            run.Click(Buttons + "UseButton");
            Assert.Equal("Healing Salve", run.Text(Use + "ItemName"));
            run.Click(Use + "ItemUseOk");

            run.Click(Page + "ItemBagList/ItemBagSlot5");
            // The click is sent straight to the button rather than through Click, so no game time
            // runs and the use request is still pending when the pause arrives. The test expects
            // no reward dialog from that reply, and a later use still works even though no resume
            // is sent.
            run.Find(Buttons + "UseButton").SendMessage("OnClick", null);
            page.SendMessage("OnApplicationPause", true);
            run.Run(1f);
            Assert.False(Shown(run, Use + "ItemName"));
            run.Click(Buttons + "UseButton");
            Assert.Equal("Healing Salve", run.Text(Use + "ItemName"));
        }
    }

    [Fact]
    public void UseAllAsksThenUsesTheWholeStack()
    {
        using (GameRun run = OpenBag())
        {
            run.Click(Page + "ItemBagList/ItemBagSlot9");
            run.Click(Buttons + "UseAllButton");
            // MessageBoxButton2 declines the question and leaves the stack of 3 untouched;
            // MessageBoxButton1 below accepts it.
            run.Click("NvCommonUIManager/SystemUICamera/MsgItemUseInfo/MessageBoxButton2");
            Assert.Equal("item_203002 3", Slot(run, 9));

            run.Click(Buttons + "UseAllButton");
            run.Click("NvCommonUIManager/SystemUICamera/MsgItemUseInfo/MessageBoxButton1");
            // The whole stack yields one listed line per reward kind: 300 gold, taking 3500 to
            // 3800, and three Rice Balls; the slot is then empty.
            Assert.Equal("Gold X300\nRice Ball X3", run.Text(Use + "ItemList"));
            Assert.Equal("Gold 3800", run.Text("MainMenuUIRoot/Camera/PlayerGold"));
            Assert.False(Shown(run, Page + "ItemBagList/ItemBagSlot9/Icon"));
        }
    }
}
