using UnityEngine;

/// <summary>
/// The raid area: the current mode's boss (name, level, hp, time left), the viewer's raid score
/// and the last battle's damage. From here a boss is found, fought or its reward taken, the mode
/// is switched (mode buttons carry an NvRaidBossSystem), and the boss list and rankings open.
/// </summary>
public class NvUIRaidAreaDlg : NvRaidDlgBase
{
    public UILabel mLblMode;
    public UILabel mLblBossName;
    public UILabel mLblBossHp;
    public UILabel mLblTime;
    public UILabel mLblScore;
    public UILabel mLblDamage;
    public GameObject mBtnFind;
    public GameObject mBtnFight;
    public GameObject mBtnReward;
    public NvRaidBossSpriteAnim mSpriteAnim;

    private RaidBossCell m_Boss;

    protected override void OnDlgInit()
    {
        mLblMode.text = m_Model.curRaidBossType.ToString();
        RequestArea();
    }

    public void RequestArea()
    {
        m_Model.RequestRaidBossArea(this, OnArea);
    }

    private void OnArea(object obj)
    {
        MsgRaidBossArea msg = obj as MsgRaidBossArea;
        mLblScore.text = msg.raid_boss_score.ToString();
        ShowBoss(msg.boss, msg, msg.system_time);
    }

    /// <summary>
    /// With no boss the hero runs (searching) and Find is offered; a live boss can be fought, a
    /// defeated one gives its reward once.
    /// </summary>
    private void ShowBoss(RaidBossCell boss, MsgBase msg, int systemTime)
    {
        m_Boss = boss;
        bool alive = boss != null && boss.status == 0;
        mBtnFind.SetActive(boss == null);
        mBtnFight.SetActive(alive);
        mBtnReward.SetActive(boss != null && boss.status == 1 && boss.reward_flag == 0);
        if (mSpriteAnim != null)
        {
            mSpriteAnim.PlayRun(boss == null);
            mSpriteAnim.HideRole(false);
        }
        if (boss == null)
        {
            mLblBossName.text = string.Empty;
            mLblBossHp.text = string.Empty;
            mLblTime.text = string.Empty;
            return;
        }
        mLblBossName.text = msg.GetDictName(boss.boss_id) + " Lv" + boss.lv;
        mLblBossHp.text = boss.hp + "/" + boss.max_hp;
        mLblTime.text = m_View.GetTimeText(m_View.GetRealExpireTime(boss.expire_time, systemTime));
    }

    public void OnClickNormal()
    {
        SetMode(RaidBossType.NORMAL);
    }

    public void OnClickMulti()
    {
        SetMode(RaidBossType.MULTI);
    }

    public void OnClickUnion()
    {
        SetMode(RaidBossType.UNION);
    }

    private void SetMode(RaidBossType type)
    {
        m_Model.lastRaidBossType = m_Model.curRaidBossType;
        m_Model.curRaidBossType = type;
        mLblMode.text = type.ToString();
        mLblDamage.text = string.Empty;
        RequestArea();
    }

    /// <summary>
    /// A mode button: its NvRaidBossSystem switches this dialog to its mode.
    /// </summary>
    void OnModeButton(GameObject button)
    {
        button.GetComponent<NvRaidBossSystem>().UpdateRaidModel(this);
    }

    public void OnBossList()
    {
        m_View.OpenBossList(null);
    }

    void OnFind()
    {
        m_Model.RequestTrigRaidBoss(this, OnTrig);
    }

    private void OnTrig(object obj)
    {
        MsgTrigRaidBoss msg = obj as MsgTrigRaidBoss;
        ShowBoss(msg.boss, msg, msg.system_time);
    }

    void OnFight()
    {
        m_Model.RequestRaidBossBattle(this, m_Boss.instance_id, 0, OnBattle);
    }

    private void OnBattle(object obj)
    {
        MsgRaidBossBattle msg = obj as MsgRaidBossBattle;
        mLblDamage.text = msg.damage.ToString();
        mLblScore.text = msg.raid_boss_score.ToString();
        ShowBoss(msg.boss, msg, msg.system_time);
        m_Controller.GotoBattle(msg);
    }

    void OnReward()
    {
        m_Model.RequestRaidBossScore(this, m_Boss.instance_id, OnRewardMsg);
    }

    private void OnRewardMsg(object obj)
    {
        m_View.OpenRewardUI(1, obj, OnRewardOver, null);
    }

    private void OnRewardOver(NvRaidRewardBase dlg)
    {
        m_View.OnPlayUIOver(dlg);
        RequestArea();
    }

    void OnPlayerRank()
    {
        RequestPlayerRankList(1, 1);
    }

    void OnGuildRank()
    {
        RequestGuildRankList(1, 1);
    }

    void OnGuildMemberRank()
    {
        RequestGuildMemberRankList(1, 1);
    }

    public void RequestPlayerRankList(int page, int flag)
    {
        m_Model.RequestRaidBossPlayerRank(this, page, flag, delegate(object msg) { ShowRank(RAIDBOSSRANK.RANK_PLAYER, msg); });
    }

    public void RequestGuildRankList(int page, int flag)
    {
        m_Model.RequestRaidBossGuildRank(this, page, flag, delegate(object msg) { ShowRank(RAIDBOSSRANK.RAND_GUID, msg); });
    }

    public void RequestGuildMemberRankList(int page, int flag)
    {
        m_Model.RequestRaidBossGuildMemberRank(this, page, flag, delegate(object msg) { ShowRank(RAIDBOSSRANK.RAND_GUID_MEMBER, msg); });
    }

    /// <summary>
    /// A page for the open ranking goes straight in. Otherwise the ranking gets it before it
    /// opens (its opening shows the columns of that type) and again once open, when its buttons
    /// can be greyed.
    /// </summary>
    private void ShowRank(RAIDBOSSRANK type, object msg)
    {
        NvRaidBossUnionRank rank = m_View.GetUnionRankList();
        if (rank != null && rank.isOpened)
        {
            rank.SetMsg(type, msg, this);
            return;
        }
        m_View.CreateUnionRanklist(delegate(NvUIDialogBase dlg)
        {
            (dlg as NvRaidBossUnionRank).SetMsg(type, msg, this);
            m_View.OpenUnionRankList(delegate(NvUIDialogBase opened) { (opened as NvRaidBossUnionRank).SetMsg(type, msg, this); });
        });
    }

    /// <summary>
    /// The raid UI sits over the scene it was opened from; loading that scene again leaves it.
    /// </summary>
    void OnBack()
    {
        (Singlton.getInstance("SceneManager") as SceneManager).ChangeScene(Application.loadedLevelName);
    }
}
