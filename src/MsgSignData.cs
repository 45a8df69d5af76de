using System.Collections.Generic;

/// <summary>
/// Sign-in reply: the week's days (1 = signed), what may be done now (1 = may), the counters and
/// the gift per accumulated count ("1".."7" to a dictionary id).
/// </summary>
public class MsgSignData : MsgBase
{
    public int mon;
    public int tues;
    public int wed;
    public int thur;
    public int fri;
    public int sat;
    public int sun;
    public int can_sign;
    public int can_resign;
    public int can_fetch;
    public int can_weekly_fetch;
    public int sign;
    public int weekly_sign;
    public int fetched_num;
    public int resign_consume;
    public string sign_desc;
    public Dictionary<string, int> reward;
}
