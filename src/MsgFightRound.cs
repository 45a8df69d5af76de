using System.Collections.Generic;

/// <summary>
/// A fight as the server computed it: the two teams (p1 ours, p2 theirs, keyed by position), the
/// rounds of actions in order, the friends helping each side, and the result (1 won, 0 lost).
/// </summary>
public class MsgFightRound : MsgBase
{
    public FightRoundGroup round;
    public Dictionary<string, FightActorBase> p1;
    public Dictionary<string, FightActorBase> p2;
    public UserBaseData rf_ours;
    public UserBaseData rf_theirs;
    public int result;
    public int time_over;
}
