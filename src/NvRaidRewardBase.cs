/*
 * OnDlgInit turns m_Value into an item list through the model when it is a reward reply with a
 * reward, and fills the labels and icons by index. It shows only what SetValue stored before it.
 * OnOk closes, tells the listeners and then may destroy the object.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A raid reward popup ("RaidReward_&lt;type&gt;"): SetValue gives it the reward reply, whose
/// reward it lists one line and icon per entry; OK closes it and tells m_EvtOnOver.
/// </summary>
public class NvRaidRewardBase : NvRaidDlgBase
{
    public delegate void DelegateOnOver(NvRaidRewardBase dlg);

    public event DelegateOnOver m_EvtOnOver;

    public bool m_destroyOnClose = false;

    public UILabel[] mItemLabels = new UILabel[0];
    public UISprite[] mItemIcons = new UISprite[0];

    protected object m_Value;
    protected MsgTrigRaidBoss m_TrigMsg;

    public virtual void SetValue(object arg)
    {
        m_Value = arg;
    }

    public virtual void SetMsg(MsgTrigRaidBoss msg)
    {
        m_TrigMsg = msg;
    }

    protected override void OnDlgInit()
    {
        MsgRaidBossReward msg = m_Value as MsgRaidBossReward;
        List<NvItemInfo> list = new List<NvItemInfo>();
        if (msg != null && msg.reward != null)
        {
            list = m_Model.UpdateRewardList(msg.reward, msg);
        }
        // The labels drive the loop. With 3 labels and 2 items, the third label is blanked and its
        // icon hidden; items beyond the labels are not shown.
        for (int i = 0; i < mItemLabels.Length; i++)
        {
            bool used = i < list.Count;
            mItemLabels[i].text = used ? list[i].itemName + " x" + list[i].itemMaxNum : string.Empty;
            if (i < mItemIcons.Length)
            {
                mItemIcons[i].spriteName = used ? list[i].iconName : string.Empty;
                mItemIcons[i].enabled = used;
            }
        }
    }

    void OnOk()
    {
        // Listeners run after closing but before any destruction.
        closeDialog();
        if (m_EvtOnOver != null)
        {
            m_EvtOnOver(this);
        }
        if (m_destroyOnClose)
        {
            Destroy(gameObject);
        }
    }
}
