/*
 * Checks the building list dialog that opens from an empty plot on the main menu: the kinds
 * listed, their built marks, counts, costs and requirements, and what building does. OpenList
 * boots a GameRun and waits until Plot1 reads Empty plot. It then taps the plot and waits until
 * the page's Count label has text. Shown only tests whether an object exists. Requirement lines
 * are black ([000000]) when met and red ([ff0000]) when not.
 */
using System;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class BuildingListTests
{
    const string Page = "MainMenuUIRoot/BuildingListDialog/BuildingListPage/";
    const string List = Page + "BuildingList/";

    // The list: 0 Farm (needs met, 1 of 2 built), 1 Storehouse (1 of 1), 2 Workshop (needs unmet), 3 Dojo (needs met, 0 of 1).
    static GameRun OpenList(Action<JsonNode> editSeed = null)
    {
        GameRun run = new GameRun(editSeed);
        run.Boot();
        run.RunUntil(() => run.Text("MainMenuUIRoot/Camera/Plot1/Label") == "Empty plot");
        run.Click("MainMenuUIRoot/Camera/Plot1");
        run.RunUntil(() => run.Find(Page + "Count") != null && run.Text(Page + "Count") != "");
        return run;
    }

    static bool Shown(GameRun run, string path)
    {
        return run.Find(path) != null;
    }

    [Fact]
    public void OpenListsTheBuildableKindsAndShowsTheFirst()
    {
        using (GameRun run = OpenList())
        {
            // Icons are named after the building id, and item 0 is the Farm.
            Assert.Equal("bldg_600001", run.Find(List + "BuildingItem0/Icon").GetComponent<UISprite>().spriteName);
            // The Storehouse, 1 of 1 built, carries the Built mark, and the Farm, 1 of 2 built,
            // does not. There is no fifth item.
            Assert.True(Shown(run, List + "BuildingItem1/Built"));
            Assert.False(Shown(run, List + "BuildingItem0/Built"));
            Assert.False(Shown(run, List + "BuildingItem4"));
            // Count and Material0 describe the first item, which is selected on open.
            Assert.Equal("[000000](1/2)", run.Text(Page + "Count"));
            Assert.Equal("[000000]Iron Orex2", run.Text(Page + "Material0"));

            // A selection is not kept. After picking item 2, closing the dialog and tapping the
            // plot again, item 0 is highlighted and its gold cost of 500 is shown.
            run.Click(List + "BuildingItem2");
            run.Click("MainMenuUIRoot/BuildingListDialog/CloseButton");
            run.Click("MainMenuUIRoot/Camera/Plot1");
            Assert.True(Shown(run, List + "BuildingItem0/Highlight"));
            Assert.False(Shown(run, List + "BuildingItem2/Highlight"));
            Assert.Equal("[000000]500", run.Text(Page + "Gold"));
        }
    }

    [Fact]
    public void SelectShowsEachRequirementMetOrNot()
    {
        using (GameRun run = OpenList())
        {
            // The Workshop's needs: Iron Ore x2 is met, Cedar Log x3 is not, and neither is the
            // building condition.
            run.Click(List + "BuildingItem2");
            Assert.Equal("[000000]10 Lv", run.Text(Page + "Level"));
            Assert.Equal("[000000]100", run.Text(Page + "Maturity"));
            Assert.Equal("[000000]Iron Orex2", run.Text(Page + "Material0"));
            Assert.Equal("[ff0000]Cedar Logx3", run.Text(Page + "Material1"));
            Assert.Equal("[ff0000]Dojo 1 Lv, Farm 1 Lv", run.Text(Page + "Condition"));
        }
    }

    [Fact]
    public void BuildPutsTheBuildingOnThePlotAndMarksItBuilt()
    {
        using (GameRun run = OpenList())
        {
            // Building the Dojo labels Plot1 with it, charges the gold and closes the dialog.
            run.Click(List + "BuildingItem3");
            run.Click(Page + "BuildButton");
            Assert.Equal("Dojo", run.Text("MainMenuUIRoot/Camera/Plot1/Label"));
            Assert.Equal("Gold 2700", run.Text("MainMenuUIRoot/Camera/PlayerGold"));
            Assert.False(Shown(run, "MainMenuUIRoot/BuildingListDialog"));

            // A built plot no longer opens the list. From Plot2 the Dojo shows as built (1 of 1),
            // while the Build button is still present.
            run.Click("MainMenuUIRoot/Camera/Plot1");
            Assert.False(Shown(run, "MainMenuUIRoot/BuildingListDialog"));
            run.Click("MainMenuUIRoot/Camera/Plot2");
            Assert.True(Shown(run, List + "BuildingItem3/Built"));
            Assert.True(Shown(run, Page + "BuildButton"));
        }
    }

    [Fact]
    public void ADisabledBuildOnlyPlaysTheUnableSoundAndARefusedOneOffersBuildAgain()
    {
        // The server knows no plot 1, so it refuses a construction there.
        using (GameRun run = OpenList(seed => seed["construction"]["plots"] = new JsonArray(2, 3)))
        {
            // The Workshop's needs are unmet, so Build only plays se_unable: the dialog stays open
            // and the plot stays empty.
            run.Click(List + "BuildingItem2");
            run.Click(Page + "BuildButton");
            Assert.Contains("se_unable", (Singlton.getInstance("NvSoundController") as NvSoundController).mPlayedSe);
            Assert.True(Shown(run, "MainMenuUIRoot/BuildingListDialog"));
            Assert.Equal("Empty plot", run.Text("MainMenuUIRoot/Camera/Plot1/Label"));

            // The Dojo's needs are met, but the refused request leaves the plot empty and the
            // Build button in place.
            run.Click(List + "BuildingItem3");
            run.Click(Page + "BuildButton");
            Assert.Equal("Empty plot", run.Text("MainMenuUIRoot/Camera/Plot1/Label"));
            Assert.True(Shown(run, Page + "BuildButton"));
        }
    }
}
