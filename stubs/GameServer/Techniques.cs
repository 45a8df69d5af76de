// Game server stand-in, techniques tab: the techniques the characters have learnt, the technique bag, learning and unlearning, moving and swapping slots, strengthening and selling.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

static partial class GameServer
{
    static JsonArray CraftBag => state["craft_bag"].AsArray();

    /// <summary>A technique as the client reads it, from its instance (id, reg_date, level) and its template; chara_slot is the slot it is learnt in, 0 in the bag.</summary>
    static JsonObject Craft(JsonNode inst, int charaSlot)
    {
        int id = (int)inst["craft_id"], lv = (int)inst["craft_lv"];
        var tpl = state["crafts"][id.ToString()].AsObject();
        var c = new JsonObject
        {
            ["craft_id"] = id, ["reg_date"] = (int)inst["reg_date"], ["craft_lv"] = lv, ["chara_slot"] = charaSlot,
            ["rank"] = Int(tpl, "rank"), ["sell_price"] = Int(tpl, "sell_price"), ["mp"] = Int(tpl, "mp"),
            ["req_lv"] = Int(tpl, "req_lv"), ["req_school"] = Int(tpl, "req_school"), ["req_bldg_lv"] = lv / 2,
            ["cost"] = lv < Int(tpl, "max_lv") ? Int(tpl, "cost") * (lv + 1) : 0,
        };
        foreach (string s in Stats) c[s] = StatAt(tpl, s, lv);
        return c;
    }

    static JsonObject Learnt(JsonObject chara) => chara["craft"]?.AsObject() ?? (JsonObject)(chara["craft"] = new JsonObject());

    static bool IsCraft(JsonNode inst, int? id, int? regDate) => inst != null && (int)inst["craft_id"] == id && (int)inst["reg_date"] == regDate;

    /// <summary>The character's slot ("1".."3") holding that technique, or null.</summary>
    static string SlotOf(JsonObject chara, int? id, int? regDate) => Learnt(chara).FirstOrDefault(kv => IsCraft(kv.Value, id, regDate)).Key;

    static int CraftSlot(Dictionary<string, string> form)
    {
        int slot = FormInt(form, "chara_slot") ?? 0;
        if (slot < 1 || slot > 3) throw new Refused("no such technique slot");
        return slot;
    }

    /// <summary>61003: the technique leaves its bag cell for the slot; what was learnt there takes the cell.</summary>
    static void CraftPutOn(Dictionary<string, string> form, JsonObject r)
    {
        JsonObject c = FindChara(form);
        int slot = CraftSlot(form);
        int cell = CraftBag.ToList().FindIndex(t => IsCraft(t, FormInt(form, "craft_id"), FormInt(form, "craft_reg_date")));
        if (cell < 0) throw new Refused("no such technique in the bag");
        JsonNode inst = CraftBag[cell];
        JsonObject t = Craft(inst, slot);
        if (Int(t, "req_lv") > Int(c, "chara_lv")) throw new Refused("the character's level is too low");
        if (Int(t, "req_school") != 0 && Int(t, "req_school") != Int(c, "school")) throw new Refused("not for this character's school");
        JsonNode old = Learnt(c)[slot.ToString()];
        Learnt(c).Remove(slot.ToString());
        CraftBag[cell] = old?.DeepClone();
        Learnt(c)[slot.ToString()] = inst.DeepClone();
        r["craft"] = t;
    }

    /// <summary>61004: the learnt technique goes to the first free bag cell the player has.</summary>
    static void CraftTakeOff(Dictionary<string, string> form, JsonObject r)
    {
        JsonObject c = FindChara(form);
        string slot = SlotOf(c, FormInt(form, "craft_id"), FormInt(form, "craft_reg_date")) ?? throw new Refused("the character has not learnt that technique");
        int cell = CraftBag.ToList().FindIndex(t => t == null);
        if (cell < 0) { cell = CraftBag.Count; CraftBag.Add(null); }
        if (cell >= Int(Owner, "craft_slot")) throw new Refused("the bag is full");
        JsonNode inst = Learnt(c)[slot];
        Learnt(c).Remove(slot);
        CraftBag[cell] = inst.DeepClone();
        r["craft"] = Craft(inst, 0);
    }

    /// <summary>The character that has learnt that technique, and its slot.</summary>
    static JsonObject LearntBy(int? id, int? regDate, out string slot)
    {
        foreach (JsonObject c in Charas.Cast<JsonObject>())
        {
            slot = SlotOf(c, id, regDate);
            if (slot != null) return c;
        }
        throw new Refused("no character has learnt that technique");
    }

    /// <summary>61008: two techniques of one character swap their slots.</summary>
    static void CraftExchange(Dictionary<string, string> form, JsonObject r)
    {
        JsonObject c = LearntBy(FormInt(form, "craft_id1"), FormInt(form, "craft_reg_date1"), out string slot1);
        string slot2 = SlotOf(c, FormInt(form, "craft_id2"), FormInt(form, "craft_reg_date2")) ?? throw new Refused("the techniques belong to different characters");
        JsonNode t1 = Learnt(c)[slot1].DeepClone(), t2 = Learnt(c)[slot2].DeepClone();
        Learnt(c)[slot1] = t2;
        Learnt(c)[slot2] = t1;
        r["source_craft"] = Craft(t1, int.Parse(slot2));
        r["target_craft"] = Craft(t2, int.Parse(slot1));
    }

    /// <summary>61009: a learnt technique moves to an empty slot of its character.</summary>
    static void CraftChangeSlot(Dictionary<string, string> form, JsonObject r)
    {
        JsonObject c = LearntBy(FormInt(form, "craft_id"), FormInt(form, "craft_reg_date"), out string from);
        int slot = CraftSlot(form);
        if (Learnt(c)[slot.ToString()] != null) throw new Refused("that slot is taken");
        JsonNode inst = Learnt(c)[from].DeepClone();
        Learnt(c).Remove(from);
        Learnt(c)[slot.ToString()] = inst;
        r["craft"] = Craft(inst, slot);
    }

    /// <summary>61005: mode 1 shows the technique one level up; mode 0 buys that level with gold.</summary>
    static void CraftStrengthen(Dictionary<string, string> form, JsonObject r)
    {
        int? id = FormInt(form, "craft_id"), regDate = FormInt(form, "reg_date");
        int slot = 0;
        JsonNode inst = CraftBag.FirstOrDefault(t => IsCraft(t, id, regDate));
        if (inst == null)
        {
            JsonObject c = LearntBy(id, regDate, out string s);
            inst = Learnt(c)[s];
            slot = int.Parse(s);
        }
        int cost = Int(Craft(inst, slot), "cost");
        if (cost == 0) throw new Refused("the technique is at its top level");
        r["cost_rate"] = 1;
        if (FormInt(form, "mode") == 1)
        {
            var next = inst.DeepClone();
            next["craft_lv"] = (int)inst["craft_lv"] + 1;
            r["craft"] = Craft(next, slot);
            return;
        }
        if (Int(Owner, "gold") < cost)
        {
            r["error_code"] = NotEnoughGold;
            throw new Refused("not enough gold");
        }
        Owner["gold"] = Int(Owner, "gold") - cost;
        inst["craft_lv"] = (int)inst["craft_lv"] + 1;
        r["craft"] = Craft(inst, slot);
        r["owner"] = Owner.DeepClone();
    }

    /// <summary>70002 for a technique: it leaves the bag or the character that learnt it, and its price is paid in gold.</summary>
    static bool SellCraft(int? id, int? regDate, JsonObject r)
    {
        JsonNode inst = CraftBag.FirstOrDefault(t => IsCraft(t, id, regDate));
        if (inst != null) CraftBag[CraftBag.IndexOf(inst)] = null;
        else
        {
            JsonObject c = Charas.Cast<JsonObject>().FirstOrDefault(ch => SlotOf(ch, id, regDate) != null);
            if (c == null) return false;
            string slot = SlotOf(c, id, regDate);
            inst = Learnt(c)[slot];
            Learnt(c).Remove(slot);
        }
        Owner["gold"] = Int(Owner, "gold") + Int(Craft(inst, 0), "sell_price");
        r["owner"] = Owner.DeepClone();
        return true;
    }
}
