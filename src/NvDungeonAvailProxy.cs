using NetworkUtils;

/// <summary>
/// Asks whether the player may enter a dungeon (50004); the answer lands in the player's
/// dungeon_avail (1 = may enter).
/// </summary>
public class NvDungeonAvailProxy : NvProxy
{
    public void RequestDungeonAvail(int dungeonId)
    {
        NetworkArgument arg = NvNetworkHandler.getInstance().queryNetworkArgument((uint)ENetworkCmd.eNC_MSG_DUNGEON_AVAIL);
        arg.modifyField("dungeon_id", dungeonId.ToString());
        NvNetworkHandler.getInstance().postCommand((uint)ENetworkCmd.eNC_MSG_DUNGEON_AVAIL, arg, OnDataOk, NotifyDataFailed);
    }

    private void OnDataOk(uint msgId, object msgObj, object userObj)
    {
        MsgDungeonAvail msg = msgObj as MsgDungeonAvail;
        Owner.dungeon_avail = msg != null && msg.isSuccess ? msg.dungeon_avail : 0;
        NotifyDataOk(msgId, msgObj, userObj);
    }
}
