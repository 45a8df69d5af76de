/*
 * SetBoss must run before the dialog opens, because OnDlgInit sends the detail request with the
 * stored instance id. Fight, give up and reward also use that id. Replies come back through the
 * model's callbacks. The detail reply fills the labels and buttons, the end of the reward display
 * requests the detail again, and giving up closes the dialog.
 */
using UnityEngine;

/// <summary>
/// One boss: name, level, hp, time left and the players who hurt it most; a live boss can be
/// fought or given up, a defeated one gives its reward once.
/// </summary>
public class NvUIRaidBossDetailDlg : NvRaidDlgBase
{
    public UILabel mLblBossName;
    public UILabel mLblBossHp;
    public UILabel mLblTime;
    public UILabel mLblDamage;
    public UILabel[] mRankLabels = new UILabel[0];
    public GameObject mBtnFight;
    public GameObject mBtnGiveUp;
    public GameObject mBtnReward;

    private int m_InstanceId;

    public void SetBoss(int instanceId)
    {
        m_InstanceId = instanceId;
    }

    protected override void OnDlgInit()
    {
        // Clears damage left from an earlier opening.
        mLblDamage.text = string.Empty;
        RequestDetail();
    }

    private void RequestDetail()
    {
        m_Model.RequestRaidBossDetail(this, m_InstanceId, OnDetail);
    }

    private void OnDetail(object obj)
    {
        MsgRaidBossDetail msg = obj as MsgRaidBossDetail;
        RaidBossCell boss = msg.boss;
        mLblBossName.text = msg.GetDictName(boss.boss_id) + " Lv" + boss.lv;
        mLblBossHp.text = boss.hp + "/" + boss.max_hp;
        mLblTime.text = m_View.GetTimeText(m_View.GetRealExpireTime(boss.expire_time, msg.system_time));
        // Status 0 counts as alive and shows fight and give up. Status 1 with reward_flag 0 counts
        // as defeated with the reward unclaimed. Any other combination shows none of the three
        // buttons.
        mBtnFight.SetActive(boss.status == 0);
        mBtnGiveUp.SetActive(boss.status == 0);
        mBtnReward.SetActive(boss.status == 1 && boss.reward_flag == 0);
        for (int i = 0; i < mRankLabels.Length; i++)
        {
            // A missing or short score list blanks the remaining labels. For example, three
            // entries and five labels leave the fourth and fifth labels empty.
            RaidBossPlayerCell cell = msg.player_score_list != null && i < msg.player_score_list.Count ? msg.player_score_list[i] : null;
            mRankLabels[i].text = cell != null ? (i + 1) + " " + cell.nickname + " " + cell.raid_boss_score : string.Empty;
        }
    }

    void OnFight()
    {
        m_Model.RequestRaidBossBattle(this, m_InstanceId, 0, OnBattle);
    }

    private void OnBattle(object obj)
    {
        mLblDamage.text = (obj as MsgRaidBossBattle).damage.ToString();
        m_Controller.GotoBattle(obj as MsgRaidBossBattle);
    }

    void OnGiveUp()
    {
        m_Model.RequestRaidBossGiveUp(this, m_InstanceId, OnGaveUp);
    }

    private void OnGaveUp(object obj)
    {
        OnClose();
    }

    void OnReward()
    {
        m_Model.RequestRaidBossScore(this, m_InstanceId, OnRewardMsg);
    }

    private void OnRewardMsg(object obj)
    {
        m_View.OpenRewardUI(1, obj, OnRewardOver, null);
    }

    private void OnRewardOver(NvRaidRewardBase dlg)
    {
        m_View.OnPlayUIOver(dlg);
        RequestDetail();
    }

    /// <summary>
    /// Closing also refreshes the area and the boss list under it.
    /// </summary>
    void OnClose()
    {
        closeDialog();
        // The area dialog is always refreshed, while the boss list is refreshed only if it is
        // open.
        m_View.m_RaidAreaDlg.RequestArea();
        NvUIRaidBossListDlg list = m_View.GetBossList();
        if (list != null && list.isOpened)
        {
            list.RequestList();
        }
    }
}
