/*
 * Shows one page of a raid boss ranking in a fixed set of row slots, for players, guilds or
 * members of a guild. SetMsg takes a server reply and builds the row prefabs on first use. It then
 * copies the page's entries into a dictionary keyed by absolute rank, fills the rows through
 * UpdatePlayerInfo or UpdateUnionInfo, and greys or enables the paging buttons. The paging methods
 * never change the page here; they ask the parent dialog given to SetMsg for another page, and the
 * screen changes only when that reply comes back through SetMsg. curRankType picks the request,
 * the prefab and the visible column set.
 */
using System;
using System.Collections.Generic;
using NetworkUtils;
using UnityEngine;

public class NvRaidBossUnionRank : NvUIDialogBase
{
    /// <summary>
    /// Rows per page; also the step that turns a page number into the first rank on that page.
    /// </summary>
    public static int LIST_DISP_MAX = 8;
    /// <summary>
    /// Static, so every instance shares it; SetMsg overwrites it with each reply's max_page, and
    /// PageLast and the next/last button state read it.
    /// </summary>
    public static int LIST_MAX_PAGE = 10;

    /// <summary>
    /// One anchor per display row; CreatItems parents one prefab instance under each, and the fill
    /// loops index rows up to LIST_DISP_MAX, so this needs at least that many entries.
    /// </summary>
    public Transform[] mTrans;
    public Transform mTransContent;

    public UILabel mLblPage;

    /// <summary>
    /// Objects shown for player and guild member rankings and hidden for guild rankings;
    /// unionUIList is the opposite set.
    /// </summary>
    public List<GameObject> personalUIList;
    public List<GameObject> unionUIList;

    public UILabel mLabelScore;
    public UILabel mLabelRank;

    /// <summary>
    /// Page currently shown, taken from the last reply; PageUp and PageDown step from it.
    /// </summary>
    private int mPage = 1;
    private int mPageMax = 1;
    private RAIDBOSSRANK curRankType;

    /// <summary>
    /// Current page's entries keyed by absolute 1-based rank, so a row finds its data by rank and a
    /// rank without an entry shows the no-rank text.
    /// </summary>
    private Dictionary<int, RaidBossPlayerCell> mPlayerDic;
    private Dictionary<int, RaidBossGuildCell> mGuildDic;

    /// <summary>
    /// Row components in anchor order; built once and reused for every later page and ranking type.
    /// </summary>
    private List<NvRaidBossRankItem> mDisplayItems = new List<NvRaidBossRankItem>();

    private NvUIRaidAreaDlg parentDlg;

    public GameObject mUpPageBt;
    public GameObject mDownPageBt;
    public GameObject mLastPageBt;
    public GameObject mFirstPageBt;

    protected override void OnDlgCreate()
    {
        base.OnDlgCreate();
        Apply();
    }

    protected override void OnDlgInit()
    {

    }

    /// <summary>
    /// Greys the previous and first buttons as the open effect starts, then shows the column set
    /// for the ranking type last set by SetMsg; both player-based types use the personal set.
    /// </summary>
    protected override void OnDlgBeginEffect(NvUIDialogBase.EDialogEffect effect)
    {
        base.OnDlgBeginEffect(effect);

        if (mDownPageBt != null)
        {
            ChangeBtAppearanceToInvalid(mDownPageBt);
        }

        if (mFirstPageBt != null)
        {
            ChangeBtAppearanceToInvalid(mFirstPageBt);
        }

        switch (curRankType)
        {
            case RAIDBOSSRANK.RANK_PLAYER:
                SetPlayerUI();
                break;

            case RAIDBOSSRANK.RAND_GUID:
                SetGuildUI();
                break;
            case RAIDBOSSRANK.RAND_GUID_MEMBER:
                SetPlayerUI();
                break;
        }
    }

    /// <summary>
    /// Makes a page button clickable by enabling its BoxCollider and restoring a white tint on its
    /// first child sliced sprite; without a collider nothing changes, not even the tint.
    /// </summary>
    private void ChangeBtAppearanceToValid(GameObject bt)
    {
        if (bt != null)
        {
            BoxCollider bc = bt.GetComponent<BoxCollider>();

            if (bc != null)
            {
                bc.enabled = true;
                UISlicedSprite us = bt.GetComponentInChildren<UISlicedSprite>();
                if (us != null)
                {
                    us.color = new Color(1.0f, 1.0f, 1.0f);
                }
            }
        }
    }

    /// <summary>
    /// Disables the collider so clicks are ignored and tints the sprite half-brightness grey,
    /// marking the button as unavailable.
    /// </summary>
    private void ChangeBtAppearanceToInvalid(GameObject bt)
    {
        if (bt != null)
        {
            BoxCollider bc = bt.GetComponent<BoxCollider>();

            if (bc != null)
            {
                bc.enabled = false;
                UISlicedSprite us = bt.GetComponentInChildren<UISlicedSprite>();
                if (us != null)
                {
                    us.color = new Color(0.5f, 0.5f, 0.5f);
                }
            }
        }
    }

    private void Apply()
    {

    }

    protected void OnDlgRun()
    {
    }

    public void PageFirst()
    {
        RequestRankList(1);
    }

    public void PageLast()
    {
        RequestRankList(LIST_MAX_PAGE);
    }

    /// <summary>
    /// No bounds check here: going below page 1 or past LIST_MAX_PAGE is held back only by SetMsg
    /// greying those buttons.
    /// </summary>
    public void PageUp()
    {
        RequestRankList(mPage + 1);
    }

    public void PageDown()
    {
        RequestRankList(mPage - 1);
    }

    /// <summary>
    /// Forwards the page to the parent dialog's request for the current ranking type, with 0 as the
    /// second argument; nothing on screen changes until the reply arrives through SetMsg.
    /// </summary>
    public void RequestRankList(int page)
    {
        switch (curRankType)
        {
            case RAIDBOSSRANK.RANK_PLAYER:
                parentDlg.RequestPlayerRankList(page, 0);
                break;

            case RAIDBOSSRANK.RAND_GUID:
                parentDlg.RequestGuildRankList(page, 0);
                break;
            case RAIDBOSSRANK.RAND_GUID_MEMBER:
                parentDlg.RequestGuildMemberRankList(page, 0);
                break;
        }
    }

    /// <summary>
    /// Fills every row from mPlayerDic: with page 3 and 8 rows, startTmp is 17 and the rows show
    /// ranks 17 to 24. A rank with an entry shows id, nickname, guild name and score; a missing
    /// rank keeps its number, blanks the columns and shows the localized NoRank text. Does nothing
    /// before the first player-type reply.
    /// </summary>
    public void UpdatePlayerInfo(int page)
    {
        if (mPlayerDic != null)
        {
            int startTmp = (page - 1) * LIST_DISP_MAX + 1;
            for (int i = 0; i < LIST_DISP_MAX; i++)
            {
                if (mPlayerDic.ContainsKey(startTmp + i))
                {
                    mDisplayItems[i].rank_1.text = (startTmp + i).ToString();
                    mDisplayItems[i].union_2.text = mPlayerDic[startTmp + i].player_id.ToString();
                    mDisplayItems[i].level_3.text = mPlayerDic[startTmp + i].nickname;
                    mDisplayItems[i].master_4.text = mPlayerDic[startTmp + i].guild_name;
                    mDisplayItems[i].score_5.text = mPlayerDic[startTmp + i].raid_boss_score.ToString();
                    mDisplayItems[i].noRank_6.text = String.Empty;
                }
                else
                {
                    mDisplayItems[i].rank_1.text = (startTmp + i).ToString();
                    mDisplayItems[i].union_2.text = String.Empty;
                    mDisplayItems[i].level_3.text = String.Empty;
                    mDisplayItems[i].master_4.text = String.Empty;
                    mDisplayItems[i].score_5.text = String.Empty;
                    mDisplayItems[i].noRank_6.text = (Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager).GetValue("NoRank");
                }
            }
        }
    }

    /// <summary>
    /// Same row layout as the player fill, but the columns carry guild name, guild level, nickname
    /// and score from mGuildDic.
    /// </summary>
    public void UpdateUnionInfo(int page)
    {
        if (mGuildDic != null)
        {
            int startTmp = (page - 1) * LIST_DISP_MAX + 1;
            for (int i = 0; i < LIST_DISP_MAX; i++)
            {
                if (mGuildDic.ContainsKey(startTmp + i))
                {
                    mDisplayItems[i].rank_1.text = (startTmp + i).ToString();
                    mDisplayItems[i].union_2.text = mGuildDic[startTmp + i].guild_name;
                    mDisplayItems[i].level_3.text = mGuildDic[startTmp + i].guild_lv.ToString();
                    mDisplayItems[i].master_4.text = mGuildDic[startTmp + i].nickname;
                    mDisplayItems[i].score_5.text = mGuildDic[startTmp + i].raid_boss_score.ToString();
                    mDisplayItems[i].noRank_6.text = String.Empty;
                }
                else
                {
                    mDisplayItems[i].rank_1.text = (startTmp + i).ToString();
                    mDisplayItems[i].union_2.text = String.Empty;
                    mDisplayItems[i].level_3.text = String.Empty;
                    mDisplayItems[i].master_4.text = String.Empty;
                    mDisplayItems[i].score_5.text = String.Empty;
                    mDisplayItems[i].noRank_6.text = (Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager).GetValue("NoRank");
                }
            }
        }
    }

    void RankClose()
    {
        closeDialog();
    }

    /// <summary>
    /// Hides the guild objects before showing the personal ones, switching each object's children
    /// along with it.
    /// </summary>
    private void SetPlayerUI()
    {
        foreach (GameObject go in unionUIList)
        {
            go.SetActiveRecursively(false);
        }
        foreach (GameObject go in personalUIList)
        {
            go.SetActiveRecursively(true);
        }
    }

    private void SetGuildUI()
    {
        foreach (GameObject go in personalUIList)
        {
            go.SetActiveRecursively(false);
        }
        foreach (GameObject go in unionUIList)
        {
            go.SetActiveRecursively(true);
        }
    }

    /// <summary>
    /// Instantiates one row prefab per anchor only while the row list is empty, so the prefab
    /// picked on the first SetMsg stays for all later types. Each instance is reset to zero local
    /// position and unit scale after parenting so it sits exactly on its anchor.
    /// </summary>
    private void CreatItems()
    {
        if (mTrans != null && mDisplayItems != null && mDisplayItems.Count <= 0)
        {
            string assName = "UI Prefabs/Prefabs/Dialogs/RaidBoss/";

            // Reads curRankType, which SetMsg assigns just before this call.
            if (curRankType == RAIDBOSSRANK.RAND_GUID)
            {
                assName = assName + "UnionRankListItem";
            }
            else
            {
                assName = assName + "UnionRankPersonaltem";
            }

            // Loaded once and cloned for every anchor.
            GameObject obj = NvGlobalFunc.ResourceLoad(assName, null) as GameObject;
            for (int i = 0; i < mTrans.Length; i++)
            {
                GameObject item = GameObject.Instantiate(obj) as GameObject;
                mDisplayItems.Add(item.GetComponent<NvRaidBossRankItem>());
                item.transform.parent = mTrans[i];
                item.transform.localPosition = Vector3.zero;
                item.transform.localScale = Vector3.one;
            }
        }

    }

    /// <summary>
    /// Entry point for a server reply; msg must be the reply class matching type, because each case
    /// casts with as and then reads its fields. Each case sets the page maximum, updates the own
    /// score and rank when get_info_flag is 1, rebuilds the page dictionary, fills the rows, writes
    /// the page label and sets the paging buttons.
    /// </summary>
    public void SetMsg(RAIDBOSSRANK type, object msg, NvUIRaidAreaDlg dlg)
    {
        parentDlg = dlg;

        curRankType = type;
        CreatItems();

        // Appended to max_position when the own position is not positive.
        string notice = (Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager).GetValue("RaidBossOutRank");

        switch (type)
        {
            case RAIDBOSSRANK.RANK_PLAYER:
                MsgRaidBossPlayerInfo tmp_RANK_PLAYER = msg as MsgRaidBossPlayerInfo;

                // Set before the page label and button checks below, which both read it.
                LIST_MAX_PAGE = tmp_RANK_PLAYER.max_page;

                //个人战绩
                if (tmp_RANK_PLAYER.player_event.get_info_flag == 1)
                {
                    mLabelScore.text = tmp_RANK_PLAYER.player_event.raid_boss_score.ToString();
                    // A positive position is shown as the rank itself; otherwise the label shows
                    // max_position followed by the out-of-rank text.
                    if (tmp_RANK_PLAYER.player_event.position > 0)
                    {
                        mLabelRank.text = tmp_RANK_PLAYER.player_event.position.ToString();
                    }
                    else
                    {
                        mLabelRank.text = tmp_RANK_PLAYER.player_event.max_position.ToString() + notice;
                    }

                }

                // Cleared so that only this page's entries remain; Add would throw if the same
                // page arrived twice without clearing.
                if (mPlayerDic == null)
                {
                    mPlayerDic = new Dictionary<int, RaidBossPlayerCell>();
                }
                else
                {
                    mPlayerDic.Clear();
                }

                if (tmp_RANK_PLAYER.player_score_list != null)
                {
                    //个人排行榜
                    int startTmp = (tmp_RANK_PLAYER.page - 1) * LIST_DISP_MAX + 1;
                    // List order is taken as rank order: on page 2, entries 0 to 7 become ranks 9
                    // to 16.
                    for (int i = 0; i < tmp_RANK_PLAYER.player_score_list.Count; i++)
                    {
                        mPlayerDic.Add(startTmp + i, tmp_RANK_PLAYER.player_score_list[i]);
                    }
                }

                // Filled only after the dictionary is rebuilt, using the reply's page.
                UpdatePlayerInfo(tmp_RANK_PLAYER.page);
                mLblPage.text = tmp_RANK_PLAYER.page.ToString() + "/" + LIST_MAX_PAGE.ToString();
                mPage = tmp_RANK_PLAYER.page;

                //设置按翻页按钮的可用不可用性
                if (mPage == 1)
                {
                    ChangeBtAppearanceToInvalid(mDownPageBt);
                    ChangeBtAppearanceToInvalid(mFirstPageBt);
                }
                else
                {
                    ChangeBtAppearanceToValid(mDownPageBt);
                    ChangeBtAppearanceToValid(mFirstPageBt);
                }

                // Example: with max_page 5 and page 5, next and last are greyed; with max_page 1,
                // this check and the one above grey all four buttons.
                if (mPage >= LIST_MAX_PAGE)
                {
                    ChangeBtAppearanceToInvalid(mUpPageBt);
                    ChangeBtAppearanceToInvalid(mLastPageBt);
                }
                else
                {
                    ChangeBtAppearanceToValid(mUpPageBt);
                    ChangeBtAppearanceToValid(mLastPageBt);
                }

                break;
            case RAIDBOSSRANK.RAND_GUID:

                // Mirrors the player case, but reads guild_event and guild_score_list into
                // mGuildDic and fills through UpdateUnionInfo.
                MsgRaidBossGuildInfo tmp_RAND_GUID = msg as MsgRaidBossGuildInfo;

                LIST_MAX_PAGE = tmp_RAND_GUID.max_page;

                //公会战绩
                if (tmp_RAND_GUID.guild_event.get_info_flag == 1)
                {
                    mLabelScore.text = tmp_RAND_GUID.guild_event.raid_boss_score.ToString();
                    if (tmp_RAND_GUID.guild_event.position > 0)
                    {
                        mLabelRank.text = tmp_RAND_GUID.guild_event.position.ToString();
                    }
                    else
                    {
                        mLabelRank.text = tmp_RAND_GUID.guild_event.max_position.ToString() + notice;
                    }

                }

                if (mGuildDic == null)
                {
                    mGuildDic = new Dictionary<int, RaidBossGuildCell>();
                }
                else
                {
                    mGuildDic.Clear();
                }

                if (tmp_RAND_GUID.guild_score_list != null)
                {
                    //公会排行榜
                    int startTmp = (tmp_RAND_GUID.page - 1) * LIST_DISP_MAX + 1;
                    for (int i = 0; i < tmp_RAND_GUID.guild_score_list.Count; i++)
                    {
                        mGuildDic.Add(startTmp + i, tmp_RAND_GUID.guild_score_list[i]);
                    }
                }

                UpdateUnionInfo(tmp_RAND_GUID.page);
                mLblPage.text = tmp_RAND_GUID.page.ToString() + "/" + LIST_MAX_PAGE.ToString();
                mPage = tmp_RAND_GUID.page;

                //设置按翻页按钮的可用不可用性
                if (mPage == 1)
                {
                    ChangeBtAppearanceToInvalid(mDownPageBt);
                    ChangeBtAppearanceToInvalid(mFirstPageBt);
                }
                else
                {
                    ChangeBtAppearanceToValid(mDownPageBt);
                    ChangeBtAppearanceToValid(mFirstPageBt);
                }

                if (mPage >= LIST_MAX_PAGE)
                {
                    ChangeBtAppearanceToInvalid(mUpPageBt);
                    ChangeBtAppearanceToInvalid(mLastPageBt);
                }
                else
                {
                    ChangeBtAppearanceToValid(mUpPageBt);
                    ChangeBtAppearanceToValid(mLastPageBt);
                }
                break;

            case RAIDBOSSRANK.RAND_GUID_MEMBER:

                // Guild member rankings reuse the player dictionary, the player row fill and the
                // personal column set.
                MsgRaidBossGuildMemberInfo tmp_GUID_MEMBER = msg as MsgRaidBossGuildMemberInfo;

                LIST_MAX_PAGE = tmp_GUID_MEMBER.max_page;

                //个人战绩
                if (tmp_GUID_MEMBER.player_event.get_info_flag == 1)
                {
                    mLabelScore.text = tmp_GUID_MEMBER.player_event.raid_boss_score.ToString();
                    if (tmp_GUID_MEMBER.player_event.position > 0)
                    {
                        mLabelRank.text = tmp_GUID_MEMBER.player_event.position.ToString();
                    }
                    else
                    {
                        mLabelRank.text = tmp_GUID_MEMBER.player_event.max_position.ToString() + notice;
                    }

                }

                if (mPlayerDic == null)
                {
                    mPlayerDic = new Dictionary<int, RaidBossPlayerCell>();
                }
                else
                {
                    mPlayerDic.Clear();
                }

                if (tmp_GUID_MEMBER.player_score_list != null)
                {
                    //个人排行榜
                    int startTmp = (tmp_GUID_MEMBER.page - 1) * LIST_DISP_MAX + 1;
                    for (int i = 0; i < tmp_GUID_MEMBER.player_score_list.Count; i++)
                    {
                        mPlayerDic.Add(startTmp + i, tmp_GUID_MEMBER.player_score_list[i]);
                    }
                }

                UpdatePlayerInfo(tmp_GUID_MEMBER.page);
                mLblPage.text = tmp_GUID_MEMBER.page.ToString() + "/" + LIST_MAX_PAGE.ToString();
                mPage = tmp_GUID_MEMBER.page;

                //设置按翻页按钮的可用不可用性
                if (mPage == 1)
                {
                    ChangeBtAppearanceToInvalid(mDownPageBt);
                    ChangeBtAppearanceToInvalid(mFirstPageBt);
                }
                else
                {
                    ChangeBtAppearanceToValid(mDownPageBt);
                    ChangeBtAppearanceToValid(mFirstPageBt);
                }

                if (mPage >= LIST_MAX_PAGE)
                {
                    ChangeBtAppearanceToInvalid(mUpPageBt);
                    ChangeBtAppearanceToInvalid(mLastPageBt);
                }
                else
                {
                    ChangeBtAppearanceToValid(mUpPageBt);
                    ChangeBtAppearanceToValid(mLastPageBt);
                }
                break;
        }

    }

    /// <summary>
    /// Shows txt in an OK-only message box through the common UI manager.
    /// </summary>
    private void ShowWarn(string txt)
    {
        NvCommonUIManager _NvCommonUIManager = Singlton.getInstance("NvCommonUIManager") as NvCommonUIManager;
        _NvCommonUIManager.showMessageBox(txt, String.Empty, NvMessageBox.EMessageBoxStyle.eStyle_OkayOnly, null, false, true, null, null, false);
    }
}
