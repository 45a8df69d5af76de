// Game server stand-in, rewards: the player's pending rewards with start and end times, listed and fetched.
using System;
using System.Linq;
using System.Text.Json.Nodes;

static partial class GameServer
{
    /// <summary>The pending rewards; a seed's start_in/end_in (seconds from the first look) become start_time/end_time, and ended ones are dropped.</summary>
    static JsonArray Rewards()
    {
        var list = state["rewards"].AsArray();
        foreach (JsonObject rw in list.Cast<JsonObject>())
            foreach (string k in new[] { "start", "end" })
                if (rw[k + "_in"] is JsonNode rel && rw[k + "_time"] == null)
                    rw[k + "_time"] = Now() + (int)rel;
        foreach (JsonNode ended in list.Where(rw => (int)rw["end_time"] <= Now()).ToList())
            list.Remove(ended);
        return list;
    }

    static JsonArray RewardList()
    {
        var reply = new JsonArray();
        foreach (JsonObject rw in Rewards().Cast<JsonObject>())
            reply.Add(new JsonObject
            {
                ["id"] = Int(rw, "id"), ["title"] = (string)rw["title"], ["icon"] = (string)rw["icon"],
                ["start_time"] = rw["start_time"] is JsonNode st ? (int)st : 0,
                ["remain_time"] = (int)rw["end_time"] - Now(),
                ["enable_fetch"] = 1,
            });
        return reply;
    }

    /// <summary>Gives the reward's gold, coins and item to the player and takes it off the list.</summary>
    static void UseReward(int? id, JsonObject r)
    {
        JsonObject rw = Rewards().Cast<JsonObject>().FirstOrDefault(x => Int(x, "id") == id);
        if (rw == null) throw new Refused($"no reward {id}");
        if (rw["start_time"] is JsonNode st && (int)st > Now()) throw new Refused("reward not started");
        foreach (string k in new[] { "gold", "mcoin" })
        {
            Owner[k] = Int(Owner, k) + Int(rw, k);
            r[k] = Int(rw, k);
        }
        if (Int(rw, "item") != 0) Give(r, Int(rw, "item"), Int(rw, "item_num", 1));
        state["rewards"].AsArray().Remove(rw);
        r["owner"] = Owner.DeepClone();
    }
}
