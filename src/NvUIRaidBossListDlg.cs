/*
 * Each reply replaces m_Bosses, and row i, label i and m_Bosses[i] stay matched by index. OnRow
 * therefore maps a tapped row back to its boss by the row's position in mRows.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The current mode's bosses, one row each (name, level, hp, time left); tapping a row opens its
/// detail.
/// </summary>
public class NvUIRaidBossListDlg : NvRaidDlgBase
{
    public GameObject[] mRows = new GameObject[0];
    public UILabel[] mRowLabels = new UILabel[0];

    private List<RaidBossCell> m_Bosses = new List<RaidBossCell>();

    protected override void OnDlgInit()
    {
        RequestList();
    }

    public void RequestList()
    {
        m_Model.RequestRaidBossList(this, OnList);
    }

    private void OnList(object obj)
    {
        MsgRaidBossList msg = obj as MsgRaidBossList;
        // A null list becomes empty, which hides every row.
        m_Bosses = msg.boss_list ?? new List<RaidBossCell>();
        for (int i = 0; i < mRows.Length; i++)
        {
            // With 2 bosses and 5 rows, rows 0 and 1 show text and rows 2 to 4 are hidden. Labels
            // are read only for shown rows.
            mRows[i].SetActive(i < m_Bosses.Count);
            if (i < m_Bosses.Count)
            {
                RaidBossCell boss = m_Bosses[i];
                mRowLabels[i].text = msg.GetDictName(boss.boss_id) + " Lv" + boss.lv + " " + boss.hp + "/" + boss.max_hp + " "
                    + m_View.GetTimeText(m_View.GetRealExpireTime(boss.expire_time, msg.system_time));
            }
        }
    }

    void OnRow(GameObject row)
    {
        int index = System.Array.IndexOf(mRows, row);
        if (index < 0 || index >= m_Bosses.Count)
        {
            return;
        }
        // The id is copied out before the callback. SetBoss must reach the detail dialog before it
        // opens, because its OnDlgInit requests by the stored id.
        int instanceId = m_Bosses[index].instance_id;
        m_View.CreateBossDetail(delegate(NvUIDialogBase dlg)
        {
            (dlg as NvUIRaidBossDetailDlg).SetBoss(instanceId);
        });
        m_View.OpenBossDetail();
    }

    void OnClose()
    {
        closeDialog();
    }
}
