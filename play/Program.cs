// The host example: does Unity's part (starts the engine stand-in, loads the boot scene, runs frames) and reads typed lines that stand for a finger and a screen.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;

static class Program
{
    /// <summary>
    /// At 1/30 s per frame, QuietFrames of 30 make one second of game time.
    /// </summary>
    const float FrameTime = 1f / 30f;
    const int QuietFrames = 30;              // 1 s of game time with no request running ends a command
    const int MaxRealMilliseconds = 10000;   // never spend longer than this on one command

    static int Main(string[] args)
    {
        // Defaults come first, a "server = URL" line in play/settings.txt overrides them, and
        // command-line flags override both.
        string server = "http://127.0.0.1:8090/", assets = null, scene = "Boot";
        string settings = FindUp(Path.Combine("play", "settings.txt"), file: true);
        if (settings != null)
            foreach (string line in File.ReadAllLines(settings))
            {
                // Only the first '=' splits a line, so a URL may contain more; lines with no '='
                // or a leading '=' are skipped.
                int eq = line.IndexOf('=');
                if (eq > 0 && line.Substring(0, eq).Trim() == "server") server = line.Substring(eq + 1).Trim();
            }
        // Flags are read in pairs; a lone trailing argument is ignored, and any unknown flag
        // prints usage and exits with 2.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--server": server = args[i + 1]; break;
                case "--assets": assets = args[i + 1]; break;
                case "--scene": scene = args[i + 1]; break;
                default: Console.Error.WriteLine("usage: Play [--server URL] [--assets DIR] [--scene NAME]"); return 2;
            }
        }
        assets = assets ?? FindUp("assets", file: false);
        if (assets == null) { Console.Error.WriteLine("no assets folder found; use --assets DIR"); return 2; }

        // The URL goes into PlayerPrefs before the engine starts, so it is already set when the
        // first scene runs.
        PlayerPrefs.SetString("ServerUrl", server);
        EngineHost.Start(assets);
        EngineHost.LoadLevel(scene);
        Settle();

        string input;
        // Input ends at end of stream, on "quit", or once the game asks to quit.
        while ((input = Console.ReadLine()) != null && !EngineHost.QuitRequested)
        {
            string line = input.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            // With piped input the command is echoed, so each block of output shows which line
            // produced it.
            if (Console.IsInputRedirected) Console.WriteLine("> " + line);
            // For "click  Root/Button", cmd is "click" and rest is "Root/Button", because rest is
            // trimmed after the first word is cut off.
            string cmd = line.Split(' ')[0];
            string rest = line.Substring(cmd.Length).Trim();
            if (cmd == "quit") break;
            switch (cmd)
            {
                case "click": Click(rest); break;
                case "drag": Drag(rest); break;
                case "type": Type(rest); break;
                case "wait": Wait(rest); break;
                case "show": Show(); break;
                default: Console.WriteLine("unknown command: " + cmd + " (click, drag, type, wait, show, quit)"); break;
            }
            // Every command, unknown ones included, is followed by Settle, so the next line sees
            // the game after its effects.
            Settle();
            Console.Out.Flush();
        }
        return 0;
    }

    /// <summary>A file or folder with that relative path in the current folder, the program's folder, or one of their parents.</summary>
    static string FindUp(string relative, bool file)
    {
        // The whole chain of parents above the current folder is tried before the program's
        // folder; the first match wins.
        foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
            {
                string p = Path.Combine(d.FullName, relative);
                if (file ? File.Exists(p) : Directory.Exists(p)) return p;
            }
        return null;
    }

    /// <summary>Runs frames until a second of game time passes with no request running; while a request runs, game time waits for it.</summary>
    static void Settle()
    {
        var clock = Stopwatch.StartNew();
        int quiet = 0;
        while (quiet < QuietFrames && clock.ElapsedMilliseconds < MaxRealMilliseconds && !EngineHost.QuitRequested)
        {
            bool busy = EngineHost.PendingRequests > 0;
            // The wait is the real-time budget left, at least 1 ms, so it stays positive even when
            // the clock passes the limit between checks.
            if (busy) EngineHost.WaitForRequests((int)Math.Max(1, MaxRealMilliseconds - clock.ElapsedMilliseconds));
            EngineHost.RunFrame(FrameTime);
            // A frame counts as quiet only when no request ran before or after it; a request that
            // ends on frame 10 means 30 more frames before Settle returns.
            quiet = busy || EngineHost.PendingRequests > 0 ? 0 : quiet + 1;
        }
    }

    static GameObject Find(string name, out bool inactive)
    {
        GameObject go = EngineHost.FindByPath(name);
        // inactive is set only when the plain lookup fails and the lookup with true succeeds; a
        // name that neither finds prints "not found".
        inactive = go == null && EngineHost.FindByPath(name, true) != null;
        if (go == null && !inactive) Console.WriteLine("not found: " + name);
        return go;
    }

    /// <summary>What UICamera sends for a tap: press, select, release, click.</summary>
    static void Click(string name)
    {
        GameObject go = Find(name, out bool inactive);
        if (go == null && !inactive) return;
        // An object with no collider can still be clicked; only a disabled collider or an inactive
        // object blocks it.
        if (inactive || (go.collider != null && !go.collider.enabled)) { Console.WriteLine("not clickable: " + name); return; }
        BeginTouch(go);
        UICamera.Notify(go, "OnPress", true);
        UICamera.selectedObject = go;
        UICamera.Notify(go, "OnPress", false);
        UICamera.Notify(go, "OnClick", null);
        EndTouch();
    }

    static void Drag(string rest)
    {
        string[] names = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (names.Length != 2) { Console.WriteLine("usage: drag <object> <onto-object>"); return; }
        GameObject go = Find(names[0], out bool inactive);
        // Unlike Click, drag does not look at colliders.
        if (go == null) { if (inactive) Console.WriteLine("not clickable: " + names[0]); return; }
        GameObject onto = Find(names[1], out bool ontoInactive);
        if (onto == null) { if (ontoInactive) Console.WriteLine("not clickable: " + names[1]); return; }
        BeginTouch(go);
        UICamera.Notify(go, "OnPress", true);
        // dragged is set before OnDrag, and current is moved to the target before OnDrop, so
        // handlers see the dragged object and the drop target.
        UICamera.currentTouch.dragged = go;
        UICamera.Notify(go, "OnDrag", Vector2.zero);
        UICamera.currentTouch.current = onto;
        UICamera.Notify(onto, "OnDrop", go);
        UICamera.Notify(go, "OnPress", false);
        EndTouch();
    }

    static void Type(string rest)
    {
        int sp = rest.IndexOf(' ');
        // "type Form/Input hello world" gives name "Form/Input" and text "hello world"; with no
        // space the text is empty.
        string name = sp < 0 ? rest : rest.Substring(0, sp), text = sp < 0 ? "" : rest.Substring(sp + 1);
        GameObject go = Find(name, out bool inactive);
        if (go == null) { if (inactive) Console.WriteLine("not clickable: " + name); return; }
        UIInput input = go.GetComponent<UIInput>();
        if (input == null) { Console.WriteLine("no input: " + name); return; }
        input.selected = true;
        input.text = text;
        input.Submit();
    }

    static void Wait(string rest)
    {
        // The invariant culture makes "0.5" parse the same under any system locale.
        if (!float.TryParse(rest, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float seconds))
        { Console.WriteLine("usage: wait <seconds>"); return; }
        // "wait 1" runs 30 frames; the 1e-4 margin keeps float rounding from adding a 31st, and a
        // value of zero or below runs none.
        for (float t = 0f; t < seconds - 1e-4f && !EngineHost.QuitRequested; t += FrameTime)
        {
            if (EngineHost.PendingRequests > 0) EngineHost.WaitForRequests(MaxRealMilliseconds);
            EngineHost.RunFrame(FrameTime);
        }
    }

    static void Show()
    {
        // The roots are copied into a list first, so the loop does not run over the live
        // collection while printing.
        foreach (GameObject root in EngineHost.AllObjects().Where(g => g.transform.parent == null).ToList())
            ShowTree(root.transform);
    }
    static void ShowTree(Transform t)
    {
        GameObject go = t.gameObject;
        // An object inactive in the hierarchy hides its whole subtree.
        if (!go.activeInHierarchy) return;
        string path = EngineHost.PathOf(go);
        foreach (UILabel label in go.GetComponents<UILabel>())
            if (label.enabled) Console.WriteLine(path + ": \"" + (label.text ?? "").Replace("\n", "\\n") + "\"" + Look(label));
        foreach (UISprite sprite in go.GetComponents<UISprite>())
            if (sprite.enabled) Console.WriteLine(path + " [" + sprite.spriteName + "]" + Look(sprite));
        foreach (Transform child in t) ShowTree(child);
    }

    /// <summary>A widget's place when it is off its parent's origin, and its tint when it isn't white.</summary>
    static string Look(UIWidget w)
    {
        Vector3 p = w.transform.localPosition;
        Color c = w.color;
        // A place of (12.4, -3.6) prints " at (12, -4)"; z is ignored, and the tint shows only
        // when the color is not exactly white.
        return (p.x != 0 || p.y != 0 ? $" at ({p.x:0}, {p.y:0})" : "") + (c != Color.white ? $" tint ({c.r:0.##}, {c.g:0.##}, {c.b:0.##})" : "");
    }

    static void BeginTouch(GameObject go)
    {
        // The nearest UICamera above the object is used, else any UICamera in the scene; with
        // none, currentCamera is null.
        UICamera.current = NGUITools.FindInParents<UICamera>(go) ?? (UICamera)UnityEngine.Object.FindObjectOfType(typeof(UICamera));
        UICamera.currentCamera = UICamera.current != null ? UICamera.current.camera : null;
        UICamera.currentTouchID = -1;
        UICamera.currentTouch = new UICamera.MouseOrTouch { current = go, pressed = go };
    }
    static void EndTouch()
    {
        // Clearing the touch keeps a simulated press from carrying into later frames.
        UICamera.currentTouch = null;
        UICamera.current = null;
        UICamera.currentTouchID = -1;
    }
}
