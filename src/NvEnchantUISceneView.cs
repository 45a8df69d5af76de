/*
 * Runs the enchant screen. A grid shows the player's scrolls. Selecting a scroll shows its target
 * equipment icon, gold cost, building-level requirement and up to three materials as
 * owned/required counts, and the player can sell the scroll, go to a dungeon for a material, or
 * use the scroll. Data comes from proxies taken from the current player. The view registers as
 * their listener, and replies arrive in OnPlayerDataOk. The first open requests the scroll list
 * and material inventory; static caches let later opens skip those requests. A successful use runs
 * a chain of server reply, material tween, shake, forge scene and result dialog, and Lock/Unlock
 * bracket each request.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Implements IPlayerDataListener so each proxy it registers with in registerProxy reports replies
/// through OnPlayerDataOk and OnPlayerDataFailed, keyed by the message id it registered.
/// </summary>
public class NvEnchantUISceneView : MonoBehaviour, IPlayerDataListener
{
    private NvCommonUIManager mCommonUIManager = null;

    /// <summary>
    /// Indexed by EFunction: Sell, Forward and Enchant. Awake subscribes to every entry, so each
    /// slot must be assigned in the inspector before the object wakes.
    /// </summary>
    public NvUIButton[] m_btnFunctionGroup = new NvUIButton[(int)EFunction._eFunc_Number_];
    public NvUIList mScrollBagList = null;
    public GameObject mScrollBagSlotPrefab = null;
    /// <summary>
    /// Total slot count in the grid. Apply divides it by mScrollListRow to get columns, for example
    /// 12 slots over 3 rows gives 4 columns. Integer division drops any remainder.
    /// </summary>
    public int mScrollSlotNumber = 0;
    private int mScrollListRow = 3;
    /// <summary>
    /// Holds whichever list LoadListData or ReadCache2Data last assigned, the proxy's own list or
    /// the static cache's list, by reference.
    /// </summary>
    private List<NvPlayerData.NvScrollAttrData> mCharaEquipScrollList = new List<NvPlayerData.NvScrollAttrData>();
    public NvUIImage mEquipImg = null;
    public UIAtlas itemIconAtlas = null;
    private Vector3 itemIconScale = new Vector3(64, 64, 0);

    /// <summary>
    /// Slot i of each per-material array matches material m1, m2 or m3 of the selected scroll;
    /// mMaterialAniImg below uses the same indices.
    /// </summary>
    public NvMaterialDisplayGroup[] mMaterialDisplayGroup = new NvMaterialDisplayGroup[3];
    public NvEquipBaseDisplayGroup[] mEquipBaseDisplayGroup = new NvEquipBaseDisplayGroup[1];
    public NvScrollDisplayGroup[] mScrollDisplayGroup = new NvScrollDisplayGroup[1];

    /// <summary>
    /// Display names and descriptions keyed by item id as a string. Many lookups use the indexer
    /// directly, so any scroll, material or equipment id shown must have an entry.
    /// </summary>
    private Dictionary<string, DictItem> equipDict = new Dictionary<string, DictItem>();
    /// <summary>
    /// Icon resources keyed by item id string, then by the inner key "0", whose res_filename is the
    /// sprite name.
    /// </summary>
    private Dictionary<string, Dictionary<string, CommonRes>> resource = new Dictionary<string, Dictionary<string, CommonRes>>();
    /// <summary>
    /// Decides what a function-button click acts on. Sell only works while a scroll is selected;
    /// Forward only works while a material slot is selected.
    /// </summary>
    private EOnSlotStatus mOnSlotStatus;
    private NvPlayerData.NvScrollAttrData mCurrentScrollData = null;
    /// <summary>
    /// Owned count per material slot, in order m1, m2, m3, rebuilt by getCurrentMaterialData each
    /// time a scroll is selected. ResetMaterialRequireNumber lowers it after a successful use.
    /// </summary>
    private List<int> mCurrentMaterialAmount = new List<int>();
    public NvUIImage[] mMaterialAniImg = new NvUIImage[3];

    private NvScrollItem mSelectScrollItem = null;

    /// <summary>
    /// One-shot flag. InitScrollBagList sets it once slots are filled, and InitCharaSelectOne
    /// consumes it to select slot 0.
    /// </summary>
    private bool m_selectDefaultOne = false;
    /// <summary>
    /// Number of materials the selected scroll needs, 1 to 3, set by setMaterialRequireDisplay. It
    /// bounds the loops in ResetMaterialRequireNumber and ScrollUseAniFunction and the check in
    /// OnDisplayItemSelected.
    /// </summary>
    private int mMaterialTypeNumber = 0;

    public BoxCollider m_LockDownCollider;
    public NvEquipCraftUITab2 m_TabDlg = null;

    private NvPlayer mCurrentPlayer = null;
    private NvCharaScrollListProxy mCharaScrollListProxy = null;
    private NvCharaScrollUseProxy mCharaScrollUseProxy = null;
    private NvInventoryProxy mInventoryProxy = null;
    /// <summary>
    /// AsyncDisplayMaterialInfo polls this flag before reading counts. LoadInventoryData sets it
    /// when fresh inventory arrives, and ReadCache2Data sets it when cached data is used.
    /// </summary>
    private bool isGetInventory = false;
    private NvShopProxy mShopProxy = null;
    private NvDungeonAvailProxy mDungeonAvailProxy = null;
    /// <summary>
    /// Dungeon and item id of the selected material slot, copied in OnDisplayItemSelected and read
    /// by the Forward button.
    /// </summary>
    private int mCurrentMaterialDungeon = 0;
    private int mCurrentMaterialID = 0;
    /// <summary>
    /// Stays true from the enchant request until the result dialog is dismissed or the request
    /// fails, so further Enchant clicks are ignored during that time.
    /// </summary>
    private bool IsinEnchant = false;
    private NvLocalizationManager mLocalMgr = null;
    private NvPlayerManager mPlayerMgr = null;
    private NvConstructionView mConstructionView = null;
    private bool m_inited = false;
    private NvSoundController mSoundController = null;
    private SceneManager mSceneMgr = null;
    /// <summary>
    /// Static, so it is shared by every instance and survives closing the view. LoadListData sets
    /// it; Awake, a successful use, a sale and a refused dungeon clear it, and a cleared flag
    /// forces fresh requests on the next registerProxy.
    /// </summary>
    public static bool isCache = false;

    /// <summary>
    /// Static copies filled from proxy replies. They outlive this component, and the cached path of
    /// registerProxy reads them instead of sending requests.
    /// </summary>
    private static NvCharaScrollListDataCache mCharaScrollListDataCache = null;
    private static Dictionary<int, NvInventoryProxy.NvOverlappableItem> mMaterialInventoryCache = null;

    private NvItemSellDlg mItemSellDlg = null;
    public GameObject mItemSellDlgPrefab = null;
    /// <summary>
    /// Quantity chosen in the sell dialog. The plus and minus handlers keep it between 1 and the
    /// dialog's maximum; it is sent with the sale and subtracted from the slot's count when the
    /// reply arrives.
    /// </summary>
    private int mItemSellNum = 0;

    private NvEquipSmithDialog mEquipSmithDialog = null;
    public GameObject mEquipSmithDialogPrefab = null;
    /// <summary>
    /// True while the result dialog is shown, so CloseSubUIWhenMsgOpened knows to dismiss it
    /// through OnScrollUseResultOk.
    /// </summary>
    private bool isSmithDlgPopUp = false;
    /// <summary>
    /// Turns the lock-down collider on and disables the scroll list. Lock and Unlock are not
    /// counted, so one Unlock reverses any number of earlier Lock calls.
    /// </summary>
    public void Lock()
    {
        if (m_LockDownCollider != null)
        {
            m_LockDownCollider.enabled = true;
        }
        mScrollBagList.setEnable(false);
    }

    public void Unlock()
    {
        if (m_LockDownCollider != null)
        {
            m_LockDownCollider.enabled = false;
        }
        mScrollBagList.setEnable(true);
    }
    /// <summary>
    /// Forwards to the tab dialog, which must be assigned.
    /// </summary>
    public void LockTab(bool islock)
    {
        if (islock) m_TabDlg.Lock();
        else m_TabDlg.Unlock();
    }
    /// <summary>
    /// Gets the current player lazily. While the player manager has none, mCurrentPlayer stays null
    /// and InternalInit runs again every frame.
    /// </summary>
    protected void Update()
    {
        if (mCurrentPlayer == null)
        {
            mCurrentPlayer = NvPlayerManager.getInstance().CurrentPlayer;
            InternalInit();
        }

        // For as long as a common message box is open, the sell dialog and any result dialog are
        // closed on every frame.
        if (mCommonUIManager != null && mCommonUIManager.IsMessageBoxOpen)
        {
            CloseSubUIWhenMsgOpened();
        }
    }
    
    /// <summary>
    /// Selects the first slot only when a fill has just finished, then clears the flag so later
    /// calls do nothing.
    /// </summary>
    private void InitCharaSelectOne()
    {
        if (m_selectDefaultOne)
        {
            m_selectDefaultOne = false;
            mScrollBagList.setEnable(true);
            mScrollBagList.selectItem(0);
        }
    }

    /// <summary>
    /// When the application is paused, the sell and result dialogs close just as they do for a
    /// message box.
    /// </summary>
    void OnApplicationPause(bool bPause)
    {
        if (bPause)
        {
            CloseSubUIWhenMsgOpened();
        }
    }

    /// <summary>
    /// Connects button events, gathers singleton managers, and clears the static isCache so the
    /// first open after this component wakes sends fresh requests. Each material item gets this
    /// object as its controller.
    /// </summary>
    protected void Awake()
    {
        //update all function button info
        foreach (NvUIButton button in m_btnFunctionGroup)
        {
            button.eventOnClick += new OnElementTriggered(OnFuncBtnClicked);
            button.eventOnClickWhileDisabled += new OnElementTriggered(OnFuncBtnClickedWhileDisabled);
        }
        mCommonUIManager = (Singlton.getInstance("NvCommonUIManager") as NvCommonUIManager);
        mSoundController = (Singlton.getInstance("NvSoundController") as NvSoundController);
        mSceneMgr = (Singlton.getInstance("SceneManager") as SceneManager);
        isCache = false;
        m_inited = true;
        m_IsOpen = false;
        mLocalMgr = (Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager);
        mPlayerMgr = (Singlton.getInstance("NvPlayerManager") as NvPlayerManager);
        foreach (NvMaterialDisplayGroup group in mMaterialDisplayGroup)
        {
            group.mMaterialItem.dlgControllr = gameObject;
        }
    }
    #region dlg init
    private bool m_IsOpen = false;
    /// <summary>
    /// Opens or closes the view. Opening activates the object, sizes the grid, resets the animation
    /// images, builds the sell and result dialogs, blanks the panel and starts loading data.
    /// Closing unregisters listeners, empties the grid, destroys both dialogs and deactivates the
    /// object.
    /// </summary>
    public void Apply(bool isopen)
    {
        m_IsOpen = isopen;
        if (isopen)
        {
            gameObject.SetActive(true);

            // For example, 12 slots with 3 rows gives 4 columns. InitScrollBagList depends on this
            // value for its slot-to-data mapping, so it must be set before any fill.
            mScrollBagList.columns = mScrollSlotNumber / mScrollListRow;
            // Must run after the material groups exist, because it copies their positions onto the
            // animation images.
            ScrollUseAniInit();

            // The dialogs are created on every open and attached to the system UI camera. Their
            // own UIPanel is removed, and closing destroys them.
            GameObject itemSellDlgObject = Utility.Instantiate(mItemSellDlgPrefab) as GameObject;
            itemSellDlgObject.name = mItemSellDlgPrefab.name;
            if (itemSellDlgObject.GetComponent<UIPanel>() != null)
            {
                UnityEngine.Object.Destroy(itemSellDlgObject.GetComponent<UIPanel>());
            }
            itemSellDlgObject.transform.parent = mCommonUIManager.SystemUICameraTransform;
            mItemSellDlg = itemSellDlgObject.GetComponent<NvItemSellDlg>();
            mItemSellDlg.init(mCommonUIManager);
            // All six sell-dialog buttons feed handlers that share mItemSellNum; the dialog starts
            // hidden until a Sell click.
            mItemSellDlg.mBtnOk.eventOnClick += new OnElementTriggered(OnSellOk);
            mItemSellDlg.mBtnCancel.eventOnClick += new OnElementTriggered(OnSellCancel);
            mItemSellDlg.mBtnPlus.eventOnClick += new OnElementTriggered(OnSellPlus);
            mItemSellDlg.mBtnDecrease.eventOnClick += new OnElementTriggered(OnSellDecrease);
            mItemSellDlg.mBtnMin.eventOnClick += new OnElementTriggered(OnSellMin);
            mItemSellDlg.mBtnMax.eventOnClick += new OnElementTriggered(OnSellMax);
            mItemSellDlg.setVisible(false);

            GameObject equipSmithDlgObject = Utility.Instantiate(mEquipSmithDialogPrefab) as GameObject;
            equipSmithDlgObject.name = mEquipSmithDialogPrefab.name;
            if (equipSmithDlgObject.GetComponent<UIPanel>() != null)
            {
                UnityEngine.Object.Destroy(equipSmithDlgObject.GetComponent<UIPanel>());
            }
            equipSmithDlgObject.transform.parent = mCommonUIManager.SystemUICameraTransform;
            mEquipSmithDialog = equipSmithDlgObject.GetComponent<NvEquipSmithDialog>();
            mEquipSmithDialog.init(mCommonUIManager);
            // The result dialog's OK button updates the used scroll's count and releases the
            // enchant guard.
            mEquipSmithDialog.mBtnOk.eventOnClick += new OnElementTriggered(OnScrollUseResultOk);
            mEquipSmithDialog.setVisible(false);

            // Blanks the panel before InternalInit, so any cached data that fills the grid lands
            // on an empty panel.
            OnPanelInit();
            InternalInit();
            // Removing the handler before adding it keeps exactly one subscription across repeated
            // opens.
            mScrollBagList.eventOnItemSelected -= OnListItemSelected;
            mScrollBagList.eventOnItemSelected += OnListItemSelected; //注册物品滚动列表选中响应  

            // These flags are reset after InternalInit. On the cached path ReadCache2Data sets
            // isGetInventory two frames later, and on the request path the inventory reply sets
            // it.
            IsinEnchant = false;
            isGetInventory = false;
        }
        else
        {
            // Closing destroys the dialogs and empties the list. OnDlgClose also drops the list
            // reference.
            unregisterProxy();
            if (mScrollBagList != null)
            {
                foreach (NvScrollItem item in mScrollBagList.ItemList)
                {
                    item.ClearItemSlot();
                }
                mScrollBagList.clearList();
            }
            if (mItemSellDlg != null)
            {
                Destroy(mItemSellDlg.gameObject);
            }
            if (mEquipSmithDialog != null)
            {
                Destroy(mEquipSmithDialog.gameObject);
            }
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fills the grid. Slots are numbered row by row, but data goes down columns: row = i /
    /// columns, column = i % columns, index = row + column * mScrollListRow. With 4 columns and 3
    /// rows, slot 1 shows item 3 and slot 4 shows item 1. Slots whose index is past the data count
    /// get no item.
    /// </summary>
    private void InitScrollBagList()
    {
        if (mScrollBagSlotPrefab != null && mScrollSlotNumber > 0)
        {
            if (mScrollBagList.ItemCount <= 0)//if scroll list has not init yet
            {
                //use atlas recorder to recorder needed atlas
                //use holdtable to load atlas tex before creat atlas
                NvAtlasRecorder atlasRecorder = Singlton.getInstance("NvAtlasRecorder") as NvAtlasRecorder;
                AtlasHoldTable holdTable = (Singlton.getInstance("AtlasHoldTable") as AtlasHoldTable);
                string[] needAtlasNames = atlasRecorder.GetUINeedAtlas(mScrollBagSlotPrefab.name);
                // On the first fill, slots are created only after the atlas textures the slot
                // prefab needs are preloaded. The default selection therefore happens inside this
                // callback, after the slots exist.
                holdTable.PreLoadAtlasTex(needAtlasNames, delegate()
                {
                    for (int i = 0; i < mScrollSlotNumber; i++)
                    {
                        NvScrollItem newSlot = mScrollBagList.createItem(mScrollBagSlotPrefab) as NvScrollItem;
                        // Each slot is pushed to z -100 while its x and y are kept.
                        newSlot.transform.localPosition = new Vector3(newSlot.transform.localPosition.x, newSlot.transform.localPosition.y, -100f);
                        newSlot.index = i;

                        int row = i / mScrollBagList.columns;
                        int column = i % mScrollBagList.columns;
                        int index = row + column * mScrollListRow;

                        if (index < mCharaEquipScrollList.Count)
                        {
                            newSlot.SetItemSlot(itemIconAtlas, setResourceName(mCharaEquipScrollList[index], (int)EItemType.eType_Scroll), mCharaEquipScrollList[index].amount, itemIconScale, mCharaEquipScrollList[index].scroll_id);
                            newSlot.itemData = mCharaEquipScrollList[index];
                            newSlot.mItemSelect.setVisible(false);
                        }
                    }
                    m_selectDefaultOne = true;
                    InitCharaSelectOne();
                });
            }
            else
            {
                // Reuse path: the existing slots are rewritten in place with the same mapping.
                // Each slot's number label is hidden first; slots that get data are then set again
                // through SetItemSlot.
                NvUIListItemBase[] itemList = mScrollBagList.ItemList;
                for (int i = 0; i < mScrollSlotNumber; i++)
                {
                    NvScrollItem oldSlot = itemList[i] as NvScrollItem;
                    oldSlot.mItemNumber.setVisible(false);
                    oldSlot.transform.localPosition = new Vector3(oldSlot.transform.localPosition.x, oldSlot.transform.localPosition.y, -100f);
                    oldSlot.index = i;

                    int row = i / mScrollBagList.columns;
                    int column = i % mScrollBagList.columns;
                    int index = row + column * mScrollListRow;

                    if (index < mCharaEquipScrollList.Count)
                    {
                        oldSlot.SetItemSlot(itemIconAtlas, setResourceName(mCharaEquipScrollList[index], (int)EItemType.eType_Scroll), mCharaEquipScrollList[index].amount, itemIconScale, mCharaEquipScrollList[index].scroll_id);
                        oldSlot.itemData = mCharaEquipScrollList[index];
                        oldSlot.mItemSelect.setVisible(false);
                    }
                }
                m_selectDefaultOne = true;
                InitCharaSelectOne();
            }
        }
        else//if passed scroll but does not set size
        {
            // Without a prefab or slot count, the flag is set but nothing is selected here.
            m_selectDefaultOne = true;
        }
    }

    /// <summary>
    /// Each proxy is fetched from the player at most once per instance, because a non-null field is
    /// kept. registerProxy still runs on every call, and so do its requests or cache read.
    /// </summary>
    private void InternalInit()
    {
        if (mCurrentPlayer != null && mCharaScrollListProxy == null)
        {
            mCharaScrollListProxy = mCurrentPlayer.GetProxy((int)NvProxy.EProxyType.ePT_CharaScrollList) as NvCharaScrollListProxy;
        }
        if (mCurrentPlayer != null && mCharaScrollUseProxy == null)
        {
            mCharaScrollUseProxy = mCurrentPlayer.GetProxy((int)NvProxy.EProxyType.ePT_CharaScrollUse) as NvCharaScrollUseProxy;
        }
        if (mCurrentPlayer != null && mInventoryProxy == null)
        {
            mInventoryProxy = mCurrentPlayer.GetProxy((int)NvProxy.EProxyType.ePT_Inventory) as NvInventoryProxy;
        }
        if (mCurrentPlayer != null && mDungeonAvailProxy == null)
        {
            mDungeonAvailProxy = mCurrentPlayer.GetProxy((int)NvProxy.EProxyType.ePT_DungeonAvail) as NvDungeonAvailProxy;
        }
        if (mCurrentPlayer != null && mShopProxy == null)
        {
            mShopProxy = mCurrentPlayer.GetProxy((int)NvProxy.EProxyType.ePT_Shop) as NvShopProxy;
        }
        mScrollBagList.resetListPosition();
        registerProxy();
    }

    /// <summary>
    /// Waits for two end-of-frame points before reading the cache. It is started by name, so it can
    /// also be stopped by that name.
    /// </summary>
    private IEnumerator AsyncReadCache2Data()
    {
        for (int i = 0; i < 2; i++)
        {
            yield return new WaitForEndOfFrame();
        }
        ReadCache2Data();
    }

    /// <summary>
    /// Registers for every message this view handles. When isCache is false, it requests the scroll
    /// list and material inventory and locks until the replies arrive. When isCache is true, it
    /// sends neither request: the list comes from the static cache, and material counts come from
    /// mMaterialInventoryCache.
    /// </summary>
    private void registerProxy()
    {
        if (mCharaScrollListProxy != null)
        {
            mCharaScrollListProxy.RegisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_SCROLL_LIST, this);
            //send list data request is not had been opened before, if had been use read from cache
            if (!isCache)
            {
                mCharaScrollListProxy.RequestCharaScrollList(EScrollType.EST_EQUIP);
                Lock();
            }
            else if (isCache)
            {
                StartCoroutine("AsyncReadCache2Data");
            }
        }
        if (mCharaScrollUseProxy != null)
        {
            mCharaScrollUseProxy.RegisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_SCROLL_USE_EQUIP, this);
        }
        if (mInventoryProxy != null)
        {
            mInventoryProxy.RegisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_USER_MATERIAL_INVENTORY, this);
            if (!isCache)
            {
                mInventoryProxy.RequestOverlappableItemInventory();
                Lock();
            }
        }
        if (mDungeonAvailProxy != null)
        {
            mDungeonAvailProxy.RegisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_DUNGEON_AVAIL, this);
        }
        if (mShopProxy != null)
        {
            mShopProxy.RegisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_SHOP_SELL, this);
        }
    }

    /// <summary>
    /// Mirrors registerProxy message for message, so no proxy keeps calling this view after it
    /// closes.
    /// </summary>
    private void unregisterProxy()
    {
        if (mCharaScrollListProxy != null)
        {
            mCharaScrollListProxy.UnregisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_SCROLL_LIST, this);
        }
        if (mCharaScrollUseProxy != null)
        {
            mCharaScrollUseProxy.UnregisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_SCROLL_USE_EQUIP, this);
        }
        if (mInventoryProxy != null)
        {
            mInventoryProxy.UnregisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_USER_MATERIAL_INVENTORY, this);
        }
        if (mDungeonAvailProxy != null)
        {
            mDungeonAvailProxy.UnregisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_DUNGEON_AVAIL, this);
        }
        if (mShopProxy != null)
        {
            mShopProxy.UnregisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_SHOP_SELL, this);
        }
    }

    /// <summary>
    /// Close path that also locks the view, hides the scroll, base info, target icon and every
    /// function button, and nulls both dialog fields after destroying them.
    /// </summary>
    public void OnDlgClose()
    {
        Lock();
        setScrollDisplay(false);
        setEquipBaseDisplay(false);
        mEquipImg.setVisible(false);
        for (int i = 0; i < m_btnFunctionGroup.Length; i++)
        {
            m_btnFunctionGroup[i].setVisible(false);
        }
        if (mScrollBagList != null)
        {
            foreach (NvScrollItem item in mScrollBagList.ItemList)
            {
                item.ClearItemSlot();
            }
            mScrollBagList.clearList();
            mScrollBagList = null;
        }
        unregisterProxy();
        if (mItemSellDlg != null)
        {
            Destroy(mItemSellDlg.gameObject);
        }
        if (mEquipSmithDialog != null)
        {
            Destroy(mEquipSmithDialog.gameObject);
        }
        mItemSellDlg = null;
        mEquipSmithDialog = null;
    }

    /// <summary>
    /// Plays the refusal sound for clicks on disabled function buttons.
    /// </summary>
    private void OnFuncBtnClickedWhileDisabled(System.Object sender, System.Object context)
    {
        (Singlton.getInstance("NvSoundController") as NvSoundController).PlaySeAndFadeBgm("se_unable");
    }

    /// <summary>
    /// Ignores clicks while the grid is being pressed. Each button only acts in its matching state:
    /// Sell needs a selected scroll, Forward needs a selected material, and Enchant needs no
    /// enchant in progress.
    /// </summary>
    private void OnFuncBtnClicked(System.Object sender, System.Object context)
    {
        if (mScrollBagList != null && mScrollBagList.isPressed)
        {
            return;
        }
        NvUIButton sendButton = sender as NvUIButton;
        //click to sell
        if (sendButton == m_btnFunctionGroup[(int)EFunction.eFunc_Sell]
            && mOnSlotStatus == EOnSlotStatus.eOn_Scroll)
        {
            // The sale always starts at quantity 1. The maximum is parsed from the number label on
            // the selected slot, so that label must hold an integer.
            mItemSellNum = 1;
            NvItemInfo item = new NvItemInfo();
            item.itemName = equipDict[mCurrentScrollData.scroll_id + ""].name;
            item.iconName = mCurrentScrollData.iconName;
            item.iconScale = itemIconScale;
            item.itemMaxNum = int.Parse(mSelectScrollItem.mItemNumber.text);
            // Integer division, so a price of 25 gives a sell price of 12.
            item.itemPrice = mCurrentScrollData.price / 2;
            item.coinName = mLocalMgr.GetValue("GetCoin") + mLocalMgr.GetValue("Colon");
            mItemSellDlg.Play(item);
        }
        //click to get
        if (sendButton == m_btnFunctionGroup[(int)EFunction.eFunc_Forward]
            && mOnSlotStatus == EOnSlotStatus.eOn_Material)
        {
            // These two material ids get a localized message box instead of a dungeon-availability
            // request.
            if (mCurrentMaterialID == 200100)
            {
                string messageInfo = mLocalMgr.GetValue("GetMaterialIronInfo");
                mCommonUIManager.showMessageBox(messageInfo, string.Empty, NvMessageBox.EMessageBoxStyle.eStyle_OkayOnly);
            }
            else if (mCurrentMaterialID == 200200)
            {
                string messageInfo = mLocalMgr.GetValue("GetMaterialWaterInfo");
                mCommonUIManager.showMessageBox(messageInfo, string.Empty, NvMessageBox.EMessageBoxStyle.eStyle_OkayOnly);
            }
            else
            {
                // The reply arrives as DUNGEON_AVAIL in OnPlayerDataOk, which unlocks and may
                // switch scenes.
                mDungeonAvailProxy.RequestDungeonAvail(mCurrentMaterialDungeon);
                Lock();
            }
        }
        //click to enchant
        if (sendButton == m_btnFunctionGroup[(int)EFunction.eFunc_Enchant] && !IsinEnchant)
        {
            // A full equipment bag stops the request before anything is sent.
            if (mCurrentPlayer.isBagFull(E_SLOT_TYPE.E_EQUIPMENT))
            {
                string messageInfo = mLocalMgr.GetValue("Equip") + mLocalMgr.GetValue("BagisFull");
                mCommonUIManager.showMessageBox(messageInfo, string.Empty, NvMessageBox.EMessageBoxStyle.eStyle_OkayOnly);
                IsinEnchant = false;
            }
            else
            {
                if (mCharaScrollUseProxy != null)
                {
                    // Dragging stays disabled until the forge animation finishes; OnForgeAniFinish
                    // turns it back on, or a failed request does.
                    mScrollBagList.DraggableCameraEnable(false);
                    IsinEnchant = true;
                    mCharaScrollUseProxy.RequestCharaScrollUse(mCurrentScrollData.scroll_id, mCurrentScrollData.scroll_type);
                    Lock();
                }
            }
        }
    }

    private void OnSellDlgEndModel(int result)
    { }
    #endregion
    #region Proxy response
    /// <summary>
    /// Dispatches each reply by message id. Every branch unlocks the view except a successful
    /// scroll use, where ScrollUseAniFunction keeps input blocked until the forge animation ends.
    /// </summary>
    public void OnPlayerDataOk(NvPlayer player, uint msgId, System.Object msgObj, System.Object userObj)
    {
        switch ((NetworkUtils.ENetworkCmd)msgId)
        {
            case NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_SCROLL_LIST:
                {
                    LoadListData();
                }
                break;
            case NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_SCROLL_USE_EQUIP:
                {
                    // Success path: counts the new equipment in the bag, takes the used materials
                    // off the shown counts and the inventory, redraws the requirements, clears
                    // both screens' caches and starts the animation. IsinEnchant stays true until
                    // the result dialog is dismissed.
                    if (mCharaScrollUseProxy.isSuccess)
                    {
                        mCurrentPlayer.equip_in_bag += 1;
                        // Runs before the redraw so the display shows the lowered counts. For
                        // example, owning 5 of a material that needs 3 leaves 2, shown in red as
                        // "2/3", which disables Enchant.
                        ResetMaterialRequireNumber(mSelectScrollItem.itemData as NvPlayerData.NvScrollAttrData);
                        //use scroll, update new limit require number
                        bool enchantFlag = setMaterialRequireDisplay(mSelectScrollItem.itemData as NvPlayerData.NvScrollAttrData);
                        if (enchantFlag)
                        {
                            m_btnFunctionGroup[(int)EFunction.eFunc_Enchant].setEnable(true);
                        }
                        else
                        {
                            m_btnFunctionGroup[(int)EFunction.eFunc_Enchant].setEnable(false);
                        }
                        Unlock();
                        isCache = false;
                        // Also clears the equipment screen's cache, so that screen requests fresh
                        // data on its next open.
                        NvEquipmentUISceneView.isCache = false;
                        ScrollUseAniFunction();
                    }
                    else
                    {
                        IsinEnchant = false;
                        mScrollBagList.DraggableCameraEnable(true);
                        Unlock();
                    }
                }
                break;
            case NetworkUtils.ENetworkCmd.eNC_MSG_DUNGEON_AVAIL:
                {
                    // A value of 1 records the dungeon and opens the area scene. Any other value
                    // only unlocks and clears the cache.
                    if (mCurrentPlayer.dungeon_avail == 1)
                    {
                        mPlayerMgr.SetDungeonId(mCurrentMaterialDungeon);
                        Unlock();
                        ChangeToArea();
                    }
                    else
                    {
                        Unlock();
                        isCache = false;
                    }
                }
                break;
            case NetworkUtils.ENetworkCmd.eNC_MSG_SHOP_SELL:
                {
                    // Subtracts the sold quantity from the slot's label count. For example, 5 with
                    // 2 sold shows 3; 3 with 3 sold, or a label of 1, clears the slot and blanks
                    // the panel. The data list is not changed here, so isCache is cleared to force
                    // a fresh request next time.
                    int itemNum = int.Parse(mSelectScrollItem.mItemNumber.text);
                    if (itemNum > 1)
                    {
                        itemNum = itemNum - mItemSellNum;
                        if (itemNum > 0)
                        {
                            mSelectScrollItem.mItemNumber.text = "" + itemNum;
                        }
                        else
                        {
                            mSelectScrollItem.ClearItemSlot();
                            OnPanelInit();
                        }
                    }
                    else if (itemNum <= 1)
                    {
                        mSelectScrollItem.ClearItemSlot();
                        OnPanelInit();
                    }
                    Unlock();
                    isCache = false;
                }
                break;
            case NetworkUtils.ENetworkCmd.eNC_MSG_USER_MATERIAL_INVENTORY:
                {
                    // Stores the material inventory and unlocks. This reply also releases
                    // AsyncDisplayMaterialInfo if it is waiting.
                    LoadInventoryData();
                    Unlock();
                }
                break;
        }
    }
    private void ChangeToArea()
    {
        (Singlton.getInstance("AreaSceneSingltonControler") as AreaSceneSingltonControler).Open(false);
    }

    /// <summary>
    /// Handles a fresh scroll list. It marks the cache valid, takes the proxy's list, merges names
    /// and resources, and copies the list and both dictionaries into a new static cache object. The
    /// copies hold the same entry objects as the proxy. It then fills the grid and unlocks.
    /// </summary>
    private void LoadListData()
    {
        isCache = true;
        mCharaEquipScrollList = mCharaScrollListProxy.CharaEquipScrollList;
        UpdateEquipDict_Res(mCharaScrollListProxy.ScrollDict, mCharaScrollListProxy.ScrollRes);

        /////cache LIST to accelerate open speed
        mCharaScrollListDataCache = new NvCharaScrollListDataCache();
        mCharaScrollListDataCache.mCharaEquipScrollList.Clear();
        foreach (NvPlayerData.NvScrollAttrData itemData in mCharaScrollListProxy.CharaEquipScrollList)
        {
            mCharaScrollListDataCache.mCharaEquipScrollList.Add(itemData);
        }
        mCharaScrollListDataCache.mScrollDict.Clear();
        foreach (var kv in mCharaScrollListProxy.ScrollDict)
        {
            mCharaScrollListDataCache.mScrollDict.Add(kv.Key, kv.Value);
        }
        mCharaScrollListDataCache.mScrollRes.Clear();
        foreach (var kv in mCharaScrollListProxy.ScrollRes)
        {
            mCharaScrollListDataCache.mScrollRes.Add(kv.Key, kv.Value);
        }

        InitScrollBagList();
        Unlock();
    }
    /// <summary>
    /// Rebuilds the grid from the static cache. It marks inventory as ready because material counts
    /// will then come from mMaterialInventoryCache.
    /// </summary>
    private void ReadCache2Data()
    {
        Lock();
        isGetInventory = true;
        mCharaEquipScrollList = mCharaScrollListDataCache.mCharaEquipScrollList;
        UpdateEquipDict_Res(mCharaScrollListDataCache.mScrollDict, mCharaScrollListDataCache.mScrollRes);
        InitScrollBagList();
        Unlock();
    }
    /// <summary>
    /// Points the static inventory cache at the proxy's current material items and releases any
    /// waiting material display.
    /// </summary>
    private void LoadInventoryData()
    {
        isGetInventory = true;
        mMaterialInventoryCache = new Dictionary<int, NvInventoryProxy.NvOverlappableItem>();
        mMaterialInventoryCache.Clear();
        // global:: is needed because the nested private EItemType hides the outer enum of the same
        // name.
        mMaterialInventoryCache = mInventoryProxy.GetItemsCache((int)global::EItemType.EIT_MATERIAL);///cache INVENTORY to accelerate open speed
    }

    /// <summary>
    /// Any failed request unlocks the view. A failed scroll use also releases the enchant guard and
    /// turns list dragging back on, which a success leaves for OnForgeAniFinish.
    /// </summary>
    public void OnPlayerDataFailed(NvPlayer player, uint msgId, string errMessage, System.Object userObj)
    {
        if ((NetworkUtils.ENetworkCmd)msgId == NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_SCROLL_USE_EQUIP)
        {
            IsinEnchant = false;
            mScrollBagList.DraggableCameraEnable(true);
        }
        Unlock();
    }
    #endregion
    #region Display setting

    /// <summary>
    /// Returns the right-hand panel to its empty state: all material items locked, scroll and base
    /// info hidden, Sell and Forward hidden, and Enchant disabled. It runs on open, when an empty
    /// slot replaces a selection, and when the selected scroll's stack runs out.
    /// </summary>
    private void OnPanelInit()
    {
        foreach (NvMaterialDisplayGroup displayGroup in mMaterialDisplayGroup)
        {
            displayGroup.mMaterialItem.LockItem();
        }
        setScrollDisplay(false);
        mEquipBaseDisplayGroup[0].mGoldName.text = mLocalMgr.GetValue("Gold");
        setEquipBaseDisplay(false);
        mEquipImg.setVisible(false);
        m_btnFunctionGroup[(int)EFunction.eFunc_Sell].setVisible(false);
        m_btnFunctionGroup[(int)EFunction.eFunc_Forward].setVisible(false);
        m_btnFunctionGroup[(int)EFunction.eFunc_Enchant].setEnable(false);
    }

    private void setEquipBaseDisplay(bool flag)
    {
        mEquipBaseDisplayGroup[0].mGoldName.setVisible(flag);
        mEquipBaseDisplayGroup[0].mGoldNumber.setVisible(flag);
        mEquipBaseDisplayGroup[0].mBuildingBaseLine.setVisible(flag);
        mEquipBaseDisplayGroup[0].mBuildingRequipLv.setVisible(flag);
    }

    private void setScrollDisplay(bool flag)
    {
        mScrollDisplayGroup[0].mScrollName.setVisible(flag);
        mScrollDisplayGroup[0].mScrollDesc.setVisible(flag);
    }

    /// <summary>
    /// Chooses the id by type and returns resource[id]["0"].res_filename, or an empty string when
    /// the id has no entry. Callers pass eType_Material_1 + i, so i = 1 gives eType_Material_2 and
    /// reads m2_id.
    /// </summary>
    private string setResourceName(NvPlayerData.NvScrollAttrData data, int type)
    {
        string resourcName = "";
        switch (type)
        {
            case (int)EItemType.eType_Scroll:
                if (resource.ContainsKey(data.scroll_id + ""))
                {
                    resourcName = resource[data.scroll_id + ""]["0"].res_filename;
                }
                break;
            case (int)EItemType.eType_Target:
                if (resource.ContainsKey(data.target_id + ""))
                {
                    resourcName = resource[data.target_id + ""]["0"].res_filename;
                }
                break;
            case (int)EItemType.eType_Material_1:
                if (resource.ContainsKey(data.m1_id + ""))
                {
                    resourcName = resource[data.m1_id + ""]["0"].res_filename;
                }
                break;
            case (int)EItemType.eType_Material_2:
                if (resource.ContainsKey(data.m2_id + ""))
                {
                    resourcName = resource[data.m2_id + ""]["0"].res_filename;
                }
                break;
            case (int)EItemType.eType_Material_3:
                if (resource.ContainsKey(data.m3_id + ""))
                {
                    resourcName = resource[data.m3_id + ""]["0"].res_filename;
                }
                break;
            default:
                break;
        }
        return resourcName;
    }
    #endregion
    #region Scorll list item select you can find how to get required material function here

    /// <summary>
    /// Selecting an empty slot when another slot was last selected removes that slot's highlight
    /// and blanks the panel. Selecting a slot with data highlights it, clears material selection,
    /// switches to scroll mode with Sell shown and fills in name and description. Material and cost
    /// display then starts asynchronously.
    /// </summary>
    private void OnListItemSelected(System.Object sender, System.Object context)
    {
        if (mCharaScrollListProxy != null)
        {
            NvScrollItem newItem = context as NvScrollItem;
            if (newItem.itemData == null && mScrollBagList.lastSelectedItem != null && mScrollBagList.lastSelectedItem != newItem)
            {
                NvScrollItem lastItem = mScrollBagList.lastSelectedItem as NvScrollItem;
                lastItem.mItemSelect.setVisible(false);
                OnPanelInit();
            }

            if (newItem != null && newItem.itemData != null)
            {
                newItem.mItemSelect.setVisible(true);
                if (mScrollBagList.lastSelectedItem != null && mScrollBagList.lastSelectedItem != newItem)
                {
                    NvScrollItem lastItem = mScrollBagList.lastSelectedItem as NvScrollItem;
                    lastItem.mItemSelect.setVisible(false);
                }

                mSelectScrollItem = newItem;

                for (int i = 0; i < 3; i++)
                {
                    mMaterialDisplayGroup[i].mMaterialItem.SelectItem(false);
                }

                mOnSlotStatus = EOnSlotStatus.eOn_Scroll;
                m_btnFunctionGroup[(int)EFunction.eFunc_Forward].setVisible(false);
                m_btnFunctionGroup[(int)EFunction.eFunc_Sell].setVisible(true);
                //set scroll info and display scroll info
                NvPlayerData.NvScrollAttrData scrollData = newItem.itemData as NvPlayerData.NvScrollAttrData;
                mCurrentScrollData = scrollData;
                // The icon name is stored on the scroll data because the sell dialog reads it from
                // there.
                mCurrentScrollData.iconName = setResourceName(scrollData, (int)EItemType.eType_Scroll);
                mScrollDisplayGroup[0].mScrollName.text = equipDict[scrollData.scroll_id + ""].name;
                mScrollDisplayGroup[0].mScrollDesc.text = equipDict[scrollData.scroll_id + ""].description;
                setScrollDisplay(true);
                StartCoroutine("AsyncDisplayMaterialInfo");
            }
        }
    }

    /// <summary>
    /// Waits one end-of-frame point, then polls every frame until inventory data is ready. A
    /// selection made during the first load therefore waits for the inventory reply before counts
    /// are read.
    /// </summary>
    private IEnumerator AsyncDisplayMaterialInfo()
    {
        yield return new WaitForEndOfFrame();
        do
        {
            yield return null;
        } while (!isGetInventory);
        getCurrentMaterialData();
        // Besides gold, the flag is also false when the building level or any material count falls
        // short.
        bool enchantFlag = setMaterialRequireDisplay(mCurrentScrollData); //如果当前账户金币不足，回调方法中将返回false
        if (enchantFlag)
        {
            m_btnFunctionGroup[(int)EFunction.eFunc_Enchant].setEnable(true);
        }
        else
        {
            m_btnFunctionGroup[(int)EFunction.eFunc_Enchant].setEnable(false);
        }
    }
    #endregion
    #region display item select you can find required material here

    /// <summary>
    /// Handles a click on one of the three material items. Indices past the scroll's material count
    /// are locked and hide their text and both buttons; for example, with 2 materials index 2 is
    /// locked because 2 &gt; 1. Empty items are ignored. Otherwise the item is selected, its name
    /// and description are shown, and the view switches to material mode.
    /// </summary>
    private void OnDisplayItemSelected(NvUIMaterialItem item)
    {
        if (mCharaScrollListProxy != null)
        {
            if (item != null)
            {
                for (int i = 0; i < 3; i++)
                {
                    if (i != item.index)
                    {
                        mMaterialDisplayGroup[i].mMaterialItem.SelectItem(false);
                    }
                }
                ////if not selected
                if (item.index > mMaterialTypeNumber - 1)
                {
                    mMaterialDisplayGroup[item.index].mMaterialItem.SelectItem(false);
                    mMaterialDisplayGroup[item.index].mMaterialItem.LockItem();
                    mMaterialDisplayGroup[item.index].mMaterialName2.setVisible(false);
                    mMaterialDisplayGroup[item.index].mMaterialDesc.setVisible(false);
                    m_btnFunctionGroup[(int)EFunction.eFunc_Forward].setVisible(false);
                    m_btnFunctionGroup[(int)EFunction.eFunc_Sell].setVisible(false);
                    return;
                }
                ////if selected
                else
                {
                    if (item.isEmpty)
                    {
                        return;
                    }
                    mMaterialDisplayGroup[item.index].mMaterialName2.text = equipDict[mMaterialDisplayGroup[item.index].mMaterialID + ""].name;
                    mMaterialDisplayGroup[item.index].mMaterialDesc.text = equipDict[mMaterialDisplayGroup[item.index].mMaterialID + ""].description;
                    mMaterialDisplayGroup[item.index].mMaterialName2.setVisible(true);
                    mMaterialDisplayGroup[item.index].mMaterialDesc.setVisible(true);
                    mMaterialDisplayGroup[item.index].mMaterialItem.SelectItem(true);
                    mOnSlotStatus = EOnSlotStatus.eOn_Material;
                    m_btnFunctionGroup[(int)EFunction.eFunc_Sell].setVisible(false);
                    // A dungeon id of 0 means there is no place to go, so Forward stays hidden for
                    // that material.
                    bool isConstructIcon = (mMaterialDisplayGroup[item.index].mMaterialDungeonID == 0);
                    m_btnFunctionGroup[(int)EFunction.eFunc_Forward].setVisible(!isConstructIcon);
                    mCurrentMaterialDungeon = mMaterialDisplayGroup[item.index].mMaterialDungeonID;
                    mCurrentMaterialID = mMaterialDisplayGroup[item.index].mMaterialID;
                    mSoundController.PlaySe("se_choose", false);
                }
            }
        }
    }

    /// <summary>
    /// Builds the three owned counts. When isCache is false they come from the inventory proxy;
    /// otherwise they come from the static cache. A missing material counts as 0 and clears its
    /// unlocked item. Ids whose quotient by 100000 is 1 or 3 are then overwritten from the craft
    /// tab's equipment or craft collections.
    /// </summary>
    private void getCurrentMaterialData()
    {
        mCurrentMaterialAmount.Clear();
        if (!isCache)
        {
            if (mInventoryProxy != null)
            {
                NvInventoryProxy.NvOverlappableItem material = null;
                material = mInventoryProxy.FindMaterial(mCurrentScrollData.m1_id);
                if (material != null)
                {
                    mCurrentMaterialAmount.Add(material.overlappedCount);
                }
                else
                {
                    mCurrentMaterialAmount.Add(0);
                    if (!mMaterialDisplayGroup[0].mMaterialItem.isLock)
                    {
                        mMaterialDisplayGroup[0].mMaterialItem.ClearItem();
                    }
                }
                material = mInventoryProxy.FindMaterial(mCurrentScrollData.m2_id);
                if (material != null)
                {
                    mCurrentMaterialAmount.Add(material.overlappedCount);
                }
                else
                {
                    mCurrentMaterialAmount.Add(0);
                    if (!mMaterialDisplayGroup[1].mMaterialItem.isLock)
                    {
                        mMaterialDisplayGroup[1].mMaterialItem.ClearItem();
                    }
                }
                material = mInventoryProxy.FindMaterial(mCurrentScrollData.m3_id);
                if (material != null)
                {
                    mCurrentMaterialAmount.Add(material.overlappedCount);
                }
                else
                {
                    mCurrentMaterialAmount.Add(0);
                    if (!mMaterialDisplayGroup[2].mMaterialItem.isLock)
                    {
                        mMaterialDisplayGroup[2].mMaterialItem.ClearItem();
                    }
                }
            }
        }
        else if (isCache && mMaterialInventoryCache != null)
        {///cache INVENTORY to accelerate open speed
            NvInventoryProxy.NvOverlappableItem material = null;
            if (mMaterialInventoryCache.ContainsKey(mCurrentScrollData.m1_id))
            {
                material = mMaterialInventoryCache[mCurrentScrollData.m1_id];
                mCurrentMaterialAmount.Add(material.overlappedCount);
            }
            else
            {
                mCurrentMaterialAmount.Add(0);
                if (!mMaterialDisplayGroup[0].mMaterialItem.isLock)
                {
                    mMaterialDisplayGroup[0].mMaterialItem.ClearItem();
                }
            }
            material = null;
            if (mMaterialInventoryCache.ContainsKey(mCurrentScrollData.m2_id))
            {
                material = mMaterialInventoryCache[mCurrentScrollData.m2_id];
                mCurrentMaterialAmount.Add(material.overlappedCount);
            }
            else
            {
                mCurrentMaterialAmount.Add(0);
                if (!mMaterialDisplayGroup[1].mMaterialItem.isLock)
                {
                    mMaterialDisplayGroup[1].mMaterialItem.ClearItem();
                }
            }
            material = null;
            if (mMaterialInventoryCache.ContainsKey(mCurrentScrollData.m3_id))
            {
                material = mMaterialInventoryCache[mCurrentScrollData.m3_id];
                mCurrentMaterialAmount.Add(material.overlappedCount);
            }
            else
            {
                mCurrentMaterialAmount.Add(0);
                if (!mMaterialDisplayGroup[2].mMaterialItem.isLock)
                {
                    mMaterialDisplayGroup[2].mMaterialItem.ClearItem();
                }
            }
        }

        // For example, an id of 123456 divided by 100000 gives 1, so the count is read from
        // mEquipCollection under the key "123456", or 0 when that key is absent.
        if (mCurrentScrollData.m1_id / 100000 == 1)
        {
            if (NvEquipCraftUITab.mEquipListDataCache.mEquipCollection.ContainsKey(mCurrentScrollData.m1_id + ""))
            {
                mCurrentMaterialAmount[0] = NvEquipCraftUITab.mEquipListDataCache.mEquipCollection[mCurrentScrollData.m1_id + ""];
            }
            else
            {
                mCurrentMaterialAmount[0] = 0;
            }
        }
        else if (mCurrentScrollData.m1_id / 100000 == 3)
        {
            if (NvEquipCraftUITab.mCraftListDataCache.mCraftCollection.ContainsKey(mCurrentScrollData.m1_id + ""))
            {
                mCurrentMaterialAmount[0] = NvEquipCraftUITab.mCraftListDataCache.mCraftCollection[mCurrentScrollData.m1_id + ""];
            }
            else
            {
                mCurrentMaterialAmount[0] = 0;
            }
        }

        if (mCurrentScrollData.m2_id / 100000 == 1)
        {
            if (NvEquipCraftUITab.mEquipListDataCache.mEquipCollection.ContainsKey(mCurrentScrollData.m2_id + ""))
            {
                mCurrentMaterialAmount[1] = NvEquipCraftUITab.mEquipListDataCache.mEquipCollection[mCurrentScrollData.m2_id + ""];
            }
            else
            {
                mCurrentMaterialAmount[1] = 0;
            }
        }
        else if (mCurrentScrollData.m2_id / 100000 == 3)
        {
            if (NvEquipCraftUITab.mCraftListDataCache.mCraftCollection.ContainsKey(mCurrentScrollData.m2_id + ""))
            {
                mCurrentMaterialAmount[1] = NvEquipCraftUITab.mCraftListDataCache.mCraftCollection[mCurrentScrollData.m2_id + ""];
            }
            else
            {
                mCurrentMaterialAmount[1] = 0;
            }
        }

        if (mCurrentScrollData.m3_id / 100000 == 1)
        {
            if (NvEquipCraftUITab.mEquipListDataCache.mEquipCollection.ContainsKey(mCurrentScrollData.m3_id + ""))
            {
                mCurrentMaterialAmount[2] = NvEquipCraftUITab.mEquipListDataCache.mEquipCollection[mCurrentScrollData.m3_id + ""];
            }
            else
            {
                mCurrentMaterialAmount[2] = 0;
            }
        }
        else if (mCurrentScrollData.m3_id / 100000 == 3)
        {
            if (NvEquipCraftUITab.mCraftListDataCache.mCraftCollection.ContainsKey(mCurrentScrollData.m3_id + ""))
            {
                mCurrentMaterialAmount[2] = NvEquipCraftUITab.mCraftListDataCache.mCraftCollection[mCurrentScrollData.m3_id + ""];
            }
            else
            {
                mCurrentMaterialAmount[2] = 0;
            }
        }
    }
    #endregion
    #region Equip smith UI
    /// <summary>
    /// Builds the result dialog for the equipment the proxy returned: icon, school icon, level,
    /// then three header lines (colored name, localized level line, blank). These are followed by
    /// eight base attributes and five element attributes, in a fixed order.
    /// </summary>
    private void getEquipSmithData(NvPlayerData.NvEquipAttrData data)
    {
        string equipIconName = resource[data.equip_id + ""]["0"].res_filename;
        List<string> baseLines = new List<string>();
        // The quality color prefix opens an NGUI color, and "[-]" closes it so only the name is
        // tinted.
        string equiptName = Utility.SetItemQualityColor(data.rank) + equipDict[data.equip_id + ""].name + "[-]";
        baseLines.Add(equiptName);
        string equipSchoolIcon = Utility.School2IconSpriteName(data.req_school);
        int equipLv = data.equip_lv;
        string lv = mLocalMgr.GetValue("ItemBaseLine");
        // Fills the "%l" placeholder; for example, req_lv 20 turns "%l" into "20".
        lv = lv.Replace("%l", "" + data.req_lv);
        baseLines.Add(lv);
        baseLines.Add(string.Empty);

        List<NvEquipmentAttrItem> baseAttrList = new List<NvEquipmentAttrItem>();
        List<NvEquipmentAttrItem> elementAttrList = new List<NvEquipmentAttrItem>();
        NvEquipmentAttrItem attrItem = GetAttrItem("HP", data.hp);
        baseAttrList.Add(attrItem);
        attrItem = GetAttrItem("STR", data.str);
        baseAttrList.Add(attrItem);
        attrItem = GetAttrItem("WIZ", data.wiz);
        baseAttrList.Add(attrItem);
        attrItem = GetAttrItem("DEF", data.def);
        baseAttrList.Add(attrItem);
        attrItem = GetAttrItem("RES", data.res);
        baseAttrList.Add(attrItem);
        attrItem = GetAttrItem("DEX", data.dex);
        baseAttrList.Add(attrItem);
        attrItem = GetAttrItem("MP", data.mp);
        baseAttrList.Add(attrItem);
        attrItem = GetAttrItem("SPR", data.spr);
        baseAttrList.Add(attrItem);
        attrItem = GetAttrItem("FIRE", data.fire);
        elementAttrList.Add(attrItem);
        attrItem = GetAttrItem("WATER", data.water);
        elementAttrList.Add(attrItem);
        attrItem = GetAttrItem("AIR", data.air);
        elementAttrList.Add(attrItem);
        attrItem = GetAttrItem("EARTH", data.earth);
        elementAttrList.Add(attrItem);
        attrItem = GetAttrItem("THUNDER", data.thunder);
        elementAttrList.Add(attrItem);
        mEquipSmithDialog.Play(equipIconName, equipSchoolIcon, equipLv, baseLines, baseAttrList, elementAttrList);
        isSmithDlgPopUp = true;
    }

    /// <summary>
    /// Pairs a localized label plus colon with the value; a value of 0 shows the localized null
    /// placeholder instead of "0".
    /// </summary>
    private NvEquipmentAttrItem GetAttrItem(string name, int showvalue)
    {
        NvEquipmentAttrItem attrItem = new NvEquipmentAttrItem();
        attrItem.curname = mLocalMgr.GetValue(name) + mLocalMgr.GetValue("Colon");
        string show0 = mLocalMgr.GetValue("showAttrNull");
        attrItem.curvalue = showvalue == 0 ? show0 : showvalue.ToString();
        return attrItem;
    }
    #endregion
    #region Dlg infomations setting

    /// <summary>
    /// Merges names and resources without overwriting: the first entry seen for a key wins, and
    /// entries are never removed. A null argument is skipped.
    /// </summary>
    private void UpdateEquipDict_Res(Dictionary<string, DictItem> dict, Dictionary<string, Dictionary<string, CommonRes>> res)
    {
        if (dict != null)
        {
            foreach (var kv in dict)
            {
                if (!equipDict.ContainsKey(kv.Key))
                {
                    equipDict.Add(kv.Key, kv.Value);
                }
            }
        }
        if (res != null)
        {
            foreach (var kv in res)
            {
                if (!resource.ContainsKey(kv.Key))
                {
                    resource.Add(kv.Key, kv.Value);
                }
            }
        }
    }

    /// <summary>
    /// Draws the selected scroll's requirements and returns whether the enchant may proceed. It
    /// returns true only if gold, building level and every material count are sufficient. A
    /// shortfall is shown in red, for example cost 500 with 300 gold shows "[ff0000]500[-]".
    /// Material slots also get their item id and dungeon id here.
    /// </summary>
    private bool setMaterialRequireDisplay(NvPlayerData.NvScrollAttrData data)
    {
        bool enchantFlag = true;
        //设置附魔所需的表面
        mEquipImg.atlas = itemIconAtlas;
        mEquipImg.spriteName = setResourceName(data, (int)EItemType.eType_Target);
        mEquipImg.transform.localScale = itemIconScale;
        mEquipImg.setVisible(true);

        //设置金币消耗数值和建筑要求等级
        string goldCost = "" + data.cost;
        if (mCurrentPlayer.money < data.cost)
        {
            goldCost = "[ff0000]" + data.cost + "[-]"; //红码，金币数量不足的提示
            enchantFlag = false;
        }
        mEquipBaseDisplayGroup[0].mGoldNumber.text = "" + goldCost;
        int buildingLv = GetBuildingLv(); //获取当前建筑等级，以判断是否满足制造这件装备的升级要求
        string requireLv = "" + data.equip_bldg_lv;
        if (buildingLv < data.equip_bldg_lv)
        {
            requireLv = "[ff0000]" + data.equip_bldg_lv + "[-]"; //红码，建筑等级不足的提示
            enchantFlag = false;
        }
        // The level text field is cleared because the level is shown inside the localized base
        // line through "%l".
        mEquipBaseDisplayGroup[0].mBuildingRequipLv.text = "";
        string showLv = mLocalMgr.GetValue("SmithBuildBaseLine");
        showLv = showLv.Replace("%l", requireLv);
        mEquipBaseDisplayGroup[0].mBuildingBaseLine.text = showLv;
        setEquipBaseDisplay(true);


        //设置附魔需要的魔核信息
        mMaterialTypeNumber = 0;
        // A zero m2_amount means one material, and m3_amount is not checked. A zero m3_amount
        // means two. Otherwise there are three. Unused material items are locked.
        if (data.m2_amount == 0)
        {
            mMaterialTypeNumber = 1;
            mMaterialDisplayGroup[1].mMaterialItem.LockItem();
            mMaterialDisplayGroup[2].mMaterialItem.LockItem();
        }
        else if (data.m3_amount == 0)
        {
            mMaterialTypeNumber = 2;
            mMaterialDisplayGroup[2].mMaterialItem.LockItem();
        }
        else
        {
            mMaterialTypeNumber = 3;
        }

        for (int i = 0; i < mMaterialTypeNumber; i++)
        {
            string materialName = string.Empty;
            string materialAmount = string.Empty;
            switch (i)
            {
                case 0:
                    materialName = equipDict[data.m1_id + ""].name;
                    // For example, owning 1 of 3 gives "[ff0000]1[-]/3" and blocks the enchant;
                    // owning 4 of 3 gives "4/3".
                    if (mCurrentMaterialAmount[i] < data.m1_amount)
                    {
                        materialAmount = "[ff0000]" + mCurrentMaterialAmount[i] + "[-]/" + data.m1_amount;
                        enchantFlag = false;
                    }
                    else
                    {
                        materialAmount = "" + mCurrentMaterialAmount[i] + "/" + data.m1_amount;
                    }
                    mMaterialDisplayGroup[i].mMaterialID = data.m1_id;
                    mMaterialDisplayGroup[i].mMaterialDungeonID = data.m1_dungeon;
                    break;
                case 1:
                    materialName = equipDict[data.m2_id + ""].name;
                    if (mCurrentMaterialAmount[i] < data.m2_amount)
                    {
                        materialAmount = "[ff0000]" + mCurrentMaterialAmount[i] + "[-]/" + data.m2_amount;
                        enchantFlag = false;
                    }
                    else
                    {
                        materialAmount = "" + mCurrentMaterialAmount[i] + "/" + data.m2_amount;
                    }
                    mMaterialDisplayGroup[i].mMaterialID = data.m2_id;
                    mMaterialDisplayGroup[i].mMaterialDungeonID = data.m2_dungeon;
                    break;
                case 2:
                    materialName = equipDict[data.m3_id + ""].name;
                    if (mCurrentMaterialAmount[i] < data.m3_amount)
                    {
                        materialAmount = "[ff0000]" + mCurrentMaterialAmount[i] + "[-]/" + data.m3_amount;
                        enchantFlag = false;
                    }
                    else
                    {
                        materialAmount = "" + mCurrentMaterialAmount[i] + "/" + data.m3_amount;
                    }
                    mMaterialDisplayGroup[i].mMaterialID = data.m3_id;
                    mMaterialDisplayGroup[i].mMaterialDungeonID = data.m3_dungeon;
                    break;
            }
            int number = -1;//don't set material num, show forward icon
            // eType_Material_1 + i selects the icon of m1, m2 or m3 in step with the loop.
            mMaterialDisplayGroup[i].mMaterialItem.SetMaterialItem(setResourceName(data, (int)EItemType.eType_Material_1 + i)
                , itemIconScale, materialAmount, materialName, number);
        }
        return enchantFlag;
    }

    /// <summary>
    /// After a successful use, lowers each shown count by the required amount. For ids whose
    /// quotient by 100000 is not 1 or 3, it also sends a negative delta to the inventory proxy; for
    /// example, m1_amount 3 sends -3. Inside the switch, continue moves to the next loop pass and
    /// skips the inventory update. Last, the building proxy's construction details are marked
    /// dirty.
    /// </summary>
    private void ResetMaterialRequireNumber(NvPlayerData.NvScrollAttrData data)
    {
        for (int i = 0; i < mMaterialTypeNumber; i++)
        {
            MaterialAtom item = new MaterialAtom();
            switch (i)
            {
                case 0:
                    mCurrentMaterialAmount[i] -= data.m1_amount;
                    if (mCurrentScrollData.m1_id / 100000 == 1 || mCurrentScrollData.m1_id / 100000 == 3)
                    {
                        continue;
                    }
                    item = new MaterialAtom();
                    item.material_id = mInventoryProxy.FindMaterial(mCurrentScrollData.m1_id).itemId;
                    item.material_type = mInventoryProxy.FindMaterial(mCurrentScrollData.m1_id).itemType;
                    item.amount = -data.m1_amount;
                    mInventoryProxy.AddOrUpdateOverlappedItem(item);
                    break;
                case 1:
                    mCurrentMaterialAmount[i] -= data.m2_amount;
                    if (mCurrentScrollData.m2_id / 100000 == 1 || mCurrentScrollData.m2_id / 100000 == 3)
                    {
                        continue;
                    }
                    item = new MaterialAtom();
                    item.material_id = mInventoryProxy.FindMaterial(mCurrentScrollData.m2_id).itemId;
                    item.material_type = mInventoryProxy.FindMaterial(mCurrentScrollData.m2_id).itemType;
                    item.amount = -data.m2_amount;
                    mInventoryProxy.AddOrUpdateOverlappedItem(item);
                    break;
                case 2:
                    mCurrentMaterialAmount[i] -= data.m3_amount;
                    if (mCurrentScrollData.m3_id / 100000 == 1 || mCurrentScrollData.m3_id / 100000 == 3)
                    {
                        continue;
                    }
                    item = new MaterialAtom();
                    item.material_id = mInventoryProxy.FindMaterial(mCurrentScrollData.m3_id).itemId;
                    item.material_type = mInventoryProxy.FindMaterial(mCurrentScrollData.m3_id).itemType;
                    item.amount = -data.m3_amount;
                    mInventoryProxy.AddOrUpdateOverlappedItem(item);
                    break;
            }
        }
        ((mCurrentPlayer.GetProxy((int)NvProxy.EProxyType.ePT_Building)) as NvPlayerBuildingProxy).SetConsDetailDirty();
    }
    #endregion
    #region animation
    /// <summary>
    /// Hides each animation image, drops its atlas and moves it back onto its material item, so
    /// each use starts from the material slots.
    /// </summary>
    private void ScrollUseAniInit()
    {
        for (int i = 0; i < mMaterialAniImg.Length; i++)
        {
            mMaterialAniImg[i].setVisible(false);
            mMaterialAniImg[i].atlas = null;
            mMaterialAniImg[i].transform.localPosition = mMaterialDisplayGroup[i].mMaterialItem.transform.localPosition;
        }
    }

    /// <summary>
    /// Turns on the common UI baffle and disables the grid until OnForgeAniFinish. Each needed
    /// material's sprite, atlas and scale are copied onto its animation image before it moves.
    /// </summary>
    private void ScrollUseAniFunction()
    {
        mCommonUIManager.EnableBaffle(true);
        mScrollBagList.setEnable(false);
        for (int i = 0; i < mMaterialTypeNumber; i++)
        {
            mMaterialAniImg[i].setVisible(true);
            mMaterialAniImg[i].atlas = mMaterialDisplayGroup[i].mMaterialItem.mMaterialImg.atlas;
            mMaterialAniImg[i].spriteName = mMaterialDisplayGroup[i].mMaterialItem.mMaterialImg.spriteName;
            mMaterialAniImg[i].transform.localScale = mMaterialDisplayGroup[i].mMaterialItem.mMaterialImg.transform.localScale;
        }

        TweenPosition[] myTween = new TweenPosition[3];
        for (int i = 0; i < mMaterialTypeNumber; i++)
        {
            // Each material image moves to the target icon over 0.4 s. Every tween names
            // ScrollUseAniFinish; the first to finish hides all the images, which stops the rest.
            myTween[i] = TweenPosition.Begin(mMaterialAniImg[i].gameObject, 0.4f, mEquipImg.transform.localPosition);
            myTween[i].style = UITweener.Style.Once;
            myTween[i].eventReceiver = this.gameObject;
            myTween[i].callWhenFinished = "ScrollUseAniFinish";
        }
        mSoundController.PlaySe("se_forging", false);
    }

    /// <summary>
    /// Called by name from the tween. It puts the images back on the material slots and starts the
    /// shake of the target icon.
    /// </summary>
    private void ScrollUseAniFinish(UITweener tw)
    {
        ScrollUseAniInit();
        ScrollUseShakeFunction();
    }

    private void ScrollUseShakeFunction()
    {
        // Mathf.Cos and Mathf.Sin take radians, so this 0–360 value works as a radian angle; every
        // value still gives a direction on the unit circle. For example, 0 gives a shake of
        // (amount, 0, 0).
        float dirX = UnityEngine.Random.Range(0f, 360f);
        float shakeamount = UnityEngine.Random.Range(0.02f, 0.05f);
        Vector3 vectorShake = new Vector3(shakeamount * Mathf.Cos(dirX), shakeamount * Mathf.Sin(dirX), 0);
        // After 0.5 s, iTween calls ForgeAni on this object by name.
        Hashtable args = iTween.Hash("oncompletetarget", this.gameObject, "oncomplete", "ForgeAni", "amount", vectorShake, "time", .5F);
        iTween.ShakePosition(mEquipImg.gameObject, args);
    }

    /// <summary>
    /// Loads the forge scene; AfterForgeAniLoad hooks its end-of-animation event once loading
    /// completes.
    /// </summary>
    private void ForgeAni()
    {
        //背景转屋内
        mSceneMgr.AddScene("ForgeScene", AfterForgeAniLoad);
    }

    private void AfterForgeAniLoad(string name)
    {
        // Takes the first AutoDestroyAfterAnim found in the loaded scene. Removing the handler
        // before adding it keeps only one subscription.
        AutoDestroyAfterAnim forgeAnim = FindObjectOfType(typeof(AutoDestroyAfterAnim)) as AutoDestroyAfterAnim;
        forgeAnim.mOnFinsih -= OnForgeAniFinish;
        forgeAnim.mOnFinsih += OnForgeAniFinish;
    }

    /// <summary>
    /// Ends the input block that ScrollUseAniFunction started and shows the result dialog for the
    /// equipment in the use reply. IsinEnchant remains true until that dialog is dismissed.
    /// </summary>
    private void OnForgeAniFinish()
    {
        mCommonUIManager.EnableBaffle(false);
        mScrollBagList.setEnable(true);
        getEquipSmithData(mCharaScrollUseProxy.EquipTargetItem);
        mScrollBagList.DraggableCameraEnable(true);
    }

    #endregion
    #region other function
    /// <summary>
    /// access building info set data
    /// </summary>
    /// <returns></returns>
    private int GetBuildingLv()
    {
        // Returns the level of the first instance returned for building type 600003. It returns 0
        // when the list is null and -1 when the list is empty, so with an empty list even a
        // requirement of 0 counts as unmet.
        int buildingLv = -1;
        List<NvPlayerBuildingProxy.NvBuildingInstance> list = null;
        NvPlayerBuildingProxy buildingProxy = mCurrentPlayer.GetProxy((int)NvProxy.EProxyType.ePT_Building) as NvPlayerBuildingProxy;

        buildingProxy.GetAllBuildingInstance(600003, out list);
        if (list == null)
            return 0;
        foreach (NvPlayerBuildingProxy.NvBuildingInstance data in list)
            return data.level;

        return buildingLv;
    }
    #endregion
    #region enhance dlg response
    /// <summary>
    /// Sends the sale with the scroll's id, its reg_date and the chosen quantity, then locks until
    /// the SHOP_SELL reply updates the slot.
    /// </summary>
    private void OnSellOk(object sender, object context)
    {
        mShopProxy.RequestShopSell(mCurrentScrollData.scroll_id, mCurrentScrollData.reg_date, mItemSellNum);
        Lock();
        mItemSellDlg.setVisible(false);
    }

    private void OnSellCancel(object sender, object context)
    {
        mItemSellDlg.setVisible(false);

    }

    /// <summary>
    /// Raises the quantity but never past the dialog maximum, and updates the total. For example, 3
    /// at a price of 12 shows 36.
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
    /// Lowers the quantity but never below 1.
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

    private void OnSellMax(object sender, object context)
    {
        mItemSellNum = mItemSellDlg.mItemMaxNum;
        mItemSellDlg.mLblItemNum.text = "" + mItemSellNum;
        mItemSellDlg.mLblCoinNum.text = "" + mItemSellNum * mItemSellDlg.mItemPrice;
    }

    /// <summary>
    /// Dismisses the result dialog. The used scroll's label count drops by one, or at 1 the slot is
    /// cleared and the panel blanked; then the enchant guard is released. CloseSubUIWhenMsgOpened
    /// calls this with null arguments, which are not read.
    /// </summary>
    private void OnScrollUseResultOk(object sender, object context)
    {
        int itemNum = int.Parse(mSelectScrollItem.mItemNumber.text);
        if (itemNum > 1)
        {
            mSelectScrollItem.mItemNumber.text = "" + (itemNum - 1);
        }
        else if (itemNum == 1)
        {
            mSelectScrollItem.ClearItemSlot();
            OnPanelInit();
        }
        IsinEnchant = false;
        mEquipSmithDialog.setVisible(false);
        isSmithDlgPopUp = false;
    }
    #endregion
    /// <summary>
    /// Runs while a message box is open and on pause. It hides the sell dialog without selling, and
    /// resolves a shown result dialog as if OK was pressed, so the slot count is still updated.
    /// </summary>
    private void CloseSubUIWhenMsgOpened()
    {
        mItemSellDlg.setVisible(false);
        if (isSmithDlgPopUp)
        {
            OnScrollUseResultOk(null, null);
        }
    }

    /// <summary>
    /// Values index m_btnFunctionGroup; _eFunc_Number_ gives the array length.
    /// </summary>
    private enum EFunction
    {
        eFunc_Sell = 0,
        eFunc_Forward = 1,
        eFunc_Enchant = 2,
        _eFunc_Number_ = 3,
    }

    /// <summary>
    /// Order matters: material types are reached as eType_Material_1 + i, so the three material
    /// values must stay consecutive.
    /// </summary>
    private enum EItemType
    {
        eType_Scroll = 0,
        eType_Target = 1,
        eType_Material_1 = 2,
        eType_Material_2 = 3,
        eType_Material_3 = 4,
        _eType_Number = 5,
    }

    /// <summary>
    /// Tracks whether the last selection was a scroll in the grid or a material item; the function
    /// buttons check it.
    /// </summary>
    private enum EOnSlotStatus
    {
        eOn_None = 0,
        eOn_Scroll = 1,
        eOn_Material = 2,
        _eOn_Number = 3,
    }
}
