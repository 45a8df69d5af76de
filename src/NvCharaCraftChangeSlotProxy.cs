using NetworkUtils;

/// <summary>
/// Moves a learnt technique to another, empty slot of its character (61009); Craft is the technique in its new slot.
/// </summary>
public class NvCharaCraftChangeSlotProxy : NvProxy
{
    public NvPlayerData.NvCraftAttrData Craft;

    public void RequestCharaCraftChangeSlot(int craftId, int craftRegDate, int charaSlot)
    {
        NetworkArgument arg = NvNetworkHandler.getInstance().queryNetworkArgument((uint)ENetworkCmd.eNC_MSG_CHARA_CRAFT_CHANGE_SLOT);
        arg.modifyField("craft_id", craftId.ToString());
        arg.modifyField("craft_reg_date", craftRegDate.ToString());
        arg.modifyField("chara_slot", charaSlot.ToString());
        NvNetworkHandler.getInstance().postCommand((uint)ENetworkCmd.eNC_MSG_CHARA_CRAFT_CHANGE_SLOT, arg, OnDataOk, NotifyDataFailed);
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
