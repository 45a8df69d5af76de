using System.Collections.Generic;
using NetworkUtils;

/// <summary>
/// The player's stackable things (materials, items, traps) from the inventory reply. GetItems hands
/// out copies, so a screen that lowers its own count after a change it also reports here
/// (AddOrUpdateOverlappedItem) counts the change once in each place.
/// </summary>
public class NvInventoryProxy : NvProxy
{
    public const int KIND_MATERIAL = 1;
    public const int KIND_ITEM = 2;
    public const int KIND_TRAP = 4;

    public class NvOverlappableItem
    {
        public int kind;
        public int itemId;
        public int itemType;
        public int overlappedCount;
        public int price;
        public int reg_date;
        public int req_lv;
        public int if_multi;
        public string itemIcon;
        public string itemName;
        public string itemDesc;

        public NvOverlappableItem Clone()
        {
            return MemberwiseClone() as NvOverlappableItem;
        }
    }

    private List<NvOverlappableItem> mItems = new List<NvOverlappableItem>();

    public void RequestOverlappableItemInventory()
    {
        NvNetworkHandler.getInstance().postCommand((uint)ENetworkCmd.eNC_MSG_USER_MATERIAL_INVENTORY, OnInventory, NotifyDataFailed);
    }

    private void OnInventory(uint msgId, object obj, object userObj)
    {
        MsgUserInventory msg = obj as MsgUserInventory;
        if (msg.isSuccess)
        {
            mItems.Clear();
            if (msg.mlist != null)
                foreach (MaterialAtom atom in msg.mlist)
                    Add(msg, KIND_MATERIAL, atom.material_id, atom.material_type, atom, 0, 0);
            if (msg.ilist != null)
                foreach (ItemAtom atom in msg.ilist)
                    Add(msg, KIND_ITEM, atom.item_id, atom.item_type, atom, atom.req_lv, atom.if_multi);
            if (msg.tlist != null)
                foreach (TrapAtom atom in msg.tlist)
                    Add(msg, KIND_TRAP, atom.trap_id, 0, atom, 0, 0);
        }
        NotifyDataOk(msgId, obj, userObj);
    }

    private void Add(MsgBase msg, int kind, int id, int type, ItemCommonData atom, int reqLv, int ifMulti)
    {
        NvOverlappableItem item = new NvOverlappableItem();
        item.kind = kind;
        item.itemId = id;
        item.itemType = type;
        item.overlappedCount = atom.amount;
        item.price = atom.price;
        item.reg_date = atom.reg_date;
        item.req_lv = reqLv;
        item.if_multi = ifMulti;
        item.itemName = msg.GetDictName(id);
        item.itemDesc = msg.GetDictDesc(id);
        item.itemIcon = msg.GetCommRes(id.ToString(), "0").res_filename;
        mItems.Add(item);
    }

    /// <summary>
    /// Copies of the entries whose kind is in kindMask, without the used-up ones when skipEmpty.
    /// </summary>
    public List<NvOverlappableItem> GetItems(int kindMask, bool skipEmpty)
    {
        List<NvOverlappableItem> list = new List<NvOverlappableItem>();
        foreach (NvOverlappableItem item in mItems)
        {
            if ((item.kind & kindMask) != 0 && (!skipEmpty || item.overlappedCount > 0))
                list.Add(item.Clone());
        }
        return list;
    }

    public Dictionary<int, NvOverlappableItem> GetItemsCache(int kindMask)
    {
        Dictionary<int, NvOverlappableItem> cache = new Dictionary<int, NvOverlappableItem>();
        foreach (NvOverlappableItem item in GetItems(kindMask, true))
            cache[item.itemId] = item;
        return cache;
    }

    public NvOverlappableItem FindMaterial(int id)
    {
        foreach (NvOverlappableItem item in mItems)
        {
            if (item.itemId == id && item.overlappedCount > 0)
                return item;
        }
        return null;
    }

    /// <summary>
    /// Adds data.amount (negative to take away) to the entry of its id, or makes a new entry with
    /// the given name, description and icon; an entry that reaches zero goes.
    /// </summary>
    public void AddOrUpdateOverlappedItem(ItemCommonData data, string name, string desc, string icon)
    {
        int id, type, kind;
        if (data is MaterialAtom) { id = (data as MaterialAtom).material_id; type = (data as MaterialAtom).material_type; kind = KIND_MATERIAL; }
        else if (data is ItemAtom) { id = (data as ItemAtom).item_id; type = (data as ItemAtom).item_type; kind = KIND_ITEM; }
        else { id = (data as TrapAtom).trap_id; type = 0; kind = KIND_TRAP; }

        NvOverlappableItem item = mItems.Find(delegate(NvOverlappableItem it) { return it.itemId == id; });
        if (item == null)
        {
            if (data.amount <= 0)
                return;
            item = new NvOverlappableItem();
            item.kind = kind;
            item.itemId = id;
            item.itemType = type;
            item.itemName = name;
            item.itemDesc = desc;
            item.itemIcon = icon;
            mItems.Add(item);
        }
        item.overlappedCount += data.amount;
        if (item.overlappedCount <= 0)
            mItems.Remove(item);
    }
}
