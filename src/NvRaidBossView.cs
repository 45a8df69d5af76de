/*
 * Owns the raid boss screen's dialogs: each is created through the dialog manager on first use,
 * cached in a field and only reopened later. Call initialize first, then LoadUIScene;
 * InitUIForRaid needs the loaded scene's root and sets the dialog manager that every create and
 * open method relies on. Reward dialogs are cached per reward type, get their data and callback on
 * each open, and are dropped from the cache by OnPlayUIOver when flagged to be destroyed on close.
 * Two helpers turn server expiry timestamps into local time and a localized remaining-time text.
 */
using System;
using System.Collections.Generic;
using NetworkUtils;
using UnityEngine;


public class NvRaidBossView : ViewBase
{
    private NvRaidBossModel m_RaidBossModel = null;
    private NvRaidBossController m_RaidBossController = null;

    public NvUIDialogManager m_DialogMgr = null;
    public NvUIRaidBossListDlg m_RaidBossListDlg = null;
    public NvUIRaidAreaDlg m_RaidAreaDlg = null;

    public NvUIRaidBossDetailDlg m_RaidBossDetailDlg = null;
    public NvUIRaidBossScore m_RaidBossScore = null;
    public NvRaidBossUnionRank m_UnionRankDlg = null;
    /// <summary>
    /// Set by OnLoadedScene once every name in m_levelAdded has finished loading; IsLoadUIOK
    /// reports it.
    /// </summary>
    bool m_IsLoadUISceneOver = false;
    private NvGameUIManager m_gameUIManager = null;
    private NvLocalizationManager m_LocalMgr = null;
    private NvKeyChecker m_keyChecker = null;
    /// <summary>
    /// Reward dialogs keyed by reward type, so reopening a type reuses its instance until
    /// OnPlayUIOver drops it.
    /// </summary>
    public Dictionary<int, NvRaidRewardBase> m_RaidRewardDlgList = new Dictionary<int, NvRaidRewardBase>();


    /// <summary>
    /// Names of scenes requested but not yet loaded.
    /// </summary>
    private List<string> m_levelAdded = new List<string>();

    /// <summary>
    /// Must run before InitUIForRaid, GetTimeText and OnDestroy, which use the managers fetched
    /// here.
    /// </summary>
    public void initialize()
    {
        m_RaidBossController = this.Controller as NvRaidBossController;
        m_RaidBossModel = this.findModel("NvRaidBossModel") as NvRaidBossModel;
        m_LocalMgr = Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager;
        m_keyChecker = Singlton.getInstance("NvKeyChecker") as NvKeyChecker;
    }

    /// <summary>
    /// Requests the raid boss UI scene and records its name as pending; OnLoadedScene clears it.
    /// </summary>
    public void LoadUIScene()
    {
        SceneManager tmpmgr = Singlton.getInstance("SceneManager") as SceneManager;
        tmpmgr.AddScene("Scene_UI_RaidBoss", OnLoadedScene, false);
        m_levelAdded.Add("Scene_UI_RaidBoss");
    }

    public bool IsLoadUIOK()
    {
        return m_IsLoadUISceneOver;
    }

    /// <summary>
    /// Removes the finished scene; the flag turns true only when no pending names remain.
    /// </summary>
    private void OnLoadedScene(string str)
    {
        m_levelAdded.Remove(str);
        if (m_levelAdded.Count <= 0)
        {
            m_IsLoadUISceneOver = true;
        }
    }

    /// <summary>
    /// Needs the UI scene loaded, since it looks up RaidBossUIRoot to get the dialog manager. The
    /// area dialog is created on the first call and only reopened on later calls.
    /// </summary>
    public void InitUIForRaid()
    {
        GameObject tmpobj = GameObject.Find("RaidBossUIRoot");
        m_DialogMgr = tmpobj.GetComponent(typeof(NvUIDialogManager)) as NvUIDialogManager;
        m_gameUIManager = Singlton.getInstance("NvGameUIManager") as NvGameUIManager;
        SetLinkScale();

        SetPauseLinsten();

        //m_RaidAreaDlg为空才new
        if (m_RaidAreaDlg == null)
        {
            m_DialogMgr.CreateDialog("RaidArea", delegate(NvUIDialogBase dlg)
             {
                 m_RaidAreaDlg = dlg as NvUIRaidAreaDlg;
                 m_DialogMgr.OpenDialog("RaidArea", 0, null);
             }
             );
        }
        else
        {
            m_DialogMgr.OpenDialog("RaidArea", 0, null);
        }
    }

    private void SetLinkScale()
    {
        m_gameUIManager.setGameUILayoutCameraLinkScale(new UnityEngine.Vector3(1.0f, 1.0f, 1.0f));
    }
    /// <summary>
    /// Removing before adding keeps one subscription however often InitUIForRaid runs, so the
    /// handler fires once per resume.
    /// </summary>
    private void SetPauseLinsten()
    {
        m_keyChecker.eventOnResume -= PauseCallBack;
        m_keyChecker.eventOnResume += PauseCallBack;
    }
    private void ResetPauseLinsten()
    {
        m_keyChecker.eventOnResume -= PauseCallBack;
    }
    /// <summary>
    /// Reapplies the unit layout camera scale each time the app resumes.
    /// </summary>
    private void PauseCallBack(System.Object sender, System.EventArgs e)
    {
        SetLinkScale();
    }

    /// <summary>
    /// Only unsubscribes callback from the cached dialog of that type; the dialog stays cached, and
    /// an uncached type is ignored.
    /// </summary>
    public void RemoveRewardUICallback(int rewardtype, NvRaidRewardBase.DelegateOnOver callback)
    {
        String nammetmp = "RaidReward_" + rewardtype;
        NvRaidRewardBase tmpdlg = null;
        if (m_RaidRewardDlgList.ContainsKey(rewardtype))
        {
            tmpdlg = m_RaidRewardDlgList[rewardtype];
            //只移除回调列表了解绑定
            tmpdlg.m_EvtOnOver -= callback;
        }

    }
    /// <summary>
    /// Dialogs are named RaidReward_ plus the type, so type 3 opens RaidReward_3. A cached dialog
    /// is set up at once; otherwise it is created first and set up in the creation callback.
    /// </summary>
    public void OpenRewardUI(int rewardtype, System.Object arg, NvRaidRewardBase.DelegateOnOver callback, NvUIDialogManager.CreateDialogCallBack creatover)
    {
        String nammetmp = "RaidReward_" + rewardtype;
        NvRaidRewardBase tmpdlg = null;
        if (m_RaidRewardDlgList.ContainsKey(rewardtype))
        {
            tmpdlg = m_RaidRewardDlgList[rewardtype];
            waitforcreaterewardui(rewardtype, tmpdlg, arg, nammetmp, callback, creatover);
        }
        else
        {

            m_DialogMgr.CreateDialog(nammetmp,
               delegate(NvUIDialogBase dlg)
               {
                   Utility.DebugLogError("===>>>CreateDialog dlg: " + dlg, null, false);
                   tmpdlg = dlg as NvRaidRewardBase;
                   waitforcreaterewardui(rewardtype, tmpdlg, arg, nammetmp, callback, creatover);
               }
               );
        }

    }

    /// <summary>
    /// Gives the dialog arg and the model's current trigger-raid-boss message, opens it, then
    /// removes and re-adds callback so it is attached once, and caches the dialog under its type.
    /// creatover, if given, receives the dialog last.
    /// </summary>
    private void waitforcreaterewardui(int rewardtype, NvRaidRewardBase tmpdlg, System.Object arg, String nammetmp, NvRaidRewardBase.DelegateOnOver callback, NvUIDialogManager.CreateDialogCallBack creatover)
    {
        tmpdlg.SetValue(arg);
        tmpdlg.SetMsg(m_RaidBossModel.GetMsg(NetworkUtils.ENetworkCmd.eNC_MSG_TRIG_RAID_BOSS) as MsgTrigRaidBoss);
        m_DialogMgr.OpenDialog(nammetmp, 0, null);

        if (tmpdlg != null)
        {
            tmpdlg.m_EvtOnOver -= callback;
            tmpdlg.m_EvtOnOver += callback;
            m_RaidRewardDlgList[rewardtype] = tmpdlg;
        }
        else
        {
            Utility.DebugLogError("Check it! Open RaidCommonReward false!!! nammetmp: " + nammetmp, null, false);
        }
        if (creatover != null)
        {
            creatover(tmpdlg);
        }
    }

    public NvUIRaidBossListDlg GetBossList()
    {
        return m_RaidBossListDlg;
    }

    public NvRaidBossUnionRank GetUnionRankList()
    {
        return m_UnionRankDlg;
    }
    /// <summary>
    /// Creates the rank dialog on first use and hands it to callback without opening it; later
    /// calls pass the cached instance at once.
    /// </summary>
    public void CreateUnionRanklist(NvUIDialogManager.CreateDialogCallBack callback)
    {
        if (m_UnionRankDlg == null)
        {
            m_DialogMgr.CreateDialog("UnionRankList", delegate(NvUIDialogBase dlg)
            {
                m_UnionRankDlg = dlg as NvRaidBossUnionRank;
                if (callback != null)
                {
                    callback(m_UnionRankDlg);
                }
            }
             );
        }
        else
        {
            if (callback != null)
            {
                callback(m_UnionRankDlg);
            }
        }
    }


    /// <summary>
    /// Like the create form, but also opens the dialog; callback goes to OpenDialog instead of
    /// being called here.
    /// </summary>
    public void OpenUnionRankList(NvUIDialogManager.CreateDialogCallBack callback)
    {
        if (m_UnionRankDlg == null)
        {
            m_DialogMgr.CreateDialog("UnionRankList", delegate(NvUIDialogBase dlg)
            {
                m_UnionRankDlg = dlg as NvRaidBossUnionRank;
                m_DialogMgr.OpenDialog("UnionRankList", 0, callback);
            }
             );
        }
        else
        {
            m_DialogMgr.OpenDialog("UnionRankList", 0, callback);
        }
    }

    /// <summary>
    /// Same create-or-reuse pattern as the rank list, for the boss list dialog.
    /// </summary>
    public void CreateBosslist(NvUIDialogManager.CreateDialogCallBack callback)
    {
        if (m_RaidBossListDlg == null)
        {
            m_DialogMgr.CreateDialog("RaidBossList", delegate(NvUIDialogBase dlg)
            {
                m_RaidBossListDlg = dlg as NvUIRaidBossListDlg;
                if (callback != null)
                {
                    callback(m_RaidBossListDlg);
                }
            }
             );
        }
        else
        {
            if (callback != null)
            {
                callback(m_RaidBossListDlg);
            }
        }
    }


    public void OpenBossList(NvUIDialogManager.CreateDialogCallBack callback)
    {
        if (m_RaidBossListDlg == null)
        {
            m_DialogMgr.CreateDialog("RaidBossList", delegate(NvUIDialogBase dlg)
            {
                m_RaidBossListDlg = dlg as NvUIRaidBossListDlg;
                m_DialogMgr.OpenDialog("RaidBossList", 0, callback);
            }
             );
        }
        else
        {
            m_DialogMgr.OpenDialog("RaidBossList", 0, callback);
        }
    }

    public void CreateBossDetail(NvUIDialogManager.CreateDialogCallBack callback)
    {
        if (m_RaidBossDetailDlg == null)
        {
            m_DialogMgr.CreateDialog("RaidBossDetail", delegate(NvUIDialogBase dlg)
            {
                m_RaidBossDetailDlg = dlg as NvUIRaidBossDetailDlg;
                if (callback != null)
                {
                    callback(m_RaidBossDetailDlg);
                }
            });
        }
        else if (callback != null)
        {
            callback(m_RaidBossDetailDlg);
        }
    }

    public NvUIRaidBossDetailDlg GetBossDetail()
    {
        return m_RaidBossDetailDlg;
    }
    /// <summary>
    /// Creates the detail dialog if needed, then opens it with no callback.
    /// </summary>
    public void OpenBossDetail()
    {

        if (m_RaidBossDetailDlg == null)
        {
            m_DialogMgr.CreateDialog("RaidBossDetail", delegate(NvUIDialogBase dlg)
            {
                m_RaidBossDetailDlg = dlg as NvUIRaidBossDetailDlg;
                m_DialogMgr.OpenDialog("RaidBossDetail", 0, null);
            }
             );
        }
        else
        {
            m_DialogMgr.OpenDialog("RaidBossDetail", 0, null);
        }
    }

    /// <summary>
    /// Restores the layout camera scale and drops the resume handler added by InitUIForRaid.
    /// </summary>
    public void OnDestroy()
    {
        if (m_gameUIManager != null)
        {
            m_gameUIManager.resetGameUILayoutCameraLinkScale();
        }
        ResetPauseLinsten();
    }

    /// <summary>
    /// Moves a server expiry onto the device clock by adding the gap between expiry and server time
    /// to the local now. Example: an expiry 600 s after the server time gives a result 10 minutes
    /// from now, however far the device clock is from the server's.
    /// </summary>
    public DateTime GetRealExpireTime(int _expiredate, int _systemtime)
    {
        DateTime zerotime = Utility.ConvertFromUnixTimestamp(_expiredate).ToLocalTime();
        DateTime servicetime = Utility.ConvertFromUnixTimestamp(_systemtime).ToLocalTime();
        DateTime localtime = DateTime.Now.ToLocalTime();

        TimeSpan deltatime = zerotime - servicetime;

        DateTime curtime = localtime.AddSeconds(deltatime.TotalSeconds);
        return curtime;
    }

    /// <summary>
    /// Starts with the localized remaining-time label, followed by a newline or a colon.
    /// </summary>
    public String GetTimeText(DateTime _expiredate, bool ismultLine = false)
    {
        String str = String.Empty;

        DateTime localtime = DateTime.Now.ToLocalTime();
        TimeSpan deltatime = _expiredate - localtime;

        str = m_LocalMgr.GetValue("RaidBossRemainTime");

        if (ismultLine)
        {
            str += "\n";
        }
        else
        {
            str += ":";
        }

        // Picks one case from the TimeSpan parts: any whole day shows the more-than-a-day text,
        // under a minute left shows the less-than-a-minute text, and zero or negative shows time
        // over. Example: 2 h 5 min gives hour and minute texts, while exactly 1 h gives only the
        // hour part because minutes are 0.
        if (deltatime.Days > 0)
        {
            str += m_LocalMgr.GetValue("RaidBossTimeMoreThanOneDay");
        }
        else if (deltatime.Days <= 0 && deltatime.Hours <= 0 && deltatime.Minutes <= 0 && deltatime.Seconds > 0)
        {
            str += m_LocalMgr.GetValue("RaidBossTimeLessThanOneMin");
        }
        else if (deltatime.Days <= 0 && deltatime.Hours <= 0 && deltatime.Minutes <= 0 && deltatime.Seconds <= 0)
        {
            str += m_LocalMgr.GetValue("RaidBossBossTimeOver");
        }
        else
        {
            if (deltatime.Hours > 0)
            {
                str += deltatime.Hours + m_LocalMgr.GetValue("RaidBossTimeHour");
            }
            if (deltatime.Minutes > 0)
            {
                str += deltatime.Minutes + m_LocalMgr.GetValue("RaidBossTimeMin");
            }

        }

        return str;
    }

    /// <summary>
    /// Drops a reward dialog flagged to be destroyed on close from the cache, so the next
    /// OpenRewardUI of that type creates a new one. The loop stops right after Remove, since
    /// changing the dictionary during enumeration would break the enumerator.
    /// </summary>
    public void OnPlayUIOver(NvRaidRewardBase basereward)
    {
        if (basereward.m_destroyOnClose)
        {
            foreach (KeyValuePair<int, NvRaidRewardBase> kv in m_RaidRewardDlgList)
            {
                if (kv.Value == basereward)
                {
                    m_RaidRewardDlgList.Remove(kv.Key);
                    break;
                }
            }

        }
    }
}
