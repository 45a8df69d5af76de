using System.Collections.Generic;

/// <summary>
/// A page of the player ranking (100014): player_event is the viewer's own score and place.
/// </summary>
public class MsgRaidBossPlayerInfo : MsgBase
{
    public int max_page;
    public int page;
    public RaidBossRankEvent player_event;
    public List<RaidBossPlayerCell> player_score_list;
}

/// <summary>
/// The viewer's (or the viewer's guild's) score and place; position 0 means outside the first
/// max_position. get_info_flag 1 when the request asked for it.
/// </summary>
public class RaidBossRankEvent
{
    public int get_info_flag;
    public int raid_boss_score;
    public int position;
    public int max_position;
}

public class RaidBossPlayerCell
{
    public int player_id;
    public string nickname;
    public string guild_name;
    public int raid_boss_score;
}
