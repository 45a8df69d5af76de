/*
 * Drives the reward dialog through a booted GameRun by clicking widget paths and reading back
 * label text. It checks the countdown labels, which entries can be fetched, what a fetch grants
 * and shows in the Got panel, and that a fetched entry stays gone after the dialog is closed and
 * reopened. Both tests open the dialog through OpenRewards, so they start from the same seed
 * state.
 */
using UnityEngine;
using Xunit;

public class RewardTests
{
    const string List = "RewardGetUIRoot/Camera/RewardGetDlg/Panel/List/";
    const string Got = "RewardGetUIRoot/Camera/RewardGetDlg/Panel/Got/";

    static GameRun OpenRewards()
    {
        GameRun run = new GameRun();
        run.Boot();
        run.Click("MainMenuUIRoot/Camera/RewardButton");
        // Waiting for reward_3, the last entry any test reads, means the list is built before any
        // label is checked.
        run.RunUntil(() => run.Find(List + "reward_3") != null);
        run.Run(0.5f);
        return run;
    }

    [Fact]
    public void OpenShowsTheRewardsCountingDown()
    {
        using (GameRun run = OpenRewards())
        {
            Assert.Equal("Welcome back", run.Text(List + "reward_1/Title"));
            Assert.Equal("[000000]03 h 00 min left[-]", run.Text(List + "reward_1/RemainTime"));
            Assert.Equal("[000000]Not started yet[-]", run.Text(List + "reward_2/RemainNoneTime"));
            Assert.Equal("[ff0000]00 h 01 min left[-]", run.Text(List + "reward_3/RemainTime"));

            // After 31 more seconds reward_1 drops from 03 h 00 to 02 h 59, and reward_3 leaves
            // its red one-minute RemainTime label for the RemainNoneTime label.
            run.Run(31f);
            Assert.Equal("[000000]02 h 59 min left[-]", run.Text(List + "reward_1/RemainTime"));
            Assert.Equal("[000000]Under a minute left[-]", run.Text(List + "reward_3/RemainNoneTime"));

            // Neither the unstarted entry nor the one in its last minute can be fetched with its Get button.
            run.Click(List + "reward_2/GetButton");
            run.Click(List + "reward_3/GetButton");
            Assert.NotNull(run.Find(List + "reward_2"));
            Assert.NotNull(run.Find(List + "reward_3"));
            // The coin label still reads the seed's 40, so neither click granted anything.
            Assert.Equal("Coins 40", run.Text("MainMenuUIRoot/Camera/PlayerCoin"));
        }
    }

    [Fact]
    public void FetchGivesTheRewardShowsItAndTakesItOff()
    {
        using (GameRun run = OpenRewards())
        {
            Assert.Null(run.Find(Got + "Gold"));
            run.Click(List + "reward_3/GetButton");
            Assert.Null(run.Find(List + "reward_3"));
            // The seed's 40 coins plus the 5 from reward_3 give 45.
            Assert.Equal("Coins 45", run.Text("MainMenuUIRoot/Camera/PlayerCoin"));
            Assert.Equal("Coins+5", run.Text(Got + "Coin"));
            Assert.Equal("Rice Ball+2", run.Text(Got + "Item"));
            Assert.Null(run.Find(Got + "Gold"));

            // Clicking the entry itself, not its GetButton, also fetches it. Player gold goes from
            // 3500 plus 500 to 4000, and the Got panel drops the item line that reward_3 had.
            run.Click(List + "reward_1");
            Assert.Equal("Gold 4000", run.Text("MainMenuUIRoot/Camera/PlayerGold"));
            Assert.Equal("Gold+500", run.Text(Got + "Gold"));
            Assert.Null(run.Find(Got + "Item"));

            NvRewardGetListener listener = Object.FindObjectOfType(typeof(NvRewardGetListener)) as NvRewardGetListener;
            bool closed = false;
            listener.m_OnClose += delegate { closed = true; };
            run.Click("RewardGetUIRoot/Camera/RewardGetDlg/Panel/CloseButton");
            Assert.True(closed);
            // Closing tears the list down, so even the unfetched reward_2 is gone until the dialog
            // is reopened.
            Assert.Null(run.Find(List + "reward_2"));

            run.Click("MainMenuUIRoot/Camera/RewardButton");
            run.RunUntil(() => run.Find(List + "reward_2") != null);
            Assert.Null(run.Find(List + "reward_1"));
        }
    }
}
