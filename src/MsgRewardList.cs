using System.Collections.Generic;

/// <summary>
/// Pending rewards reply: each reward with its times in seconds (start as Unix time, 0 for none;
/// remain from now to its end) and whether it may be fetched (1).
/// </summary>
public class MsgRewardList : MsgBase
{
    public class RewardEntry
    {
        public int id;
        public string title;
        public string icon;
        public double start_time;
        public double remain_time;
        public int enable_fetch;
    }

    public List<RewardEntry> reward_list;
}
