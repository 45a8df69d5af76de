/*
 * Shows the player's stackable inventory as a grid of slots and lets the player inspect, sell, use
 * one, or use many of the selected item. Responses arrive through IPlayerDataListener: an
 * inventory response fills mInventoryGroup and the slots, while a sell or reward response changes
 * the selected entry's count in place and may pass rewards to an item-use view. Each request is
 * followed by Lock, which also disables the list, and OnPlayerDataOk or OnPlayerDataFailed calls
 * Unlock. The sell dialog and use view are created asynchronously under the system UI camera and
 * kept until the page closes. mSelectItem and mCurrentItemData carry the selection between the
 * list, the buttons and the responses.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class NvItemDisplayGroup
{
	public NvUILabel mItemName;
	public NvUILabel mItemDesc;
	public NvUILabel mItemRegLevel;
}

/// <summary>
/// Carries display data for the sell dialog and for reward entries. itemMaxNum bounds the sell
/// count, and itemId stays -1 unless a caller sets it.
/// </summary>
public class NvItemInfo
{
	public string itemName = null;
	public string iconName;
	public Vector3 iconScale;
	public int itemMaxNum;
	public int itemPrice;
	public string coinName;
	public int itemId = -1;
}

public class NvItemUISceneView : NvUIDialogTabPage, IPlayerDataListener
{
    /// <summary>
    /// Indexed by EFunction, so the enum order must match the slots filled in OnDlgCreate. The
    /// array length comes from the trailing _eFunc_Number_ member.
    /// </summary>
    private NvUIButton[] m_btnFunctionGroup = new NvUIButton[(int)EFunction._eFunc_Number_];
    private enum EFunction
    {
        eFunc_Sell,
        eFunc_Use,
        eFunc_UseAll,

        _eFunc_Number_
    }
	public NvUIList mItemBagList;
	public GameObject mItemBagSlotPrefab;
	public int mItemSlotNumber = 0;
	private int mItemListRow = 3;		//the number of row in scroll list
	public UIAtlas itemIconAtlas = null;
	public NvItemDisplayGroup mItemDisplayGroup;
    /// <summary>
    /// Icon scale used for every bag slot and for the sell dialog icon.
    /// </summary>
    private Vector3 itemIconScale = new Vector3(64, 64, 0);

	/// <summary>
	/// The inventory entries in slot order. Slots keep references into this list, and sell and
	/// reward responses edit counts here through mSelectItem.index.
	/// </summary>
	List<NvInventoryProxy.NvOverlappableItem> mInventoryGroup = new List<NvInventoryProxy.NvOverlappableItem>();
    private NvInventoryProxy.NvOverlappableItem mCurrentItemData = null;
    private NvScrollItem mSelectItem = null;
    private bool m_selectDefaultOne;
	
	private NvCommonUIManager mCommonUIManager = null;
	
	private NvPlayer mCurrentPlayer = null;
	private NvInventoryProxy mInventoryProxy = null;
	private NvShopProxy mShopProxy = null;
    private NvLocalizationManager mLocalMgr = null;
    private bool m_inited = false;
	
	//Item sell UI
	public static int mItemSellNum = 0;
    private NvItemSellDlg mItemSellDlg;
    public GameObject mItemSellDlgPrefab;

	//Item use msg UI
    private NvItemUseMessage mItemUseMsg = null;
    public GameObject mItemUseMsgPrefab;
	private int mRewardConsume;
	private List<NvItemInfo> mRewardList = new List<NvItemInfo>();
	/// <summary>
	/// Index into mRewardList of the reward shown by the single-item view; the close handlers reset
	/// it to 0.
	/// </summary>
	private int mRewardNum = -1;
    private NvGetRewardProxy mGetRewardProxy = null;

    /// <summary>
    /// Items whose id is at or above this value get the Use button in DisplayItemData; ids below it
    /// can only be sold.
    /// </summary>
    private int mCanUseItemStartID = 203001;

    /// <summary>
    /// Set while a use request or its result popup is pending, so the Use and Use-all buttons
    /// cannot send a second request.
    /// </summary>
    bool isUsing = false;

    static public int MULTI_ITEM_USE_MAX = 100;

    NvUIDialogBase mMsgBox = null;
    bool isFromInterrupt = false;

    /// <summary>
    /// Also disables the bag list so no new selection can change mSelectItem while a response is
    /// pending.
    /// </summary>
    public override void Lock()
    {
        base.Lock();
        mItemBagList.setEnable(false);
    }

    public override void Unlock()
    {
        base.Unlock();
        mItemBagList.setEnable(true);
    }

	/// <summary>
	/// OnDlgInit may run before a current player exists, leaving the proxies unset. The first
	/// update that finds no player fetches it and runs InternalInit again.
	/// </summary>
	protected override void lazyUpdateImpl () 
	{
        base.lazyUpdateImpl();
		if (mCurrentPlayer == null)
		{
			mCurrentPlayer = NvPlayerManager.getInstance().CurrentPlayer;
			InternalInit();
		}

        if(m_selectDefaultOne) {
            m_selectDefaultOne = false;
            mItemBagList.setEnable(true);
            mItemBagList.selectItem(0);
        }

        // While a common message box is open, the sell and use popups are hidden on every update
        // so they do not sit over it.
        if(null != mCommonUIManager && mCommonUIManager.IsMessageBoxOpen){
            CloseSubUIWhenMsgOpened();
        }
	}

    void OnApplicationPause(bool bPause) {
        if(bPause) {
            // With a use pending, marks the next item-use close callback to be skipped once, so a
            // reward view is not opened after the app is paused.
            isFromInterrupt = isUsing;
            CloseSubUIWhenMsgOpened();
        }
    }

    /// <summary>
    /// Assumes all three buttons exist at these paths; the foreach subscribes each array slot.
    /// </summary>
    protected override void OnDlgCreate ()
    {
        m_btnFunctionGroup[(int)EFunction.eFunc_Sell] = findChild("ButtonPanel/Anchor-Center/ButtonOffset/ButtonGroup/SellButton") as NvUIButton;
        m_btnFunctionGroup[(int)EFunction.eFunc_Use] = findChild("ButtonPanel/Anchor-Center/ButtonOffset/ButtonGroup/UseButton") as NvUIButton;
        m_btnFunctionGroup[(int)EFunction.eFunc_UseAll] = findChild("ButtonPanel/Anchor-Center/ButtonOffset/ButtonGroup/UseAllButton") as NvUIButton;

        foreach(NvUIButton button in m_btnFunctionGroup) {
            button.eventOnClick += OnFuncBtnClicked;
        }
        mCommonUIManager = Singlton.getInstance("NvCommonUIManager") as NvCommonUIManager;
    }

	/// <summary>
	/// Runs on every opening. It resets the pending-use state and the panel, then reloads proxies
	/// and inventory.
	/// </summary>
	protected override void OnDlgInit ()
	{
		base.OnDlgInit();
        if(!m_inited) {
            m_inited = true;
            mLocalMgr = Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager;
        }
        // With mItemSlotNumber 12 and 3 rows this gives 4 columns. A slot count that is not a
        // multiple of the row count loses the remainder in the division.
        mItemBagList.columns = mItemSlotNumber / mItemListRow;
        InitSellDlg(null);
        InitUseMsgDlg(null);
        mMsgBox = null;
        isUsing = false;
        isFromInterrupt = false;
        OnPanelInit();
        InternalInit();

        // Removing first keeps a repeated OnDlgInit from subscribing the handler twice.
        mItemBagList.eventOnItemSelected -= OnListItemSelected;
        mItemBagList.eventOnItemSelected += OnListItemSelected;
	}

    /// <summary>
    /// The dialog is created once and reused. When it already exists, the callback runs at once
    /// instead of waiting for instantiation.
    /// </summary>
    void InitSellDlg(Utility.InstCallBack callback) {
        if(null == mItemSellDlg) {
            Utility.InstantiateAsyn(mItemSellDlgPrefab, (UnityEngine.Object obj)=>{
                GameObject sdobj = obj as GameObject;
                sdobj.name = mItemSellDlgPrefab.name;
                // The page's own panel is used instead of a separate UIPanel on the popup.
                if(sdobj.GetComponent<UIPanel>() != null)
                    GameObject.Destroy(sdobj.GetComponent<UIPanel>());

                sdobj.transform.parent = mCommonUIManager.SystemUICameraTransform;
                mItemSellDlg = sdobj.GetComponent<NvItemSellDlg>();
                mItemSellDlg.init(mCommonUIManager);
                mItemSellDlg.mBtnOk.eventOnClick += OnSellOk;
                mItemSellDlg.mBtnCancel.eventOnClick += OnSellCancel;
                mItemSellDlg.mBtnPlus.eventOnClick += OnSellPlus;
                mItemSellDlg.mBtnDecrease.eventOnClick += OnSellDecrease;
                mItemSellDlg.mBtnMin.eventOnClick += OnSellMin;
                mItemSellDlg.mBtnMax.eventOnClick += OnSellMax;

                // Buttons are wired before the callback runs, so the caller receives a hidden
                // dialog that is ready to use.
                mItemSellDlg.setVisible(false);
                if(callback != null)
                    callback(mItemSellDlg);
            });
        }
        else {
            if(callback != null)
                callback(mItemSellDlg);
        }
    }


    /// <summary>
    /// Same lazy, one-time creation as InitSellDlg, for the view that shows rewards after an item
    /// is used.
    /// </summary>
    void InitUseMsgDlg(Utility.InstCallBack callback) {
        if(null == mItemUseMsg) {
            Utility.InstantiateAsyn(mItemUseMsgPrefab, (UnityEngine.Object obj)=>{
                GameObject uobj = obj as GameObject;
                uobj.name = mItemUseMsgPrefab.name;
                if(uobj.GetComponent<UIPanel>() != null)
                    GameObject.Destroy(uobj.GetComponent<UIPanel>());

                uobj.transform.parent = mCommonUIManager.SystemUICameraTransform;
                mItemUseMsg = uobj.GetComponent<NvItemUseMessage>();
                mItemUseMsg.init(mCommonUIManager);
                mItemUseMsg.mBtnOk.eventOnClick += OnItemUseOk;
                mItemUseMsg.mBtnMultiOK.eventOnClick += OnItemAllUseOk;

                mItemUseMsg.setVisible(false);
                if(callback != null)
                    callback(mItemUseMsg);
            });
        }
        else {
            if(callback != null)
                callback(mItemUseMsg);
        }
    }

    /// <summary>
    /// Fills slots column by column. Inventory entry n goes to row n mod mItemListRow and column n
    /// div mItemListRow, and slots past the inventory count are left unset.
    /// </summary>
    private void InitItemBagList()
    {
        if((null != mItemBagSlotPrefab) && (mItemSlotNumber > 0))
        {
            // The first call creates the slot objects. Later calls reuse them after ClearStoreList
            // has emptied them.
            if(mItemBagList.ItemCount <= 0){
                for(int i = 0; i < mItemSlotNumber; ++i)
                {
                    NvScrollItem tmpItem = mItemBagList.createItem(mItemBagSlotPrefab) as NvScrollItem;
                    tmpItem.transform.localPosition = new Vector3(tmpItem.transform.localPosition.x, tmpItem.transform.localPosition.y, -100.0f);
                    int row = i / mItemBagList.columns;
                    int column = i % mItemBagList.columns;
                    // Maps grid position to inventory index. With 4 columns and 3 rows, slot 5 is
                    // row 1 and column 1, so it shows entry 1 + 1 * 3 = 4.
                    int itemIndex = row + column * mItemListRow;
                    if(itemIndex < mInventoryGroup.Count)
                    {
                        tmpItem.SetItemSlot(itemIconAtlas, mInventoryGroup[itemIndex].itemIcon, mInventoryGroup[itemIndex].overlappedCount, itemIconScale, mInventoryGroup[itemIndex].itemId);
                        tmpItem.itemData = mInventoryGroup[itemIndex];
                        tmpItem.index = itemIndex;

                        tmpItem.mItemSelect.setVisible(false);
                    }
                }
            }
            else {
                // The loop assumes the list still holds at least mItemSlotNumber items from the
                // first fill.
                NvUIListItemBase[] items = mItemBagList.ItemList;
                for(int i = 0; i < mItemSlotNumber; ++i)
                {
                    NvScrollItem tmpItem = items[i] as NvScrollItem;
                    // Count labels are hidden first so emptied slots do not keep a stale number;
                    // SetItemSlot supplies counts for filled slots.
                    tmpItem.mItemNumber.setVisible(false);

                    tmpItem.transform.localPosition = new Vector3(tmpItem.transform.localPosition.x, tmpItem.transform.localPosition.y, -100.0f);
                    int row = i / mItemBagList.columns;
                    int column = i % mItemBagList.columns;
                    int itemIndex = row + column * mItemListRow;
                    if(itemIndex < mInventoryGroup.Count)
                    {
                        tmpItem.SetItemSlot(itemIconAtlas, mInventoryGroup[itemIndex].itemIcon, mInventoryGroup[itemIndex].overlappedCount, itemIconScale, mInventoryGroup[itemIndex].itemId);
                        tmpItem.itemData = mInventoryGroup[itemIndex];
                        tmpItem.index = itemIndex;

                        tmpItem.mItemSelect.setVisible(false);
                    }
                }
            }
        }
    }

	/// <summary>
	/// Each proxy is looked up once and kept. Listeners are registered and inventory is requested
	/// on every call.
	/// </summary>
	private void InternalInit()
	{
        if(null != mCurrentPlayer && null == mInventoryProxy)
        {
			mInventoryProxy = mCurrentPlayer.GetProxy((int)NvProxy.EProxyType.ePT_Inventory) as NvInventoryProxy;
		}

        if(null != mCurrentPlayer && null == mShopProxy)
        {
			mShopProxy = mCurrentPlayer.GetProxy((int)NvProxy.EProxyType.ePT_Shop) as NvShopProxy;
		}

        if(null != mCurrentPlayer && null == mGetRewardProxy) {
            mGetRewardProxy = mCurrentPlayer.GetProxy((int)NvProxy.EProxyType.ePT_GetReward) as NvGetRewardProxy;
        }
        mItemBagList.resetListPosition();
        registerProxy();
	}

    /// <summary>
    /// The inventory request locks the page until OnPlayerDataOk or OnPlayerDataFailed unlocks it.
    /// </summary>
    private void registerProxy() {
        if(null != mInventoryProxy) {
            mInventoryProxy.RegisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_USER_MATERIAL_INVENTORY, this);
            mInventoryProxy.RequestOverlappableItemInventory();    
            Lock();
        }

        if(null != mShopProxy) {
            mShopProxy.RegisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_SHOP_SELL, this);
        }

        if(null != mGetRewardProxy) {
            mGetRewardProxy.RegisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_GET_REWARD_BY_ITEM, this);
            mGetRewardProxy.RegisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_GET_REWARD_BY_MULTI_ITEM, this);
            mGetRewardProxy.LoadLocalMgr(mLocalMgr);
        }
    }

    /// <summary>
    /// Removes the listeners added by registerProxy, so the closed page stops receiving responses.
    /// </summary>
    private void unregisterProxy() {
        if(null != mInventoryProxy) {
            mInventoryProxy.UnregisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_USER_MATERIAL_INVENTORY, this);
            mGetRewardProxy.UnregisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_GET_REWARD_BY_MULTI_ITEM, this);
        }

        if(null != mShopProxy) {
            mShopProxy.UnregisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_SHOP_SELL, this);
        }

        if(null != mGetRewardProxy) {
            mGetRewardProxy.UnregisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_GET_REWARD_BY_ITEM, this);
        }
    }

    /// <summary>
    /// The popups are parented under the system UI camera, not under this page, so they are
    /// destroyed here when DialogDie is false.
    /// </summary>
    protected override void OnDlgClose()
    {
        foreach (NvScrollItem scrollItem in mItemBagList.ItemList)
        {
            scrollItem.ClearItemSlot();
        }
        unregisterProxy();

        if(!DialogDie) {
            GameObject.Destroy(mItemSellDlg.gameObject);
            GameObject.Destroy(mItemUseMsg.gameObject);
        }
    }

    /// <summary>
    /// Sell and Use both read mCurrentItemData and assume a filled slot is selected; the buttons
    /// are shown only after a selection.
    /// </summary>
    private void OnFuncBtnClicked(object sender, object context)
    {
        NvUIButton button = sender as NvUIButton;
        if (button == m_btnFunctionGroup[(int)EFunction.eFunc_Sell])
        {
            // mItemSellNum is static and shared with the plus, minus, min and max handlers and
            // with the sell response. Starting at 1 matches the count Play sets in the dialog.
            mItemSellNum = 1;
            NvItemInfo info = new NvItemInfo();
            info.itemName = mCurrentItemData.itemName;
            info.iconName = mCurrentItemData.itemIcon;
            info.iconScale = itemIconScale;
            info.itemMaxNum = mCurrentItemData.overlappedCount;
            // The sell price is half the item's price, with integer division: a price of 25 gives
            // 12 per item.
            info.itemPrice = mCurrentItemData.price / 2;
            info.coinName = mLocalMgr.GetValue("GetCoin") + mLocalMgr.GetValue("Colon");
            mItemSellDlg.Play(info);
        }
        else if (button == m_btnFunctionGroup[(int)EFunction.eFunc_Use])
        {
            // The isUsing guard drops clicks while a use is pending.
            if(!isUsing){
                isUsing = true;
                mGetRewardProxy.RequestGetReward(mCurrentItemData.itemId);
                Lock();
            }
        }else if(button == m_btnFunctionGroup[(int)EFunction.eFunc_UseAll]) {
            if(!isUsing){
                mMsgBox = mCommonUIManager.showMessageBox(mLocalMgr.GetValue("MsgItemMultiUseInfo"), string.Empty, NvMessageBox.EMessageBoxStyle.eStyle_OkayCancel, delegate (int result, object userContext) {
                    // The request is sent only when the message box reports result 1; any other
                    // result leaves isUsing unchanged.
                    if(result == 1) {
                        isUsing = true;
                        // The use-all count is capped: a stack of 250 requests 100.
                        int multi_num = mCurrentItemData.overlappedCount;
                        if(multi_num > MULTI_ITEM_USE_MAX)
                            multi_num = MULTI_ITEM_USE_MAX;
                        mGetRewardProxy.RequestGetRewardAll(mCurrentItemData.itemId, multi_num);
                        Lock();
                        mMsgBox = null;
                    }
                });
                mMsgBox.name = "MsgItemUseInfo";
            }
        }
    }

	#region IPlayerDataListener Members

	/// <summary>
	/// Unlock at the end runs for every message id, including ones not handled in the switch.
	/// </summary>
	public void OnPlayerDataOk(NvPlayer player, uint msgId, object msgObj, object userObj)
	{
        switch((NetworkUtils.ENetworkCmd)msgId)
        {
            case NetworkUtils.ENetworkCmd.eNC_MSG_USER_MATERIAL_INVENTORY:
                // Replaces the list that slots reference and refills the slots from it.
                mInventoryGroup = mInventoryProxy.GetItems(7, true);
                InitItemBagList();

                // A selection from before the refresh may now point at a different entry, so it is
                // dropped and the detail panel is hidden.
                if(null != mSelectItem && null != mSelectItem.itemData) {
                    m_selectDefaultOne = false;
                    mSelectItem.mItemSelect.setVisible(false);
                    mCurrentItemData = null;
                    OnPanelInit();
                    mSelectItem = null;
                }
                break;
            case NetworkUtils.ENetworkCmd.eNC_MSG_SHOP_SELL:
                // Applies the sale locally as a negative amount and marks building consumption
                // data as stale.
                MaterialAtom atom = new MaterialAtom();
                atom.material_id = mInventoryGroup[mSelectItem.index].itemId;
                atom.material_type = mInventoryGroup[mSelectItem.index].itemType;
                atom.amount = -mItemSellNum;
                mInventoryProxy.AddOrUpdateOverlappedItem(atom, string.Empty, string.Empty, string.Empty);
                (mCurrentPlayer.GetProxy((int)NvProxy.EProxyType.ePT_Building) as NvPlayerBuildingProxy).SetConsDetailDirty();
                // With 5 in the stack and 3 sold, 2 remain and the label and name update in place.
                // Selling the whole stack drops it to 0, and the page then clears the slots and
                // refetches inventory.
                if(mInventoryGroup[mSelectItem.index].overlappedCount > 1)
                {
                    mInventoryGroup[mSelectItem.index].overlappedCount -= mItemSellNum;
                    if(mInventoryGroup[mSelectItem.index].overlappedCount > 0)
                    {
                        mSelectItem.SetItemNumber(mInventoryGroup[mSelectItem.index].overlappedCount);
                        DisplayItemName(mInventoryGroup[mSelectItem.index]);
                    }
                    else {
                        mSelectItem.ClearItemSlot();
                        mSelectItem = null;
                        OnPanelInit();
                        mInventoryProxy.RequestOverlappableItemInventory();
                        Lock();
                        ClearStoreList();
                    }
                }
                else if(mInventoryGroup[mSelectItem.index].overlappedCount <= 1)
                {
                    // A stack of one is gone after any sale, so it takes the same
                    // clear-and-refetch path without subtracting.
                    mSelectItem.ClearItemSlot();
                    mSelectItem = null;
                    OnPanelInit();
                    mInventoryProxy.RequestOverlappableItemInventory();
                    Lock();
                    ClearStoreList();
                }
                break;
            case NetworkUtils.ENetworkCmd.eNC_MSG_GET_REWARD_BY_ITEM:
            case NetworkUtils.ENetworkCmd.eNC_MSG_GET_REWARD_BY_MULTI_ITEM:
                // When the reward request fails, only isUsing is cleared and the counts stay
                // unchanged.
                if(mGetRewardProxy.isSuccess) {
                    // The consumed amount comes from the reward proxy, so use and use-all share
                    // this subtraction.
                    mRewardConsume = mGetRewardProxy.RewardMultiConsume;
                    // Unlike the sell path, an emptied stack is not refetched here; the refresh
                    // happens when the reward or no-reward popup is dismissed.
                    if(mInventoryGroup[mSelectItem.index].overlappedCount > 1)
                    {
                        mInventoryGroup[mSelectItem.index].overlappedCount -= mRewardConsume;
						if(mInventoryGroup[mSelectItem.index].overlappedCount > 0)
                        {
							mSelectItem.SetItemNumber(mInventoryGroup[mSelectItem.index].overlappedCount);
							DisplayItemName(mInventoryGroup[mSelectItem.index]);
						}
						else {
							mSelectItem.ClearItemSlot();
							mSelectItem = null;
							OnPanelInit();
						}
					}
					else if(mInventoryGroup[mSelectItem.index].overlappedCount <= 1)
                    {
						mSelectItem.ClearItemSlot();
						mSelectItem = null;
						OnPanelInit();
                    }

                    // A single-item response reads RewardList, and a multi-item response reads the
                    // values of RewardMultiDict.
                    mRewardList.Clear();
                    if(msgId == (uint)NetworkUtils.ENetworkCmd.eNC_MSG_GET_REWARD_BY_ITEM) {
                        foreach(NvItemInfo info in mGetRewardProxy.RewardList){
                            mRewardList.Add(info);
                        }
                    }
                    else {
                        foreach(KeyValuePair<string, NvItemInfo> kvPair in mGetRewardProxy.RewardMultiDict){
                            mRewardList.Add(kvPair.Value);
                        }
                    }

                            // More than one reward opens the multi view, exactly one opens the
                            // single view, and none opens a no-reward message box.
                            if(mRewardList.Count > 1) {
                                OnCloseItemMultiUseMsg(0, null);
                            }
                            else if(mRewardList.Count == 1) {
                                OnCloseItemUseMsg(0, null);
                            }
                            else {
                                // No reward opens an OK-only message box, and its close handler
                                // clears isUsing.
                                mMsgBox = mCommonUIManager.showMessageBox(mLocalMgr.GetValue("MsgItemNoUseInfo"), string.Empty, NvMessageBox.EMessageBoxStyle.eStyle_OkayOnly, OnCloseItemNoUseMsg, false);
                                mMsgBox.name = "MsgItemUseInfo";
                            }
                }
                else if(!mGetRewardProxy.isSuccess) {
                    // isUsing is cleared so the player can try again.
                    isUsing = false;
                }
                break;
        }
        Unlock();
	}

	/// <summary>
	/// Any failed request clears isUsing and unlocks, so the page does not stay blocked.
	/// </summary>
	public void OnPlayerDataFailed(NvPlayer player, uint msgId, string errMessage, object userObj)
	{
        isUsing = false;
        Unlock();
    }

	#endregion

    /// <summary>
    /// Hides the item details and all three function buttons; the buttons return only when a filled
    /// slot is selected.
    /// </summary>
    private void OnPanelInit()
    {
        mItemDisplayGroup.mItemName.setVisible(false);
        mItemDisplayGroup.mItemDesc.setVisible(false);
        mItemDisplayGroup.mItemRegLevel.setVisible(false);
        m_btnFunctionGroup[(int)EFunction.eFunc_Sell].setVisible(false);
        m_btnFunctionGroup[(int)EFunction.eFunc_Use].setVisible(false);
        m_btnFunctionGroup[(int)EFunction.eFunc_UseAll].setVisible(false);
    }

    /// <summary>
    /// Responses are ignored until the inventory proxy exists.
    /// </summary>
    private void OnListItemSelected(object sender, object context)
    {
        if (mInventoryProxy != null)
        {
            NvScrollItem it = context as NvScrollItem;
            // Clicking an empty slot while another slot was last selected removes that highlight
            // and clears the selection and panel.
            if(null == it.itemData && (null != mItemBagList.lastSelectedItem && mItemBagList.lastSelectedItem != it)) {
                NvScrollItem lastSelItem = mItemBagList.lastSelectedItem as NvScrollItem;
                lastSelItem.mItemSelect.setVisible(false);
                OnPanelInit();
                mSelectItem = null;
            }

            if (it != null && it.itemData != null)
            {
                it.mItemSelect.setVisible(true);

                // Only one slot stays highlighted: the previously selected slot is cleared when it
                // differs from this one.
                if (null != mItemBagList.lastSelectedItem && mItemBagList.lastSelectedItem != it)
                {
                    NvScrollItem lastSelItem = mItemBagList.lastSelectedItem as NvScrollItem;
                    lastSelItem.mItemSelect.setVisible(false);
                }

                mSelectItem = it;

                // Sell is shown for any filled slot; DisplayItemData decides whether Use and
                // Use-all appear.
                m_btnFunctionGroup[(int)EFunction.eFunc_Sell].setVisible(true);
                               
                NvInventoryProxy.NvOverlappableItem itemData = it.itemData as NvInventoryProxy.NvOverlappableItem;
                mCurrentItemData = itemData;
				DisplayItemData(itemData);
            }
        }
    }

	private void DisplayItemData(NvInventoryProxy.NvOverlappableItem data)
	{
		// The count follows the name, so 5 potions read "name [-]X5".
		mItemDisplayGroup.mItemName.text = data.itemName + " [-]X" + data.overlappedCount.ToString();
		mItemDisplayGroup.mItemDesc.text = data.itemDesc;
		mItemDisplayGroup.mItemName.setVisible(true);
		mItemDisplayGroup.mItemDesc.setVisible(true);
		if(data.req_lv != 0){
			string reqStr = mLocalMgr.GetValue("ItemRequestLevel");
            string levelStr = "";
            // A requirement the player has not reached is wrapped in a red color tag. With req_lv
            // 10 and player level 8, the %l placeholder becomes "[ff0000]10[-]".
            levelStr = (NvPlayerManager.getInstance().CurrentPlayer.level >= data.req_lv ? data.req_lv.ToString() : "[ff0000]" + data.req_lv +"[-]");
            mItemDisplayGroup.mItemRegLevel.text = reqStr.Replace("%l", levelStr);
            mItemDisplayGroup.mItemRegLevel.setVisible(true);
        }
        else
            mItemDisplayGroup.mItemRegLevel.setVisible(false);
        if(data.itemId >= mCanUseItemStartID){
            m_btnFunctionGroup[(int)EFunction.eFunc_Use].setVisible(true);
            // Use-all needs more than one in the stack and a nonzero if_multi on the item.
            m_btnFunctionGroup[(int)EFunction.eFunc_UseAll].setVisible(data.overlappedCount > 1 && data.if_multi != 0);
        }
        else {
            m_btnFunctionGroup[(int)EFunction.eFunc_Use].setVisible(false);
            m_btnFunctionGroup[(int)EFunction.eFunc_UseAll].setVisible(false);
        }
	}
	
	/// <summary>
	/// Updates only the name-and-count line after a count change; the description and buttons stay
	/// as they are.
	/// </summary>
	private void DisplayItemName(NvInventoryProxy.NvOverlappableItem data)
	{
		mItemDisplayGroup.mItemName.text = data.itemName + " [-]X" + data.overlappedCount.ToString();
	}

    /// <summary>
    /// Sends the item id, registration date and chosen count, then locks the page until the sell
    /// response arrives.
    /// </summary>
    private void OnSellOk(object sender, object context)
    {
        mShopProxy.RequestShopSell(mCurrentItemData.itemId, mCurrentItemData.reg_date, mItemSellNum);
        this.Lock();
        mItemSellDlg.setVisible(false);
    }

    private void OnSellCancel(object sender, object context)
    {
        mItemSellDlg.setVisible(false);
    }

    /// <summary>
    /// Clamps at the stack size the dialog received from Play. With a max of 4 and a price of 12,
    /// pressing at 4 stays at 4 and shows 48.
    /// </summary>
    private void OnSellPlus(object sender, object context)
    {
        mItemSellNum++;
        if (mItemSellNum >= mItemSellDlg.mItemMaxNum)
        {
            mItemSellNum = mItemSellDlg.mItemMaxNum;
        }
        mItemSellDlg.mLblItemNum.text = "" + mItemSellNum;
        mItemSellDlg.mLblCoinNum.text = "" + mItemSellNum * mItemSellDlg.mItemPrice;
    }

    /// <summary>
    /// The count never drops below 1.
    /// </summary>
    private void OnSellDecrease(object sender, object context)
    {
        mItemSellNum--;
        if (mItemSellNum <= 1)
        {
            mItemSellNum = 1;
        }
        mItemSellDlg.mLblItemNum.text = "" + mItemSellNum;
        mItemSellDlg.mLblCoinNum.text = "" + mItemSellNum * mItemSellDlg.mItemPrice;
    }

    private void OnSellMin(object sender, object context)
    {
        mItemSellNum = 1;
        mItemSellDlg.mLblItemNum.text = "" + mItemSellNum;
        mItemSellDlg.mLblCoinNum.text = "" + mItemSellNum * mItemSellDlg.mItemPrice;
    }

    /// <summary>
    /// Jumps to the whole stack, so the coin label shows stack size times unit price.
    /// </summary>
    private void OnSellMax(object sender, object context)
    {
        mItemSellNum = mItemSellDlg.mItemMaxNum;
        mItemSellDlg.mLblItemNum.text = "" + mItemSellNum;
        mItemSellDlg.mLblCoinNum.text = "" + mItemSellNum * mItemSellDlg.mItemPrice;
    }

    /// <summary>
    /// Also unlocks, so a pending Lock does not outlive the popups it was guarding.
    /// </summary>
    void CloseSubUIWhenMsgOpened() {
        mItemUseMsg.setVisible(false);
        mItemSellDlg.setVisible(false);
        Unlock();
    }

    /// <summary>
    /// Shows the first reward in the single-item view. An empty list only logs a warning, but
    /// isUsing is still cleared.
    /// </summary>
    private void OnCloseItemUseMsg(int number, object obj)
    {
        if(isFromInterrupt) {
            isFromInterrupt = false;
            isUsing = false;
            return;
        }
        mRewardNum = 0;
        mItemUseMsg.setVisible(false);
        if(mRewardList.Count > mRewardNum)
            mItemUseMsg.Play(mRewardList[mRewardNum]);
        else {
            Utility.DebugLogWarning("=====> reward list is empty");
        }
        isUsing = false;
        mMsgBox = null;
    }

    /// <summary>
    /// Hands the whole reward list to the multi-item view and clears the pending-use flag.
    /// </summary>
    private void OnCloseItemMultiUseMsg(int number, object obj)
    {
        if(isFromInterrupt) {
            isFromInterrupt = false;
            isUsing = false;
            return;
        }
        mRewardNum = 0;
        mItemUseMsg.setVisible(false);
        // Play multi items
        mItemUseMsg.PlayMulti(mRewardList);
        isUsing = false;
        mMsgBox = null;
    }

    /// <summary>
    /// With nothing rewarded, the used item is accounted for by refetching the inventory after
    /// clearing the slots.
    /// </summary>
    private void OnCloseItemNoUseMsg(int number, object obj)
    {
        mRewardNum = 0;
        isUsing = false;
        mMsgBox = null;
        OnPanelInit();

        mInventoryProxy.RequestOverlappableItemInventory();
        Lock();
        ClearStoreList();
    }

    /// <summary>
    /// Dismissing the reward view refetches the inventory; the slots are cleared now and refilled
    /// when the response runs InitItemBagList.
    /// </summary>
    private void OnItemUseOk(object sender, object context)
    {
        OnPanelInit();

        mItemUseMsg.setVisible(false);
        mInventoryProxy.RequestOverlappableItemInventory();
        Lock();

        ClearStoreList();
    }

    /// <summary>
    /// Same refresh path as the single-use OK button.
    /// </summary>
    private void OnItemAllUseOk(object sender, object context)
    {
        OnPanelInit();
        
        mItemUseMsg.setVisible(false);
        mInventoryProxy.RequestOverlappableItemInventory();
        Lock();
        
        ClearStoreList();
    }

    /// <summary>
    /// Empties every slot object but keeps the slots, so InitItemBagList can refill them without
    /// creating new ones.
    /// </summary>
    private void ClearStoreList()
    {
        NvUIListItemBase[] tmpItems = mItemBagList.ItemList;
        for(int i = 0; i < tmpItems.Length; ++i) {
           NvScrollItem tmpItem = tmpItems[i] as NvScrollItem;
           tmpItem.ClearItemSlot();
        }
    }
}
