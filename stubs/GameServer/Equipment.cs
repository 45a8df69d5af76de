// Game server stand-in, equipment tab: the characters with their worn gear and techniques (60001), the gear bag, putting gear on and off, strengthening it and selling it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

static partial class GameServer
{
    const int NotEnoughGold = 720033;
    static readonly string[] Stats = { "hp", "str", "wiz", "def", "dex", "res", "fire", "water", "air", "earth", "thunder" };

    static JsonArray Charas => state["charas"].AsArray();
    static JsonArray EquipBag => state["equip_bag"].AsArray();

    /// <summary>A gear or technique template's stat at a level: the base plus a tenth of it (at least 1) per level.</summary>
    static int StatAt(JsonObject tpl, string stat, int lv)
    {
        int b = Int(tpl, stat);
        return b == 0 ? 0 : b + lv * Math.Max(1, b / 10);
    }

    /// <summary>A piece of gear as the client reads it, from its instance (id, reg_date, level) and its template.</summary>
    static JsonObject Gear(JsonNode inst)
    {
        int id = (int)inst["equip_id"], lv = (int)inst["equip_lv"];
        var tpl = state["equips"][id.ToString()].AsObject();
        var g = new JsonObject
        {
            ["equip_id"] = id, ["reg_date"] = (int)inst["reg_date"], ["equip_lv"] = lv,
            ["equip_type"] = Int(tpl, "type"), ["rank"] = Int(tpl, "rank"), ["sell_price"] = Int(tpl, "sell_price"),
            ["req_lv"] = Int(tpl, "req_lv"), ["req_school"] = Int(tpl, "req_school"),
            ["cost"] = lv < Int(tpl, "max_lv") ? Int(tpl, "cost") * (lv + 1) : 0,
        };
        foreach (string s in Stats) g[s] = StatAt(tpl, s, lv);
        return g;
    }

    /// <summary>A character as the client reads it: its base stats plus what its gear gives, the gear by type.</summary>
    static JsonObject CharaView(JsonObject c)
    {
        var v = new JsonObject();
        foreach (var kv in c) if (kv.Key != "equip" && kv.Key != "craft" && kv.Key != "name" && kv.Key != "portrait") v[kv.Key] = kv.Value?.DeepClone();
        v["charaName"] = (string)c["name"];
        v["charaPortrait"] = (string)c["portrait"];
        var equip = new JsonObject();
        foreach (var kv in c["equip"].AsObject())
        {
            JsonObject g = Gear(kv.Value);
            equip[kv.Key] = g;
            foreach (string s in Stats) v[s] = Int(v, s) + Int(g, s);
        }
        v["equip"] = equip;
        var craft = new JsonObject();
        foreach (var kv in Learnt(c))
        {
            JsonObject t = Craft(kv.Value, int.Parse(kv.Key));
            craft[kv.Key] = t;
            foreach (string s in Stats) v[s] = Int(v, s) + Int(t, s);
        }
        v["craft"] = craft;
        return v;
    }

    static JsonObject FindChara(Dictionary<string, string> form)
    {
        return Charas.Cast<JsonObject>().FirstOrDefault(c => Int(c, "chara_id") == FormInt(form, "chara_id") && Int(c, "reg_date") == FormInt(form, "chara_reg_date"))
            ?? throw new Refused("unknown character");
    }

    static bool IsGear(JsonNode inst, int? id, int? regDate) => inst != null && (int)inst["equip_id"] == id && (int)inst["reg_date"] == regDate;

    /// <summary>60001: the player's characters, the gear bag and how many of each gear the player holds.</summary>
    static void CharaList(Dictionary<string, string> form, JsonObject r)
    {
        if (FormInt(form, "player_id") != Int(Owner, "player_id")) { RivalCharaList(FormInt(form, "player_id"), r); return; }
        var list = new JsonArray();
        var ids = new List<int>();
        var collection = new Dictionary<string, int>();
        void Count(JsonNode inst) { string k = ((int)inst["equip_id"]).ToString(); collection[k] = collection.GetValueOrDefault(k) + 1; ids.Add((int)inst["equip_id"]); }
        foreach (JsonObject c in Charas.Cast<JsonObject>())
        {
            list.Add(CharaView(c));
            ids.Add(Int(c, "chara_id"));
            foreach (var kv in c["equip"].AsObject()) Count(kv.Value);
        }
        var bag = new JsonArray();
        foreach (JsonNode inst in EquipBag) { bag.Add(inst == null ? null : Gear(inst)); if (inst != null) Count(inst); }
        r["chara_list"] = list;
        r["pet_list"] = new JsonArray();
        r["guild_info"] = state["guild_info"]?.DeepClone();
        r["equip_in_bag"] = bag;
        r["equip_collection"] = new JsonObject(collection.Select(kv => KeyValuePair.Create(kv.Key, (JsonNode)kv.Value)));
        var crafts = new Dictionary<string, int>();
        void CountCraft(JsonNode inst) { string k = ((int)inst["craft_id"]).ToString(); crafts[k] = crafts.GetValueOrDefault(k) + 1; ids.Add((int)inst["craft_id"]); }
        foreach (JsonObject c in Charas.Cast<JsonObject>())
            foreach (var kv in Learnt(c)) CountCraft(kv.Value);
        var craftBag = new JsonArray();
        foreach (JsonNode inst in CraftBag) { craftBag.Add(inst == null ? null : Craft(inst, 0)); if (inst != null) CountCraft(inst); }
        r["craft_in_bag"] = craftBag;
        r["craft_collection"] = new JsonObject(crafts.Select(kv => KeyValuePair.Create(kv.Key, (JsonNode)kv.Value)));
        AddDicts(r, ids);
    }

    /// <summary>60004: the gear leaves its bag cell for the character's slot of its type; what was worn there takes the cell.</summary>
    static void PutOn(Dictionary<string, string> form, JsonObject r)
    {
        JsonObject c = FindChara(form);
        int cell = EquipBag.ToList().FindIndex(g => IsGear(g, FormInt(form, "equip_id"), FormInt(form, "equip_reg_date")));
        if (cell < 0) throw new Refused("no such gear in the bag");
        JsonNode inst = EquipBag[cell];
        JsonObject g = Gear(inst);
        if (Int(g, "req_lv") > Int(c, "chara_lv")) throw new Refused("the character's level is too low");
        if (Int(g, "req_school") != 0 && Int(g, "req_school") != Int(c, "school")) throw new Refused("not for this character's school");
        var equip = c["equip"].AsObject();
        string type = Int(g, "equip_type").ToString();
        JsonNode worn = equip[type];
        equip.Remove(type);
        EquipBag[cell] = worn?.DeepClone();
        equip[type] = inst.DeepClone();
        r["equip"] = g;
    }

    /// <summary>60005: the worn gear goes to the first free bag cell the player has.</summary>
    static void TakeOff(Dictionary<string, string> form, JsonObject r)
    {
        JsonObject c = FindChara(form);
        var equip = c["equip"].AsObject();
        var worn = equip.FirstOrDefault(kv => IsGear(kv.Value, FormInt(form, "equip_id"), FormInt(form, "equip_reg_date")));
        if (worn.Value == null) throw new Refused("the character does not wear that gear");
        int cell = EquipBag.ToList().FindIndex(g => g == null);
        if (cell < 0) { cell = EquipBag.Count; EquipBag.Add(null); }
        if (cell >= Int(Owner, "equip_slot")) throw new Refused("the bag is full");
        JsonNode inst = worn.Value;
        equip.Remove(worn.Key);
        EquipBag[cell] = inst.DeepClone();
        r["equip"] = Gear(inst);
    }

    /// <summary>60007: mode 1 shows the gear one level up; mode 0 buys that level with gold.</summary>
    static void Strengthen(Dictionary<string, string> form, JsonObject r)
    {
        int? id = FormInt(form, "equip_id"), regDate = FormInt(form, "reg_date");
        JsonNode inst = EquipBag.FirstOrDefault(g => IsGear(g, id, regDate))
            ?? Charas.SelectMany(c => c["equip"].AsObject().Select(kv => kv.Value)).FirstOrDefault(g => IsGear(g, id, regDate))
            ?? throw new Refused("no such gear");
        int cost = Int(Gear(inst), "cost");
        if (cost == 0) throw new Refused("the gear is at its top level");
        r["cost_rate"] = 1;
        if (FormInt(form, "mode") == 1)
        {
            var next = inst.DeepClone();
            next["equip_lv"] = (int)inst["equip_lv"] + 1;
            r["equip"] = Gear(next);
            return;
        }
        if (Int(Owner, "gold") < cost)
        {
            r["error_code"] = NotEnoughGold;
            throw new Refused("not enough gold");
        }
        Owner["gold"] = Int(Owner, "gold") - cost;
        inst["equip_lv"] = (int)inst["equip_lv"] + 1;
        r["equip"] = Gear(inst);
        r["owner"] = Owner.DeepClone();
    }

    /// <summary>70002 for gear: the gear leaves the bag or the character wearing it, and its price is paid in gold.</summary>
    static bool SellGear(int? id, int? regDate, JsonObject r)
    {
        JsonNode inst = EquipBag.FirstOrDefault(g => IsGear(g, id, regDate));
        if (inst != null) EquipBag[EquipBag.IndexOf(inst)] = null;
        else
        {
            foreach (JsonObject c in Charas.Cast<JsonObject>())
            {
                var worn = c["equip"].AsObject().FirstOrDefault(kv => IsGear(kv.Value, id, regDate));
                if (worn.Value == null) continue;
                inst = worn.Value;
                c["equip"].AsObject().Remove(worn.Key);
                break;
            }
            if (inst == null) return false;
        }
        Owner["gold"] = Int(Owner, "gold") + Int(Gear(inst), "sell_price");
        r["owner"] = Owner.DeepClone();
        return true;
    }
}
