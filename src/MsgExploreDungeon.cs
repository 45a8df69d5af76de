/// <summary>
/// A dungeon reply: the fight, plus the reward that came with it.
/// </summary>
public class MsgExploreDungeon : MsgFightRound
{
    public RewardBase reward;
}
