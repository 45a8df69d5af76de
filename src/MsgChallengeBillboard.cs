using System.Collections.Generic;

/// <summary>
/// The reply to the challenge billboard (15001): the ranked rivals and the player's own place.
/// </summary>
public class MsgChallengeBillboard : MsgBase
{
    public List<FriendBase> rival_list;
    public int rank;
}
