using System.Collections.Generic;
using UnityEngine;
using NetworkUtils;

/// <summary>
/// The reward dialog in Scene_RewardGet, opened by NvRewardGetListener: it asks for the pending
/// rewards, shows one RewardFrame each, fetches the one tapped and shows what it gave.
/// </summary>
public class NvRewardGetDlg : NvUIBase
{
    public GameObject mPanel;
    public UIGrid mGrid;
    public UnityEngine.Object mFramePrefab;

    // What the last fetched reward gave; each hides itself at zero.
    public CommonRewardItem m_GoldReward = new CommonRewardItem();
    public CommonRewardItem m_MCoinReward = new CommonRewardItem();
    public RewardShowItem m_ItemReward = new RewardShowItem();

    private bool mIsOpened = false;
    public bool IsOpened { get { return mIsOpened; } }

    private FrameStyle mFrameStyle = FrameStyle.STYLE_NORMAL;
    private List<RewardFrame> mFrames = new List<RewardFrame>();
    private bool mFetching = false;

    /// <summary>
    /// Shows the dialog, its frames laid out in the given FrameStyle, and asks for the rewards.
    /// </summary>
    public void Open(int style)
    {
        mFrameStyle = (FrameStyle)style;
        mIsOpened = true;
        (Singlton.getInstance("NvSoundController") as NvSoundController).PlaySe("se_enter");

        mPanel.SetActiveRecursively(true);
        ShowGot(null);

        _lock(true);
        NvNetworkHandler.getInstance().postCommand((uint)ENetworkCmd.eNC_MSG_GET_REWARD_LIST, OnRewardList, OnFailed);
    }

    /// <summary>
    /// The close button's target: hides the dialog and tells the listener.
    /// </summary>
    public void Close()
    {
        (Singlton.getInstance("NvSoundController") as NvSoundController).PlaySe("se_quit");
        mIsOpened = false;
        mPanel.SetActiveRecursively(false);
        (Singlton.getInstance("NvRewardGetListener") as NvRewardGetListener).OnCallRewardDlgClose();
    }

    private void OnRewardList(uint msgId, object obj, object userObj)
    {
        _lock(false);
        MsgRewardList msg = obj as MsgRewardList;
        if (msg == null || !msg.isSuccess)
        {
            Utility.DebugLogError("NvRewardGetDlg: reward list refused: " + (msg != null ? msg.error : "no reply"));
            return;
        }

        foreach (RewardFrame old in mFrames)
        {
            Destroy(old.gameObject);
        }
        mFrames.Clear();

        foreach (MsgRewardList.RewardEntry entry in msg.reward_list)
        {
            RewardData data = new RewardData();
            data.mRewardID = entry.id;
            data.mRewardTitleTest = entry.title;
            data.mIconName = entry.icon;
            data.mStartTime = entry.start_time;
            data.mRemainTimeNumber = entry.remain_time;
            data.mEnableFetch = entry.enable_fetch == 1;
            AddFrame(data);
        }
        mGrid.repositionNow = true;
    }

    private void AddFrame(RewardData data)
    {
        GameObject obj = Utility.Instantiate(mFramePrefab) as GameObject;
        obj.name = "reward_" + data.mRewardID;
        obj.transform.parent = mGrid.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;

        RewardFrame frame = obj.GetComponent<RewardFrame>();
        frame.Style = mFrameStyle;
        frame.SetRewardData(data, RewardStyle.STYLE_REWARD);
        // A tap on the entry or on its Get button (only while that is enabled) fetches it.
        frame.mFrameClickHandle = OnFrameClick;
        frame.mBtnGet.eventOnClick += delegate(object sender, object context) { OnFrameClick(frame); };
        mFrames.Add(frame);
    }

    private void OnFrameClick(RewardFrame frame)
    {
        if (!frame.IsValid || mFetching)
            return;

        mFetching = true;
        _lock(true);
        NetworkArgument arg = NvNetworkHandler.getInstance().queryNetworkArgument((uint)ENetworkCmd.eNC_MSG_USE_REWARD);
        arg.modifyField("reward_id", frame.mData.mRewardID.ToString());
        arg.userObj = frame;
        NvNetworkHandler.getInstance().postCommand((uint)ENetworkCmd.eNC_MSG_USE_REWARD, arg, OnRewardUsed, OnFailed);
    }

    /// <summary>
    /// The reward is the player's now: the player takes the new data, the amounts show and the
    /// entry leaves the list.
    /// </summary>
    private void OnRewardUsed(uint msgId, object obj, object userObj)
    {
        _lock(false);
        mFetching = false;
        MsgUseReward msg = obj as MsgUseReward;
        if (msg == null || !msg.isSuccess)
        {
            Utility.DebugLogError("NvRewardGetDlg: fetch refused: " + (msg != null ? msg.error : "no reply"));
            return;
        }

        NvPlayerManager.getInstance().CurrentPlayer.SetBaseData(msg.owner);
        ShowGot(msg);

        RewardFrame frame = userObj as RewardFrame;
        mFrames.Remove(frame);
        Destroy(frame.gameObject);
        mGrid.repositionNow = true;
    }

    private void OnFailed(uint msgId, string errMessage, object userObj)
    {
        _lock(false);
        mFetching = false;
        Utility.DebugLogError("NvRewardGetDlg: command " + msgId + " failed: " + errMessage);
    }

    private void ShowGot(MsgUseReward msg)
    {
        m_GoldReward.SetNum(msg != null ? msg.gold : 0);
        m_GoldReward.Apply();
        m_MCoinReward.SetNum(msg != null ? msg.mcoin : 0);
        m_MCoinReward.Apply();

        m_ItemReward.num = msg != null ? msg.item_num : 0;
        if (m_ItemReward.num != 0)
        {
            m_ItemReward.name = msg.GetDictName(msg.item_id);
            m_ItemReward.m_ShowItemRes = msg.GetCommRes(msg.item_id.ToString(), "0").res_filename;
        }
        m_ItemReward.Apply();
    }

    /// <summary>
    /// Shows the loading indicator and the input baffle while a request is pending.
    /// </summary>
    private void _lock(bool flag)
    {
        NvCommonUIManager nvCommonUIManager = Singlton.getInstance("NvCommonUIManager") as NvCommonUIManager;
        nvCommonUIManager.ShowLoadingIndicator(flag);
        nvCommonUIManager.EnableBaffle(flag);
    }
}
