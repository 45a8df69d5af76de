using System.Collections.Generic;

/// <summary>
/// Reply to a boss's detail (100004): the boss, the server's clock and who hurt it most.
/// </summary>
public class MsgRaidBossDetail : MsgBase
{
    public RaidBossCell boss;
    public int system_time;
    public List<RaidBossPlayerCell> player_score_list;
}
