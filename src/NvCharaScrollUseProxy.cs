using NetworkUtils;

/// <summary>
/// Using a recipe scroll: 62003 forges gear, 62004 compounds a technique and 62005 fuses an item,
/// by the scroll's kind. The reply tells what was made; the player's gold follows the reply's owner.
/// </summary>
public class NvCharaScrollUseProxy : NvProxy
{
    public bool isSuccess;
    public NvPlayerData.NvEquipAttrData EquipTargetItem;
    public NvPlayerData.NvCraftAttrData CraftTargetItem;
    public NvPlayerData.NvFuseAttrData FuseTargetItem;

    public void RequestCharaScrollUse(int scrollId, int scrollType)
    {
        uint cmd = (uint)ENetworkCmd.eNC_MSG_CHARA_SCROLL_USE_EQUIP + (uint)scrollType;
        NetworkArgument arg = NvNetworkHandler.getInstance().queryNetworkArgument(cmd);
        arg.modifyField("scroll_id", scrollId.ToString());
        NvNetworkHandler.getInstance().postCommand(cmd, arg, OnDataOk, NotifyDataFailed);
    }

    private void OnDataOk(uint msgId, object msgObj, object userObj)
    {
        MsgCharaScrollUse msg = msgObj as MsgCharaScrollUse;
        isSuccess = msg != null && msg.isSuccess;
        if (isSuccess)
        {
            EquipTargetItem = msg.equip;
            CraftTargetItem = msg.craft;
            FuseTargetItem = msg.item;
            if (msg.owner != null)
            {
                Owner.SetBaseData(msg.owner);
            }
        }
        NotifyDataOk(msgId, msgObj, userObj);
    }
}
