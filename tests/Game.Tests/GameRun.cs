using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game as the host starts it: a fresh game server stand-in from the seed (edited
/// if asked), the engine stand-in over the repo's assets/, and the console captured.
/// </summary>
sealed class GameRun : IDisposable
{
    public static readonly string Root = FindRoot();

    private readonly Process mServer;
    private readonly StringWriter mLog = new StringWriter();
    private readonly TextWriter mOldOut = Console.Out;

    public GameRun(Action<JsonNode> editSeed = null)
    {
        JsonNode seed = JsonNode.Parse(File.ReadAllText(Path.Combine(Root, "stubs/GameServer/seed.json")));
        if (editSeed != null)
            editSeed(seed);
        string seedFile = Path.GetTempFileName();
        File.WriteAllText(seedFile, seed.ToJsonString());

        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        string config = AppContext.BaseDirectory.Contains("/Release/") ? "Release" : "Debug";
        ProcessStartInfo info = new ProcessStartInfo("dotnet", "stubs/GameServer/bin/" + config + "/net10.0/GameServer.dll " + port + " " + seedFile);
        info.WorkingDirectory = Root;
        info.RedirectStandardOutput = true;
        mServer = Process.Start(info);
        string line;
        while ((line = mServer.StandardOutput.ReadLine()) != null && !line.Contains("listening"))
        {
        }
        Assert.NotNull(line);

        Console.SetOut(mLog);
        EngineHost.ResetAll();
        PlayerPrefs.SetString("ServerUrl", "http://127.0.0.1:" + port + "/");
        EngineHost.Start(Path.Combine(Root, "assets"));
    }

    public string Log
    {
        get { return mLog.ToString(); }
    }

    /// <summary>
    /// Loads the boot scene and waits for the main menu.
    /// </summary>
    public void Boot()
    {
        EngineHost.LoadLevel("Boot");
        RunUntil(() => Find("MainMenuUIRoot") != null);
        Run(0.2f);
    }

    public void RunUntil(Func<bool> done, float seconds = 15f)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out; log:\n" + Log);
            Frame();
        }
    }

    /// <summary>
    /// Runs that much game time, frame by frame.
    /// </summary>
    public void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += 1f / 30f)
        {
            Frame();
        }
    }

    /// <summary>
    /// One frame; as in the play host, game time waits while a request to the server runs.
    /// </summary>
    private static void Frame()
    {
        EngineHost.WaitForRequests(10000);
        EngineHost.RunFrame(1f / 30f);
        System.Threading.Thread.Sleep(1);
    }

    public GameObject Find(string path)
    {
        return EngineHost.FindByPath(path);
    }

    /// <summary>
    /// A tap on the object, as NGUI's camera sends it, then a second of game time.
    /// </summary>
    public void Click(string path)
    {
        GameObject obj = Find(path);
        Assert.True(obj != null, "no active object " + path);
        obj.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
        Run(1f);
    }

    public string Text(string path)
    {
        return Find(path).GetComponent<UILabel>().text;
    }

    /// <summary>
    /// The sprite's name, or null when the object isn't there.
    /// </summary>
    public string Sprite(string path)
    {
        GameObject go = Find(path);
        return go != null ? go.GetComponent<UISprite>().spriteName : null;
    }

    /// <summary>
    /// What NGUI sends for a finger dragged from one object onto another, then a second of game time.
    /// </summary>
    public void Drag(string from, string onto)
    {
        GameObject go = Find(from);
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnDrag", Vector2.zero, SendMessageOptions.DontRequireReceiver);
        Find(onto).SendMessage("OnDrop", go, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        Run(1f);
    }

    public void Dispose()
    {
        Console.SetOut(mOldOut);
        EngineHost.ResetAll();
        mServer.Kill();
        mServer.WaitForExit();
    }

    private static string FindRoot()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Game.sln")))
            dir = Path.GetDirectoryName(dir);
        return dir;
    }
}
