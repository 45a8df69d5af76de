// Stand-in for the game server (the real server can't be had here): one player's state in memory, loaded from a seed file; each command is an HTTP POST to /<command id> with a form body, answered with a JSON object and applied to the state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Web;

static partial class GameServer
{
    /// <summary>The whole state: the seed's JSON, changed in place by the commands.</summary>
    static JsonObject state;
    static JsonObject Owner => state["owner"].AsObject();
    static JsonObject Sign => state["sign"].AsObject();

    /// <summary>A refused command: becomes success 0 with this error.</summary>
    class Refused : Exception { public Refused(string m) : base(m) { } }

    static int Main(string[] args)
    {
        int port = 8090;
        string portText = args.Length > 0 && args[0] != "" ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
        if (!string.IsNullOrEmpty(portText) && (!int.TryParse(portText, out port) || port <= 0 || port > 65535))
        {
            Console.Error.WriteLine($"bad port '{portText}'. usage: GameServer [port] [seedfile]");
            return 2;
        }
        string seed = args.Length > 1 ? args[1] : FindSeed();
        if (seed == null || !File.Exists(seed))
        {
            Console.Error.WriteLine($"seed file not found: {seed ?? "seed.json"}");
            return 1;
        }
        state = JsonNode.Parse(File.ReadAllText(seed), documentOptions: new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }).AsObject();

        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        Console.WriteLine($"GameServer listening on http://127.0.0.1:{port}/");
        while (true)
        {
            HttpListenerContext ctx = listener.GetContext();
            try { Serve(ctx); }
            catch (Exception e) { Console.Error.WriteLine($"request failed: {e.Message}"); }
        }
    }

    /// <summary>seed.json in the project directory (so hand edits count without a rebuild), else beside the program.</summary>
    static string FindSeed()
    {
        string projectDir = typeof(GameServer).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
            .FirstOrDefault(a => a.Key == "ProjectDir")?.Value;
        foreach (string dir in new[] { projectDir, AppContext.BaseDirectory })
            if (dir != null && File.Exists(Path.Combine(dir, "seed.json")))
                return Path.Combine(dir, "seed.json");
        return null;
    }

    static void Serve(HttpListenerContext ctx)
    {
        string id = ctx.Request.Url.AbsolutePath.Trim('/');
        string body;
        using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
        var form = new Dictionary<string, string>();
        foreach (string raw in new[] { ctx.Request.Url.Query.TrimStart('?'), body })
        {
            var q = HttpUtility.ParseQueryString(raw);
            foreach (string k in q.AllKeys) if (k != null) form[k] = q[k];
        }

        var r = new JsonObject { ["success"] = 1 };
        try { Handle(id, form, r); }
        catch (Refused e) { r = Failed(r, e.Message); }
        catch (Exception e) { r = Failed(r, "server error: " + e.Message); }

        string fields = form.Count == 0 ? "-" : string.Join(" ", form.Select(kv => kv.Key + "=" + kv.Value));
        Console.WriteLine($"{id} {fields} -> success {r["success"]}");

        byte[] bytes = Encoding.UTF8.GetBytes(r.ToJsonString());
        ctx.Response.StatusCode = 200;
        ctx.Response.ContentType = "application/json; charset=utf-8";
        ctx.Response.ContentLength64 = bytes.Length;
        ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
        ctx.Response.OutputStream.Close();
    }

    /// <summary>success 0 and the error first, then whatever the command had already put in the reply.</summary>
    static JsonObject Failed(JsonObject r, string error)
    {
        var rest = r.Where(kv => kv.Key != "success").ToList();
        r.Clear();
        var f = new JsonObject { ["success"] = 0, ["error"] = error };
        foreach (var kv in rest) f[kv.Key] = kv.Value;
        return f;
    }

    static void Handle(string id, Dictionary<string, string> form, JsonObject r)
    {
        switch (id)
        {
            case "11001": // production check
                r["goto_test_prod"] = 0;
                r["download_url"] = "";
                break;

            case "10000": // create session
                if (FormInt(form, "user_id") != Int(Owner, "user_id")) throw new Refused("unknown user");
                break;

            case "11003": // session
                if (form.ContainsKey("user_id") && FormInt(form, "user_id") != Int(Owner, "user_id")) throw new Refused("unknown user");
                break;

            case "11004": // world list
            {
                var list = new JsonObject();
                foreach (JsonObject w in state["worlds"].AsArray().Cast<JsonObject>())
                {
                    int wid = Int(w, "id");
                    list[wid.ToString()] = new JsonObject
                    {
                        ["status"] = Int(w, "status"), ["open_flag"] = Int(w, "open_flag"),
                        ["name"] = (string)w["name"], ["id"] = wid,
                        ["description"] = (string)w["description"] ?? "", ["display_weight"] = Int(w, "display_weight"),
                        ["isPLayerIn"] = wid == Int(state, "world_id") ? 1 : 0,
                    };
                }
                r["world_list"] = list;
                break;
            }

            case "11005": // player login
            {
                int? wid = FormInt(form, "world_id");
                if (wid == null || !state["worlds"].AsArray().Any(w => Int(w.AsObject(), "id") == wid))
                    throw new Refused($"unknown world {(form.TryGetValue("world_id", out var s) ? s : "(none)")}");
                state["world_id"] = wid.Value;
                r["player_session_id"] = RandomNumberGenerator.GetHexString(32, lowercase: true);
                r["owner"] = Owner.DeepClone();
                break;
            }

            case "40000": // user status
                r["owner"] = Owner.DeepClone();
                break;

            case "20002": // explore dungeon
            {
                int? did = FormInt(form, "dungeon_id");
                try
                {
                    if (did == null || !state["dungeons"].AsArray().Any(d => (int)d == did))
                        throw new Refused($"unknown dungeon {(form.TryGetValue("dungeon_id", out var s) ? s : "(none)")}");
                    if (Int(Owner, "energy_pve") <= 0) throw new Refused("not enough energy");
                    Owner["energy_pve"] = Int(Owner, "energy_pve") - 1;
                    ExploreDungeon(did.Value, r);
                }
                finally { r["owner"] = Owner.DeepClone(); }
                break;
            }

            case "110001": // sign data
            {
                int today = Today();
                string[] names = { "mon", "tues", "wed", "thur", "fri", "sat", "sun" };
                for (int i = 0; i < 7; i++) r[names[i]] = Day(i);
                int total = Int(Sign, "total"), fetched = Int(Sign, "fetched_num");
                r["can_sign"] = Day(today) == 0 ? 1 : 0;
                r["can_resign"] = EarliestMissed(today) >= 0 ? 1 : 0;
                r["can_fetch"] = fetched < total && fetched < 7 ? 1 : 0;
                r["can_weekly_fetch"] = AllSigned() && Int(Sign, "weekly_fetched") == 0 ? 1 : 0;
                r["sign"] = total;
                r["weekly_sign"] = Enumerable.Range(0, 7).Count(i => Day(i) == 1);
                r["fetched_num"] = fetched;
                r["resign_consume"] = Int(Sign, "resign_consume");
                r["sign_desc"] = (string)Sign["sign_desc"] ?? "";
                var reward = new JsonObject();
                var ids = new List<int>();
                for (int k = 1; k <= 7; k++) { int item = RewardItem(k); reward[k.ToString()] = item; ids.Add(item); }
                r["reward"] = reward;
                AddDicts(r, ids);
                break;
            }

            case "110002": // sign today
            {
                int today = Today();
                if (Day(today) != 0) throw new Refused("already signed");
                MarkSigned(today);
                break;
            }

            case "110003": // re-sign the earliest missed day of this week
            {
                try
                {
                    int day = EarliestMissed(Today());
                    if (day < 0) throw new Refused("nothing to re-sign");
                    int price = Int(Sign, "resign_consume");
                    if (Int(Owner, "mcoin") < price) throw new Refused("not enough coins");
                    MarkSigned(day);
                    Owner["mcoin"] = Int(Owner, "mcoin") - price;
                }
                finally { r["owner"] = Owner.DeepClone(); }
                break;
            }

            case "110004": // claim the accumulated gift
            {
                int total = Int(Sign, "total"), fetched = Int(Sign, "fetched_num");
                if (!(fetched < total && fetched < 7)) throw new Refused("no gift");
                int k = fetched + 1;
                int item = RewardItem(k);
                int num = Sign["reward_num"]?[k.ToString()] is JsonNode n ? (int)n : 1;
                Sign["fetched_num"] = k;
                Give(r, item, num);
                break;
            }

            case "110005": // claim the weekly gift
            {
                if (!(AllSigned() && Int(Sign, "weekly_fetched") == 0)) throw new Refused("no weekly gift");
                Sign["weekly_fetched"] = 1;
                Give(r, Int(Sign, "weekly_reward"), Int(Sign, "weekly_reward_num", 1));
                break;
            }

            // World map
            case "50000": // the regions open at the player's level
                r["region_ids"] = new JsonArray(state["regions"].AsArray().Select(g => g.AsObject())
                    .Where(g => Int(g, "open_lv") <= Int(Owner, "lv")).Select(g => (JsonNode)Int(g, "id")).ToArray());
                break;

            // rewards
            case "70004": // pending rewards
                r["reward_list"] = RewardList();
                break;

            case "70005": // fetch a reward
                UseReward(FormInt(form, "reward_id"), r);
                break;

            // Raid boss
            case "100001": RaidArea(FormInt(form, "rb_type"), r); break; // the mode's boss
            case "100002": RaidTrigger(FormInt(form, "rb_type"), r); break; // a new boss appears
            case "100003": RaidList(FormInt(form, "rb_type"), r); break; // the mode's bosses
            case "100004": RaidDetail(FormInt(form, "instance_id"), r); break; // one boss and its damage ranking
            case "100005": RaidGiveUp(FormInt(form, "instance_id")); break; // give a boss up
            case "100006": RaidBattle(FormInt(form, "instance_id"), r); break; // fight a boss
            case "100009": RaidReward(FormInt(form, "instance_id"), r); break; // a defeated boss's reward
            case "100010": RaidGuildRank(form, r); break; // guild ranking
            case "100014": RaidPlayerRank(form, r, false); break; // player ranking
            case "100015": RaidPlayerRank(form, r, true); break; // ranking in the owner's guild

            // chat
            case "130002": // one channel's messages: 0 private (those with this player), 1 world, 2 guild
            {
                string[] channels = { "player", "world", "union" };
                int? ch = FormInt(form, "channel");
                if (ch == null || ch < 0 || ch >= channels.Length) throw new Refused("unknown channel");
                r["msgs"] = state["chat"][channels[ch.Value]].DeepClone();
                break;
            }

            // equipment tab
            case "60001": CharaList(form, r); break; // character list
            case "60004": PutOn(form, r); break;
            case "60005": TakeOff(form, r); break;
            case "60007": Strengthen(form, r); break;
            case "70002": // sell gear, else a technique, else a scroll, else an item
                if (!SellGear(FormInt(form, "item_id"), FormInt(form, "reg_date"), r) && !SellCraft(FormInt(form, "item_id"), FormInt(form, "reg_date"), r)
                    && !SellScroll(FormInt(form, "item_id"), FormInt(form, "num"), r))
                    SellItem(FormInt(form, "item_id"), FormInt(form, "num"), r);
                break;

            // rivals
            case "15001": Billboard(r); break; // challenge billboard

            // techniques tab
            case "61003": CraftPutOn(form, r); break;
            case "61004": CraftTakeOff(form, r); break;
            case "61005": CraftStrengthen(form, r); break;
            case "61008": CraftExchange(form, r); break;
            case "61009": CraftChangeSlot(form, r); break;

            // shop
            case "70010": ShopList(r); break;
            case "70011": ShopBuy(form, r); break;

            // charge dialogs
            case "100012": RecoverEnergy(form, r); break;
            case "10012": HarvestCD(form, r); break;
            case "90004": BuyStack(form, r, "traps", "trap_id", "trap"); break;
            case "70001": BuyStack(form, r, "meds", "item_id", "purchased_item"); break;
            case "60009": ExtendSlot(form, r); break;

            // item bag
            case "40001": Inventory(r); break;
            case "70003": UseItem(FormInt(form, "item_id"), 1, r); break;
            case "70012": UseItem(FormInt(form, "item_id"), FormInt(form, "num"), r, multi: true); break;

            // building list
            case "10002": BuildingList(r); break;
            case "10006": BuildingRequirements(FormInt(form, "bldg_id"), r); break;
            case "10001": Construct(FormInt(form, "bldg_id"), FormInt(form, "location"), r); break;

            // scroll crafting
            case "62001": ScrollList(form, r); break;
            case "62003": UseScroll(form, r, 0); break; // forge
            case "62004": UseScroll(form, r, 1); break; // compound
            case "62005": UseScroll(form, r, 2); break; // fuse
            case "50004": DungeonAvail(form, r); break;

            default:
                throw new Refused($"unknown command {id}");
        }
    }

    // ---- sign-in helpers ----

    /// <summary>0 = Monday .. 6 = Sunday: the seed's week_day when present, else the system clock.</summary>
    static int Today() =>
        Sign["week_day"] is JsonNode n ? (int)n : ((int)DateTime.Now.DayOfWeek + 6) % 7;

    static int Day(int i) => (int)Sign["days"][i];
    static bool AllSigned() => Enumerable.Range(0, 7).All(i => Day(i) == 1);
    static int EarliestMissed(int today) => Enumerable.Range(0, today).Where(i => Day(i) == 0).DefaultIfEmpty(-1).First();
    static int RewardItem(int k) => (int)Sign["reward"][k.ToString()];

    static void MarkSigned(int day)
    {
        Sign["days"][day] = 1;
        Sign["total"] = Int(Sign, "total") + 1;
    }

    /// <summary>Adds num of item to the inventory and puts item_id, item_num and its dictionaries in the reply.</summary>
    static void Give(JsonObject r, int item, int num)
    {
        var inv = state["inventory"].AsObject();
        string key = item.ToString();
        inv[key] = (inv[key] is JsonNode c ? (int)c : 0) + num;
        r["item_id"] = item;
        r["item_num"] = num;
        AddDicts(r, new[] { item });
    }

    /// <summary>dicts (name, description) and comm_res (icon) for the item ids a reply names.</summary>
    static void AddDicts(JsonObject r, IEnumerable<int> ids)
    {
        var dicts = new JsonObject();
        var res = new JsonObject();
        var items = state["items"].AsObject();
        foreach (int id in ids.Distinct())
        {
            string key = id.ToString();
            JsonNode it = items[key];
            dicts[key] = new JsonObject
            {
                ["name"] = (string)it?["name"] ?? $"item {id}",
                ["description"] = (string)it?["description"] ?? "",
            };
            res[key] = new JsonObject { ["0"] = new JsonObject { ["res_filename"] = (string)it?["icon"] ?? "" } };
        }
        r["dicts"] = dicts;
        r["comm_res"] = res;
    }

    // ---- small readers ----

    static int Int(JsonObject o, string key, int fallback = 0) => o[key] is JsonNode n ? (int)n : fallback;

    static int? FormInt(Dictionary<string, string> form, string key) =>
        form.TryGetValue(key, out string s) && int.TryParse(s, out int v) ? v : null;
}
