// Game server stand-in, item bag: the inventory with each item's price and use rules, selling items, and using them for the rewards the seed gives each usable item.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

static partial class GameServer
{
    static JsonObject Inv => state["inventory"].AsObject();

    static JsonObject ItemOf(int id) => state["items"][id.ToString()] as JsonObject ?? new JsonObject();

    static int Count(int id) => Inv[id.ToString()] is JsonNode n ? (int)n : 0;

    static void AddCount(int id, int num)
    {
        int left = Count(id) + num;
        if (left > 0) Inv[id.ToString()] = left;
        else Inv.Remove(id.ToString());
    }

    /// <summary>40001: materials in mlist, everything else in ilist, with names and icons.</summary>
    static void Inventory(JsonObject r)
    {
        var mlist = new JsonArray();
        var ilist = new JsonArray();
        var ids = new List<int>();
        foreach (var kv in Inv.ToList())
        {
            int id = int.Parse(kv.Key), num = (int)kv.Value;
            if (num <= 0) continue;
            JsonObject it = ItemOf(id);
            ids.Add(id);
            if (it["material"] is JsonNode m && (bool)m)
                mlist.Add(new JsonObject { ["material_id"] = id, ["material_type"] = 1, ["amount"] = num, ["price"] = Int(it, "price"), ["reg_date"] = 0 });
            else
                ilist.Add(new JsonObject { ["item_id"] = id, ["item_type"] = 2, ["amount"] = num, ["price"] = Int(it, "price"), ["reg_date"] = 0, ["req_lv"] = Int(it, "req_lv"), ["if_multi"] = Int(it, "if_multi") });
        }
        r["mlist"] = mlist;
        r["ilist"] = ilist;
        r["tlist"] = new JsonArray();
        AddDicts(r, ids);
    }

    /// <summary>70002 for stacked items: num leave the bag for half the price each, in gold.</summary>
    static void SellItem(int? id, int? num, JsonObject r)
    {
        try
        {
            if (id == null || num == null || num <= 0) throw new Refused("nothing to sell");
            if (Count(id.Value) < num) throw new Refused("not that many");
            AddCount(id.Value, -num.Value);
            Owner["gold"] = Int(Owner, "gold") + num.Value * (Int(ItemOf(id.Value), "price") / 2);
        }
        finally { r["owner"] = Owner.DeepClone(); }
    }

    /// <summary>70003 (one) and 70012 (up to num, at most 100): each use takes one item and gives the item's rewards.</summary>
    static void UseItem(int? id, int? num, JsonObject r, bool multi = false)
    {
        try
        {
            JsonObject it = id == null ? new JsonObject() : ItemOf(id.Value);
            if (!(it["rewards"] is JsonObject rewards)) throw new Refused("this item can't be used");
            if (multi && Int(it, "if_multi") == 0) throw new Refused("this item can't be used in bulk");
            if (Int(Owner, "lv") < Int(it, "req_lv")) throw new Refused("level too low");
            int n = Math.Min(Math.Min(num ?? 0, Count(id.Value)), 100);
            if (n <= 0) throw new Refused("none left");
            AddCount(id.Value, -n);
            int gold = Int(rewards, "gold") * n;
            Owner["gold"] = Int(Owner, "gold") + gold;
            var list = new JsonArray();
            var ids = new List<int>();
            if (rewards["items"] is JsonObject items)
                foreach (var kv in items)
                {
                    int rid = int.Parse(kv.Key), amount = (int)kv.Value * n;
                    AddCount(rid, amount);
                    list.Add(new JsonObject { ["item_id"] = rid, ["amount"] = amount });
                    ids.Add(rid);
                }
            r["consume"] = n;
            r["gold"] = gold;
            r["rewards"] = list;
            AddDicts(r, ids);
        }
        finally { r["owner"] = Owner.DeepClone(); }
    }
}
