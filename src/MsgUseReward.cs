/// <summary>
/// Fetched reward reply: the amounts and the item it gave, and the player's data after it.
/// </summary>
public class MsgUseReward : MsgBase
{
    public int gold;
    public int mcoin;
    public int item_id;
    public int item_num;
    public UserBaseData owner;
}
