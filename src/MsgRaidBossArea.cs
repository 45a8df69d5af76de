/// <summary>
/// Reply to the raid area (100001): the mode's current boss (null when none), the server's clock
/// and the viewer's raid score.
/// </summary>
public class MsgRaidBossArea : MsgBase
{
    public RaidBossCell boss;
    public int system_time;
    public int raid_boss_score;
}
