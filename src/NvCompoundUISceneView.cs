/*
 * Runs a crafting tab that lists the player's craft scrolls in a grid and shows, for the selected
 * scroll, its target item, gold cost, required building level and up to three required materials
 * with owned and needed counts. Data arrives through proxies: InternalInit fetches them and
 * registerProxy subscribes this page, then either requests the scroll list and material inventory
 * from the server or, when isCache is set, rebuilds from the static caches a few frames later.
 * Responses come back through OnPlayerDataOk, which fills the grid, updates counts and drives the
 * sell, dungeon-jump and craft flows. Each request is bracketed by Lock, and its response or
 * failure calls Unlock. A successful craft runs a chain of material tween, shake, merge scene and
 * result dialog, and IsinCompound stays set until that dialog is confirmed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Implements IPlayerDataListener so the proxies it registers with call OnPlayerDataOk or
/// OnPlayerDataFailed for the network commands listed in registerProxy.
/// </summary>
public class NvCompoundUISceneView : NvUIDialogTabPage,
    IPlayerDataListener 
{
    /// <summary>
    /// Sized by the EFunction count and indexed by casting EFunction values; OnDlgCreate fills all
    /// three entries before any handler uses them.
    /// </summary>
    private NvUIButton[] m_btnFunctionGroup = new NvUIButton[(int)EFunction._eFunc_Number_];
    private NvCommonUIManager mCommonUIManager;

    // Scroll
    [SerializeField]
    public NvUIList mScrollBagList;
    [SerializeField]
    public GameObject mScrollBagSlotPrefab;
    /// <summary>
    /// Total slot count for the scroll grid; OnDlgInit divides it by mScrollListRow to get the
    /// column count, so 12 slots over 3 rows give 4 columns, and any remainder is dropped by
    /// integer division.
    /// </summary>
    [SerializeField]
    public int mScrollSlotNumber;
    /// <summary>
    /// Fixed row count used both for the column count and for the column-major data index in
    /// InitScrollBagList.
    /// </summary>
    private int mScrollListRow = 3;
    [SerializeField]
    public UIAtlas itemIconAtlas;
    
    /// <summary>
    /// Values are indices into m_btnFunctionGroup; the last member is the count, three, and sizes
    /// that array.
    /// </summary>
    private enum EFunction
    {
        eFunc_Sell,
        eFunc_Forward,
        eFunc_Compound,

        _eFunc_Number_,
    }

    /// <summary>
    /// NvUIListItemBase.itemData
    /// </summary>
    private enum EItemType
    {
        eType_Scroll,
        eType_Target,
        /// <summary>
        /// The material members are consecutive, so setMaterialRequireDisplay picks material i with
        /// eType_Material_1 + i.
        /// </summary>
        eType_Material_1,
        eType_Material_2,
        eType_Material_3,

        _eType_Number,
    }

    // Craft Image
    [SerializeField]
    public NvUIImage mCraftImg;
    [SerializeField]
    public GameObject mCraftOffset;

    // Merge Ani
    [SerializeField]
    public List<NvUIImage> mRankStar = new List<NvUIImage>();

    [SerializeField]
    public NvMaterialDisplayGroup[] mMaterialDisplayGroup;

    [SerializeField]
    public NvEquipBaseDisplayGroup[] mCraftBaseDisplayGroup;

    [SerializeField]
    public NvScrollDisplayGroup[] mScrollDisplayGroup;

    /// <summary>
    /// Sprites that fly from the material slots to the craft image; ScrollUseAniFunction indexes
    /// the first mMaterialTypeNumber of them.
    /// </summary>
    [SerializeField]
    public NvMaterialAniBase[] mMaterAniBase;
    /// <summary>
    /// Resting positions of the first three animation sprites, captured in OnDlgInit so
    /// ScrollUseAniInit can put them back after each tween moves them; mMaterAniBase needs at least
    /// three entries for that capture.
    /// </summary>
    private Vector3[] mMaterialAniBasePos = new Vector3[3];

    /// <summary>
    /// Records whether the user last picked a scroll slot or a material slot; OnFuncBtnClicked only
    /// acts on Sell for a scroll and only on Forward for a material.
    /// </summary>
    private enum EOnSlotStatus
    {
        eOn_None,
        eOn_Scroll,
        eOn_Material,

        _eOn_Number,
    }
    private EOnSlotStatus mOnSlotStatus;

    // Chara Scroll Data
    private NvPlayerData.NvScrollAttrData mCurrentScrollData;

    // Select Item
    private NvScrollItem mSelectScrollItem = null;
    /// <summary>
    /// Set by InitScrollBagList and cleared by InitSeletDefaultOne, so the default first-slot
    /// selection happens at most once per grid build, even when the build finishes later inside the
    /// atlas preload callback.
    /// </summary>
    private bool m_selectDefaultOne = false;

    /// <summary>
    /// Number of materials the current recipe needs, one to three, set in
    /// setMaterialRequireDisplay; ResetMaterialRequireNumber, ScrollUseAniFunction and
    /// OnDisplayItemSelected use it as their bound.
    /// </summary>
    private int mMaterialTypeNumber = 0;

    // NvPlayer
    private NvPlayer mCurrentPlayer = null;

    // Proxy
    private NvCharaScrollListProxy mCharaScrollListProxy = null;
    private MsgCharaScrollList msgCharaScrollList = null;
    private NvCharaScrollUseProxy mCharaScrollUseProxy = null;
    private NvInventoryProxy mInventoryProxy = null;
    /// <summary>
    /// Polled every frame by AsyncDisplayMaterialInfo; material counts are only read once this is
    /// true, which happens in LoadInventoryData or ReadCache2Data.
    /// </summary>
    private bool isGetInventory = false;
    private NvShopProxy mShopProxy = null;

    private NvDungeonAvailProxy mDungeonAvailProxy = null;
    /// <summary>
    /// Dungeon id and material id of the material slot picked last, used by the Forward button.
    /// </summary>
    private int mCurrentMaterialDungeon = 0;
    /// <summary>
    /// Owned counts for materials one to three of the selected scroll, rebuilt by
    /// getCurrentMaterialData and reduced locally after a successful craft.
    /// </summary>
    private List<int> mCurrentMaterialAmount = new List<int>();
    private int mCurrentMaterialID = 0;

    /// <summary>
    /// True from the moment a craft request is sent until the result dialog is confirmed, so a
    /// second Compound tap in that window is ignored.
    /// </summary>
    private bool IsinCompound = false;

    private NvLocalizationManager mLocalMgr = null;
    private NvPlayerManager mPlayerMgr = null;
    private NvConstructionView mConstructionView = null;

    private bool m_inited = false;

    private NvTutorial mTutorial = null;
    private NvSoundController mSoundController;
    private SceneManager mSceneMgr = null;

    /// <summary>
    /// Static, so the scroll list and its dictionaries survive this page being closed and created
    /// again; ReadCache2Data reads from it when isCache is set.
    /// </summary>
    private static NvCharaScrollListDataCache mCharaScrollListDataCache = null;
    /// <summary>
    /// Material inventory kept across page instances and read by getCurrentMaterialData whenever
    /// isCache is true.
    /// </summary>
    private static Dictionary<int, NvInventoryProxy.NvOverlappableItem> mMaterialInventoryCache = null;

    // Sell
    private NvItemSellDlg mItemSellDlg = null;
    [SerializeField]
    public GameObject mItemSellDlgPrefab;
    private int mItemSellNum = 0;

    // Compound
    private NvCraftCompoundDialog mCraftCompoundDlg = null;
    [SerializeField]
    public GameObject mCraftCompoundDlgPrefab;

    /// <summary>
    /// Public static flag that chooses between requesting data and reading the static caches;
    /// LoadListData sets it, and OnDlgCreate and the craft, dungeon and sale responses clear it so
    /// the next open fetches fresh data.
    /// </summary>
    public static bool isCache = false;

    /// <summary>
    /// True while the craft result dialog is showing, so CloseSubUIWhenMsgOpened knows to confirm
    /// it.
    /// </summary>
    private bool isCompoundDlgPopUp = false;

    // Craft Data
    List<NvPlayerData.NvScrollAttrData> mCharaCraftScrollList = new List<NvPlayerData.NvScrollAttrData>();

    /// <summary>
    /// Names and descriptions keyed by an id turned into a string with string.Empty + id; entries
    /// are only added, so the first value seen for a key is kept.
    /// </summary>
    private Dictionary<string, DictItem> craftDict = new Dictionary<string, DictItem>();
    /// <summary>
    /// Icon resources keyed the same way as craftDict; each lookup in this class reads the inner
    /// entry with key "0".
    /// </summary>
    private Dictionary<string, Dictionary<string, CommonRes>> resource = new Dictionary<string, Dictionary<string, CommonRes>>();

    /// <summary>
    /// Icon sizes applied through localScale: 64 for grid and material slots, 80 for the craft
    /// target image.
    /// </summary>
    private Vector3 itemIconScale = new Vector3(64f, 64f, 0f);
    private Vector3 craftIconScale = new Vector3(80f, 80f, 0f);

    public override void Lock()
    {
        // Besides the base lock, the scroll grid is disabled so no selection can change while a
        // request is pending.
        base.Lock();
        if (mScrollBagList != null)
        {
            mScrollBagList.setEnable(false);
        }
    }

    public override void Unlock()
    {
        base.Unlock();
        if (mScrollBagList != null)
        {
            mScrollBagList.setEnable(true);
        }
    }

    protected override void lazyUpdateImpl()
    {
        base.lazyUpdateImpl();

        // The player may not exist yet when OnDlgInit runs; the first update that finds it fetches
        // the proxies and registers the listeners through InternalInit.
        if (mCurrentPlayer == null)
        {
            mCurrentPlayer = NvPlayerManager.getInstance().CurrentPlayer;

            InternalInit();
        }
        // Whenever a common message box is open, the sell dialog is hidden and an open craft
        // result dialog is confirmed, so neither stays on top of it.
        if (mCommonUIManager != null && mCommonUIManager.IsMessageBoxOpen)
        {
            CloseSubUIWhenMsgOpened();
        }
    }

    void OnApplicationPause(bool bPause)
    {
         // Unity calls this when the application is paused; the sub dialogs are closed the same
         // way as when a message box opens.
         if (bPause)
         {
             CloseSubUIWhenMsgOpened();
         }
    }

    protected override void OnDlgCreate()
    {
        // Each function button is found by its path in the dialog hierarchy; the loop below
        // subscribes to all three, so each path has to resolve.
        m_btnFunctionGroup[(int)EFunction.eFunc_Sell] = findChild("ButtonPanel/Anchor-Center/ButtonOffset/ButtonGroup/SellButton") as NvUIButton;
        m_btnFunctionGroup[(int)EFunction.eFunc_Forward] = findChild("ButtonPanel/Anchor-Center/ButtonOffset/ButtonGroup/ForwardButton") as NvUIButton;
        m_btnFunctionGroup[(int)EFunction.eFunc_Compound] = findChild("ButtonPanel/Anchor-Center/ButtonOffset/ButtonGroup/CompoundButton") as NvUIButton;
        foreach(NvUIButton button in m_btnFunctionGroup)
        {
            button.eventOnClick += OnFuncBtnClicked;
            button.eventOnClickWhileDisabled += OnFuncBtnClickedWhileDisabled;
        }

        // Singletons are looked up by the type's full name as a string key.
        mCommonUIManager = Singlton.getInstance(typeof(NvCommonUIManager).ToString()) as NvCommonUIManager;
        mSoundController = Singlton.getInstance(typeof(NvSoundController).ToString()) as NvSoundController;
        mSceneMgr = Singlton.getInstance(typeof(SceneManager).ToString()) as SceneManager;
        mTutorial = NvTutorialManager.getInstance().CurrentTutorial;

        // Clearing the static flag here makes a newly created page request its data instead of
        // reading the caches.
        isCache = false;
    }

    protected override void OnDlgInit()
    {
        base.OnDlgInit();
        // Cached managers and the material items' controller link are set only on the first init
        // of this instance; the rest of this method runs on every init.
        if (!m_inited)
        {
            m_inited = true;
            
            mLocalMgr = Singlton.getInstance(typeof(NvLocalizationManager).ToString()) as NvLocalizationManager;
            mPlayerMgr = Singlton.getInstance(typeof(NvPlayerManager).ToString()) as NvPlayerManager;

            foreach (NvMaterialDisplayGroup group in mMaterialDisplayGroup)
            {
                group.mMaterialItem.dlgControllr = gameObject;
            }
        }
        // Must run before InitScrollBagList, whose slot-to-data mapping divides by this column
        // count.
        mScrollBagList.columns = mScrollSlotNumber / mScrollListRow;

        for (int i = 0; i < mMaterialAniBasePos.Length; i++)
        {
            mMaterialAniBasePos[i] = mMaterAniBase[i].transform.localPosition;
        }
        // Hides the animation sprites at their restored positions before any craft can start.
        ScrollUseAniInit();

        // Create Sell dlg ...
        GameObject newItemSellDlg = (GameObject)Utility.Instantiate(mItemSellDlgPrefab);
        // The sell dialog is instantiated from its prefab, stripped of its own UIPanel component
        // if it has one, parented under the system UI camera transform and wired to this page's
        // sell handlers, then hidden until Sell is pressed.
        newItemSellDlg.name = mItemSellDlgPrefab.name;
        if (newItemSellDlg.GetComponent<UIPanel>() != null)
        {
            Destroy(newItemSellDlg.GetComponent<UIPanel>());
        }
        newItemSellDlg.transform.parent = mCommonUIManager.SystemUICameraTransform;
        mItemSellDlg = newItemSellDlg.GetComponent<NvItemSellDlg>();
        mItemSellDlg.init(mCommonUIManager);
        mItemSellDlg.mBtnOk.eventOnClick += OnSellOk;
        mItemSellDlg.mBtnCancel.eventOnClick += OnSellCancel;
        mItemSellDlg.mBtnPlus.eventOnClick += OnSellPlus;
        mItemSellDlg.mBtnDecrease.eventOnClick += OnSellDecrease;
        mItemSellDlg.mBtnMin.eventOnClick += OnSellMin;
        mItemSellDlg.mBtnMax.eventOnClick += OnSellMax;
        mItemSellDlg.setVisible(false);

        // Create Compound dlg ...
        GameObject newCraftCompoundDlg = (GameObject)Utility.Instantiate(mCraftCompoundDlgPrefab);
        // The craft result dialog is set up the same way; only its OK button is wired, to
        // OnScrollUseResultOk.
        newCraftCompoundDlg.name = mCraftCompoundDlgPrefab.name;
        if (newCraftCompoundDlg.GetComponent<UIPanel>() != null)
        {
            Destroy(newCraftCompoundDlg.GetComponent<UIPanel>());
        }
        newCraftCompoundDlg.transform.parent = mCommonUIManager.SystemUICameraTransform;
        mCraftCompoundDlg = newCraftCompoundDlg.GetComponent<NvCraftCompoundDialog>();
        mCraftCompoundDlg.init(mCommonUIManager);
        mCraftCompoundDlg.mBtnOk.eventOnClick += OnScrollUseResultOk;
        mCraftCompoundDlg.setVisible(false);

        // Puts the detail panel into its empty state before any scroll data has arrived.
        OnPanelInit();

        InternalInit();

		// Removing before adding keeps exactly one subscription when this init runs again on the
		// same list.
		mScrollBagList.eventOnItemSelected -= OnListItemSelected;
        mScrollBagList.eventOnItemSelected += OnListItemSelected;

        IsinCompound = false;
        isGetInventory = false;

        if (mTutorial != null)
        {
            mTutorial.TutorialChkActive("CompoundUI");
        }
    }

    private void InitScrollBagList()
    {
        // Arms the one-time default selection that InitSeletDefaultOne performs after the slots
        // hold data.
        m_selectDefaultOne = true;
        if (mScrollBagSlotPrefab != null && mScrollSlotNumber > 0)
        {
            // The first build creates the slot objects after the atlases they need are preloaded;
            // later builds reuse the existing slots and only refill them.
            if (mScrollBagList.ItemCount <= 0)
            {
                NvAtlasRecorder atlasRecorder = Singlton.getInstance("NvAtlasRecorder") as NvAtlasRecorder;
                string[] needAtlas = atlasRecorder.GetUINeedAtlas(mScrollBagSlotPrefab.name);
                AtlasHoldTable atlasHolder = Singlton.getInstance(typeof(AtlasHoldTable).ToString()) as AtlasHoldTable;
                atlasHolder.PreLoadAtlasTex(needAtlas, delegate()
                {
                    for (int i = 0; i < mScrollSlotNumber; i++)
                    {
                        NvScrollItem item = mScrollBagList.createItem(mScrollBagSlotPrefab) as NvScrollItem;
                        // Every slot is given a z of -100 while keeping its x and y.
                        item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, -100f);

                        item.index = i;

                        // Slot i is placed row-major, but the data is read column-major. With 3
                        // rows and 4 columns, slot i = 5 gives 5 / 4 = 1 and 5 % 4 = 1, so it
                        // shows data index 1 + 1 * 3 = 4. Slots whose index is at or past the list
                        // count stay empty, with null itemData.
                        int row = i / mScrollBagList.columns;
                        int column = i % mScrollBagList.columns;
                        int index = row + column * mScrollListRow;

                        if (index < mCharaCraftScrollList.Count)
                        {
                            item.SetItemSlot(itemIconAtlas, setResourceName(mCharaCraftScrollList[index], (int)EItemType.eType_Scroll),
                                mCharaCraftScrollList[index].amount, itemIconScale,
                                mCharaCraftScrollList[index].scroll_id);

                            item.itemData = mCharaCraftScrollList[index];
                            item.mItemSelect.setVisible(false);
                        }
                    }
                    // Called inside the callback so the default selection happens only after the
                    // slots have been filled.
                    InitSeletDefaultOne();
                });
            }
            else
            {
                NvUIListItemBase[] itemGroup = mScrollBagList.ItemList;
                for (int i = 0; i < mScrollSlotNumber; i++)
                {
                    NvScrollItem item = itemGroup[i] as NvScrollItem;
                    // In the reuse path the count label is hidden first; SetItemSlot is then
                    // called for slots that have data.
                    item.mItemNumber.setVisible(false);
                    item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, -100f);

                    item.index = i;

                    // Same column-major mapping as the creation path above.
                    int row = i / mScrollBagList.columns;
                    int column = i % mScrollBagList.columns;
                    int index = row + column * mScrollListRow;

                    if (index < mCharaCraftScrollList.Count)
                    {
                        item.SetItemSlot(itemIconAtlas,
                            setResourceName(mCharaCraftScrollList[index], (int)EItemType.eType_Scroll),
                            mCharaCraftScrollList[index].amount,
                            itemIconScale,
                            mCharaCraftScrollList[index].scroll_id);

                        item.itemData = mCharaCraftScrollList[index];
                        item.mItemSelect.setVisible(false);
                    }
                }

                // Outside a callback here, because reused slots are filled at once.
                InitSeletDefaultOne();
            }

        }
    }

    private void InitSeletDefaultOne()
    {
        // Init select list item
        if (m_selectDefaultOne)
        {
            // The flag is cleared before selecting, so a selection triggered from here cannot arm
            // it again.
            m_selectDefaultOne = false;
            mScrollBagList.setEnable(true);        // First Scroll Item Display
            // Index 0 is the first slot, which maps to data index 0 under the column-major
            // mapping.
            mScrollBagList.selectItem(0);
        }
    }

    private void InternalInit()
    {
        // Each proxy is fetched once, only when the player is known and that proxy is not held
        // yet, so calling this again from lazyUpdateImpl fetches only what is missing.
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
        // Called on every InternalInit, including the one from OnDlgInit before any proxy is
        // known, in which case no listener is registered.
        registerProxy();
    }

    /// <summary>
    /// Waits for the end of two frames before rebuilding from the cache: the loop yields for i
    /// equal to 0 and 1, then stops at 2.
    /// </summary>
    IEnumerator AsyncReadCache2Data()
    {
        int i = 0;
        while (i < 2)
        {
            yield return new WaitForEndOfFrame();
            i++;
        }
        ReadCache2Data();
    }

    private void registerProxy()
    {
        if (mCharaScrollListProxy != null)
        {
            // Without a cache the scroll list is requested and the page locked until LoadListData
            // or OnPlayerDataFailed unlocks it; with a cache the list is rebuilt by
            // AsyncReadCache2Data instead.
            mCharaScrollListProxy.RegisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_SCROLL_LIST, this);
            if (!isCache)
            {
                mCharaScrollListProxy.RequestCharaScrollList(EScrollType.EST_CRAFT);
                Lock();
            }
            else if (isCache)
            {
                StartCoroutine("AsyncReadCache2Data");
            }
        }
        if (mCharaScrollUseProxy != null)
        {
            mCharaScrollUseProxy.RegisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_SCROLL_USE_CRAFT, this);
        }
        if (mInventoryProxy != null)
        {
            // The material inventory is requested only without a cache; on the cache path
            // ReadCache2Data sets isGetInventory and counts come from mMaterialInventoryCache.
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
    /// Mirrors registerProxy command for command, skipping any proxy that was never fetched.
    /// </summary>
    private void unregisterProxy()
    {
        if (mCharaScrollListProxy != null)
        {
            mCharaScrollListProxy.UnregisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_SCROLL_LIST, this);
        }
        if (mCharaScrollUseProxy != null)
        {
            mCharaScrollUseProxy.UnregisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_SCROLL_USE_CRAFT, this);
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

    protected override void OnDlgClose()
    {
        // Each slot's content is cleared before the list itself is cleared.
        foreach(NvScrollItem scrollItem in mScrollBagList.ItemList)
        {
            scrollItem.ClearItemSlot();
        }
        mScrollBagList.clearList();
        unregisterProxy();
        // The two sub dialogs live under the system UI camera, not under this dialog, so they are
        // destroyed here unless DialogDie is set.
        if (!DialogDie)
        {
            Destroy(mItemSellDlg.gameObject);
            Destroy(mCraftCompoundDlg.gameObject);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Unregisters again and destroys any sub dialog still referenced, nulling each reference
        // so it is not destroyed twice.
        unregisterProxy();

        if (mScrollBagList != null)
        {
            mScrollBagList.clearList();
            mScrollBagList = null;
        }

        if (mItemSellDlg != null)
        {
            Destroy(mItemSellDlg.gameObject);
            mItemSellDlg = null;
        }

        if (mCraftCompoundDlg != null)
        {
            Destroy(mCraftCompoundDlg.gameObject);
            mCraftCompoundDlg = null;
        }
    }

    private void OnFuncBtnClickedWhileDisabled(System.Object sender, System.Object context)
    {
        // Only plays a sound when a disabled function button is tapped.
        NvSoundController soundCtrl = Singlton.getInstance(typeof(NvSoundController).ToString()) as NvSoundController;
        soundCtrl.PlaySe("se_unable");
    }

    private void OnFuncBtnClicked(System.Object sender, System.Object context)
    {
        // Pressed scroll check
        if (mScrollBagList != null)
        {
            // Taps are ignored while the scroll grid is being pressed.
            if (mScrollBagList.isPressed) return;
        }
        NvUIButton btnToggled = sender as NvUIButton;

        if ((btnToggled == m_btnFunctionGroup[(int)EFunction.eFunc_Sell]) && (mOnSlotStatus == EOnSlotStatus.eOn_Scroll))
        {
            // The sale count starts at one each time the sell dialog opens; the plus, minus, min
            // and max handlers change it from there.
            mItemSellNum = 1;

            NvItemInfo itemInfo = new NvItemInfo();

            // The craftDict indexer throws if the scroll id has no entry.
            itemInfo.itemName = this.craftDict[string.Empty + this.mCurrentScrollData.scroll_id].name;
            itemInfo.iconName = mCurrentScrollData.iconName;
            itemInfo.iconScale = itemIconScale;
            // The maximum sale count is read from the selected slot's count label, so it follows
            // local changes made after sales and crafts.
            itemInfo.itemMaxNum = int.Parse(mSelectScrollItem.mItemNumber.text);
            // Sale price is half the scroll price with integer division, so a price of 75 gives
            // 37.
            itemInfo.itemPrice = this.mCurrentScrollData.price / 2;
            itemInfo.coinName = mLocalMgr.GetValue("GetCoin") + mLocalMgr.GetValue("Colon");

            mItemSellDlg.Play(itemInfo);
        }
        else if ((btnToggled == m_btnFunctionGroup[(int)EFunction.eFunc_Forward]) && (mOnSlotStatus == EOnSlotStatus.eOn_Material))
        {
            // Request
            if (mCurrentMaterialID == 200100)
            {
                string strTips = mLocalMgr.GetValue("GetMaterialIronInfo");
                mCommonUIManager.showMessageBox(strTips, string.Empty,
                NvMessageBox.EMessageBoxStyle.eStyle_OkayOnly, null); 
            }
            else if (mCurrentMaterialID == 200200)
            {
                string strTips = mLocalMgr.GetValue("GetMaterialWaterInfo");
                mCommonUIManager.showMessageBox(strTips, string.Empty,
                NvMessageBox.EMessageBoxStyle.eStyle_OkayOnly, null); 
            }
            else
            {
                // The dungeon availability answer comes back as eNC_MSG_DUNGEON_AVAIL in
                // OnPlayerDataOk.
                mDungeonAvailProxy.RequestDungeonAvail(mCurrentMaterialDungeon);
                Lock();
            }
        }
        else if ((btnToggled == m_btnFunctionGroup[(int)EFunction.eFunc_Compound]) && (!IsinCompound))
        {
            // Takes the hundreds digit of the target id: target 31205 gives 31205 / 100 = 312 and
            // 312 % 10 = 2, which is above 1, so the full-bag check below is skipped for that
            // target.
            bool isSpecialNHVSlot = (mCurrentScrollData.target_id / 100 % 10 > 1);
            if (mCurrentPlayer.isBagFull(E_SLOT_TYPE.E_NINJUTSU) && !isSpecialNHVSlot)
            {
                string strTips = mLocalMgr.GetValue("Craft") + mLocalMgr.GetValue("BagisFull");
                mCommonUIManager.showMessageBox(strTips, string.Empty,
                NvMessageBox.EMessageBoxStyle.eStyle_OkayOnly, null);
                // No request is sent here, so the flag stays false and the player may try again.
                IsinCompound = false;
            }
            else
            {
                if (mCharaScrollUseProxy != null)
                {
                    if (mTutorial != null)
                    {
                        mTutorial.TutorialChkInside("CompoundUI");
                    }
                    // Dragging the grid stays off until the craft either fails or its merge
                    // animation ends.
                    mScrollBagList.DraggableCameraEnable(false);
                    // Set before the request goes out so a repeated tap during the round trip
                    // falls through the guard above; nothing is sent when the scroll-use proxy is
                    // missing.
                    IsinCompound = true;
                    mCharaScrollUseProxy.RequestCharaScrollUse(mCurrentScrollData.scroll_id, mCurrentScrollData.scroll_type);
                    Lock();
                }
            }
        }
    }

    private void OnSellDlgEndModel(int result)
    {
        
    }

    #region PlayerDataListener Members

    public void OnPlayerDataOk(NvPlayer player, uint msgId, object msgObj, object userObj)
    {
        switch ((NetworkUtils.ENetworkCmd)msgId)
        {
            case NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_SCROLL_LIST:
                // The scroll list arrived; LoadListData builds the grid and unlocks.
                LoadListData();
                break;
            case NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_SCROLL_USE_CRAFT:
                if (mCharaScrollUseProxy.isSuccess)
                {
                    // On success the local state is updated before the animation: the craft-in-bag
                    // counter grows, consumed material counts are subtracted, and the requirement
                    // display is redrawn so Compound is enabled only if another craft is still
                    // affordable.
                    mCurrentPlayer.craft_in_bag++;
                    ResetMaterialRequireNumber(mSelectScrollItem.itemData as NvPlayerData.NvScrollAttrData);
                    bool enchantFlag = setMaterialRequireDisplay(mSelectScrollItem.itemData as NvPlayerData.NvScrollAttrData);
                    if (enchantFlag)
                    {
                        m_btnFunctionGroup[(int)EFunction.eFunc_Compound].setEnable(true);
                    }
                    else
                    {
                        m_btnFunctionGroup[(int)EFunction.eFunc_Compound].setEnable(false);
                    }
                    Unlock();
                    // Both this page's and the ninjutsu page's cache flags are cleared so either
                    // one refetches on its next open.
                    isCache = false;
                    NvNinjutsuUISceneView.isCache = false;
                    // Show Merge UI Effect
                    ScrollUseAniFunction();
                }
                else
                {
                    // A failed craft returns the page to its idle state so the player can try
                    // again.
                    IsinCompound = false;
                    mScrollBagList.DraggableCameraEnable(true);
                    Unlock();
                }
                break;
            case NetworkUtils.ENetworkCmd.eNC_MSG_DUNGEON_AVAIL:
                // A value of 1 means the jump is allowed: the dungeon id is handed to the player
                // manager and the area scene opens; any other value only unlocks.
                if (mCurrentPlayer.dungeon_avail == 1)
                {
                    // Switch to Area Scene ...
                    mPlayerMgr.SetDungeonId(mCurrentMaterialDungeon);

                    AreaSceneSingltonControler areaControler = Singlton.getInstance(typeof(AreaSceneSingltonControler).ToString()) as AreaSceneSingltonControler;
                    areaControler.Open();
                }
                Unlock();
                isCache = false;
                break;
            case NetworkUtils.ENetworkCmd.eNC_MSG_SHOP_SELL:
                // Updates the shown count locally: with 5 shown and 2 sold the label becomes 3;
                // with 5 shown and 5 sold it reaches 0, so the slot is cleared and the panel
                // reset; a slot showing 1 or less is always cleared.
                int itemNumb = int.Parse(mSelectScrollItem.mItemNumber.text);
                if(itemNumb > 1)
                {
                    itemNumb -= mItemSellNum;
                    if (itemNumb > 0)
                    {
                        mSelectScrollItem.mItemNumber.text = string.Empty + itemNumb;
                    }
                    else
                    {
                        mSelectScrollItem.ClearItemSlot();
                        OnPanelInit();
                    }
                }
                else if(itemNumb <=1)
                {
                    mSelectScrollItem.ClearItemSlot();
                    OnPanelInit();
                }
                Unlock();
                isCache = false;
                break;
            case NetworkUtils.ENetworkCmd.eNC_MSG_USER_MATERIAL_INVENTORY:
                // Loads the material inventory and unlocks; this response is only requested when
                // no cache was present.
                LoadInventoryData();
                Unlock();
                break;
        }
    }

    private void LoadListData()
    {
        // Marking the cache valid here makes the next page open skip the list request.
        isCache = true;
        // The page's working list becomes the proxy's own list.
        mCharaCraftScrollList = mCharaScrollListProxy.CharaCraftScrollList;
        UpdateCraftDict_Res(mCharaScrollListProxy.ScrollDict, mCharaScrollListProxy.ScrollRes);

        // A new cache object receives every scroll entry and every dictionary and resource pair,
        // so the next page instance can rebuild the grid without a request.
        mCharaScrollListDataCache = new NvCharaScrollListDataCache();
        mCharaScrollListDataCache.mCharaCraftScrollList.Clear();
        foreach (NvPlayerData.NvScrollAttrData data in mCharaScrollListProxy.CharaCraftScrollList)
        {
            mCharaScrollListDataCache.mCharaCraftScrollList.Add(data);
        }
        mCharaScrollListDataCache.mScrollDict.Clear();
        foreach (KeyValuePair<string, DictItem> dict in mCharaScrollListProxy.ScrollDict)
        {
            mCharaScrollListDataCache.mScrollDict.Add(dict.Key, dict.Value);
        }
        mCharaScrollListDataCache.mScrollRes.Clear();
        foreach (KeyValuePair<string, Dictionary<string, CommonRes>> res in mCharaScrollListProxy.ScrollRes)
        {
            mCharaScrollListDataCache.mScrollRes.Add(res.Key, res.Value);
        }

        InitScrollBagList();
        Unlock();
    }

    private void ReadCache2Data()
    {
        // Rebuilds from the static cache; isGetInventory is set at once because the material
        // counts are read from mMaterialInventoryCache, which an earlier visit filled.
        Lock();
        isGetInventory = true;
        mCharaCraftScrollList = mCharaScrollListDataCache.mCharaCraftScrollList;
        UpdateCraftDict_Res(mCharaScrollListDataCache.mScrollDict, mCharaScrollListDataCache.mScrollRes);
        InitScrollBagList();
        Unlock();
    }

    private void LoadInventoryData()
    {
        isGetInventory = true;
        // The static material cache is replaced with the proxy's material items, keyed by item id,
        // for reuse by later page instances.
        mMaterialInventoryCache = new Dictionary<int, NvInventoryProxy.NvOverlappableItem>();
        mMaterialInventoryCache.Clear();
        mMaterialInventoryCache = mInventoryProxy.GetItemsCache((int)global::EItemType.EIT_MATERIAL);
    }

    /// <summary>
    /// Any failure unlocks the screen, so it is not left blocked; a failed craft may be tried again.
    /// </summary>
    public void OnPlayerDataFailed(NvPlayer player, uint msgId, string errMessage, object userObj)
    {
        // The craft request had also turned off grid dragging, so that is restored along with the
        // flag.
        if ((NetworkUtils.ENetworkCmd)msgId == NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_SCROLL_USE_CRAFT)
        {
            IsinCompound = false;
            mScrollBagList.DraggableCameraEnable(true);
        }
        Unlock();
    }

    #endregion

    private void OnPanelInit()
    {
        // Empty state of the detail panel: the three material slots are locked, the scroll text
        // and rank stars are hidden, the craft block and target image are hidden, Sell and Forward
        // are hidden and Compound is disabled.
        foreach (NvMaterialDisplayGroup group in mMaterialDisplayGroup)
        {
            group.mMaterialItem.LockItem();
        }
        // Scroll Display
        setScrollDisplay(false);
        // -1 falls to ShowRank's default case and hides every star.
        ShowRank(-1);

        // Craft Display
        mCraftBaseDisplayGroup[0].mGoldName.text = mLocalMgr.GetValue("Gold");
        setCraftBaseDisplay(false);
        mCraftImg.setVisible(false);

        // Fuction Display
        m_btnFunctionGroup[(int)EFunction.eFunc_Sell].setVisible(false);
        m_btnFunctionGroup[(int)EFunction.eFunc_Forward].setVisible(false);
        m_btnFunctionGroup[(int)EFunction.eFunc_Compound].setEnable(false);
    }

    private void setCraftBaseDisplay(bool flag)
    {
        // Only the first display group is used; all four craft info elements are shown or hidden
        // together.
        mCraftBaseDisplayGroup[0].mGoldName.setVisible(flag);
        mCraftBaseDisplayGroup[0].mGoldNumber.setVisible(flag);
        mCraftBaseDisplayGroup[0].mBuildingBaseLine.setVisible(flag);
        mCraftBaseDisplayGroup[0].mBuildingRequipLv.setVisible(flag);
    }

    private void setScrollDisplay(bool flag)
    {
        // Shows or hides the first scroll group's name and description together.
        mScrollDisplayGroup[0].mScrollName.setVisible(flag);
        mScrollDisplayGroup[0].mScrollDesc.setVisible(flag);
    }

    private void getCraftScrollData()
    {
        mCharaCraftScrollList.Clear();
        if (msgCharaScrollList != null)
        {
            foreach (NvPlayerData.NvScrollAttrData data in msgCharaScrollList.slist)
            {
                if (data.scroll_type == (int)EScrollType.EST_CRAFT)
                {
                    mCharaCraftScrollList.Add(data);
                }
            }
            if (msgCharaScrollList.dict != null)
            {
                foreach (KeyValuePair<string, DictItem> pair in msgCharaScrollList.dict)
                {
                    if (!craftDict.ContainsKey(pair.Key))
                    {
                        craftDict.Add(pair.Key, pair.Value);
                    }
                }
            }
            if (msgCharaScrollList.resource != null)
            {
                foreach (KeyValuePair<string, Dictionary<string, CommonRes>> pair in msgCharaScrollList.resource)
                {
                    if (!resource.ContainsKey(pair.Key))
                    {
                        resource.Add(pair.Key, pair.Value);
                    }
                }
            }
        }
    }

    /// <summary>
    /// type = 0 : Scroll Id  ,||  type = 1 : Target Id  ,||  type = 2 : Materia Id
    /// </summary>
    /// <param name="data"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    private string setResourceName(NvPlayerData.NvScrollAttrData data, int type)
    {
        // Returns an empty string when the id has no resource entry or the type is not one of the
        // five item kinds; otherwise it returns the file name of the entry with key "0". For
        // example scroll id 123 looks up the key "123".
        string resName = string.Empty;
        switch (type)
        {
            case (int)EItemType.eType_Scroll:
                if(resource.ContainsKey( string.Empty + data.scroll_id ))
                {
                    resName = resource[ string.Empty + data.scroll_id ]["0"].res_filename; // scroll
                }
                break;
            case (int)EItemType.eType_Target:
                if (resource.ContainsKey(string.Empty + data.target_id))
                {
                    resName = resource[string.Empty + data.target_id]["0"].res_filename; // target
                }
                break;
            case (int)EItemType.eType_Material_1:
                if (resource.ContainsKey(string.Empty + data.m1_id))
                {
                    resName = resource[string.Empty + data.m1_id]["0"].res_filename; // material
                }
                break;
            case (int)EItemType.eType_Material_2:
                if (resource.ContainsKey(string.Empty + data.m2_id))
                {
                    resName = resource[string.Empty + data.m2_id]["0"].res_filename; // material
                }
                break;
            case (int)EItemType.eType_Material_3:
                if (resource.ContainsKey(string.Empty + data.m3_id))
                {
                    resName = resource[string.Empty + data.m3_id]["0"].res_filename; // material
                }
                break;
        }

        return resName;
    }

    private void OnListItemSelected(System.Object sender, System.Object context)
    {
        if (mCharaScrollListProxy != null)
        {
            NvScrollItem itemClick = context as NvScrollItem;
            // Tapping an empty slot that differs from the previous selection removes the old
            // highlight and resets the detail panel to its empty state.
            if (itemClick.itemData == null)
            {
                if (mScrollBagList.lastSelectedItem != null)
                {
                    if (mScrollBagList.lastSelectedItem != itemClick)
                    {
                        NvScrollItem itemClickBefore = mScrollBagList.lastSelectedItem as NvScrollItem;
                        itemClickBefore.mItemSelect.setVisible(false);
                        OnPanelInit();
                    }
                }
            }
            if (itemClick != null)
            {
                if (itemClick.itemData != null)
                {
                    // A slot with data gets the highlight, and the previously selected slot, if
                    // different, loses it.
                    itemClick.mItemSelect.setVisible(true);
                    if (mScrollBagList.lastSelectedItem != null)
                    {
                        if (mScrollBagList.lastSelectedItem != itemClick)
                        {
                            NvScrollItem itemClickBefore = mScrollBagList.lastSelectedItem as NvScrollItem;
                            itemClickBefore.mItemSelect.setVisible(false);
                        }
                    }
                    mSelectScrollItem = itemClick;

                    // Any material selection from the previous scroll is cleared in all three
                    // slots.
                    for (int i = 0; i < 3; i++)
                    {
                        mMaterialDisplayGroup[i].mMaterialItem.SelectItem(false);
                    }

                    mOnSlotStatus = EOnSlotStatus.eOn_Scroll;
                    // Function 
                    m_btnFunctionGroup[(int)EFunction.eFunc_Forward].setVisible(false);
                    m_btnFunctionGroup[(int)EFunction.eFunc_Sell].setVisible(true);
                    NvPlayerData.NvScrollAttrData curData = itemClick.itemData as NvPlayerData.NvScrollAttrData;
                    // The current scroll data is the slot's own data object, and its icon name is
                    // written onto that object for the sell dialog.
                    mCurrentScrollData = curData;
                    mCurrentScrollData.iconName = setResourceName(curData, (int)EItemType.eType_Scroll);

                    // The craftDict indexer throws if the scroll id has no entry.
                    mScrollDisplayGroup[0].mScrollName.text = craftDict[string.Empty + curData.scroll_id].name;
                    mScrollDisplayGroup[0].mScrollDesc.text = craftDict[string.Empty + curData.scroll_id].description;
                    // Display Ok
                    setScrollDisplay(true);

                    // Material counts may not have arrived yet, so the material display is filled
                    // by a coroutine instead of here.
                    StartCoroutine("AsyncDisplayMaterialInfo");
                }
            }
        }
    }

    /// <summary>
    /// Waits for the end of the current frame, then checks once per frame until the inventory has
    /// arrived; only then are counts read, requirements drawn and Compound enabled or disabled by
    /// the result.
    /// </summary>
    IEnumerator AsyncDisplayMaterialInfo()
    {
        yield return new WaitForEndOfFrame();
        do
        {
            yield return null;
        } while (!isGetInventory);
        getCurrentMaterialData();
        bool enchantFlag = setMaterialRequireDisplay(mCurrentScrollData);
        if (enchantFlag)
        {
            m_btnFunctionGroup[(int)EFunction.eFunc_Compound].setEnable(true);
        }
        else
        {
            m_btnFunctionGroup[(int)EFunction.eFunc_Compound].setEnable(false);
        }
    }

    private void OnDisplayItemSelected(NvUIMaterialItem item)
    {
        if (mCharaScrollListProxy != null && item != null)
        {
            // Every material slot except the tapped one is deselected.
            for (int i = 0; i < 3; i++)
            {
                if (i != item.index)
                {
                    mMaterialDisplayGroup[i].mMaterialItem.SelectItem(false);
                }
            }
            // A slot past the recipe's material count is locked and its texts and both buttons
            // hidden: with 2 materials, index 2 is greater than 2 - 1 and lands here.
            if (item.index > mMaterialTypeNumber - 1)
            {
                mMaterialDisplayGroup[item.index].mMaterialItem.SelectItem(false);
                mMaterialDisplayGroup[item.index].mMaterialItem.LockItem();
                mMaterialDisplayGroup[item.index].mMaterialName2.setVisible(false);
                mMaterialDisplayGroup[item.index].mMaterialDesc.setVisible(false);
                // Function 
                m_btnFunctionGroup[(int)EFunction.eFunc_Forward].setVisible(false);
                m_btnFunctionGroup[(int)EFunction.eFunc_Sell].setVisible(false);
                
                return;
            }
            // An empty material slot is ignored after the others have been deselected.
            if (item.isEmpty)
            {
                return;
            } 
            {
                // The craftDict indexer throws if the material id has no entry.
                mMaterialDisplayGroup[item.index].mMaterialName2.text = craftDict[string.Empty + mMaterialDisplayGroup[item.index].mMaterialID].name;
                mMaterialDisplayGroup[item.index].mMaterialDesc.text = craftDict[string.Empty + mMaterialDisplayGroup[item.index].mMaterialID].description;
                mMaterialDisplayGroup[item.index].mMaterialName2.setVisible(true);
                mMaterialDisplayGroup[item.index].mMaterialDesc.setVisible(true);
                mMaterialDisplayGroup[item.index].mMaterialItem.SelectItem(true);
                
                mOnSlotStatus = EOnSlotStatus.eOn_Material;

                // Function 
                m_btnFunctionGroup[(int)EFunction.eFunc_Sell].setVisible(false);

                // A dungeon id of 0 means the material has no dungeon to jump to, so Forward is
                // shown only for a non-zero id.
                bool isDropItem = (mMaterialDisplayGroup[item.index].mMaterialDungeonID == 0);
                m_btnFunctionGroup[(int)EFunction.eFunc_Forward].setVisible(!isDropItem);

                // Remembered for OnFuncBtnClicked, which uses these two values when Forward is
                // tapped.
                mCurrentMaterialDungeon = mMaterialDisplayGroup[item.index].mMaterialDungeonID;
                mCurrentMaterialID = mMaterialDisplayGroup[item.index].mMaterialID;
                mSoundController.PlaySe("se_choose");
            }
        }
    }

    private void getCurrentMaterialData()
    {
        // Each branch that runs adds exactly three counts in the order m1, m2, m3, which the later
        // index writes and setMaterialRequireDisplay depend on; a missing material counts as 0 and
        // its slot is cleared unless locked.
        mCurrentMaterialAmount.Clear();
        // The live inventory proxy is read when isCache is false, and the static material cache
        // when it is true.
        if (!isCache)
        {
            if (mInventoryProxy != null)
            {
                NvInventoryProxy.NvOverlappableItem overlappebleMat = mInventoryProxy.FindMaterial(mCurrentScrollData.m1_id);
                if (overlappebleMat != null)
                {
                    mCurrentMaterialAmount.Add(overlappebleMat.overlappedCount);
                }
                else
                {
                    mCurrentMaterialAmount.Add(0);
                    if (!mMaterialDisplayGroup[0].mMaterialItem.isLock)
                    {
                        mMaterialDisplayGroup[0].mMaterialItem.ClearItem();
                    }
                }

                overlappebleMat = mInventoryProxy.FindMaterial(mCurrentScrollData.m2_id);
                if (overlappebleMat != null)
                {
                    mCurrentMaterialAmount.Add(overlappebleMat.overlappedCount);
                }
                else
                {
                    mCurrentMaterialAmount.Add(0);
                    if (!mMaterialDisplayGroup[1].mMaterialItem.isLock)
                    {
                        mMaterialDisplayGroup[1].mMaterialItem.ClearItem();
                    }
                }

                overlappebleMat = mInventoryProxy.FindMaterial(mCurrentScrollData.m3_id);
                if (overlappebleMat != null)
                {
                    mCurrentMaterialAmount.Add(overlappebleMat.overlappedCount);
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
        {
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

        // Ids whose value divided by 100000 is 1 take their count from the equip collection cache
        // and those giving 3 from the craft collection cache; for example 312345 / 100000 = 3. A
        // missing key gives 0, and other ids keep the inventory count.
        if (mCurrentScrollData.m1_id / 100000 == 1)
        {
            if (NvEquipCraftUITab.mEquipListDataCache.mEquipCollection.ContainsKey(mCurrentScrollData.m1_id.ToString()))
            {
                mCurrentMaterialAmount[0] = NvEquipCraftUITab.mEquipListDataCache.mEquipCollection[mCurrentScrollData.m1_id.ToString()];
            }
            else
            {
                mCurrentMaterialAmount[0] = 0;
            }
        }
        else if (mCurrentScrollData.m1_id / 100000 == 3)
        {
            if (NvEquipCraftUITab.mCraftListDataCache.mCraftCollection.ContainsKey(mCurrentScrollData.m1_id.ToString()))
            {
                mCurrentMaterialAmount[0] = NvEquipCraftUITab.mCraftListDataCache.mCraftCollection[mCurrentScrollData.m1_id.ToString()];
            }
            else
            {
                mCurrentMaterialAmount[0] = 0;
            }
        }

        if (mCurrentScrollData.m2_id / 100000 == 1)
        {
            if (NvEquipCraftUITab.mEquipListDataCache.mEquipCollection.ContainsKey(mCurrentScrollData.m2_id.ToString()))
            {
                mCurrentMaterialAmount[1] = NvEquipCraftUITab.mEquipListDataCache.mEquipCollection[mCurrentScrollData.m2_id.ToString()];
            }
            else
            {
                mCurrentMaterialAmount[1] = 0;
            }
        }
        else if (mCurrentScrollData.m2_id / 100000 == 3)
        {
            if (NvEquipCraftUITab.mCraftListDataCache.mCraftCollection.ContainsKey(mCurrentScrollData.m2_id.ToString()))
            {
                mCurrentMaterialAmount[1] = NvEquipCraftUITab.mCraftListDataCache.mCraftCollection[mCurrentScrollData.m2_id.ToString()];
            }
            else
            {
                mCurrentMaterialAmount[1] = 0;
            }
        }

        if (mCurrentScrollData.m3_id / 100000 == 1)
        {
            if (NvEquipCraftUITab.mEquipListDataCache.mEquipCollection.ContainsKey(mCurrentScrollData.m3_id.ToString()))
            {
                mCurrentMaterialAmount[2] = NvEquipCraftUITab.mEquipListDataCache.mEquipCollection[mCurrentScrollData.m3_id.ToString()];
            }
            else
            {
                mCurrentMaterialAmount[2] = 0;
            }
        }
        else if (mCurrentScrollData.m3_id / 100000 == 3)
        {
            if (NvEquipCraftUITab.mCraftListDataCache.mCraftCollection.ContainsKey(mCurrentScrollData.m3_id.ToString()))
            {
                mCurrentMaterialAmount[2] = NvEquipCraftUITab.mCraftListDataCache.mCraftCollection[mCurrentScrollData.m3_id.ToString()];
            }
            else
            {
                mCurrentMaterialAmount[2] = 0;
            }
        }
    }

    private void getCraftCompoundData(NvPlayerData.NvCraftAttrData data)
    {
        // A missing resource is logged and the dialog gets an empty icon path.
        string iconPath = string.Empty;
        if (resource.ContainsKey(string.Empty + data.craft_id))
        {
            iconPath = resource[string.Empty + data.craft_id]["0"].res_filename;
        }
        else
        {
            Utility.DebugLog("Check it!  getCraftCompoundData resource.ContainsKey data.craft_id  null: " + data.craft_id);
        }

        // The dialog receives five lines: the craft name, the school text with the level line (its
        // %l replaced by the required level), two blank lines and the description.
        List<string> itemStrList = new List<string>();
        itemStrList.Add(craftDict[string.Empty + data.craft_id].name);
        string localText = mLocalMgr.GetValue(Utility.School2LocKey(data.req_school));
        string localBaseLine = mLocalMgr.GetValue("ItemBaseLine");
        localBaseLine = localBaseLine.Replace("%l", string.Empty + data.req_lv);
        itemStrList.Add(string.Format("{0} {1}", localText, localBaseLine));
        itemStrList.Add(string.Empty);
        itemStrList.Add(string.Empty);
        itemStrList.Add(string.Empty + craftDict[string.Empty + data.craft_id].description);

        mCraftCompoundDlg.Play(iconPath, itemStrList, data.craft_id);
        // Lets CloseSubUIWhenMsgOpened confirm this dialog if a message box opens.
        isCompoundDlgPopUp = true;
    }

    private void UpdateCraftDict_Res(Dictionary<string, DictItem> dict, Dictionary<string, Dictionary<string, CommonRes>> res)
    {
        // Pairs are merged without overwriting, so the first value seen for a key wins; a null
        // dictionary is skipped.
        if (dict != null)
        {
            foreach (KeyValuePair<string, DictItem> pair in dict)
            {
                if (!craftDict.ContainsKey(pair.Key))
                {
                    craftDict.Add(pair.Key, pair.Value);
                }
            }
        }
        if (res != null)
        {
            foreach (KeyValuePair<string, Dictionary<string, CommonRes>> pair in res)
            {
                if (!resource.ContainsKey(pair.Key))
                {
                    resource.Add(pair.Key, pair.Value);
                }
            }
        }
    }

    /// <summary>
    /// Returns true only when gold, building level and every required material all suffice; each
    /// shortfall turns its number red with the [ff0000] colour tag and clears the flag. It reads
    /// mCurrentMaterialAmount by index, so getCurrentMaterialData must have filled three counts
    /// first.
    /// </summary>
    private bool setMaterialRequireDisplay(NvPlayerData.NvScrollAttrData data)
    {
        bool enchanFlag = true;

        // Set Target Icon
        mCraftImg.atlas = itemIconAtlas;
        mCraftImg.spriteName = setResourceName(data, (int)EItemType.eType_Target);
        mCraftImg.transform.localScale = craftIconScale;
        mCraftImg.setVisible(true);
        // Star count comes from the target id's hundreds digit: target 1234 gives 12 % 10 = 2, so
        // two stars show.
        ShowRank((data.target_id / 100) % 10);

        // Set Gold Cost
        string costStr = string.Empty + data.cost;
        // With 500 gold and a cost of 800 the cost reads [ff0000]800[-] and crafting is blocked.
        if (mCurrentPlayer.money < data.cost)
        {
            costStr = "[ff0000]" + data.cost + "[-]";
            enchanFlag = false;
        }
        mCraftBaseDisplayGroup[0].mGoldNumber.text = string.Empty + costStr;

        // Set Require Building Level
        int buildingCurrentLv = GetBuildingLv();
        string buildingLv = string.Empty + data.craft_bldg_lv;
        if (buildingCurrentLv < data.craft_bldg_lv)
        {
            buildingLv = "[ff0000]" + data.craft_bldg_lv + "[-]";
            enchanFlag = false;
        }
        mCraftBaseDisplayGroup[0].mBuildingRequipLv.text = string.Empty;
        string localText = mLocalMgr.GetValue("NinjutsuBuildBaseLine");
        // The localized line contains %l, which is replaced by the required level, possibly
        // colour-tagged.
        localText = localText.Replace("%l", buildingLv);
        mCraftBaseDisplayGroup[0].mBuildingBaseLine.text = localText;

        setCraftBaseDisplay(true);

        // Set Material Require
        mMaterialTypeNumber = 0;
        // The material count is derived from which amounts are zero: m2_amount of 0 means one
        // material, otherwise m3_amount of 0 means two, otherwise three; unused slots are locked.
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
        else { mMaterialTypeNumber = 3; }

        for (int i = 0; i < mMaterialTypeNumber; i++)
        {
            string materialName = string.Empty;
            string materialAmount = string.Empty;

            switch (i)
            {
                case 0:
                    materialName = craftDict[string.Empty + data.m1_id].name;
                    // Counts read owned/needed: owning 2 of 5 gives [ff0000]2[-]/5 and blocks
                    // crafting, owning 6 gives 6/5.
                    if (mCurrentMaterialAmount[i] < data.m1_amount)
                    {
                        materialAmount = "[ff0000]" + mCurrentMaterialAmount[i] + "[-]/" + data.m1_amount;
                        enchanFlag = false;
                    }
                    else
                    {
                        materialAmount = string.Empty + mCurrentMaterialAmount[i] + "/" + data.m1_amount;
                    }
                    // The slot remembers its material and dungeon ids for OnDisplayItemSelected
                    // and the craft animation.
                    mMaterialDisplayGroup[i].mMaterialID = data.m1_id;
                    mMaterialDisplayGroup[i].mMaterialDungeonID = data.m1_dungeon;
                    break;
                case 1:
                    materialName = craftDict[string.Empty + data.m2_id].name;
                    if (mCurrentMaterialAmount[i] < data.m2_amount)
                    {
                        materialAmount = "[ff0000]" + mCurrentMaterialAmount[i] + "[-]/" + data.m2_amount;
                        enchanFlag = false;
                    }
                    else
                    {
                        materialAmount = string.Empty + mCurrentMaterialAmount[i] + "/" + data.m2_amount;
                    }
                    mMaterialDisplayGroup[i].mMaterialID = data.m2_id;
                    mMaterialDisplayGroup[i].mMaterialDungeonID = data.m2_dungeon;
                    break;
                case 2:
                    materialName = craftDict[string.Empty + data.m3_id].name;
                    if (mCurrentMaterialAmount[i] < data.m3_amount)
                    {
                        materialAmount = "[ff0000]" + mCurrentMaterialAmount[i] + "[-]/" + data.m3_amount;
                        enchanFlag = false;
                    }
                    else
                    {
                        materialAmount = string.Empty + mCurrentMaterialAmount[i] + "/" + data.m3_amount;
                    }
                    mMaterialDisplayGroup[i].mMaterialID = data.m3_id;
                    mMaterialDisplayGroup[i].mMaterialDungeonID = data.m3_dungeon;
                    break;
            }

            int itemId = -1;
            switch (i)
            {
                case 0:
                    itemId = data.m1_id;
                    break;
                case 1:
                    itemId = data.m2_id;
                    break;
                case 2:
                    itemId = data.m3_id;
                    break;
            }
            mMaterialDisplayGroup[i].mMaterialItem.SetMaterialItem(setResourceName(data, (int)EItemType.eType_Material_1 + i),
                                                                   itemIconScale, 
                                                                   materialAmount, 
                                                                   materialName, 
                                                                   itemId);
        }
        return enchanFlag;
    }

    private void ResetMaterialRequireNumber(NvPlayerData.NvScrollAttrData data)
    {
        // After a successful craft the required amounts are subtracted from the local counts:
        // having 7 of a material that needs 5 leaves 2.
        for (int i = 0; i < mMaterialTypeNumber; i++)
        {
            MaterialAtom overlapItem = new MaterialAtom();
            switch (i)
            {
                case 0:
                    mCurrentMaterialAmount[i] -= data.m1_amount;
                    // Materials outside the equip and craft id groups are also reduced in the
                    // inventory proxy with a negative amount, so later reads of the proxy agree
                    // with the local count.
                    if (mCurrentScrollData.m1_id / 100000 != 1 &&
                        mCurrentScrollData.m1_id / 100000 != 3)
                    {
                        overlapItem = new MaterialAtom();
                        overlapItem.material_id = mInventoryProxy.FindMaterial(mCurrentScrollData.m1_id).itemId;
                        overlapItem.material_type = mInventoryProxy.FindMaterial(mCurrentScrollData.m1_id).itemType;
                        overlapItem.amount = -data.m1_amount;
                        mInventoryProxy.AddOrUpdateOverlappedItem(overlapItem, string.Empty, string.Empty, string.Empty);
                    }
                    break;
                case 1:
                    mCurrentMaterialAmount[i] -= data.m2_amount;
                    if (mCurrentScrollData.m2_id / 100000 != 1 &&
                        mCurrentScrollData.m2_id / 100000 != 3)
                    {
                        overlapItem = new MaterialAtom();
                        overlapItem.material_id = mInventoryProxy.FindMaterial(mCurrentScrollData.m2_id).itemId;
                        overlapItem.material_type = mInventoryProxy.FindMaterial(mCurrentScrollData.m2_id).itemType;
                        overlapItem.amount = -data.m2_amount;
                        mInventoryProxy.AddOrUpdateOverlappedItem(overlapItem, string.Empty, string.Empty, string.Empty);
                    }
                    break;
                case 2:
                    mCurrentMaterialAmount[i] -= data.m3_amount;
                    if (mCurrentScrollData.m3_id / 100000 != 1 &&
                        mCurrentScrollData.m3_id / 100000 != 3)
                    {
                        overlapItem = new MaterialAtom();
                        overlapItem.material_id = mInventoryProxy.FindMaterial(mCurrentScrollData.m3_id).itemId;
                        overlapItem.material_type = mInventoryProxy.FindMaterial(mCurrentScrollData.m3_id).itemType;
                        overlapItem.amount = -data.m3_amount;
                        mInventoryProxy.AddOrUpdateOverlappedItem(overlapItem, string.Empty, string.Empty, string.Empty);
                    }
                    break;
            }
        }
        (mCurrentPlayer.GetProxy((int)NvProxy.EProxyType.ePT_Building) as NvPlayerBuildingProxy).SetConsDetailDirty();
    }

    private void ScrollUseAniInit()
    {
        // Restores every animation sprite to its captured position and hides it, ready for the
        // next craft.
        for (int i = 0; i < mMaterAniBase.Length; i++)
        {
            mMaterAniBase[i].transform.localPosition = mMaterialAniBasePos[i];
            mMaterAniBase[i].setVisible(false);
        }
    }

    private void ScrollUseAniFunction()
    {
        // Lock BaseUI & Scroll List
        mCommonUIManager.EnableBaffle(true);
        mScrollBagList.setEnable(false);

        // Get up up Material Display Image
        for (int i = 0; i < mMaterialTypeNumber; i++)
        {
            // Each flying sprite copies the atlas and sprite of its material slot.
            mMaterAniBase[i].SetImage(mMaterialDisplayGroup[i].mMaterialID,
                mMaterialDisplayGroup[i].mMaterialItem.mMaterialImg.atlas,
                mMaterialDisplayGroup[i].mMaterialItem.mMaterialImg.spriteName);
        }

        TweenPosition[] materialPos = new TweenPosition[mMaterialTypeNumber];
        for (int i = 0; i < mMaterialTypeNumber; i++)
        {
            // Every moving material names ScrollUseAniFinish, but the first to finish hides them all
            // (ScrollUseAniInit), which stops the others, so the shake and merge scene start once.
            materialPos[i] = TweenPosition.Begin(mMaterAniBase[i].gameObject, 0.4f, mCraftImg.transform.localPosition);
            materialPos[i].style = UITweener.Style.Once;
            materialPos[i].eventReceiver = this.gameObject;
            materialPos[i].callWhenFinished = "ScrollUseAniFinish";
        }
        mSoundController.PlaySe("se_combine");
    }

    /// <summary>
    /// Called by name by each finished position tween; it resets the sprites and starts the shake.
    /// </summary>
    private void ScrollUseAniFinish(UITweener tw)
    {
        ScrollUseAniInit();
        ScrollUseShakeFunction();
    }

    private void ScrollUseShakeFunction()
    {
        // Cos and Sin take this value as radians, so the shake direction is spread around the
        // circle; the shake magnitude is between 0.02 and 0.05.
        float radian = UnityEngine.Random.Range(0.0f, 360.0f);
        float amountScope = UnityEngine.Random.Range(0.02f, 0.05f);
        Vector3 shakeAmount = new Vector3(amountScope * Mathf.Cos(radian), amountScope * Mathf.Sin(radian), 0);
        // The shake lasts 0.5 seconds and then calls MergeAni on this object by name.
        Hashtable ht = iTween.Hash("oncompletetarget", this.gameObject,
        "oncomplete", "MergeAni",
        "amount", shakeAmount,
        "time", 0.5f);
        iTween.ShakePosition(mCraftOffset, ht);
    }

    private void MergeAni()
    {
        // Loads the merge scene through the scene manager, which calls AfterMergeAniLoad with the
        // scene name once loaded.
        mSceneMgr.AddScene("MergeScene", AfterMergeAniLoad, false);
    }

    private void AfterMergeAniLoad(string name)
    {
        AutoDestroyAfterAnim parAnim = FindObjectOfType(typeof(AutoDestroyAfterAnim)) as AutoDestroyAfterAnim;
        // Removing before adding keeps a single subscription if the merge scene is loaded more
        // than once.
        parAnim.mOnFinsih -= OnMergeAniFinish;
        parAnim.mOnFinsih += OnMergeAniFinish;
    }

    /// <summary>
    /// End of the craft animation chain: the baffle is lifted, the grid and dragging are enabled
    /// again, and the result dialog shows the crafted item.
    /// </summary>
    private void OnMergeAniFinish()
    {
        mCommonUIManager.EnableBaffle(false);
        mScrollBagList.setEnable(true);
        getCraftCompoundData(mCharaScrollUseProxy.CraftTargetItem);
        mScrollBagList.DraggableCameraEnable(true);
    }

    private int GetBuildingLv()
    {
        int maxLv = -1;
        List<NvPlayerBuildingProxy.NvBuildingInstance> buidlingList = null;
        NvPlayerBuildingProxy BuildingProxy = mCurrentPlayer.GetProxy((int)NvProxy.EProxyType.ePT_Building) as NvPlayerBuildingProxy;
        // Asks the building proxy for every instance of building type 600008.
        BuildingProxy.GetAllBuildingInstance(600008, out buidlingList);

        // A null list gives level 0; otherwise the first instance's level is returned, and an
        // empty list gives -1.
        if (buidlingList == null)
        {
            return 0;
        }
        foreach (NvPlayerBuildingProxy.NvBuildingInstance instance in buidlingList)
        {
            return instance.level;
        }
        return maxLv;
    }

    private void OnSellOk(System.Object sender, System.Object context)
    {
        // Sends the sale; the reply arrives as eNC_MSG_SHOP_SELL in OnPlayerDataOk, which updates
        // the slot count.
        mShopProxy.RequestShopSell(mCurrentScrollData.scroll_id, mCurrentScrollData.reg_date, mItemSellNum);
        Lock();
        mItemSellDlg.setVisible(false);
    }
    private void OnSellCancel(System.Object sender, System.Object context)
    {
        mItemSellDlg.setVisible(false);
    }
    private void OnSellPlus(System.Object sender, System.Object context)
    {
        // Clamped at the dialog's maximum; the coin label shows count times unit price, so 3 items
        // at 37 show 111.
        mItemSellNum++;
        if (mItemSellNum >= mItemSellDlg.mItemMaxNum)
        {
            mItemSellNum = mItemSellDlg.mItemMaxNum;
        }

        mItemSellDlg.mLblItemNum.text = string.Empty + mItemSellNum;
        mItemSellDlg.mLblCoinNum.text = string.Empty + mItemSellNum * mItemSellDlg.mItemPrice;
    }
    private void OnSellDecrease(System.Object sender, System.Object context)
    {
        // Clamped so the sale count never goes below one.
        mItemSellNum--;
        if (mItemSellNum <= 1)
        {
            mItemSellNum = 1;
        }

        mItemSellDlg.mLblItemNum.text = string.Empty + mItemSellNum;
        mItemSellDlg.mLblCoinNum.text = string.Empty + mItemSellNum * mItemSellDlg.mItemPrice;
    }
    private void OnSellMin(System.Object sender, System.Object context)
    {
        mItemSellNum = 1;

        mItemSellDlg.mLblItemNum.text = string.Empty + mItemSellNum;
        mItemSellDlg.mLblCoinNum.text = string.Empty + mItemSellNum * mItemSellDlg.mItemPrice;
    }
    private void OnSellMax(System.Object sender, System.Object context)
    {
        mItemSellNum = mItemSellDlg.mItemMaxNum;

        mItemSellDlg.mLblItemNum.text = string.Empty + mItemSellNum;
        mItemSellDlg.mLblCoinNum.text = string.Empty + mItemSellNum * mItemSellDlg.mItemPrice;
    }

    private void OnScrollUseResultOk(System.Object sender, System.Object context)
    {
        // The shown count drops by one for the used scroll: 4 becomes 3, while 1 clears the slot
        // and resets the detail panel; the label, not the data, is the source of this count.
        int itemNumb = int.Parse(mSelectScrollItem.mItemNumber.text);
        if (itemNumb > 1)
        {
            mSelectScrollItem.mItemNumber.text = string.Empty + (itemNumb - 1);
        }
        else if (itemNumb == 1)
        {
            mSelectScrollItem.ClearItemSlot();
            OnPanelInit();
        }

        // The craft flow ends here, so Compound can be pressed again.
        IsinCompound = false;
        if (mTutorial != null)
        {
            mTutorial.TutorialChkInside("CompoundUI");
        }
        mCraftCompoundDlg.setVisible(false);
        isCompoundDlgPopUp = false;
    }

    private void CloseSubUIWhenMsgOpened()
    {
        mItemSellDlg.setVisible(false);
        if (isCompoundDlgPopUp)
        {
            // Confirming through the OK handler still applies the count update and clears
            // IsinCompound.
            OnScrollUseResultOk(null, null);
        }
    }

    private void ShowRank(int level)
    {
        // Maps a digit to visible stars: 0 and 1 show one, 2 shows two, 3 shows three, and any
        // other value, such as -1 from OnPanelInit, shows none.
        switch (level)
        {
            case 0:
            case 1:
                mRankStar[0].setVisible(true);
                mRankStar[1].setVisible(false);
                mRankStar[2].setVisible(false);
                break;
            case 2:
                mRankStar[0].setVisible(true);
                mRankStar[1].setVisible(true);
                mRankStar[2].setVisible(false);
                break;
            case 3:
                mRankStar[0].setVisible(true);
                mRankStar[1].setVisible(true);
                mRankStar[2].setVisible(true);
                break;
            default:
                mRankStar[0].setVisible(false);
                mRankStar[1].setVisible(false);
                mRankStar[2].setVisible(false);
                break;
        }
    }
}
