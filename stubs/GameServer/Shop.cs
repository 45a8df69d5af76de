// The game server stand-in's shop: the goods on sale from the seed's "shop" key, and purchases paid from the owner's balances.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

static partial class GameServer
{
    static int Now() => (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();

    /// <summary>The seed's goods; a timed sale's end is fixed the first time, "ends_in" seconds from then.</summary>
    static List<JsonObject> Goods()
    {
        var goods = state["shop"]["goods"].AsArray().Cast<JsonObject>().ToList();
        foreach (JsonObject g in goods)
            if (g["ends_in"] is JsonNode n && g["end_time"] == null) g["end_time"] = Now() + (int)n;
        return goods;
    }

    static JsonObject GoodReply(JsonObject g) => new JsonObject
    {
        ["good_id"] = Int(g, "good_id"), ["event_id"] = Int(g, "event_id"), ["pay_type"] = Int(g, "pay_type"),
        ["original_price"] = Int(g, "original_price"), ["present_price"] = Int(g, "present_price"),
        ["classify"] = Int(g, "classify"), ["end_time"] = Int(g, "end_time"),
    };

    static void ShopList(JsonObject r)
    {
        var goods = Goods();
        r["recommend_list"] = new JsonArray(goods.Where(g => Int(g, "hot") == 1).Select(g => (JsonNode)GoodReply(g)).ToArray());
        r["common_list"] = new JsonArray(goods.Where(g => Int(g, "hot") != 1).Select(g => (JsonNode)GoodReply(g)).ToArray());
        r["current_time"] = Now();
        AddDicts(r, goods.Select(g => Int(g, "good_id")));
    }

    /// <summary>The owner's balance field for a pay_type: 1 N-coin, 2 gold, 3 maturity.</summary>
    static readonly Dictionary<int, string> PayField = new Dictionary<int, string> { [1] = "mcoin", [2] = "gold", [3] = "maturity" };

    static void ShopBuy(Dictionary<string, string> form, JsonObject r)
    {
        int? goodId = FormInt(form, "good_id"), num = FormInt(form, "num");
        JsonObject g = Goods().FirstOrDefault(x => Int(x, "good_id") == goodId && Int(x, "event_id") == (FormInt(form, "event_id") ?? 0));
        if (g == null) throw new Refused($"unknown good {goodId}");
        if (num == null || num <= 0) throw new Refused("nothing to buy");
        if (Int(g, "classify") == 1 && Int(g, "end_time") <= Now()) throw new Refused("the sale is over");
        string field = PayField[Int(g, "pay_type")];
        int cost = Int(g, "present_price") * num.Value;
        if (Int(Owner, field) < cost) throw new Refused($"not enough {field}");
        Owner[field] = Int(Owner, field) - cost;
        Give(r, goodId.Value, num.Value);
    }
}
