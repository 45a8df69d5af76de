/// <summary>
/// Another player as a list shows them: name, level, school, gender, the rank colour of the name
/// and the player's place in the ranking.
/// </summary>
public class FriendBase
{
    public int player_id;
    public string nickname;
    public int lv;
    public int school;
    public int gender;
    public int chara_rank;
    public int rank;
}
