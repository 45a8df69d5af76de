using NetworkUtils;

/// <summary>
/// The shop's part of the player's data: the sale of gear, techniques and items (70002).
/// </summary>
public class NvShopProxy : NvProxy
{
    public void RequestShopSell(int id, int regDate, int num)
    {
        NetworkArgument arg = NvNetworkHandler.getInstance().queryNetworkArgument((uint)ENetworkCmd.eNC_MSG_SHOP_SELL);
        arg.modifyField("item_id", id.ToString());
        arg.modifyField("reg_date", regDate.ToString());
        arg.modifyField("num", num.ToString());
        NvNetworkHandler.getInstance().postCommand((uint)ENetworkCmd.eNC_MSG_SHOP_SELL, arg, OnDataOk, OnDataFailed);
    }

    /// <summary>
    /// The seller's views do not touch the gold, so the player follows the owner of the reply; a
    /// refused sale reaches the listeners as a failure.
    /// </summary>
    private void OnDataOk(uint msgId, object msgObj, object userObj)
    {
        MsgBase msg = msgObj as MsgBase;
        if (msg == null || !msg.isSuccess)
        {
            NotifyDataFailed(msgId, msg != null ? msg.error : null, userObj);
            return;
        }
        Owner.SetBaseData((msg as MsgUserStatus).owner);
        NotifyDataOk(msgId, msgObj, userObj);
    }

    private void OnDataFailed(uint msgId, string errMessage, object userObj)
    {
        NotifyDataFailed(msgId, errMessage, userObj);
    }
}
