/*
 * Covers start-up. Booting logs in and fills the main menu from the seed, and a changed player
 * field shows on the menu labels. The network test scene logs success, a login with no open world
 * stays in the boot scene, and failing commands reach the fail callback.
 */
using NetworkUtils;
using UnityEngine;
using Xunit;

public class StartTests
{
    const string Menu = "MainMenuUIRoot/Camera/";

    [Fact]
    public void BootLogsInAndTheMenuShowsTheSeedPlayer()
    {
        using (GameRun run = new GameRun(seed => seed["owner"]["gold"] = 1234))
        {
            run.Boot();

            Assert.Equal("Kaede", run.Text(Menu + "PlayerName"));
            Assert.Equal("Lv.12", run.Text(Menu + "PlayerLevel"));
            Assert.Equal("Gold 1234", run.Text(Menu + "PlayerGold"));
            Assert.Equal("Coins 40", run.Text(Menu + "PlayerCoin"));
        }
    }

    [Fact]
    public void AChangedPlayerFieldShowsAtOnce()
    {
        using (GameRun run = new GameRun())
        {
            run.Boot();

            // No frames run between the change and the read, so the Gold label follows the money
            // field at once.
            NvPlayerManager.getInstance().CurrentPlayer.SetFeild("money", 99);

            Assert.Equal("Gold 99", run.Text(Menu + "PlayerGold"));
        }
    }

    [Fact]
    public void TesterSceneLogsItsSuccessLinesForBothCommands()
    {
        using (GameRun run = new GameRun())
        {
            EngineHost.LoadLevel("Scene - NetworkTest");

            // Waits for the scene's success line, then checks that the success flag line also
            // appeared.
            run.RunUntil(() => run.Log.Contains("222222222222222222222=======> SUCCESS"));

            Assert.Contains("msg.success = 1", run.Log);
        }
    }

    [Fact]
    public void ARefusedLoginStaysInTheBootScene()
    {
        // An empty worlds list makes login log no open world, and half a second later the main
        // menu has still not appeared.
        using (GameRun run = new GameRun(seed => seed["worlds"] = new System.Text.Json.Nodes.JsonArray()))
        {
            EngineHost.LoadLevel("Boot");
            run.RunUntil(() => run.Log.Contains("no open world"));
            run.Run(0.5f);

            Assert.Null(run.Find("MainMenuUIRoot"));
        }
    }

    [Fact]
    public void AnUnreachableServerEndsInTheFailCallbackAndSafePostsWaitForTheFirst()
    {
        using (GameRun run = new GameRun())
        {
            PlayerPrefs.SetString("ServerUrl", "http://127.0.0.1:9/");
            NvNetworkHandler handler = NvNetworkHandler.getInstance();
            int failed = 0;
            NetworkGenericErrorCallback fail = delegate(uint msgId, string err, object userObj) { failed++; };
            NetworkArgument arg = handler.queryNetworkArgument((uint)ENetworkCmd.eNC_MSG_CREATE_SESSION);

            // Two safe posts of the same command id and argument against an unreachable server
            // yield one fail call, even half a second after the first. The argument has also
            // gained a token key.
            handler.postCommandSafe(10000u, arg, null, fail);
            handler.postCommandSafe(10000u, arg, null, fail);
            run.RunUntil(() => failed > 0);
            run.Run(0.5f);

            Assert.Equal(1, failed);
            Assert.True(arg.HasKey("token"));
        }
    }
}
