/*
 * Drives the battle flow end to end through GameRun. Each fact boots a game, walks from the main
 * menu through the world map and the area into a dungeon, and then runs frames until a UI
 * condition holds. It then checks fighter labels, dialog state and player data. EnterDungeon holds
 * that shared walk, and Opened reads a dialog's isOpened flag under FightUIRoot. Seed edits are
 * handed to GameRun's constructor as a callback on the seed JSON, and each run is disposed by its
 * using block.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class BattleTests
{
    /// <summary>
    /// Path prefix of the fight scene's fighters: Ours1 is on the player's side, and Theirs1 and
    /// Theirs2 are the enemies.
    /// </summary>
    const string Fighters = "FightScene/Fighters/";

    /// <summary>
    /// Leaves the run at the start of the fight in the given dungeon, named by its id under the
    /// area's Dungeons node. Each click that changes screens is followed by RunUntil on an object
    /// of the next screen, so the following click finds its target. The world map counts as ready
    /// once its description text is non-empty, and the fight once Theirs1 exists. The caller owns
    /// the returned run and disposes it.
    /// </summary>
    static GameRun EnterDungeon(string dungeon, Action<JsonNode> editSeed = null)
    {
        GameRun run = new GameRun(editSeed);
        run.Boot();
        run.Click("MainMenuUIRoot/Camera/MapButton");
        run.RunUntil(() => !string.IsNullOrEmpty(run.Text("WorldMapUIRoot/Camera/Map/Panel/Anchor/Description")));
        run.Click("WorldMapUIRoot/Camera/Map/Panel/Anchor/EnterButton");
        run.RunUntil(() => run.Find("AreaUIRoot") != null);
        run.Click("AreaUIRoot/Camera/Dungeons/" + dungeon);
        run.RunUntil(() => run.Find(Fighters + "Theirs1") != null);
        return run;
    }

    /// <summary>
    /// True when the named dialog under FightUIRoot exists and its NvUIDialogBase reports isOpened.
    /// An absent dialog gives false.
    /// </summary>
    static bool Opened(GameRun run, string dialog)
    {
        GameObject obj = run.Find("FightUIRoot/" + dialog);
        return obj != null && obj.GetComponent<NvUIDialogBase>().isOpened;
    }

    [Fact]
    public void EnteringADungeonShowsTheFightersPlaysEachActionAndEndsWithTheBanner()
    {
        using (GameRun run = EnterDungeon("610101"))
        {
            // Read as soon as Theirs1 exists: the enemy is at full HP and this is the first of
            // three battles.
            Assert.Equal("Kaede Lv.12", run.Text(Fighters + "Ours1/Name"));
            Assert.Equal("HP 50/50", run.Text(Fighters + "Theirs1/Hp"));
            Assert.Equal("Battle 1/3", run.Text("FightUIRoot/BattleBegin/Step"));
            // A hurt motion that ends with no hurt current (none yet) changes nothing.
            run.Find(Fighters + "Ours1").GetComponent<NvPlayerBattle>().OnHurtEnd();

            // The wolf is the fastest: its turn comes first on the HUD's right half.
            run.RunUntil(() => Opened(run, "BattleHud"));
            // HUD names carry a color markup prefix, and while the wolf acts the Left half does
            // not exist yet.
            Assert.Equal("[ffffff]Wolf", run.Text("FightUIRoot/BattleHud/Right/Name"));
            Assert.Null(run.Find("FightUIRoot/BattleHud/Left"));
            // Kaede's turn follows and fills the Left half.
            run.RunUntil(() => run.Find("FightUIRoot/BattleHud/Left") != null);
            Assert.Equal("[0096ff]Kaede", run.Text("FightUIRoot/BattleHud/Left/Name"));

            // The whole fight then plays out, so RunUntil gets 60 as its second argument, as in
            // the other waits over a full fight. Both enemies end at 0 HP with the down marker.
            run.RunUntil(() => Opened(run, "BattleEnd"), 60f);
            Assert.Equal("Victory", run.Text("FightUIRoot/BattleEnd/Result"));
            Assert.Equal("HP 0/50 down", run.Text(Fighters + "Theirs1/Hp"));
            Assert.Equal("HP 0/40 down", run.Text(Fighters + "Theirs2/Hp"));
        }
    }

    [Fact]
    public void AWonFightsRewardIsAddedToThePlayerAndOkGoesBackToTheArea()
    {
        using (GameRun run = EnterDungeon("610101"))
        {
            NvPlayer player = NvPlayerManager.getInstance().CurrentPlayer;
            // Exp and gold are captured before the reward, so the checks compare differences (+120
            // exp, +300 gold) rather than seed totals. The reward is already added by the time its
            // dialog opens.
            int exp = player.exp, gold = player.money;
            run.RunUntil(() => Opened(run, "BattleReward"), 60f);
            Assert.Equal("Exp +120", run.Text("FightUIRoot/BattleReward/Exp"));
            Assert.Equal("Rice Ball x1", run.Text("FightUIRoot/BattleReward/Item0"));
            Assert.Equal(exp + 120, player.exp);
            Assert.Equal(gold + 300, player.money);

            // No frames run between the click and the check, so the return to AreaUIRoot happens
            // within the click.
            run.Click("FightUIRoot/BattleReward/OkButton");
            Assert.NotNull(run.Find("AreaUIRoot"));
        }
    }

    [Fact]
    public void ALostDungeonOffersRevivalThenGivingUpGoesToTheVillage()
    {
        // Dungeon 610103 is one the party loses, so the revival offer opens and the reward dialog
        // does not.
        using (GameRun run = EnterDungeon("610103"))
        {
            run.RunUntil(() => Opened(run, "BattleResurrection"), 60f);
            Assert.False(Opened(run, "BattleReward"));

            // Continuing starts the fight again: BattleBegin opens and the enemy is back at its
            // full 600 HP.
            run.Click("FightUIRoot/BattleResurrection/ContinueButton");
            run.RunUntil(() => Opened(run, "BattleBegin"));
            Assert.Equal("HP 600/600", run.Text(Fighters + "Theirs1/Hp"));

            // After the second loss, giving up leaves the fight for MainMenuUIRoot.
            run.RunUntil(() => Opened(run, "BattleResurrection"), 60f);
            run.Click("FightUIRoot/BattleResurrection/GiveUpButton");
            Assert.NotNull(run.Find("MainMenuUIRoot"));
        }
    }

    [Fact]
    public void APoisonIsShownTakesEffectAndIsRemovedWithoutStoppingTheFight()
    {
        // Seed edits: team member 1 gets skill 110002 in the first of its three skill slots and a
        // speed of 20. The first enemy of dungeon 610101 gets 140 HP.
        Action<JsonNode> poisonFirst = seed =>
        {
            seed["team"][1]["skills"] = new JsonArray(110002, 0, 0);
            seed["team"][1]["spd"] = 20;
            seed["dungeon_teams"]["610101"]["enemies"][0]["hp"] = 140;
        };
        using (GameRun run = EnterDungeon("610101", poisonFirst))
        {
            // The buff label first shows the poison as applied, then as it takes effect, before
            // the fight ends.
            run.RunUntil(() => run.Text(Fighters + "Theirs1/Buff") == "Poison");
            run.RunUntil(() => run.Text(Fighters + "Theirs1/Buff") == "Poison takes effect");
            run.RunUntil(() => Opened(run, "BattleEnd"), 90f);
            Assert.Equal("Victory", run.Text("FightUIRoot/BattleEnd/Result"));
            // Buff 310001 is no longer found on the first enemy once the fight is over.
            Assert.Null(run.Find(Fighters + "Theirs1").GetComponent<NvPlayerBattle>().FindBuffIns(310001));
        }
    }

    [Fact]
    public void TheFightersViewerDescribesTheTappedFighter()
    {
        using (GameRun run = EnterDungeon("610101"))
        {
            // Fighter viewer opened from the fight camera's PetButton; its Left node lists the
            // player's fighters by slot, starting with Kaede in slot 0.
            const string Left = "FightUIRoot/BattlePetShow/Left/Node/";
            run.Click("FightUIRoot/Camera/PetButton");
            Assert.Equal("[0096ff]Kaede", run.Text(Left + "Desc/Name"));

            // Tapping slot 1 switches the description to Hayate and moves the highlight from slot
            // 0 to slot 1.
            run.Click(Left + "Slot1");
            Assert.Equal("[00ff00]Hayate", run.Text(Left + "Desc/Name"));
            Assert.NotNull(run.Find(Left + "Slot1/Highlight"));
            Assert.Null(run.Find(Left + "Slot0/Highlight"));
        }
    }

    [Fact]
    public void SkippingShowsTheRestOfTheFightAtOnceAndEndsIt()
    {
        using (GameRun run = EnterDungeon("610101"))
        {
            // The checks follow the click with no frames run, so skipping resolves the rest of the
            // fight within the click. The reward dialog still opens afterwards.
            run.Click("FightUIRoot/Camera/SkipButton");
            Assert.Equal("Victory", run.Text("FightUIRoot/BattleEnd/Result"));
            Assert.Equal("HP 87/120", run.Text(Fighters + "Ours1/Hp"));
            Assert.Equal("HP 0/40 down", run.Text(Fighters + "Theirs2/Hp"));
            run.RunUntil(() => Opened(run, "BattleReward"));
        }
    }

    [Fact]
    public void WithoutEnergyTheFightIsRefusedWithTheReasonAndThePlayerStaysInTheArea()
    {
        // EnterDungeon is not used here, because it waits for an enemy fighter that never appears
        // when the fight is refused. The same walk is done by hand with dungeon energy set to 0.
        using (GameRun run = new GameRun(seed => seed["owner"]["energy_pve"] = 0))
        {
            run.Boot();
            run.Click("MainMenuUIRoot/Camera/MapButton");
            run.RunUntil(() => !string.IsNullOrEmpty(run.Text("WorldMapUIRoot/Camera/Map/Panel/Anchor/Description")));
            run.Click("WorldMapUIRoot/Camera/Map/Panel/Anchor/EnterButton");
            run.RunUntil(() => run.Find("AreaUIRoot") != null);
            run.Click("AreaUIRoot/Camera/Dungeons/610101");
            // The refusal leaves AreaUIRoot in place and shows a MessageBox whose Message label
            // holds the reason.
            run.RunUntil(() => run.Find("AreaUIRoot") != null && run.Find("MessageBox") != null);
            Assert.Equal("not enough energy", run.Find("MessageBox").transform.Find("Message").GetComponent<UILabel>().text);
        }
    }
}
