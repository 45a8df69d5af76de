// Game server stand-in, building list: the kinds of building (seed key "construction") with what each needs, the plots, and constructing a building on an empty plot. The built buildings are the list under "charge" that the harvest cooldowns use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

static partial class GameServer
{
    static JsonObject Kinds => state["construction"]["kinds"].AsObject();
    static JsonArray Built => state["charge"]["buildings"].AsArray();

    static JsonObject Kind(int? id) =>
        id != null && Kinds[id.ToString()] is JsonObject k ? k : throw new Refused($"unknown building {id}");

    static JsonObject Req(int? id) => Kind(id)["req"] as JsonObject ?? new JsonObject();

    /// <summary>Names of buildings and materials, icons of materials.</summary>
    static void BuildingDicts(JsonObject r, IEnumerable<int> materials, IEnumerable<int> buildings)
    {
        AddDicts(r, materials);
        foreach (int id in buildings)
        {
            JsonObject k = Kinds[id.ToString()] as JsonObject;
            r["dicts"][id.ToString()] = new JsonObject { ["name"] = (string)k?["name"] ?? $"building {id}", ["description"] = "" };
            r["comm_res"][id.ToString()] = new JsonObject { ["0"] = new JsonObject { ["res_filename"] = (string)k?["icon"] ?? "" } };
        }
    }

    /// <summary>10002: the built buildings and every kind with how many stand.</summary>
    static void BuildingList(JsonObject r)
    {
        r["building_list"] = new JsonArray(Built.Select(b => (JsonNode)new JsonObject
        {
            ["bldg_id"] = Int(b.AsObject(), "bldg_id"), ["location"] = Int(b.AsObject(), "location"), ["lv"] = Int(b.AsObject(), "lv", 1),
        }).ToArray());
        r["kinds"] = new JsonArray(Kinds.Select(kv => (JsonNode)new JsonObject
        {
            ["bldg_id"] = int.Parse(kv.Key), ["can_build"] = Int(kv.Value.AsObject(), "can_build"),
            ["count"] = Built.Count(b => Int(b.AsObject(), "bldg_id") == int.Parse(kv.Key)), ["max_count"] = Int(kv.Value.AsObject(), "max_count"),
        }).ToArray());
        BuildingDicts(r, new int[0], Kinds.Select(kv => int.Parse(kv.Key)));
    }

    static IEnumerable<KeyValuePair<int, int>> ReqList(JsonObject req, string key) =>
        (req[key] as JsonObject ?? new JsonObject()).Select(kv => new KeyValuePair<int, int>(int.Parse(kv.Key), (int)kv.Value)).ToList();

    /// <summary>10006: level, maturity, gold, materials and other buildings (at a level) that one kind needs.</summary>
    static void BuildingRequirements(int? id, JsonObject r)
    {
        JsonObject req = Req(id);
        r["max_count"] = Int(Kind(id), "max_count");
        r["lv"] = Int(req, "lv");
        r["maturity"] = Int(req, "maturity");
        r["gold"] = Int(req, "gold");
        var mats = ReqList(req, "materials");
        var blds = ReqList(req, "buildings");
        r["materials"] = new JsonArray(mats.Select(m => (JsonNode)new JsonObject { ["material_id"] = m.Key, ["amount"] = m.Value }).ToArray());
        r["buildings"] = new JsonArray(blds.Select(b => (JsonNode)new JsonObject { ["bldg_id"] = b.Key, ["lv"] = b.Value }).ToArray());
        BuildingDicts(r, mats.Select(m => m.Key), blds.Select(b => b.Key));
    }

    /// <summary>10001: on an empty plot, when every requirement is met and fewer than the maximum stand; pays the gold and materials.</summary>
    static void Construct(int? id, int? location, JsonObject r)
    {
        try
        {
            JsonObject kind = Kind(id), req = Req(id);
            if (location == null || !state["construction"]["plots"].AsArray().Any(p => (int)p == location)) throw new Refused("no such plot");
            if (Built.Any(b => Int(b.AsObject(), "location") == location)) throw new Refused("the plot is taken");
            if (Int(kind, "can_build") == 0) throw new Refused("can't be built");
            if (Built.Count(b => Int(b.AsObject(), "bldg_id") == id) >= Int(kind, "max_count")) throw new Refused("already at the maximum");
            if (Int(Owner, "lv") < Int(req, "lv") || Int(Owner, "maturity") < Int(req, "maturity") || Int(Owner, "gold") < Int(req, "gold")
                || ReqList(req, "materials").Any(m => Count(m.Key) < m.Value)
                || ReqList(req, "buildings").Any(b => !Built.Any(x => Int(x.AsObject(), "bldg_id") == b.Key && Int(x.AsObject(), "lv", 1) >= b.Value)))
                throw new Refused("requirements not met");
            Owner["gold"] = Int(Owner, "gold") - Int(req, "gold");
            foreach (var m in ReqList(req, "materials")) AddCount(m.Key, -m.Value);
            Built.Add(new JsonObject { ["bldg_id"] = id.Value, ["location"] = location.Value, ["lv"] = 1, ["cd_end_in"] = 0 });
            r["building"] = new JsonObject { ["bldg_id"] = id.Value, ["location"] = location.Value, ["lv"] = 1 };
        }
        finally { r["owner"] = Owner.DeepClone(); }
    }
}
