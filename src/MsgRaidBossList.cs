using System.Collections.Generic;

/// <summary>
/// Reply to the boss list (100003): the mode's bosses and the server's clock.
/// </summary>
public class MsgRaidBossList : MsgBase
{
    public List<RaidBossCell> boss_list;
    public int system_time;
}
