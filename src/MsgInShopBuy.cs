/// <summary>
/// Shop purchase reply: the item bought and how many.
/// </summary>
public class MsgInShopBuy : MsgBase
{
    public int item_id;
    public int item_num;
}
