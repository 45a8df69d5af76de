/*
 * Sends the single and multi item-use requests and turns the reward reply into RewardList and
 * RewardMultiDict for the screens. Both requests share OnDataOk, which rebuilds the two
 * collections from each reply, updates the owner on success and then notifies listeners.
 */
using System.Collections.Generic;
using NetworkUtils;

/// <summary>
/// Using items from the bag (one, or many at once) and what that gave: the rewards as item infos,
/// named and with their icons, gold under the localized "Gold".
/// </summary>
public class NvGetRewardProxy : NvProxy
{
    public bool isSuccess = false;
    public int RewardMultiConsume = 0;
    public List<NvItemInfo> RewardList = new List<NvItemInfo>();
    public Dictionary<string, NvItemInfo> RewardMultiDict = new Dictionary<string, NvItemInfo>();

    private NvLocalizationManager mLocalMgr;

    public void LoadLocalMgr(NvLocalizationManager localMgr)
    {
        mLocalMgr = localMgr;
    }

    public void RequestGetReward(int itemId)
    {
        NetworkArgument arg = NvNetworkHandler.getInstance().queryNetworkArgument((uint)ENetworkCmd.eNC_MSG_GET_REWARD_BY_ITEM);
        arg.modifyField("item_id", itemId.ToString());
        NvNetworkHandler.getInstance().postCommand((uint)ENetworkCmd.eNC_MSG_GET_REWARD_BY_ITEM, arg, OnDataOk, NotifyDataFailed);
    }

    /// <summary>
    /// The multi form also sends the count as num.
    /// </summary>
    public void RequestGetRewardAll(int itemId, int num)
    {
        NetworkArgument arg = NvNetworkHandler.getInstance().queryNetworkArgument((uint)ENetworkCmd.eNC_MSG_GET_REWARD_BY_MULTI_ITEM);
        arg.modifyField("item_id", itemId.ToString());
        arg.modifyField("num", num.ToString());
        NvNetworkHandler.getInstance().postCommand((uint)ENetworkCmd.eNC_MSG_GET_REWARD_BY_MULTI_ITEM, arg, OnDataOk, NotifyDataFailed);
    }

    private void OnDataOk(uint msgId, object msgObj, object userObj)
    {
        MsgItemReward msg = msgObj as MsgItemReward;
        isSuccess = msg.isSuccess;
        // Both collections are cleared on every reply, failed ones too, so a screen never shows
        // the previous use's rewards; RewardMultiConsume keeps its old value on failure.
        RewardList.Clear();
        RewardMultiDict.Clear();
        if (isSuccess)
        {
            RewardMultiConsume = msg.consume;
            // Gold, when there is any, is added first, so it heads the list.
            if (msg.gold > 0)
            {
                NvItemInfo gold = new NvItemInfo();
                // Without a localization manager the name falls back to the plain text Gold.
                gold.itemName = mLocalMgr != null ? mLocalMgr.GetValue("Gold") : "Gold";
                gold.iconName = "money";
                gold.itemMaxNum = msg.gold;
                AddReward("gold", gold);
            }
            if (msg.rewards != null)
            {
                foreach (ItemAtom atom in msg.rewards)
                {
                    NvItemInfo info = new NvItemInfo();
                    info.itemId = atom.item_id;
                    info.itemName = msg.GetDictName(atom.item_id);
                    info.iconName = msg.GetCommRes(atom.item_id.ToString(), "0").res_filename;
                    info.itemMaxNum = atom.amount;
                    // Items are keyed by their id as text; a repeated id adds a second list entry
                    // but replaces the dictionary entry.
                    AddReward(atom.item_id.ToString(), info);
                }
            }
            Owner.SetBaseData(msg.owner);
        }
        // Listeners are notified on failure too, and should check isSuccess.
        NotifyDataOk(msgId, msgObj, userObj);
    }

    private void AddReward(string key, NvItemInfo info)
    {
        RewardList.Add(info);
        RewardMultiDict[key] = info;
    }
}
