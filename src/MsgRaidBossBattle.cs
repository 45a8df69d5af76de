/// <summary>
/// Reply to a raid boss battle (100006): the fight as the battle plays it, the damage done, the
/// boss after it and the viewer's raid score.
/// </summary>
public class MsgRaidBossBattle : MsgBossBattle
{
    public int damage;
    public RaidBossCell boss;
    public int raid_boss_score;
    public int system_time;
}
