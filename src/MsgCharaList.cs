using System.Collections.Generic;

/// <summary>
/// The reply to the character list (60001): a player's characters with their gear and
/// techniques, the pets, the guild, the gear and techniques in the bag (indexed by bag cell, null
/// for an empty cell) and how many of each id the player holds.
/// </summary>
public class MsgCharaList : MsgBase
{
    public List<NvPlayerData.NvCharaAttrData> chara_list;
    public List<NvPlayerData.NvPetAttrData> pet_list;
    public CharaGuildInfo guild_info;
    public NvPlayerData.NvEquipAttrData[] equip_in_bag;
    public Dictionary<string, int> equip_collection;
    public NvPlayerData.NvCraftAttrData[] craft_in_bag;
    public Dictionary<string, int> craft_collection;
}
