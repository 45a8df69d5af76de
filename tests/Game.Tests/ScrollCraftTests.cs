/*
 * Tests the equipment craft dialog's forge, compound and fuse pages, opened from the main menu.
 * Each page lists held scrolls in a bag and shows each material as held/needed. Its action button
 * spends scroll, materials and gold and opens a result dialog under the system UI camera. OpenTab
 * boots a fresh run, opens the dialog, picks a tab and waits until the page's first material count
 * exists; Slot reads a bag slot as icon sprite plus count. Further tests cover selling scrolls,
 * jumping to a material's dungeon, reopening a page and retrying after a network failure.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ScrollCraftTests
{
    const string Dialog = "MainMenuUIRoot/EquipCraftDialogs/EquipCraft/";
    const string Forge = Dialog + "ForgeView/";
    const string Compound = Dialog + "CompoundPage/";
    const string Fuse = Dialog + "FusePage/";
    const string Buttons = "ButtonPanel/Anchor-Center/ButtonOffset/ButtonGroup/";
    const string System = "NvCommonUIManager/SystemUICamera/";

    // Seeded forge scrolls (slots filled column-first): 0 Iron Sword Scroll x3 (Iron Ore 2, Cedar Log 1,
    // 300 gold: all held), 4 Steel Katana Scroll x1 (Iron Ore 3, Wolf Fang 2: none held, Iron 1).
    static GameRun OpenTab(string tab, string page)
    {
        GameRun run = new GameRun();
        run.Boot();
        run.Click("MainMenuUIRoot/Camera/EquipCraftButton");
        run.Click(Dialog + tab);
        run.RunUntil(() => run.Find(page + "Material1/Num") != null);
        return run;
    }

    static string Slot(GameRun run, string page, int i)
    {
        // Returns, for example, "scroll_400001 3". It throws if the slot has no Icon, so use Find
        // directly for an emptied slot.
        return run.Find(page + "ScrollBagList/ScrollBagSlot" + i + "/Icon").GetComponent<UISprite>().spriteName + " " + run.Text(page + "ScrollBagList/ScrollBagSlot" + i + "/Number");
    }

    [Fact]
    public void ForgeSpendsScrollMaterialsAndGoldAndShowsTheNewGear()
    {
        using (GameRun run = OpenTab("ForgeTab", Forge))
        {
            Assert.Equal("scroll_400001 3", Slot(run, Forge, 0));
            Assert.Equal("Iron Sword Scroll", run.Text(Forge + "ScrollName"));
            // Counts read held/needed: 6 Iron Ore held against 2 needed, and 1 Cedar Log against
            // 1.
            Assert.Equal("6/2", run.Text(Forge + "Material1/Num"));
            Assert.Equal("1/1", run.Text(Forge + "Material2/Num"));

            run.Click(Forge + Buttons + "EnchantButton");
            run.RunUntil(() => run.Find(System + "EquipSmithDialog/Lines") != null);
            Assert.Equal("[00ff00]Iron Sword[-]\nNeeds Lv.1\n", run.Text(System + "EquipSmithDialog/Lines"));
            // One forge spends 2 ore (6 to 4), the only Cedar Log (now 0, shown in red) and 300
            // gold (3500 to 3200).
            Assert.Equal("4/2", run.Text(Forge + "Material1/Num"));
            Assert.Equal("[ff0000]0[-]/1", run.Text(Forge + "Material2/Num"));
            Assert.Equal("Gold 3200", run.Text("MainMenuUIRoot/Camera/PlayerGold"));

            run.Click(System + "EquipSmithDialog/OkButton");
            // Once the result dialog is dismissed, the bag slot shows the spent scroll: 3 to 2.
            Assert.Equal("scroll_400001 2", Slot(run, Forge, 0));
            Assert.Null(run.Find(System + "EquipSmithDialog/Lines"));
        }
    }

    [Fact]
    public void MissingMaterialIsRedAndForgeStaysDisabled()
    {
        using (GameRun run = OpenTab("ForgeTab", Forge))
        {
            run.Click(Forge + "ScrollBagList/ScrollBagSlot4");
            run.RunUntil(() => run.Text(Forge + "ScrollName") == "Steel Katana Scroll");
            run.Run(0.5f);
            Assert.Equal("[ff0000]0[-]/2", run.Text(Forge + "Material2/Num"));
            Assert.Equal("[ff0000]0[-]/1", run.Text(Forge + "Material3/Num"));

            // With materials short the button does nothing: two seconds later there is no result
            // dialog, and the scroll count and gold are unchanged.
            run.Click(Forge + Buttons + "EnchantButton");
            run.Run(2f);
            Assert.Null(run.Find(System + "EquipSmithDialog/Lines"));
            Assert.Equal("scroll_400002 1", Slot(run, Forge, 4));
            Assert.Equal("Gold 3500", run.Text("MainMenuUIRoot/Camera/PlayerGold"));
        }
    }

    [Fact]
    public void ForwardOpensTheAreaOfTheMaterialsDungeonAndIronGivesItsMessage()
    {
        using (GameRun run = OpenTab("ForgeTab", Forge))
        {
            run.Click(Forge + "ScrollBagList/ScrollBagSlot4");
            run.Run(0.5f);
            // Iron has no dungeon, so Forward shows a message and the dungeon id stays 0.
            run.Click(Forge + "Material3");
            Assert.Equal("Iron", run.Text(Forge + "MaterialName3"));
            run.Click(Forge + Buttons + "ForwardButton");
            Assert.Equal("Iron is sold at the smithy.", run.Text("MessageBox/Message"));
            Assert.Equal(0, NvPlayerManager.getInstance().GetDungeonId());
        }
        // A second fresh run, so the dungeon id checked below comes only from the Wolf Fang
        // forward.
        using (GameRun run = OpenTab("ForgeTab", Forge))
        {
            run.Click(Forge + "ScrollBagList/ScrollBagSlot4");
            run.Run(0.5f);
            run.Click(Forge + "Material2");
            Assert.Equal("Wolf Fang", run.Text(Forge + "MaterialName2"));
            run.Click(Forge + Buttons + "ForwardButton");
            run.RunUntil(() => run.Find("AreaUIRoot") != null);
            Assert.Equal(610102, NvPlayerManager.getInstance().GetDungeonId());
        }
    }

    [Fact]
    public void SellTwoScrollsPaysHalfPriceAndLowersTheCount()
    {
        using (GameRun run = OpenTab("ForgeTab", Forge))
        {
            // After three presses the count reads 3; one press back makes it 2, priced at 100.
            // Selling adds 100 to the seed's 3500 gold and takes 2 of the 3 scrolls.
            run.Click(Forge + Buttons + "SellButton");
            run.Click(System + "ItemSellDlg/PlusButton");
            run.Click(System + "ItemSellDlg/PlusButton");
            run.Click(System + "ItemSellDlg/PlusButton");
            Assert.Equal("3", run.Text(System + "ItemSellDlg/Num"));
            run.Click(System + "ItemSellDlg/MinusButton");
            Assert.Equal("100", run.Text(System + "ItemSellDlg/CoinNum"));
            run.Click(System + "ItemSellDlg/OkButton");
            run.RunUntil(() => run.Text("MainMenuUIRoot/Camera/PlayerGold") == "Gold 3600");
            Assert.Equal("scroll_400001 1", Slot(run, Forge, 0));
        }
    }

    [Fact]
    public void FuseMakesTheItem()
    {
        using (GameRun run = OpenTab("FuseTab", Fuse))
        {
            Assert.Equal("scroll_400201 2", Slot(run, Fuse, 0));
            run.Click(Fuse + Buttons + "EnchantButton");
            run.RunUntil(() => run.Find(System + "ItemUseMessage/ItemName") != null);
            Assert.Equal("Healing Salve", run.Text(System + "ItemUseMessage/ItemName"));
            Assert.Equal("4/2", run.Text(Fuse + "Material1/Num"));
            run.Click(System + "ItemUseMessage/ItemUseOk");
            // Dismissing the result lowers the fuse scroll from 2 to 1.
            Assert.Equal("scroll_400201 1", Slot(run, Fuse, 0));
        }
    }

    [Fact]
    public void CompoundMakesTheTechnique()
    {
        using (GameRun run = OpenTab("CompoundTab", Compound))
        {
            Assert.Equal("scroll_400101 1", Slot(run, Compound, 0));
            run.Click(Compound + Buttons + "CompoundButton");
            run.RunUntil(() => run.Find(System + "CraftCompoundDialog/Lines") != null);
            Assert.Equal("Fire Ball\nAny school Needs Lv.1\nA ball of flame from the mouth.", run.Text(System + "CraftCompoundDialog/Lines"));
            Assert.Equal("[ff0000]0[-]/1", run.Text(Compound + "Material1/Num"));
            run.Click(System + "CraftCompoundDialog/OkButton");
            // The only compound scroll is used up, so slot 0 loses its Icon and Slot cannot read
            // it here.
            Assert.Null(run.Find(Compound + "ScrollBagList/ScrollBagSlot0/Icon"));
        }
    }

    [Fact]
    public void ReopenReplaysTheCacheAndAfterAForgeAsksAgain()
    {
        using (GameRun run = OpenTab("ForgeTab", Forge))
        {
            // Switching to Fuse and back reopens the forge page, and the count still reads 3.
            run.Click(Dialog + "FuseTab");
            run.Click(Dialog + "ForgeTab");
            run.RunUntil(() => run.Find(Forge + "ScrollBagList/ScrollBagSlot0/Number") != null);
            Assert.Equal("scroll_400001 3", Slot(run, Forge, 0));

            run.Click(Forge + Buttons + "EnchantButton");
            run.RunUntil(() => run.Find(System + "EquipSmithDialog/OkButton") != null);
            run.Click(System + "EquipSmithDialog/OkButton");
            // After a forge the same switch must show the new state: 2 scrolls, and the used Cedar
            // Log in red.
            run.Click(Dialog + "FuseTab");
            run.Click(Dialog + "ForgeTab");
            run.RunUntil(() => run.Find(Forge + "Material2/Num") != null);
            Assert.Equal("scroll_400001 2", Slot(run, Forge, 0));
            Assert.Equal("[ff0000]0[-]/1", run.Text(Forge + "Material2/Num"));
            // Only the open forge's sell and result dialogs are left, none of the earlier opens.
            Assert.Equal(2, run.Find("NvCommonUIManager/SystemUICamera").transform.Cast<Transform>().Count(t => t.name == "ItemSellDlg" || t.name == "EquipSmithDialog"));
        }
    }

    [Fact]
    public void ACraftThatFailedOnTheNetworkCanBeTriedAgain()
    {
        // Each row holds the tab to open, the page path, the action button, and the result widget
        // that proves the retried craft went through.
        string[][] pages =
        {
            new[] { "ForgeTab", Forge, "EnchantButton", "EquipSmithDialog/Lines" },
            new[] { "CompoundTab", Compound, "CompoundButton", "CraftCompoundDialog/Lines" },
            new[] { "FuseTab", Fuse, "EnchantButton", "ItemUseMessage/ItemName" },
        };
        foreach (string[] page in pages)
        {
            using (GameRun run = OpenTab(page[0], page[1]))
            {
                // The saved URL is put back before the retry, so the second click uses the usual
                // server.
                string server = PlayerPrefs.GetString("ServerUrl");
                // The request to this local address fails. The first click must only log the
                // failure and leave the button usable for the retry.
                PlayerPrefs.SetString("ServerUrl", "http://127.0.0.1:9/");
                run.Click(page[1] + Buttons + page[2]);
                Assert.Contains("failed", run.Log);
                PlayerPrefs.SetString("ServerUrl", server);
                run.Click(page[1] + Buttons + page[2]);
                run.RunUntil(() => run.Find(System + page[3]) != null);
            }
        }
    }
}
