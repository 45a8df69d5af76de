/*
 * These classes describe a user inventory message. MsgUserInventory carries three lists:
 * materials, items and traps. Each element type adds its own public fields to ItemCommonData,
 * almost all of them ints. The classes hold data only and have no logic.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialAtom : ItemCommonData
{
    public int material_type;
    public int material_id;
}

public class ItemAtom : ItemCommonData
{
    public int item_id;
    public int item_type;
    public int req_lv;
    public int if_multi;
}

public class TrapAtom : ItemCommonData
{
    public int mattack;
    public int earth_def;
    public int defence;
    public int earth_atk;
    public int water_def;
    public int trap_id;
    public int air_atk;
    public int alpha;
    public int fire_def;
    public int water_atk;
    public int fire_atk;
    public int beta;
    public int gamma;
    public int thunder_atk;
    public int air_def;
    public int thunder_def;
    public int mdefence;
    public int attack;
}

public class MsgUserInventory : MsgBase
{
    public List<MaterialAtom> mlist;
    public List<ItemAtom> ilist;
    public List<TrapAtom> tlist;
}
