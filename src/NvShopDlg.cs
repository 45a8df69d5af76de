/*
 * Runs the shop dialog. Open() gathers references, then Update steps m_Pro through a fixed
 * sequence: request the item list, wait for OnPlayerDataOk, play the in-animation, build item
 * frames for the hot and normal grids, then idle. On close it plays the out-animation and destroys
 * the root object. A frame's buy button opens the quantity sub-popup, whose confirm handler either
 * reports a short balance or sends a buy request and stores price and quantity. OnPlayerDataOk
 * later subtracts that price from the player's balance and shows the item-use message, while Lock
 * blocks input during each request.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;
using UnityEngine;
using System.Security.Cryptography;


public class NvShopDlg : MonoBehaviour, IPlayerDataListener
{
    public Animation m_UIAni;
    public BoxCollider mBlock;
    /// <summary>
    /// Loaded from m_ShopItemPrefabURL by InitFramePerfab when unset; ClearFrames nulls it so the
    /// next build reloads it.
    /// </summary>
    public GameObject m_ShopItemFramePerfab;
	public string m_AniIn = string.Empty;
	public string m_AniOut = string.Empty;
	public string m_ShopItemPrefabURL = string.Empty;

	public string mItemUseMsgUrl;
	public GameObject mItemUseMsgPrefab;

	public UITable m_HotGrid;

	public UITable m_NormalGrid ;

	public Transform m_TrSubPop;

	/// <summary>
	/// Created once in Open, reparented under the system UI camera, shown after a successful
	/// purchase, hidden by OnItemUseOk and destroyed in OnDestroy.
	/// </summary>
	private NvItemUseMessage mItemUseMsg;
	
    /// <summary>
    /// These three values are captured in OnSubBuyConfirm when a buy request is sent, and
    /// OnPlayerDataOk reads them to adjust the player's balance; the two ints start at -1 until the
    /// first request.
    /// </summary>
    private ShopItemInfo mSelectItemData;
    private int mItemNum = -1;
    private int mTotalPrice = -1;

	private NvPlayer mCurrentPlayer;
	
	// 管理类
	private NvShopProxy m_ShopProxy;

    private NvLocalizationManager m_LocalizeMgr;

    private NvShopDlgListener m_ShopDlgListener;

	private ChargeSceneController mChargeSceneCtrl;
	
    private NvCommonUIManager mCommonUIManager;
	
    /// <summary>
    /// Lifecycle states stepped by Update; E_NETTING is left through OnPlayerDataOk for the item
    /// list and E_IDOL through OnClose, not by Update itself.
    /// </summary>
    enum E_PRO
    {
        E_NONE = 0,
        E_READY,
        E_NETTING,
        E_REQUESTED,

        E_OPENING,
        E_OPENED,
        E_CLOSING,
        E_CLOSED,

        E_OVER,

        //Operate Status
        E_IDOL,

        _NUM
    }
    private E_PRO m_Pro = E_PRO.E_NONE;

    /// <summary>
    /// True from Open until the close sequence reaches E_OVER, so NvShopDlgListener calls Open only
    /// while this is false.
    /// </summary>
    public bool IsOpened { get { return m_Pro != E_PRO.E_NONE; } }

    public void Open()
    {
        // E_READY makes the next Update run InternalInit, which sends the item-list request.
        m_Pro = E_PRO.E_READY; 
		mCurrentPlayer = NvPlayerManager.getInstance().CurrentPlayer;
		
        m_LocalizeMgr = Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager;
        m_ShopDlgListener = Singlton.getInstance("NvShopDlgListener") as NvShopDlgListener;
        mCommonUIManager = Singlton.getInstance("NvCommonUIManager") as NvCommonUIManager;
        mChargeSceneCtrl = NvPlayerManager.getInstance().ChargeController;

		InitItemUseMsg();

		// 注册 充值回调
		if(mChargeSceneCtrl != null && mChargeSceneCtrl.m_MobageBalanceCtrl != null)
		{
			// Removing before adding keeps the handler from being subscribed twice if Open runs
			// again on the same instance.
			MobageBalanceController.m_EventOK -= this.HandleMChargeSceneControllerm_MobageBalanceCtrlm_EventOK;
			MobageBalanceController.m_EventOK += this.HandleMChargeSceneControllerm_MobageBalanceCtrlm_EventOK;
		}
    }


	/// <summary>
	/// 刷新金币充值窗口
	/// </summary>
	/// <param name='message'>
	/// Message.
	/// </param>
	void HandleMChargeSceneControllerm_MobageBalanceCtrlm_EventOK (string message)
	{
		// Re-reads the current player after a successful charge, so the next OnItemBuy passes the
		// refreshed player and its balance to the sub-dialog.
		mCurrentPlayer = NvPlayerManager.getInstance().CurrentPlayer;
	}


	private void InitFramePerfab()
	{
		// Each prefab loads only while its reference is null, so repeated calls do nothing until
		// ClearFrames nulls both.
		if(m_ShopItemFramePerfab == null)
		{
			m_ShopItemFramePerfab =  NvGlobalFunc.ResourceLoad(m_ShopItemPrefabURL, null) as GameObject;
		}

		if(mItemUseMsgPrefab == null)
		{
			mItemUseMsgPrefab =  NvGlobalFunc.ResourceLoad(mItemUseMsgUrl, null) as GameObject;
		}
	}

	/// <summary>
	/// Inits the item use message.
	/// </summary>
	void InitItemUseMsg()
	{
		if(mItemUseMsgPrefab == null)
		{
			InitFramePerfab();
		}
		
		// The message instance keeps the prefab's name, loses any root UIPanel, is parented under
		// the system UI camera transform and starts hidden.
		GameObject msgObj = Utility.Instantiate(mItemUseMsgPrefab) as GameObject;
		msgObj.name = mItemUseMsgPrefab.name;

        if (msgObj.GetComponent<UIPanel>() != null)
        {
            UnityEngine.Object.Destroy(msgObj.GetComponent<UIPanel>());
        }
		msgObj.transform.parent = (Singlton.getInstance("NvCommonUIManager") as NvCommonUIManager).SystemUICameraTransform;

		mItemUseMsg = msgObj.GetComponent<NvItemUseMessage>();
		mItemUseMsg.init(Singlton.getInstance("NvCommonUIManager") as NvCommonUIManager);
		mItemUseMsg.mBtnOk.eventOnClick += OnItemUseOk;
		mItemUseMsg.setVisible(false);
		msgObj = null;
	}

    /// <summary>
    /// Toggles the block collider, loading indicator and baffle together; with mBlock unassigned
    /// nothing is toggled, including the indicator.
    /// </summary>
    private void Lock(bool flag)
    {
        if (mBlock == null)
            return;

        mBlock.gameObject.SetActive(flag);
        (Singlton.getInstance("NvCommonUIManager") as NvCommonUIManager).ShowLoadingIndicator(flag, false);
        (Singlton.getInstance("NvCommonUIManager") as NvCommonUIManager).EnableBaffle(flag);
    }

	// Update is called once per frame
	void Update ()
    {
        // One step per frame: E_READY inits and waits in E_NETTING; E_REQUESTED moves to
        // E_OPENING; E_OPENING advances only when m_UIAni is set; E_OPENED and E_CLOSED wait for
        // their animation to stop; E_OVER resets to E_NONE and destroys the dialog.
        switch (m_Pro)
        {
            case E_PRO.E_READY:
                InternalInit();
                m_Pro = E_PRO.E_NETTING;
                break;
            case E_PRO.E_NETTING:
                break;
            case E_PRO.E_REQUESTED:
                m_Pro = E_PRO.E_OPENING;
                break;
            case E_PRO.E_OPENING:
            if (m_UIAni != null)
            { 
                // Once the item list has arrived, the buy sub-popup starts hidden and the lock
                // taken in registerProxy is released.
                m_UIAni.gameObject.SetActiveRecursively(true);
				this.m_TrSubPop.gameObject.SetActiveRecursively(false);
                
				this.Lock(false);
                // UIAnchor components under the animated root are disabled before the in-animation
                // plays.
                Utility.enumWidgets(this.m_UIAni.transform, this.EnableAnchors, false);
                m_UIAni.Play(m_AniIn);
                m_Pro = E_PRO.E_OPENED;
            }
                break;
            case E_PRO.E_OPENED:
			if (!m_UIAni.IsPlaying(m_AniIn))
			{
				// Frames are built only after the in-animation finishes; a garbage-collection
				// attempt follows 0.2 seconds later.
				this.StartCoroutine(WaitForGC());
				
                this.OnShopItemBuild();
				m_Pro = E_PRO.E_IDOL;
			}
                break;
            case E_PRO.E_CLOSING:
			if (m_UIAni != null)
			{
				m_UIAni.Play(m_AniOut);
				m_Pro = E_PRO.E_CLOSED;
			}
                break;
            case E_PRO.E_CLOSED:
			if (!m_UIAni.IsPlaying(m_AniOut))
			{
				m_Pro = E_PRO.E_OVER;
			}
                break;
            case E_PRO.E_OVER:
			// Setting E_NONE first makes IsOpened false; TryToDestroy then clears the listener's
			// reference and destroys the whole root object.
			m_UIAni.gameObject.SetActiveRecursively(false);
			m_Pro = E_PRO.E_NONE;
			TryToDestroy();
                break;
            default:break;
        }
	}

    IEnumerator WaitForGC()
    {
        yield return new WaitForSeconds(0.2f);
		NvGlobalFunc.TryToGC();
    }

	//////////////////////////////////////////////////
	/// [Logic process handing]
	//////////////////////////////////////////////////
	void OnClose()
	{
		// Frames are cleared and the lock released at once, the charge callback is dropped, and
		// Update takes over through E_CLOSING for the out-animation.
		NvSoundController soundController = Singlton.getInstance("NvSoundController") as NvSoundController;
		soundController.PlaySe("se_click", false);
		
		this.ClearFrames();
		this.Lock(false);

		// 释放 充值回调
		if(mChargeSceneCtrl != null && mChargeSceneCtrl.m_MobageBalanceCtrl != null)
		{
			MobageBalanceController.m_EventOK -= this.HandleMChargeSceneControllerm_MobageBalanceCtrlm_EventOK;
		}
		
        m_Pro = E_PRO.E_CLOSING;
	}
	
	
	void ClearFrames()
	{
		m_ShopItemFramePerfab = null;
		mItemUseMsgPrefab = null;
		Utility.enumWidgets(this.m_HotGrid.transform, this.setVisibleCallback, true);
		Utility.enumWidgets(this.m_NormalGrid.transform, this.setVisibleCallback, true);
		
		// FindObjectsOfType returns every NvShopItemFrame in the loaded scenes, not only those
		// under the two grids.
		NvShopItemFrame[] frames = FindObjectsOfType(typeof(NvShopItemFrame)) as NvShopItemFrame[];
        if (frames.Length <= 0)
            return;
		
		foreach (NvShopItemFrame f in frames)
		{
			UnityEngine.Object.Destroy(f.gameObject);
		}
	}
	
	/**
	 * 销毁界面
	 */
	void TryToDestroy()
	{
        // After OnCloseDlg nulls its reference, the listener does not reload the scene until its
        // own Open resets the loading flag.
        m_ShopDlgListener.OnCloseDlg();
        UnityEngine.Object.Destroy( this.gameObject.transform.root.gameObject );
        
		NvGlobalFunc.TryToGC();
	}

    //template functions
    void InternalInit()
    {
		// The proxy is fetched and registered once per instance. Without a current player no
		// item-list request is sent, and m_Pro stays at E_NETTING because only OnPlayerDataOk
		// advances it.
		if(mCurrentPlayer != null && m_ShopProxy == null)
		{
			m_ShopProxy = mCurrentPlayer.GetProxy((int)NvProxy.EProxyType.ePT_Shop) as NvShopProxy;
			registerProxy();
		}
		
		InitFramePerfab();
    }
	
	
	//////////////////////////////////////////////////
	/// [Data Process Handling]
	//////////////////////////////////////////////////
	void registerProxy()
	{
		if (m_ShopProxy != null)
		{
			// Responses for both commands arrive in OnPlayerDataOk or OnPlayerDataFailed, and the
			// lock taken below stays on until one of them runs.
			m_ShopProxy.RegisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_SHOP_ITEM_LIST, this);
			m_ShopProxy.RegisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_IN_SHOP_BUY, this);

			m_ShopProxy.RequestShopItemList();
			this.Lock(true);
		}
	}
	
	void unregisterProxy()
	{
		if (m_ShopProxy != null)
		{
			m_ShopProxy.UnregisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_SHOP_ITEM_LIST, this);
			m_ShopProxy.UnregisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_IN_SHOP_BUY, this);
		}
	}
	
	void OnDestroy()
	{
		// Unsubscribing here also covers destruction when OnClose never ran.
		unregisterProxy();
		MobageBalanceController.m_EventOK -= this.HandleMChargeSceneControllerm_MobageBalanceCtrlm_EventOK;
		
		// 销毁使用消耗品提示弹窗
		if(mItemUseMsg != null)
		{
			GameObject.Destroy(mItemUseMsg.gameObject);
			mItemUseMsg = null;
		}
	}

    public void OnPlayerDataOk(NvPlayer player, uint msgId, System.Object msgObj, System.Object userObj)
    {
        switch ((NetworkUtils.ENetworkCmd)msgId)
        {
		    case NetworkUtils.ENetworkCmd.eNC_MSG_SHOP_ITEM_LIST:{
		        // Only advances the state; the item lists themselves are read from the proxy
		        // later, in InitShopItemFrame.
		        m_Pro = E_PRO.E_REQUESTED;
		        break;}
		    case NetworkUtils.ENetworkCmd.eNC_MSG_IN_SHOP_BUY:{
			    this.m_TrSubPop.gameObject.SetActiveRecursively(false);
			
			    MsgBase msgBase = msgObj as MsgBase;
			    // Clearing mSelectItemData after the deduction means a second success reply does
			    // not subtract again. Example: 3 items at 50 with pay_type 2 reduce money by 150;
			    // a pay_type outside 1 to 3 deducts nothing.
			    if (msgBase.isSuccess && mSelectItemData != null)
			    {
				    switch (mSelectItemData.pay_type)
				    {
				        case 1:
				            mCurrentPlayer.mCoin -= mTotalPrice;
				            break;
				        case 2:
				            mCurrentPlayer.money -= mTotalPrice;
				            break;
				        case 3:
				            mCurrentPlayer.maturity -= mTotalPrice;
				            break;
				    }

					//购买物品，显示购买物品的种类和个数

				    m_ShopProxy.mItemGotten.itemMaxNum = mItemNum;

					// The proxy's mItemGotten is shown with itemMaxNum overwritten by the
					// purchased quantity.
					mItemUseMsg.Play(m_ShopProxy.mItemGotten);
				    mSelectItemData = null;
			    }
		        break;}
        }
        // The lock is released for every command, whether or not the purchase succeeded.
        this.Lock(false);
    }

    public void OnPlayerDataFailed(NvPlayer player, uint msgId, string errMessage, System.Object userObj)
    {
        // Failures only unlock and leave m_Pro unchanged, so a failed item-list request leaves the
        // dialog waiting in E_NETTING.
        this.Lock(false);
    }


    void OnShopItemBuild()
    {
        // When a reference is not assigned in the inspector, it falls back to a scene lookup by
        // object name.
        if (m_HotGrid == null)
        {
            m_HotGrid = GameObject.Find("HotGrid").GetComponent<UITable>();
        }
        if (m_NormalGrid == null)
        {
            m_NormalGrid = GameObject.Find("NormalGrid").GetComponent<UITable>();
        }
        if (m_TrSubPop == null)
        {
            m_TrSubPop = GameObject.Find("BuySubPop").GetComponent<Transform>();
        }

        InitShopItemFrame(m_ShopProxy);
	}
	
    void InitShopItemFrame(NvShopProxy proxy)
    {
        InitFramePerfab();

        // 1.热销区
        foreach (ShopItemInfo item in proxy.m_RecommendItemList)
        {
            GameObject obj = Utility.Instantiate(m_ShopItemFramePerfab) as GameObject;
            if (obj != null)
            {
                obj.name = m_ShopItemFramePerfab.name;
                obj.transform.parent = m_HotGrid.transform;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localRotation = Quaternion.identity;
                // Local transform is reset under the grid and scaled by the screen ratio; SetData
                // also scales the frame's own root transform.
                obj.transform.localScale = Utility.GetScreenRatio();

                if (obj.GetComponent<UIPanel>() != null)
                {
                    UnityEngine.Object.Destroy(obj.GetComponent<UIPanel>());
                }


                NvShopItemFrame frameScript = obj.GetComponent<NvShopItemFrame>();
                // The item is cloned here, and the frame stores a further clone of its own.
                frameScript.SetData(item.Clone(), m_LocalizeMgr, proxy.m_Dict, proxy.m_Res, proxy.CurrentTime);
                frameScript.m_BtnBuy.eventOnClick += this.OnItemBuy;
            }
        }

        // 2.レタッチ
        UIDraggablePanel draggablePanel = m_HotGrid.transform.parent.GetComponent<UIDraggablePanel>();
        if (draggablePanel.transform.childCount > 0 && draggablePanel.gameObject.active)
        {
            draggablePanel.ResetPosition();
        }
        TeleportFrom2 theTeleport = m_HotGrid.gameObject.transform.parent.gameObject.GetComponent<TeleportFrom2>();
        theTeleport.ApplyPostion(false);

        // 3.してい
        foreach (ShopItemInfo item in proxy.m_CommonItemList)
        {
            GameObject obj = Utility.Instantiate(m_ShopItemFramePerfab) as GameObject;
            if (obj != null)
            {
                obj.name = m_ShopItemFramePerfab.name;
                obj.transform.parent = m_NormalGrid.transform;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localRotation = Quaternion.identity;
                obj.transform.localScale = Utility.GetScreenRatio();

                if (obj.GetComponent<UIPanel>() != null)
                {
                    UnityEngine.Object.Destroy(obj.GetComponent<UIPanel>());
                }

                NvShopItemFrame frameScript = obj.GetComponent<NvShopItemFrame>();
                frameScript.SetData(item.Clone(), m_LocalizeMgr, proxy.m_Dict, proxy.m_Res, proxy.CurrentTime);
                frameScript.m_BtnBuy.eventOnClick += this.OnItemBuy;
            }
        }

        // 4.レタッチ
        draggablePanel = m_NormalGrid.transform.parent.GetComponent<UIDraggablePanel>();
        if (draggablePanel.transform.childCount > 0 && draggablePanel.gameObject.active)
        {
            draggablePanel.ResetPosition();
        }
        theTeleport = m_NormalGrid.gameObject.transform.parent.gameObject.GetComponent<TeleportFrom2>();
        theTeleport.ApplyPostion(false);
    }


    //////////////////////////////////////////////////
    /// [User inner logic handling]
    //////////////////////////////////////////////////
	private void CallBuy()
	{
		// Reached only for a pay_type 1 shortfall. If the charge controller is still missing,
		// AsyncBuy polls once per frame until it exists and then makes the same call.
		if(mChargeSceneCtrl == null)
		{
            mChargeSceneCtrl = NvPlayerManager.getInstance().ChargeController;
			if(mChargeSceneCtrl == null)
			{	
				this.StartCoroutine("AsyncBuy");

				return;
			}
		}
		
		mChargeSceneCtrl.InsuffientNCoin();
	}

	IEnumerator AsyncBuy()
	{
		while (mChargeSceneCtrl == null) 
		{
            mChargeSceneCtrl = NvPlayerManager.getInstance().ChargeController;
			yield return null;
		}

		mChargeSceneCtrl.InsuffientNCoin();
	}

	/*NGUI*/void OnItemUseOk(object sender, object context)
	{
		mItemUseMsg.setVisible(false);
	}
	
    /*NGUI*/void OnItemBuy(object sender, object context)
    {
        // The popup is shown even when sender is null; each handler is removed before being added,
        // so repeated opens leave one subscription each.
        m_TrSubPop.gameObject.SetActiveRecursively(true);
        if (sender != null)
        {
            // The frame is the button's parent, and its mData is what the sub-dialog displays and
            // clones.
            NvShopItemFrame item = (sender as NvUIButton).gameObject.transform.parent.GetComponent<NvShopItemFrame>();

            NvShopSubDlg subDlg = m_TrSubPop.transform.FindChild("BuyPanel").GetComponent<NvShopSubDlg>();
            subDlg.m_BtnConfirm.eventOnClick -= this.OnSubBuyConfirm;
            subDlg.m_BtnCancel.eventOnClick -= this.OnSubBuyCancel;
            subDlg.m_BtnConfirm.eventOnClick += this.OnSubBuyConfirm;
            subDlg.m_BtnCancel.eventOnClick += this.OnSubBuyCancel;
            subDlg.SetDisplay(item.mData, m_LocalizeMgr, m_ShopProxy.m_Dict, m_ShopProxy.m_Res, mCurrentPlayer);
        }
    }

    void OnSubBuyConfirm(object sender, object context)
    {
        NvSoundController soundController = Singlton.getInstance("NvSoundController") as NvSoundController;
        soundController.PlaySe("se_click", false);

        if (sender != null)
        {
            NvShopSubDlg subDlg = m_TrSubPop.transform.FindChild("BuyPanel").GetComponent<NvShopSubDlg>();

            // Example: 3 items at 50 give 150, and with 120 held the shortfall branch runs. A
            // quantity of 0 gives a total of 0, which passes the check and is sent as a request
            // for 0 items.
            int totalPrice = subDlg.mGoodNum * subDlg.mPrice;

            if (subDlg.mHoldMoney < totalPrice)
            {
                switch (subDlg.mData.pay_type)
                {
				case 1:
				{
					CallBuy();
					
					break;
				}
                case 2:
                    mCommonUIManager.showMessageBox(m_LocalizeMgr.GetValue("MoneyNoEnough"), string.Empty, NvMessageBox.EMessageBoxStyle.eStyle_OkayOnly, null, false, true, null, null, false);
                    break;
                case 3:
                    mCommonUIManager.showMessageBox(m_LocalizeMgr.GetValue("MaturityNoEnough"), string.Empty, NvMessageBox.EMessageBoxStyle.eStyle_OkayOnly, null, false, true, null, null, false);
                    break;
                }
            }
            else
            {
                // A clone of the item, the total and the quantity are stored for OnPlayerDataOk to
                // deduct once the response succeeds.
                m_ShopProxy.RequestInShopBuy((int)subDlg.mData.good_id, subDlg.mGoodNum, (int)subDlg.mData.event_id);
                mSelectItemData = subDlg.mData.Clone();

                mTotalPrice = totalPrice;
                mItemNum = subDlg.mGoodNum;

                this.Lock(true);
            }
        }
    }

    void OnSubBuyCancel(object sender, object context)
    {
        NvSoundController soundController = Singlton.getInstance("NvSoundController") as NvSoundController;
        soundController.PlaySe("se_click", false);

        m_TrSubPop.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// The flag arrives boxed in args, and the callback always returns false.
    /// </summary>
    bool EnableAnchors(Transform tr, System.Object args)
    {
        UIAnchor anchor = tr.GetComponent<UIAnchor>();
        if (anchor != null)
        {
            anchor.enabled = (bool)args;
        }
        return false;
    }

    /// <summary>
    /// Objects with an NvUIBase use its setVisible and return true; all others have their collider
    /// and active state set directly and return false.
    /// </summary>
    bool setVisibleCallback(Transform tr, System.Object args)
    {
        bool isVisible = (bool)args;
        NvUIBase uiBase = tr.GetComponent<NvUIBase>();
        if (uiBase != null)
        {
            uiBase.setVisible(isVisible);
            return true;
        }

        if (tr.collider != null)
        {
            tr.collider.enabled = isVisible;

        }

        tr.gameObject.SetActive(isVisible);
        return false;
    }
}
