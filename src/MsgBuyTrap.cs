/// <summary>
/// Trap purchase reply: the trap with its unit price (mcoin) and the number bought (amount).
/// </summary>
public class MsgBuyTrap : MsgChargeReply
{
    public TrapAtom trap;
}
