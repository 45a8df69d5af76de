/// <summary>
/// Reply to taking a defeated boss's reward (100009).
/// </summary>
public class MsgRaidBossReward : MsgBase
{
    public int instance_id;
    public RewardBase reward;
}
