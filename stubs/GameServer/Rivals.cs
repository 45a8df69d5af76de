// Game server stand-in, rivals: the challenge billboard of ranked rivals and each rival's team (characters with gear and techniques, pets, guild) for the character list.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

static partial class GameServer
{
    static JsonObject Rivals => state["rivals"].AsObject();

    /// <summary>15001: the rivals in rank order and the player's own place.</summary>
    static void Billboard(JsonObject r)
    {
        var list = new JsonArray();
        foreach (JsonObject p in Rivals["players"].AsArray().Cast<JsonObject>().OrderBy(p => Int(p, "rank")))
        {
            var f = new JsonObject();
            foreach (string k in new[] { "player_id", "nickname", "lv", "school", "gender", "chara_rank", "rank" }) f[k] = p[k]?.DeepClone();
            list.Add(f);
        }
        r["rival_list"] = list;
        r["rank"] = Int(Rivals, "my_rank");
    }

    /// <summary>60001 for a rival: the characters in the seed's order, as the player's own are sent, the pets and the guild.</summary>
    static void RivalCharaList(int? playerId, JsonObject r)
    {
        JsonObject p = Rivals["players"].AsArray().Cast<JsonObject>().FirstOrDefault(x => Int(x, "player_id") == playerId)
            ?? throw new Refused("unknown player");
        var ids = new List<int>();
        var list = new JsonArray();
        foreach (JsonObject c in p["charas"].AsArray().Cast<JsonObject>())
        {
            JsonObject v = CharaView(c);
            v["player_id"] = playerId;
            list.Add(v);
            ids.Add(Int(c, "chara_id"));
            ids.AddRange(c["equip"].AsObject().Select(kv => (int)kv.Value["equip_id"]));
            ids.AddRange(v["craft"].AsObject().Select(kv => (int)kv.Value["craft_id"]));
        }
        var pets = new JsonArray();
        foreach (JsonObject pet in p["pets"].AsArray().Cast<JsonObject>())
        {
            var v = pet.DeepClone().AsObject();
            v["player_id"] = playerId;
            pets.Add(v);
            ids.Add(Int(pet, "pet_id"));
        }
        r["chara_list"] = list;
        r["pet_list"] = pets;
        r["guild_info"] = p["guild_info"]?.DeepClone();
        AddDicts(r, ids);
    }
}
