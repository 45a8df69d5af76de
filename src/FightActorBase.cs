/// <summary>
/// One fighter in a fight reply: identity, level, rank, school, hp and skills.
/// </summary>
public class FightActorBase
{
    public int chara_id;
    public string name;
    public int chara_lv;
    public int rank;
    public int school;
    public int hp;
    public int max_hp;
    public int[] skills;
}
