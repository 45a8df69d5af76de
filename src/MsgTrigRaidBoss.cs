/// <summary>
/// Reply to a raid boss trigger (100002): the boss that appeared.
/// </summary>
public class MsgTrigRaidBoss : MsgBase
{
    public RaidBossCell boss;
    public int system_time;
}

/// <summary>
/// One raid boss as the server keeps it: status 0 is alive, 1 defeated, 2 escaped (its time ran
/// out); my_damage is the viewer's damage on it and reward_flag 1 once its reward was taken.
/// </summary>
public class RaidBossCell
{
    public int instance_id;
    public int boss_id;
    public int rb_type;
    public int lv;
    public int hp;
    public int max_hp;
    public int expire_time;
    public int status;
    public int my_damage;
    public int reward_flag;
}
