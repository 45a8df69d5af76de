/// <summary>
/// A boss fight reply: the fight, plus the server's run_away value.
/// </summary>
public class MsgBossBattle : MsgFightRound
{
    public int run_away;
}
