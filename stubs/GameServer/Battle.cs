// The game server stand-in's fights (20002): the player's team against a dungeon's, computed turn by turn from the seed's teams, skills and buffs; a won fight's reward is given to the player.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

static partial class GameServer
{
    const int MaxRounds = 10;

    class Fighter
    {
        public JsonObject Data;
        public int Side, Pos, CharaId, Hp, Max, Atk, Def, Spd, Turns, BuffId, BuffPower, BuffTurns;
        public int[] Skills;
    }

    /// <summary>Fastest first; the one that acts takes its next queued skill (0 is a plain attack) on the first standing enemy, or on all of them. The reply gets both teams as they start (p1, p2) and the rounds.</summary>
    static void Fight(List<Fighter> ours, List<Fighter> theirs, Random rng, JsonObject r)
    {
        r["p1"] = Actors(ours);
        r["p2"] = Actors(theirs);
        var rounds = new JsonArray();
        for (int round = 0; round < MaxRounds && Standing(ours) && Standing(theirs); round++)
        {
            var actions = new JsonArray();
            foreach (Fighter f in ours.Concat(theirs).OrderByDescending(f => f.Spd).ThenBy(f => f.Side).ThenBy(f => f.Pos).ToList())
            {
                if (f.Hp <= 0 || !Standing(ours) || !Standing(theirs)) continue;
                if (f.BuffTurns > 0) actions.Add(BuffTick(f));
                if (f.Hp > 0) actions.Add(Act(f, f.Side == 1 ? theirs : ours, rng));
            }
            rounds.Add(new JsonObject { ["action"] = actions });
        }
        r["round"] = new JsonObject { ["Round"] = rounds };
    }

    /// <summary>The player's team against the dungeon's; a won fight gives the dungeon's reward.</summary>
    static void ExploreDungeon(int dungeonId, JsonObject r)
    {
        JsonObject dungeon = state["dungeon_teams"]?[dungeonId.ToString()]?.AsObject() ?? throw new Refused($"no team in dungeon {dungeonId}");
        List<Fighter> ours = Team(state["team"].AsArray(), 1), theirs = Team(dungeon["enemies"].AsArray(), 2);
        Fight(ours, theirs, new Random(dungeonId), r);
        bool won = Standing(ours) && !Standing(theirs);
        r["result"] = won ? 1 : 0;
        r["time_over"] = Standing(ours) && Standing(theirs) ? 1 : 0;
        if (!won) return;

        JsonObject reward = dungeon["reward"].AsObject();
        var items = new JsonObject();
        foreach (var kv in reward["items"]?.AsObject() ?? new JsonObject())
        {
            var inv = state["inventory"].AsObject();
            inv[kv.Key] = (inv[kv.Key] is JsonNode c ? (int)c : 0) + (int)kv.Value;
            items[kv.Key] = new JsonObject { ["id"] = int.Parse(kv.Key), ["amount"] = (int)kv.Value };
        }
        AddDicts(r, items.Select(kv => int.Parse(kv.Key)));
        r["reward"] = new JsonObject
        {
            ["exp"] = Int(reward, "exp"), ["gold"] = Int(reward, "gold"), ["mcoin"] = Int(reward, "mcoin"),
            ["maturity"] = Int(reward, "maturity"), ["item_list"] = items,
        };
        foreach (var (field, key) in new[] { ("exp", "exp"), ("gold", "gold"), ("mcoin", "mcoin"), ("maturity", "maturity") })
            Owner[field] = Int(Owner, field) + Int(reward, key);
    }

    static List<Fighter> Team(JsonArray seed, int side) => seed.Select(n => n.AsObject()).Select(d => new Fighter
    {
        Data = d, Side = side, Pos = Int(d, "position"), CharaId = Int(d, "chara_id"), Hp = Int(d, "hp"), Max = Int(d, "hp"),
        Atk = Int(d, "atk"), Def = Int(d, "def"), Spd = Int(d, "spd"),
        Skills = d["skills"]?.AsArray().Select(s => (int)s).ToArray() ?? new[] { 0, 0, 0 },
    }).ToList();

    static bool Standing(List<Fighter> team) => team.Any(f => f.Hp > 0);

    static JsonObject Actors(List<Fighter> team)
    {
        var o = new JsonObject();
        foreach (Fighter f in team)
            o[f.Pos.ToString()] = new JsonObject
            {
                ["chara_id"] = f.CharaId, ["name"] = (string)f.Data["name"], ["chara_lv"] = Int(f.Data, "lv"), ["rank"] = Int(f.Data, "rank"),
                ["school"] = Int(f.Data, "school"), ["hp"] = f.Hp, ["max_hp"] = f.Max, ["skills"] = new JsonArray(f.Skills.Select(s => (JsonNode)s).ToArray()),
            };
        return o;
    }

    static JsonObject Who(Fighter f, int hpDelta, JsonObject buffDelta = null) => new JsonObject
    {
        ["chara_id"] = f.CharaId, ["position"] = f.Pos, ["side"] = f.Side, ["hp_delta"] = hpDelta, ["mp_delta"] = 0,
        ["battle_status"] = f.Hp <= 0 ? -1 : 0, ["buff_delta"] = buffDelta,
    };

    static JsonObject Act(Fighter f, List<Fighter> enemies, Random rng)
    {
        int skillId = f.Skills[f.Turns++ % 3];
        JsonObject skill = skillId != 0 ? state["skills"]?[skillId.ToString()]?.AsObject() : null;
        if (skill == null) skillId = 0;
        List<Fighter> standing = enemies.Where(e => e.Hp > 0).OrderBy(e => e.Pos).ToList();
        List<Fighter> targets = skill != null && (string)skill["targets"] == "all" ? standing : standing.Take(1).ToList();
        double power = skill != null ? (double)skill["power"] : 1.0;
        var others = new JsonArray();
        foreach (Fighter t in targets)
        {
            int roll = rng.Next(100);
            string result = roll < 10 ? "dodge" : roll < 30 ? "critical" : "hit";
            int damage = result == "dodge" ? 0 : Math.Max(1, (int)(f.Atk * power) - t.Def / 2) * (result == "critical" ? 3 : 2) / 2;
            t.Hp = Math.Max(0, t.Hp - damage);
            JsonObject buffDelta = null;
            int buff = skill != null ? Int(skill, "buff") : 0;
            if (buff != 0 && result != "dodge" && t.Hp > 0)
            {
                if (t.BuffTurns == 0) buffDelta = new JsonObject { [buff.ToString()] = new JsonObject { ["added"] = buff, ["removed"] = 0 } };
                t.BuffId = buff;
                t.BuffPower = Int(skill, "buff_power");
                t.BuffTurns = Int(skill, "buff_turns");
            }
            var hurt = Who(t, -damage, buffDelta);
            hurt["result"] = result;
            others.Add(hurt);
        }
        return new JsonObject
        {
            ["action_id"] = skillId == 0 ? f.CharaId * 10 : skillId, ["action_type"] = skillId == 0 ? "attack" : "craft",
            ["actor"] = Who(f, 0), ["others"] = others,
        };
    }

    /// <summary>A buff on the fighter takes effect at its turn (a hit on itself); on its last turn it is removed.</summary>
    static JsonObject BuffTick(Fighter f)
    {
        f.Hp = Math.Max(0, f.Hp - f.BuffPower);
        f.BuffTurns--;
        var removed = f.BuffTurns == 0 ? new JsonObject { [f.BuffId.ToString()] = new JsonObject { ["added"] = 0, ["removed"] = f.BuffId } } : null;
        var self = Who(f, -f.BuffPower);
        self["result"] = "buffhit";
        return new JsonObject
        {
            ["action_id"] = f.BuffId, ["action_type"] = "buff", ["actor"] = Who(f, 0, removed), ["others"] = new JsonArray(self),
        };
    }
}
