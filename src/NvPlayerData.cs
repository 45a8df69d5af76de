using System.Collections.Generic;

/// <summary>
/// The data classes of the player's characters, pets, gear and techniques, as the character list
/// and the gear and technique replies carry them.
/// </summary>
public class NvPlayerData
{
    /// <summary>
    /// What characters and pets share: rank, school, name, experience and the stats.
    /// </summary>
    public class NvCharaBaseData : NvStatData
    {
        public int rank;
        public int school;
        public string charaName;
        public int exp;
        public int max_exp;

        public virtual int GetLv()
        {
            return 0;
        }

        /// <summary>
        /// Adds (sign 1) or removes (sign -1) the stats that gear or a technique gives.
        /// </summary>
        protected void AddStats(NvStatData s, int sign)
        {
            hp += sign * s.hp;
            str += sign * s.str;
            wiz += sign * s.wiz;
            def += sign * s.def;
            dex += sign * s.dex;
            res += sign * s.res;
            fire += sign * s.fire;
            water += sign * s.water;
            air += sign * s.air;
            earth += sign * s.earth;
            thunder += sign * s.thunder;
        }
    }

    /// <summary>
    /// A character: its worn gear by equip_type ("1".."4") and its techniques by slot ("1".."3").
    /// </summary>
    public class NvCharaAttrData : NvCharaBaseData
    {
        public int player_id;
        public int chara_id;
        public int reg_date;
        public int chara_lv;
        public int mp;
        public int star;
        public int star_exp;
        public int star_exp_max;
        public int position;
        public string charaPortrait;
        public Dictionary<string, NvEquipAttrData> equip;
        public Dictionary<string, NvCraftAttrData> craft;

        public override int GetLv()
        {
            return chara_lv;
        }

        /// <summary>
        /// Puts the gear on (the gear worn in its place before comes off first) or takes it off;
        /// the stats follow.
        /// </summary>
        public NvCharaAttrData SetEquipChangeData(NvCharaAttrData self, NvEquipAttrData e, bool putOn)
        {
            if (self.equip == null)
            {
                self.equip = new Dictionary<string, NvEquipAttrData>();
            }
            string key = string.Empty + e.equip_type;
            NvEquipAttrData worn;
            if (self.equip.TryGetValue(key, out worn) && worn != null)
            {
                self.AddStats(worn, -1);
            }
            self.equip.Remove(key);
            if (putOn)
            {
                self.equip[key] = e;
                self.AddStats(e, 1);
            }
            return self;
        }

        public NvCharaAttrData RemoveCraftData(NvCharaAttrData self, int slot)
        {
            NvCraftAttrData learnt;
            if (self.craft != null && self.craft.TryGetValue(string.Empty + slot, out learnt))
            {
                if (learnt != null)
                {
                    self.AddStats(learnt, -1);
                }
                self.craft.Remove(string.Empty + slot);
            }
            return self;
        }

        /// <summary>
        /// Sets the technique into its chara_slot, replacing what was there.
        /// </summary>
        public NvCharaAttrData AddCraftData(NvCharaAttrData self, NvCraftAttrData c)
        {
            RemoveCraftData(self, c.chara_slot);
            if (self.craft == null)
            {
                self.craft = new Dictionary<string, NvCraftAttrData>();
            }
            self.craft[string.Empty + c.chara_slot] = c;
            self.AddStats(c, 1);
            return self;
        }

        /// <summary>
        /// What a FormingCharacter stands for (its charaType).
        /// </summary>
        public enum ECharaType
        {
            ect_Chara = 0,
            ect_Pet = 1,
        }
    }

    public class NvPetAttrData : NvCharaBaseData
    {
        public int player_id;
        public int pet_id;
        public int reg_date;
        public int pet_lv;
        public int position;
        public int pts;
        public int total_max_pts;
        public int single_max_pts;

        public override int GetLv()
        {
            return pet_lv;
        }

        public int GetId()
        {
            return pet_id;
        }
    }

    /// <summary>
    /// The stats: what a character or pet has, or what a piece of gear or a technique gives its wearer.
    /// </summary>
    public class NvStatData
    {
        public int hp;
        public int str;
        public int wiz;
        public int def;
        public int dex;
        public int res;
        public int fire;
        public int water;
        public int air;
        public int earth;
        public int thunder;
    }

    /// <summary>
    /// A piece of gear; cost is the price of its next strengthening, 0 at the top level.
    /// </summary>
    public class NvEquipAttrData : NvStatData
    {
        public int equip_id;
        public int reg_date;
        public int equip_type;
        public int equip_lv;
        public int rank;
        public int cost;
        public int sell_price;
        public int req_lv;
        public int req_school;
        public string iconName;
        public int mp;
        public int spr;

        public NvEquipAttrData Clone()
        {
            return (NvEquipAttrData)MemberwiseClone();
        }
    }

    /// <summary>
    /// A technique; chara_slot is the slot it is learnt in (0 in the bag).
    /// </summary>
    public class NvCraftAttrData : NvStatData
    {
        public int craft_id;
        public int reg_date;
        public int craft_lv;
        public int rank;
        public int cost;
        public int sell_price;
        public int req_lv;
        public int req_school;
        public int req_bldg_lv;
        public int chara_slot;
        public int mp;
        public string iconName;

        public NvCraftAttrData Clone()
        {
            return (NvCraftAttrData)MemberwiseClone();
        }
    }
    /// <summary>
    /// A recipe scroll the player holds (amount of them): the item it makes (target_id), its gold
    /// cost, the smithy or workshop level it needs, and up to three materials with the amount
    /// each needs and the dungeon that drops it (0 for none).
    /// </summary>
    public class NvScrollAttrData
    {
        public int scroll_id;
        public int scroll_type;
        public int amount;
        public int price;
        public int reg_date;
        public int target_id;
        public int cost;
        public int equip_bldg_lv;
        public int craft_bldg_lv;
        public int m1_id;
        public int m2_id;
        public int m3_id;
        public int m1_amount;
        public int m2_amount;
        public int m3_amount;
        public int m1_dungeon;
        public int m2_dungeon;
        public int m3_dungeon;
        public string iconName { get; set; }
    }

    /// <summary>
    /// The item a fuse scroll made.
    /// </summary>
    public class NvFuseAttrData
    {
        public int item_id;
    }
}
