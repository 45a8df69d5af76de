// The game server stand-in's charge purchases (seed key "charge"): energy refills, harvest cooldowns, traps and medicine, bag cells, all paid in the owner's N-coins. A refusal carries err_code (1 not enough N-coins, 2 over the limit, 3 no cooldown, 4 harvest full).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

static partial class GameServer
{
    static JsonObject Charge => state["charge"].AsObject();

    /// <summary>A refusal with the code the charge dialogs check.</summary>
    static void RefuseCode(JsonObject r, int code, string message)
    {
        r["err_code"] = code;
        throw new Refused(message);
    }

    /// <summary>Takes cost N-coins unless query is 1; short of them is code 1.</summary>
    static bool Pay(Dictionary<string, string> form, JsonObject r, int cost)
    {
        if (Int(Owner, "mcoin") < cost) RefuseCode(r, 1, "not enough N-coins");
        if (FormInt(form, "query") == 1) return false;
        Owner["mcoin"] = Int(Owner, "mcoin") - cost;
        return true;
    }

    /// <summary>type 1 PVE, 2 PVP: cost, energy given and the energy above which none is sold.</summary>
    static void RecoverEnergy(Dictionary<string, string> form, JsonObject r)
    {
        string field = FormInt(form, "type") == 2 ? "energy_pvp" : "energy_pve";
        JsonObject offer = Charge[field].AsObject();
        if (Int(Owner, field) >= Int(offer, "max")) RefuseCode(r, 2, "energy is full");
        r["mcoin"] = Int(offer, "mcoin");
        r["energy"] = Int(offer, "energy");
        if (Pay(form, r, Int(offer, "mcoin"))) Owner[field] = Int(Owner, field) + Int(offer, "energy");
        r["owner"] = Owner.DeepClone();
    }

    /// <summary>A building's cooldown costs mcoin_per_min for each started minute left; buying ends it.</summary>
    static void HarvestCD(Dictionary<string, string> form, JsonObject r)
    {
        JsonObject b = Charge["buildings"].AsArray().Cast<JsonObject>()
            .FirstOrDefault(x => Int(x, "bldg_id") == FormInt(form, "bldg_id") && Int(x, "location") == FormInt(form, "location"));
        if (b == null) throw new Refused("unknown building");
        if (b["cd_end_in"] is JsonNode n && b["cd_end"] == null) b["cd_end"] = Now() + (int)n;
        int left = Int(b, "cd_end") - Now();
        if (Int(b, "full") == 1) RefuseCode(r, 4, "the harvest is full");
        if (left <= 0) RefuseCode(r, 3, "no cooldown");
        int cost = (left + 59) / 60 * Int(Charge, "harvest_mcoin_per_min");
        r["mcoin"] = cost;
        if (Pay(form, r, cost)) b["cd_end"] = Now();
        r["building"] = new JsonObject { ["bldg_id"] = Int(b, "bldg_id"), ["location"] = Int(b, "location"), ["owner"] = Owner.DeepClone() };
    }

    /// <summary>num of a trap or medicine at its unit price; the reply's entry has the unit price and the number bought.</summary>
    static void BuyStack(Dictionary<string, string> form, JsonObject r, string prices, string idField, string entry)
    {
        int? id = FormInt(form, idField);
        if (id == null || !(Charge[prices][id.ToString()] is JsonNode price)) throw new Refused($"not on sale: {id}");
        int num = FormInt(form, "query") == 1 ? 0 : FormInt(form, "num") ?? 0;
        if (FormInt(form, "query") != 1 && num <= 0) throw new Refused("nothing to buy");
        if (Pay(form, r, (int)price * Math.Max(num, 1)))
        {
            var inv = state["inventory"].AsObject();
            inv[id.ToString()] = (inv[id.ToString()] is JsonNode c ? (int)c : 0) + num;
        }
        r[entry] = new JsonObject { [idField == "trap_id" ? "trap_id" : "material_id"] = id.Value, ["mcoin"] = (int)price, ["amount"] = num };
        r["owner"] = Owner.DeepClone();
        AddDicts(r, new[] { id.Value });
    }

    /// <summary>type 0 gear cells (equip_slot), 1 technique cells (craft_slot): one more, up to the max.</summary>
    static void ExtendSlot(Dictionary<string, string> form, JsonObject r)
    {
        string field = FormInt(form, "type") == 1 ? "craft_slot" : "equip_slot";
        JsonObject offer = Charge["extend_slot"].AsObject();
        if (Int(Owner, field) >= Int(offer, "max")) RefuseCode(r, 2, "the bag is at its largest");
        r["mcoin"] = Int(offer, "mcoin");
        if (Pay(form, r, Int(offer, "mcoin"))) Owner[field] = Int(Owner, field) + 1;
        r["slot"] = FormInt(form, "query") == 1 ? Int(Owner, field) + 1 : Int(Owner, field);
        r["owner"] = Owner.DeepClone();
    }
}
