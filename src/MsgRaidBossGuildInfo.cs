using System.Collections.Generic;

/// <summary>
/// A page of the guild ranking (100010): guild_event is the viewer's guild's score and place.
/// </summary>
public class MsgRaidBossGuildInfo : MsgBase
{
    public int max_page;
    public int page;
    public RaidBossRankEvent guild_event;
    public List<RaidBossGuildCell> guild_score_list;
}

/// <summary>
/// A guild's row: its name, level, master's nickname and score.
/// </summary>
public class RaidBossGuildCell
{
    public string guild_name;
    public int guild_lv;
    public string nickname;
    public int raid_boss_score;
}
