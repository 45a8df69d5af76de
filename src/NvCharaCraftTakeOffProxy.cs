using NetworkUtils;

/// <summary>
/// Takes a technique off a character into the bag (61004); Craft is the technique taken off.
/// </summary>
public class NvCharaCraftTakeOffProxy : NvProxy
{
    public NvPlayerData.NvCraftAttrData Craft;

    public void RequestCharaCraftTakeOff(int craftId, int craftRegDate, int charaId, int charaRegDate)
    {
        NetworkArgument arg = NvNetworkHandler.getInstance().queryNetworkArgument((uint)ENetworkCmd.eNC_MSG_CHARA_CRAFT_TAKE_OFF);
        arg.modifyField("craft_id", craftId.ToString());
        arg.modifyField("craft_reg_date", craftRegDate.ToString());
        arg.modifyField("chara_id", charaId.ToString());
        arg.modifyField("chara_reg_date", charaRegDate.ToString());
        NvNetworkHandler.getInstance().postCommand((uint)ENetworkCmd.eNC_MSG_CHARA_CRAFT_TAKE_OFF, arg, OnDataOk, NotifyDataFailed);
    }

    /// <summary>
    /// A refusal reaches the listeners as a failure, so the screen keeps its techniques as they were.
    /// </summary>
    private void OnDataOk(uint msgId, object msgObj, object userObj)
    {
        MsgCharaCraft msg = msgObj as MsgCharaCraft;
        if (NotifyIfRefused(msgId, msg, userObj))
        {
            return;
        }
        Craft = msg.craft;
        NotifyDataOk(msgId, msgObj, userObj);
    }
}
