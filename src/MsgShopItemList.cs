using System.Collections.Generic;

/// <summary>
/// Shop list reply: the hot goods, the other goods and the server's time (unix seconds).
/// </summary>
public class MsgShopItemList : MsgBase
{
    public List<ShopItemInfo> recommend_list;
    public List<ShopItemInfo> common_list;
    public int current_time;
}
