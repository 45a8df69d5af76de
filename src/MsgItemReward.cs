using System.Collections.Generic;

/// <summary>
/// The reply to using items: how many were used up, the gold and the items they gave (summed over
/// every use), and the owner after it.
/// </summary>
public class MsgItemReward : MsgBase
{
    public int consume;
    public int gold;
    public List<ItemAtom> rewards;
    public UserBaseData owner;
}
