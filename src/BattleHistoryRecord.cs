/// <summary>
/// A player met in battle: the rival screens read whose characters to show from it.
/// </summary>
public class BattleHistoryRecord
{
    public int player_id;
    public string nickname;
    public int lv;
}
