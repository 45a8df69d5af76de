using System;
using UnityEngine;
using Xunit;

public class RaidBossTests
{
    const string Area = "RaidBossUIRoot/RaidArea/";
    const string Rank = "RaidBossUIRoot/UnionRankList/";

    static GameRun OpenRaid()
    {
        GameRun run = new GameRun();
        run.Boot();
        run.Click("MainMenuUIRoot/Camera/RaidButton");
        // The label object exists before the reply fills it, so the wait also needs a non-empty
        // name.
        run.RunUntil(() => run.Find(Area + "mLblBossName") != null && run.Text(Area + "mLblBossName") != "");
        return run;
    }

    /// <summary>
    /// A tap, then game time until the requests it set off (and those their replies set off) are answered.
    /// </summary>
    static void Tap(GameRun run, string path)
    {
        run.Click(path);
        // Three rounds of waiting for no pending requests, each followed by a tenth of a second,
        // so that a reply which sends another request, and the reply which sends one more, are all
        // answered before the test reads the screen.
        for (int i = 0; i < 3; i++)
        {
            run.RunUntil(() => EngineHost.PendingRequests == 0);
            run.Run(0.1f);
        }
    }

    static string Row(int slot, string label)
    {
        return Rank + "Rows/Row" + slot + "/" + label;
    }

    static bool Greyed(GameRun run, string button)
    {
        GameObject go = run.Find(Rank + button);
        // A greyed button has its collider off, so it cannot be tapped, and its sprite's red
        // channel at 0.5; both must hold.
        return !go.GetComponent<BoxCollider>().enabled && go.GetComponent<UISlicedSprite>().color.r == 0.5f;
    }

    [Fact]
    public void OpenShowsTheBossOfTheMode()
    {
        using (GameRun run = OpenRaid())
        {
            Assert.Equal("NORMAL", run.Text(Area + "mLblMode"));
            Assert.Equal("Oni Chief Lv30", run.Text(Area + "mLblBossName"));
            Assert.Equal("20000/20000", run.Text(Area + "mLblBossHp"));
            Assert.Equal("Time left:2h 29min", run.Text(Area + "mLblTime"));
            Assert.Equal("2500", run.Text(Area + "mLblScore"));
            // While a boss is present there is no find button.
            Assert.Null(run.Find(Area + "FindButton"));

            // A mode button's NvRaidBossSystem switches the area and, for multi, opens the boss list.
            Tap(run, Area + "MultiButton");
            Assert.Equal("Storm Serpent Lv45", run.Text(Area + "mLblBossName"));
            Assert.Equal("Storm Serpent Lv45 0/60000 Time left:49min", run.Text("RaidBossUIRoot/RaidBossList/Row0"));
            // Multi mode also sets the battle manager's Rb_type to 1.
            Assert.Equal(1, (Singlton.getInstance("NvBattleManager") as NvBattleManager).Rb_type);
        }
    }

    [Fact]
    public void PlayerRankingPagesEightRows()
    {
        using (GameRun run = OpenRaid())
        {
            // Own rank is 17. Each page holds 8 rows: page 1 has ranks 1 to 8, page 2 starts at 9,
            // and page 3 ends at row 4 with rank 21, so 21 entries make 3 pages. On the first page
            // First and Prev are greyed; on the last page, Next and Last.
            Tap(run, Area + "PlayerRankButton");
            Assert.Equal("1/3", run.Text(Rank + "mLblPage"));
            Assert.Equal("17", run.Text(Rank + "mLabelRank"));
            Assert.Equal("Hayate", run.Text(Row(0, "UnionRankPersonaltem(Clone)/level_3")));
            Assert.Equal("8", run.Text(Row(7, "UnionRankPersonaltem(Clone)/rank_1")));
            Assert.True(Greyed(run, "FirstButton") && Greyed(run, "PrevButton"));
            Assert.False(Greyed(run, "NextButton") || Greyed(run, "LastButton"));

            Tap(run, Rank + "NextButton");
            Assert.Equal("2/3", run.Text(Rank + "mLblPage"));
            Assert.Equal("9", run.Text(Row(0, "UnionRankPersonaltem(Clone)/rank_1")));
            Assert.Equal("Takumi", run.Text(Row(0, "UnionRankPersonaltem(Clone)/level_3")));
            Assert.False(Greyed(run, "PrevButton") || Greyed(run, "NextButton"));

            Tap(run, Rank + "LastButton");
            Assert.Equal("3/3", run.Text(Rank + "mLblPage"));
            Assert.Equal("Saki", run.Text(Row(3, "UnionRankPersonaltem(Clone)/level_3")));
            Assert.Equal("21", run.Text(Row(4, "UnionRankPersonaltem(Clone)/rank_1")));
            // That last entry shows a NoRank label alongside its rank number.
            Assert.Equal("NoRank", run.Text(Row(4, "UnionRankPersonaltem(Clone)/noRank_6")));
            Assert.True(Greyed(run, "NextButton") && Greyed(run, "LastButton"));
        }
    }

    [Fact]
    public void GuildRankingGetsGuildRowsAndColumns()
    {
        using (GameRun run = OpenRaid())
        {
            Tap(run, Area + "GuildRankButton");
            // Guild ranking fills the rows from a different item prefab, with union and score
            // columns, and swaps the header; it fits on one page, so Next is greyed.
            Assert.Equal("Leaf", run.Text(Row(0, "UnionRankListItem(Clone)/union_2")));
            Assert.Equal("32230", run.Text(Row(0, "UnionRankListItem(Clone)/score_5")));
            Assert.NotNull(run.Find(Rank + "GuildHeader"));
            Assert.Null(run.Find(Rank + "PersonalHeader"));
            Assert.True(Greyed(run, "NextButton"));

            Tap(run, Rank + "CloseButton");
            // The member ranking, opened after closing the list, goes back to the personal header;
            // own rank here is 5.
            Tap(run, Area + "GuildMemberRankButton");
            Assert.Equal("Kaede", run.Text(Row(4, "UnionRankListItem(Clone)/level_3")));
            Assert.Equal("5", run.Text(Rank + "mLabelRank"));
            Assert.NotNull(run.Find(Rank + "PersonalHeader"));
            Assert.Null(run.Find(Rank + "GuildHeader"));
        }
    }

    [Fact]
    public void FightIsPlayedByTheBattleAndTakesItsDamageOffTheBoss()
    {
        using (GameRun run = OpenRaid())
        {
            // Click, not Tap: the fight moves to another scene, so the test waits for the fighters
            // rather than for requests.
            run.Click(Area + "FightButton");
            run.RunUntil(() => run.Find("FightScene/Fighters/Theirs1/Name") != null);
            NvBattleManager battle = Singlton.getInstance("NvBattleManager") as NvBattleManager;
            MsgRaidBossBattle msg = battle.m_RaidBattleMsg as MsgRaidBossBattle;
            Assert.Equal(BattleMode.ChanllegeInRaidBoss, battle.GetBattleType());
            Assert.Equal("Oni Chief Lv.30", run.Text("FightScene/Fighters/Theirs1/Name"));
            Assert.True(msg.damage > 0);
            // The battle reply carries the damage and the boss with that damage already taken off
            // 20000.
            Assert.Equal(20000 - msg.damage, msg.boss.hp);

            // Back in the village, the raid shows the boss with that damage off and the score up by it.
            EngineHost.LoadLevel("Scene - MainMenu");
            run.Run(0.2f);
            run.Click("MainMenuUIRoot/Camera/RaidButton");
            run.RunUntil(() => run.Find(Area + "mLblBossHp") != null && run.Text(Area + "mLblBossHp") != "");
            Assert.Equal((20000 - msg.damage) + "/20000", run.Text(Area + "mLblBossHp"));
            Assert.Equal((2500 + msg.damage).ToString(), run.Text(Area + "mLblScore"));
        }
    }

    [Fact]
    public void GivenUpBossMakesWayForANewOne()
    {
        using (GameRun run = OpenRaid())
        {
            Tap(run, Area + "BossListButton");
            Tap(run, "RaidBossUIRoot/RaidBossList/Row0");
            Tap(run, "RaidBossUIRoot/RaidBossDetail/GiveUpButton");
            Assert.NotNull(run.Find(Area + "FindButton"));
            Assert.Null(run.Find(Area + "FightButton"));

            // With no boss the hero runs: the strip scrolls 200 units a second.
            Transform strip = run.Find(Area + "Strip").transform;
            float x = strip.localPosition.x;
            run.Run(1f);
            // Run(1f) steps 1/30 at a time in float sums and may take 30 or 31 steps, moving the
            // strip about 200 to 207 units; the range allows for that.
            Assert.InRange(x - strip.localPosition.x, 190f, 210f);
            Tap(run, Area + "FindButton");
            // Find brings up a new boss at a full 20000 HP, and the find button goes away.
            Assert.Equal("20000/20000", run.Text(Area + "mLblBossHp"));
            Assert.Null(run.Find(Area + "FindButton"));
        }
    }

    [Fact]
    public void DefeatedBossGivesItsRewardOnce()
    {
        using (GameRun run = OpenRaid())
        {
            Tap(run, Area + "MultiButton");
            run.RunUntil(() => run.Text("RaidBossUIRoot/RaidBossList/Row0") != "");
            Tap(run, "RaidBossUIRoot/RaidBossList/Row0");
            run.RunUntil(() => run.Find("RaidBossUIRoot/RaidBossDetail/RewardButton") != null);
            Tap(run, "RaidBossUIRoot/RaidBossDetail/RewardButton");
            run.RunUntil(() => run.Find("RaidBossUIRoot/RaidReward_1") != null);
            // Each reward line reads name x count, with its own icon; after OK, both the dialog
            // and the reward button are gone, so the reward cannot be claimed again.
            Assert.Equal("Gold x1500", run.Text("RaidBossUIRoot/RaidReward_1/Item0"));
            Assert.Equal("Oni Horn x3", run.Text("RaidBossUIRoot/RaidReward_1/Item2"));
            Assert.Equal("item_208010", run.Find("RaidBossUIRoot/RaidReward_1/Icon2").GetComponent<UISprite>().spriteName);
            Tap(run, "RaidBossUIRoot/RaidReward_1/OkButton");
            Assert.Null(run.Find("RaidBossUIRoot/RaidReward_1"));
            Assert.Null(run.Find("RaidBossUIRoot/RaidBossDetail/RewardButton"));
        }
    }

    [Fact]
    public void RefusedRequestReachesTheDialogAsAnError()
    {
        using (GameRun run = OpenRaid())
        {
            NvRaidBossModel model = UnityEngine.Object.FindObjectOfType(typeof(NvRaidBossModel)) as NvRaidBossModel;
            NvUIRaidAreaDlg area = run.Find(Area.TrimEnd('/')).GetComponent<NvUIRaidAreaDlg>();
            bool called = false;
            // Boss 99 is unknown to the server, so it refuses: the error text reaches a message
            // box, the callback is not run, and no reply is kept for that command.
            model.RequestRaidBossBattle(area, 99, 0, delegate(object msg) { called = true; });
            run.RunUntil(() => UnityEngine.Object.FindObjectOfType(typeof(NvMessageBox)) != null);
            Assert.Equal("no raid boss 99", (UnityEngine.Object.FindObjectOfType(typeof(NvMessageBox)) as NvMessageBox).mLblMsg.text);
            Assert.False(called);
            Assert.Null(model.GetMsg(NetworkUtils.ENetworkCmd.eNC_MSG_RAID_BOSS_BATTLE));
        }
    }

    [Fact]
    public void ARequestWithNoDialogIsCachedOrRefusedQuietly()
    {
        using (GameRun run = OpenRaid())
        {
            NvRaidBossModel model = UnityEngine.Object.FindObjectOfType(typeof(NvRaidBossModel)) as NvRaidBossModel;
            // With a null dialog, a good reply is still cached by command, and a refused one must
            // pass without any exception in the captured console.
            model.RequestRaidBossDetail(null, 1, null);
            model.RequestRaidBossGiveUp(null, 99, null);
            run.RunUntil(() => EngineHost.PendingRequests == 0);
            run.Run(0.1f);
            Assert.NotNull(model.GetMsg(NetworkUtils.ENetworkCmd.eNC_MSG_RAID_BOSSDETAIL));
            Assert.DoesNotContain("Exception", run.Log);
        }
    }

    [Fact]
    public void TimeTextByWhatIsLeft()
    {
        using (GameRun run = OpenRaid())
        {
            NvRaidBossView view = UnityEngine.Object.FindObjectOfType(typeof(NvRaidBossView)) as NvRaidBossView;
            DateTime now = DateTime.Now;
            // More than a day gives a fixed phrase; with the second argument true the text takes
            // the two-line form showing only the hours; under a minute and past expiry each have
            // their own phrase.
            Assert.Equal("Time left:over a day", view.GetTimeText(now.AddHours(30)));
            Assert.Equal("Time left\n2h ", view.GetTimeText(now.AddHours(2).AddSeconds(30), true));
            Assert.Equal("Time left:under a minute", view.GetTimeText(now.AddSeconds(40)));
            Assert.Equal("Time left:escaped", view.GetTimeText(now.AddSeconds(-5)));
            // GetRealExpireTime(1000, 400) lands 600 seconds from now, the first argument less the
            // second; the times are compared to the minute only.
            Assert.Equal(now.AddSeconds(600).ToString("HH:mm"), view.GetRealExpireTime(1000, 400).ToString("HH:mm"));
        }
    }
}
