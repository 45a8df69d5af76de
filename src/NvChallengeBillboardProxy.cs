/*
 * Fetches the challenge billboard and keeps only the last successful reply, so RivalList and
 * PlayerRank still show the earlier billboard after a refused reply.
 */
using System.Collections.Generic;
using NetworkUtils;

/// <summary>
/// The ranked rivals of the challenge billboard (15001) and the player's own place in it.
/// </summary>
public class NvChallengeBillboardProxy : NvProxy
{
    private MsgChallengeBillboard mBillboard = new MsgChallengeBillboard();

    public IEnumerable<FriendBase> RivalList
    {
        // A reply without rivals gives an empty list, so callers can enumerate without a null
        // check.
        get { return mBillboard.rival_list ?? new List<FriendBase>(); }
    }

    public int PlayerRank
    {
        get { return mBillboard.rank; }
    }

    public void RequestBillboard()
    {
        NvNetworkHandler.getInstance().postCommand((uint)ENetworkCmd.eNC_MSG_CHALLENGE_BILLBOARD, OnDataOk, NotifyDataFailed);
    }

    private void OnDataOk(uint msgId, object msgObj, object userObj)
    {
        MsgChallengeBillboard msg = msgObj as MsgChallengeBillboard;
        if (msg != null && msg.isSuccess)
        {
            mBillboard = msg;
        }
        // Listeners hear of every reply that arrives, refused ones included.
        NotifyDataOk(msgId, msgObj, userObj);
    }
}
