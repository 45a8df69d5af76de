/*
 * Sends the strengthen request and records the outcome in fields for listeners to read when
 * notified. A success updates the technique, the cost rate and, if the reply carries an owner, the
 * player's base data; refusals and network failures both leave isSuccess false.
 */
using NetworkUtils;

/// <summary>
/// Strengthens a technique (61005): mode 1 previews the next level, mode 0 buys it. The outcome,
/// refusals included, is kept for the listeners; a bought level takes the gold.
/// </summary>
public class NvCharaCraftStrengthenProxy : NvProxy
{
    public bool isSuccess;
    public NvPlayerData.NvCraftAttrData CraftData;
    public float CostRate = 1f;
    public int ErrorCode;
    public string ErrorMsg;

    public void RequestCharaCraftStrengthen(int craftId, int regDate, int mode)
    {
        NetworkArgument arg = NvNetworkHandler.getInstance().queryNetworkArgument((uint)ENetworkCmd.eNC_MSG_CHARA_CRAFT_STRENGTHEN);
        arg.modifyField("craft_id", craftId.ToString());
        arg.modifyField("reg_date", regDate.ToString());
        arg.modifyField("mode", mode.ToString());
        NvNetworkHandler.getInstance().postCommand((uint)ENetworkCmd.eNC_MSG_CHARA_CRAFT_STRENGTHEN, arg, OnDataOk, OnDataFailed);
    }

    private void OnDataOk(uint msgId, object msgObj, object userObj)
    {
        MsgCharaCraft msg = msgObj as MsgCharaCraft;
        // A refusal still goes through NotifyDataOk, so listeners must check isSuccess and
        // ErrorCode.
        isSuccess = msg != null && msg.isSuccess;
        ErrorCode = msg != null ? msg.error_code : 0;
        ErrorMsg = msg != null ? msg.error : null;
        if (isSuccess)
        {
            // After a refusal, CraftData and CostRate keep their last successful values.
            CraftData = msg.craft;
            CostRate = (float)msg.cost_rate;
            if (msg.owner != null)
            {
                Owner.SetBaseData(msg.owner);
            }
        }
        NotifyDataOk(msgId, msgObj, userObj);
    }

    private void OnDataFailed(uint msgId, string errMessage, object userObj)
    {
        isSuccess = false;
        // A network failure has no server code, so ErrorCode is 0 and ErrorMsg holds the network
        // message.
        ErrorCode = 0;
        ErrorMsg = errMessage;
        NotifyDataFailed(msgId, errMessage, userObj);
    }
}
