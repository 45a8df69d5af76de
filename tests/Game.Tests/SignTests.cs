/*
 * Tests the daily sign-in dialog: the week's darts, the total and week counts, bonus tiles,
 * signing today, re-signing a missed day for coins, and the gift and weekly gift buttons. OpenSign
 * can edit the seed JSON, opens the dialog from the main menu and waits until NvSignDlg reports
 * isOpened. DartOn reads whether a day's Dart sprite is enabled, which is how a signed day shows.
 */
using System;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class SignTests
{
    const string Dlg = "SignUIRoot/Camera/SignDlg/Panel/";

    static GameRun OpenSign(Action<JsonNode> editSeed = null)
    {
        GameRun run = new GameRun(editSeed);
        run.Boot();
        run.Click("MainMenuUIRoot/Camera/SignButton");
        run.RunUntil(() => UnityEngine.Object.FindObjectOfType(typeof(NvSignDlg)) is NvSignDlg dlg && dlg.isOpened());
        return run;
    }

    static bool DartOn(GameRun run, string day)
    {
        return run.Find(Dlg + day + "/Dart").GetComponent<UISprite>().enabled;
    }

    [Fact]
    public void OpenFromTheMenuShowsTheSeedWeek()
    {
        using (GameRun run = OpenSign())
        {
            // In the seed state there are 5 sign-ins in total and 2 this week, with Monday and
            // Wednesday marked.
            Assert.Equal("5", run.Text(Dlg + "Total"));
            Assert.Equal("2", run.Text(Dlg + "Week"));
            Assert.StartsWith("Sign in once a day", run.Text(Dlg + "Help"));
            Assert.True(DartOn(run, "Mon"));
            Assert.False(DartOn(run, "Tue"));
            Assert.True(DartOn(run, "Wed"));
            Assert.False(DartOn(run, "Thu"));
            Assert.Equal("Forging Stone", run.Text(Dlg + "Bonus/sign_bonus_item_003/Name"));
            Assert.Equal("4 sign-ins", run.Text(Dlg + "Bonus/sign_bonus_item_003/Accu"));
            Assert.Equal("ranking_on", run.Find(Dlg + "Bonus/sign_bonus_item_004/Base").GetComponent<UISprite>().spriteName);
            Assert.Equal("ranking_off", run.Find(Dlg + "Bonus/sign_bonus_item_005/Base").GetComponent<UISprite>().spriteName);
            Assert.Equal("draw_off", run.Find(Dlg + "Bonus/sign_bonus_item_002/Get").GetComponent<UISprite>().spriteName);
        }
    }

    [Fact]
    public void ACloseBeforeTheFirstOpenLeavesTheDialogOpening()
    {
        using (GameRun run = new GameRun())
        {
            run.Boot();
            (Singlton.getInstance("NvSignListener") as NvSignListener).Close();
            run.Run(0.2f);
            run.Click("MainMenuUIRoot/Camera/SignButton");
            run.RunUntil(() => UnityEngine.Object.FindObjectOfType(typeof(NvSignDlg)) is NvSignDlg dlg && dlg.isOpened());
        }
    }

    [Fact]
    public void SignMarksTodayOnceAfterTheDartEffect()
    {
        using (GameRun run = OpenSign())
        {
            run.Click(Dlg + "SignButton");
            // Signing lights Thursday's dart, the seed's today. The total goes from 5 to 6 and the
            // week count from 2 to 3.
            run.RunUntil(() => DartOn(run, "Thu"));

            Assert.Equal("6", run.Text(Dlg + "Total"));
            Assert.Equal("3", run.Text(Dlg + "Week"));

            // A second sign on the same day leaves the dialog open and the total at 6.
            run.Click(Dlg + "SignButton");
            Assert.True((UnityEngine.Object.FindObjectOfType(typeof(NvSignDlg)) as NvSignDlg).isOpened());
            Assert.Equal("6", run.Text(Dlg + "Total"));
        }
    }

    [Fact]
    public void ResignWithoutEnoughCoinsIsRefusedAndTheCoinsStay()
    {
        // 10 coins are below the 20 a re-sign costs.
        using (GameRun run = OpenSign(seed => seed["owner"]["mcoin"] = 10))
        {
            run.Click(Dlg + "ResignButton");
            Assert.Equal("Re-sign a missed day for 20 coins?", run.Text("MessageBox/Message"));
            run.Click("MessageBox/MessageBoxButton1");
            run.Run(1f);

            Assert.False(DartOn(run, "Tue"));
            Assert.Equal("5", run.Text(Dlg + "Total"));
            run.Click(Dlg + "CloseButton");
            run.RunUntil(() => run.Find("SignUIRoot") == null);
            run.Run(1f);
            // The re-sign is refused: Tuesday stays unmarked, the total stays 5 and the coins stay
            // 10.
            Assert.Equal("Coins 10", run.Text("MainMenuUIRoot/Camera/PlayerCoin"));
        }
    }

    [Fact]
    public void ResignMarksTheMissedDayAndCloseShowsTheCoinsSpent()
    {
        using (GameRun run = OpenSign())
        {
            run.Click(Dlg + "ResignButton");
            run.Click("MessageBox/MessageBoxButton1");
            run.RunUntil(() => DartOn(run, "Tue"));
            Assert.Equal("6", run.Text(Dlg + "Total"));

            run.Click(Dlg + "CloseButton");
            run.RunUntil(() => run.Find("SignUIRoot") == null);
            // The seed's 40 coins less 20 for the re-sign, read after the dialog has closed.
            run.RunUntil(() => run.Text("MainMenuUIRoot/Camera/PlayerCoin") == "Coins 20");
        }
    }

    [Fact]
    public void GetGiftShowsTheGiftAndMarksItClaimed()
    {
        using (GameRun run = OpenSign())
        {
            run.Click(Dlg + "GiftButton");
            run.RunUntil(() => run.Find("MessageBox/Message") != null);

            Assert.Equal("You got Forging Stone x5", run.Text("MessageBox/Message"));
            // After the gift, the claimed tile's Get sprite reads draw_off.
            Assert.Equal("draw_off", run.Find(Dlg + "Bonus/sign_bonus_item_003/Get").GetComponent<UISprite>().spriteName);
            run.Click("MessageBox/MessageBoxButton1");
            Assert.Null(run.Find("MessageBox"));
        }
    }

    [Fact]
    public void AFullWeekGivesTheWeeklyGift()
    {
        // Days run Monday to Sunday, so the 0 at index 3 is Thursday. The weekly gift is refused
        // until signing today fills it.
        using (GameRun run = OpenSign(seed => seed["sign"]["days"] = new JsonArray(1, 1, 1, 0, 1, 1, 1)))
        {
            run.Click(Dlg + "WeekGiftButton");
            Assert.Null(run.Find("MessageBox"));

            run.Click(Dlg + "SignButton");
            run.RunUntil(() => DartOn(run, "Thu"));
            run.Click(Dlg + "WeekGiftButton");
            run.RunUntil(() => run.Find("MessageBox/Message") != null);

            Assert.Equal("You got Sakura Chest x1", run.Text("MessageBox/Message"));
        }
    }

    [Fact]
    public void ABonusTileShowsItsGiftInTheItemBox()
    {
        using (GameRun run = OpenSign())
        {
            run.Click(Dlg + "Bonus/sign_bonus_item_001");

            // The tile's gift description and icon appear in the ItemUseMessage box, and its OK
            // button closes it.
            Assert.Equal("Restores 5 dungeon energy.", run.Text("ItemUseMessage/ItemName"));
            Assert.Equal("libao", run.Find("ItemUseMessage/ItemIcon").GetComponent<UISprite>().spriteName);
            run.Click("ItemUseMessage/ItemUseOk");
            Assert.Null(run.Find("ItemUseMessage/ItemName"));
        }
    }
}
