/*
 * Holds one reward as public fields: several string-keyed dictionaries of RewardItemBase entries
 * and plain int amounts. No field is initialised here, so an unassigned dictionary stays null and
 * needs a null check before it is read.
 */
using System.Collections.Generic;

public class RewardBase
{
    public Dictionary<string, RewardItemBase> item_list;
    public Dictionary<string, RewardItemBase> craft_list;
    public Dictionary<string, RewardItemBase> scroll_list;
    public Dictionary<string, RewardItemBase> equip_list;
    public Dictionary<string, RewardItemBase> material_list;
    public int exp;
    public int gold;
    public int mcoin;
    public int maturity;
    public int energy_pve;
    public int energy_pvp;
    public Dictionary<string, RewardItemBase> trap_list;
    public Dictionary<string, RewardItemBase> chara_list;
    public Dictionary<string, RewardItemBase> pet_list;
}
