/// <summary>
/// Bag cell purchase reply: the cost of one cell and the cells the bag has with it.
/// </summary>
public class MsgExtendSlot : MsgChargeReply
{
    public int mcoin;
    public int slot;
}
