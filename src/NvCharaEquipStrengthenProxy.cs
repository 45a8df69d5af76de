using NetworkUtils;

/// <summary>
/// Strengthens a piece of gear (60007): mode 1 previews the next level, mode 0 buys it. The
/// outcome, refusals included, is kept for the listeners; a bought level takes the gold.
/// </summary>
public class NvCharaEquipStrengthenProxy : NvProxy
{
    public bool isSuccess;
    public NvPlayerData.NvEquipAttrData EquipData;
    public float CostRate = 1f;
    public int ErrorCode;
    public string ErrorMsg;

    /// <summary>
    /// The last argument is not sent.
    /// </summary>
    public void RequestCharaEquipStrengthen(int equipId, int regDate, int mode, bool isEquip)
    {
        NetworkArgument arg = NvNetworkHandler.getInstance().queryNetworkArgument((uint)ENetworkCmd.eNC_MSG_CHARA_EQUIP_STRENGTHEN);
        arg.modifyField("equip_id", equipId.ToString());
        arg.modifyField("reg_date", regDate.ToString());
        arg.modifyField("mode", mode.ToString());
        NvNetworkHandler.getInstance().postCommand((uint)ENetworkCmd.eNC_MSG_CHARA_EQUIP_STRENGTHEN, arg, OnDataOk, OnDataFailed);
    }

    private void OnDataOk(uint msgId, object msgObj, object userObj)
    {
        MsgCharaEquip msg = msgObj as MsgCharaEquip;
        isSuccess = msg != null && msg.isSuccess;
        ErrorCode = msg != null ? msg.error_code : 0;
        ErrorMsg = msg != null ? msg.error : null;
        if (isSuccess)
        {
            EquipData = msg.equip;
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
        ErrorCode = 0;
        ErrorMsg = errMessage;
        NotifyDataFailed(msgId, errMessage, userObj);
    }
}
