using NetworkUtils;

/// <summary>
/// Takes a piece of gear off a character into the bag (60005); Equip is the gear taken off.
/// </summary>
public class NvCharaEquipTakeOffProxy : NvProxy
{
    private NvPlayerData.NvEquipAttrData mEquip;

    public NvPlayerData.NvEquipAttrData Equip
    {
        get { return mEquip; }
    }

    public void RequestCharaEquipTakeOff(int equipId, int equipRegDate, int charaId, int charaRegDate)
    {
        NetworkArgument arg = NvNetworkHandler.getInstance().queryNetworkArgument((uint)ENetworkCmd.eNC_MSG_CHARA_EQUIP_TAKE_OFF);
        arg.modifyField("equip_id", equipId.ToString());
        arg.modifyField("equip_reg_date", equipRegDate.ToString());
        arg.modifyField("chara_id", charaId.ToString());
        arg.modifyField("chara_reg_date", charaRegDate.ToString());
        NvNetworkHandler.getInstance().postCommand((uint)ENetworkCmd.eNC_MSG_CHARA_EQUIP_TAKE_OFF, arg, OnDataOk, NotifyDataFailed);
    }

    /// <summary>
    /// A refusal reaches the listeners as a failure, so the screen keeps its gear as it was.
    /// </summary>
    private void OnDataOk(uint msgId, object msgObj, object userObj)
    {
        MsgCharaEquip msg = msgObj as MsgCharaEquip;
        if (NotifyIfRefused(msgId, msg, userObj))
        {
            return;
        }
        mEquip = msg.equip;
        NotifyDataOk(msgId, msgObj, userObj);
    }
}
