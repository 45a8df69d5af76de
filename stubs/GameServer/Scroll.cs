// Game server stand-in, scroll crafting: the player's recipe scrolls (forge gear, compound techniques, fuse items), using one with its gold and materials, selling scrolls, and the dungeon check of a material's Forward.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

static partial class GameServer
{
    static JsonArray Scrolls => state["scrolls"].AsArray();

    static readonly string[] MaterialKeys = { "m1", "m2", "m3" };

    /// <summary>62001: the held scrolls of one kind, with the names and icons of the scrolls, what they make and their materials.</summary>
    static void ScrollList(Dictionary<string, string> form, JsonObject r)
    {
        int? type = FormInt(form, "scroll_type");
        var slist = new JsonArray();
        var ids = new List<int>();
        foreach (JsonObject s in Scrolls.Cast<JsonObject>().Where(s => Int(s, "scroll_type") == type && Int(s, "amount") > 0))
        {
            slist.Add(s.DeepClone());
            ids.Add(Int(s, "scroll_id"));
            ids.Add(Int(s, "target_id"));
            foreach (string m in MaterialKeys) if (Int(s, m + "_amount") > 0) ids.Add(Int(s, m + "_id"));
        }
        AddDicts(r, ids);
        r["slist"] = slist;
        JsonNode dict = r["dicts"], res = r["comm_res"];
        r.Remove("dicts");
        r.Remove("comm_res");
        r["dict"] = dict;
        r["resource"] = res;
    }

    /// <summary>How many of a material the player holds: gear (1xxxxx) in the gear bag, else the inventory.</summary>
    static int MaterialCount(int id) =>
        id / 100000 == 1 ? EquipBag.Count(g => g != null && (int)g["equip_id"] == id) : Count(id);

    static void TakeMaterial(int id, int num)
    {
        if (id / 100000 != 1) { AddCount(id, -num); return; }
        for (int i = 0; i < EquipBag.Count && num > 0; i++)
            if (EquipBag[i] != null && (int)EquipBag[i]["equip_id"] == id) { EquipBag[i] = null; num--; }
    }

    /// <summary>62003/62004/62005: one scroll of that kind, its gold and its materials make its target.</summary>
    static void UseScroll(Dictionary<string, string> form, JsonObject r, int type)
    {
        try
        {
            int? id = FormInt(form, "scroll_id");
            JsonObject s = Scrolls.Cast<JsonObject>().FirstOrDefault(x => Int(x, "scroll_id") == id && Int(x, "scroll_type") == type && Int(x, "amount") > 0)
                ?? throw new Refused("no such scroll");
            if (type == 0 && EquipBag.Count(g => g != null) >= Int(Owner, "equip_slot")) throw new Refused("the gear bag is full");
            if (Int(Owner, "gold") < Int(s, "cost")) throw new Refused("not enough gold");
            foreach (string m in MaterialKeys)
                if (MaterialCount(Int(s, m + "_id")) < Int(s, m + "_amount")) throw new Refused("not enough materials");
            foreach (string m in MaterialKeys)
                if (Int(s, m + "_amount") > 0) TakeMaterial(Int(s, m + "_id"), Int(s, m + "_amount"));
            Owner["gold"] = Int(Owner, "gold") - Int(s, "cost");
            s["amount"] = Int(s, "amount") - 1;
            int target = Int(s, "target_id");
            if (type == 0)
            {
                var inst = new JsonObject { ["equip_id"] = target, ["reg_date"] = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() + EquipBag.Count, ["equip_lv"] = 0 };
                int cell = EquipBag.ToList().FindIndex(g => g == null);
                if (cell < 0) EquipBag.Add(inst); else EquipBag[cell] = inst;
                r["equip"] = Gear(inst);
            }
            else if (type == 1)
            {
                var inst = new JsonObject { ["craft_id"] = target, ["reg_date"] = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() + CraftBag.Count, ["craft_lv"] = 0 };
                int cell = CraftBag.ToList().FindIndex(t => t == null);
                if (cell < 0) CraftBag.Add(inst); else CraftBag[cell] = inst;
                r["craft"] = Craft(inst, 0);
            }
            else
            {
                AddCount(target, 1);
                r["item"] = new JsonObject { ["item_id"] = target };
            }
        }
        finally { r["owner"] = Owner.DeepClone(); }
    }

    /// <summary>70002 for scrolls: num of them go for half their price each, in gold; false when the id is no scroll.</summary>
    static bool SellScroll(int? id, int? num, JsonObject r)
    {
        JsonObject s = Scrolls.Cast<JsonObject>().FirstOrDefault(x => Int(x, "scroll_id") == id);
        if (s == null) return false;
        try
        {
            if (num == null || num <= 0 || Int(s, "amount") < num) throw new Refused("not that many");
            s["amount"] = Int(s, "amount") - num.Value;
            Owner["gold"] = Int(Owner, "gold") + num.Value * (Int(s, "price") / 2);
        }
        finally { r["owner"] = Owner.DeepClone(); }
        return true;
    }

    /// <summary>50004: a known dungeon may be entered while the player has dungeon energy.</summary>
    static void DungeonAvail(Dictionary<string, string> form, JsonObject r)
    {
        int? id = FormInt(form, "dungeon_id");
        bool known = state["dungeons"].AsArray().Any(d => (int)d == id);
        r["dungeon_avail"] = known && Int(Owner, "energy_pve") > 0 ? 1 : 0;
    }
}
