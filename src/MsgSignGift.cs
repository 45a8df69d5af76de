/// <summary>
/// Gift reply: the item received and how many.
/// </summary>
public class MsgSignGift : MsgBase
{
    public int item_id;
    public int item_num;
}
