/*
 * Opens the rivals list from the main menu and checks the rank cards. It then checks the examine
 * dialog that replaces the treasure hunt tab: its characters tab with head selection, gear and
 * technique slots and their description panels, and its pets tab with formation slots and a pet
 * card. OpenRivals can edit the seed JSON before boot. Examine clicks a card's ExamineButton and
 * waits for the character avatar plus one second, so every examine assertion starts on the
 * characters tab.
 */
using System;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class RivalTests
{
    const string List = "MainMenuUIRoot/TreasureHuntTab/Camera/List/";
    const string Dlg = "RivalRoot/Camera/RivalDlg/";
    const string Chars = Dlg + "Charas/";
    const string Pets = Dlg + "Pets/";

    static GameRun OpenRivals(Action<JsonNode> editSeed = null)
    {
        GameRun run = new GameRun(editSeed);
        run.Boot();
        run.Click("MainMenuUIRoot/Camera/RivalsButton");
        // Rival4 is the last card the tests read, so its presence means the list is built.
        run.RunUntil(() => run.Find(List + "Rival4") != null);
        return run;
    }

    static void Examine(GameRun run, int card)
    {
        run.Click(List + "Rival" + card + "/ExamineButton");
        run.RunUntil(() => run.Find(Chars + "AvatarShow/RivalCard/Avatar") != null);
        run.Run(1f);
    }

    [Fact]
    public void CardsShowTheRivalsInRankOrder()
    {
        using (GameRun run = OpenRivals())
        {
            Assert.Equal("[ff8000]Raiden[-]", run.Text(List + "Rival0/Name"));
            Assert.Equal("Lv.30", run.Text(List + "Rival0/Level"));
            Assert.Equal("head_4_1", run.Sprite(List + "Rival0/Icon"));
            // Ranks are drawn as digit sprites D0, D1 and so on. Rank 1 needs only one digit, so
            // no D1 exists.
            Assert.Equal("1", run.Sprite(List + "Rival0/Rank/D0"));
            Assert.Null(run.Find(List + "Rival0/Rank/D1"));
            // The first three cards carry gold, silver and copper case sprites.
            Assert.Equal("gold", run.Sprite(List + "Rival0/CaseLeft"));
            Assert.Equal("silver", run.Sprite(List + "Rival1/CaseRight"));
            Assert.Equal("copper", run.Sprite(List + "Rival2/CaseLeft"));

            // Below the top three: a plain card, no Examine; a rank past the player's own (6) is red.
            Assert.Equal("[ffffff]Goro[-]", run.Text(List + "Rival4/Name"));
            Assert.Null(run.Find(List + "Rival3/ExamineButton"));
            Assert.Equal("9", run.Sprite(List + "Rival4/Rank/D0"));
            Assert.Equal(new Color(1f, 40f / 255f, 0f, 1f), run.Find(List + "Rival4/Rank/D0").GetComponent<UISprite>().color);
            Assert.NotEqual(new Color(1f, 40f / 255f, 0f, 1f), run.Find(List + "Rival3/Rank/D0").GetComponent<UISprite>().color);
        }
    }

    [Fact]
    public void ExamineShowsTheRivalsCharactersGearAndTechniques()
    {
        using (GameRun run = OpenRivals())
        {
            Examine(run, 0);
            Assert.Null(run.Find("MainMenuUIRoot/TreasureHuntTab"));
            Assert.Equal("Hayate", run.Text(Chars + "AvatarShow/RivalCard/Card/Name"));
            Assert.Equal("Raiden / Storm Gate", run.Text(Chars + "AvatarShow/RivalCard/Card/Owner"));
            Assert.NotNull(run.Find(Chars + "AvatarShow/RivalCard/Card/ChatButton"));
            Assert.Equal("head_200003", run.Sprite(Chars + "Heads/RivalCharaHead2/Head"));
            // The shown character's head has no Mask; once another head is picked, Head0 gains
            // one.
            Assert.Null(run.Find(Chars + "Heads/RivalCharaHead0/Mask"));

            // Picking a head switches the card, gear and techniques to that character. Suzu has no
            // ChatButton, Equip2 is empty and Craft2 shows MP 20/130.
            run.Click(Chars + "Heads/RivalCharaHead1");
            run.Run(1f);
            Assert.Equal("Suzu", run.Text(Chars + "AvatarShow/RivalCard/Card/Name"));
            Assert.Null(run.Find(Chars + "AvatarShow/RivalCard/Card/ChatButton"));
            Assert.NotNull(run.Find(Chars + "Heads/RivalCharaHead0/Mask"));
            Assert.Equal("equip_100001", run.Sprite(Chars + "Equip1/Icon"));
            Assert.Null(run.Find(Chars + "Equip2/Icon"));
            Assert.Equal("MP 20/130", run.Text(Chars + "Craft2/Mp"));

            run.Click(Chars + "Equip1");
            Assert.Equal("Iron Sword", run.Text(Chars + "EquipDesc/Name"));
            Assert.NotNull(run.Find(Chars + "Equip1/HighLight"));
            // Selecting a technique replaces the gear description and moves the highlight, so only
            // one description and one highlight show at a time.
            run.Click(Chars + "Craft2");
            Assert.Null(run.Find(Chars + "EquipDesc"));
            Assert.Null(run.Find(Chars + "Equip1/HighLight"));
            Assert.Equal("Fire Ball", run.Text(Chars + "CraftDesc/Name"));
            Assert.Equal("MP 20", run.Text(Chars + "CraftDesc/Mp"));

            // An empty slot clears both descriptions.
            run.Click(Chars + "Equip2");
            Assert.Null(run.Find(Chars + "CraftDesc"));
            Assert.Null(run.Find(Chars + "Craft2/HighLight"));
        }
    }

    [Fact]
    public void TheTeamsPortraitsShowWhenARivalsListStartsAtPositionZero()
    {
        // The seed edit puts the first rival's first character at position 0. With the plain seed,
        // head_200003 sits in slot 2 (see the examine test); here it moves to slot 1 and
        // head_200002 fills slot 0.
        using (GameRun run = OpenRivals(seed => seed["rivals"]["players"][0]["charas"][0]["position"] = 0))
        {
            Examine(run, 0);
            Assert.Equal("head_200002", run.Sprite(Chars + "Heads/RivalCharaHead0/Head"));
            Assert.Equal("head_200003", run.Sprite(Chars + "Heads/RivalCharaHead1/Head"));
        }
    }

    [Fact]
    public void PetsTabThenCloseLetsAnotherRivalBeExamined()
    {
        using (GameRun run = OpenRivals())
        {
            Examine(run, 0);
            run.Click(Dlg + "PetsTab");
            run.Run(1f);
            Assert.Equal("Kitsune", run.Text(Pets + "Formation/Slot1/Name"));
            Assert.Equal("Lv.18", run.Text(Pets + "Formation/Slot2/Level"));
            Assert.Equal("", run.Text(Pets + "Formation/Slot3/Name"));
            Assert.Equal("avatar_210051", run.Sprite(Pets + "AvatarShow/RivalPetCard/Avatar"));
            Assert.Equal("[0096ff]Kitsune", run.Text(Pets + "AvatarShow/RivalPetCard/Card/Name"));
            // Slot1 is selected when the tab opens, which is why the card shows Kitsune.
            Assert.NotNull(run.Find(Pets + "Formation/Slot1/HighLight"));

            // Selecting Slot2 swaps the avatar, coloured name and frame to Tanuki and takes the
            // highlight off Slot1.
            run.Click(Pets + "Formation/Slot2");
            run.Run(1f);
            Assert.Equal("avatar_210052", run.Sprite(Pets + "AvatarShow/RivalPetCard/Avatar"));
            Assert.Equal("[00ff00]Tanuki", run.Text(Pets + "AvatarShow/RivalPetCard/Card/Name"));
            Assert.Equal("bear_big_top", run.Sprite(Pets + "AvatarShow/RivalPetCard/Card/FrameTop"));
            Assert.Null(run.Find(Pets + "Formation/Slot1/HighLight"));
            Assert.Null(run.Find(Pets + "NoPet"));

            // Back from the characters tab the pets keep their portraits.
            run.Click(Dlg + "CharasTab");
            run.Click(Dlg + "PetsTab");
            run.Run(1f);
            Assert.Equal("pet_210051", run.Sprite(Pets + "Formation/Slot1/Head"));

            // Closing destroys RivalRoot and the list is rebuilt, which Examine needs before it
            // can click Rival1's button.
            run.Click(Dlg + "CloseButton");
            Assert.Null(run.Find("RivalRoot"));
            run.RunUntil(() => run.Find(List + "Rival4") != null);

            // A rival with no pet on the field: the tab says so.
            Examine(run, 1);
            Assert.Equal("Mizuki / Tide Hall", run.Text(Chars + "AvatarShow/RivalCard/Card/Owner"));
            run.Click(Dlg + "PetsTab");
            run.Run(1f);
            Assert.Equal("This rival fields no pet.", run.Text(Pets + "NoPet"));
            Assert.Null(run.Find(Pets + "AvatarShow"));
        }
    }
}
