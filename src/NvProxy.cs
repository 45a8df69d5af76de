using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A part of the player's data kept on the player's object; listeners register per command id and
/// are told when that command answers.
/// </summary>
public class NvProxy : MonoBehaviour
{
    /// <summary>
    /// Also the index of the proxy's slot in NvPlayer.
    /// </summary>
    public enum EProxyType
    {
        ePT_Building = 0,
        ePT_PlayerData,
        ePT_Inventory,
        ePT_PlayerDataXChange,
        ePT_CharaListData,
        ePT_CharaEquipedListData,
        ePT_CharaEquipListinBag,
        ePT_CharaEquipPutOn,
        ePT_CharaEquipTakeOff,
        ePT_CharaEquipSell,
        ePT_CharaEquipStrengthen,
        ePT_CharaCraftedListData,
        ePT_CharaCraftListinBag,
        ePT_CharaCraftPutOn,
        ePT_CharaCraftTakeOff,
        ePT_CharaCraftSell,
        ePT_CharaCraftStrengthen,
        ePT_CharaCraftExchange,
        ePT_CharaCraftChangeSlot,
        ePT_CharaScrollList,
        ePT_CharaScrollUse,
        ePT_Shop,
        ePT_CharaExtendSlot,
        ePT_Forming,
        ePT_DungeonAvail,
        ePT_ChallengeInit,
        ePT_ChallengeBillboard,
        ePT_GetReward,
        ePT_Reward,
        ePT_Collection,
        ePT_ReputeRanking,
        ePT_MoneyTree,
    }

    public NvPlayer Owner;

    private Dictionary<uint, List<IPlayerDataListener>> mListeners = new Dictionary<uint, List<IPlayerDataListener>>();

    public void RegisterPlayerDataListener(uint msgId, IPlayerDataListener listener)
    {
        List<IPlayerDataListener> list;
        if (!mListeners.TryGetValue(msgId, out list))
        {
            list = new List<IPlayerDataListener>();
            mListeners[msgId] = list;
        }
        if (!list.Contains(listener))
        {
            list.Add(listener);
        }
    }

    public void UnregisterPlayerDataListener(uint msgId, IPlayerDataListener listener)
    {
        List<IPlayerDataListener> list;
        if (mListeners.TryGetValue(msgId, out list))
        {
            list.Remove(listener);
        }
    }

    public void ClearPlayerDataListeners()
    {
        mListeners.Clear();
    }

    /// <summary>
    /// The ok callback of a proxy's posts: tells the listeners of msgId.
    /// </summary>
    protected void NotifyDataOk(uint msgId, object msgObj, object userObj)
    {
        List<IPlayerDataListener> list;
        if (mListeners.TryGetValue(msgId, out list))
        {
            foreach (IPlayerDataListener listener in list.ToArray())
            {
                listener.OnPlayerDataOk(Owner, msgId, msgObj, userObj);
            }
        }
    }

    /// <summary>
    /// The fail callback of a proxy's posts: tells the listeners of msgId.
    /// </summary>
    protected void NotifyDataFailed(uint msgId, string errMessage, object userObj)
    {
        List<IPlayerDataListener> list;
        if (mListeners.TryGetValue(msgId, out list))
        {
            foreach (IPlayerDataListener listener in list.ToArray())
            {
                listener.OnPlayerDataFailed(Owner, msgId, errMessage, userObj);
            }
        }
    }

    /// <summary>
    /// A missing or refused reply reaches the listeners as a failure; true then.
    /// </summary>
    protected bool NotifyIfRefused(uint msgId, MsgBase msg, object userObj)
    {
        if (msg != null && msg.isSuccess)
        {
            return false;
        }
        NotifyDataFailed(msgId, msg != null ? msg.error : null, userObj);
        return true;
    }
}
