using System.Collections.Generic;

/// <summary>
/// Reply of the scroll list (62001): the scrolls of the asked kind, with the names and icons of
/// the scrolls, the items they make and their materials.
/// </summary>
public class MsgCharaScrollList : MsgBase
{
    public List<NvPlayerData.NvScrollAttrData> slist;
    public Dictionary<string, DictItem> dict;
    public Dictionary<string, Dictionary<string, CommonRes>> resource;
}

/// <summary>
/// Reply of a scroll use (62003 forge, 62004 compound, 62005 fuse): what was made, and the owner
/// after paying for it.
/// </summary>
public class MsgCharaScrollUse : MsgBase
{
    public NvPlayerData.NvEquipAttrData equip;
    public NvPlayerData.NvCraftAttrData craft;
    public NvPlayerData.NvFuseAttrData item;
    public UserBaseData owner;
}

/// <summary>
/// Reply of the dungeon check (50004): dungeon_avail is 1 when the player may enter.
/// </summary>
public class MsgDungeonAvail : MsgBase
{
    public int dungeon_avail;
}
