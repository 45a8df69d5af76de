/*
 * Drives the equipment screen: a head list of the player's characters, the selected character's
 * four worn slots, a grid of bag slots (mEquipInBag holds 30), and sell and strengthen dialogs.
 * Apply(true) waits for the tab animation to finish, then fetches the network proxies and
 * registers as their listener. It then either asks the server for the character list or rebuilds
 * from the static cache in NvEquipCraftUITab, and a chain of callbacks and coroutines builds the
 * avatar, the bag grid, the heads and the slot event wiring. Slot clicks and drags fill the
 * description panel and send put-on, take-off, sell or strengthen requests, and OnPlayerDataOk
 * applies each reply to the local lists and slots. Lock and Unlock bracket each pending request,
 * and isCache is cleared after any change so the next opening reloads from the server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class NvEquipmentUISceneView : NvTimerListener, IPlayerDataListener
{
    /// <summary>
    /// Indexes into m_btnFunctionGroup. Sell and Enchant are shown together for equipment that can
    /// still be strengthened, and OnlySell is shown alone when the item's cost is 0. _eFunc_Number_
    /// (3) sizes the array.
    /// </summary>
    private enum EFunction
    {
        eFunc_Sell = 0,
        eFunc_Enchant = 1,
        eFunc_OnlySell = 2,
        _eFunc_Number_
    }

    /// <summary>
    /// Static, so it outlives this view. It is true once the character list has been copied into
    /// NvEquipCraftUITab.mEquipListDataCache, and registerProxy then rebuilds from that cache
    /// instead of asking the server. Awake and every put-on, take-off, sell or strengthen reply set
    /// it back to false.
    /// </summary>
    public static bool isCache;

    private NvCommonUIManager mCommonUIManager;

    public GameObject[] m_btnFunctionGroup = new GameObject[(int)EFunction._eFunc_Number_];
    public NvUIStoreList mStoreList;

    public int mStoreListItemNumber;

    /// <summary>
    /// Rows in the bag grid. InitStoreBagList sets columns to mStoreListItemNumber / 2, so 30 items
    /// give 15 columns.
    /// </summary>
    private int mStoreListRowNumber = 2;
    public GameObject mStoreListItemPrefab;

    private GameObject m_listView;

    private GameObject EquipmentDescription;
    public NvEquipDescription mEquipDesc;
    private bool slotFlag;

    public BoxCollider m_LockDownCollider;

    private NvPlayer mCurrentPlayer;

    private NvCharaListDataProxy mCharaListDataProxy;
    /// <summary>
    /// Holds characters in the order of the server's list. Head items' mCharaID and mCharaIndex are
    /// positions in this list, not character ids.
    /// </summary>
    private List<NvPlayerData.NvCharaAttrData> mCharaAttrList = new List<NvPlayerData.NvCharaAttrData>();

    /// <summary>
    /// Holds only pets whose position is above 0; this same array is passed to the card portrait
    /// for whichever character is shown.
    /// </summary>
    private List<NvPlayerData.NvPetAttrData> mPetsOnField = new List<NvPlayerData.NvPetAttrData>();

    private CharaGuildInfo guild_info = null;
    /// <summary>
    /// Position in mCharaAttrList of the character whose worn slots are shown.
    /// ApplyDeployingEquipOnField and every reply handler index with it.
    /// </summary>
    private int mCharaIndex;

    private NvCharaEquipPutOnProxy mCharaEquipPutOnProxy;
    /// <summary>
    /// Set together with mCurrentCharaRegDate in WaitSetCharaAttr, and sent with every put-on and
    /// take-off request to name the target character.
    /// </summary>
    private int mCurrentCharaID;
    private int mCurrentCharaRegDate;

    private NvCharaEquipTakeOffProxy mCharaEquipTakeOffProxy;

    private NvShopProxy mShopProxy;
    /// <summary>
    /// The item that sell and strengthen requests target, together with mCurrentEquipRegDate.
    /// SetEquipDataDisplay sets it whenever a description is shown. A value of 0 makes OnSell and
    /// OnEnchant skip their work.
    /// </summary>
    private int mCurrentEquipID;
    private int mCurrentEquipRegDate;

    private NvCharaEquipStrengthenProxy mCharaEquipStrengthenProxy;
    /// <summary>
    /// Mode of the last strengthen request. It is 1 for the preview request from OnEnchant and
    /// OnStrengthenUpdateInfo, 0 for the confirming request from OnStrengthenOk, and -1 before any
    /// request. OnStrengthenFailedMsgFunction shows a message box only for mode 1.
    /// </summary>
    private int mStrengthenID = -1;

    /// <summary>
    /// Display names keyed by equip_id written as a string. UpdateEquipDict_Res only adds missing
    /// keys, so the first entry loaded for a key is kept.
    /// </summary>
    private Dictionary<string, DictItem> equipDict = new Dictionary<string, DictItem>();
    /// <summary>
    /// Resource entries keyed by the equip_id string, then by a sub-key. The put-on reply takes the
    /// file name under "0" as the item's icon.
    /// </summary>
    private Dictionary<string, Dictionary<string, CommonRes>> resource = new Dictionary<string, Dictionary<string, CommonRes>>();

    private NvEquipSlotBase mLastSelectedDeployingSlot;
    /// <summary>
    /// The slot that last received a drop. Its data is the fallback when mSelectedSlot has none at
    /// sell or strengthen time.
    /// </summary>
    private NvEquipSlotBase mLastDroppedSlot = null;
    private NvEquipSlotBase mSelectedSlot = null;

    /// <summary>
    /// The worn slot whose focus marker is shown for the equip_type of the bag item being looked
    /// at. Bag item descriptions are compared against its data.
    /// </summary>
    private NvEquipDeployingSlot mLastFocusDeployingSlot;

    /// <summary>
    /// Holds the target bag index and a copy of the item between a take-off request and its reply.
    /// The reply writes that item into that bag slot.
    /// </summary>
    private NvEquipSlot mDropSlot = null;
    /// <summary>
    /// True while the reply to a preview (mode 1) strengthen request is awaited. The reply handler
    /// uses it to choose between opening the preview dialog and applying the upgrade.
    /// </summary>
    private bool isGetEquipStrengthenResult = false;

    /// <summary>
    /// One worn slot per equip_type: type 1 uses index 0 and type 4 uses index 3. Every lookup in
    /// this class uses equip_type - 1 as the index.
    /// </summary>
    public NvEquipDeployingSlot[] mEquipOnField = new NvEquipDeployingSlot[4];

    /// <summary>
    /// InitStoreBagList fills this by list-item index, so mStoreListItemNumber must not exceed its
    /// 30 entries.
    /// </summary>
    public NvEquipSlot[] mEquipInBag = new NvEquipSlot[30];

    public NvUIList mCharaheadList;
    public NvEquipCraftUITab2 m_TabDlg;
    public string mCharaheadPrefabName = string.Empty;
    private GameObject mCharaheadPrefab;
    private bool m_inited = false;
    private bool m_realselectDefaultOne = false;
    /// <summary>
    /// Set to true by both WaitForSetCharaAttr variants. SetCharaSelectOne consumes it once and
    /// selects the first head.
    /// </summary>
    private bool m_selectDefaultOne
    {
        get { return m_realselectDefaultOne; }
        set
        {
            if (m_realselectDefaultOne != value)
            {
                m_realselectDefaultOne = value;
            }
        }
    }
    private NvAtlasRecorder m_AtlasRecorder;
    private AtlasHoldTable m_AtlasTable;
    /// <summary>
    /// False when the described item's cost is 0. DisplayEquipData then shows only the OnlySell
    /// button instead of Sell and Enchant.
    /// </summary>
    private bool mEnchantDisplayFlag = true;

    /// <summary>
    /// Cleared in InitAfterCreateAvatar and set at the end of InitAfterEquipSellDlg.
    /// WaitSetCharaAttr polls it before writing to bag slots.
    /// </summary>
    private bool m_IsBagInit = false;

    private Vector3 itemIconScale = new Vector3(64.0f, 64.0f, 0.0f);

    private bool isRefreshCharaHeadList = false;

    private NvLocalizationManager mLocalMgr;
    private SceneManager mSceneMgr;

    [SerializeField]
    private NvAvatarShow mAvatarShow;
    private NvCardProtrait mCardProtrait;
    private NvCardBG mCardBG;

    private NvTutorial mTutorial;

    private ChargeSceneController chargeCtrl;

    private NvSoundController mSoundController;
    /// <summary>
    /// Follows Lock and Unlock. OnCharaItemSelected ignores clicks while it is true, so no other
    /// character can be picked while an avatar load or a request is pending.
    /// </summary>
    private bool isLoadAvatar;
    private NvCursorManager mCursorManager;

    private NvEquipmentStrengthenDialog mEquipmentStrengthenDialog;
    public GameObject mEquipmentStrengthenDialogPrefab;
    /// <summary>
    /// Set by OnStrengthenOk so that the confirming reply plays EnchantAni. It is cleared when that
    /// happens.
    /// </summary>
    private bool isOnStrengthenEnsure = false;
    /// <summary>
    /// True while the strengthen dialog shows a preview or a max state. While it is set,
    /// OnStrengthenFailedMsgFunction adds no message box.
    /// </summary>
    private bool isPopUpStrengthenDlg = false;

    private NvEquipCraftSellDialog mEquipSellDlg;
    private NvTimerController m_TimerCtr;
    public string mEquipSellDlgPrefabName = string.Empty;
    private GameObject mEquipSellDlgPrefab;
    public event OnElementTriggered eventOnItemSelected;

    /// <summary>
    /// The lock is read only from the blocking collider; with no collider assigned this returns
    /// false.
    /// </summary>
    public bool IsLock()
    {
        if (m_LockDownCollider != null)
        {
            return m_LockDownCollider.enabled;
        }
        return false;
    }

    public void LockTab(bool islock)
    {
        if (islock)
            m_TabDlg.Lock();
        else
            m_TabDlg.Unlock();
    }

    /// <summary>
    /// The collider blocks input on the view, both lists stop responding, and isLoadAvatar blocks
    /// character switching. Each request sent from this class is followed by a reply path that
    /// calls Unlock.
    /// </summary>
    public void Lock()
    {
        if (m_LockDownCollider != null)
        {
            m_LockDownCollider.enabled = true;
        }
        mCharaheadList.setEnable(false);
        mStoreList.LockStatus(true);
        isLoadAvatar = true;
    }

    /// <summary>
    /// Reverses Lock. Both lists are checked for null, so this can still run after TryToClearView
    /// has released them.
    /// </summary>
    public void Unlock()
    {
        if (m_LockDownCollider != null)
        {
            m_LockDownCollider.enabled = false;
        }
        if (mCharaheadList != null)
        {
            mCharaheadList.setEnable(true);
        }
        if (mStoreList != null)
        {
            mStoreList.LockStatus(false);
        }
        isLoadAvatar = false;
    }

    private void OnItemSelected(NvUIItemSlot item)
    {
        slotFlag = true;

        if (eventOnItemSelected != null)
        {
            eventOnItemSelected(this, item);
        }
    }

    /// <summary>
    /// Runs every frame. It fetches the current player until one exists. While a common message box
    /// is open, it keeps the sell and strengthen dialogs closed and the view unlocked.
    /// </summary>
    protected void Update()
    {
        if (slotFlag)
        {
            slotFlag = false;
        }
        if (mCurrentPlayer == null)
        {
            mCurrentPlayer = NvPlayerManager.getInstance().CurrentPlayer;
        }
        if (mCommonUIManager != null)
        {
            if (mCommonUIManager.IsMessageBoxOpen)
            {
                CloseSubUIWhenMsgOpened();
            }
        }
    }

    /// <summary>
    /// Unity calls this when the application pauses or resumes. On pause it closes the sell and
    /// strengthen dialogs and unlocks, as when a message box opens.
    /// </summary>
    void OnApplicationPause(bool bPause)
    {
        if (bPause)
        {
            CloseSubUIWhenMsgOpened();
        }
    }

    /// <summary>
    /// Collects the shared managers by type name. mStoreList must be assigned in the scene because
    /// its ListView is read here.
    /// </summary>
    protected void Awake()
    {
        mSceneMgr = Singlton.getInstance(typeof(SceneManager).Name) as SceneManager;
        m_TimerCtr = Singlton.getInstance(typeof(NvTimerController).Name) as NvTimerController;
        m_AtlasRecorder = Singlton.getInstance(typeof(NvAtlasRecorder).Name) as NvAtlasRecorder;
        m_AtlasTable = Singlton.getInstance(typeof(AtlasHoldTable).Name) as AtlasHoldTable;
        m_listView = mStoreList.ListView;
        mCurrentPlayer = NvPlayerManager.getInstance().CurrentPlayer;
        mCommonUIManager = Singlton.getInstance(typeof(NvCommonUIManager).Name) as NvCommonUIManager;

        mSoundController = Singlton.getInstance(typeof(NvSoundController).Name) as NvSoundController;

        mCursorManager = NvCursorManager.getInstance();
        mTutorial = NvTutorialManager.getInstance().CurrentTutorial;

        // Clearing isCache makes the first opening after this component awakes request the
        // character list from the server.
        isCache = false;
        m_IsOpen = false;
    }

    private bool m_IsOpen = false;
    /// <summary>
    /// Opening activates the object and starts deferred setup. Closing hides and clears things but
    /// destroys nothing, so a later Apply(true) reuses the dialogs, the avatar show and the
    /// proxies; only the listener registrations are removed.
    /// </summary>
    public void Apply(bool isopen)
    {
        m_IsOpen = isopen;
        if (isopen)
        {
            gameObject.SetActive(true);
            // Function buttons start hidden and come back only when an item description is shown.
            foreach (GameObject m_btnFunction in m_btnFunctionGroup)
            {
                m_btnFunction.SetActive(false);
            }
            WaitForInit();
        }
        else
        {
            unregisterProxy();
            if (mEquipmentStrengthenDialog != null)
                mEquipmentStrengthenDialog.CloseView();
            if (mEquipSellDlg != null)
                mEquipSellDlg.setVisible(false);

            if (mAvatarShow != null)
            {
                mAvatarShow.setVisible(false);
                mAvatarShow.Clear(false);
            }
            if (mCharaheadList != null)
            {
                mCharaheadList.ToggleDraggableCamera(false);
                mCharaheadList.clearList();
            }
            if (mStoreList != null)
            {
                mStoreList.ToggleDraggableCamera(false);
                mStoreList.clearList();
            }
            gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Hides the description, unlocks, and hands setup to the timer controller, with IsCanInit as
    /// the readiness check for RealToInit.
    /// </summary>
    private void WaitForInit()
    {
        mEquipDesc.EquipDataVisible(false);
        Unlock();
        m_TimerCtr.SetTimer(this, RealToInit, null, IsCanInit, null);
    }

    /// <summary>
    /// Returns false while the tab dialog's animation is playing, which holds RealToInit back.
    /// </summary>
    private bool IsCanInit(object arg)
    {
        bool canInit = true;
        if(m_TabDlg.IsPlayingAnim())
        {
            canInit = false;
        }
        return canInit;
    }

    /// <summary>
    /// InternalInit registers the listeners and starts the list request or the cache read first.
    /// The avatar and bag are built only while the avatar show has not been created; otherwise the
    /// existing bag and slot wiring are kept.
    /// </summary>
    private void RealToInit(object arg)
    {
        InternalInit();
        if (!mAvatarShow.IsCreatOk())
        {
            mAvatarShow.setVisible(false);
            mAvatarShow.CreateAvatarShow(InitAfterCreateAvatar);
        }      
    }

    /// <summary>
    /// Runs once the avatar show exists. It clears the description, loads the head prefab, and
    /// builds the bag grid; the bag callback continues the chain to InitAfterEquipSellDlg.
    /// </summary>
    private void InitAfterCreateAvatar(UnityEngine.Object _obj)
    {
        ClearEquipDisplay();

        mCharaheadPrefab = NvGlobalFunc.ResourceLoad(mCharaheadPrefabName, null) as GameObject;
        m_IsBagInit = false;
        InitStoreBagList((obj)=> {
            // m_inited makes these subscriptions happen once per component, because the lists and
            // the avatar show persist between openings.
            if (!m_inited)
            {
                m_inited = true;
                mStoreList.eventOnItemSelected += this.eventOnItemSelected;
                mCharaheadList.eventOnItemSelected += new OnElementTriggered(this.OnCharaItemSelected);
                mAvatarShow.eventOnAvatarLoaded += new OnElementTriggered(this.OnAvatarLoaded);

                mLocalMgr = Singlton.getInstance(typeof(NvLocalizationManager).Name) as NvLocalizationManager;

                isRefreshCharaHeadList = false;

                mCurrentEquipID = 0;
            }
            InitAfterInitStrengthenDlg(null);
            
        });
    }

    /// <summary>
    /// Only loads the sell dialog prefab here. InitEquipSellDlg instantiates the dialog later, when
    /// a sale starts.
    /// </summary>
    private void InitAfterInitStrengthenDlg(UnityEngine.Object obj)
    {
        mEquipSellDlgPrefab = NvGlobalFunc.ResourceLoad(mEquipSellDlgPrefabName, null) as GameObject;
        InitAfterEquipSellDlg(null);
    }

    /// <summary>
    /// Connects the drag, select, drop and exchange events of every worn slot and bag slot to this
    /// view, then marks the bag as ready.
    /// </summary>
    private void InitAfterEquipSellDlg(UnityEngine.Object obj)
    {
        foreach (NvEquipDeployingSlot equipSlot in mEquipOnField)
        {
            // Each handler is removed before it is added, which keeps exactly one subscription per
            // event when this runs again on a later opening. C# removes a delegate that has the
            // same target and method.
            equipSlot.eventOnBeginDrag -= new OnElementTriggered(this.OnEquipSlotBeginDrag);
            equipSlot.eventOnSelected -= new OnElementTriggered(this.OnEquipSlotSelected);
            equipSlot.eventOnDrop -= new OnElementTriggered(this.OnEquipOnDrop);
            equipSlot.eventOnDropExchange -= new OnElementTriggered(this.OnEquipSlotOnDropExchange);

            equipSlot.eventOnBeginDrag += new OnElementTriggered(this.OnEquipSlotBeginDrag);
            equipSlot.eventOnSelected += new OnElementTriggered(this.OnEquipSlotSelected);
            equipSlot.eventOnDrop += new OnElementTriggered(this.OnEquipOnDrop);
            equipSlot.eventOnDropExchange += new OnElementTriggered(this.OnEquipSlotOnDropExchange);
        }
        foreach (NvEquipSlot slot in mEquipInBag)
        {
            slot.eventOnBeginDrag -= new OnElementTriggered(OnEquipSlotBeginDrag);
            slot.eventOnSelected -= new OnElementTriggered(OnEquipSlotSelected);
            slot.eventOnDrop -= new OnElementTriggered(OnEquipOnDrop);
            slot.eventOnDropExchange -= new OnElementTriggered(OnEquipSlotOnDropExchange);

            slot.eventOnBeginDrag += new OnElementTriggered(OnEquipSlotBeginDrag);
            slot.eventOnSelected += new OnElementTriggered(OnEquipSlotSelected);
            slot.eventOnDrop += new OnElementTriggered(OnEquipOnDrop);
            slot.eventOnDropExchange += new OnElementTriggered(OnEquipSlotOnDropExchange);
        }
        // WaitSetCharaAttr, polling this flag, may now write school and level into the bag slots.
        m_IsBagInit = true;
    }

    /// <summary>
    /// Creates the sell dialog once and reuses it afterwards, hiding it on each call. The callback
    /// runs in every branch; when no prefab is set, mEquipSellDlg stays null.
    /// </summary>
    private void InitEquipSellDlg(Utility.InstCallBack callback)
    {
        if (mEquipSellDlg == null)
        {
            if (mEquipSellDlgPrefab != null)
            {
                string[] needAtlas = m_AtlasRecorder.GetUINeedAtlas(mEquipSellDlgPrefab.name);
                // Instantiation happens inside the preload callback, after the atlas textures
                // listed for the prefab have been loaded.
                m_AtlasTable.PreLoadAtlasTex(needAtlas, delegate
                {
                    GameObject go = Utility.Instantiate(mEquipSellDlgPrefab) as GameObject;
                    go.name = mEquipSellDlgPrefab.name;
                    // The clone's own UIPanel is removed before the clone is parented under the
                    // system UI camera transform.
                    if (go.GetComponent<UIPanel>() != null)
                    {
                        GameObject.Destroy(go.GetComponent<UIPanel>());
                    }
                    go.transform.parent = mCommonUIManager.SystemUICameraTransform;
                    mEquipSellDlg = go.GetComponent<NvEquipCraftSellDialog>();
                    mEquipSellDlg.init(mCommonUIManager);
                    mEquipSellDlg.mBtnOk.eventOnClick += new OnElementTriggered(this.OnSellOk);
                    mEquipSellDlg.mBtnCanel.eventOnClick += new OnElementTriggered(this.OnSellCancel);

                    mEquipSellDlg.setVisible(false);
                    if (callback != null)
                    {
                        callback(null);
                    }
                });
            }
            else
            {
                if (callback != null)
                {
                    callback(null);
                }
            }
        }
        else
        {
            mEquipSellDlg.setVisible(false);
            if (callback != null)
            {
                callback(null);
            }
        }
    }

    /// <summary>
    /// Same create-once pattern as InitEquipSellDlg, for the strengthen dialog. The dialog is
    /// closed before the callback runs, so callers always start from a closed dialog.
    /// </summary>
    private void InitEquipmentStrengthenDialogPrefab(Utility.InstCallBack callback)
    {
        if (mEquipmentStrengthenDialog == null)
        {
            if (mEquipmentStrengthenDialogPrefab != null)
            {
                string[] needAtlas = m_AtlasRecorder.GetUINeedAtlas(mEquipmentStrengthenDialogPrefab.name);
                m_AtlasTable.PreLoadAtlasTex(needAtlas, delegate
                {


                    GameObject go = Utility.Instantiate(mEquipmentStrengthenDialogPrefab) as GameObject;
                    go.name = mEquipmentStrengthenDialogPrefab.name;
                    if (go.GetComponent<UIPanel>() != null)
                    {
                        GameObject.Destroy(go.GetComponent<UIPanel>());
                    }
                    go.transform.parent = mCommonUIManager.SystemUICameraTransform;
                    mEquipmentStrengthenDialog = go.GetComponent<NvEquipmentStrengthenDialog>();
                    mEquipmentStrengthenDialog.init(mCommonUIManager);
                    mEquipmentStrengthenDialog.mBtnOk.eventOnClick += new OnElementTriggered(this.OnStrengthenOk);
                    mEquipmentStrengthenDialog.mBtnCancel.eventOnClick += new OnElementTriggered(this.OnStrengthenCancel);
                    // Both Cancel and Ensure close the dialog through OnStrengthenCancel; only Ok
                    // sends the confirming request.
                    mEquipmentStrengthenDialog.mBtnEnsure.eventOnClick += new OnElementTriggered(this.OnStrengthenCancel);

                    isOnStrengthenEnsure = false;
                    mEquipmentStrengthenDialog.CloseView();
                    if (callback != null)
                    {
                        callback(null);
                    }
                    
                });
            }
            else
            {
                if (callback != null)
                {
                    callback(null);
                }
            }
        }
        else
        {
            mEquipmentStrengthenDialog.CloseView();
            if (callback != null)
            {
                callback(null);
            }
        }

        
        
    }

    /// <summary>
    /// Sets up the bag grid and, after preloading the slot prefab's atlas, creates
    /// mStoreListItemNumber items, registers their slots in mEquipInBag and opens the first
    /// equip_slot of them. The callback runs on both branches once the list is positioned and
    /// unlocked.
    /// </summary>
    private void InitStoreBagList(Utility.InstCallBack callback)
    {
        // The slot count is clamped to the number of items. For example, equip_slot 35 with 30
        // items becomes 30. emptyItem is then the count of usable slots, and the rest stay locked
        // until bought.
        if (mCurrentPlayer.equip_slot > mStoreListItemNumber)
        {
            mCurrentPlayer.equip_slot = mStoreListItemNumber;
        }
        mStoreList.emptyItem = mCurrentPlayer.equip_slot;
        mStoreList.columns = mStoreListItemNumber / mStoreListRowNumber;
        mStoreList.clearList();
        if (mStoreListItemPrefab != null)
        {
            string[] needAtlas = m_AtlasRecorder.GetUINeedAtlas(mStoreListItemPrefab.name);
            m_AtlasTable.PreLoadAtlasTex(needAtlas, delegate
            {                
                // Every mEquipInBag entry is nulled before items are created, so stale slots from
                // a previous build are not kept.
                if (mStoreListItemPrefab != null && mStoreListItemNumber > 0)
                {
                    for(int i = 0 ; i < mEquipInBag.Length; i++)
                    {
                        mEquipInBag[i] = null;
                    }
                    // Items are created only when the list reports none.
                    if (mStoreList.ItemCount <= 0)
                    {
                        for (int i = 0; i < mStoreListItemNumber; i++)
                        {
                            NvUIListItemBase item = mStoreList.createSlotItem(mStoreListItemPrefab);
                            item.name = mStoreListItemPrefab.name + i;
                            item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, -100);
                            
                            // On Android or any non-editor build with 30 items, items 0 to 14 get
                            // the even indexes 0, 2, ... 28 and items 15 to 29 get the odd indexes
                            // 1, 3, ... 29.
                            if (Application.platform == RuntimePlatform.Android || !Application.isEditor)
                            {
                                if (i < mStoreListItemNumber / 2)
                                {
                                    item.index = i * 2;
                                }
                                else
                                {
                                    int num = mStoreListItemNumber / 2;
                                    item.index = (i - num) * 2 + 1;
                                }
                            }
                            else
                            {
                                // In the editor the mapping is mirrored. With 30 items, item 0
                                // gets index 29, item 14 gets 1, item 15 gets 28 and item 29 gets
                                // 0. On both branches each index from 0 to 29 is used once.
                                if (i < mStoreListItemNumber / 2)
                                {
                                    item.index = mStoreListItemNumber - 1 - i * 2;
                                }
                                else
                                {
                                    item.index = (mStoreListItemNumber - 1 - i) * 2;
                                }
                            }
                            // The slot component sits on a child named "Slot". It is stored under
                            // item.index, so mEquipInBag follows the indexes, not the creation
                            // order.
                            NvEquipSlot ns = item.transform.FindChild("Slot").GetComponent<NvEquipSlot>();
                            ns.mList = mStoreList;
                            mEquipInBag[item.index] = ns;
                            mEquipInBag[item.index].index = item.index;
                            ns.SetInit();
                        }
                        // The first emptyItem entries become usable. For example, emptyItem 12
                        // marks entries 0 to 11 EMPTY and available, and the rest keep their
                        // default status.
                        for (int i = 0; i < mStoreList.emptyItem; i++)
                        {
                            NvUIListItemBase itembase = mStoreList.FindItem(i);
                            NvUIStoreListItemBase storeListItemBase = itembase.GetComponent<NvUIStoreListItemBase>();
                            storeListItemBase.status = NvUIStoreListItemBase.ITEM_STATUS.EMPTY;
                            mEquipInBag[i].SlotAvailable = true;
                        }
                    }
                }
                // The position reset and unlock run on both branches before the callback.
                mStoreList.resetListPosition();
                mStoreList.LockStatus(false);
                if (callback != null)
                {
                    callback(null);
                }
            });
        }
        else
        {
            mStoreList.resetListPosition();
            mStoreList.LockStatus(false);
            if (callback != null)
            {
                callback(null);
            }
        }
    }

    /// <summary>
    /// Switches the shown character. Clicks are ignored during a drag, before the list data proxy
    /// exists, and while the view is locked.
    /// </summary>
    private void OnCharaItemSelected(object sender, object context)
    {
        if (mCursorManager.IsDragging)
        {
            return;
        }
        if (mCharaListDataProxy != null && !isLoadAvatar)
        {
            NvCharaHeadItem item = context as NvCharaHeadItem;
            // The mask is hidden on the chosen head and shown again on the previously selected
            // one.
            item.mMaskIcon.setVisible(false);
            if (mCharaheadList.lastSelectedItem != null && mCharaheadList.lastSelectedItem != item)
            {
                NvCharaHeadItem lastSelectItem = mCharaheadList.lastSelectedItem as NvCharaHeadItem;
                lastSelectItem.mMaskIcon.setVisible(true);
            }
            // The avatar rebuild and the slot refresh run in the callback, after WaitSetCharaAttr
            // has the card ready and the bag wired.
            SetCharaAttr(mCharaAttrList[item.mCharaID], guild_info, delegate(UnityEngine.Object realobj) {
                mCharaIndex = item.mCharaID;
                // The view stays locked until the avatar show raises eventOnAvatarLoaded, which
                // OnAvatarLoaded answers with Unlock.
                Lock();
                mAvatarShow.CreateAvatar(mCharaAttrList[mCharaIndex].chara_id, 1, mCharaAttrList[mCharaIndex].rank);
                mEquipDesc.EquipDataVisible(false);
                m_btnFunctionGroup[(int)EFunction.eFunc_Sell].gameObject.SetActive(false);
                m_btnFunctionGroup[(int)EFunction.eFunc_Enchant].gameObject.SetActive(false);
                m_btnFunctionGroup[(int)EFunction.eFunc_OnlySell].gameObject.SetActive(false);
                SetEquipOnField(mCharaAttrList[mCharaIndex].equip);
                SetStoreItemForbid(mCharaAttrList[mCharaIndex].school);

                if (mLastFocusDeployingSlot != null)
                {
                    mLastFocusDeployingSlot.SetFocusVisible(false);
                    mLastFocusDeployingSlot = null;
                }
                if (mSelectedSlot != null)
                {
                    mSelectedSlot.ShowHighLightBox(false);
                }

                if (mLastSelectedDeployingSlot != null)
                {
                    mLastSelectedDeployingSlot.ShowHighLightBox(false);
                    mLastSelectedDeployingSlot = null;
                }
            });            
        }
    }

    /// <summary>
    /// Creates one head item per entry of mCharaAttrList after preloading the head prefab's atlas,
    /// then runs the callback. Every branch ends in WaitForEndForBuildCharaHead, so the callback
    /// always runs.
    /// </summary>
    private void BuildCharaHeadList(Utility.InstCallBack callback)
    {
        // isRefreshCharaHeadList keeps the heads from being created twice for one data load. It is
        // reset before each new server or cache load.
        if (!isRefreshCharaHeadList)
        {
            isRefreshCharaHeadList = true;
            if (mCharaheadPrefab != null)
            {
                string[] needAtlas = m_AtlasRecorder.GetUINeedAtlas(mCharaheadPrefab.name);
                m_AtlasTable.PreLoadAtlasTex(needAtlas, delegate
                {
                    for (int i = 0; i < mCharaAttrList.Count; i++)
                    {
                        NvCharaHeadItem item = mCharaheadList.createItem(mCharaheadPrefab) as NvCharaHeadItem;
                        item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, -100);
                        // mCharaID stores the list index, which OnCharaItemSelected uses to read
                        // mCharaAttrList.
                        item.mCharaID = i;
                        item.mMaskIcon.setVisible(true);
                        item.SetStar(mCharaAttrList[i].star, mCharaAttrList[i].star_exp, mCharaAttrList[i].star_exp_max);
                        item.SetHeadSprite(mCharaAttrList[i].charaPortrait, Utility.School2SpriteName(mCharaAttrList[i].school));
                        // A position of 0 marks a character that is not on the team, and such a
                        // head hides its on-team marker.
                        item.SetOnTeamVisible(mCharaAttrList[i].position == 0 ? false : true);
                    }
                    WaitForEndForBuildCharaHead(callback);
                });
            }
            else
            {
                WaitForEndForBuildCharaHead(callback);
            }
        }
        else
        {
            WaitForEndForBuildCharaHead(callback);
        }
    }

    /// <summary>
    /// Runs the callback first and resets the head list position afterwards.
    /// </summary>
    private void WaitForEndForBuildCharaHead(Utility.InstCallBack callback)
    {
        if (callback != null)
        {
            callback(null);
        }        
        mCharaheadList.resetListPosition();
    }

    /// <summary>
    /// Called when the surrounding dialog closes; does the final teardown.
    /// </summary>
    public void OnDlgClose()
    {
        Utility.DebugLogWarning("======> NvEquipmentUISceneView!! OnDlgClose!!!!!");
        TryToClearView();
    }

    /// <summary>
    /// Final teardown. Unlike Apply(false), it destroys both dialogs and the worn slot objects,
    /// clears the avatar with true, drops the references to the lists, the avatar show and the list
    /// view, and leaves the view locked.
    /// </summary>
    private void TryToClearView()
    {        
        Lock();

        unregisterProxy();

        if (mEquipmentStrengthenDialog != null)
        {
            mEquipmentStrengthenDialog.transform.parent = null;
            Destroy(mEquipmentStrengthenDialog.gameObject);
            mEquipmentStrengthenDialog = null;
        }
        if (mEquipSellDlg != null)
        {
            mEquipSellDlg.transform.parent = null;
            Destroy(mEquipSellDlg.gameObject);
            mEquipSellDlg = null;
        }

        if (m_listView != null)
        {
            m_listView.SetActiveRecursively(false);
            m_listView = null;
        }

        if (mAvatarShow != null)
        {
            mAvatarShow.setVisible(false);
            mAvatarShow.Clear(true);
            mAvatarShow = null;
        }
        if (mCharaheadList != null)
        {
            mCharaheadList.ToggleDraggableCamera(false);
            mCharaheadList.clearList();
            mCharaheadList = null;
        }
        if (mStoreList != null)
        {
            mStoreList.ToggleDraggableCamera(false);
            mStoreList.clearList();

            mStoreList = null;
        }

        if (mEquipOnField != null)
        {
            for (int i = 0; i < mEquipOnField.Length; i++)
            {
                if (mEquipOnField[i] != null)
                {
                    Destroy(mEquipOnField[i].gameObject);
                }
            }
            mEquipOnField = null;
        }
    }

    /// <summary>
    /// Opens the sell dialog for the item in mCurrentEquipID, showing its name, icon, sell price
    /// and rank. Confirming goes to OnSellOk.
    /// </summary>
    private void OnSell()
    {
        InitEquipSellDlg(delegate(UnityEngine.Object obj)
        {
            // Nothing happens while a drag is in progress.
            if (NvCursorManager.getInstance().IsDragging)
            {
                return;
            }
            if (mCurrentEquipID != 0)
            {
                // Uses the selected slot's data or, when that slot is empty, a copy of the last
                // dropped slot's data. OnEnchant and the strengthen reply resolve their data the
                // same way.
                NvPlayerData.NvEquipAttrData data = mSelectedSlot.mData;
                NvPlayerData.NvEquipAttrData cloneData = null;
                if (mLastDroppedSlot != null)
                {
                    cloneData = mLastDroppedSlot.mData;
                }
                if (data == null && cloneData != null)
                {
                    data = cloneData.Clone();
                }
                NvItemInfo info = new NvItemInfo();
                // The display name is looked up with equip_id written as a string key.
                info.itemName = equipDict[string.Empty + data.equip_id].name;
                info.iconName = data.iconName;
                info.itemPrice = data.sell_price;
                info.iconScale = itemIconScale;
                info.coinName = mLocalMgr.GetValue("GetCoin") + mLocalMgr.GetValue("Colon");

                mEquipSellDlg.Play(info, data.rank);
            }
        });
    }

    /// <summary>
    /// Starts a strengthen preview for the current item once the dialog exists. The view stays
    /// locked unless the player is dragging, nothing is selected beyond the first lock, or the
    /// money check fails.
    /// </summary>
    private void OnEnchant()
    {
        Lock();
        InitEquipmentStrengthenDialogPrefab(delegate(UnityEngine.Object obj)
        {
            if (NvCursorManager.getInstance().IsDragging)
            {
                Unlock();
                return;
            }
            if (mCurrentEquipID != 0)
            {                
                NvPlayerData.NvEquipAttrData data = mSelectedSlot.mData;
                NvPlayerData.NvEquipAttrData cloneData = null;
                if (mLastDroppedSlot != null)
                {
                    cloneData = mLastDroppedSlot.mData;
                }
                if (data == null && cloneData != null)
                {
                    data = cloneData.Clone();
                }

                // For example, a cost of 500 with 300 money shows the not-enough-gold text
                // followed by 500 and unlocks. A cost of 500 with 800 money sends the preview
                // request.
                if (data.cost > mCurrentPlayer.money)
                {
                    Unlock();
                    string tempStr = mLocalMgr.GetValue("MsgError_NotEnoughGoldEquip") + data.cost;
                    mCommonUIManager.showMessageBox(tempStr, string.Empty, NvMessageBox.EMessageBoxStyle.eStyle_OkayOnly, null, false, true, null, null, false);
                    return;
                }
                else
                {
                    // Mode 1 asks for a preview. Because isGetEquipStrengthenResult is set, the
                    // reply opens the dialog instead of applying anything.
                    mCharaEquipStrengthenProxy.RequestCharaEquipStrengthen(mCurrentEquipID, mCurrentEquipRegDate, 1, true);
                    mStrengthenID = 1;
                    isGetEquipStrengthenResult = true;
                    Lock();
                }
            }
        });
    }

    /// <summary>
    /// Applies each server reply for the message ids registered in registerProxy. Every branch
    /// except the list load and the preview path ends by clearing isCache and unlocking.
    /// </summary>
    public void OnPlayerDataOk(NvPlayer player, uint msgId, object msgObj, object userObj)
    {
        switch ((NetworkUtils.ENetworkCmd)msgId)
        {
            case NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_LIST:
                LoadListData();
                break;

            case NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_EQUIP_PUT_ON:
                mStoreList.DraggableCameraEnable(true);
                // The reply's item is copied. When resource has an entry for its id, the icon is
                // taken from the "0" entry's file name.
                NvPlayerData.NvEquipAttrData eqpData = mCharaEquipPutOnProxy.Equip.Clone();
                if (resource.ContainsKey(string.Empty + eqpData.equip_id))
                {
                    string imagename = resource[string.Empty + eqpData.equip_id]["0"].res_filename;
                    eqpData.iconName = imagename;
                }
                // SetEquipChangeData with true adds the item to the character's worn equipment.
                // The result replaces the list entry, and SetCharaAttr redraws the card.
                mCharaAttrList[mCharaIndex] = mCharaAttrList[mCharaIndex].SetEquipChangeData(mCharaAttrList[mCharaIndex], eqpData, true);
                SetCharaAttr(mCharaAttrList[mCharaIndex], guild_info,null);
                // One item has left the bag.
                mCurrentPlayer.equip_in_bag -= 1;
                for (int i = 0; i < mEquipOnField.Length; i++)
                {
                    mEquipOnField[i].Show();
                }
                // equip_type - 1 picks the worn slot whose focus is cleared; for example, type 2
                // clears index 1.
                mEquipOnField[eqpData.equip_type - 1].SetFocusVisible(false);
                mEquipDesc.EquipDataVisible(false);
                m_btnFunctionGroup[(int)EFunction.eFunc_Sell].gameObject.SetActive(false);
                m_btnFunctionGroup[(int)EFunction.eFunc_Enchant].gameObject.SetActive(false);
                m_btnFunctionGroup[(int)EFunction.eFunc_OnlySell].gameObject.SetActive(false);
                if (mTutorial != null)
                {
                    mTutorial.TutorialChkInside("EquipUI");
                }
                mSoundController.PlaySe("se_put", false);
                isCache = false;
                Unlock();
                break;

            case NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_EQUIP_TAKE_OFF:
                mStoreList.DraggableCameraEnable(true);
                // SetEquipChangeData with false removes the item from the character's worn
                // equipment.
                mCharaAttrList[mCharaIndex] = mCharaAttrList[mCharaIndex].SetEquipChangeData(mCharaAttrList[mCharaIndex], mCharaEquipTakeOffProxy.Equip, false);
                SetCharaAttr(mCharaAttrList[mCharaIndex], guild_info,null);
                mCurrentPlayer.equip_in_bag += 1;
                // mDropSlot, filled by OnEquipOnDrop, gives the bag slot that receives the removed
                // item and a copy of its data.
                mEquipInBag[mDropSlot.index].index = mDropSlot.index;
                mEquipInBag[mDropSlot.index].mData = mDropSlot.mData.Clone();
                mEquipOnField[mDropSlot.mData.equip_type - 1].SetFocusVisible(false);
                mEquipDesc.EquipDataVisible(false);
                m_btnFunctionGroup[(int)EFunction.eFunc_Sell].gameObject.SetActive(false);
                m_btnFunctionGroup[(int)EFunction.eFunc_OnlySell].gameObject.SetActive(false);
                m_btnFunctionGroup[(int)EFunction.eFunc_Enchant].gameObject.SetActive(false);
                isCache = false;
                Unlock();
                break;

            case NetworkUtils.ENetworkCmd.eNC_MSG_SHOP_SELL:
                // A sold worn item is removed from the character's stats and its slot shows the
                // type image again. A sold bag item drops the forbid marker and the focus on its
                // type's worn slot, and lowers the bag count.
                if (mSelectedSlot is NvEquipDeployingSlot)
                {
                    NvPlayerData.NvEquipAttrData eqpData_TakeOff = mSelectedSlot.mData.Clone();
                    mCharaAttrList[mCharaIndex] = mCharaAttrList[mCharaIndex].SetEquipChangeData(mCharaAttrList[mCharaIndex], eqpData_TakeOff, false);
                    SetCharaAttr(mCharaAttrList[mCharaIndex], guild_info,null);
                    ((NvEquipDeployingSlot)mSelectedSlot).ImgType.setVisible(true);
                }
                else if (mSelectedSlot is NvEquipSlot)
                {
                    ((NvEquipSlot)mSelectedSlot).SetForbidVisible(false);
                    mEquipOnField[mSelectedSlot.mData.equip_type - 1].SetFocusVisible(false);
                    mCurrentPlayer.equip_in_bag -= 1;
                }
                mEquipDesc.EquipDataVisible(false);
                m_btnFunctionGroup[(int)EFunction.eFunc_Sell].gameObject.SetActive(false);
                m_btnFunctionGroup[(int)EFunction.eFunc_OnlySell].gameObject.SetActive(false);
                m_btnFunctionGroup[(int)EFunction.eFunc_Enchant].gameObject.SetActive(false);
                // Whichever slot was sold loses its icon, its highlight and its data.
                mSelectedSlot.ImgItemIcon.setVisible(false);
                mSelectedSlot.ShowHighLightBox(false);
                mSelectedSlot.mData = null;
                isCache = false;
                Unlock();
                break;

            case NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_EQUIP_STRENGTHEN:
                // Handles both strengthen modes. isGetEquipStrengthenResult tells a preview reply
                // from a confirming reply, and a failed reply goes to
                // OnStrengthenFailedMsgFunction.
                if (mCharaEquipStrengthenProxy.isSuccess)
                {
                    if (isGetEquipStrengthenResult)
                    {
                        isGetEquipStrengthenResult = false;
                        NvPlayerData.NvEquipAttrData data = mSelectedSlot.mData;
                        NvPlayerData.NvEquipAttrData cloneData = null;
                        if (mLastDroppedSlot != null)
                        {
                            cloneData = mLastDroppedSlot.mData;
                        }
                        if (data == null && cloneData != null)
                        {
                            data = cloneData.Clone();
                            // The selected slot also takes a copy, so later steps see the item on
                            // it.
                            mSelectedSlot.mData = cloneData.Clone();
                        }

                        NvPlayerData.NvEquipAttrData strengthenData = mCharaEquipStrengthenProxy.EquipData;

                        // Fills the description with the current and strengthened values. Its
                        // attribute objects are then handed to the dialog.
                        mEquipDesc.SetEquipStrengthenDisplayData(mLocalMgr, data, strengthenData);

                        NvEquipmentStrengthenInfo info = new NvEquipmentStrengthenInfo();
                        info.equipName = equipDict[string.Empty + strengthenData.equip_id].name;
                        info.rank = strengthenData.rank;
                        info.curLv = data.equip_lv;
                        info.newLv = strengthenData.equip_lv;
                        info.coinName = mLocalMgr.GetValue("CostCoin") + mLocalMgr.GetValue("Colon");

                        // A cost of 0 marks an item that cannot be strengthened further, and the
                        // dialog shows its max state.
                        string tempStrCost = string.Empty + data.cost;

                        if (data.cost == 0)
                            info.isMax = true;
                        else
                            info.isMax = false;


                        // For example, a cost of 100 with CostRate 0.8 sets HasRate and shows "100
                        // 80". CostRate 1 shows only "100".
                        info.HasRate = mCharaEquipStrengthenProxy.CostRate == 1 ? false : true;

                        if (info.HasRate)
                        {
                            tempStrCost = data.cost + "     " + (int)(data.cost * mCharaEquipStrengthenProxy.CostRate);
                        }

                        info.coinNum = tempStrCost;

                        info.iconName = data.iconName;
                        info.iconScale = itemIconScale;

                        info.m_EquipBaseAttr = mEquipDesc._equipBaseAttr;
                        info.m_EquipWXAttr = mEquipDesc._equipWXAttr;

                        
                        mEquipmentStrengthenDialog.Play(info);

                        isPopUpStrengthenDlg = true;
                    }
                    else if (!isGetEquipStrengthenResult)
                    {
                        // eqpData is the variable declared in the put-on case. All sections of a
                        // switch share one scope, so it is assigned here without a new
                        // declaration.
                        eqpData = mCharaEquipStrengthenProxy.EquipData.Clone();

                        NvPlayerData.NvEquipAttrData data = mSelectedSlot.mData;
                        NvPlayerData.NvEquipAttrData cloneData = null;
                        if (mLastDroppedSlot != null)
                        {
                            cloneData = mLastDroppedSlot.mData;
                        }
                        if (data == null && cloneData != null)
                        {
                            data = cloneData.Clone();
                        }

                        // SetSlotBaseData combines the slot's data with the strengthened values
                        // and becomes the slot's new data.
                        mSelectedSlot.mData = mSelectedSlot.SetSlotBaseData(data, eqpData);
                        if (mSelectedSlot is NvEquipDeployingSlot)
                        {
                            // The old item is removed and the strengthened one added, so the
                            // character's stats use the new level. The icon name is then copied
                            // into the worn-equipment entry keyed by equip_type.
                            mCharaAttrList[mCharaIndex] = mCharaAttrList[mCharaIndex].SetEquipChangeData(mCharaAttrList[mCharaIndex], data, false);
                            mCharaAttrList[mCharaIndex] = mCharaAttrList[mCharaIndex].SetEquipChangeData(mCharaAttrList[mCharaIndex], eqpData, true);
                            SetCharaAttr(mCharaAttrList[mCharaIndex], guild_info,null);
                            mCharaAttrList[mCharaIndex].equip[string.Empty + mSelectedSlot.mData.equip_type].iconName = mSelectedSlot.mData.iconName;
                        }
                        // A bag item is described against the focused worn slot's item when there
                        // is one; a worn item is described alone.
                        if (mSelectedSlot is NvEquipSlot)
                        {
                            if (mLastFocusDeployingSlot != null)
                            {
                                if (mLastFocusDeployingSlot.mData == null)
                                {
                                    ApplyDescription(mSelectedSlot.mData);
                                }
                                else
                                {
                                    ApplyDescription(mSelectedSlot.mData, mLastFocusDeployingSlot.mData);
                                }
                            }
                            else
                            {
                                ApplyDescription(mSelectedSlot.mData);
                            }
                        }
                        else if (mSelectedSlot is NvEquipDeployingSlot)
                        {
                            ApplyDescription(mSelectedSlot.mData);
                        }

                        isCache = false;

                        Unlock();

                        // Only the confirming request from OnStrengthenOk plays the animation.
                        // When the animation ends, OnEnchantAniFinish leads to
                        // OnStrengthenUpdateInfo.
                        if (isOnStrengthenEnsure)
                        {
                            isOnStrengthenEnsure = false;

                            EnchantAni();
                        }
                    }
                }
                else if (!mCharaEquipStrengthenProxy.isSuccess)
                {
                    OnStrengthenFailedMsgFunction();
                }
                break;
        }
    }

    /// <summary>
    /// Runs after the enchant animation. At cost 0 it shows the dialog in its max state, with the
    /// current and new levels equal. If the next step is affordable, it sends another preview
    /// request so the dialog can show the next level. Otherwise it unlocks the dialog and closes
    /// it.
    /// </summary>
    private void OnStrengthenUpdateInfo()
    {
        if (mSelectedSlot.mData.cost == 0) // show max info
        {
            NvPlayerData.NvEquipAttrData eqData = mCharaEquipStrengthenProxy.EquipData.Clone();
            NvPlayerData.NvEquipAttrData data = mSelectedSlot.mData;

            mEquipDesc.SetEquipStrengthenDisplayData(mLocalMgr, eqData, eqData);

            NvEquipmentStrengthenInfo info = new NvEquipmentStrengthenInfo();
            info.equipName = equipDict[string.Empty + eqData.equip_id].name;
            info.rank = eqData.rank;
            info.curLv = eqData.equip_lv;
            info.newLv = eqData.equip_lv;
            info.coinName = mLocalMgr.GetValue("CostCoin") + mLocalMgr.GetValue("Colon");

            // Cost after the rate, truncated to int. For example, cost 150 with rate 0.5 gives
            // "75".
            string tempStrCost = string.Empty + (int)(eqData.cost * mCharaEquipStrengthenProxy.CostRate);

            if (eqData.cost == 0)
            {
                info.isMax = true;
                info.strMax = mLocalMgr.GetValue("StrMax");
            }
            else
            {
                info.isMax = false;
            }

            info.HasRate = mCharaEquipStrengthenProxy.CostRate == 1 ? false : true;

            info.coinNum = tempStrCost;

            info.iconName = data.iconName;
            info.iconScale = itemIconScale;

            info.m_EquipBaseAttr = mEquipDesc._equipBaseAttr;
            info.m_EquipWXAttr = mEquipDesc._equipWXAttr;
            
            mEquipmentStrengthenDialog.Play(info);

            isPopUpStrengthenDlg = true;
        }
        else if (mSelectedSlot.mData.cost <= mCurrentPlayer.money)
        {
            // The next preview is requested for the item that was just strengthened, read from the
            // selected slot.
            mCurrentEquipID = mSelectedSlot.mData.equip_id;
            mCurrentEquipRegDate = mSelectedSlot.mData.reg_date;
            mCharaEquipStrengthenProxy.RequestCharaEquipStrengthen(mCurrentEquipID, mCurrentEquipRegDate, 1, true);
            mStrengthenID = 1;
            isGetEquipStrengthenResult = true;
            Lock();
            mEquipmentStrengthenDialog.LockStatus(true);
        }
        else
        {
            mEquipmentStrengthenDialog.LockStatus(false);
            mEquipmentStrengthenDialog.CloseView();
        }
    }

    /// <summary>
    /// Closes the strengthen dialog and unlocks after a failed request. A message box is shown only
    /// for a failed preview while no dialog is up. isPopUpStrengthenDlg is always reset at the end.
    /// </summary>
    private void OnStrengthenFailedMsgFunction()
    {
        mEquipmentStrengthenDialog.CloseView();
        Unlock();

        if (!isPopUpStrengthenDlg && mStrengthenID == 1)
        {
            // ErrorCode 720033 shows the not-enough-gold text with the selected item's cost
            // appended. Any other code shows the proxy's ErrorMsg.
            if (mCharaEquipStrengthenProxy.ErrorCode == 720033)
            {
                string tempStr = mLocalMgr.GetValue("MsgError_NotEnoughGoldEquip") + mSelectedSlot.mData.cost;
                mCommonUIManager.showMessageBox(tempStr, string.Empty, NvMessageBox.EMessageBoxStyle.eStyle_OkayOnly, null, false, true, null, null, false);
            }
            else
            {
                string tempStr = mCharaEquipStrengthenProxy.ErrorMsg;
                mCommonUIManager.showMessageBox(tempStr, string.Empty, NvMessageBox.EMessageBoxStyle.eStyle_OkayOnly, null, false, true, null, null, false);
            }
        }
        isPopUpStrengthenDlg = false;
    }

    private void LoadListData()
    {
        StartCoroutine(WaitForLoadListData());
    }

    /// <summary>
    /// Copies the server's character list into mCharaAttrList and into a fresh static cache, keeps
    /// only the on-field pets, and merges names and resources. It then waits for the avatar show
    /// and builds the heads, with WaitForSetCharaAttr as the continuation.
    /// </summary>
    private IEnumerator WaitForLoadListData()
    {
        // isCache turns true before the copy is finished; registerProxy reads it only at the next
        // opening.
        isCache = true;

        NvEquipCraftUITab.mEquipListDataCache = new NvCharaListDataCache();
        mCharaAttrList.Clear();
        NvEquipCraftUITab.mEquipListDataCache.mCharaList.Clear();
        // The same character objects are added to both the local list and the cache, so later
        // changes through mCharaAttrList entries are visible in both.
        foreach (NvPlayerData.NvCharaAttrData data in mCharaListDataProxy.CharaList)   // chara attribute
        {
            mCharaAttrList.Add(data);
            NvEquipCraftUITab.mEquipListDataCache.mCharaList.Add(data);
        }

        mPetsOnField.Clear();
        foreach (NvPlayerData.NvPetAttrData data in mCharaListDataProxy.PetList)
        {
            if (data.position > 0)
                mPetsOnField.Add(data);
        }

        guild_info = mCharaListDataProxy.GuildInfo;

        UpdateEquipDict_Res(mCharaListDataProxy.CharaDict, mCharaListDataProxy.CharaRes);

        NvEquipCraftUITab.mEquipListDataCache.mCharaDict.Clear();
        foreach (KeyValuePair<string, DictItem> kv in mCharaListDataProxy.CharaDict)
        {
            NvEquipCraftUITab.mEquipListDataCache.mCharaDict.Add(kv.Key, kv.Value);
        }

        NvEquipCraftUITab.mEquipListDataCache.mCharaRes.Clear();
        foreach (KeyValuePair<string, Dictionary<string, CommonRes>> kv in mCharaListDataProxy.CharaRes)
        {
            NvEquipCraftUITab.mEquipListDataCache.mCharaRes.Add(kv.Key, kv.Value);
        }
        
        // waiting for mAvatarShow created
        while (!mAvatarShow.IsCreatOk())
            yield return new WaitForSeconds(0.03f);

        // WaitForSetCharaAttr runs after the heads are built.
        BuildCharaHeadList(WaitForSetCharaAttr);
    }

    /// <summary>
    /// Selects the first head once after a load, then clears the flag so later refreshes keep the
    /// player's choice.
    /// </summary>
    private void SetCharaSelectOne()
    {
        if (m_selectDefaultOne)
        {
            m_selectDefaultOne = false;
            mCharaheadList.setEnable(true);
            mCharaheadList.selectItem(0);
        }
    }
    /// <summary>
    /// Needs at least one character, because entry 0 is shown first. Head-list dragging is enabled
    /// only with more than 5 characters, so 5 gives false and 6 gives true.
    /// </summary>
    private void WaitForSetCharaAttr(Object instobj)
    {
        mCharaheadList.DraggableCameraEnable(mCharaAttrList.Count <= 5 ? false : true);
        m_selectDefaultOne = true;
        SetCharaAttr(mCharaAttrList[0], guild_info, delegate(UnityEngine.Object realobj)
        {
            mCardProtrait.OnCardBackInit();
            mStoreList.repositionNow();
            // Bag slot i shows server entry i, and null entries hide their slot. The cache then
            // takes copies, so later edits to the proxy's array do not reach it.
            SetEquipInBag(mCharaListDataProxy.EquipInBag);

            // cache the equipment information
            for (int i = 0; i < NvEquipCraftUITab.mEquipListDataCache.mEquipInBag.Length; i++)
            {
                NvEquipCraftUITab.mEquipListDataCache.mEquipInBag[i] = null;
                if (mCharaListDataProxy.EquipInBag[i] != null)
                    NvEquipCraftUITab.mEquipListDataCache.mEquipInBag[i] = mCharaListDataProxy.EquipInBag[i].Clone();
            }

            NvEquipCraftUITab.mEquipListDataCache.mEquipCollection.Clear();
            foreach (KeyValuePair<string, int> id in mCharaListDataProxy.EquipCollection)
            {
                NvEquipCraftUITab.mEquipListDataCache.mEquipCollection.Add(id.Key, id.Value);
            }
            Unlock();

            if (mTutorial != null)
            {
                mTutorial.TutorialChkInside("EquipUI");
            }
            SetCharaSelectOne();
        });
    }

    /// <summary>
    /// Rebuilds the character list, names and resources from the static cache without a server
    /// request. guild_info and mPetsOnField keep the values this instance last loaded.
    /// </summary>
    private void ReadCache2Data()
    {
        isRefreshCharaHeadList = false;
        Lock();

        mCharaAttrList.Clear();
        foreach (NvPlayerData.NvCharaAttrData data in NvEquipCraftUITab.mEquipListDataCache.mCharaList)
        {
            mCharaAttrList.Add(data);
        }

        UpdateEquipDict_Res(NvEquipCraftUITab.mEquipListDataCache.mCharaDict, NvEquipCraftUITab.mEquipListDataCache.mCharaRes);

        BuildCharaHeadList(WaitForSetCharaAttr2);
    }

    /// <summary>
    /// Cache counterpart of WaitForSetCharaAttr. It fills the bag from the cached array and does
    /// not write the cache or run the tutorial check.
    /// </summary>
    private void WaitForSetCharaAttr2(UnityEngine.Object obj)
    {
        mCharaheadList.DraggableCameraEnable(mCharaAttrList.Count <= 5 ? false : true);
        m_selectDefaultOne = true;
        SetCharaAttr(mCharaAttrList[0], guild_info, delegate(UnityEngine.Object realobj)
        {
            mCardProtrait.OnCardBackInit();
            mStoreList.repositionNow();
            SetEquipInBag(NvEquipCraftUITab.mEquipListDataCache.mEquipInBag);
            Unlock();
            SetCharaSelectOne();
        });
    }

    /// <summary>
    /// Any failed reply unlocks the view, so a failed request does not leave it blocked.
    /// </summary>
    public void OnPlayerDataFailed(NvPlayer player, uint msgId, string errMessage, object userObj)
    {
        Unlock();
    }

    /// <summary>
    /// Fetches the list proxy first. The put-on, take-off, shop and strengthen proxies are fetched
    /// only once it exists, and each only while still null, so a reopening reuses them.
    /// </summary>
    private void InternalInit()
    {
        if (mCurrentPlayer != null && mCharaListDataProxy == null)
        {
            mCharaListDataProxy = mCurrentPlayer.GetProxy((int)NvProxy.EProxyType.ePT_CharaListData) as NvCharaListDataProxy;
        }

        if (mCurrentPlayer != null && mCharaListDataProxy != null && mCharaEquipPutOnProxy == null)
        {
            mCharaEquipPutOnProxy = mCurrentPlayer.GetProxy((int)NvProxy.EProxyType.ePT_CharaEquipPutOn) as NvCharaEquipPutOnProxy;
        }

        if (mCurrentPlayer != null && mCharaListDataProxy != null && mCharaEquipTakeOffProxy == null)
        {
            mCharaEquipTakeOffProxy = mCurrentPlayer.GetProxy((int)NvProxy.EProxyType.ePT_CharaEquipTakeOff) as NvCharaEquipTakeOffProxy;
        }

        if (mCurrentPlayer != null && mCharaListDataProxy != null && mShopProxy == null)
        {
            mShopProxy = mCurrentPlayer.GetProxy((int)NvProxy.EProxyType.ePT_Shop) as NvShopProxy;
        }

        if (mCurrentPlayer != null && mCharaListDataProxy != null && mCharaEquipStrengthenProxy == null)
        {
            mCharaEquipStrengthenProxy = mCurrentPlayer.GetProxy((int)NvProxy.EProxyType.ePT_CharaEquipStrengthen) as NvCharaEquipStrengthenProxy;
        }

        registerProxy();
    }

    /// <summary>
    /// Waits for two end-of-frame points, then reads the cache. registerProxy starts it by name, so
    /// renaming this method breaks that StartCoroutine call.
    /// </summary>
    IEnumerator AsyncReadCache2Data()
    {
        int checkframe = 2;
        while (checkframe-- > 0)
        {
            yield return new WaitForEndOfFrame();
        }
        ReadCache2Data();        
    }

    /// <summary>
    /// Registers this view for the five message ids that OnPlayerDataOk handles. The list proxy
    /// either requests fresh data or starts the cache read, depending on isCache.
    /// </summary>
    private void registerProxy()
    {
        if (mCharaListDataProxy != null)
        {
            mCharaListDataProxy.RegisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_LIST, this);
            if (isCache == false)
            {
                // The view stays locked until the list reply, or a failure reply, unlocks it.
                mCharaListDataProxy.RequestCharaListdata(mCurrentPlayer.playerId.ToString());
                isRefreshCharaHeadList = false;
                Lock();
            }
            else if (isCache == true)
            {
                StartCoroutine("AsyncReadCache2Data");
            }
        }

        if (mCharaEquipPutOnProxy != null)
        {
            mCharaEquipPutOnProxy.RegisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_EQUIP_PUT_ON, this);
        }

        if (mCharaEquipTakeOffProxy != null)
        {
            mCharaEquipTakeOffProxy.RegisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_EQUIP_TAKE_OFF, this);
        }

        if (mShopProxy != null)
        {
            mShopProxy.RegisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_SHOP_SELL, this);
        }

        if (mCharaEquipStrengthenProxy != null)
        {
            mCharaEquipStrengthenProxy.RegisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_EQUIP_STRENGTHEN, this);
        }
    }

    /// <summary>
    /// Removes the same five registrations made by registerProxy, so no replies reach a closed
    /// view.
    /// </summary>
    private void unregisterProxy()
    {
        if (mCharaListDataProxy != null)
        {
            mCharaListDataProxy.UnregisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_LIST, this);
        }

        if (mCharaEquipPutOnProxy != null)
        {
            mCharaEquipPutOnProxy.UnregisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_EQUIP_PUT_ON, this);
        }

        if (mCharaEquipTakeOffProxy != null)
        {
            mCharaEquipTakeOffProxy.UnregisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_EQUIP_TAKE_OFF, this);
        }

        if (mShopProxy != null)
        {
            mShopProxy.UnregisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_SHOP_SELL, this);
        }

        if (mCharaEquipStrengthenProxy != null)
        {
            mCharaEquipStrengthenProxy.UnregisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_EQUIP_STRENGTHEN, this);
        }
    }

    /// <summary>
    /// Runs the character update as a coroutine, so the callback fires later, after the avatar and
    /// the bag are ready.
    /// </summary>
    private void SetCharaAttr(NvPlayerData.NvCharaAttrData data, CharaGuildInfo guildInfo, Utility.InstCallBack callback = null)
    {
        StartCoroutine(WaitSetCharaAttr(data, guildInfo, callback));
    }

    /// <summary>
    /// Polls every 0.03 s until the avatar show exists. It then fills the card portrait and
    /// background for the character and records the character's id and reg date for later requests.
    /// Finally it copies school and level into the slots and runs the callback.
    /// </summary>
    private IEnumerator WaitSetCharaAttr(NvPlayerData.NvCharaAttrData data, CharaGuildInfo guildInfo, Utility.InstCallBack callback = null)
    {
        GameObject realobj = null;
        // waiting for mAvatarShow created
        while (!mAvatarShow.IsCreatOk())
            yield return new WaitForSeconds(0.03f);

        if (mCardProtrait == null)
        {
            // The portrait and background scripts are taken from the avatar show on first use and
            // cached.
            mCardProtrait = mAvatarShow.AvatarConverScript as NvCardProtrait;
            mCardProtrait.OnCardBackInit();
        }
        if (mCardBG == null)
        {
            mCardBG = mAvatarShow.AvatarBGScript as NvCardBG;
        }
        if (mCardProtrait != null)
        {
            mCardProtrait.SetAttr(mCurrentPlayer, data, mPetsOnField.ToArray(), guildInfo, null);
            mCardProtrait.playerChatBt.SetActive(false);
        }
        if (mCardBG != null)
        {
            mCardBG.SetRank(data.rank);
        }

        if (!mAvatarShow.m_Avatarvis)
        {
            mAvatarShow.setVisible(true);
        }
 
        mCurrentCharaID = data.chara_id;
        mCurrentCharaRegDate = data.reg_date;

        // waiting for m_IsBagInit
        foreach (NvEquipDeployingSlot slot in mEquipOnField)
        {
            // Worn slots get school and level at once. Bag slots wait for m_IsBagInit because
            // their wiring finishes in InitAfterEquipSellDlg.
            slot.mCharaSchool = data.school;
            slot.mCharaLv = data.chara_lv;
        }
        while (!m_IsBagInit)
            yield return new WaitForSeconds(0.03f);
        foreach (NvEquipSlot slot in mEquipInBag)
        {
            slot.mCharaSchool = data.school;
            slot.mCharaLv = data.chara_lv;
        }
        // realobj is never assigned, so callbacks always receive null.
        if (callback != null)
        {
            callback(realobj);
        }
    }

    /// <summary>
    /// Clears all worn slots, then fills them from the dictionary keyed by equip_type strings "1"
    /// to "4"; for example, key "3" fills mEquipOnField[2]. A missing key or a null dictionary
    /// hides the slot.
    /// </summary>
    private void SetEquipOnField(Dictionary<string, NvPlayerData.NvEquipAttrData> EquipDict)
    {
        for (int i = 0; i < mEquipOnField.Length; i++)
        {
            mEquipOnField[i].mData = null;
        }
        for (int i = 0; i < mEquipOnField.Length; i++)
        {
            if (EquipDict != null)
            {
                if (EquipDict.ContainsKey(string.Empty + (i + 1)))
                {
                    NvPlayerData.NvEquipAttrData data = EquipDict[string.Empty + (i + 1)];
                    if (data == null)
                    {
                        Utility.DebugLogError("===>>>> data ==null");
                    }
                    ApplyDeployingEquipOnField(data, mEquipOnField[i]);
                }
                else
                {
                    ApplyDeployingEquipOnField(null, mEquipOnField[i]);
                }
            }
            else
            {
                if (EquipDict == null)
                {
                    ApplyDeployingEquipOnField(null, mEquipOnField[i]);
                }
            }
        }
    }

    /// <summary>
    /// Shows or hides the slot and unlocks it. It also copies the current character's level and
    /// school onto the slot, which DisplayEquipData later reads from slot 0.
    /// </summary>
    private void ApplyDeployingEquipOnField(NvPlayerData.NvEquipAttrData data, NvEquipDeployingSlot slot)
    {
        if (data != null)
        {
            slot.Show(data);
        }
        else
        {
            slot.Hide();
        }
        slot.ShowHighLightBox(false);

        slot.Lock(false);
        slot.mCharaLv = mCharaAttrList[mCharaIndex].chara_lv;
        slot.mCharaSchool = mCharaAttrList[mCharaIndex].school;
    }

    /// <summary>
    /// Calls SetForbidVisible with no arguments on each of the 30 bag slots. WaitSetCharaAttr has
    /// already stored the character's school and level on them.
    /// </summary>
    private void SetStoreItemForbid(int school)
    {
        for (int i = 0; i < mEquipInBag.Length; i++)
        {
            mEquipInBag[i].SetForbidVisible();
        }
    }

    /// <summary>
    /// Shows entry i in bag slot i and counts the non-null entries into equip_in_bag; for example,
    /// 7 items among 30 entries give 7. srcList must not be longer than mEquipInBag.
    /// </summary>
    private void SetEquipInBag(NvPlayerData.NvEquipAttrData[] srcList)
    {
        int count = 0;
        for (int i = 0; i < srcList.Length; i++)
        {
            if (srcList[i] != null)
            {
                ApplyDeployingEquipinBag(srcList[i], mEquipInBag[i]);
                count += 1;
            }
            else
            {
                ApplyDeployingEquipinBag(null, mEquipInBag[i]);
            }
        }
        mCurrentPlayer.equip_in_bag = count;
    }

    /// <summary>
    /// Same as the worn-slot version but without the character fields, which WaitSetCharaAttr sets
    /// on bag slots.
    /// </summary>
    private void ApplyDeployingEquipinBag(NvPlayerData.NvEquipAttrData data, NvEquipSlot slot)
    {
        if (data != null)
        {
            slot.Show(data);
        }
        else
        {
            slot.Hide();
        }
        slot.ShowHighLightBox(false);
        slot.Lock(false);
    }

    /// <summary>
    /// Fills the description and records the item as the target of sell and strengthen. A cost of 0
    /// turns the Enchant button off in DisplayEquipData.
    /// </summary>
    private void SetEquipDataDisplay(NvPlayerData.NvEquipAttrData data, NvPlayerData.NvEquipAttrData onFieldData = null)
    {        
        mEquipDesc.SetEquipDataDisplay(mLocalMgr, data, equipDict, onFieldData);
        mCurrentEquipID = data.equip_id;
        mCurrentEquipRegDate = data.reg_date;
        if (data.cost == 0)
        {
            mEnchantDisplayFlag = false;
        }
        else
        {
            mEnchantDisplayFlag = true;
        }
    }

    /// <summary>
    /// Empties the description and hides all three function buttons.
    /// </summary>
    private void ClearEquipDisplay()
    {
        mEquipDesc.ClearEquipDisplay();
        m_btnFunctionGroup[(int)EFunction.eFunc_Sell].SetActive(false);
        m_btnFunctionGroup[(int)EFunction.eFunc_OnlySell].SetActive(false);
        m_btnFunctionGroup[(int)EFunction.eFunc_Enchant].SetActive(false);
    }

    /// <summary>
    /// Shows Sell and Enchant, or OnlySell alone, according to mEnchantDisplayFlag. Level and
    /// school come from worn slot 0, since every worn slot holds the current character's values.
    /// </summary>
    private void DisplayEquipData()
    {
        if (mEnchantDisplayFlag)
        {
            m_btnFunctionGroup[(int)EFunction.eFunc_Sell].SetActive(true);
            m_btnFunctionGroup[(int)EFunction.eFunc_Enchant].SetActive(true);
            m_btnFunctionGroup[(int)EFunction.eFunc_OnlySell].SetActive(false);
        }
        else
        {
            m_btnFunctionGroup[(int)EFunction.eFunc_Sell].gameObject.SetActive(false);
            m_btnFunctionGroup[(int)EFunction.eFunc_Enchant].gameObject.SetActive(false);
            m_btnFunctionGroup[(int)EFunction.eFunc_OnlySell].gameObject.SetActive(true);
        }
        mEquipDesc.DisplayEquipData(mLocalMgr, mEquipOnField[0].mCharaLv, mEquipOnField[0].mCharaSchool);
    }

    /// <summary>
    /// Handles a click on any slot: sender is the clicked slot. A locked bag slot opens the
    /// extension purchase. An item updates the focus on the matching worn slot. A slot with data is
    /// described, becomes mSelectedSlot and is highlighted.
    /// </summary>
    private void OnEquipSlotSelected(object sender, object context)
    {
        NvTutorial tutorial = NvTutorialManager.getInstance().CurrentTutorial;
        if (tutorial != null)   // 強化裝備的鈕  現階段是第一個按鈕  所以取消教學圓圈放到第一個按鈕
        {
            tutorial.TutorialCancleStrengthBt();
        }
        NvEquipSlotBase equip = sender as NvEquipSlotBase;
        Transform tf = equip.transform.parent;
        // Only bag slots have a store list item as parent. A LOCKED one opens the purchase and
        // nothing else happens.
        if (tf.GetComponent<NvUIStoreListItemBase>() != null)
        {
            NvUIStoreListItemBase storeListItem = tf.GetComponent<NvUIStoreListItemBase>();
            if (storeListItem.status == NvUIStoreListItemBase.ITEM_STATUS.LOCKED)
            {
                CallBuy(0);
                return;
            }
            if (storeListItem.status == NvUIStoreListItemBase.ITEM_STATUS.EMPTY && equip.mData == null)
            {
                mEquipDesc.EquipDataVisible(false);
                m_btnFunctionGroup[(int)EFunction.eFunc_Sell].SetActive(false);
                m_btnFunctionGroup[(int)EFunction.eFunc_OnlySell].SetActive(false);
                m_btnFunctionGroup[(int)EFunction.eFunc_Enchant].SetActive(false);
                if (mLastFocusDeployingSlot != null)
                {
                    mLastFocusDeployingSlot.SetFocusVisible(false);
                    mLastFocusDeployingSlot = null;
                }
            }
            if (equip.mData != null)
            {
                if (tutorial != null)
                {
                    tutorial.TutorialStrength(E_TUTORIAL_SUB_STEP.STEP_11_3_CLICK_STRENGTHEN);
                }
                // Focuses the worn slot of the item's type. For example, a type 3 item focuses
                // index 2 and unfocuses an earlier focus on another type.
                mEquipOnField[equip.mData.equip_type - 1].SetFocusVisible(true);
                if (mLastFocusDeployingSlot != null)
                {
                    if (mLastFocusDeployingSlot.mEquipType != equip.mData.equip_type)
                    {
                        mLastFocusDeployingSlot.SetFocusVisible(false);
                        mLastFocusDeployingSlot = null;
                    }
                }
                mLastFocusDeployingSlot = mEquipOnField[equip.mData.equip_type - 1];
            }
        }
        // Clicking a worn slot hides the description when that slot is empty, and always removes
        // any worn-slot focus.
        if (equip.GetComponent<NvEquipDeployingSlot>() != null)
        {
            if (equip.mData == null)
            {
                mEquipDesc.EquipDataVisible(false);
                m_btnFunctionGroup[(int)EFunction.eFunc_Sell].gameObject.SetActive(false);
                m_btnFunctionGroup[(int)EFunction.eFunc_OnlySell].gameObject.SetActive(false);
                m_btnFunctionGroup[(int)EFunction.eFunc_Enchant].gameObject.SetActive(false);
            }
            if (mLastFocusDeployingSlot != null)
            {
                mLastFocusDeployingSlot.SetFocusVisible(false);
                mLastFocusDeployingSlot = null;
            }
        }

        if (mLastSelectedDeployingSlot != null)
        {
            mLastSelectedDeployingSlot.ShowHighLightBox(false);
            mLastSelectedDeployingSlot = null;
        }
        // Only a slot that reports HasData and holds data is described, selected, highlighted and
        // given the choose sound.
        if (equip.HasData && equip.mData != null)
        {
            if (equip is NvEquipSlot)
            {

                if (mLastFocusDeployingSlot != null)
                {
                    if (mLastFocusDeployingSlot.mData == null)
                    {
                        ApplyDescription(equip.mData);
                    }
                    else
                    {
                        ApplyDescription(equip.mData, mLastFocusDeployingSlot.mData);
                    }
                }
                else
                {
                    ApplyDescription(equip.mData);
                }
            }
            else if (equip is NvEquipDeployingSlot)
            {
                ApplyDescription(equip.mData);
            }


            mSelectedSlot = equip;
            mLastSelectedDeployingSlot = equip;
            mLastSelectedDeployingSlot.ShowHighLightBox(true);
            mSoundController.PlaySe("se_choose", false);
        }
    }

    /// <summary>
    /// Locks the tab for the drag; the drop handlers unlock it. It clears the focus and highlight
    /// and describes the dragged item, which becomes mSelectedSlot.
    /// </summary>
    private void OnEquipSlotBeginDrag(object sender, object context)
    {
        LockTab(true);

        if (sender != null)
        {
            NvEquipSlotBase equip = sender as NvEquipSlotBase;
            if (mLastFocusDeployingSlot != null)
            {
                mLastFocusDeployingSlot.SetFocusVisible(false);
                mLastFocusDeployingSlot = null;
            }
            if (mLastSelectedDeployingSlot != null)
            {
                mLastSelectedDeployingSlot.ShowHighLightBox(false);
                mLastSelectedDeployingSlot = null;
            }
            if (equip.mData != null)
            {
                if (equip is NvEquipSlot)
                {
                    if (mLastFocusDeployingSlot != null)
                    {
                        if (mLastFocusDeployingSlot.mData == null)
                        {
                            ApplyDescription(equip.mData);
                        }
                        else
                        {
                            ApplyDescription(equip.mData, mLastFocusDeployingSlot.mData);
                        }
                    }
                    else
                    {
                        ApplyDescription(equip.mData);
                    }
                }
                else if (equip is NvEquipDeployingSlot)
                {
                    ApplyDescription(equip.mData);
                }
                mSelectedSlot = equip;
            }
        }
    }

    /// <summary>
    /// sender is the slot dropped onto and context the dragged slot. Dropping on a worn slot equips
    /// the dragged item. Dropping a worn item on an empty bag slot takes it off, and on a full bag
    /// slot equips that bag item. A bag-to-bag drop sends no request and only moves the highlight
    /// and focus.
    /// </summary>
    private void OnEquipOnDrop(object sender, object context)
    {
        LockTab(false);

        if (context != null)
        {
            NvPlayerData.NvEquipAttrData data = (context as NvEquipSlotBase).mData;
            if (sender is NvEquipDeployingSlot)
            {
                // The server decides where the item goes. The put-on reply reads equip_type to
                // update the matching worn slot.
                mCharaEquipPutOnProxy.RequestCharaEquipPutOn(data.equip_id, data.reg_date, mCurrentCharaID, mCurrentCharaRegDate);
                Lock();
            }
            else if (sender is NvEquipSlot)
            {
                if (context is NvEquipDeployingSlot)
                {
                    NvEquipSlot slotTarget;
                    slotTarget = sender as NvEquipSlot;
                    if (slotTarget.mData == null)
                    {
                        NvPlayerData.NvEquipAttrData dragData = (context as NvEquipDeployingSlot).mData;
                        if (dragData != null)
                        {
                            // Move on-field gear to bag (take off)
                            mCharaEquipTakeOffProxy.RequestCharaEquipTakeOff(dragData.equip_id, dragData.reg_date, mCurrentCharaID, mCurrentCharaRegDate);
                            Lock();
                            // Stores where the item should land and a copy of it, for the take-off
                            // reply.
                            mDropSlot = new NvEquipSlot();
                            mDropSlot.index = (sender as NvEquipSlot).index;
                            mDropSlot.mData = (context as NvEquipDeployingSlot).mData.Clone();
                        }
                    }
                    else
                    {
                        // exchange on-field gear
                        NvPlayerData.NvEquipAttrData targetData = slotTarget.mData;
                        mCharaEquipPutOnProxy.RequestCharaEquipPutOn(targetData.equip_id, targetData.reg_date, mCurrentCharaID, mCurrentCharaRegDate);
                        Lock();
                    }
                }
                else if (context is NvEquipSlot)
                {
                    // Bag-to-bag drops send no request. They only move the highlight to the target
                    // and focus the worn slot of the dragged item's type.
                    if (mLastSelectedDeployingSlot != null)
                    {
                        mLastSelectedDeployingSlot.ShowHighLightBox(false);
                    }
                    NvPlayerData.NvEquipAttrData dragData = (context as NvEquipSlot).mData;
                    if (dragData != null)
                    {
                        mLastSelectedDeployingSlot = sender as NvEquipSlotBase;
                        mLastSelectedDeployingSlot.ShowHighLightBox(true);
                        mEquipOnField[dragData.equip_type - 1].SetFocusVisible(true);
                        if (mLastFocusDeployingSlot != null)
                        {
                            if (mLastFocusDeployingSlot.mEquipType != dragData.equip_type)
                            {
                                mLastFocusDeployingSlot.SetFocusVisible(false);
                                mLastFocusDeployingSlot = null;
                            }
                        }
                        mLastFocusDeployingSlot = mEquipOnField[dragData.equip_type - 1];
                    }
                }
            }
            // The target of any drop becomes both the last dropped slot and the selected slot.
            // That is why sell and strengthen fall back to mLastDroppedSlot.
            mLastDroppedSlot = sender as NvEquipSlotBase;
            mSelectedSlot = sender as NvEquipSlotBase;
        }
        else
        {
            // A drop without a source clears the fallback slot.
            mLastDroppedSlot = null;
        }
    }

    /// <summary>
    /// Runs the normal drop handling first and then swaps the two slots' contents. When both bag
    /// slots then hold items, the forbid markers are refreshed.
    /// </summary>
    private void OnEquipSlotOnDropExchange(object sender, object context)
    {
        LockTab(false);

        NvEquipSlotBase source = context as NvEquipSlotBase;
        NvEquipSlotBase target = sender as NvEquipSlotBase;
        OnEquipOnDrop(sender, context);
        target.Exchange(source);

        if (sender is NvEquipSlot && context is NvEquipSlot)
        {
            NvEquipSlot sourceSlot = sender as NvEquipSlot;
            NvEquipSlot targetSlot = context as NvEquipSlot;
            if (sourceSlot.mData != null && targetSlot.mData != null)
            {
                SetStoreItemForbid(mCharaAttrList[mCharaIndex].school);
            }
        }
    }

    /// <summary>
    /// With null data the display is cleared and the buttons hidden, but the panel is still made
    /// visible.
    /// </summary>
    private void ApplyDescription(NvPlayerData.NvEquipAttrData data, NvPlayerData.NvEquipAttrData onFieldData = null)
    {
        if (data == null)  // remove description if no equip exist
        {
            ClearEquipDisplay();
        }
        mEquipDesc.EquipDataVisible(true);
        if (data != null)
        {
            SetEquipDataDisplay(data, onFieldData);
            DisplayEquipData();
        }
    }

    /// <summary>
    /// Merges the given name and resource tables into the local ones. Keys already present are left
    /// unchanged, so the first load for an id wins, and null tables are skipped.
    /// </summary>
    private void UpdateEquipDict_Res(Dictionary<string, DictItem> dict, Dictionary<string, Dictionary<string, CommonRes>> res)
    {
        if (dict != null)
        {
            foreach (KeyValuePair<string, DictItem> pair in dict)
            {
                if (!equipDict.ContainsKey(pair.Key))
                {
                    equipDict.Add(pair.Key, pair.Value);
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
    /// Polls once per frame until the charge controller exists. It then requests the slot-extension
    /// price, and the reply goes through OnGetSlotPrice to CallBuy.
    /// </summary>
    IEnumerator AsyncGetSlotPrice()
    {
        while (chargeCtrl == null)
        {
            yield return new WaitForEndOfFrame();
            chargeCtrl = NvPlayerManager.getInstance().ChargeController;
        }
        chargeCtrl.m_Model.RequestExtendSlot(0, 1, OnGetSlotPrice);
    }



    void OnGetSlotPrice()
    {
        CallBuy(0);
    }

    /// <summary>
    /// Opens the gear-slot extension screen. While the charge controller is not available, AsyncBuy
    /// is started by name to wait for it and then does the same.
    /// </summary>
    void CallBuy(int number)
    {
        if (null == chargeCtrl)
        {
            chargeCtrl = NvPlayerManager.getInstance().ChargeController;
            if (null == chargeCtrl)
            {
                StartCoroutine("AsyncBuy");
                return;
            }
        }

        // 擴充
        chargeCtrl.ShowExtend(ExtendSlotController.E_EXTEND_TYPE.TYPE_GEARS);
        // After a successful purchase, the extension controller runs OnSucceedOpened through this
        // custom callback.
        chargeCtrl.m_ExtendCtrl.m_CustomCB = OnSucceedOpened;
    }

    /// <summary>
    /// Opens the next locked slot. For example, with emptyItem 10, item and bag slot 10 become
    /// EMPTY and available, emptyItem becomes 11 and equip_slot follows it.
    /// </summary>
    void OnSucceedOpened()
    {
        NvUIListItemBase item = mStoreList.FindItem(mStoreList.emptyItem);
        NvUIStoreListItemBase storeListItem = item.GetComponent<NvUIStoreListItemBase>();
        storeListItem.status = NvUIStoreListItemBase.ITEM_STATUS.EMPTY;
        NvEquipSlot slot = mEquipInBag[mStoreList.emptyItem].GetComponent<NvEquipSlot>();
        slot.SlotAvailable = true;
        mStoreList.emptyItem += 1;
        mCurrentPlayer.equip_slot = mStoreList.emptyItem;
    }

    IEnumerator AsyncBuy()
    {
        while (chargeCtrl == null)
        {
            yield return new WaitForEndOfFrame();
            chargeCtrl = NvPlayerManager.getInstance().ChargeController;
        }
        chargeCtrl.ShowExtend(ExtendSlotController.E_EXTEND_TYPE.TYPE_GEARS);
        chargeCtrl.m_ExtendCtrl.m_CustomCB = OnSucceedOpened;
    }

    /// <summary>
    /// The avatar has finished loading, which ends the lock taken in OnCharaItemSelected.
    /// </summary>
    private void OnAvatarLoaded(object sender, object context)
    {
        Unlock();
    }

    /// <summary>
    /// Confirms the strengthen with a mode 0 request. The reply applies the upgrade and, because
    /// isOnStrengthenEnsure is set, plays the animation. The dialog stays locked until the
    /// animation ends.
    /// </summary>
    private void OnStrengthenOk(object sender, object context)
    {
        NvTutorial tutorial = NvTutorialManager.getInstance().CurrentTutorial;
        if (tutorial != null)   // SS教學  關閉強化介面
        {
            tutorial.TutorialStrength(E_TUTORIAL_SUB_STEP.STEP_11_5_CLOSE_STR);
        }
        mCharaEquipStrengthenProxy.RequestCharaEquipStrengthen(mCurrentEquipID, mCurrentEquipRegDate, 0, true);
        mStrengthenID = 0;
        isGetEquipStrengthenResult = false;
        isOnStrengthenEnsure = true;

        // The description is redrawn from the selected slot's data before the reply arrives.
        ApplyDescription(mSelectedSlot.mData);  // refresh original equipment description

        mEquipmentStrengthenDialog.LockStatus(true);
    }

    /// <summary>
    /// Closes the dialog, clears the popup flag and unlocks. Nothing is sent to the server.
    /// </summary>
    private void OnStrengthenCancel(object sender, object context)
    {
        if (mEquipmentStrengthenDialog != null)
        {
            mEquipmentStrengthenDialog.CloseView();
        }
        isPopUpStrengthenDlg = false;

        Unlock();
    }

    private void OnShowOtherAttr(object sender, object context)
    {
        
    }

    /// <summary>
    /// Locks the view and sends the sell request for the current item, with 1 as its last argument.
    /// The eNC_MSG_SHOP_SELL reply updates the slot and unlocks.
    /// </summary>
    private void OnSellOk(object sender, object context)
    {
        Lock();
        mShopProxy.RequestShopSell(mCurrentEquipID, mCurrentEquipRegDate, 1);
        mEquipSellDlg.setVisible(false);
    }

    private void OnSellCancel(object sender, object context)
    {
        mEquipSellDlg.setVisible(false);
    }

    /// <summary>
    /// ret: -1:can not find; other:have smith
    /// </summary>
    /// <returns></returns>
    private int GetBuildingLv()
    {
        // Returns 0 when the proxy gives no list, the first instance's level when the list has
        // entries, and -1 for an empty list.
        int ret = -1;
        List<NvPlayerBuildingProxy.NvBuildingInstance> inst = null;
        NvPlayerBuildingProxy buildProxy = mCurrentPlayer.GetProxy((int)NvProxy.EProxyType.ePT_Building) as NvPlayerBuildingProxy;
        buildProxy.GetAllBuildingInstance(600003, out inst); // smith
        if (null == inst)
        {
            return 0;
        }
        foreach (NvPlayerBuildingProxy.NvBuildingInstance item in inst)
        {
            return item.level;
        }
        return ret;
    }

    /// <summary>
    /// Used by Update and OnApplicationPause. It hides both dialogs, clears the popup flag and
    /// unlocks.
    /// </summary>
    private void CloseSubUIWhenMsgOpened()
    {
        if (mEquipmentStrengthenDialog != null)
        {
            mEquipmentStrengthenDialog.CloseView();
        }
        isPopUpStrengthenDlg = false;

        if (mEquipSellDlg != null)
        {
            mEquipSellDlg.setVisible(false);
        }

        Unlock();
    }

    /// <summary>
    /// Asks the scene manager to add EnchantScene, and blocks input through the common baffle and
    /// both lists until the animation reports its end.
    /// </summary>
    private void EnchantAni()
    {
        mSceneMgr.AddScene("EnchantScene", AfterEnchantAniLoad, false);
        mCommonUIManager.EnableBaffle(true);
        mCharaheadList.setEnable(false);
        mStoreList.setEnable(false);
    }

    /// <summary>
    /// Finds the animation object in the loaded scene. Its finish event is unsubscribed before
    /// subscribing, so OnEnchantAniFinish is attached only once.
    /// </summary>
    void AfterEnchantAniLoad(string name)
    {
        AutoDestroyAfterAnim enchantAni = FindObjectOfType(typeof(AutoDestroyAfterAnim)) as AutoDestroyAfterAnim;
        enchantAni.mOnFinsih -= OnEnchantAniFinish;
        enchantAni.mOnFinsih += OnEnchantAniFinish;
    }

    /// <summary>
    /// Re-enables input. On success with no preview pending, it continues with
    /// OnStrengthenUpdateInfo; on failure it goes to OnStrengthenFailedMsgFunction.
    /// </summary>
    void OnEnchantAniFinish()
    {
        mCommonUIManager.EnableBaffle(false);
        mCharaheadList.setEnable(true);
        mStoreList.setEnable(true);
        mEquipmentStrengthenDialog.LockStatus(false);
        if (mCharaEquipStrengthenProxy.isSuccess)
        {
            if (!isGetEquipStrengthenResult)
            {
                OnStrengthenUpdateInfo();
            }
        }
        else if (!mCharaEquipStrengthenProxy.isSuccess)
        {
            OnStrengthenFailedMsgFunction();
        }
    }
}
