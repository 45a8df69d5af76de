/// <summary>
/// A PK reply: the fight, plus the reward that came with it.
/// </summary>
public class MsgPKRound : MsgFightRound
{
    public RewardBase reward;
}
