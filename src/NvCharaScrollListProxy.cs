using System.Collections.Generic;
using NetworkUtils;

/// <summary>
/// The player's recipe scrolls from the scroll list (62001), one list per kind, with the names and
/// icons of the scrolls, what they make and their materials.
/// </summary>
public class NvCharaScrollListProxy : NvProxy
{
    public List<NvPlayerData.NvScrollAttrData> CharaEquipScrollList = new List<NvPlayerData.NvScrollAttrData>();
    public List<NvPlayerData.NvScrollAttrData> CharaCraftScrollList = new List<NvPlayerData.NvScrollAttrData>();
    public List<NvPlayerData.NvScrollAttrData> CharaFuseScrollList = new List<NvPlayerData.NvScrollAttrData>();
    public Dictionary<string, DictItem> ScrollDict = new Dictionary<string, DictItem>();
    public Dictionary<string, Dictionary<string, CommonRes>> ScrollRes = new Dictionary<string, Dictionary<string, CommonRes>>();

    private EScrollType mRequestedType;

    public void RequestCharaScrollList(EScrollType type)
    {
        mRequestedType = type;
        NetworkArgument arg = NvNetworkHandler.getInstance().queryNetworkArgument((uint)ENetworkCmd.eNC_MSG_CHARA_SCROLL_LIST);
        arg.modifyField("scroll_type", ((int)type).ToString());
        NvNetworkHandler.getInstance().postCommand((uint)ENetworkCmd.eNC_MSG_CHARA_SCROLL_LIST, arg, OnDataOk, NotifyDataFailed);
    }

    /// <summary>
    /// The reply's scrolls replace the list of the kind asked for.
    /// </summary>
    private void OnDataOk(uint msgId, object msgObj, object userObj)
    {
        MsgCharaScrollList msg = msgObj as MsgCharaScrollList;
        if (NotifyIfRefused(msgId, msg, userObj))
        {
            return;
        }
        List<NvPlayerData.NvScrollAttrData> list = msg.slist ?? new List<NvPlayerData.NvScrollAttrData>();
        switch (mRequestedType)
        {
            case EScrollType.EST_EQUIP: CharaEquipScrollList = list; break;
            case EScrollType.EST_CRAFT: CharaCraftScrollList = list; break;
            case EScrollType.EST_FUSE: CharaFuseScrollList = list; break;
        }
        ScrollDict = msg.dict ?? new Dictionary<string, DictItem>();
        ScrollRes = msg.resource ?? new Dictionary<string, Dictionary<string, CommonRes>>();
        NotifyDataOk(msgId, msgObj, userObj);
    }
}
