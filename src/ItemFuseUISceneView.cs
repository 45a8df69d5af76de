/*
 * Runs a tabbed dialog page where the player picks a fuse scroll from a grid bag and sees its
 * target item, gold cost, required building level and one to three material requirements. From
 * there the player can fuse, sell the scroll, or request a dungeon that yields a selected
 * material. On a fresh open, registerProxy requests the scroll list and material inventory,
 * locking the page until OnPlayerDataOk handles the replies. Once the static isCache flag is set,
 * later opens rebuild the grid from the static caches instead. Selecting a slot fills the panel
 * only after inventory is known. A successful fuse deducts materials locally, then plays a fly-in,
 * shake and forge-scene chain before the result dialog appears.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemFuseUISceneView :NvUIDialogTabPage,IPlayerDataListener
{
	/// <summary>
	/// Static and shared by every instance. LoadListData sets it; OnDlgCreate and the fuse, sell
	/// and dungeon replies clear it. While it is true, registerProxy reads the static caches
	/// instead of requesting data, and getCurrentMaterialData reads mMaterialInventoryCache instead
	/// of querying the inventory proxy.
	/// </summary>
	public static  bool isCache = false;
	private NvCommonUIManager mCommonUIManager;
	private SceneManager mSceneMgr;
	
	/// <summary>
	/// Indexed by EFunction; the _eFunc_Number_ sentinel sizes it to the three buttons found in
	/// OnDlgCreate.
	/// </summary>
	private NvUIButton[] m_btnFunctionGroup = new NvUIButton[(int)EFunction._eFunc_Number_];
	public NvUIList mScrollBagList;
	
	public GameObject mScrollBagSlotPrefab;
	/// <summary>
	/// Total slot count of the bag grid; OnDlgInit sets columns to mScrollSlotNumber /
	/// mScrollListRow, so 12 slots with 3 rows gives 4 columns.
	/// </summary>
	public int mScrollSlotNumber;
	/// <summary>
	/// Row count of the grid, used both for the column count and for the column-major mapping from
	/// slot to list entry in InitScrollBagList.
	/// </summary>
	private int mScrollListRow = 3;
	public NvUIImage mEquipImg;
	public UIAtlas itemIconAtlas;
	/// <summary>
	/// Every item icon on this page is drawn at this 64 by 64 scale, including the animated copies.
	/// </summary>
	private Vector3  itemIconScale = new Vector3(64,64,0);
	
	/// <summary>
	/// Material display groups are indexed by material slot 0 to 2; ScrollUseAniInit indexes this
	/// array with each index of mMaterialAniImg, so it must be at least as long.
	/// </summary>
	public NvMaterialDisplayGroup[] mMaterialDisplayGroup;
	public NvEquipBaseDisplayGroup[] mEquipBaseDisplayGroup;
	public NvScrollDisplayGroup[] mScrollDisplayGroup;
	public NvUIImage[] mMaterialAniImg;
	
	/// <summary>
	/// Decides which function button acts: Sell only works in eOn_Scroll, Forward only in
	/// eOn_Material.
	/// </summary>
	private EOnSlotStatus mOnSlotStatus;
	private NvPlayerData.NvScrollAttrData mCurrentScrollData;
	/// <summary>
	/// The grid slot whose count label is parsed for the sell maximum and reduced after a sell or a
	/// fuse.
	/// </summary>
	private NvScrollItem mSelectScrollItem;
	
	/// <summary>
	/// Set once the grid has been filled; the next lazyUpdateImpl turns it off, re-enables the list
	/// and selects slot 0. This lets the atlas preload callback finish creating slots first.
	/// </summary>
	private bool m_selectDefaultOne = false;
	
	/// <summary>
	/// The material entries are consecutive, so eType_Material_1 + i picks material i, and
	/// eType_Material_3 - eType_Material_1 = 2 bounds the material loops to indices 0 to 2.
	/// </summary>
	private enum EItemType
	{
		eType_Scroll = 0,
		eType_Target,
		eType_Material_1,
		eType_Material_2,
		eType_Material_3,
		
		_eType_Number
	}
	
	private enum EFunction
	{
		eFunc_Sell = 0,
		eFunc_Forward,
		eFunc_Enchant,
		
		_eFunc_Number_
	}
	
	/// <summary>
	/// What the player last selected: nothing, a scroll in the bag, or a material slot.
	/// </summary>
	private enum EOnSlotStatus
	{
		eOn_None = 0,
		eOn_Scroll,
		eOn_Material,
		
		_eOn_Number
	}
	
	private  NvPlayer mCurrentPlayer = null;
	/// <summary>
	/// Number of materials the current scroll needs (1 to 3), set by setMaterialRequireDisplay; it
	/// bounds the animation loops and ResetMaterialRequireNumber.
	/// </summary>
	private int mMaterialTypeNumber;
	
	private NvCharaScrollListProxy mCharaScrollListProxy;
	
	
	/// <summary>
	/// Replaced by reference with the proxy's list or the cached list; it is not filled in place.
	/// </summary>
	private List<NvPlayerData.NvScrollAttrData> mCharaFuseScrollList = new List<NvPlayerData.NvScrollAttrData>();
	/// <summary>
	/// Owned counts for material slots 0 to 2, rebuilt by getCurrentMaterialData and reduced
	/// locally after a successful fuse.
	/// </summary>
	private List<int> mCurrentMaterialAmount = new List<int>();
	
	private NvCharaScrollUseProxy mCharaScrollUseProxy;
	private NvInventoryProxy mInventoryProxy;
	/// <summary>
	/// AsyncDisplayMaterialInfo polls this flag until it is true. LoadInventoryData or
	/// ReadCache2Data sets it, and OnDlgInit resets it.
	/// </summary>
	private bool isGetInventory;
	private NvShopProxy mShopProxy;
	
	// material depot jump to dungeon
	private NvDungeonAvailProxy mDungeonAvailProxy;
	
	/// <summary>
	/// Dungeon id and material id of the selected material slot, recorded by OnDisplayItemSelected
	/// for the Forward button.
	/// </summary>
	private int mCurrentMaterialDungeon;
	private int mCurrentMaterialID;
	
	/// <summary>
	/// Both maps are keyed by the decimal string of an item id. Entries are only ever added, so the
	/// first entry loaded for a key wins. The inner resource map is read at key "0".
	/// </summary>
	private Dictionary<string,DictItem> equipDict = new Dictionary<string, DictItem> ();
	private Dictionary<string,Dictionary<string,CommonRes>> resource = new Dictionary<string, Dictionary<string, CommonRes>> ();
	/// <summary>
	/// True from the fuse request until the result dialog is dismissed; it blocks further Enchant
	/// clicks. Bag-full, failure and OnScrollUseResultOk clear it.
	/// </summary>
	private bool IsinFush = false;
	
	/// <summary>
	/// Besides the base lock, switches off input on the scroll grid; Unlock switches it back on.
	/// </summary>
	override public void Lock()
	{
		base.Lock();
		mScrollBagList.setEnable(false);
	}
	
	override public void Unlock()
	{
		base.Unlock();
		mScrollBagList.setEnable(true);
	}
	
	//************Get Inventory Data for Display************//
	private static NvCharaScrollListDataCache mCharaScrollListDataCache = null;
	/// <summary>
	/// Static caches that outlive this page; LoadListData and LoadInventoryData write them, and
	/// they are read when isCache is true.
	/// </summary>
	private static Dictionary<int, NvInventoryProxy.NvOverlappableItem> mMaterialInventoryCache = null;
	
	/// <summary>
	/// Handles three deferred jobs per update: initializing proxies if the player was not yet
	/// known, the pending default selection, and hiding sub-dialogs while a message box is open.
	/// </summary>
	protected override void lazyUpdateImpl() 
	{
		base.lazyUpdateImpl();
		if(mCurrentPlayer == null)
		{
			mCurrentPlayer = NvPlayerManager.getInstance().CurrentPlayer;
			InternalInit();	
		}
		if(m_selectDefaultOne)
		{
			m_selectDefaultOne = false;
			mScrollBagList.setEnable(true);
			mScrollBagList.selectItem(0);
		}
		
		if(mCommonUIManager != null && mCommonUIManager.IsMessageBoxOpen){
			CloseSubUIWhenMsgOpened();
		}
	}
	
	/// <summary>
	/// Unity calls this when the app pauses; the sell dialog is hidden and a pending fuse result is
	/// completed as if OK had been pressed.
	/// </summary>
	private void  OnApplicationPause(bool bPause)
	{
		if(bPause)
		{
			CloseSubUIWhenMsgOpened();
		}
	}
	
	/// <summary>
	/// Runs once per created page: wires both click events of the three function buttons and caches
	/// singletons. It resets isCache, so a newly created page always requests fresh scroll and
	/// inventory data.
	/// </summary>
	protected override void OnDlgCreate()
	{
		m_btnFunctionGroup[(int)EFunction.eFunc_Sell] = findChild("ButtonPanel/Anchor-Center/ButtonOffset/ButtonGroup/SellButton") as NvUIButton;
		m_btnFunctionGroup[(int)EFunction.eFunc_Forward] = findChild("ButtonPanel/Anchor-Center/ButtonOffset/ButtonGroup/ForwardButton")  as NvUIButton;
		m_btnFunctionGroup[(int)EFunction.eFunc_Enchant] = findChild("ButtonPanel/Anchor-Center/ButtonOffset/ButtonGroup/EnchantButton") as NvUIButton;
		
		foreach(NvUIButton btn in m_btnFunctionGroup)
		{
			btn.eventOnClick += new OnElementTriggered(OnFuncBtnClicked);
			btn.eventOnClickWhileDisabled+= new OnElementTriggered(OnFuncBtnClickedWhileDisabled);
		}
		
		mCommonUIManager = Singlton.getInstance("NvCommonUIManager") as NvCommonUIManager;
		mSoundController = Singlton.getInstance("NvSoundController") as NvSoundController;
		mSceneMgr = Singlton.getInstance("SceneManager") as SceneManager;
		isCache = false;
	}
	/// <summary>
	/// Guards the one-time part of OnDlgInit; the rest of OnDlgInit runs on every init.
	/// </summary>
	bool m_inited = false;
	
	protected override void OnDlgInit()
	{
		base.OnDlgInit();
		if(!m_inited)
		{
			m_inited = true;
			mLocalMgr = Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager;
			mPlayerMgr = Singlton.getInstance("NvPlayerManager") as NvPlayerManager;
			
			foreach (NvMaterialDisplayGroup group in mMaterialDisplayGroup)
			{
				group.mMaterialItem.dlgControllr = gameObject;
			}
		}
		//init Scroll Bag
		mScrollBagList.columns = mScrollSlotNumber/mScrollListRow;
		
		// initialize animation material
		ScrollUseAniInit();
		
		// The sell dialog is instantiated from its prefab on each init, stripped of its own
		// UIPanel, parented under the system UI camera and wired to the sell handlers. OnDlgClose
		// destroys it unless DialogDie is set.
		GameObject dlgObject = Utility.Instantiate(mItemSellDlgPrefab) as GameObject;
		dlgObject.name = mItemSellDlgPrefab.name;
		if(dlgObject.GetComponent<UIPanel>() != null){
			Destroy(dlgObject.GetComponent<UIPanel>());
		}
		dlgObject.transform.parent = mCommonUIManager.SystemUICameraTransform;
		mItemSellDlg = dlgObject.GetComponent<NvItemSellDlg>();
		mItemSellDlg.init(mCommonUIManager);
		mItemSellDlg.mBtnOk.eventOnClick += new OnElementTriggered(OnSellOk);
		mItemSellDlg.mBtnCancel.eventOnClick += new OnElementTriggered(OnSellCancel);
		mItemSellDlg.mBtnPlus.eventOnClick += new OnElementTriggered(OnSellPlus);
		mItemSellDlg.mBtnDecrease.eventOnClick += new OnElementTriggered(OnSellDecrease);
		mItemSellDlg.mBtnMin.eventOnClick += new OnElementTriggered(OnSellMin);
		mItemSellDlg.mBtnMax.eventOnClick += new OnElementTriggered(OnSellMax);
		
		mItemSellDlg.setVisible(false);
		
		// The fuse result dialog is built the same way; its OK button completes the fuse in
		// OnScrollUseResultOk.
		dlgObject = Utility.Instantiate(mFuseItemDialogPrefab) as GameObject;
		dlgObject.name = mFuseItemDialogPrefab.name;
		if(dlgObject.GetComponent<UIPanel>() != null){
			Destroy(dlgObject.GetComponent<UIPanel>());
		}
		dlgObject.transform.parent = mCommonUIManager.SystemUICameraTransform;
		mFuseItemDialog = dlgObject.GetComponent<NvItemUseMessage>();
		mFuseItemDialog.init(mCommonUIManager);
		mFuseItemDialog.mBtnOk.eventOnClick += new OnElementTriggered(OnScrollUseResultOk);
		mFuseItemDialog.setVisible(false);

		// Resets the panel to its empty state before InternalInit, because InternalInit may lock
		// the page and request data.
		OnPanelInit();
		InternalInit();
		
		// Removing the handler before adding it keeps one subscription even though OnDlgInit can
		// run repeatedly.
		mScrollBagList.eventOnItemSelected -= new OnElementTriggered(OnListItemSelected);
		mScrollBagList.eventOnItemSelected += new OnElementTriggered(OnListItemSelected);
		
		IsinFush = false;
		isGetInventory = false;
	}

	//init the List of Scroll in the Bag
	private void InitScrollBagList()
	{
		// Fills the grid from mCharaFuseScrollList. The first time, it creates slots after the
		// prefab's atlases are preloaded; later it reuses the existing slots. Every path ends by
		// requesting the default selection.
		if(mScrollBagSlotPrefab != null && mScrollSlotNumber > 0)
		{
			if(mScrollBagList.ItemCount <= 0)
			{
				NvAtlasRecorder atlasRecroder = Singlton.getInstance("NvAtlasRecorder") as NvAtlasRecorder;
				AtlasHoldTable atlasHoldTable = Singlton.getInstance("AtlasHoldTable") as AtlasHoldTable;
				
				string[] uiAtlasNeed = atlasRecroder.GetUINeedAtlas(mScrollBagSlotPrefab.name);
				// Slot creation waits until every atlas the slot prefab needs is loaded, so the
				// default selection is requested from inside the callback.
				atlasHoldTable.PreLoadAtlasTex(uiAtlasNeed,()=>{
					for(int i =0;i<mScrollSlotNumber;i++)
					{
       		    		NvScrollItem newSlot = mScrollBagList.createItem(mScrollBagSlotPrefab) as NvScrollItem;
						// Each slot is pushed to z = -100 so it draws in front of the list
						// background.
						newSlot.transform.localPosition = new Vector3(newSlot.transform.localPosition.x,newSlot.transform.localPosition.y,-100);
       		    		newSlot.index = i;
						
						// Slots are laid out row by row, but list entries are assigned down
						// columns first: with 4 columns, slot 5 is row 1, col 1, so it shows entry
						// 1 + 1*3 = 4. Slots whose index reaches past the list stay empty.
						int row = i/mScrollBagList.columns;
						int col = i%mScrollBagList.columns;
						int finalIndex = row + col*mScrollListRow;
						
						if (finalIndex < mCharaFuseScrollList.Count) 
						{
       		    			newSlot.SetItemSlot(itemIconAtlas,setResourceName(mCharaFuseScrollList[finalIndex],(int)EItemType.eType_Scroll),mCharaFuseScrollList[finalIndex].amount,itemIconScale,mCharaFuseScrollList[finalIndex].scroll_id);
							newSlot.itemData = mCharaFuseScrollList[finalIndex];
       		    			newSlot.mItemSelect.setVisible(false);
						}
					}
					m_selectDefaultOne = true;
				});
			}
			else 
			{
				// The reuse path expects ItemList to hold at least mScrollSlotNumber slots; each
				// count label is hidden before the slot is refilled.
				NvUIListItemBase[] items = mScrollBagList.ItemList;
				for(int i =0;i<mScrollSlotNumber;i++)
				{
       		    	NvScrollItem oldSlot =  items[i] as NvScrollItem;
					oldSlot.mItemNumber.setVisible(false);
					oldSlot.transform.localPosition = new Vector3(oldSlot.transform.localPosition.x,oldSlot.transform.localPosition.y,-100);
       		    	oldSlot.index = i;
					
					int row = i/mScrollBagList.columns;
					int col = i%mScrollBagList.columns;
					int finalIndex = row + col*mScrollListRow;
					
					
					if (finalIndex < mCharaFuseScrollList.Count) 
					{
       		    		oldSlot.SetItemSlot(itemIconAtlas,setResourceName(mCharaFuseScrollList[finalIndex],(int)EItemType.eType_Scroll),mCharaFuseScrollList[finalIndex].amount,itemIconScale,mCharaFuseScrollList[finalIndex].scroll_id);
						oldSlot.itemData = mCharaFuseScrollList[finalIndex];
       		    		oldSlot.mItemSelect.setVisible(false);
					}
					
				}
				m_selectDefaultOne = true;
			}
		}
		else 
		{
			// Even without a prefab or slots, the default selection is still requested so
			// lazyUpdateImpl re-enables the list.
			m_selectDefaultOne = true;
		
		}
	}
	
	/// <summary>
	/// Fetches each proxy once per instance when the player is known, then resets the list scroll
	/// and registers the listeners. With no player yet, lazyUpdateImpl calls this again later.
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
		// material depot
		if (mCurrentPlayer != null && mDungeonAvailProxy == null) 
        {
            mDungeonAvailProxy = mCurrentPlayer.GetProxy((int)NvProxy.EProxyType.ePT_DungeonAvail) as NvDungeonAvailProxy;
        }
		// material depot
		
		if (mCurrentPlayer != null && mShopProxy == null) 
        {
            mShopProxy = mCurrentPlayer.GetProxy((int)NvProxy.EProxyType.ePT_Shop) as NvShopProxy;
        }
		
		mScrollBagList.resetListPosition();
		registerProxy();
	}
	/// <summary>
	/// Waits two end-of-frame yields before rebuilding the grid from the static cache.
	/// </summary>
	System.Collections.IEnumerator AsyncReadCache2Data()
	{
		int i =0;
		while(i<2)
		{
			yield return new WaitForEndOfFrame();	
			i++;
		}
		ReadCache2Data();	
	}
	
	/// <summary>
	/// With no valid cache, requests the fuse scroll list and the material inventory, locking for
	/// each. With a valid cache, rebuilds from the static caches and skips the inventory request.
	/// Dungeon and shop listeners are only registered here; their requests are made by the Forward
	/// and Sell actions.
	/// </summary>
	private void registerProxy()
	{
		if (mCharaScrollListProxy != null) 
        {
			mCharaScrollListProxy.RegisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_SCROLL_LIST,this);
			
			if(!isCache)
			{
				mCharaScrollListProxy.RequestCharaScrollList(EScrollType.EST_FUSE);
				Lock();
			}
			else if(isCache)
			{
				StartCoroutine("AsyncReadCache2Data");
			}
		}
		
		
		if(mCharaScrollUseProxy != null)
		{
			mCharaScrollUseProxy.RegisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_SCROLL_USE_FUSE,this);
		}
		
		if(mInventoryProxy != null)
		{
			mInventoryProxy.RegisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_USER_MATERIAL_INVENTORY,this);
			
			if(!isCache)
			{
				mInventoryProxy.RequestOverlappableItemInventory();
				Lock();
			}
			
		}
		// material depot
		if(mDungeonAvailProxy != null)
		{
			mDungeonAvailProxy.RegisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_DUNGEON_AVAIL,this);
			
		}
		// material depot
		if(mShopProxy != null)
		{
			mShopProxy.RegisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_SHOP_SELL,this);
		}
	}
	
	/// <summary>
	/// Removes every listener that registerProxy added, for each proxy that was obtained.
	/// </summary>
	private void unregisterProxy()
	{
		if (mCharaScrollListProxy != null) 
        {
			mCharaScrollListProxy.UnregisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_SCROLL_LIST,this);
		}
		if(mCharaScrollUseProxy != null)
		{
			mCharaScrollUseProxy.UnregisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_SCROLL_USE_FUSE,this);
		}
		
		if(mInventoryProxy != null)
		{
			mInventoryProxy.UnregisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_USER_MATERIAL_INVENTORY,this);
		}
		// material depot
		if(mDungeonAvailProxy != null)
		{
			mDungeonAvailProxy.UnregisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_DUNGEON_AVAIL,this);
			
		}
		// material depot
		if(mShopProxy != null)
		{
			mShopProxy.UnregisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_SHOP_SELL,this);
		}
	}
	
	/// <summary>
	/// Clears every grid slot and drops the listeners. The two sub-dialogs are destroyed unless
	/// DialogDie is set. The dungeon reply also calls this directly before opening the area scene.
	/// </summary>
	protected override void OnDlgClose()
	{
		foreach(NvScrollItem item in mScrollBagList.ItemList)
		{
			item.ClearItemSlot();
		}
		unregisterProxy();
		
		if(!DialogDie)
		{
			Destroy(mItemSellDlg.gameObject);
			Destroy(mFuseItemDialog.gameObject);
		}
	}
	
	private void OnFuncBtnClickedWhileDisabled(System.Object sender, System.Object context)
	{
		NvSoundController soundController = Singlton.getInstance("NvSoundController") as NvSoundController;
		soundController.PlaySeAndFadeBgm("se_unable");
	}
	
	/// <summary>
	/// Ignores clicks while the grid is being pressed or dragged, then acts on whichever button was
	/// hit, depending on the current slot status.
	/// </summary>
	private void OnFuncBtnClicked(System.Object sender , System.Object context)
	{
		if(mScrollBagList!=null && mScrollBagList.isPressed)
		{
			return;
		}
		
		NvUIButton btn = sender as NvUIButton;
		if(btn == m_btnFunctionGroup[(int)EFunction.eFunc_Sell] && mOnSlotStatus == EOnSlotStatus.eOn_Scroll)
		{
			// The sell quantity starts at 1 and is capped by the slot's displayed count. The unit
			// price is half the scroll price with integer division, so a price of 25 sells for 12
			// each.
			mItemSellNum = 1;
			NvItemInfo info = new NvItemInfo();
			info.itemName = equipDict[""+mCurrentScrollData.scroll_id].name;
			info.iconName = mCurrentScrollData.iconName;
			info.iconScale = itemIconScale;
			info.itemMaxNum = int.Parse(mSelectScrollItem.mItemNumber.text);
			info.itemPrice = mCurrentScrollData.price/2;
			info.coinName = mLocalMgr.GetValue("GetCoin") + mLocalMgr.GetValue("Colon");
			mItemSellDlg.Play(info);
		}
		
		if(btn == m_btnFunctionGroup[(int)EFunction.eFunc_Forward] && mOnSlotStatus == EOnSlotStatus.eOn_Material)
		{
			// These two material ids show a fixed localized notice. Any other material requests
			// dungeon availability and waits for eNC_MSG_DUNGEON_AVAIL.
			if(mCurrentMaterialID == 200100)
			{
				string NoDungeonNotice = mLocalMgr.GetValue("GetMaterialIronInfo");
				mCommonUIManager.showMessageBox(NoDungeonNotice, "", NvMessageBox.EMessageBoxStyle.eStyle_OkayOnly, null, false, true, null, null, false);
			}
			else if(mCurrentMaterialID == 200200)
			{
				string NoDungeonNotice = mLocalMgr.GetValue("GetMaterialWaterInfo");
				mCommonUIManager.showMessageBox(NoDungeonNotice, "", NvMessageBox.EMessageBoxStyle.eStyle_OkayOnly, null, false, true, null, null, false);
			}
			else
			{
				mDungeonAvailProxy.RequestDungeonAvail(mCurrentMaterialDungeon);
				Lock();
			}
		}
		if(btn == m_btnFunctionGroup[(int)EFunction.eFunc_Enchant] && !IsinFush)
		{
			
			// A full equipment bag blocks the fuse, because a fuse adds one equipment item.
			if(mCurrentPlayer.isBagFull(E_SLOT_TYPE.E_EQUIPMENT))
			{
					string bagFullNotice = mLocalMgr.GetValue("Equip") + mLocalMgr.GetValue("BagisFull");
					mCommonUIManager.showMessageBox(bagFullNotice, "", NvMessageBox.EMessageBoxStyle.eStyle_OkayOnly, null, false, true, null, null, false);
					IsinFush = false;
			}
			else if(mCharaScrollUseProxy != null)
			{
				// Dragging the list stays off until the forge animation finishes in
				// OnForgeAniFinish, or until the request fails.
				mScrollBagList.DraggableCameraEnable(false);
				// Set before the request, so a second click during the request or the animation is
				// ignored.
				IsinFush = true;
				mCharaScrollUseProxy.RequestCharaScrollUse(mCurrentScrollData.scroll_id,mCurrentScrollData.scroll_type);
				Lock();
			}
			
		}
		
	}
	
	/// <summary>
	/// Dispatches each proxy reply by message id. Every branch except the scroll list ends with
	/// Unlock; LoadListData unlocks itself.
	/// </summary>
	public void OnPlayerDataOk(NvPlayer player, uint msgId, object msgObj, object userObj)
	{
		switch(msgId)
		{
		case (uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_SCROLL_LIST:
			LoadListData();
			break;
		case (uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_SCROLL_USE_FUSE:
			if(mCharaScrollUseProxy.isSuccess)
			{
				// On success, the new item is counted locally and the materials are deducted. The
				// requirement display is then recomputed so Enchant stays enabled only if another
				// fuse is affordable. Both views' caches are cleared so the next open refetches,
				// and the animation chain starts.
				mCurrentPlayer.equip_in_bag++;
				
				ResetMaterialRequireNumber(mSelectScrollItem.itemData as NvPlayerData.NvScrollAttrData);
				
				bool enchantFlag = setMaterialRequireDisplay(mSelectScrollItem.itemData as NvPlayerData.NvScrollAttrData);
				
				if(enchantFlag)
				{
					m_btnFunctionGroup[(int)EFunction.eFunc_Enchant].setEnable(true);
				}
				else 
				{
					m_btnFunctionGroup[(int)EFunction.eFunc_Enchant].setEnable(false);
				}
				
				Unlock();
				isCache = false;
				NvEquipmentUISceneView.isCache = false;
				ScrollUseAniFunction();				
			}
			else
			{
				IsinFush = false;
				mScrollBagList.DraggableCameraEnable(true);
				Unlock();
			}
			break;
		case (uint)NetworkUtils.ENetworkCmd.eNC_MSG_DUNGEON_AVAIL:
			// A value of 1 stores the dungeon id, closes this page and opens the area scene; any
			// other value only unlocks.
			if(mCurrentPlayer.dungeon_avail == 1)
			{
				mPlayerMgr.SetDungeonId(mCurrentMaterialDungeon);
				OnDlgClose();
				AreaSceneSingltonControler areaSceneCtrl = Singlton.getInstance("AreaSceneSingltonControler") as AreaSceneSingltonControler;
				areaSceneCtrl.Open(false,null,null);
			}
			Unlock();
			isCache = false;
			break;	 
		case (uint)NetworkUtils.ENetworkCmd.eNC_MSG_SHOP_SELL:
			// Subtracts the sold quantity from the slot's displayed count: 5 with 2 sold shows 3.
			// A result of 0 or less clears the slot and resets the panel. A count of 1 or less is
			// cleared directly, since at least one is always sold.
			int amount = int.Parse(mSelectScrollItem.mItemNumber.text);
			if(amount > 1)
			{
				amount -= mItemSellNum;
				if(amount > 0)
				{
					mSelectScrollItem.mItemNumber.text = ""+amount;
				}
				else
				{
					mSelectScrollItem.ClearItemSlot();
					OnPanelInit();
				}
			}
			else if(amount <= 1)
			{
				mSelectScrollItem.ClearItemSlot();
				OnPanelInit();
			}
			Unlock();
			isCache = false;
			break;
		case (uint)NetworkUtils.ENetworkCmd.eNC_MSG_USER_MATERIAL_INVENTORY:
			// Stores the material inventory in the static cache, which lets a waiting
			// AsyncDisplayMaterialInfo proceed.
			LoadInventoryData();
			Unlock();
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Takes the proxy's fuse scroll list and dictionaries, merges them into equipDict and
	/// resource, and builds a fresh static cache. The cache holds new collections, but its entries
	/// and inner resource maps are the same objects the proxy holds. It then fills the grid and
	/// unlocks.
	/// </summary>
	private void LoadListData()
	{
		isCache = true;
		mCharaFuseScrollList = mCharaScrollListProxy.CharaFuseScrollList;
		
		UpdateEquipDict_Res(mCharaScrollListProxy.ScrollDict,mCharaScrollListProxy.ScrollRes);
		mCharaScrollListDataCache= new NvCharaScrollListDataCache();
		
		mCharaScrollListDataCache.mCharaFuseScrollList.Clear();
		foreach(NvPlayerData.NvScrollAttrData data in mCharaScrollListProxy.CharaFuseScrollList)
		{
			mCharaScrollListDataCache.mCharaFuseScrollList.Add(data);
		}
		
		mCharaScrollListDataCache.mScrollDict.Clear();
		foreach(KeyValuePair<string,DictItem> dictValue in mCharaScrollListProxy.ScrollDict)
		{
			mCharaScrollListDataCache.mScrollDict.Add(dictValue.Key,dictValue.Value);
		}
		
		mCharaScrollListDataCache.mScrollRes.Clear();
		foreach(KeyValuePair<string,Dictionary<string,CommonRes>> resValue in mCharaScrollListProxy.ScrollRes)
		{
			mCharaScrollListDataCache.mScrollRes.Add(resValue.Key,resValue.Value);
		}
		
		InitScrollBagList();
		Unlock();
	}
	/// <summary>
	/// Rebuilds from the static cache only. It marks inventory as available because the material
	/// counts will come from mMaterialInventoryCache.
	/// </summary>
	private void ReadCache2Data()
	{
		Lock();
		isGetInventory =true;
		mCharaFuseScrollList = mCharaScrollListDataCache.mCharaFuseScrollList;
		
		UpdateEquipDict_Res(mCharaScrollListDataCache.mScrollDict,mCharaScrollListDataCache.mScrollRes);
		InitScrollBagList();
		
		Unlock();
	}
	
	/// <summary>
	/// The static material cache ends up as whatever the inventory proxy returns for the material
	/// item type.
	/// </summary>
	private void LoadInventoryData()
	{
		isGetInventory = true;
		mMaterialInventoryCache = null;
		mMaterialInventoryCache = new Dictionary<int, NvInventoryProxy.NvOverlappableItem>();
		mMaterialInventoryCache.Clear();
		mMaterialInventoryCache = mInventoryProxy.GetItemsCache((int)global::EItemType.EIT_MATERIAL);
	}
	
	/// <summary>
	/// A failed fuse request clears the pending flag and re-enables list dragging; every failure
	/// unlocks the page.
	/// </summary>
	public void OnPlayerDataFailed(NvPlayer player, uint msgId, string errMessage, object userObj)
	{
		if(msgId == (uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_SCROLL_USE_FUSE)
		{
			IsinFush = false;
			mScrollBagList.DraggableCameraEnable(true);
		}
		Unlock();
	}
	
	
	// Init View
	private NvLocalizationManager mLocalMgr;
	private NvPlayerManager mPlayerMgr;
	
	private NvConstructionView mConstructionView;
	/// <summary>
	/// Returns the panel to the nothing-selected state: material slots locked, scroll text and gold
	/// hidden, target icon hidden, Sell and Forward hidden, Enchant disabled.
	/// </summary>
	private void OnPanelInit()
	{
		
		foreach(NvMaterialDisplayGroup group in mMaterialDisplayGroup)
		{
			group.mMaterialItem.LockItem();
		}		
		setScrollDisplay(false);	
		mEquipBaseDisplayGroup[0].mGoldName.text = mLocalMgr.GetValue("Gold");
		setEquipBaseDisplay(false);
		mEquipImg.setVisible(false);
		m_btnFunctionGroup[(int)EFunction.eFunc_Sell].setVisible(false);
		m_btnFunctionGroup[(int)EFunction.eFunc_Forward].setVisible(false);
		m_btnFunctionGroup[(int)EFunction.eFunc_Enchant].setEnable(false);
	}
	
	/// <summary>
	/// Gold visibility follows the flag, while both building lines are always hidden here.
	/// </summary>
	private void setEquipBaseDisplay(bool flag)
	{
		mEquipBaseDisplayGroup[0].mGoldName.setVisible(flag);
		mEquipBaseDisplayGroup[0].mGoldNumber.setVisible(flag);
		mEquipBaseDisplayGroup[0].mBuildingBaseLine.setVisible(false);
		mEquipBaseDisplayGroup[0].mBuildingRequipLv.setVisible(false);
	}
	private void setScrollDisplay(bool flag)
	{
		mScrollDisplayGroup[0].mScrollName.setVisible(flag);
		mScrollDisplayGroup[0].mScrollDesc.setVisible(flag);
	}
	
	/// <summary>
	/// Looks up the sprite file name for the id chosen by type, keyed by its decimal string
	/// (scroll_id 123 uses key "123") and inner key "0"; it returns an empty name when the id is
	/// absent.
	/// </summary>
	private string setResourceName(NvPlayerData.NvScrollAttrData data,int type)
	{
		string resourceName = string.Empty;
		
		switch(type)
		{
		case (int)EItemType.eType_Scroll:
			if(resource.ContainsKey(""+data.scroll_id))
				resourceName = resource[""+data.scroll_id]["0"].res_filename;
			break;
		case (int)EItemType.eType_Target:
			if(resource.ContainsKey(""+data.target_id))
				resourceName = resource[""+data.target_id]["0"].res_filename;
			break;
		case (int)EItemType.eType_Material_1:
			if(resource.ContainsKey(""+data.m1_id))
				resourceName = resource[""+data.m1_id]["0"].res_filename;
			break;
		case (int)EItemType.eType_Material_2:
			if(resource.ContainsKey(""+data.m2_id))
				resourceName = resource[""+data.m2_id]["0"].res_filename;
			break;
		case (int)EItemType.eType_Material_3:
			if(resource.ContainsKey(""+data.m3_id))
				resourceName = resource[""+data.m3_id]["0"].res_filename;
			break;
		}
		return resourceName;
	}
	
	/// <summary>
	/// An empty slot only deselects the previous slot and resets the panel. A filled slot is
	/// highlighted, material selections are cleared, the page switches to scroll mode with Sell
	/// shown, the name and description are filled in, and material details are loaded
	/// asynchronously.
	/// </summary>
	private void OnListItemSelected(System.Object sender , System.Object context)
	{
		if(mCharaScrollListProxy != null)
		{
			NvScrollItem scrollItemSelected = context as NvScrollItem;
			
			if(scrollItemSelected.itemData == null)
			{
				if(mScrollBagList.lastSelectedItem!= null && mScrollBagList.lastSelectedItem != scrollItemSelected)
				{
					NvScrollItem lastScrollItem =mScrollBagList.lastSelectedItem as NvScrollItem;
					lastScrollItem.mItemSelect.setVisible(false);
					OnPanelInit();
				}
			}
			
			if(scrollItemSelected != null && scrollItemSelected.itemData != null)
			{
				scrollItemSelected.mItemSelect.setVisible(true);
				if(mScrollBagList.lastSelectedItem!= null && mScrollBagList.lastSelectedItem != scrollItemSelected)
				{
					NvScrollItem lastScrollItem =mScrollBagList.lastSelectedItem as NvScrollItem;
					lastScrollItem.mItemSelect.setVisible(false);
				}
				mSelectScrollItem = scrollItemSelected;
				
				// unselect all materail items display
				for(int i = 0;i<=(int)EItemType.eType_Material_3-(int)EItemType.eType_Material_1;i++)
				{
					mMaterialDisplayGroup[i].mMaterialItem.SelectItem(false);
				}
				
				mOnSlotStatus = EOnSlotStatus.eOn_Scroll;
				m_btnFunctionGroup[(int)EFunction.eFunc_Forward].setVisible(false);
				m_btnFunctionGroup[(int)EFunction.eFunc_Sell].setVisible(true);

				
				NvPlayerData.NvScrollAttrData scrollData = scrollItemSelected.itemData as NvPlayerData.NvScrollAttrData;
				mCurrentScrollData = scrollData;
				// The icon name is stored on the shared scroll data object so the sell dialog can
				// read it.
				mCurrentScrollData.iconName = setResourceName(scrollData,(int)EItemType.eType_Scroll);
				
				
				mScrollDisplayGroup[0].mScrollName.text = equipDict[""+scrollData.scroll_id].name;
				mScrollDisplayGroup[0].mScrollDesc.text = equipDict[""+scrollData.scroll_id].description;
				setScrollDisplay(true);
				StartCoroutine("AsyncDisplayMaterialInfo");
			}	
		}
	}
	
	/// <summary>
	/// Waits one end-of-frame, then polls each frame until inventory data is present. It then
	/// computes owned counts, fills the requirement display and enables Enchant only if everything
	/// is affordable.
	/// </summary>
	System.Collections.IEnumerator AsyncDisplayMaterialInfo()
	{
		yield return new WaitForEndOfFrame();
		do
		{
			yield return null;
		}
		while(!isGetInventory);
		getCurrentMaterialData();
		bool enchantFlag = setMaterialRequireDisplay(mCurrentScrollData);
		
		if(enchantFlag)
		{
			m_btnFunctionGroup[(int)EFunction.eFunc_Enchant].setEnable(true);
		}
		else 
		{
			m_btnFunctionGroup[(int)EFunction.eFunc_Enchant].setEnable(false);
		}
	}
	
	/// <summary>
	/// Deselects the other material slots. A slot past the scroll's material count (index 2 when
	/// only two are needed) is relocked and its text hidden, and an empty slot is ignored.
	/// Otherwise the slot shows its name and description, enters material mode, shows Forward only
	/// when the dungeon id is non-zero, and records both ids.
	/// </summary>
	private void OnDisplayItemSelected(NvUIMaterialItem item)
	{
		if(mCharaScrollListProxy != null && item != null)
		{
			
			for(int i=0 ;i<=(int)EItemType.eType_Material_3-(int)EItemType.eType_Material_1;i++)
			{
				if(i != item.index)
				{
					mMaterialDisplayGroup[i].mMaterialItem.SelectItem(false);
				}
			}
			if(item.index > mMaterialTypeNumber-1)
			{
				mMaterialDisplayGroup[item.index].mMaterialItem.SelectItem(false);
				mMaterialDisplayGroup[item.index].mMaterialItem.LockItem();
				mMaterialDisplayGroup[item.index].mMaterialName2.setVisible(false);
				mMaterialDisplayGroup[item.index].mMaterialDesc.setVisible(false);
				m_btnFunctionGroup[(int)EFunction.eFunc_Forward].setVisible(false);
				m_btnFunctionGroup[(int)EFunction.eFunc_Sell].setVisible(false);
				return;
			}
			if(item.isEmpty)
			{
				return;
			}
			mMaterialDisplayGroup[item.index].mMaterialName2.text = equipDict[""+mMaterialDisplayGroup[item.index].mMaterialID].name;
			mMaterialDisplayGroup[item.index].mMaterialDesc.text = equipDict[""+mMaterialDisplayGroup[item.index].mMaterialID].description;
			
			mMaterialDisplayGroup[item.index].mMaterialName2.setVisible(true);
			mMaterialDisplayGroup[item.index].mMaterialDesc.setVisible(true);
			mMaterialDisplayGroup[item.index].mMaterialItem.SelectItem(true);
			mOnSlotStatus = EOnSlotStatus.eOn_Material;
			m_btnFunctionGroup[(int)EFunction.eFunc_Sell].setVisible(false);
			bool checkDungeon = mMaterialDisplayGroup[item.index].mMaterialDungeonID==0;
			m_btnFunctionGroup[(int)EFunction.eFunc_Forward].setVisible(!checkDungeon);
			mCurrentMaterialDungeon = mMaterialDisplayGroup[item.index].mMaterialDungeonID;
			mCurrentMaterialID = mMaterialDisplayGroup[item.index].mMaterialID;
			
			mSoundController.PlaySe("se_choose", false);
		}
	}
	
	/// <summary>
	/// Always adds three counts in m1, m2, m3 order. It reads from the live inventory proxy when
	/// the cache is invalid, or from mMaterialInventoryCache when it is valid. A material not found
	/// counts as 0, and its slot is cleared unless locked.
	/// </summary>
	private void getCurrentMaterialData()
	{
		mCurrentMaterialAmount.Clear();
		if(!isCache)
		{
			if(mInventoryProxy!=null)
			{
				NvInventoryProxy.NvOverlappableItem find = mInventoryProxy.FindMaterial(mCurrentScrollData.m1_id);
				if(find != null)
				{
					mCurrentMaterialAmount.Add(find.overlappedCount);
				}
				else 
				{
					mCurrentMaterialAmount.Add(0);
					if(!mMaterialDisplayGroup[0].mMaterialItem.isLock)
					mMaterialDisplayGroup[0].mMaterialItem.ClearItem();
				}
				
				find = mInventoryProxy.FindMaterial(mCurrentScrollData.m2_id);
				if(find != null)
				{
					mCurrentMaterialAmount.Add(find.overlappedCount);
				}
				else 
				{
					mCurrentMaterialAmount.Add(0);
					if(!mMaterialDisplayGroup[1].mMaterialItem.isLock)
					mMaterialDisplayGroup[1].mMaterialItem.ClearItem();
				}
				
				find = mInventoryProxy.FindMaterial(mCurrentScrollData.m3_id);
				if(find != null)
				{
					mCurrentMaterialAmount.Add(find.overlappedCount);
				}
				else 
				{
					mCurrentMaterialAmount.Add(0);
					if(!mMaterialDisplayGroup[2].mMaterialItem.isLock)
					mMaterialDisplayGroup[2].mMaterialItem.ClearItem();
				}
			}
		}
		else if(isCache && mMaterialInventoryCache!=null)
		{
			NvInventoryProxy.NvOverlappableItem find = null;
			
			if(mMaterialInventoryCache.ContainsKey(mCurrentScrollData.m1_id))
			{
				find = mMaterialInventoryCache[mCurrentScrollData.m1_id];
				mCurrentMaterialAmount.Add(find.overlappedCount);
			}
			else 
			{
				mCurrentMaterialAmount.Add(0);
				if(!mMaterialDisplayGroup[0].mMaterialItem.isLock)
					mMaterialDisplayGroup[0].mMaterialItem.ClearItem();
			}
			
			find = null;
			if(mMaterialInventoryCache.ContainsKey(mCurrentScrollData.m2_id))
			{
				find = mMaterialInventoryCache[mCurrentScrollData.m2_id];
				mCurrentMaterialAmount.Add(find.overlappedCount);
			}
			else 
			{
				mCurrentMaterialAmount.Add(0);
				if(!mMaterialDisplayGroup[1].mMaterialItem.isLock)
					mMaterialDisplayGroup[1].mMaterialItem.ClearItem();
			}
			
			find = null;
			if(mMaterialInventoryCache.ContainsKey(mCurrentScrollData.m3_id))
			{
				find = mMaterialInventoryCache[mCurrentScrollData.m3_id];
				mCurrentMaterialAmount.Add(find.overlappedCount);
			}
			else 
			{
				mCurrentMaterialAmount.Add(0);
				if(!mMaterialDisplayGroup[2].mMaterialItem.isLock)
					mMaterialDisplayGroup[2].mMaterialItem.ClearItem();
			}
			
		}
		
		// EQUIP and Prop 
		if(mCurrentScrollData.m1_id/100000 == 1)
		{
			// An id whose integer quotient by 100000 is 1 (for example 104001 / 100000 = 1)
			// replaces the inventory count with the count in NvEquipCraftUITab's static equip
			// collection, keyed by id string. A missing key gives 0. The same pattern applies
			// below for the other two materials.
			if(NvEquipCraftUITab.mEquipListDataCache.mEquipCollection.ContainsKey(""+mCurrentScrollData.m1_id))
			{
				mCurrentMaterialAmount[0] = NvEquipCraftUITab.mEquipListDataCache.mEquipCollection[""+mCurrentScrollData.m1_id];
			}
			else 
			{
				mCurrentMaterialAmount[0] = 0;
			}
		}
		else if(mCurrentScrollData.m1_id/100000 == 3)
		{
			// A quotient of 3 reads the static craft collection in the same way.
			if(NvEquipCraftUITab.mCraftListDataCache.mCraftCollection.ContainsKey(""+mCurrentScrollData.m1_id))
			{
				mCurrentMaterialAmount[0] = NvEquipCraftUITab.mCraftListDataCache.mCraftCollection[""+mCurrentScrollData.m1_id];
			}
			else 
			{
				mCurrentMaterialAmount[0] = 0;
			}
		}
		
		
		if(mCurrentScrollData.m2_id/100000 == 1)
		{
			if(NvEquipCraftUITab.mEquipListDataCache.mEquipCollection.ContainsKey(""+mCurrentScrollData.m2_id))
			{
				mCurrentMaterialAmount[1] = NvEquipCraftUITab.mEquipListDataCache.mEquipCollection[""+mCurrentScrollData.m2_id];
			}
			else 
			{
				mCurrentMaterialAmount[1] = 0;
			}
		}
		else if(mCurrentScrollData.m2_id/100000 == 3)
		{
			if(NvEquipCraftUITab.mCraftListDataCache.mCraftCollection.ContainsKey(""+mCurrentScrollData.m2_id))
			{
				mCurrentMaterialAmount[1] = NvEquipCraftUITab.mCraftListDataCache.mCraftCollection[""+mCurrentScrollData.m2_id];
			}
			else 
			{
				mCurrentMaterialAmount[1] = 0;
			}
		}
		
		
		if(mCurrentScrollData.m3_id/100000 == 1)
		{	
			if(NvEquipCraftUITab.mEquipListDataCache.mEquipCollection.ContainsKey(""+mCurrentScrollData.m3_id))
			{
				mCurrentMaterialAmount[2] = NvEquipCraftUITab.mEquipListDataCache.mEquipCollection[""+mCurrentScrollData.m3_id];
			}
			else 
			{
				mCurrentMaterialAmount[2] = 0;
			}
		}
		else if(mCurrentScrollData.m3_id/100000 == 3)
		{
			if(NvEquipCraftUITab.mCraftListDataCache.mCraftCollection.ContainsKey(""+mCurrentScrollData.m3_id))
			{
				mCurrentMaterialAmount[2] = NvEquipCraftUITab.mCraftListDataCache.mCraftCollection[""+mCurrentScrollData.m3_id];
			}
			else 
			{
				mCurrentMaterialAmount[2] = 0;
			}
		}
		
	}
	
	/// <summary>
	/// Builds the result dialog info for the fused item from its id and shows it; isFuseDlgPopup
	/// lets CloseSubUIWhenMsgOpened complete it.
	/// </summary>
	private void getFuseItemData(NvPlayerData.NvFuseAttrData data)
	{
		string iconname = resource[""+data.item_id]["0"].res_filename;
		NvItemInfo info = new NvItemInfo();
		
		info.iconName = iconname;
		info.itemName = equipDict[""+data.item_id].name;
		info.itemId = data.item_id;
		info.itemMaxNum = 1;
		
		mFuseItemDialog.Play(info);
		isFuseDlgPopup = true;
	}
	/// <summary>
	/// Builds a label from the localized name plus a colon; a value of 0 shows the localized
	/// "showAttrNull" text instead of the number.
	/// </summary>
	private NvEquipmentAttrItem GetAttrItem(string name,int showvalue)
	{
		NvEquipmentAttrItem temp = new NvEquipmentAttrItem();
		temp.curname = mLocalMgr.GetValue(name) + mLocalMgr.GetValue("Colon");
		string nullValue = mLocalMgr.GetValue("showAttrNull");
		temp.curvalue = showvalue==0?nullValue:""+showvalue;
		return temp;
	}
	
	/// <summary>
	/// Merges new ids into equipDict and resource without overwriting existing keys; a null map is
	/// skipped.
	/// </summary>
	private void UpdateEquipDict_Res(Dictionary<string,DictItem> dict , Dictionary<string,Dictionary<string,CommonRes>> res)
	{
		if(dict != null)
		{
			foreach(KeyValuePair<string,DictItem> item in dict)
			{
				if(!equipDict.ContainsKey(item.Key))
				{
					equipDict.Add(item.Key,item.Value);
				}
			}
		}
		if(res != null)
		{
			foreach(KeyValuePair<string,Dictionary<string,CommonRes>> item in res)
			{
				if(!resource.ContainsKey(item.Key))
				{
					resource.Add(item.Key,item.Value);
				}
			}
		}
	}
	
	//************Set Equip Info Data************//
	private bool setMaterialRequireDisplay(NvPlayerData.NvScrollAttrData data)
	{
		// Returns true only when gold, building level and every required material count suffice,
		// while filling the target icon, gold text and material slots. With cost 500 and 300
		// money, the gold text becomes "[ff0000]500[-]", which is NGUI red markup, and the result
		// is false.
		bool enchantFlag = true;
		mEquipImg.atlas = itemIconAtlas;
		mEquipImg.spriteName = setResourceName(data,(int)EItemType.eType_Target);
		mEquipImg.transform.localScale = itemIconScale;
		mEquipImg.setVisible(true);
		
		string moneyDisplay = ""+data.cost;
		if(mCurrentPlayer.money < data.cost)
		{
			moneyDisplay = "[ff0000]"+data.cost + "[-]";
			enchantFlag = false;
		}
		mEquipBaseDisplayGroup[0].mGoldNumber.text = ""+moneyDisplay;
		
		// GetBuildingLv gives 0 when there is no building list, so any positive level requirement
		// then fails.
		int buildLv = GetBuildingLv();
		string buildLvDisplay = "" + data.equip_bldg_lv;
		if(buildLv < data.equip_bldg_lv)
		{
			buildLvDisplay = "[ff0000]"+data.equip_bldg_lv + "[-]";
			enchantFlag = false;
		}
		mEquipBaseDisplayGroup[0].mBuildingRequipLv.text = "";
		string requirementText = mLocalMgr.GetValue("SmithBuildBaseLine");
		requirementText = requirementText.Replace("%l",buildLvDisplay);
		mEquipBaseDisplayGroup[0].mBuildingBaseLine.text = requirementText;
		
		setEquipBaseDisplay(true);
		
		// The material count comes from the amounts: m2_amount of 0 means one material and locks
		// slots 1 and 2; m3_amount of 0 means two and locks slot 2; otherwise three. The first
		// material is always counted.
		mMaterialTypeNumber = 0;
		if(data.m2_amount == 0)
		{
			mMaterialTypeNumber = 1;
			mMaterialDisplayGroup[1].mMaterialItem.LockItem();
			mMaterialDisplayGroup[2].mMaterialItem.LockItem();
		}
		else if(data.m3_amount == 0)
		{
			mMaterialTypeNumber = 2;
			mMaterialDisplayGroup[2].mMaterialItem.LockItem();
		}
		else 
		{
			mMaterialTypeNumber = 3;
		}
		
		for(int i = 0 ;i<mMaterialTypeNumber;i++)
		{
			string materialName=string.Empty;
			string materialAmount=string.Empty;
			switch(i)					
			{
			case 0:
				materialName = equipDict[""+data.m1_id].name;
				// Owning 2 of a required 5 shows "[ff0000]2[-]/5" and blocks the fuse; the slot
				// also records the material and dungeon id for OnDisplayItemSelected.
				if(mCurrentMaterialAmount[i] < data.m1_amount)
				{
					materialAmount = "[ff0000]"+mCurrentMaterialAmount[i] +"[-]"+ "/" + data.m1_amount;	
										
					enchantFlag = false;
				}
				else 
				{
					materialAmount = ""+mCurrentMaterialAmount[i] +"/"+ data.m1_amount;	
				}
					mMaterialDisplayGroup[i].mMaterialID = data.m1_id;
					mMaterialDisplayGroup[i].mMaterialDungeonID = data.m1_dungeon;
				break;
			case 1:
				materialName = equipDict[""+data.m2_id].name;
				if(mCurrentMaterialAmount[i] < data.m2_amount)
				{
					materialAmount = "[ff0000]"+mCurrentMaterialAmount[i] +"[-]"+ "/" + data.m2_amount;
					enchantFlag = false;
				}
				else 
				{
					materialAmount = ""+mCurrentMaterialAmount[i] +"/"+ data.m2_amount;	
				}
					mMaterialDisplayGroup[i].mMaterialID = data.m2_id;
					mMaterialDisplayGroup[i].mMaterialDungeonID = data.m2_dungeon;
					
				break;
			case 2:
				materialName = equipDict[""+data.m3_id].name;
				if(mCurrentMaterialAmount[i] < data.m3_amount)
				{
					materialAmount = "[ff0000]"+mCurrentMaterialAmount[i] +"[-]"+ "/" + data.m3_amount;
					enchantFlag = false;
				}
				else 
				{
					materialAmount = ""+mCurrentMaterialAmount[i] +"/"+ data.m3_amount;	
				}
					mMaterialDisplayGroup[i].mMaterialID = data.m3_id;
					mMaterialDisplayGroup[i].mMaterialDungeonID = data.m3_dungeon;
				break;
			}
			
			int price = -1;
			// The icon is chosen by eType_Material_1 + i, so slot i shows material i's sprite.
			mMaterialDisplayGroup[i].mMaterialItem.SetMaterialItem(setResourceName(data,(int)EItemType.eType_Material_1+i),itemIconScale,materialAmount,materialName,price);
		}
		return enchantFlag;
		
	}
	
	/// <summary>
	/// Deducts the required amounts locally after a fuse: owning 7 with 3 required leaves 4. Plain
	/// materials also send a negative delta to the inventory proxy. Ids with quotient 1 or 3 are
	/// only adjusted locally. The building proxy is finally marked dirty.
	/// </summary>
	private void ResetMaterialRequireNumber(NvPlayerData.NvScrollAttrData data)
	{
		for(int i = 0 ;i<mMaterialTypeNumber;i++)
		{
			MaterialAtom overlapItem = new MaterialAtom ();
			switch(i)
			{
			case 0:
				mCurrentMaterialAmount[i] -= data.m1_amount;
				if(mCurrentScrollData.m1_id/100000 == 1 || mCurrentScrollData.m1_id/100000 == 3)
				{
					// do nothing equip or prop update with equipui or propui
					break;
				}
				overlapItem = new MaterialAtom ();
				// The inventory proxy is queried twice for the same material, once for its item id
				// and once for its type.
				overlapItem.material_id = mInventoryProxy.FindMaterial(mCurrentScrollData.m1_id).itemId;
				overlapItem.material_type = mInventoryProxy.FindMaterial(mCurrentScrollData.m1_id).itemType;
				overlapItem.amount = -data.m1_amount;
				mInventoryProxy.AddOrUpdateOverlappedItem(overlapItem,string.Empty,string.Empty,string.Empty);
				
				break;
			case 1:
				mCurrentMaterialAmount[i] -= data.m2_amount;
				if(mCurrentScrollData.m2_id/100000 == 1 || mCurrentScrollData.m2_id/100000 == 3)
				{
					// do nothing equip or prop update with equipui or propui
					break;
				}
				overlapItem = new MaterialAtom ();
				overlapItem.material_id = mInventoryProxy.FindMaterial(mCurrentScrollData.m2_id).itemId;
				overlapItem.material_type = mInventoryProxy.FindMaterial(mCurrentScrollData.m2_id).itemType;
				overlapItem.amount = -data.m2_amount;
				mInventoryProxy.AddOrUpdateOverlappedItem(overlapItem,string.Empty,string.Empty,string.Empty);
				break;
			case 2:
				mCurrentMaterialAmount[i] -= data.m3_amount;
				if(mCurrentScrollData.m3_id/100000 == 1 || mCurrentScrollData.m3_id/100000 == 3)
				{
					// do nothing equip or prop update with equipui or propui
					break;
				}
				overlapItem = new MaterialAtom ();
				overlapItem.material_id = mInventoryProxy.FindMaterial(mCurrentScrollData.m3_id).itemId;
				overlapItem.material_type = mInventoryProxy.FindMaterial(mCurrentScrollData.m3_id).itemType;
				overlapItem.amount = -data.m3_amount;
				mInventoryProxy.AddOrUpdateOverlappedItem(overlapItem,string.Empty,string.Empty,string.Empty);
				break;
			}
		}
		(mCurrentPlayer.GetProxy((int)NvProxy.EProxyType.ePT_Building) as NvPlayerBuildingProxy).SetConsDetailDirty();
	}

	//************Scroll Using Animation Functions************//	
	
	private void ScrollUseAniInit()
	{
		// Hides every flying icon, clears its atlas and moves it back onto its material slot; this
		// runs at init and after each fly-in.
		for(int i = 0 ;i<mMaterialAniImg.Length;i++)
		{
			mMaterialAniImg[i].setVisible(false);
			mMaterialAniImg[i].atlas = null;
			// initialize position to each materail img
			mMaterialAniImg[i].transform.localPosition = mMaterialDisplayGroup[i].mMaterialItem.transform.localPosition;
		}
	}
	/// <summary>
	/// Each used material icon flies to the target icon over 0.4 s; every tween names
	/// ScrollUseAniFinish, but the first to finish hides all the icons, which stops the rest.
	/// </summary>
	private void ScrollUseAniFunction()
	{
		// The baffle and the disabled list stay on through the whole animation chain until
		// OnForgeAniFinish.
		mCommonUIManager.EnableBaffle(true);
		mScrollBagList.setEnable(false);
		for(int i = 0 ;i<mMaterialTypeNumber;i++)
		{
			mMaterialAniImg[i].setVisible(true);
			mMaterialAniImg[i].atlas = mMaterialDisplayGroup[i].mMaterialItem.mMaterialImg.atlas;
			mMaterialAniImg[i].spriteName =  mMaterialDisplayGroup[i].mMaterialItem.mMaterialImg.spriteName;
			mMaterialAniImg[i].transform.localScale = mMaterialDisplayGroup[i].mMaterialItem.mMaterialImg.transform.localScale;
		}
		
		// Sized for the maximum of three materials; only the first mMaterialTypeNumber entries are
		// used.
		TweenPosition[] tweens = new TweenPosition[3];
		for(int i = 0 ;i<mMaterialTypeNumber;i++)
		{
			tweens[i] = TweenPosition.Begin(mMaterialAniImg[i].gameObject,0.4f,mEquipImg.transform.localPosition);
			tweens[i].style = UITweener.Style.Once;
			tweens[i].eventReceiver = this.gameObject;
			tweens[i].callWhenFinished = "ScrollUseAniFinish";
		}
		//play SE
		mSoundController.PlaySe("se_forging", false);
	}
	
	/// <summary>
	/// Returns the icons to their slots and starts the shake of the target icon.
	/// </summary>
	private void ScrollUseAniFinish(UITweener tw)
	{
		ScrollUseAniInit();
		ScrollUseShakeFunction();
	}
	
	private void ScrollUseShakeFunction()
	{
		// The shake offset has a random length of 0.02 to 0.05 in a random direction, lasts 0.5 s,
		// and calls ForgeAni on this object when done.
		float radian = Random.Range(0,360.0f);
		float fDist = Random.Range(0.02f,0.05f);
		Vector3 vShakeAmt = new Vector3(fDist*Mathf.Cos(radian),fDist*Mathf.Sin(radian),0);
		Hashtable args = iTween.Hash("oncompletetarget", this.gameObject,"oncomplete", "ForgeAni","amount", vShakeAmt,"time", 0.5f);
		iTween.ShakePosition(mEquipImg.gameObject, args);
		
	}
	
	/// <summary>
	/// Loads ForgeScene through the scene manager; AfterForgeAniLoad runs once it is loaded.
	/// </summary>
	private void ForgeAni()
	{      
         // forge_scene
		mSceneMgr.AddScene("ForgeScene",new SceneLoadItem.delegateCallBack(AfterForgeAniLoad), false);
	}
	
	private void AfterForgeAniLoad(string name)
	{
		// Hooks the finish event of the AutoDestroyAfterAnim found in the loaded scene; removing
		// before adding keeps a single subscription.
		AutoDestroyAfterAnim ani = FindObjectOfType(typeof(AutoDestroyAfterAnim)) as AutoDestroyAfterAnim;
		ani.mOnFinsih -= OnForgeAniFinish;
			
		ani.mOnFinsih += OnForgeAniFinish;
	}
	
	private void OnForgeAniFinish()
	{
		// Ends the chain: removes the baffle, re-enables the list and dragging, and shows the fuse
		// result dialog.
		mCommonUIManager.EnableBaffle(false);
		mScrollBagList.setEnable(true);		
		getFuseItemData(mCharaScrollUseProxy.FuseTargetItem);
		
		mScrollBagList.DraggableCameraEnable(true);
	}
	
	// building info
	private int GetBuildingLv()
	{
		// Returns the level of the first building instance of type 600003: 0 when the list is
		// null, -1 when it is empty.
		int buildLv = -1;
		List<NvPlayerBuildingProxy.NvBuildingInstance> buildingList=null;
		NvPlayerBuildingProxy proxy = mCurrentPlayer.GetProxy((int)NvProxy.EProxyType.ePT_Building) as NvPlayerBuildingProxy;
		proxy.GetAllBuildingInstance(600003,out buildingList);
		if(buildingList == null)
		{
			return 0;
		}
		foreach(NvPlayerBuildingProxy.NvBuildingInstance building in buildingList)
		{
			return building.level;
		}
		return buildLv;
	}
		
	// Sell Item Function
	
	private NvItemSellDlg mItemSellDlg;
	/// <summary>
	/// Instantiated in OnDlgInit as the sell quantity dialog.
	/// </summary>
	public GameObject mItemSellDlgPrefab;
	/// <summary>
	/// Current sell quantity, shared by the dialog buttons. OnSellOk sends it, and the shop-sell
	/// reply subtracts it from the slot count.
	/// </summary>
	private int mItemSellNum = 0;
	private NvSoundController mSoundController;
	
	/// <summary>
	/// Sends the sell request for the selected scroll with its reg_date and quantity, then locks;
	/// the eNC_MSG_SHOP_SELL reply updates the slot.
	/// </summary>
	private void OnSellOk(System.Object sender, System.Object context)
	{
		mShopProxy.RequestShopSell(mCurrentScrollData.scroll_id,mCurrentScrollData.reg_date,mItemSellNum);
		Lock();
		mItemSellDlg.setVisible(false);
	}
	
	private void OnSellCancel(System.Object sender, System.Object context)
	{	
		mItemSellDlg.setVisible(false);
	}
	
	private void OnSellPlus(System.Object sender, System.Object context)
	{
		// Capped at the dialog maximum; the coin label is quantity times unit price, so 3 at 12
		// shows 36.
		mItemSellNum ++;
		if(mItemSellNum >= mItemSellDlg.mItemMaxNum)
			mItemSellNum = mItemSellDlg.mItemMaxNum;
		
		mItemSellDlg.mLblItemNum.text = ""+mItemSellNum;
		mItemSellDlg.mLblCoinNum.text = ""+mItemSellNum*mItemSellDlg.mItemPrice;
	}
	
	private void OnSellDecrease(System.Object sender, System.Object context)
	{
		// Never drops below 1.
		mItemSellNum --;
		if(mItemSellNum <= 1)
			mItemSellNum = 1;
		
		mItemSellDlg.mLblItemNum.text = ""+mItemSellNum;
		mItemSellDlg.mLblCoinNum.text = ""+mItemSellNum*mItemSellDlg.mItemPrice;
	}
	
	private void OnSellMin(System.Object sender, System.Object context)
	{
		mItemSellNum = 1;
		
		mItemSellDlg.mLblItemNum.text = ""+mItemSellNum;
		mItemSellDlg.mLblCoinNum.text = ""+mItemSellNum*mItemSellDlg.mItemPrice;
	}
	
	private void OnSellMax(System.Object sender, System.Object context)
	{
		mItemSellNum = mItemSellDlg.mItemMaxNum;
		
		mItemSellDlg.mLblItemNum.text = ""+mItemSellNum;
		mItemSellDlg.mLblCoinNum.text = ""+mItemSellNum*mItemSellDlg.mItemPrice;
	}
	
	NvItemUseMessage mFuseItemDialog;
	public GameObject mFuseItemDialogPrefab;
	/// <summary>
	/// True while the fuse result dialog is showing, so CloseSubUIWhenMsgOpened knows to complete
	/// it.
	/// </summary>
	private bool isFuseDlgPopup = false;
	
	/// <summary>
	/// Consumes one scroll from the selected slot: a count of 3 becomes 2, and a count of 1 clears
	/// the slot and resets the panel. It then ends the pending fuse and hides the dialog.
	/// CloseSubUIWhenMsgOpened also calls it with null arguments.
	/// </summary>
	private void OnScrollUseResultOk(System.Object sender, System.Object context)
	{
		
		int amount = int.Parse(mSelectScrollItem.mItemNumber.text);
		if(amount > 1)
		{
			mSelectScrollItem.mItemNumber.text = ""+(amount-1);
		}
		else if(amount==1)
		{
			mSelectScrollItem.ClearItemSlot();
			OnPanelInit();
		}
		IsinFush = false;
		mFuseItemDialog.setVisible(false);
		isFuseDlgPopup = false;
	}
	
	/// <summary>
	/// Hides the sell dialog and completes a showing fuse result, so neither stays open under a
	/// message box or across an app pause.
	/// </summary>
	private void CloseSubUIWhenMsgOpened(){
		mItemSellDlg.setVisible(false);
		if(isFuseDlgPopup){
			OnScrollUseResultOk(null, null);
		}
	}
}
