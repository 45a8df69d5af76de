using System.Collections.Generic;

/// <summary>
/// A page of the ranking inside the viewer's guild (100015).
/// </summary>
public class MsgRaidBossGuildMemberInfo : MsgBase
{
    public int max_page;
    public int page;
    public RaidBossRankEvent player_event;
    public List<RaidBossPlayerCell> player_score_list;
}
