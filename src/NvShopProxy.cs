using System.Collections.Generic;
using NetworkUtils;

/// <summary>
/// The shop's part of the player's data: the goods on sale with their names and icons, the last
/// good bought, and the requests that list, buy and sell.
/// </summary>
public class NvShopProxy : NvProxy
{
    public List<ShopItemInfo> m_RecommendItemList = new List<ShopItemInfo>();
    public List<ShopItemInfo> m_CommonItemList = new List<ShopItemInfo>();
    public Dictionary<string, DictItem> m_Dict = new Dictionary<string, DictItem>();
    public Dictionary<string, Dictionary<string, CommonRes>> m_Res = new Dictionary<string, Dictionary<string, CommonRes>>();

    /// <summary>
    /// The good of the last purchase.
    /// </summary>
    public NvItemInfo mItemGotten;

    private int mCurrentTime;

    /// <summary>
    /// The server's time of the last list, unix seconds.
    /// </summary>
    public int CurrentTime
    {
        get { return mCurrentTime; }
    }

    public void RequestShopItemList()
    {
        NvNetworkHandler.getInstance().postCommand((uint)ENetworkCmd.eNC_MSG_SHOP_ITEM_LIST, OnDataOk, NotifyDataFailed);
    }

    public void RequestInShopBuy(int goodId, int num, int eventId)
    {
        NetworkArgument arg = NvNetworkHandler.getInstance().queryNetworkArgument((uint)ENetworkCmd.eNC_MSG_IN_SHOP_BUY);
        arg.modifyField("good_id", goodId.ToString());
        arg.modifyField("num", num.ToString());
        arg.modifyField("event_id", eventId.ToString());
        NvNetworkHandler.getInstance().postCommand((uint)ENetworkCmd.eNC_MSG_IN_SHOP_BUY, arg, OnDataOk, NotifyDataFailed);
    }

    public void RequestShopSell(int id, int regDate, int num)
    {
        NetworkArgument arg = NvNetworkHandler.getInstance().queryNetworkArgument((uint)ENetworkCmd.eNC_MSG_SHOP_SELL);
        arg.modifyField("item_id", id.ToString());
        arg.modifyField("reg_date", regDate.ToString());
        arg.modifyField("num", num.ToString());
        NvNetworkHandler.getInstance().postCommand((uint)ENetworkCmd.eNC_MSG_SHOP_SELL, arg, OnDataOk, NotifyDataFailed);
    }

    /// <summary>
    /// Keeps what a successful reply carries, then tells the listeners of every reply.
    /// </summary>
    private void OnDataOk(uint msgId, object msgObj, object userObj)
    {
        MsgBase msg = msgObj as MsgBase;
        if (msg != null && msg.isSuccess)
        {
            switch ((ENetworkCmd)msgId)
            {
                case ENetworkCmd.eNC_MSG_SHOP_ITEM_LIST:
                {
                    MsgShopItemList list = msg as MsgShopItemList;
                    m_RecommendItemList = list.recommend_list ?? new List<ShopItemInfo>();
                    m_CommonItemList = list.common_list ?? new List<ShopItemInfo>();
                    m_Dict = list.dicts ?? new Dictionary<string, DictItem>();
                    m_Res = list.comm_res ?? new Dictionary<string, Dictionary<string, CommonRes>>();
                    mCurrentTime = list.current_time;
                    break;
                }
                case ENetworkCmd.eNC_MSG_IN_SHOP_BUY:
                {
                    MsgInShopBuy buy = msg as MsgInShopBuy;
                    mItemGotten = new NvItemInfo();
                    mItemGotten.itemName = buy.GetDictName(buy.item_id);
                    mItemGotten.iconName = buy.GetCommRes(buy.item_id.ToString(), "0").res_filename;
                    mItemGotten.itemMaxNum = buy.item_num;
                    break;
                }
                case ENetworkCmd.eNC_MSG_SHOP_SELL:
                    // The seller's views do not touch the gold, so the player follows the owner.
                    Owner.SetBaseData((msg as MsgUserStatus).owner);
                    break;
            }
        }
        NotifyDataOk(msgId, msgObj, userObj);
    }
}
