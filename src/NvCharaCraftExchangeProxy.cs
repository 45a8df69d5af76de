using NetworkUtils;

/// <summary>
/// Swaps the slots of two techniques a character has learnt (61008); SourceCraftData is the first one named, TargetCraftData the second, each in its new slot.
/// </summary>
public class NvCharaCraftExchangeProxy : NvProxy
{
    public NvPlayerData.NvCraftAttrData SourceCraftData;
    public NvPlayerData.NvCraftAttrData TargetCraftData;

    public void RequestCharaCraftExchange(int craftId1, int craftRegDate1, int craftId2, int craftRegDate2)
    {
        NetworkArgument arg = NvNetworkHandler.getInstance().queryNetworkArgument((uint)ENetworkCmd.eNC_MSG_CHARA_CRAFT_EXCHANGE);
        arg.modifyField("craft_id1", craftId1.ToString());
        arg.modifyField("craft_reg_date1", craftRegDate1.ToString());
        arg.modifyField("craft_id2", craftId2.ToString());
        arg.modifyField("craft_reg_date2", craftRegDate2.ToString());
        NvNetworkHandler.getInstance().postCommand((uint)ENetworkCmd.eNC_MSG_CHARA_CRAFT_EXCHANGE, arg, OnDataOk, NotifyDataFailed);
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
        SourceCraftData = msg.source_craft;
        TargetCraftData = msg.target_craft;
        NotifyDataOk(msgId, msgObj, userObj);
    }
}
