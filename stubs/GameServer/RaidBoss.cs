// Game server stand-in, raid boss: the bosses of each mode with their hp, time and damage by player, each player's raid score and the guilds; bosses appear, are fought, given up and rewarded, and the rankings are paged.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

static partial class GameServer
{
    const int RaidRankPage = 8;

    static JsonObject Raid => state["raid"].AsObject();

    /// <summary>Every boss; a seed's expire_in (seconds from the first look) becomes expire_time, and a live boss past it has escaped (status 2).</summary>
    static List<JsonObject> RaidBosses()
    {
        var list = Raid["bosses"].AsArray().Cast<JsonObject>().ToList();
        foreach (JsonObject b in list)
        {
            if (b["expire_time"] == null) b["expire_time"] = Now() + (int)b["expire_in"];
            if (Int(b, "status") == 0 && (int)b["expire_time"] <= Now()) b["status"] = 2;
        }
        return list;
    }

    static JsonObject RaidBoss(int? id) =>
        RaidBosses().FirstOrDefault(b => Int(b, "instance_id") == id) ?? throw new Refused($"no raid boss {id}");

    static string OwnerKey => Int(Owner, "player_id").ToString();
    static int OwnerDamage(JsonObject b) => b["damage"][OwnerKey] is JsonNode n ? (int)n : 0;

    /// <summary>A boss as the client reads it (RaidBossCell), seen by the owner.</summary>
    static JsonObject BossCell(JsonObject b) => b == null ? null : new JsonObject
    {
        ["instance_id"] = Int(b, "instance_id"), ["boss_id"] = Int(b, "boss_id"), ["rb_type"] = Int(b, "rb_type"),
        ["lv"] = Int(b, "lv"), ["hp"] = Int(b, "hp"), ["max_hp"] = Int(b, "max_hp"),
        ["expire_time"] = (int)b["expire_time"], ["status"] = Int(b, "status"),
        ["my_damage"] = OwnerDamage(b), ["reward_flag"] = Int(b, "reward_taken"),
    };

    /// <summary>Puts the boss, the clock and the boss's name in the reply.</summary>
    static void PutBoss(JsonObject r, JsonObject b)
    {
        r["boss"] = BossCell(b);
        r["system_time"] = Now();
        AddDicts(r, b == null ? new int[0] : new[] { Int(b, "boss_id") });
    }

    /// <summary>The mode's boss the area shows: a live one, else a defeated one the owner hurt and has not taken the reward of.</summary>
    static JsonObject AreaBoss(int rbType)
    {
        var mine = RaidBosses().Where(b => Int(b, "rb_type") == rbType).OrderByDescending(b => Int(b, "instance_id")).ToList();
        return mine.FirstOrDefault(b => Int(b, "status") == 0)
            ?? mine.FirstOrDefault(b => Int(b, "status") == 1 && OwnerDamage(b) > 0 && Int(b, "reward_taken") == 0);
    }

    static JsonObject RaidPlayer(JsonObject p) => new JsonObject
    {
        ["player_id"] = Int(p, "player_id"), ["nickname"] = (string)p["nickname"],
        ["guild_name"] = (string)p["guild_name"], ["raid_boss_score"] = Int(p, "raid_boss_score"),
    };

    static List<JsonObject> RaidPlayers() =>
        Raid["players"].AsArray().Cast<JsonObject>().OrderByDescending(p => Int(p, "raid_boss_score")).ToList();

    static JsonObject OwnerRaidPlayer() =>
        Raid["players"].AsArray().Cast<JsonObject>().First(p => Int(p, "player_id") == Int(Owner, "player_id"));

    static void RaidArea(int? rbType, JsonObject r)
    {
        PutBoss(r, AreaBoss(rbType ?? 0));
        r["raid_boss_score"] = Int(OwnerRaidPlayer(), "raid_boss_score");
    }

    /// <summary>A new boss of the mode's kind, unless one is still alive there.</summary>
    static void RaidTrigger(int? rbType, JsonObject r)
    {
        int type = rbType ?? 0;
        if (RaidBosses().Any(b => Int(b, "rb_type") == type && Int(b, "status") == 0)) throw new Refused("a raid boss is already here");
        JsonObject kind = Raid["boss_types"].AsArray().Cast<JsonObject>().FirstOrDefault(k => Int(k, "rb_type") == type)
            ?? throw new Refused($"no raid boss of type {type}");
        var boss = new JsonObject
        {
            ["instance_id"] = RaidBosses().Select(b => Int(b, "instance_id")).DefaultIfEmpty(0).Max() + 1,
            ["rb_type"] = type, ["boss_id"] = Int(kind, "boss_id"), ["lv"] = Int(kind, "lv"),
            ["hp"] = Int(kind, "max_hp"), ["max_hp"] = Int(kind, "max_hp"),
            ["expire_time"] = Now() + Int(kind, "life"), ["status"] = 0, ["damage"] = new JsonObject(),
        };
        Raid["bosses"].AsArray().Add(boss);
        PutBoss(r, boss);
    }

    static void RaidList(int? rbType, JsonObject r)
    {
        var list = RaidBosses().Where(b => Int(b, "rb_type") == (rbType ?? 0)).OrderByDescending(b => Int(b, "instance_id")).ToList();
        r["boss_list"] = new JsonArray(list.Select(b => (JsonNode)BossCell(b)).ToArray());
        r["system_time"] = Now();
        AddDicts(r, list.Select(b => Int(b, "boss_id")));
    }

    /// <summary>The boss and its damage ranking (player_score_list, score = damage on this boss).</summary>
    static void RaidDetail(int? id, JsonObject r)
    {
        JsonObject boss = RaidBoss(id);
        var byId = Raid["players"].AsArray().Cast<JsonObject>().ToDictionary(p => Int(p, "player_id").ToString());
        r["player_score_list"] = new JsonArray(boss["damage"].AsObject().OrderByDescending(kv => (int)kv.Value)
            .Where(kv => byId.ContainsKey(kv.Key))
            .Select(kv => { JsonObject c = RaidPlayer(byId[kv.Key]); c["raid_boss_score"] = (int)kv.Value; return (JsonNode)c; }).ToArray());
        PutBoss(r, boss);
    }

    static void RaidGiveUp(int? id)
    {
        JsonObject boss = RaidBoss(id);
        if (Int(boss, "status") != 0) throw new Refused("the raid boss is gone");
        Raid["bosses"].AsArray().Remove(boss);
    }

    static JsonObject RaidKind(JsonObject boss) =>
        Raid["boss_types"].AsArray().Cast<JsonObject>().First(k => Int(k, "boss_id") == Int(boss, "boss_id"));

    /// <summary>The owner's team fights the boss as the battle's fights are computed (the boss at its hp now, on its own side); the hp it loses is the damage, which goes onto the owner's damage on it and raid score. The reply is the fight (p1, p2, round, result, time_over, run_away) and the boss after it.</summary>
    static void RaidBattle(int? id, JsonObject r)
    {
        JsonObject boss = RaidBoss(id);
        if (Int(boss, "status") != 0) throw new Refused("the raid boss is gone");
        JsonObject kind = RaidKind(boss);
        var bossFighter = new JsonObject
        {
            ["position"] = 1, ["chara_id"] = Int(kind, "chara_id"), ["name"] = (string)state["items"][Int(boss, "boss_id").ToString()]?["name"],
            ["lv"] = Int(boss, "lv"), ["rank"] = 0, ["school"] = Int(kind, "school"), ["hp"] = Int(boss, "hp"),
            ["atk"] = Int(kind, "atk"), ["def"] = Int(kind, "def"), ["spd"] = Int(kind, "spd"), ["skills"] = new JsonArray(0, 0, 0),
        };
        List<Fighter> ours = Team(state["team"].AsArray(), 1), theirs = Team(new JsonArray(bossFighter), 2);
        theirs[0].Max = Int(boss, "max_hp");
        Fight(ours, theirs, new Random(Int(boss, "instance_id")), r);
        r["result"] = Standing(theirs) ? 0 : 1;
        r["time_over"] = Standing(ours) && Standing(theirs) ? 1 : 0;
        r["run_away"] = 0;

        int damage = Int(boss, "hp") - theirs[0].Hp;
        boss["hp"] = theirs[0].Hp;
        if (theirs[0].Hp == 0) boss["status"] = 1;
        boss["damage"][OwnerKey] = OwnerDamage(boss) + damage;
        JsonObject me = OwnerRaidPlayer();
        me["raid_boss_score"] = Int(me, "raid_boss_score") + damage;
        r["damage"] = damage;
        r["raid_boss_score"] = Int(me, "raid_boss_score");
        PutBoss(r, boss);
    }

    /// <summary>A defeated boss's reward (of its kind), once, to a player who hurt it: amounts onto the owner, items into the inventory.</summary>
    static void RaidReward(int? id, JsonObject r)
    {
        JsonObject boss = RaidBoss(id);
        if (Int(boss, "status") != 1 || OwnerDamage(boss) == 0) throw new Refused("no reward for this raid boss");
        if (Int(boss, "reward_taken") == 1) throw new Refused("reward already taken");
        JsonObject reward = RaidKind(boss)["reward"].AsObject();
        foreach (string k in new[] { "gold", "mcoin", "maturity", "energy_pve", "energy_pvp" })
            Owner[k] = Int(Owner, k) + Int(reward, k);
        var inv = state["inventory"].AsObject();
        var ids = new List<int>();
        if (reward["item_list"] is JsonObject items)
            foreach (var kv in items)
            {
                inv[kv.Key] = (inv[kv.Key] is JsonNode c ? (int)c : 0) + Int(kv.Value.AsObject(), "amount");
                ids.Add(int.Parse(kv.Key));
            }
        boss["reward_taken"] = 1;
        r["instance_id"] = Int(boss, "instance_id");
        r["reward"] = reward.DeepClone();
        AddDicts(r, ids);
        r["owner"] = Owner.DeepClone();
    }

    /// <summary>One page of 8 (the page is kept within 1..max_page) and the viewer's event: score, 1-based place (0 past max_position) and the request's get_info_flag.</summary>
    static void RaidRankPageOf(List<JsonObject> rows, JsonObject mine, int score, Dictionary<string, string> form, JsonObject r, string eventKey, string listKey)
    {
        int maxPage = Math.Max(1, (rows.Count + RaidRankPage - 1) / RaidRankPage);
        int page = Math.Clamp(FormInt(form, "page") ?? 1, 1, maxPage);
        int maxPosition = Int(Raid, "max_position");
        int position = mine == null ? 0 : rows.IndexOf(mine) + 1;
        r["max_page"] = maxPage;
        r["page"] = page;
        r[eventKey] = new JsonObject
        {
            ["get_info_flag"] = FormInt(form, "get_info_flag") ?? 0, ["raid_boss_score"] = score,
            ["position"] = position <= maxPosition ? position : 0, ["max_position"] = maxPosition,
        };
        r[listKey] = new JsonArray(rows.Skip((page - 1) * RaidRankPage).Take(RaidRankPage).Select(x => (JsonNode)x).ToArray());
    }

    static void RaidPlayerRank(Dictionary<string, string> form, JsonObject r, bool ownGuild)
    {
        string guild = (string)OwnerRaidPlayer()["guild_name"];
        var rows = RaidPlayers().Where(p => !ownGuild || (string)p["guild_name"] == guild).Select(RaidPlayer).ToList();
        JsonObject mine = rows.FirstOrDefault(p => Int(p, "player_id") == Int(Owner, "player_id"));
        RaidRankPageOf(rows, mine, Int(OwnerRaidPlayer(), "raid_boss_score"), form, r, "player_event", "player_score_list");
    }

    /// <summary>Guilds by the sum of their members' scores.</summary>
    static void RaidGuildRank(Dictionary<string, string> form, JsonObject r)
    {
        var players = RaidPlayers();
        var rows = Raid["guilds"].AsArray().Cast<JsonObject>().Select(g => new JsonObject
        {
            ["guild_name"] = (string)g["guild_name"], ["guild_lv"] = Int(g, "guild_lv"), ["nickname"] = (string)g["nickname"],
            ["raid_boss_score"] = players.Where(p => (string)p["guild_name"] == (string)g["guild_name"]).Sum(p => Int(p, "raid_boss_score")),
        }).OrderByDescending(g => Int(g, "raid_boss_score")).ToList();
        JsonObject mine = rows.FirstOrDefault(g => (string)g["guild_name"] == (string)OwnerRaidPlayer()["guild_name"]);
        RaidRankPageOf(rows, mine, mine == null ? 0 : Int(mine, "raid_boss_score"), form, r, "guild_event", "guild_score_list");
    }
}
