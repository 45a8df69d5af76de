/*
 * Runs the screen where a character's ninjutsu crafts are equipped into three field slots, kept in
 * a bag grid, moved by drag and drop, sold and strengthened. Setup is a chain of callbacks: the
 * avatar show is created, the bag grid is built, then the strengthen dialog, then the sell dialog,
 * then every slot's events are wired. Meanwhile InternalInit fetches the proxies, registers this
 * view as their listener, and either requests the character list from the server or replays the
 * shared static cache after two frames. Drag-and-drop and button handlers send a proxy request and
 * call Lock; OnPlayerDataOk applies each reply to mCharaAttrList and the slot views and then calls
 * Unlock. Strengthening takes two requests: flag 1 fills the dialog with the next level, and flag
 * 0 from its OK button applies the result, plays an animation scene and then shows the following
 * level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Receives replies through IPlayerDataListener. The proxies call OnPlayerDataOk or
/// OnPlayerDataFailed with the message id that registerProxy registered for them.
/// </summary>
public class NvNinjutsuUISceneView : NvUIDialogTabPage, IPlayerDataListener
{

    /// <summary>
    /// OnItemSelected raises this event. InitAfterCreateAvatar also adds the handlers it holds at
    /// that moment to the store list's selection event.
    /// </summary>
    public event OnElementTriggered eventOnItemSelected;
    
    /// <summary>
    /// Fetched in OnDlgCreate. lazyUpdateImpl checks it for an open message box, and both pop-up
    /// dialogs are parented under its system UI camera.
    /// </summary>
    private NvCommonUIManager mCommonUIManager;

    /// <summary>
    /// List view of the bag grid. OnDlgInit activates it, and closing or destroying the dialog
    /// deactivates it.
    /// </summary>
    private GameObject m_listView;

    //分别用于移除消耗至固定位置 和固定位置的技能
    public GameObject[] m_btnFunctionGroup = new GameObject[(int)EFunction._eFunc_Number_];

    //按钮们切换至开关
    public UISprite[] m_btnFunctionSpriteGroup = new UISprite[(int)EFunction._eFunc_Number_];

    //装备固定区域
    public NvCraftDeployingSlot[] mCraftOnField = new NvCraftDeployingSlot[3];

    /// <summary>
    /// Portrait list with one item per character. Each item's mCharaID is that character's index in
    /// mCharaAttrList.
    /// </summary>
    public NvUIList mCharaheadList = null;
    public GameObject mCharaheadPrefab = null;

    public NvUIStoreList mStoreList = null;
    /// <summary>
    /// Number of bag cells built in InitStoreBagList. It caps mCurrentPlayer.craft_slot and,
    /// divided by mStoreListRowNumber, sets the column count. Cell indexes run from 0 to this value
    /// minus one and address mCraftInBag, so it must not exceed that array's length.
    /// </summary>
    public int mStoreListItemNumber;
    public GameObject mStoreListItemPrefab = null;
	
    /// <summary>
    /// Splits the cells into columns: 30 cells over 2 rows give 15 columns.
    /// </summary>
    private int mStoreListRowNumber = 2;  

    //固定在装备背包区域的物品
    public NvCraftSlot[] mCraftInBag = new NvCraftSlot[30];

    //忍术属性描述区域
    public NvNinjutsuDescription mNinjutsuDescription = null;

    /// <summary>
    /// Indexes m_btnFunctionGroup and m_btnFunctionSpriteGroup, and _eFunc_Number_ sizes both
    /// arrays. Sell and Enchant appear together while a craft can still be strengthened; OnlySell
    /// appears alone when its cost is 0.
    /// </summary>
    private enum EFunction
    {
        eFunc_Sell = 0,
        eFunc_Enchant = 1,
        eFunc_OnlySell = 2,

        _eFunc_Number_,
    }

    /// <summary>
    /// One entry per character, filled from the list reply or from the cache, with mCharaIndex
    /// picking the current one. Put-on, take-off, sell, exchange and slot-change replies replace
    /// that entry with the result of RemoveCraftData and AddCraftData.
    /// </summary>
    private List<NvPlayerData.NvCharaAttrData> mCharaAttrList = new List<NvPlayerData.NvCharaAttrData>();
    /// <summary>
    /// Set by OnItemSelected and cleared on the next lazyUpdateImpl.
    /// </summary>
    bool slotFlag = false;	

    /// <summary>
    /// Holds only pets whose position is above 0. They are passed to the card portrait in
    /// WaitSetCharaAttr.
    /// </summary>
    private List<NvPlayerData.NvPetAttrData> mPetsOnField = new List<NvPlayerData.NvPetAttrData>();


    /// <summary>
    /// Field slot of the craft being taken off, recorded at drop time so the TAKE_OFF reply knows
    /// which entry to remove from the character.
    /// </summary>
    private int mCurrentCraftSlot = -1;
    /// <summary>
    /// Character slot of a field craft being sold. OnSell sets it and the SHOP_SELL reply resets it
    /// to -1 after removing the craft; it stays -1 for bag sales.
    /// </summary>
    private int mSellCraftSlot = -1;
    /// <summary>
    /// Field slot a craft is leaving when it moves to an empty field slot. The CHANGE_SLOT reply
    /// removes the craft from this slot and clears its MP marker.
    /// </summary>
    private int mCharaChangeOrgSlot = -1;

    //人物属性
    private NvPlayer mCurrentPlayer;
    /// <summary>
    /// Obtained in InternalInit. The craft proxies are fetched only after this one exists.
    /// </summary>
    private NvCharaListDataProxy mCharaListDataProxy;
    //行会属性
    private CharaGuildInfo mGuildInfo;
    /// <summary>
    /// Index of the selected character in mCharaAttrList. Picking a portrait sets it, and every
    /// reply that edits character data reads it.
    /// </summary>
    private int mCharaIndex;

    //穿装备接口
    private NvCharaCraftPutOnProxy mCharaCraftPutOnProxy = null;

    //脱装备接口
    private NvCharaCraftTakeOffProxy mCharaCraftTakeOffProxy = null;

    //当前角色ID
    private int mCurrentCharaID = 0;
    /// <summary>
    /// Together with mCurrentCharaID, identifies the character in put-on and take-off requests.
    /// Both are set in WaitSetCharaAttr once the avatar show is ready.
    /// </summary>
    private int mCurrentCharaRegDate = 0;

    //出售接口
    private NvShopProxy mShopProxy = null;

    //当前装备ID
    private int mCurrentCraftID = 0;
    /// <summary>
    /// Together with mCurrentCraftID, names the craft targeted by sell and strengthen requests.
    /// SetCraftDataDisplay sets both, and so does OnStrengthenUpdateInfo before requesting the next
    /// level. OnSell and OnEnchant do nothing while the id is 0.
    /// </summary>
    private int mCurrentCraftRegDate = 0;

    private NvCharaCraftStrengthenProxy mCharaCraftStrengthenProxy = null;

    /// <summary>
    /// True while a flag-1 strengthen request is outstanding. The STRENGTHEN reply uses it to
    /// choose between filling the dialog and applying the result to the slot.
    /// </summary>
    private bool isGetCraftStrengthenResult = false;

    private NvCharaCraftExchangeProxy mCharaCraftExchangeProxy; 

    /// <summary>
    /// Icons captured on a field-to-field drop and stamped onto the cloned crafts of the EXCHANGE
    /// reply. mSourceIconName is taken from the drop target, because the request sends the target's
    /// craft first.
    /// </summary>
    private string mSourceIconName;
    private string mTargetIconName;

    private NvCharaCraftChangeSlotProxy mCharaCraftChangeSlotProxy;
    /// <summary>
    /// Icon of a craft moved to an empty field slot. It is applied to the clone built from the
    /// CHANGE_SLOT reply.
    /// </summary>
    private string mExchangeIconName;

    /// <summary>
    /// False when the described craft's cost is 0; DisplayCraftData then shows only the OnlySell
    /// button.
    /// </summary>
    private bool mEnchantDisplayFlag = true;

	/// <summary>
	/// Craft dictionary entries keyed by craft id as a string, supplying names and descriptions.
	/// UpdateCraftDict_Res only adds missing keys, so an entry already present is kept.
	/// </summary>
	private Dictionary<string,DictItem>craftDict= new Dictionary<string, DictItem>();
    //Store resource info
    private Dictionary<string,Dictionary<string,CommonRes>>resource
    = new Dictionary<string, Dictionary<string, CommonRes>>();
    /// <summary>
    /// Icon size passed to the sell and strengthen dialogs.
    /// </summary>
    private Vector3 itemIconScale = new Vector3(64f, 64f, 0);
	
	//刚才选中的装备
    private NvCraftSlotBase mLastSelectedDeployingSlot;
    /// <summary>
    /// Slot last dropped on, or null after a drop with no source. Sell and strengthen fall back to
    /// a clone of its data when the selected slot holds none.
    /// </summary>
    private NvCraftSlotBase mLastDroppedSlot;

    /// <summary>
    /// Slot whose craft is described. Selection, drag start and drop all set it, and the sell and
    /// strengthen replies act on it.
    /// </summary>
    private NvCraftSlotBase mSelectedSlot = null;
    /// <summary>
    /// Holds the bag index and a copy of the craft for a take-off request; the TAKE_OFF reply
    /// consumes both.
    /// </summary>
    private NvCraftSlot mDropSlot = null;
	
	/// <summary>
	/// Makes the event hookups in InitAfterCreateAvatar happen only once, even when the init chain
	/// runs again.
	/// </summary>
	private bool  m_inited = false;
	/// <summary>
	/// Set before the first character is shown after a list load. SetCharaSelectOne clears it and
	/// selects portrait 0.
	/// </summary>
	private bool  m_selectDefaultOne = false;

    /// <summary>
    /// Lets BuildCharaHeadList create portraits only once per load. It is reset before each server
    /// request, each cache read and the first init.
    /// </summary>
    private bool isRefreshCharaHeadList = false;

    //Localization instance
    private NvLocalizationManager mLocalMgr;
    private SceneManager mSceneMgr;

    /// <summary>
    /// mAvatarShow's readiness gates the init chain, the attribute coroutine and list loading, and
    /// its loaded event unlocks the view.
    /// </summary>
    [SerializeField]
    private NvAvatarShow mAvatarShow;
    /// <summary>
    /// Taken from the avatar show's cover script the first time WaitSetCharaAttr finds the show
    /// ready; the background script is cached the same way.
    /// </summary>
    private NvCardProtrait mCardProtrait = null;
    private NvCardBG mCardBG = null;
    /// <summary>
    /// Tutorial active at OnDlgCreate. When present, it decides the button check sprites and
    /// receives checkpoints after selections and replies.
    /// </summary>
    private NvTutorial mTutorial = null;

    private NvUICheckbox BtnCompound = null;
    /// <summary>
    /// Charge controller used to open slot extension. It is fetched on demand and polled at each
    /// frame end while still missing.
    /// </summary>
    private ChargeSceneController chargeCtrl;

    private NvSoundController mSoundController = null;

    /// <summary>
    /// True from Lock until Unlock. OnCharaItemSelected ignores portrait picks while it is set.
    /// </summary>
    private bool isLoadAvatar = false;

    private NvCursorManager mCursorManager;    
    
    //强化忍术窗口
    private NvNinjutsuStrengthenDialog mNinjutsuStrengthDlg = null;
    public GameObject mNinjutsuStrengthDlgPrefab = null;

    /// <summary>
    /// Set when the dialog's OK sends the flag-0 request. The successful reply clears it and starts
    /// the enchant animation.
    /// </summary>
    private bool isOnStrengthenEnsure = false;

    //对话框中特效前发包
    private bool      isPopUpStrengthenDlg = false;	
    private NvEquipCraftSellDialog mCraftSellDlg = null;
    public GameObject mCraftSellDlgPrefab = null;

    /// <summary>
    /// Together with m_AtlasTable, looks up the atlases a prefab needs and preloads them before the
    /// prefab is instantiated.
    /// </summary>
    private NvAtlasRecorder      m_AtlasRecorder;
    private AtlasHoldTable       m_AtlasTable;
    public NvUILabel mPlayerMpRestoreValue;    
    /// <summary>
    /// Multiplied by a character's MP in SetPlayerMPRestoreValue.
    /// </summary>
    private float mMpRestoreCoefficient = 0.16f;
    /// <summary>
    /// Flag of the last strengthen request: 1 or 0, or -1 before any request. A failure message box
    /// appears only after a flag-1 request.
    /// </summary>
    private int   mStrengthenID = -1;    

    /// <summary>
    /// Adds to the base lock: the portrait list is disabled, the bag grid is locked and
    /// isLoadAvatar is set. Every request path calls this; the matching reply, a failure or the
    /// avatar's loaded event calls Unlock.
    /// </summary>
    public override void Lock()
    {
        base.Lock();
        mCharaheadList.setEnable(false);
        mStoreList.LockStatus(true);
        isLoadAvatar = true;
    }

    /// <summary>
    /// Reverses every step of Lock.
    /// </summary>
    public override void Unlock()
    {
        base.Unlock();
        mCharaheadList.setEnable(true);
        mStoreList.LockStatus(false);
        isLoadAvatar = false;
    }

    //Function
    private void OnItemSelected(NvUIItemSlot item)
    {
        slotFlag =  true;

        // Raises the public event with this view as sender and the slot as context.
        if (eventOnItemSelected != null)
        {
            eventOnItemSelected(this, item);
        }
      }
	
	/// <summary>
	/// Static, so its value outlives this view. It is true after a list reply fills
	/// NvEquipCraftUITab.mCraftListDataCache, and false after any change reply or a new
	/// OnDlgCreate. registerProxy reads it to choose between a server request and the cache.
	/// </summary>
	public static bool isCache = false;
	// Refresh the display data per frame
    protected override void lazyUpdateImpl()
    {

		base.lazyUpdateImpl();
		if(slotFlag)
		{
			slotFlag = false;
        }
        
        // Retries setup when no current player existed at creation time.
        if(mCurrentPlayer == null)
        {
            mCurrentPlayer = NvPlayerManager.getInstance().CurrentPlayer;
            InternalInit();
         }

        // Runs on every lazy update while a message box is open, so the strengthen and sell
        // dialogs stay closed and the view stays unlocked beneath it.
        if (mCommonUIManager != null && mCommonUIManager.IsMessageBoxOpen)
        {
            CloseSubUIWhenMsgOpened();
        }
            
    }

    private void OnApplicationPause(bool bPause)
    {
        // Closes the pop-ups and unlocks when the application is paused.
        if (bPause)
        {
            CloseSubUIWhenMsgOpened();
        }
    }

    #region MESSAGE_SYSTEM


    /// <summary>
    /// Collects the singletons and tutorial and hides every function button. Resetting isCache
    /// makes the next registration ask the server for fresh data.
    /// </summary>
    protected override void OnDlgCreate()
    {
        m_AtlasRecorder = Singlton.getInstance("NvAtlasRecorder") as NvAtlasRecorder;
        m_AtlasTable = Singlton.getInstance("AtlasHoldTable") as AtlasHoldTable;

        foreach (GameObject obj in m_btnFunctionGroup)
        {
            obj.SetActive(false);
        }	
        
        // Cached so OnDlgInit and the close handlers can toggle the list view.
        m_listView = mStoreList.ListView;		
		
        mCurrentPlayer = NvPlayerManager.getInstance().CurrentPlayer;
        mCommonUIManager = Singlton.getInstance("NvCommonUIManager") as NvCommonUIManager;

        mSoundController = Singlton.getInstance("NvSoundController") as NvSoundController;
        mCursorManager = NvCursorManager.getInstance();

        mTutorial = NvTutorialManager.getInstance().CurrentTutorial;

		isCache = false;
    }


    protected override void OnDlgInit()
    {
        base.OnDlgInit();

        // Buttons stay hidden until a craft is selected.
        foreach (GameObject obj in m_btnFunctionGroup)
        {
            obj.SetActive(false);
        }

        if (m_listView != null)
        {
		    m_listView.SetActiveRecursively(true);
        }
		
        WaitForInit();

    }

    /// <summary>
    /// Fetches proxies and registers listeners first, then hides the description. The rest of the
    /// init chain starts from InitAfterCreateAvatar, which runs only as the creation callback, so
    /// it runs only when the avatar show still had to be created.
    /// </summary>
    private void WaitForInit()
    {
        InternalInit();

        mNinjutsuDescription.CraftDataVisible(false);
        if (!mAvatarShow.IsCreatOk())
        {
            mAvatarShow.setVisible(false);
            mAvatarShow.CreateAvatarShow(InitAfterCreateAvatar);
        }
    }

    /// <summary>
    /// Second stage of setup: clears the description, then builds the bag grid. The grid's callback
    /// continues into the strengthen dialog and from there into the sell dialog.
    /// </summary>
    private void InitAfterCreateAvatar(UnityEngine.Object _obj)
    {
        ClearCraftDisplay();
        InitStoreBagList(delegate(UnityEngine.Object obj)
        {
            //保证只会调一来，不会被调来多个就Copy了多个element
            if (!m_inited)
            {
                m_inited = true;

                // Adds the handlers currently on this view's eventOnItemSelected to the store
                // list's event.
                mStoreList.eventOnItemSelected += eventOnItemSelected;
                mCharaheadList.eventOnItemSelected += OnCharaItemSelected;
                mAvatarShow.eventOnAvatarLoaded += OnAvatarLoaded;
                Utility.DebugLog("====>>> mAvatarShow.eventOnAvatarLoaded += OnAvatarLoaded");

                mLocalMgr = Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager;
                mSceneMgr = Singlton.getInstance("SceneManager") as SceneManager;
                isRefreshCharaHeadList = false;

                mCurrentCraftID = 0;
            }

            // Runs on every pass, outside the m_inited guard, so both dialogs are re-created or
            // hidden each time.
            InitEquipmentStrengthenDialogPrefab(InitAfterInitStrengthenDlg);

        });
    }


    //初始化强化提示框
    private void InitEquipmentStrengthenDialogPrefab(Utility.InstCallBack callback)
    {
        // On the first call: preloads the prefab's atlases, instantiates it, removes its own
        // UIPanel, parents it under the system UI camera and wires its buttons, then hides it.
        // Later calls only hide it. The callback runs in both cases with null.
        if (mNinjutsuStrengthDlg == null)
        {
            string[] req = m_AtlasRecorder.GetUINeedAtlas(mNinjutsuStrengthDlgPrefab.name);
            m_AtlasTable.PreLoadAtlasTex(req, delegate()
            {
                GameObject obj = Utility.Instantiate(mNinjutsuStrengthDlgPrefab) as GameObject;
                obj.name = mNinjutsuStrengthDlgPrefab.name;
                if (obj.GetComponent<UIPanel>() != null)
                {
                    Destroy(obj.GetComponent<UIPanel>());
                }

                obj.transform.parent = mCommonUIManager.SystemUICameraTransform;
                mNinjutsuStrengthDlg = obj.GetComponent<NvNinjutsuStrengthenDialog>();
                mNinjutsuStrengthDlg.init(mCommonUIManager);
                mNinjutsuStrengthDlg.mBtnOk.eventOnClick += OnStrengthenOk;
                mNinjutsuStrengthDlg.mBtnCancel.eventOnClick += OnStrengthenCancel;
                // Ensure shares the cancel handler, which closes the dialog, clears
                // isPopUpStrengthenDlg and unlocks.
                mNinjutsuStrengthDlg.mBtnEnsure.eventOnClick += OnStrengthenCancel;
                isOnStrengthenEnsure = false;

                mNinjutsuStrengthDlg.CloseView();

                if (callback != null)
                {
                    callback(null);
                }
            });
        }
        else
        {
            mNinjutsuStrengthDlg.CloseView();
            if (callback != null)
            {
                callback(null);
            }
        }
    }

    private void InitAfterInitStrengthenDlg(UnityEngine.Object obj)
    {
        InitEquipSellDlg(InitAfterEquipSellDlg);
    }

    private void InitEquipSellDlg(Utility.InstCallBack callback)
    {
        // Built the same way as the strengthen dialog: created and wired once, then only hidden on
        // later calls. The callback runs with null.
        if (mCraftSellDlg == null)
        {
            string[] req = m_AtlasRecorder.GetUINeedAtlas(mCraftSellDlgPrefab.name);
            m_AtlasTable.PreLoadAtlasTex(req, delegate()
            {
                GameObject obj = Utility.Instantiate(mCraftSellDlgPrefab) as GameObject;
                obj.name = mCraftSellDlgPrefab.name;
                if (obj.GetComponent<UIPanel>() != null)
                {
                    Destroy(obj.GetComponent<UIPanel>());
                }
                obj.transform.parent = mCommonUIManager.SystemUICameraTransform;
                mCraftSellDlg = obj.GetComponent<NvEquipCraftSellDialog>();
                mCraftSellDlg.init(mCommonUIManager);
                mCraftSellDlg.mBtnOk.eventOnClick += OnSellOk;
                mCraftSellDlg.mBtnCanel.eventOnClick += OnSellCancel;
                mCraftSellDlg.setVisible(false);
                if (callback != null)
                {
                    callback(null);
                }
            });
        }
        else
        {
            mCraftSellDlg.setVisible(false);
            if (callback != null)
            {
                callback(null);
            }
        }

    }

    /// <summary>
    /// Last stage of setup. Field slots have their rank display cleared, and the four slot events
    /// are wired on every field and bag slot. Each handler is removed before it is added, and
    /// isFirstInit stays true, so repeated init still leaves one subscription per slot.
    /// </summary>
    private void InitAfterEquipSellDlg(UnityEngine.Object obj)
    {
        bool isFirstInit = true;
        foreach (NvCraftDeployingSlot s in mCraftOnField)
        {
            s.ShowRank(null);

            if (isFirstInit)
            {
                s.eventOnBeginDrag -= OnCraftSlotBeginDrag;
                s.eventOnSelected -= OnCraftSlotSelected;
                s.eventOnDrop -= OnCraftOnDrop;
                s.eventOnDropExchange -= OnCraftSlotOnDropExchange;

                s.eventOnBeginDrag += OnCraftSlotBeginDrag;
                s.eventOnSelected += OnCraftSlotSelected;
                s.eventOnDrop += OnCraftOnDrop;
                s.eventOnDropExchange += OnCraftSlotOnDropExchange;
            }

        }

        // mCraftInBag holds the cells created by InitStoreBagList, so this loop must run after the
        // grid callback.
        foreach (NvCraftSlot s in mCraftInBag)
        {
            if (isFirstInit)
            {
                s.eventOnBeginDrag -= OnCraftSlotBeginDrag;
                s.eventOnSelected -= OnCraftSlotSelected;
                s.eventOnDrop -= OnCraftOnDrop;
                s.eventOnDropExchange -= OnCraftSlotOnDropExchange;

                s.eventOnBeginDrag += OnCraftSlotBeginDrag;
                s.eventOnSelected += OnCraftSlotSelected;
                s.eventOnDrop += OnCraftOnDrop;
                s.eventOnDropExchange += OnCraftSlotOnDropExchange;
            }
        }
        // The tutorial's activation check runs once every slot is wired.
        mStoreList.repositionNow();
        if (mTutorial != null)
        {
            mTutorial.TutorialChkActive("NinjutsuUI");
        }
    }

    // build store list
    
    private void InitStoreBagList(Utility.InstCallBack callback)
    {
        // Caps the opened-slot count at the number of cells: 32 with 30 cells stores 30.
        if (mCurrentPlayer.craft_slot > mStoreListItemNumber)
        {
            mCurrentPlayer.craft_slot = mStoreListItemNumber;
        }
        // emptyItem counts the opened cells. OnSucceedOpened opens the cell at this position and
        // advances the count.
        mStoreList.emptyItem = mCurrentPlayer.craft_slot;
        mStoreList.columns = mStoreListItemNumber / mStoreListRowNumber;
        mStoreList.clearList();

        if (mStoreListItemPrefab != null && mStoreListItemNumber > 0)
        {
            string[] req = m_AtlasRecorder.GetUINeedAtlas(mStoreListItemPrefab.name);
            m_AtlasTable.PreLoadAtlasTex(req, delegate()
            {
                // The array is refilled from the newly created cells, keyed by each cell's
                // computed index.
                for (int i = 0; i < mCraftInBag.Length; ++i)
                {
                    mCraftInBag[i] = null;
                }

                // Cells are created only when the list holds none.
                if (mStoreList.ItemCount <= 0)
                {
                    for (int i = 0; i < mStoreListItemNumber; ++i)
                    {
                        NvUIListItemBase item = mStoreList.createSlotItem(mStoreListItemPrefab);
                        item.name = mStoreListItemPrefab.name + i.ToString();
                        item.transform.localPosition
                            = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, -100f);

                        // On Android or any non-editor build, with 30 cells, cells 0 to 14 get
                        // even indexes 0, 2 … 28 and cells 15 to 29 get odd indexes 1, 3 … 29, so
                        // cells i and i+15 get adjacent indexes. In the desktop editor the order
                        // is reversed: cell 0 gets 29, cell 14 gets 1, cell 15 gets 28 and cell 29
                        // gets 0.
                        if (Application.platform == RuntimePlatform.Android || !Application.isEditor)
                        {
                            if (i < mStoreListItemNumber / 2)
                                item.index = i * 2;
                            else
                                item.index = (i - mStoreListItemNumber / 2) * 2 + 1;
                        }
                        else
                        {
                            if (i < mStoreListItemNumber / 2)
                                item.index = mStoreListItemNumber - 1 - i * 2;
                            else
                                item.index = (mStoreListItemNumber - 1 - i) * 2;

                        }

                        // The Slot child carries the NvCraftSlot. Its index equals the cell's, so
                        // server bag arrays map by position.
                        NvCraftSlot craft = item.transform.FindChild("Slot").GetComponent<NvCraftSlot>();
                        craft.mList = mStoreList;
                        mCraftInBag[item.index] = craft;
                        mCraftInBag[item.index].index = item.index;
                        craft.SetInit();
                    }
                    //初始化可以购买的槽位信息
                    for (int i = 0; i < mStoreList.emptyItem; ++i)
                    {
                        // List positions below emptyItem are marked EMPTY and their bag slots made
                        // available; positions from emptyItem on keep their status.
                        NvUIListItemBase item = mStoreList.FindItem(i);
                        NvUIStoreListItemBase craft = item.GetComponent<NvUIStoreListItemBase>();
                        craft.status = NvUIStoreListItemBase.ITEM_STATUS.EMPTY;
                        mCraftInBag[i].SlotAvailable = true;
                    }
                }
                // Both branches reset the list position and unlock the grid before the callback.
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
    /// Ignored while a craft is dragged, before the list proxy exists and while an avatar loads.
    /// Unmasks the picked portrait and masks the previous one. It then rebuilds the avatar, field
    /// slots, forbid markers and MP line for the new character. The view stays locked until the
    /// avatar's loaded event.
    /// </summary>
    private void OnCharaItemSelected(object sender, object context)
    {
        if (mCursorManager.IsDragging == true)
        {
            return;
        }

        if (mCharaListDataProxy != null && !isLoadAvatar)
        {
            NvCharaHeadItem charaItem = context as NvCharaHeadItem;
            charaItem.mMaskIcon.setVisible(false);
            if (mCharaheadList.lastSelectedItem != null && mCharaheadList.lastSelectedItem != charaItem)
            {
                NvCharaHeadItem lastCharaItem = mCharaheadList.lastSelectedItem as NvCharaHeadItem;
                lastCharaItem.mMaskIcon.setVisible(true);
            }

            // The attribute coroutine waits for the avatar show before filling the card and slot
            // levels, so it can finish after the lines below.
            SetCharaAttr(mCharaAttrList[charaItem.mCharaID], mGuildInfo);
            mCharaIndex = charaItem.mCharaID;
            // Locked before CreateAvatar; OnAvatarLoaded unlocks.
            Lock();
            mAvatarShow.CreateAvatar(mCharaAttrList[mCharaIndex].chara_id, 1, mCharaAttrList[mCharaIndex].rank);
            Utility.DebugLog("===>>>OnCharaItemSelected mAvatarShow.CreateAvatar  1 mCharaIndex: " + mCharaIndex);

            //清空技能描述
            mNinjutsuDescription.CraftDataVisible(false);

            //清空功能按钮
            m_btnFunctionGroup[(int)EFunction.eFunc_Sell].SetActive(false);
            m_btnFunctionGroup[(int)EFunction.eFunc_Enchant].SetActive(false);
            m_btnFunctionGroup[(int)EFunction.eFunc_OnlySell].SetActive(false);
            
            //扫描角色忍术，在人物上穿好忍术
            if (mCharaAttrList == null || mCharaAttrList.Count <= mCharaIndex || mCharaAttrList[mCharaIndex] == null)
            {
                Utility.DebugLogError("===>>>OnCharaItemSelected mCharaAttrList.Length<=mCharaIndex : " + "mCharaAttrList.Count: " + mCharaAttrList.Count + " mCharaIndex: " + mCharaIndex);
            }
                
            SetCraftOnField(mCharaAttrList[mCharaIndex].craft);
            SetStoreItemForbid(mCharaAttrList[mCharaIndex].school);
            Utility.DebugLog("===>>>OnCharaItemSelected mAvatarShow.CreateAvatar  2");
            SetPlayerMPRestoreValue(mCharaAttrList[mCharaIndex]);

            // Clears highlights left by the previous character's selection.
            if (mSelectedSlot != null)
            {
                mSelectedSlot.ShowHighLightBox(false);
            }

            if (mLastSelectedDeployingSlot != null)
            {
                mLastSelectedDeployingSlot.ShowHighLightBox(false);
                mLastSelectedDeployingSlot = null;
            }
            Utility.DebugLog("===>>>OnCharaItemSelected mAvatarShow.CreateAvatar  3");

        }
    }
    
    /// <summary>
    /// Once per load: preloads atlases and creates one portrait per mCharaAttrList entry, masked,
    /// with its star data, school icon and team marker. The team marker shows when position is
    /// nonzero. On later calls, or without a prefab, it goes straight to the callback.
    /// </summary>
    private void BuildCharaHeadList(Utility.InstCallBack callback)
    {
        if (!isRefreshCharaHeadList)
        {
            isRefreshCharaHeadList = true;
            if (mCharaheadPrefab != null)
            {
                string[] req = m_AtlasRecorder.GetUINeedAtlas(mCharaheadPrefab.name);
                m_AtlasTable.PreLoadAtlasTex(req, delegate()
                {
                    for (int i = 0; i < mCharaAttrList.Count; ++i)
                    {
                        NvCharaHeadItem item = mCharaheadList.createItem(mCharaheadPrefab) as NvCharaHeadItem;
                        item.transform.localPosition
                            = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, -100f);
                        item.mCharaID = i;
                        item.mMaskIcon.setVisible(true);
                        item.SetStar(mCharaAttrList[i].star, mCharaAttrList[i].star_exp, mCharaAttrList[i].star_exp_max);
                        item.SetHeadSprite(mCharaAttrList[i].charaPortrait,
                            Utility.School2SpriteName(mCharaAttrList[i].school));
                        item.SetOnTeamVisible(!(mCharaAttrList[i].position == 0));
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
    /// Runs the callback before resetting the portrait list position.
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
    /// Listeners are removed first, so no reply reaches a closing view. When DialogDie is false,
    /// the pop-up dialogs are destroyed, the list view is deactivated and the avatar and portraits
    /// are cleared with Clear(false).
    /// </summary>
    protected override void OnDlgClose()
    {
        unregisterProxy();
        if (!DialogDie)
        {    
            if (mNinjutsuStrengthDlg != null)
            {
                Destroy(mNinjutsuStrengthDlg.gameObject);
                mNinjutsuStrengthDlg = null;
            }

            if (mCraftSellDlg != null)
            {
                Destroy(mCraftSellDlg.gameObject);
                mCraftSellDlg = null;
            }

            m_listView.SetActiveRecursively(false);
            mAvatarShow.Clear(false);
            mCharaheadList.clearList();
        }
    }

    /// <summary>
    /// Full teardown. Each step is null-checked because OnDlgClose may already have destroyed the
    /// pop-ups. The avatar is cleared with Clear(true), and the list and avatar references are
    /// nulled.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        unregisterProxy();

        if (mNinjutsuStrengthDlg != null)
        {
            Destroy(mNinjutsuStrengthDlg.gameObject);
            mNinjutsuStrengthDlg = null;
        }

        if (mCraftSellDlg != null)
        {
            Destroy(mCraftSellDlg.gameObject);
            mCraftSellDlg = null;
        }

        if(m_listView != null)
        {
            m_listView.SetActiveRecursively(false);
            m_listView = null;
        }
        
        if(mAvatarShow != null)
        {
            mAvatarShow.Clear(true);
            mAvatarShow = null;
        }

        if (mCharaheadList != null)
        {
            mCharaheadList.clearList();
            mCharaheadList = null;
        }
    }
    #endregion


    #region BUTTON_EVENT

    //卖出
    private void OnSell()
    {
        // The sell button does nothing during a drag.
        if (NvCursorManager.getInstance().IsDragging == true)
        {
            return;
        }
        // Needs a craft chosen through SetCraftDataDisplay. An empty selected slot falls back to a
        // clone of the last dropped slot's craft. The name comes from craftDict and the price from
        // sell_price. For a field slot the character slot is saved, so the SHOP_SELL reply can
        // remove the craft from the character.
        if (mCurrentCraftID != 0)
        {
            NvPlayerData.NvCraftAttrData data = mSelectedSlot.mData;
            NvPlayerData.NvCraftAttrData droppedData = null;
            if (mLastDroppedSlot != null)
            {
                droppedData = mLastDroppedSlot.mData;
            }
            if (data == null && droppedData != null)
            {
                data = droppedData.Clone();
            }
            NvItemInfo info = new NvItemInfo();
            info.itemId = data.craft_id;
            info.itemName = craftDict[string.Empty + data.craft_id].name;
            info.iconName = data.iconName;
            info.iconScale = itemIconScale;
            info.itemPrice = data.sell_price;
            info.coinName = mLocalMgr.GetValue("GetCoin") + mLocalMgr.GetValue("Colon");
            mCraftSellDlg.Play(info, -1);
            if (mSelectedSlot is NvCraftDeployingSlot)
            {
                mSellCraftSlot = (mSelectedSlot as NvCraftDeployingSlot).mCharaSlot;
            }
        }
    }
    //强化
    private void OnEnchant()
    {
        if (NvCursorManager.getInstance().IsDragging == true)
        {
            return;
        }
        // Compares the craft's cost with the player's money before sending. A shortfall shows the
        // not-enough-gold message with the cost. Otherwise a flag-1 request is sent and the view
        // locks until the reply fills the dialog.
        if (mCurrentCraftID != 0)
        {
            NvPlayerData.NvCraftAttrData data = mSelectedSlot.mData;
            NvPlayerData.NvCraftAttrData droppedData = null;
            if (mLastDroppedSlot != null)
            {
                droppedData = mLastDroppedSlot.mData;
            }
            if (data == null && droppedData != null)
            {
                data = droppedData.Clone();
            }

            if (data.cost > mCurrentPlayer.money)
            {
                string msg = mLocalMgr.GetValue("MsgError_NotEnoughGoldCraft") + data.cost;
                mCommonUIManager.showMessageBox(msg, string.Empty, NvMessageBox.EMessageBoxStyle.eStyle_OkayOnly);
            }
            else
            {
                mCharaCraftStrengthenProxy.RequestCharaCraftStrengthen(mCurrentCraftID, mCurrentCraftRegDate, 1);
                mStrengthenID = 1;
                isGetCraftStrengthenResult = true;
                Lock();
            }
        }
    }

    #endregion

    #region UTILITY

    //设置角色相关属性
    private void SetCharaAttr(NvPlayerData.NvCharaAttrData data, CharaGuildInfo guildInfo, Utility.InstCallBack callback = null)
    {
        // Runs as a coroutine because the avatar show may still be building. The callback receives
        // null at the end.
        StartCoroutine(WaitSetCharaAttr(data, guildInfo, callback));
    }

    /// <summary>
    /// Polls every 0.03 s until the avatar show exists. It then shows the show, fills the card
    /// portrait and background rank, and records the character's id and reg date. Every field slot
    /// gets the character's school, level and MP; every bag slot gets its school and level.
    /// </summary>
    private IEnumerator WaitSetCharaAttr(NvPlayerData.NvCharaAttrData data, CharaGuildInfo guildInfo, Utility.InstCallBack callback)
    {
        GameObject realobj = null;
        while (!mAvatarShow.IsCreatOk())
        {
            yield return new WaitForSeconds(0.03f);
        }

        //显示avatar
        if (!mAvatarShow.m_Avatarvis)
            mAvatarShow.setVisible(true);


        //显示卡牌头像
        if (mCardProtrait == null)
            mCardProtrait = mAvatarShow.AvatarConverScript as NvCardProtrait;

        if (mCardProtrait != null)
        {
            mCardProtrait.SetAttr(mCurrentPlayer, data, mPetsOnField.ToArray(), guildInfo);
            mCardProtrait.playerChatBt.SetActive(false);
        }
        //Card BG
        if (mCardBG == null)
            mCardBG = mAvatarShow.AvatarBGScript as NvCardBG;

        if (mCardBG != null)
        {
            mCardBG.SetRank(data.rank);
        }
        mCurrentCharaID = data.chara_id;
        mCurrentCharaRegDate = data.reg_date;

        //显示装备
        foreach (NvCraftDeployingSlot slot in mCraftOnField)
        {
            slot.mCharaSchool = data.school;
            slot.mCharaLv = data.chara_lv;
            slot.mCharaMP = data.mp;
        }

        foreach (NvCraftSlot slot in mCraftInBag)
        {
            slot.mCharaSchool = data.school;
            slot.mCharaLv = data.chara_lv;
        }


        if (callback != null)
        {
            callback(realobj);
        }
    }

    //响应角色数据请求
    public void OnPlayerDataOk(NvPlayer player, uint msgId, object msgObj, object userObj)
    {
        // Dispatches on the message id registered in registerProxy. Each change reply edits the
        // selected character's entry and refreshes slot markers. It also clears isCache, so the
        // next open refetches, and ends with Unlock, matching the Lock taken when the request went
        // out.
        switch (msgId)
        {
            case (uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_LIST:
                {
                    // Starts loading the list; Unlock happens at the end of WaitForSetCharaAttr.
                    LoadListData();               
			      	break;
                }

            case (uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_CRAFT_PUT_ON:
                {
                    mStoreList.DraggableCameraEnable(true);
                    // The icon name comes from the resource table entry "0" under the craft id.
                    NvPlayerData.NvCraftAttrData data = mCharaCraftPutOnProxy.Craft.Clone();
                    if (resource.ContainsKey(string.Empty + data.craft_id))
                    {
                        string fileName = resource[string.Empty + data.craft_id]["0"].res_filename;
                        data.iconName = fileName;
                    }
                    // An occupied field slot means a swap with a bag craft, so the bag count is
                    // unchanged. An empty slot means the craft left the bag, so the count drops by
                    // one.
                    if (mCharaAttrList[mCharaIndex].craft.ContainsKey(string.Empty + data.chara_slot))
                    {
                        mCharaAttrList[mCharaIndex] = mCharaAttrList[mCharaIndex].RemoveCraftData(mCharaAttrList[mCharaIndex], data.chara_slot);
                        mCharaAttrList[mCharaIndex] = mCharaAttrList[mCharaIndex].AddCraftData(mCharaAttrList[mCharaIndex], data);
                    }
                    else
                    {
                        mCharaAttrList[mCharaIndex] = mCharaAttrList[mCharaIndex].AddCraftData(mCharaAttrList[mCharaIndex], data);
                        mCurrentPlayer.craft_in_bag -= 1;
                    }

                    // Field slot numbers start at 1: chara_slot 1 is mCraftOnField[0].
                    mCraftOnField[data.chara_slot - 1].setMpValue(true);
                    
                    //清空技能描述
                    mNinjutsuDescription.CraftDataVisible(false);

                    //清空功能按钮
                    m_btnFunctionGroup[(int)EFunction.eFunc_Sell].SetActive(false);
                    m_btnFunctionGroup[(int)EFunction.eFunc_Enchant].SetActive(false);
                    m_btnFunctionGroup[(int)EFunction.eFunc_OnlySell].SetActive(false);
                    if (mTutorial != null)
                    {
                        mTutorial.TutorialChkInside("NinjutsuUI");
                    }

                    mSoundController.PlaySe("se_put");
					
					isCache = false;
                    Unlock();
                    break;
                }

            case (uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_CRAFT_TAKE_OFF:
                {
                    mStoreList.DraggableCameraEnable(true);
                    // Removes the craft from the slot recorded at drop time, raises the bag count,
                    // and writes the saved copy into the bag slot the drop chose.
                    mCharaAttrList[mCharaIndex] = mCharaAttrList[mCharaIndex].RemoveCraftData(mCharaAttrList[mCharaIndex], mCurrentCraftSlot);
                    mCurrentPlayer.craft_in_bag += 1;
                    mCraftInBag[mDropSlot.index].index = mDropSlot.index;
                    mCraftInBag[mDropSlot.index].mData = mDropSlot.mData.Clone();

                    //清空技能描述
                    mNinjutsuDescription.CraftDataVisible(false);

                    //清空功能按钮
                    m_btnFunctionGroup[(int)EFunction.eFunc_Sell].SetActive(false);
                    m_btnFunctionGroup[(int)EFunction.eFunc_Enchant].SetActive(false);
                    m_btnFunctionGroup[(int)EFunction.eFunc_OnlySell].SetActive(false);
					
					isCache = false;
                    Unlock();
                    break;
                }

            case (uint)NetworkUtils.ENetworkCmd.eNC_MSG_SHOP_SELL:
                {
                    // A field sale removes the craft from the character using the slot saved in
                    // OnSell. A bag sale clears the forbid marker and lowers the bag count.
                    if (mSelectedSlot is NvCraftDeployingSlot)
                    {
                        mCharaAttrList[mCharaIndex] = mCharaAttrList[mCharaIndex].RemoveCraftData(mCharaAttrList[mCharaIndex], mSellCraftSlot);
                        (mSelectedSlot as NvCraftDeployingSlot).setMpValue(false);
                        mSellCraftSlot = -1;
                    }
                    else if (mSelectedSlot is NvCraftSlot)
                    {
                        (mSelectedSlot as NvCraftSlot).SetForbidVisible(false);
                        mCurrentPlayer.craft_in_bag -= 1;
                    }
                    
                    //清空技能描述
                    mNinjutsuDescription.CraftDataVisible(false);

                    //清空功能按钮
                    m_btnFunctionGroup[(int)EFunction.eFunc_Sell].SetActive(false);
                    m_btnFunctionGroup[(int)EFunction.eFunc_Enchant].SetActive(false);
                    m_btnFunctionGroup[(int)EFunction.eFunc_OnlySell].SetActive(false);

                    // Either way the selected slot is emptied and unhighlighted.
                    mSelectedSlot.RemoveDisplay();
                    mSelectedSlot.ShowHighLightBox(false);
                    mSelectedSlot.mData = null;
					
					isCache = false;
                    Unlock();
                    break;
                }

            case (uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_CRAFT_STRENGTHEN:
                {
                    if (mCharaCraftStrengthenProxy.isSuccess)
                    {
                        // Reply to a flag-1 request. Current level comes from the slot's data and
                        // the new level from the reply; when the slot is empty, the last dropped
                        // craft is copied into it first.
                        if (isGetCraftStrengthenResult)
                        {
                            isGetCraftStrengthenResult = false;

                            NvPlayerData.NvCraftAttrData data = mSelectedSlot.mData;
                            NvPlayerData.NvCraftAttrData droppedData = null;

                            if (mLastDroppedSlot != null)
                            {
                                droppedData = mLastDroppedSlot.mData;
                            }
                            if (data == null && droppedData != null)
                            {
                                data = droppedData.Clone();
                                mSelectedSlot.mData = droppedData.Clone();
                            }

                            NvPlayerData.NvCraftAttrData strengthenData = mCharaCraftStrengthenProxy.CraftData;
                            NvNinjutsuStrengthenInfo info = new NvNinjutsuStrengthenInfo();
                            info.craftId = strengthenData.craft_id;
                            info.craftName = craftDict[string.Empty + strengthenData.craft_id].name;
                            info.curLv = data.craft_lv;
                            info.newLv = strengthenData.craft_lv;
                            info.description = craftDict[string.Empty + strengthenData.craft_id].description;

                            info.coinName = mLocalMgr.GetValue("CostCoin") + mLocalMgr.GetValue("Colon");
                            string coin = string.Empty + data.cost;
                            // A cost of 0 marks the craft as being at its top level.
                            if (data.cost == 0)
                            {
                                info.isMax = true;
                            }
                            else
                            {
                                info.isMax = false;
                            }
                            // When CostRate is not 1, the cost text shows the base cost and, on a
                            // second line, the cost times the rate truncated to an int. A cost of
                            // 1000 with rate 0.75 shows 1000, then 750.
                            info.HasRate = mCharaCraftStrengthenProxy.CostRate == 1 ? false : true;
                            if (info.HasRate)
                            {
                                coin = string.Empty + data.cost + "\n          " + (int)(data.cost * mCharaCraftStrengthenProxy.CostRate);
                            }
                            info.coinNum = coin;

                            info.iconName = data.iconName;
                            info.iconScale = itemIconScale;

                            info.baseLineTitle = mLocalMgr.GetValue("NinjutsuBuild") + mLocalMgr.GetValue("Colon");
                            // When the building level is below the craft's requirement, the level
                            // is wrapped in red colour markup and OK is disabled.
                            if (GetBuildingLv() < data.req_bldg_lv)
                            {
                                info.baseLineLv = "[ff0000]" + data.req_bldg_lv + "[-]" + mLocalMgr.GetValue("Simplelevel");
                                mNinjutsuStrengthDlg.mBtnOk.setEnable(false);
                            }
                            else
                            {
                                info.baseLineLv = string.Empty + data.req_bldg_lv + mLocalMgr.GetValue("Simplelevel");
                                mNinjutsuStrengthDlg.mBtnOk.setEnable(true);
                            }

                            mNinjutsuStrengthDlg.Play(info);
                            isPopUpStrengthenDlg = true;
                            if (mTutorial != null)
                            {
                                mTutorial.TutorialChkInside("NinjutsuUI_Strengthen");
                            }
                            Unlock();
                        }
                        else if (!isGetCraftStrengthenResult)
                        {
                            // Reply to a flag-0 request. SetSlotBaseData merges the reply into the
                            // slot's craft. For a field slot, the result is copied into the
                            // character's craft table with the previous icon name kept, and the
                            // description is refreshed.
                            NvPlayerData.NvCraftAttrData strengthenData = mCharaCraftStrengthenProxy.CraftData;

                            NvPlayerData.NvCraftAttrData data = mSelectedSlot.mData;
                            NvPlayerData.NvCraftAttrData droppedData = null;
                            if (mLastDroppedSlot != null)
                            {
                                droppedData = mLastDroppedSlot.mData;
                            }
                            if (data == null && droppedData != null)
                            {
                                data = droppedData.Clone();
                            }
                            mSelectedSlot.mData = mSelectedSlot.SetSlotBaseData(data, strengthenData);
                            if (mSelectedSlot is NvCraftDeployingSlot)
                            {
                                mCharaAttrList[mCharaIndex].craft[string.Empty + mSelectedSlot.mData.chara_slot] = mSelectedSlot.mData.Clone();
                                mCharaAttrList[mCharaIndex].craft[string.Empty + mSelectedSlot.mData.chara_slot].iconName = data.iconName;
                            }

                            ApplyDescription(mSelectedSlot.mData);
							
							isCache = false;
                            Unlock();
                            // Only a flag-0 request sent from the dialog's OK starts the
                            // animation. The animation's end then shows the next level.
                            if (isOnStrengthenEnsure)
                            {
                                isOnStrengthenEnsure = false;
                                EnchantAni();
                            }
                        }
                    }

                    else if (!mCharaCraftStrengthenProxy.isSuccess)
                    {
                        // A failure in either phase goes to the shared failure handler.
                        OnStrengthenFailedMsgFunction();
                    }
                    break;
                }

            case (uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_CRAFT_EXCHANGE:
                {

                    // The clones get the icons captured at drop time. Both slots are removed
                    // before either craft is added back, so the second removal cannot drop a craft
                    // that was just added.
                    NvPlayerData.NvCraftAttrData dataSourceCraft = mCharaCraftExchangeProxy.SourceCraftData.Clone();
                    dataSourceCraft.iconName = mSourceIconName;
                    NvPlayerData.NvCraftAttrData dataTargetCraft = mCharaCraftExchangeProxy.TargetCraftData.Clone();
                    dataTargetCraft.iconName = mTargetIconName;
                    mCharaAttrList[mCharaIndex] = mCharaAttrList[mCharaIndex].RemoveCraftData(mCharaAttrList[mCharaIndex], dataSourceCraft.chara_slot);
                    mCharaAttrList[mCharaIndex] = mCharaAttrList[mCharaIndex].RemoveCraftData(mCharaAttrList[mCharaIndex], dataTargetCraft.chara_slot);
                    mCharaAttrList[mCharaIndex] = mCharaAttrList[mCharaIndex].AddCraftData(mCharaAttrList[mCharaIndex], dataSourceCraft);
                    mCharaAttrList[mCharaIndex] = mCharaAttrList[mCharaIndex].AddCraftData(mCharaAttrList[mCharaIndex], dataTargetCraft);

                    mCraftOnField[dataSourceCraft.chara_slot - 1].setMpValue(true);
                    mCraftOnField[dataTargetCraft.chara_slot - 1].setMpValue(true);

                    mSoundController.PlaySe("se_put");
					isCache = false;
                    Unlock();
                    break;
                }

            case (uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_CRAFT_CHANGE_SLOT:
                {

                    // Moves the craft from the saved original slot to the reply's slot, with its
                    // saved icon. The original slot's MP marker turns off and the new slot's turns
                    // on.
                    NvPlayerData.NvCraftAttrData data = mCharaCraftChangeSlotProxy.Craft.Clone();
                    data.iconName = mExchangeIconName;
                    mCharaAttrList[mCharaIndex] = mCharaAttrList[mCharaIndex].RemoveCraftData(mCharaAttrList[mCharaIndex], mCharaChangeOrgSlot);
                    mCharaAttrList[mCharaIndex] = mCharaAttrList[mCharaIndex].AddCraftData(mCharaAttrList[mCharaIndex], data);

                    mCraftOnField[mCharaChangeOrgSlot - 1].setMpValue(false);
                    mCraftOnField[data.chara_slot - 1].setMpValue(true);

                    //清空技能描述
                    mNinjutsuDescription.CraftDataVisible(false);

                    //清空功能按钮
                    m_btnFunctionGroup[(int)EFunction.eFunc_Sell].SetActive(false);
                    m_btnFunctionGroup[(int)EFunction.eFunc_Enchant].SetActive(false);
                    m_btnFunctionGroup[(int)EFunction.eFunc_OnlySell].SetActive(false);

                    mSoundController.PlaySe("se_put");
					isCache = false;
                    Unlock();
                    break;
                }

        }
    }

    /// <summary>
    /// Runs after the enchant animation to continue the dialog. At cost 0 it shows the dialog again
    /// at the top level, with equal current and new levels. When the next level is affordable, it
    /// sends another flag-1 request and locks the dialog. Otherwise it closes the dialog.
    /// </summary>
    private void OnStrengthenUpdateInfo()
    {
        if (mSelectedSlot.mData.cost == 0)
        {
            NvPlayerData.NvCraftAttrData strengthenData = mCharaCraftStrengthenProxy.CraftData;
            NvPlayerData.NvCraftAttrData data = mSelectedSlot.mData;

            NvNinjutsuStrengthenInfo info = new NvNinjutsuStrengthenInfo();
            info.craftId = strengthenData.craft_id;
            info.craftName = craftDict[string.Empty + strengthenData.craft_id].name;
            info.curLv = strengthenData.craft_lv;
            info.newLv = strengthenData.craft_lv;
            info.description = craftDict[string.Empty + strengthenData.craft_id].description;

            info.coinName = mLocalMgr.GetValue("CostCoin") + mLocalMgr.GetValue("Colon");
            string coin = string.Empty + strengthenData.cost;
            if (strengthenData.cost == 0)
            {
                info.isMax = true;
            }
            else
            {
                info.isMax = false;
            }
            info.coinNum = coin;

            info.iconName = data.iconName;
            info.iconScale = itemIconScale;

            info.baseLineTitle = mLocalMgr.GetValue("NinjutsuBuild") + mLocalMgr.GetValue("Colon");
            if (GetBuildingLv() < strengthenData.req_bldg_lv)
            {
                info.baseLineLv = "[ff0000]" + strengthenData.req_bldg_lv + "[-]" + mLocalMgr.GetValue("Simplelevel");
                mNinjutsuStrengthDlg.mBtnOk.setEnable(false);
            }
            else
            {
                info.baseLineLv = string.Empty + strengthenData.req_bldg_lv + mLocalMgr.GetValue("Simplelevel");
                mNinjutsuStrengthDlg.mBtnOk.setEnable(true);
            }


            info.HasRate = mCharaCraftStrengthenProxy.CostRate == 1 ? false : true;
            if (info.HasRate)
            {
                coin = string.Empty + data.cost + "\n          " + (int)(strengthenData.cost * mCharaCraftStrengthenProxy.CostRate);
            }
            mNinjutsuStrengthDlg.Play(info);
            isPopUpStrengthenDlg = true;
        }
        else if (mSelectedSlot.mData.cost <= mCurrentPlayer.money)
        {
            // The slot's data already holds the merged result, so its id and reg date name the
            // craft for the next request.
            mCurrentCraftID = mSelectedSlot.mData.craft_id;
            mCurrentCraftRegDate = mSelectedSlot.mData.reg_date;
            mCharaCraftStrengthenProxy.RequestCharaCraftStrengthen(mCurrentCraftID, mCurrentCraftRegDate, 1);
            mStrengthenID = 1;
            isGetCraftStrengthenResult = true;
            Lock();
            mNinjutsuStrengthDlg.LockStatus(true);
        }
        else
        {
            // Not enough money: the dialog closes silently.
            mNinjutsuStrengthDlg.LockStatus(false);
            mNinjutsuStrengthDlg.CloseView();
            isPopUpStrengthenDlg = false;
        }
    }
    
    /// <summary>
    /// Closes the strengthen dialog and unlocks on any failure, then clears isPopUpStrengthenDlg.
    /// </summary>
    private void OnStrengthenFailedMsgFunction()
    {
        mNinjutsuStrengthDlg.CloseView();
        Unlock();

        // A message appears only when the dialog is not up and the last request used flag 1. Error
        // code 720033 shows the not-enough-gold text with the slot's cost; any other code shows
        // the server's message.
        if (!isPopUpStrengthenDlg && mStrengthenID == 1)
        {
            if (mCharaCraftStrengthenProxy.ErrorCode == 720033)
            {
                string msg = mLocalMgr.GetValue("MsgError_NotEnoughGoldCraft") + mSelectedSlot.mData.cost;
                mCommonUIManager.showMessageBox(msg, string.Empty, NvMessageBox.EMessageBoxStyle.eStyle_OkayOnly);
            }
            else
            {
                string msg = mCharaCraftStrengthenProxy.ErrorMsg;
                mCommonUIManager.showMessageBox(msg, string.Empty, NvMessageBox.EMessageBoxStyle.eStyle_OkayOnly);
            }
        }
        
        isPopUpStrengthenDlg = false;
    }

    void LoadListData()
    {
        StartCoroutine(WaitForLoadListData());
    }

    private IEnumerator WaitForLoadListData()
    {
        // Marks the shared cache as filled and replaces it with a new instance before copying the
        // reply into it.
        isCache = true;
        NvEquipCraftUITab.mCraftListDataCache = new NvCharaListDataCache();

        mCharaAttrList.Clear();
        NvEquipCraftUITab.mCraftListDataCache.mCharaList.Clear();
        foreach (NvPlayerData.NvCharaAttrData data in mCharaListDataProxy.CharaList)
        {
            mCharaAttrList.Add(data);
            NvEquipCraftUITab.mCraftListDataCache.mCharaList.Add(data);
        }

        mPetsOnField.Clear();
        foreach (NvPlayerData.NvPetAttrData data in mCharaListDataProxy.PetList)
        {
            // Only pets with a positive position are kept.
            if (data.position > 0)
            {
                mPetsOnField.Add(data);
            }
        }

        mGuildInfo = mCharaListDataProxy.GuildInfo;

        // Merges the reply's dictionaries into the local lookups before copying them into the
        // cache.
        UpdateCraftDict_Res(mCharaListDataProxy.CharaDict, mCharaListDataProxy.CharaRes);

        NvEquipCraftUITab.mCraftListDataCache.mCharaDict.Clear();
        foreach (KeyValuePair<string, DictItem> kv in mCharaListDataProxy.CharaDict)
        {
            NvEquipCraftUITab.mCraftListDataCache.mCharaDict.Add(kv.Key, kv.Value);
        }

        NvEquipCraftUITab.mCraftListDataCache.mCharaRes.Clear();
        foreach (KeyValuePair<string, Dictionary<string, CommonRes>> kv in mCharaListDataProxy.CharaRes)
        {
            NvEquipCraftUITab.mCraftListDataCache.mCharaRes.Add(kv.Key, kv.Value);
        }
        // Portraits are built only after the avatar show exists, polling every 0.03 s.
        while (!mAvatarShow.IsCreatOk())
        {
            yield return new WaitForSeconds(0.03f);
        }

        BuildCharaHeadList(WaitForSetCharaAttr);
    }

    /// <summary>
    /// Shows character 0 first. It then fills the bag from the reply, copies the bag into the cache
    /// as clones with null for empty positions, and copies the collection. Finally it unlocks, runs
    /// the tutorial checkpoint and selects portrait 0.
    /// </summary>
    private void WaitForSetCharaAttr(UnityEngine.Object instobj)
    {
        // Portrait dragging is enabled only with more than five characters: five give no dragging,
        // six do.
        mCharaheadList.DraggableCameraEnable(mCharaAttrList.Count <= 5 ? false : true);
        m_selectDefaultOne = true;
        SetCharaAttr(mCharaAttrList[0], mGuildInfo, (realobj) =>
        {
            mCardProtrait.OnCardBackInit();
            mStoreList.repositionNow();
            SetCraftInBag(mCharaListDataProxy.CraftInBag);

            // The loop length comes from the cache array while CraftInBag is read at the same
            // index, so the reply's bag array must be at least as long.
            for (int i = 0; i < NvEquipCraftUITab.mCraftListDataCache.mCraftInBag.Length; i++)
            {
                NvEquipCraftUITab.mCraftListDataCache.mCraftInBag[i] = null;
                if (mCharaListDataProxy.CraftInBag[i] != null)
                {
                    NvEquipCraftUITab.mCraftListDataCache.mCraftInBag[i] = mCharaListDataProxy.CraftInBag[i].Clone();
                }
            }

            NvEquipCraftUITab.mCraftListDataCache.mCraftCollection.Clear();
            foreach (KeyValuePair<string, int> kv in mCharaListDataProxy.CraftCollection)
            {
                NvEquipCraftUITab.mCraftListDataCache.mCraftCollection.Add(kv.Key, kv.Value);
            }

            Unlock();
            if (mTutorial != null)
            {
                mTutorial.TutorialChkInside("NinjutsuUI");
            }
            SetCharaSelectOne();
        });
    }

    /// <summary>
    /// The flag makes the default pick happen once per load. The list is re-enabled before item 0
    /// is selected.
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
    /// Cache path: locks, then rebuilds the character list and lookups from
    /// NvEquipCraftUITab.mCraftListDataCache and builds portraits without a server request.
    /// </summary>
    void ReadCache2Data()
    {
        isRefreshCharaHeadList = false;
        Lock();
        mCharaAttrList.Clear();
        foreach (NvPlayerData.NvCharaAttrData data in NvEquipCraftUITab.mCraftListDataCache.mCharaList)
        {
            mCharaAttrList.Add(data);
        }

        UpdateCraftDict_Res(NvEquipCraftUITab.mCraftListDataCache.mCharaDict, NvEquipCraftUITab.mCraftListDataCache.mCharaRes);

        BuildCharaHeadList(WaitForSetCharaAttr2);
    }

    /// <summary>
    /// Same steps as WaitForSetCharaAttr, but the bag is filled from the cached array and the cache
    /// itself is left unchanged.
    /// </summary>
    private void WaitForSetCharaAttr2(UnityEngine.Object obj)
    {
        mCharaheadList.DraggableCameraEnable(mCharaAttrList.Count <= 5 ? false : true);
        m_selectDefaultOne = true;
        SetCharaAttr(mCharaAttrList[0], mGuildInfo, (realobj) =>
        {
            mCardProtrait.OnCardBackInit();
            mStoreList.repositionNow();
            SetCraftInBag(NvEquipCraftUITab.mCraftListDataCache.mCraftInBag);

            Unlock();
            SetCharaSelectOne();
        });
    }

    /// <summary>
    /// A failed request of any kind only unlocks the view.
    /// </summary>
    public void OnPlayerDataFailed(NvPlayer player, uint msgId, string errMessage, object userObj)
    {
        Unlock();
    }

    /// <summary>
    /// Records the described craft as the target of sell and strengthen. A cost of 0 turns off
    /// mEnchantDisplayFlag.
    /// </summary>
    private void SetCraftDataDisplay(NvPlayerData.NvCraftAttrData data)
    {
        mNinjutsuDescription.SetCraftDataDisplay(data, craftDict);
        mCurrentCraftID = data.craft_id;
        mCurrentCraftRegDate = data.reg_date;
        if (data.cost == 0)//zero cost, strengthen disable
        {
            mEnchantDisplayFlag = false;
        }
        else
        {
            mEnchantDisplayFlag = true;
        }
    }

    /// <summary>
    /// Resets the description contents and hides all three function buttons.
    /// </summary>
    private void ClearCraftDisplay()
    {
        mNinjutsuDescription.ClearCraftDisplay();

        //清空功能按钮
        m_btnFunctionGroup[(int)EFunction.eFunc_Sell].SetActive(false);
        m_btnFunctionGroup[(int)EFunction.eFunc_Enchant].SetActive(false);
        m_btnFunctionGroup[(int)EFunction.eFunc_OnlySell].SetActive(false);
    }

    /// <summary>
    /// The buttons that apply are always made active. With a tutorial running, TutorialButtonEnable
    /// only decides whether their check sprite is on. The description then uses the level and
    /// school on field slot 0, which every field slot receives alike.
    /// </summary>
    private void DisplayCraftData( )
    {
        if (mEnchantDisplayFlag)
        {
            if (mTutorial != null)
            {
                if (mTutorial.TutorialButtonEnable("CRAFT_SELL"))
                {
                    m_btnFunctionGroup[(int)EFunction.eFunc_Sell].SetActive(true);
                    NvGlobalFunc.SetCheckSprite(m_btnFunctionSpriteGroup[(int)EFunction.eFunc_Sell], true);
                }
                else
                {
                    m_btnFunctionGroup[(int)EFunction.eFunc_Sell].SetActive(true);
                    NvGlobalFunc.SetCheckSprite(m_btnFunctionSpriteGroup[(int)EFunction.eFunc_Sell], false);
                }

                if (mTutorial.TutorialButtonEnable("CRAFT_UPGRADE"))
                {
                    m_btnFunctionGroup[(int)EFunction.eFunc_Enchant].SetActive(true);
                    NvGlobalFunc.SetCheckSprite(m_btnFunctionSpriteGroup[(int)EFunction.eFunc_Enchant], true);
                }
                else
                {
                    m_btnFunctionGroup[(int)EFunction.eFunc_Enchant].SetActive(true);
                    NvGlobalFunc.SetCheckSprite(m_btnFunctionSpriteGroup[(int)EFunction.eFunc_Enchant], false);
                }

                m_btnFunctionGroup[(int)EFunction.eFunc_OnlySell].SetActive(false);
            }
            else
            {
                m_btnFunctionGroup[(int)EFunction.eFunc_Sell].SetActive(true);
                NvGlobalFunc.SetCheckSprite(m_btnFunctionSpriteGroup[(int)EFunction.eFunc_Sell], true);

                m_btnFunctionGroup[(int)EFunction.eFunc_Enchant].SetActive(true);
                NvGlobalFunc.SetCheckSprite(m_btnFunctionSpriteGroup[(int)EFunction.eFunc_Enchant], true);

                m_btnFunctionGroup[(int)EFunction.eFunc_OnlySell].SetActive(false);
            }
        }
        else
        {
            m_btnFunctionGroup[(int)EFunction.eFunc_Enchant].SetActive(false);
            m_btnFunctionGroup[(int)EFunction.eFunc_Sell].SetActive(false);
            if (mTutorial != null)
            {
                if (mTutorial.TutorialButtonEnable("CRAFT_SELL"))
                {
                    m_btnFunctionGroup[(int)EFunction.eFunc_OnlySell].SetActive(true);
                    NvGlobalFunc.SetCheckSprite(m_btnFunctionSpriteGroup[(int)EFunction.eFunc_OnlySell], true);
                }
                else
                {
                    m_btnFunctionGroup[(int)EFunction.eFunc_OnlySell].SetActive(true);
                    NvGlobalFunc.SetCheckSprite(m_btnFunctionSpriteGroup[(int)EFunction.eFunc_OnlySell], false);
                }
            }
            else
            {
                m_btnFunctionGroup[(int)EFunction.eFunc_OnlySell].SetActive(true);
                NvGlobalFunc.SetCheckSprite(m_btnFunctionSpriteGroup[(int)EFunction.eFunc_OnlySell], true);
            }
        }
        mNinjutsuDescription.DisplayCraftData(mLocalMgr, mCraftOnField[0].mCharaLv, mCraftOnField[0].mCharaSchool);
    }
	
    /// <summary>
    /// Without a current player only registerProxy runs, and with no proxies it registers nothing.
    /// Each craft proxy is fetched only while still null and only after the list proxy exists, so
    /// repeated calls keep the existing references.
    /// </summary>
    private void InternalInit()
    {
        if (mCurrentPlayer != null)
        {
            if (mCharaListDataProxy == null)
            {
                mCharaListDataProxy = mCurrentPlayer.GetProxy((int)NvProxy.EProxyType.ePT_CharaListData) 
                    as NvCharaListDataProxy;
            }

            if (mCharaListDataProxy != null)
            {
                if (mCharaCraftPutOnProxy == null)
                {
                    mCharaCraftPutOnProxy = mCurrentPlayer.GetProxy((int)NvProxy.EProxyType.ePT_CharaCraftPutOn)
                        as NvCharaCraftPutOnProxy;
                }

                if (mCharaCraftTakeOffProxy == null)
                {
                    mCharaCraftTakeOffProxy = mCurrentPlayer.GetProxy((int)NvProxy.EProxyType.ePT_CharaCraftTakeOff)
                        as NvCharaCraftTakeOffProxy;
                }

                if (mShopProxy == null)
                {
                    mShopProxy = mCurrentPlayer.GetProxy((int)NvProxy.EProxyType.ePT_Shop)
                        as NvShopProxy;
                }

                if (mCharaCraftStrengthenProxy == null)
                {
                    mCharaCraftStrengthenProxy = mCurrentPlayer.GetProxy((int)NvProxy.EProxyType.ePT_CharaCraftStrengthen)
                        as NvCharaCraftStrengthenProxy;
                }

                if (mCharaCraftExchangeProxy == null)
                {
                    mCharaCraftExchangeProxy = mCurrentPlayer.GetProxy((int)NvProxy.EProxyType.ePT_CharaCraftExchange)
                        as NvCharaCraftExchangeProxy;
                }

                if (mCharaCraftChangeSlotProxy == null)
                {
                    mCharaCraftChangeSlotProxy = mCurrentPlayer.GetProxy((int)NvProxy.EProxyType.ePT_CharaCraftChangeSlot)
                        as NvCharaCraftChangeSlotProxy;
                }
            }
        }

        registerProxy();
        
    }

    
    /// <summary>
    /// Waits for two end-of-frame points before reading the cache.
    /// </summary>
    private IEnumerator AsyncReadCache2Data()
    {
        int FrameCount = 0;
        while (FrameCount < 2)
        {
            yield return new WaitForEndOfFrame();
            FrameCount += 1;
        }
        ReadCache2Data();
    }
    
    /// <summary>
    /// Registers this view for each proxy's message id. Registering the list proxy also starts
    /// loading: a server request plus Lock when isCache is false, otherwise the cache read two
    /// frames later.
    /// </summary>
    private void registerProxy()
    {
        if (mCharaListDataProxy != null)
        {
            mCharaListDataProxy.RegisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_LIST, this);
            if (!isCache)
            {
                mCharaListDataProxy.RequestCharaListdata(mCurrentPlayer.playerId.ToString());
                isRefreshCharaHeadList = false;
                Lock();
            }
            else if(isCache)
            {
                this.StartCoroutine("AsyncReadCache2Data");
            }
        }

        if (mCharaCraftPutOnProxy != null)
        {
            mCharaCraftPutOnProxy.RegisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_CRAFT_PUT_ON, this);
        }

        if (mCharaCraftTakeOffProxy != null)
        {
            mCharaCraftTakeOffProxy.RegisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_CRAFT_TAKE_OFF, this);
        }

        if (mShopProxy != null)
        {
            mShopProxy.RegisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_SHOP_SELL, this);
        }

        if (mCharaCraftStrengthenProxy != null)
        {
            mCharaCraftStrengthenProxy.RegisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_CRAFT_STRENGTHEN, this);
        }
        
        if (mCharaCraftExchangeProxy != null)
        {
            mCharaCraftExchangeProxy.RegisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_CRAFT_EXCHANGE, this);
        }

        if (mCharaCraftChangeSlotProxy != null)
        {
            mCharaCraftChangeSlotProxy.RegisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_CRAFT_CHANGE_SLOT, this);
        }

    }

    /// <summary>
    /// Undoes each registration made by registerProxy; called on close and on destroy.
    /// </summary>
    private void unregisterProxy()
    {
        if (mCharaListDataProxy != null)
        {
            mCharaListDataProxy.UnregisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_LIST, this);
        }

        if (mCharaCraftPutOnProxy != null)
        {
            mCharaCraftPutOnProxy.UnregisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_CRAFT_PUT_ON, this);
        }

        if (mCharaCraftTakeOffProxy != null)
        {
            mCharaCraftTakeOffProxy.UnregisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_CRAFT_TAKE_OFF, this);
        }

        if (mShopProxy != null)
        {
            mShopProxy.UnregisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_SHOP_SELL, this);
        }

        if (mCharaCraftStrengthenProxy != null)
        {
            mCharaCraftStrengthenProxy.UnregisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_CRAFT_STRENGTHEN, this);
        }

        if (mCharaCraftExchangeProxy != null)
        {
            mCharaCraftExchangeProxy.UnregisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_CRAFT_EXCHANGE, this);
        }

        if (mCharaCraftChangeSlotProxy != null)
        {
            mCharaCraftChangeSlotProxy.UnregisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_CRAFT_CHANGE_SLOT, this);
        }

    }

    /// <summary>
    /// Field slot i shows the craft stored under key i+1 in the character's craft table, so keys
    /// "1" to "3" fill mCraftOnField[0] to [2]. A null table or a missing key empties the slot.
    /// </summary>
    private void SetCraftOnField(Dictionary<string, NvPlayerData.NvCraftAttrData> CraftDict)
    {
        //reset the data firstly.
        for (int i = 0; i < mCraftOnField.Length; i++)
        {
            mCraftOnField[i].mData = null;
        }
        for (int i = 0; i < mCraftOnField.Length; i++)
        {
            if (CraftDict != null)
            {
                if (CraftDict.ContainsKey(string.Empty + (i + 1)))
                {
                    NvPlayerData.NvCraftAttrData data = CraftDict[string.Empty + (i + 1)];
                    ApplyDeployingCraftOnField(data, mCraftOnField[i]);
                }
                else
                {
                    ApplyDeployingCraftOnField(null, mCraftOnField[i]);
                }
            }
            else if (CraftDict == null)
            {
                ApplyDeployingCraftOnField(null, mCraftOnField[i]);
            }
        }

         Utility.DebugLog("===>>>> SetCraftOnField End~~~ ");
    }

    //显示有装备和表示没有装备的槽位
    private void ApplyDeployingCraftOnField(NvPlayerData.NvCraftAttrData data, NvCraftDeployingSlot slot)
    {
        // Shows or hides the craft together with its MP marker. It then clears the highlight,
        // unlocks the slot, and stamps the selected character's level and school on it.
        if (data != null)
        {
            slot.Show(data);
            slot.setMpValue(true);
        }
        else
        {
            slot.Hide();
            slot.setMpValue(false);
        }

        slot.ShowHighLightBox(false);
        slot.Lock(false);
        Utility.DebugLog("ApplyDeployingCraftOnField===>mCharaIndex: " + mCharaIndex);
        slot.mCharaLv = mCharaAttrList[mCharaIndex].chara_lv;
        slot.mCharaSchool = (mCharaAttrList[mCharaIndex]).school;
    }

    /// <summary>
    /// Refreshes the forbid marker on every bag slot.
    /// </summary>
    private void SetStoreItemForbid(int school)
    {
        for (int k = 0; k < mCraftInBag.Length; ++k)
        {
            mCraftInBag[k].SetForbidVisible();
        }
    }

    private void SetPlayerMPRestoreValue(NvPlayerData.NvCharaAttrData data)
    {
        // MP 1000 gives 0.16 × 1000 = 160 after flooring.
        int mpPerHour = Mathf.FloorToInt(mMpRestoreCoefficient * data.mp);
        mPlayerMpRestoreValue.text = mLocalMgr.GetValue("MpRestoreInfo") + mpPerHour.ToString();
    }

    /// <summary>
    /// Position i of the source array fills mCraftInBag[i], and the non-null count becomes
    /// craft_in_bag: three crafts in a 30-entry array give 3. mCraftInBag must be at least as long
    /// as the source.
    /// </summary>
    private void SetCraftInBag(NvPlayerData.NvCraftAttrData[] srcList)
    {
        int Num = 0;
        for (int i = 0; i < srcList.Length; i++)
        {
            if (srcList[i] != null)
            {
                NvPlayerData.NvCraftAttrData data = srcList[i];
                ApplyDeployingCraftInBag(data, mCraftInBag[i]);
                Num++;
            }
            else
            {
                ApplyDeployingCraftInBag(null, mCraftInBag[i]);
            }
        }
        mCurrentPlayer.craft_in_bag = Num;
    }

    private void ApplyDeployingCraftInBag(NvPlayerData.NvCraftAttrData data, NvCraftSlot slot)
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
    /// Handles taps on bag and field slots.
    /// </summary>
    private void OnCraftSlotSelected(object sender, object context)
    {
        NvCraftSlotBase sel_slot = sender as NvCraftSlotBase;
        Transform trans = sel_slot.transform.parent;
        // For a bag cell, a LOCKED status opens the slot-purchase flow and stops here. An EMPTY
        // status with no craft clears the description and the buttons.
        if (trans.GetComponent<NvUIStoreListItemBase>() != null)
        {
            NvUIStoreListItemBase slotSelect = trans.GetComponent<NvUIStoreListItemBase>(); 
            if (slotSelect.status == NvUIStoreListItemBase.ITEM_STATUS.LOCKED)
            {
                CallBuy(0);
                return;
            }
            else if (slotSelect.status == NvUIStoreListItemBase.ITEM_STATUS.EMPTY)
            {
                if (sel_slot.mData == null)
                {
                    mNinjutsuDescription.CraftDataVisible(false);

                    //清空功能按钮
                    m_btnFunctionGroup[(int)EFunction.eFunc_Sell].SetActive(false);
                    m_btnFunctionGroup[(int)EFunction.eFunc_Enchant].SetActive(false);
                    m_btnFunctionGroup[(int)EFunction.eFunc_OnlySell].SetActive(false);
                }
            }
        }
        if (sel_slot.GetComponent<NvCraftSlot>() != null)
        {
            //过滤点击空背景弹出的技能提示
            if (sel_slot.mData != null && mTutorial != null)
            {
                mTutorial.TutorialChkInside("NinjutsuUI_Select");
            }
        }

        // An empty field slot clears the description and the buttons. A filled one sends the
        // tutorial's selection checkpoint.
        if (sel_slot.GetComponent<NvCraftDeployingSlot>() != null)
        {
            if (sel_slot.mData == null)
            {
                
                mNinjutsuDescription.CraftDataVisible(false);

                //清空功能按钮
                m_btnFunctionGroup[(int)EFunction.eFunc_Sell].SetActive(false);
                m_btnFunctionGroup[(int)EFunction.eFunc_Enchant].SetActive(false);
                m_btnFunctionGroup[(int)EFunction.eFunc_OnlySell].SetActive(false);

            }
            if (sel_slot.mData != null && mTutorial != null)
            {
                mTutorial.TutorialChkInside("NinjutsuUI_Select");
            }
        }

        if (mLastSelectedDeployingSlot != null)
        {
            mLastSelectedDeployingSlot.ShowHighLightBox(false);
            mLastSelectedDeployingSlot = null;
        }
        // Only a slot holding a craft becomes the selection. It is highlighted, the description
        // and buttons are filled, and a sound plays.
        if (sel_slot.HasData && sel_slot.mData != null)
        {
            ApplyDescription(sel_slot.mData);
            mSelectedSlot = sel_slot;

            mLastSelectedDeployingSlot = sel_slot;
            mLastSelectedDeployingSlot.ShowHighLightBox(true);
            mSoundController.PlaySe("se_choose");
        }

    }

    private void OnCraftSlotBeginDrag(object sender, object context)
    {	
        
        // LockTab(false) at the start of both drop handlers undoes this.
        LockTab(true);
        if (sender != null)
        {
            NvCraftSlotBase slot = sender as NvCraftSlotBase;

            if (mLastSelectedDeployingSlot != null)
            {
                mLastSelectedDeployingSlot.ShowHighLightBox(false);
                mLastSelectedDeployingSlot = null;
            }
            if (slot.mData != null)
            {
                ApplyDescription(slot.mData);
				
				mSelectedSlot = slot;
            }

            
            
            // A dragged field slot hides its MP marker; a drop with no source shows it again.
            if (sender is NvCraftDeployingSlot)
            {
                NvCraftDeployingSlot deployingSlot = sender as NvCraftDeployingSlot;
                deployingSlot.setMpValue(false);
            }
        }
    }

    private void OnCraftOnDrop(object sender, object context)
    {
        LockTab(false);
        // sender is the slot dropped on and context is the dragged slot. A null context means the
        // drag ended with no source.
        if (context != null)
        {
            NvPlayerData.NvCraftAttrData data = (context as NvCraftSlotBase).mData;

            if (sender is NvCraftDeployingSlot)
            {
                // Bag to field: a put-on request at the target's character slot.
                if (context is NvCraftSlot)//bag to deploy
                {
                    NvCraftDeployingSlot dropOnSlot = sender as NvCraftDeployingSlot;
                    mCharaCraftPutOnProxy.RequestCharaCraftPutOn(data.craft_id, data.reg_date,
                        mCurrentCharaID, mCurrentCharaRegDate, dropOnSlot.mCharaSlot);

                    Lock();
                }
                else if (context is NvCraftDeployingSlot)//exchange between deploy slots
                {
                    NvCraftDeployingSlot targetSlot = sender as NvCraftDeployingSlot;
                    NvCraftDeployingSlot sourceSlot = context as NvCraftDeployingSlot;
                    // Field to field: when both slots hold crafts the server exchanges them. The
                    // target's icon goes to mSourceIconName because the target is sent first.
                    if (targetSlot.mData != null)
                    {
                        mSourceIconName = targetSlot.mData.iconName;
                    }
                    mTargetIconName = sourceSlot.mData.iconName;
                    if (targetSlot.mData != null && sourceSlot.mData != null)
                    {
                        mCharaCraftExchangeProxy.RequestCharaCraftExchange(targetSlot.mData.craft_id, targetSlot.mData.reg_date,
                                                                            sourceSlot.mData.craft_id, sourceSlot.mData.reg_date);

                        Lock();
                    }
                    else//change slot
                    {
                        // Target slot empty: the craft moves there. The original slot and icon are
                        // saved for the CHANGE_SLOT reply.
                        NvCraftDeployingSlot targetChangeSlot = sender as NvCraftDeployingSlot;
                        mCharaChangeOrgSlot = (context as NvCraftDeployingSlot).mCharaSlot;
                        mExchangeIconName = (context as NvCraftDeployingSlot).mData.iconName;
                        mCharaCraftChangeSlotProxy.RequestCharaCraftChangeSlot(data.craft_id, data.reg_date, targetChangeSlot.mCharaSlot);

                        Lock();
                    }
                }
            }
            else if (sender is NvCraftSlot)
            {
                if (context is NvCraftDeployingSlot) //deploy to bag
                {
                    NvCraftSlot dropOnSlot = sender as NvCraftSlot;
                    // Empty bag slot: a take-off request is sent, and the bag index plus a copy of
                    // the craft are stored in mDropSlot for the reply.
                    if (dropOnSlot.mData == null)
                    {
                        NvPlayerData.NvCraftAttrData dataDrag = (context as NvCraftSlotBase).mData;
                        if (dataDrag != null)
                        {
                            mCurrentCraftSlot = (context as NvCraftDeployingSlot).mCharaSlot;
                            mCharaCraftTakeOffProxy.RequestCharaCraftTakeOff(dataDrag.craft_id, dataDrag.reg_date,
                                mCurrentCharaID, mCurrentCharaRegDate);

                            Lock();

                            mDropSlot = new NvCraftSlot();
                            mDropSlot.index = (sender as NvCraftSlot).index;
                            mDropSlot.mData = (context as NvCraftDeployingSlot).mData.Clone();
                        }
                    }
                    else
                    {// exchange with bag equip
                        // Occupied bag slot: the bag craft is put on at the dragged craft's field
                        // slot. The PUT_ON reply's occupied-slot path then replaces the field
                        // entry.
                        NvPlayerData.NvCraftAttrData dataDrag = dropOnSlot.mData;
                        int orgCraft = (context as NvCraftDeployingSlot).mCharaSlot;
                        mCharaCraftPutOnProxy.RequestCharaCraftPutOn(dataDrag.craft_id, dataDrag.reg_date,
                            mCurrentCharaID, mCurrentCharaRegDate, orgCraft);
                        Lock();
                    }
                }
                else if (context is NvCraftSlot)
                {
                    // Bag to bag sends no request; the target is highlighted when the dragged slot
                    // held a craft.
                    if (mLastSelectedDeployingSlot != null)
                    {
                        mLastSelectedDeployingSlot.ShowHighLightBox(false);
                    }
                    NvPlayerData.NvCraftAttrData dataDrag = (context as NvCraftSlotBase).mData;
                    if (dataDrag != null)
                    {
                        mLastSelectedDeployingSlot = sender as NvCraftSlotBase;
                        mLastSelectedDeployingSlot.ShowHighLightBox(true);
                    }
                }
            }

            // Every drop with a source makes the target the selection and shows its rank before
            // any reply arrives.
            mLastDroppedSlot = sender as NvCraftSlotBase;
            mSelectedSlot = sender as NvCraftSlotBase;
            mSelectedSlot.ShowRank(mSelectedSlot.mData);

        }
        else
        {
            // No source: the slot's MP marker and rank are restored.
            mLastDroppedSlot = null;
            if (sender != null)
            {
                if (sender is NvCraftDeployingSlot)
                {
                    NvCraftDeployingSlot deployingSlot = sender as NvCraftDeployingSlot;
                    deployingSlot.setMpValue(true);

                    deployingSlot.ShowRank(deployingSlot.mData);
                }
                else if (sender is NvCraftSlot)
                {
                    NvCraftSlot storeSlot = sender as NvCraftSlot;

                    storeSlot.ShowRank(storeSlot.mData);
                }
            }                   
        }
    }

    /// <summary>
    /// Runs the drop logic first, then swaps the two slots' displays. For a bag-to-bag swap of two
    /// crafts, the forbid markers are refreshed afterwards.
    /// </summary>
    private void OnCraftSlotOnDropExchange(object sender,object context)
    {
        LockTab(false);
        NvCraftSlotBase dropSlot = context as NvCraftSlotBase;
        NvCraftSlotBase dropOnSlot = sender as NvCraftSlotBase;

        OnCraftOnDrop(sender, context);
        dropOnSlot.Exchange(dropSlot);// Exchange the UI display
        

        if (sender is NvCraftSlot && context is NvCraftSlot)
        {
            NvCraftSlot storeOnSlot = sender as NvCraftSlot;
            NvCraftSlot storeDragSlot = context as NvCraftSlot;

            if (storeOnSlot.mData != null && storeDragSlot.mData != null)
            {
                SetStoreItemForbid(mCharaAttrList[mCharaIndex].school);
            }
        }
    }

    /// <summary>
    /// Null clears the description and buttons but still leaves the description panel visible. A
    /// craft is recorded as current and the buttons are rebuilt.
    /// </summary>
    private void ApplyDescription(NvPlayerData.NvCraftAttrData data)
    {
        if (data == null)
        {
            ClearCraftDisplay();
        }
        mNinjutsuDescription.CraftDataVisible(true);
        if (data != null)
        {
            SetCraftDataDisplay(data);
            DisplayCraftData();
        }
    }

    /// <summary>
    /// Adds only keys that are not present yet. Reloading therefore keeps earlier entries rather
    /// than replacing them.
    /// </summary>
    private void UpdateCraftDict_Res(Dictionary<string, DictItem> dict, Dictionary<string, Dictionary<string, CommonRes>> res)
    {
        if (dict != null)
        {
            foreach (KeyValuePair<string, DictItem> kv in dict)
            {
                if (!craftDict.ContainsKey(kv.Key))
                {
                    craftDict.Add(kv.Key, kv.Value);
                }
            }
        }
        if (res != null)
        {
            foreach (KeyValuePair<string, Dictionary<string, CommonRes>> kv in res)
            {
                if (!resource.ContainsKey(kv.Key))
                {
                    resource.Add(kv.Key, kv.Value);
                }
            }
        }
    }

    protected override void OnDlgBeginEffect(EDialogEffect effect)
    {
        // Both lists' drag cameras turn off when the close effect starts.
        if (effect == EDialogEffect.eDE_CloseEffect)
        {
            mCharaheadList.ToggleDraggableCamera(false);
            mStoreList.ToggleDraggableCamera(false);
        }
    }
    /// <summary>
    /// Pairs with the Lock taken in OnCharaItemSelected.
    /// </summary>
    private void OnAvatarLoaded(object sender,object context)
    {
        Utility.DebugLog("====>> NinjustsuUISceneView OnAvatarLoaded ");
        Unlock();
    }

    /// <summary>
    /// Sends flag 0 for the current craft and records that the reply should start the animation.
    /// The dialog is locked until the animation ends.
    /// </summary>
    private void OnStrengthenOk(object sender, object context)
    {
        mCharaCraftStrengthenProxy.RequestCharaCraftStrengthen(mCurrentCraftID, mCurrentCraftRegDate, 0);
        mStrengthenID = 0;
        isGetCraftStrengthenResult = false;
        isOnStrengthenEnsure = true;

        ApplyDescription(mSelectedSlot.mData);
        mNinjutsuStrengthDlg.LockStatus(true);
    }

    private void OnStrengthenCancel(object sender, object context)
    {
        // Also wired to Ensure. Closes the dialog and unlocks the view.
        mNinjutsuStrengthDlg.CloseView();
        isPopUpStrengthenDlg = false;
        Unlock();
    }

    /// <summary>
    /// The sell dialog hides at once; the view stays locked until the SHOP_SELL reply or a failure.
    /// </summary>
    private void OnSellOk(object sender, object context)
    {
        mShopProxy.RequestShopSell(mCurrentCraftID, mCurrentCraftRegDate, 1);
        Lock();
        mCraftSellDlg.setVisible(false);
    }

    private void OnSellCancel(object sender, object context)
    {
        mCraftSellDlg.setVisible(false);
    }

    /// <summary>
    /// Asks the building proxy for the instances of building type 600008 and returns the level of
    /// the first instance. It returns 0 when no list comes back and -1 when the list is empty. The
    /// result is compared with a craft's req_bldg_lv.
    /// </summary>
    private int GetBuildingLv()
    {
        int level = -1;
        List<NvPlayerBuildingProxy.NvBuildingInstance> buildings = null;

        NvPlayerBuildingProxy proxy = mCurrentPlayer.GetProxy((int)NvProxy.EProxyType.ePT_Building) as NvPlayerBuildingProxy;
        proxy.GetAllBuildingInstance(600008, out buildings);
        if (buildings == null)//no 600008 building
        {
            return 0;
        }
        foreach (NvPlayerBuildingProxy.NvBuildingInstance build in buildings)
        {
            return build.level;
        }

        return level;
    }
    
    private IEnumerator AsyncGetSlotPrice()
    {
        // Waits frame by frame for the charge controller. It then requests extension data with the
        // arguments 1 and 1, and OnGetSlotPrice opens the purchase flow when the request answers.
        while (chargeCtrl == null)
        {
            yield return new WaitForEndOfFrame();
            chargeCtrl = NvPlayerManager.getInstance().ChargeController;

        }
        chargeCtrl.m_Model.RequestExtendSlot(
            1,
            1,
            OnGetSlotPrice);
    }

    private void OnGetSlotPrice()
    {
        CallBuy(0);
    }
    private void CallBuy(int number)
    {
        // When the controller is still missing, AsyncBuy polls at each frame end and then does the
        // same as the lines below. Either way, OnSucceedOpened is set as the success callback.
        if (chargeCtrl == null)
        {
            chargeCtrl = NvPlayerManager.getInstance().ChargeController;
            if (chargeCtrl == null)
            {
                StartCoroutine("AsyncBuy");
                return;
            }
        }
        chargeCtrl.ShowExtend(ExtendSlotController.E_EXTEND_TYPE.TYPE_NINJUTSU);
        chargeCtrl.m_ExtendCtrl.m_CustomCB = OnSucceedOpened;
    }

    private void OnSucceedOpened()
    {
        // Opens the cell at position emptyItem: with 10 opened cells, cell 10 becomes EMPTY and
        // available, and emptyItem and craft_slot both become 11.
        NvUIListItemBase item = mStoreList.FindItem(mStoreList.emptyItem);
        NvUIStoreListItemBase craft = item.GetComponent<NvUIStoreListItemBase>();
        craft.status = NvUIStoreListItemBase.ITEM_STATUS.EMPTY;
        mCraftInBag[mStoreList.emptyItem].GetComponent<NvCraftSlot>().SlotAvailable = true;
        mStoreList.emptyItem++;
        mCurrentPlayer.craft_slot = mStoreList.emptyItem;
    }

    private IEnumerator AsyncBuy()
    {
        while (chargeCtrl == null)
        {
            yield return new WaitForEndOfFrame();
            chargeCtrl = NvPlayerManager.getInstance().ChargeController;

        }
        chargeCtrl.ShowExtend(ExtendSlotController.E_EXTEND_TYPE.TYPE_NINJUTSU);
        chargeCtrl.m_ExtendCtrl.m_CustomCB = OnSucceedOpened;
    }

    /// <summary>
    /// Shared by the message-box check and the pause handler: hides both pop-ups, clears
    /// isPopUpStrengthenDlg and unlocks.
    /// </summary>
    private void CloseSubUIWhenMsgOpened()
    {
        if (mNinjutsuStrengthDlg != null)
        {
            mNinjutsuStrengthDlg.CloseView();
        }
        isPopUpStrengthenDlg = false;
        if (mCraftSellDlg != null)
        {
            mCraftSellDlg.setVisible(false);
        }
        Unlock();
    }

    private void EnchantAni()
    {
        // Adds the EnchantScene. Input is blocked by the baffle and the disabled lists until
        // OnEnchantAniFinish.
        mSceneMgr.AddScene("EnchantScene", AfterEnchantAniLoad, false);
        mCommonUIManager.EnableBaffle(true);
        mCharaheadList.setEnable(false);
        mStoreList.setEnable(false);
    }

    void AfterEnchantAniLoad(string name)
    {
        AutoDestroyAfterAnim dStrengthenAni = (AutoDestroyAfterAnim)UnityEngine.GameObject.FindObjectOfType(typeof(AutoDestroyAfterAnim));
        // Removing before adding keeps a single finish handler on the animation object.
        dStrengthenAni.mOnFinsih -= OnEnchantAniFinish;
        dStrengthenAni.mOnFinsih += OnEnchantAniFinish;
    }

    void OnEnchantAniFinish()
    {
        // Restores input and unlocks the dialog. A successful flag-0 result continues to the next
        // level; a failure goes to the failure handler.
        mCommonUIManager.EnableBaffle(false);
        mCharaheadList.setEnable(true);
        mStoreList.setEnable(true);
        mNinjutsuStrengthDlg.LockStatus(false);

        if (mCharaCraftStrengthenProxy.isSuccess)
        {
            if (!isGetCraftStrengthenResult)
            {
                OnStrengthenUpdateInfo();
            }
            
        }

        else if (!mCharaCraftStrengthenProxy.isSuccess)
        {
            OnStrengthenFailedMsgFunction();
        }
    }
    #endregion

}
