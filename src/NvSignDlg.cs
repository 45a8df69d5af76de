/*
 * Runs a weekly sign-in dialog as a per-frame state machine. Public entry points (Open, Sign,
 * Resign_immed, GetGift, GetGiftWeek) set mState to a Will* step and store the step to resume in
 * mStateRestore. Update then posts the matching network command, raises the loading lock and
 * waits. Callbacks release the lock and fall back to Opened on failure. On success they move to
 * WillGetData, so each completed action ends by refetching the sign data. _process_signdata fills
 * mSignData, creates the seven bonus items and jumps to mStateRestore. _update_ui pushes mSignData
 * into the items, day markers, buttons and labels, and a newly signed day's marker appears only
 * after a separate effect scene finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NvSignDlg : NvUIBase
{
    /// <summary>
    /// Client copy of the server's sign state. daily_sign has one slot per weekday (0 is Monday, 6
    /// is Sunday, as _process_signdata maps them), can_func is indexed by NvSignDlgBtn, and
    /// gift_name_dest holds the reward for cumulative count n at index n-1.
    /// </summary>
    public class SignData
    {
        public bool[] daily_sign = new bool[7];
        public int accu_sign;
        public int accu_sign_week;
        public int gift_count;
        /// <summary>
        /// Sized 4 to match NvSignDlgBtn.eBtnMax, because _update_ui copies it into mBtn by index.
        /// </summary>
        public bool[] can_func = new bool[4];
        public int resign_coin;
        /// <summary>
        /// Filled by _process_signgift and shown by the type-1 confirmation after a gift is
        /// fetched.
        /// </summary>
        public string confirm_gift_name = null;
        public int confirm_gift_num = 0;
        public string help = null;
        public DictItem[] gift_name_dest = new DictItem[7];
    }

    /// <summary>
    /// Indexes both mBtn and SignData.can_func. eBtnMax is the count (4), so adding a value means
    /// growing both arrays.
    /// </summary>
    public enum NvSignDlgBtn
    {
        eSign,
        eResign,
        eGetGift,
		eGetGiftWeek,
        eBtnMax
    }

    /// <summary>
    /// Update advances WillOpen, WillClose, Opening, Closing and WillPlaySignEffect with mState +
    /// 1. Each of those must therefore be declared directly before its next step.
    /// </summary>
    public enum NvSignDlgState
    {
        Null = 0,

        WillGetData,
        WaitData,

        WillOpen,
        Opening,
        Opened,
            
        WillClose,
        Closing,
        Closed,

        WillSign,
        WaitSign,
        Signed,

        WillResign,
        WaitResign,
        Resigned,

        WillGift,
		WillGiftWeek,
        WaitGift,
        GiftGeted,

		WillPlaySignEffect,
		WaitSignEffect,
		SignEffectPlayed,
    }

    public  Animation       mAnim               = null;
    /// <summary>
    /// Starts as Closed so that the first Open() call is accepted.
    /// </summary>
    private NvSignDlgState  mState              = NvSignDlgState.Closed;

    /// <summary>
    /// One marker per weekday. A marker is enabled when that day is signed.
    /// </summary>
    public UISprite[] mDart = new UISprite[7];
    public UIButton[] mBtn = new UIButton[(int)NvSignDlgBtn.eBtnMax];

    public UILabel mLblSign;
	public UILabel mLabSignWeek;
    public UILabel mLblHelp;
    public GameObject mConfirm;

    private NvSignListener  mSignListener;
    /// <summary>
    /// The state entered once _process_signdata succeeds, so a data refresh can end as an open, a
    /// sign, a resign or a gift result.
    /// </summary>
    private NvSignDlgState  mStateRestore       = NvSignDlgState.Null;

    /// <summary>
    /// -100 (set by Open) means no effect tracking. -1 (set by Sign and Resign_immed) means the
    /// next _update_ui picks the first newly signed day. 0..6 is the day whose marker is held back
    /// until the effect ends.
    /// </summary>
    private int             mEffDart            = -100;

    public SignData         mSignData           = new SignData();

    /// <summary>
    /// Cache of instantiated bonus tiles, looked up by object name rather than by index.
    /// </summary>
    private List<GameObject> m_SignBonusList    = new List<GameObject>();
    public GameObject       m_GridBonus         = null;
    public UnityEngine.Object m_SignBonusObj    = null;

    private NvItemUseMessage mItemUseMsg        = null;
    public UnityEngine.Object mItemUseMsgPrefab = null;
    NvCommonUIManager mCommonUIManager          = null;

    #region *** 创建物品使用信息(防止弱联网情况下获取不到物品使用信息的突发状况)
    /// <summary>
    /// Returns the cached tile named after id padded to three digits (id 4 gives
    /// sign_bonus_item_004), or instantiates one under the grid. A repeated id reuses the existing
    /// object instead of adding another.
    /// </summary>
    private GameObject CreateBonusItemObj(int id)
    {
        string objname = "sign_bonus_item_" + string.Format("{0:D3}", id);

        foreach (GameObject existObj in m_SignBonusList)
        {
            if (existObj.name == objname)
            {
                return existObj;
            }
        }

        GameObject new_item = Utility.Instantiate(m_SignBonusObj) as GameObject;
        if (new_item == null)
        {
            Utility.DebugLogError("SignDlg: CreateBonusItemObj Error!");
            return null;
        }

        new_item.transform.parent = m_GridBonus.transform;
        new_item.transform.rotation = Quaternion.identity;
        new_item.transform.localScale = Vector3.one;
        new_item.name = objname;
        //修改parent后应当重置postion， 避免继续循环计算
        new_item.transform.localPosition = Vector3.zero;

        // Removes any UIPanel carried by the prefab instance so the tile is not a separate NGUI
        // panel inside the grid.
        if (new_item.GetComponent<UIPanel>() != null)
        {
            Object.Destroy(new_item.GetComponent<UIPanel>());
        }

        m_SignBonusList.Add(new_item);

        return new_item;
    }

    /// <summary>
    /// Lookup only, with no creation. It returns null until _add_item has built the tile, which
    /// _update_ui tolerates by skipping that index.
    /// </summary>
    private GameObject GetBonusItemObj(int id)
    {
        string objname = "sign_bonus_item_" + string.Format("{0:D3}", id);

        foreach (GameObject existObj in m_SignBonusList)
        {
            if (existObj.name == objname)
            {
                return existObj;
            }
        }

        return null;
    }

    /// <summary>
    /// Hides every cached tile through its own state setter.
    /// </summary>
    private void ResetAllBonusItemObj()
    {
        foreach (GameObject existObj in m_SignBonusList)
        {
            SignBonusItem item = existObj.GetComponent<SignBonusItem>();
            item.SetBonusItemState(SIGN_BONUS_ITEM_STATE.E_HIDE);
        }
    }

    /// <summary>
    /// Shows the clicked reward's description in the shared item-use popup. It depends on
    /// mItemUseMsg, which is assigned only when the asynchronous instantiation in
    /// CreateItemUseMessage completes.
    /// </summary>
    public void OnBonusItemClick(SignBonusInfo info)
    {
        Utility.DebugLog("OnBonusItemClick: " + info.accumulate_count);
        NvItemInfo itemInf  = new NvItemInfo();

        itemInf.itemName    = info.gift_description;
        itemInf.iconName    = "libao";
        itemInf.itemPrice   = 0;
        itemInf.itemMaxNum  = -100;

        mItemUseMsg.Play(itemInf);
    }

    private void SortGrid()
    {
        // Reposition lays out the grid's children, so it runs after tiles are created or changed.
        UIGrid tGrid = m_GridBonus.GetComponent<UIGrid>();
        tGrid.Reposition();
    }

    /// <summary>
    /// The popup is instantiated asynchronously. The callback parents it under the common UI
    /// manager's system camera, registers atlas unloading under the prefab name, wires OK to hide
    /// it and starts it hidden.
    /// </summary>
    private void CreateItemUseMessage()
    {
        Utility.InstantiateAsyn(mItemUseMsgPrefab, delegate(UnityEngine.Object realobj)
        {
            GameObject itemUseMsg = realobj as GameObject;
            itemUseMsg.name = mItemUseMsgPrefab.name;
            if (itemUseMsg.GetComponent<UIPanel>() != null)
            {
                UnityEngine.Object.Destroy(itemUseMsg.GetComponent<UIPanel>());
            }

            NvGlobalFunc.AddAtlasTexture(mItemUseMsgPrefab.name);

            NvAtlasUnLoader tmpLoader = itemUseMsg.GetComponent<NvAtlasUnLoader>();
            if (tmpLoader == null)
            {
                tmpLoader = itemUseMsg.AddComponent<NvAtlasUnLoader>();
            }
            tmpLoader.m_RecorderName = mItemUseMsgPrefab.name;

            mCommonUIManager = Singlton.getInstance("NvCommonUIManager") as NvCommonUIManager;

            itemUseMsg.transform.parent = mCommonUIManager.SystemUICameraTransform;
            mItemUseMsg = itemUseMsg.GetComponent<NvItemUseMessage>();
            mItemUseMsg.init(mCommonUIManager);

            mItemUseMsg.mBtnOk.eventOnClick += OnItemUseOk;
            mItemUseMsg.setVisible(false);
        });
    }

    private void OnItemUseOk(object sender, object context)
    {
        mItemUseMsg.setVisible(false);
    }

    /// <summary>
    /// Type 0 is the resign confirmation (from Resign) and type 1 the gift result (from the
    /// GiftGeted step). Resign_immed is handed over as the callback that actually starts the
    /// resign, together with the cost and the last fetched gift name and count.
    /// </summary>
    private void OpenConfirm(int type)
    {
        if (mConfirm != null)
        {
            mConfirm.GetComponent<SignConfirm>().Open(type, mSignData.resign_coin, Resign_immed, mSignData.confirm_gift_name, mSignData.confirm_gift_num);
        }
    }

    #endregion
    

    #region *** 进入/离开场景
    /// <summary>
    /// Loads fallback prefabs from Resources when none were assigned, and starts popup creation.
    /// Null gift slots are filled so later .name writes do not throw.
    /// </summary>
    protected override void AwakeImpl()
    {
        base.AwakeImpl();

        mSignListener = Singlton.getInstance("NvSignListener") as NvSignListener;

        if (m_SignBonusObj == null)
        {
            m_SignBonusObj = NvGlobalFunc.ResourceLoad("UI Prefabs/Prefabs/Dialogs/Sign/Sign_BonusItem");
        }

        if (mItemUseMsgPrefab == null)
        {
            mItemUseMsgPrefab = NvGlobalFunc.ResourceLoad("UI Prefabs/Prefabs/Dialogs/ItemUI/ItemUseMessage");
        }
        CreateItemUseMessage();

        for (int i = 0; i < 7; i++)
        {
            if (mSignData.gift_name_dest[i] == null)
            {
                mSignData.gift_name_dest[i] = new DictItem();
            }
        }
    }

    #endregion

    #region *** Unity的一些自有CallBack
    /// <summary>
    /// Keeps the animated body hidden until the WillOpen step re-shows the widgets.
    /// </summary>
    void Start()
    {
        mAnim.gameObject.SetActiveRecursively(false);
    }
    /// <summary>
    /// Each Will* request step runs once: it posts the command, locks input and moves to the
    /// matching Wait* state. Wait* states do nothing until a network callback changes mState.
    /// </summary>
    void Update()
    {
        switch (mState)
        {
            case NvSignDlgState.WillGetData:
                _request_sign_data();
                _lock(true);
                mState = NvSignDlgState.WaitData;
                break;

            case NvSignDlgState.WillSign:
                _request_sign_daily();
                _lock(true);
                mState = NvSignDlgState.WaitSign;
                break;

            case NvSignDlgState.WillResign:
                _request_resign();
                _lock(true);
                mState = NvSignDlgState.WaitResign;
                break;

            case NvSignDlgState.WillGift:
                _request_get_gift();
                _lock(true);
                mState = NvSignDlgState.WaitGift;
                break;
            // The weekly gift reuses WaitGift and the same result callbacks as the normal gift.
            case NvSignDlgState.WillGiftWeek:
                _request_get_gift_week();
                _lock(true);
                mState = NvSignDlgState.WaitGift;
                break;

            case NvSignDlgState.WaitData:
            case NvSignDlgState.WaitSign:
            case NvSignDlgState.WaitResign:
            case NvSignDlgState.WaitGift:
                break;

            // Opening refreshes every widget and the UI before the clip starts. Without mAnim both
            // steps stay where they are.
            case NvSignDlgState.WillOpen:
            case NvSignDlgState.WillClose:
                if (mAnim != null)
                {
                    string anim = (mState == NvSignDlgState.WillOpen) ? "common_in" : "common_out";
                    if (mState == NvSignDlgState.WillOpen)
                    {
                        Utility.enumWidgets(transform, _setSignVisibleCallback, true);
                        _update_ui();
                    }
                    mAnim.Play(anim);
                    mState = (NvSignDlgState)(mState + 1);
                }
                break;
            // Polls until the clip stops. Closing then hides the body, notifies the listener and
            // destroys the whole scene root. Opening schedules a delayed GC.
            case NvSignDlgState.Opening:
            case NvSignDlgState.Closing:
                if (mAnim != null)
                {
                    string anim = (mState == NvSignDlgState.Opening) ? "common_in" : "common_out";
                    if (!mAnim.IsPlaying(anim))
                    {
                        if (mState == NvSignDlgState.Closing)
                        {
                            mAnim.gameObject.SetActiveRecursively(false);
                            mSignListener.Close();

                            Destroy(gameObject.transform.root.gameObject);
                        }
                        else
                        {
                            StartCoroutine(WaitForGC());
                        }
                        // Opening becomes Opened and Closing becomes Closed. The listener polls
                        // for both.
                        mState = (NvSignDlgState)(mState + 1);
                    }
                }
                break;

            // The refetched data is displayed before the gift-result confirmation opens.
            case NvSignDlgState.GiftGeted:
                _update_ui();
                mState = NvSignDlgState.Opened;
                OpenConfirm(1);
                break;

            // _update_ui puts the newly signed day into mEffDart when it was -1. A value of 0..6
            // leads to the effect, while -1 (no new day found) goes straight to Opened.
            case NvSignDlgState.Signed:
            case NvSignDlgState.Resigned:
                _update_ui();
                if (mEffDart >= 0)
                {
                    mState = NvSignDlgState.WillPlaySignEffect;
                }
                else
                {
                    mState = NvSignDlgState.Opened;
                }
                break;
            case NvSignDlgState.WillPlaySignEffect:
                _signAni();
                // Moves to WaitSignEffect, which is left only when _OnSignAniFinish fires.
                mState = (NvSignDlgState)(mState + 1);
                break;
            case NvSignDlgState.WaitSignEffect:
                break;
            case NvSignDlgState.SignEffectPlayed:
                // Reveals the marker that _update_ui held back, then resets mEffDart to -1.
                if ((mEffDart >= 0) && (mEffDart <= 6))
                {
                    mDart[mEffDart].enabled = true;
                    mEffDart = -1;
                }
                mState = NvSignDlgState.Opened;
                break;
        }
    }

    /// <summary>
    /// Waits 0.2 seconds after the open animation before asking for a collection.
    /// </summary>
    private IEnumerator WaitForGC()
    {
        yield return new WaitForSeconds(0.2f);
        NvGlobalFunc.TryToGC();
    }
    #endregion

    #region *** 供外部调用功能接口
    /// <summary>
    /// Accepted only from Closed. It queues a data fetch with WillOpen as the follow-up, so the
    /// dialog appears after the data arrives. mEffDart -100 makes the first refresh set every
    /// marker directly, with no effect.
    /// </summary>
    public void Open()
    {
        if (mState == NvSignDlgState.Closed)
        {
            NvSoundController nvSoundController = Singlton.getInstance("NvSoundController") as NvSoundController;
            nvSoundController.PlaySe("se_enter");
            mState = NvSignDlgState.WillGetData;
            mStateRestore = NvSignDlgState.WillOpen;
            mEffDart = -100;
        }
    }

    /// <summary>
    /// Only plays the sound and asks the listener to close. The listener then calls Close2 to start
    /// the closing animation.
    /// </summary>
    public void Close()
    {
        NvSoundController nvSoundController = Singlton.getInstance("NvSoundController") as NvSoundController;
        nvSoundController.PlaySe("se_quit");

        NvSignListener lst = Singlton.getInstance("NvSignListener") as NvSignListener;
        lst.Close();
    }

    /// <summary>
    /// Starts closing only from Opened. A false return lets the listener go back to Idle.
    /// </summary>
    public bool Close2()
    {
        if (mState == NvSignDlgState.Opened)
        {
            mState = NvSignDlgState.WillClose;
            return true;
        }
        return false;
    }

    public bool isOpened()
    {
        return mState == NvSignDlgState.Opened;
    }

    public bool isClosed()
    {
        return mState == NvSignDlgState.Closed;
    }

    /// <summary>
    /// The button's enabled flag comes from can_func in _update_ui. Resign opens a confirmation
    /// rather than requesting directly.
    /// </summary>
    public void Resign()
    {
        if (mBtn[(int)NvSignDlgBtn.eResign].enabled)
        {
            OpenConfirm(0);
        }
    }

    /// <summary>
    /// Both gift entry points resume at GiftGeted, which shows the fetched gift after the refetch.
    /// </summary>
    public void GetGift()
    {
        if (mBtn[(int)NvSignDlgBtn.eGetGift].enabled)
        {
            mState = NvSignDlgState.WillGift;
            mStateRestore = NvSignDlgState.GiftGeted;
        }
    }

	public void GetGiftWeek()
	{
		if (mBtn[(int)NvSignDlgBtn.eGetGiftWeek].enabled)
		{
			mState = NvSignDlgState.WillGiftWeek;
			mStateRestore = NvSignDlgState.GiftGeted;
		}
	}

    /// <summary>
    /// mEffDart -1 arms detection of the newly signed day on the next refresh.
    /// </summary>
    public void Sign()
    {
        if (mBtn[(int)NvSignDlgBtn.eSign].enabled)
        {
            mState = NvSignDlgState.WillSign;
            mStateRestore = NvSignDlgState.Signed;
            mEffDart = -1;
        }
    }

    /// <summary>
    /// Called by the resign confirmation. It repeats the button check before queuing the request.
    /// </summary>
    public void Resign_immed()
    {
        if (mBtn[(int)NvSignDlgBtn.eResign].enabled)
        {
            mState = NvSignDlgState.WillResign;
            mStateRestore = NvSignDlgState.Resigned;
            mEffDart = -1;
        }
    }
    #endregion

    #region *** 消息响应函数    
    /// <summary>
    /// Each request passes its own OK and failed callbacks. The weekly gift reuses the normal
    /// gift's callbacks.
    /// </summary>
    private void _request_sign_data()
    {
        NvNetworkHandler.getInstance().postCommand((uint)NetworkUtils.ENetworkCmd.eNC_MSG_SIGNDATA, _on_signdata_OK, _on_signdata_Failed);
    }

    private void _request_sign_daily()
    {
        NvNetworkHandler.getInstance().postCommand((uint)NetworkUtils.ENetworkCmd.eNC_MSG_SIGNDAILY, _on_signdaily_OK, _on_signdaily_Failed);
    }

    private void _request_resign()
    {
        NvNetworkHandler.getInstance().postCommand((uint)NetworkUtils.ENetworkCmd.eNC_MSG_SIGNAGAIN, _on_signagain_OK, _on_signagain_Failed);
    }

    private void _request_get_gift()
    {
        NvNetworkHandler.getInstance().postCommand((uint)NetworkUtils.ENetworkCmd.eNC_MSG_SIGNGIFT, _on_signgift_OK, _on_signgift_Failed);
    }

	private void _request_get_gift_week()
	{
		NvNetworkHandler.getInstance().postCommand((uint)NetworkUtils.ENetworkCmd.eNC_MSG_SIGNGIFTWEEK, _on_signgift_OK, _on_signgift_Failed);
	}

    /// <summary>
    /// A null or unsuccessful reply returns to Opened. The msgId switch handles only the data
    /// command and only logs others.
    /// </summary>
    private void _on_signdata_OK(uint msgId, System.Object obj, System.Object userObj)
    {
        _lock(false);
        MsgBase msgReturn = obj as MsgBase;
        if (obj== null || !msgReturn.isSuccess)
        {
            mState = NvSignDlgState.Opened;
            return;
        }
        NetworkUtils.ENetworkCmd enumVal = (NetworkUtils.ENetworkCmd)msgId;

        switch (enumVal)
        {
            case NetworkUtils.ENetworkCmd.eNC_MSG_SIGNDATA:
                _process_signdata(msgReturn as MsgSignData);
                break;

            default:
            {
                Utility.DebugLogWarning("eNC_MSG_SIGNDATA recieve Error Msg ID :" + msgId);
            }
            break;

        }
    }
    
    /// <summary>
    /// Every failure path unlocks and falls back to Opened, so the dialog accepts input again.
    /// </summary>
    private void _on_signdata_Failed(uint msgId, string errMessage, System.Object userObj)
    {
        _lock(false);
        mState = NvSignDlgState.Opened;
        Utility.DebugLogError("Fail Return :" + errMessage);
    }

    /// <summary>
    /// A successful sign refetches the data. mStateRestore is still Signed, so the refresh ends in
    /// the Signed step.
    /// </summary>
    private void _on_signdaily_OK(uint msgId, System.Object obj, System.Object userObj)
    {
        _lock(false);
        MsgBase msgReturn = obj as MsgBase;
        if (obj== null || !msgReturn.isSuccess)
        {
            mState = NvSignDlgState.Opened;
            return;
        }
        NetworkUtils.ENetworkCmd enumVal = (NetworkUtils.ENetworkCmd)msgId;

        switch (enumVal)
        {
            case NetworkUtils.ENetworkCmd.eNC_MSG_SIGNDAILY:
                mState = NvSignDlgState.WillGetData;
                break;

            default:
            {
                Utility.DebugLogWarning("eNC_MSG_SIGNDAILY recieve Error Msg ID :" + msgId);
            }
            break;
        }
    }

    private void _on_signdaily_Failed(uint msgId, string errMessage, System.Object userObj)
    {
        _lock(false);
        mState = NvSignDlgState.Opened;
        Utility.DebugLogError("Fail Return :" + errMessage);
    }

    private void _on_signagain_OK(uint msgId, System.Object obj, System.Object userObj)
    {
        _lock(false);
        MsgBase msgReturn = obj as MsgBase;
        if (obj == null || !msgReturn.isSuccess)
        {
            mState = NvSignDlgState.Opened;
            return;
        }
        NetworkUtils.ENetworkCmd enumVal = (NetworkUtils.ENetworkCmd)msgId;

        switch (enumVal)
        {
            case NetworkUtils.ENetworkCmd.eNC_MSG_SIGNAGAIN:
                mState = NvSignDlgState.WillGetData;
                break;

            default:
            {
                Utility.DebugLogWarning("eNC_MSG_SIGNAGAIN recieve Error Msg ID :" + msgId);
            }
            break;
        }
    }

    private void _on_signagain_Failed(uint msgId, string errMessage, System.Object userObj)
    {
        _lock(false);
        mState = NvSignDlgState.Opened;
        Utility.DebugLogError("Fail Return :" + errMessage);
    }

    /// <summary>
    /// Shared by the daily and weekly gift commands. Both store the gift and refetch.
    /// </summary>
    private void _on_signgift_OK(uint msgId, System.Object obj, System.Object userObj)
    {
        _lock(false);
        MsgBase msgReturn = obj as MsgBase;
        if (obj == null || !msgReturn.isSuccess)
        {
            mState = NvSignDlgState.Opened;
            return;
        }
        NetworkUtils.ENetworkCmd enumVal = (NetworkUtils.ENetworkCmd)msgId;

        switch (enumVal)
        {
            case NetworkUtils.ENetworkCmd.eNC_MSG_SIGNGIFT:
			case NetworkUtils.ENetworkCmd.eNC_MSG_SIGNGIFTWEEK:
                _process_signgift(msgReturn as MsgSignGift);
                break;

            default:
            {
                    Utility.DebugLogWarning("eNC_MSG_SIGNGIFT recieve Error Msg ID :" + msgId);
                }
                break;
        }
    }

    private void _on_signgift_Failed(uint msgId, string errMessage, System.Object userObj)
    {
        _lock(false);
        mState = NvSignDlgState.Opened;
        Utility.DebugLogError("Fail Return :" + errMessage);
    }

    #endregion

    #region *** 消息处理函数
    /// <summary>
    /// Flags arrive as ints where 1 means true. Rewards are first reset to a placeholder, then
    /// filled from data.reward, whose keys are cumulative counts as strings. For example, key "3"
    /// lands in gift_name_dest[2], and keys outside 1..7 are ignored.
    /// </summary>
    private void _process_signdata(MsgSignData data)
    {
        if (data == null)
            return;
        mSignData.daily_sign[0] = data.mon == 1;
        mSignData.daily_sign[1] = data.tues == 1;
        mSignData.daily_sign[2] = data.wed == 1;
        mSignData.daily_sign[3] = data.thur == 1;
        mSignData.daily_sign[4] = data.fri == 1;
        mSignData.daily_sign[5] = data.sat == 1;
        mSignData.daily_sign[6] = data.sun == 1;

        mSignData.can_func[(int)NvSignDlgBtn.eSign] = data.can_sign == 1;
        mSignData.can_func[(int)NvSignDlgBtn.eResign] = data.can_resign == 1;
        mSignData.can_func[(int)NvSignDlgBtn.eGetGift] = data.can_fetch == 1;
        mSignData.can_func[(int)NvSignDlgBtn.eGetGiftWeek] = data.can_weekly_fetch == 1;

        mSignData.accu_sign = data.sign;
        mSignData.accu_sign_week = data.weekly_sign;
        mSignData.gift_count = data.fetched_num;
        mSignData.resign_coin = data.resign_consume;
        mSignData.help = data.sign_desc;

        for (int i = 0; i < 7; i++)
        {
            if (mSignData.gift_name_dest[i] == null)
            {
                mSignData.gift_name_dest[i] = new DictItem();
            }

            mSignData.gift_name_dest[i].name = "NOT SET";
            mSignData.gift_name_dest[i].description = "NOT SET";
        }

        foreach (KeyValuePair<string, int> item in data.reward)
        {
            // int.Parse throws on a non-numeric key.
            int index   = int.Parse(item.Key);
            int dictId  = item.Value;
            if (index >= 1 && index <= 7)
            {
                mSignData.gift_name_dest[index - 1].name = data.GetDictName(dictId);
                mSignData.gift_name_dest[index - 1].description = data.GetDictDesc(dictId);
            }
        }

        // Tiles are created before jumping to mStateRestore so that the following _update_ui finds
        // them.
        _add_item();
        mState = mStateRestore;
    }

    /// <summary>
    /// Keeps the gift name and count for the later type-1 confirmation, then refetches the data so
    /// the tiles show the gift as taken.
    /// </summary>
    private void _process_signgift(MsgSignGift data)
    {
        if (data == null)
            return;
        mSignData.confirm_gift_name = data.GetDictName(data.item_id);
        mSignData.confirm_gift_num = data.item_num;
        mState = NvSignDlgState.WillGetData;
    }
    #endregion

    #region *** other function    
    /// <summary>
    /// Shows the loading indicator and the input baffle. Every request locks it and every callback,
    /// success or failure, unlocks it.
    /// </summary>
    private void _lock(bool flag)
    {
        NvCommonUIManager nvCommonUIManager = Singlton.getInstance("NvCommonUIManager") as NvCommonUIManager;
        nvCommonUIManager.ShowLoadingIndicator(flag);
        nvCommonUIManager.EnableBaffle(flag);
    }

    private void _add_item()
    {
        for (int i = 0; i < 7; i++)
        {
            CreateBonusItemObj(i);
        }
    }

    /// <summary>
    /// Tile i gets accumulate_count i+1 and is marked taken when i &lt; gift_count. For example,
    /// gift_count 2 marks tiles 0 and 1.
    /// </summary>
    private void _update_ui()
    {
        for (int i = 0; i < 7; i++)
        {
            GameObject currentObj = GetBonusItemObj(i);
            if (currentObj != null)
            {
                SignBonusInfo info = new SignBonusInfo();
                {
                    info.accumulate_count = i + 1;
                    info.is_get = (i < mSignData.gift_count);
                    info.gift_name = mSignData.gift_name_dest[i].name;
                    info.gift_description = mSignData.gift_name_dest[i].description;
                }

                SignBonusItem item = currentObj.GetComponent<SignBonusItem>();
                item.SetBonusItemValue(mSignData.accu_sign, info, OnBonusItemClick);
            }

            // With mEffDart -1, the first day signed in the data whose marker is still off becomes
            // mEffDart and stays hidden for the effect. Example: Monday and Tuesday are shown and
            // the data now includes Wednesday, so mEffDart becomes 2.
            if ((mEffDart == -1) && (!mDart[i].enabled) && (mSignData.daily_sign[i]))
            {
                mEffDart = i;
            }
            else
            {
                mDart[i].enabled = mSignData.daily_sign[i];
            }
        }

        SortGrid();

        // These enabled flags are what Sign, Resign, GetGift and GetGiftWeek check before acting.
        for (int i = 0; i < (int)NvSignDlgBtn.eBtnMax; i++)
        {
            mBtn[i].enabled = mSignData.can_func[i];
            mBtn[i].UpdateColor(mBtn[i].enabled, true);
        }

        mLblSign.text = mSignData.accu_sign.ToString();
        mLabSignWeek.text = mSignData.accu_sign_week.ToString();
        mLblHelp.text = mSignData.help;
    }

    /// <summary>
    /// Returns true for the Confirm node, which is left untouched, and for NvUIBase nodes, which
    /// get setVisible. Returns false for plain nodes, whose collider and active flag follow the
    /// argument.
    /// </summary>
    private bool _setSignVisibleCallback(Transform tr, object args)
    {
        bool visible = (bool)args;

        if (tr.gameObject.name == "Confirm")
        {
            return true;
        }

        NvUIBase uiComp = tr.GetComponent<NvUIBase>();
        if (uiComp != null)
        {
            uiComp.setVisible(visible);
            return true;
        }
        else
        {
            if (tr.collider != null)
            {
                tr.collider.enabled = visible;
            }
            tr.gameObject.active = visible;
            return false;
        }
    }

    #endregion

    #region *** 签到特效
    /// <summary>
    /// Loads the effect scene only for a valid day index. The load callback then places the effect.
    /// </summary>
    private void _signAni()
    {
        if ((mEffDart >= 0) && (mEffDart <= 6))
        {
            SceneManager scnManager = Singlton.getInstance("SceneManager") as SceneManager;
            scnManager.AddScene("SignEffectScene", _afterSignAniLoad, false);
        }
    }

    private void _afterSignAniLoad(string name)
    {
        StartCoroutine("_set_dart_position");
    }

    /// <summary>
    /// Runs as a coroutine so the effect scene's objects exist before FindObjectOfType looks for
    /// them.
    /// </summary>
    private IEnumerator _set_dart_position()
    {
        yield return new WaitForEndOfFrame();
        //wait for the scene create ui finish

        AutoDestroyAfterAnim ani = FindObjectOfType(typeof(AutoDestroyAfterAnim)) as AutoDestroyAfterAnim;
        // Removing the handler before adding it keeps a single subscription if the same effect
        // object is found again.
        ani.mOnFinsih -= _OnSignAniFinish;
        ani.mOnFinsih += _OnSignAniFinish;

        SignDailyEffect eff = FindObjectOfType(typeof(SignDailyEffect)) as SignDailyEffect;
        if (eff != null)
        {
            // Moves the effect to the world position of the day marker being revealed.
            eff.SetDartPositionID(mDart[mEffDart].gameObject.transform.position);
        }
        
        ani.mbNeedDestroy = false;
    }

    /// <summary>
    /// Resumes Update at SignEffectPlayed, which reveals the marker.
    /// </summary>
    private void _OnSignAniFinish()
    {
        mState = NvSignDlgState.SignEffectPlayed;
    }
    #endregion

    /// <summary>
    /// The popup is parented under the common UI camera, not under this dialog, so it is destroyed
    /// explicitly here.
    /// </summary>
    void OnDestroy()
    {
        NvGlobalFunc.SetLockLitTime();

        if (mItemUseMsg != null)
        {
            Destroy(mItemUseMsg.gameObject);
            mItemUseMsg = null;
        }
    }
}
