/// <summary>
/// Medicine purchase reply: the item with its unit price (mcoin) and the number bought (amount).
/// </summary>
public class MsgShopBuy : MsgChargeReply
{
    public MaterialAtom purchased_item;
}
