/*
 * Requests a player's character list and prepares a successful reply before keeping it: both bags
 * get at least 30 slots, missing collections become empty, and each piece of gear and technique,
 * in the bag or on a character, gets its icon name from the reply's resources. The properties read
 * the last kept reply; a refused reply leaves the earlier list in place, though listeners are
 * notified either way.
 */
using System.Collections.Generic;
using NetworkUtils;

/// <summary>
/// A player's characters, pets, and the gear and techniques in the bag, from the character list
/// (60001). The gear and technique icons are taken from the reply's resources.
/// </summary>
public class NvCharaListDataProxy : NvProxy
{
    private const int BAG_SIZE = 30;

    private MsgCharaList mList = new MsgCharaList();

    public IEnumerable<NvPlayerData.NvCharaAttrData> CharaList
    {
        // A null list in the reply gives a fresh empty one on each read, so changes made to it are
        // not kept.
        get { return mList.chara_list ?? new List<NvPlayerData.NvCharaAttrData>(); }
    }

    public IEnumerable<NvPlayerData.NvPetAttrData> PetList
    {
        get { return mList.pet_list ?? new List<NvPlayerData.NvPetAttrData>(); }
    }

    public CharaGuildInfo GuildInfo
    {
        get { return mList.guild_info; }
    }

    public Dictionary<string, DictItem> CharaDict
    {
        get { return mList.dicts ?? new Dictionary<string, DictItem>(); }
    }

    public Dictionary<string, Dictionary<string, CommonRes>> CharaRes
    {
        get { return mList.comm_res ?? new Dictionary<string, Dictionary<string, CommonRes>>(); }
    }

    /// <summary>
    /// These four getters hand out the reply's own objects; only after a successful reply are they
    /// sure to be non-null.
    /// </summary>
    public NvPlayerData.NvEquipAttrData[] EquipInBag
    {
        get { return mList.equip_in_bag; }
    }

    public Dictionary<string, int> EquipCollection
    {
        get { return mList.equip_collection; }
    }

    public NvPlayerData.NvCraftAttrData[] CraftInBag
    {
        get { return mList.craft_in_bag; }
    }

    public Dictionary<string, int> CraftCollection
    {
        get { return mList.craft_collection; }
    }

    public void RequestCharaListdata(string playerId)
    {
        NetworkArgument arg = NvNetworkHandler.getInstance().queryNetworkArgument((uint)ENetworkCmd.eNC_MSG_CHARA_LIST);
        arg.modifyField("player_id", playerId);
        NvNetworkHandler.getInstance().postCommand((uint)ENetworkCmd.eNC_MSG_CHARA_LIST, arg, OnDataOk, NotifyDataFailed);
    }

    private void OnDataOk(uint msgId, object msgObj, object userObj)
    {
        MsgCharaList msg = msgObj as MsgCharaList;
        if (msg != null && msg.isSuccess)
        {
            // Resize keeps the entries and pads with nulls: a null bag becomes 30 empty slots, 12
            // items become 12 plus 18 nulls, and a bag of 40 stays at 40.
            System.Array.Resize(ref msg.equip_in_bag, System.Math.Max(BAG_SIZE, msg.equip_in_bag == null ? 0 : msg.equip_in_bag.Length));
            System.Array.Resize(ref msg.craft_in_bag, System.Math.Max(BAG_SIZE, msg.craft_in_bag == null ? 0 : msg.craft_in_bag.Length));
            if (msg.equip_collection == null) msg.equip_collection = new Dictionary<string, int>();
            if (msg.craft_collection == null) msg.craft_collection = new Dictionary<string, int>();
            foreach (NvPlayerData.NvEquipAttrData e in msg.equip_in_bag)
            {
                // The icon is looked up by the item id as a string under resource key "0", the
                // same way for bag and worn items.
                if (e != null) e.iconName = msg.GetCommRes(string.Empty + e.equip_id, "0").res_filename;
            }
            foreach (NvPlayerData.NvCraftAttrData c in msg.craft_in_bag)
            {
                if (c != null) c.iconName = msg.GetCommRes(string.Empty + c.craft_id, "0").res_filename;
            }
            if (msg.chara_list != null)
            {
                foreach (NvPlayerData.NvCharaAttrData chara in msg.chara_list)
                {
                    if (chara.equip != null)
                        foreach (NvPlayerData.NvEquipAttrData e in chara.equip.Values)
                            if (e != null) e.iconName = msg.GetCommRes(string.Empty + e.equip_id, "0").res_filename;
                    if (chara.craft != null)
                        foreach (NvPlayerData.NvCraftAttrData c in chara.craft.Values)
                            if (c != null) c.iconName = msg.GetCommRes(string.Empty + c.craft_id, "0").res_filename;
                }
            }
            // The reply is kept only once its bags and icons are filled in, so readers never see a
            // half-prepared list.
            mList = msg;
        }
        NotifyDataOk(msgId, msgObj, userObj);
    }
}
