/*
 * Opens each chat channel from a booted GameRun and checks the rows it shows from the seeded
 * messages. OpenChat gets ChatSystem from Singlton and calls Open with a channel and an id. It
 * waits until the last expected row exists, runs 0.5 more, then asserts that no further row
 * exists, so each fact sees exactly the given number of rows.
 */
using System;
using Xunit;

public class ChatTests
{
    const string Rows = "UIChat/Camera/Panel/Messages/";

    /// <summary>What a caller does: the ChatSystem from Singlton, then Open, until the rows are in.</summary>
    static GameRun OpenChat(ChatSystem.CHATTYPE type, int id, int rows)
    {
        GameRun run = new GameRun();
        run.Boot();
        (Singlton.getInstance("ChatSystem") as ChatSystem).Open(type, id);
        // Rows are named chat_item_ with a three-digit index from 0. For 3 rows the wait is on
        // chat_item_002, and chat_item_003 must be absent.
        run.RunUntil(() => run.Find(Rows + "chat_item_" + (rows - 1).ToString("D3")) != null);
        run.Run(0.5f);
        Assert.Null(run.Find(Rows + "chat_item_" + rows.ToString("D3")));
        return run;
    }

    static string Time(int unix)
    {
        // Formats Unix seconds in the machine's local time zone as MM-dd HH:mm, so expected times
        // match the labels whatever zone the tests run in.
        return DateTimeOffset.FromUnixTimeSeconds(unix).ToLocalTime().ToString("MM-dd HH:mm");
    }

    [Fact]
    public void WorldChatShowsTheSeededMessagesAndCloseTellsTheOpener()
    {
        using (GameRun run = OpenChat(ChatSystem.CHATTYPE.TYPE_WORLD, 0, 3))
        {
            Assert.Equal("Hayate", run.Text(Rows + "chat_item_000/User"));
            Assert.Equal(Time(1700467260), run.Text(Rows + "chat_item_000/Time"));
            Assert.Equal("Anyone for the raid boss tonight?", run.Text(Rows + "chat_item_000/Content"));
            Assert.Equal("Kaede", run.Text(Rows + "chat_item_002/User"));

            bool closed = false;
            (Singlton.getInstance("ChatSystem") as ChatSystem).CloseCallBack(() => closed = true);
            run.Click("UIChat/Camera/Panel/CloseButton");
            Assert.True(closed);
            Assert.Null(run.Find("UIChat"));
        }
    }

    [Fact]
    public void GuildChatShowsItsOwnMessages()
    {
        using (GameRun run = OpenChat(ChatSystem.CHATTYPE.TYPE_Union, 0, 2))
        {
            Assert.Equal("Tsubaki", run.Text(Rows + "chat_item_000/User"));
            Assert.Equal("I'll be there.", run.Text(Rows + "chat_item_001/Content"));
        }
    }

    [Fact]
    public void PrivateChatShowsOnlyTheMessagesWithTheChosenPlayer()
    {
        // Id 502 picks the other player, and only the two messages with that player are listed.
        using (GameRun run = OpenChat(ChatSystem.CHATTYPE.TYPE_PLAYER, 502, 2))
        {
            Assert.Equal("Can you lend me a Forging Stone?", run.Text(Rows + "chat_item_000/Content"));
            Assert.Equal("Sure, after the raid.", run.Text(Rows + "chat_item_001/Content"));
        }
    }
}
