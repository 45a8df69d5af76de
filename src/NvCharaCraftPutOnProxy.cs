using NetworkUtils;

/// <summary>
/// Puts a technique from the bag into a slot of a character (61003); what was in the slot goes to the bag. Craft is the technique as learnt.
/// </summary>
public class NvCharaCraftPutOnProxy : NvProxy
{
    public NvPlayerData.NvCraftAttrData Craft;

    public void RequestCharaCraftPutOn(int craftId, int craftRegDate, int charaId, int charaRegDate, int charaSlot)
    {
        NetworkArgument arg = NvNetworkHandler.getInstance().queryNetworkArgument((uint)ENetworkCmd.eNC_MSG_CHARA_CRAFT_PUT_ON);
        arg.modifyField("craft_id", craftId.ToString());
        arg.modifyField("craft_reg_date", craftRegDate.ToString());
        arg.modifyField("chara_id", charaId.ToString());
        arg.modifyField("chara_reg_date", charaRegDate.ToString());
        arg.modifyField("chara_slot", charaSlot.ToString());
        NvNetworkHandler.getInstance().postCommand((uint)ENetworkCmd.eNC_MSG_CHARA_CRAFT_PUT_ON, arg, OnDataOk, NotifyDataFailed);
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
