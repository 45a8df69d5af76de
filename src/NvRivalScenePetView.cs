/*
 * Tab page that shows the rival's pets standing on the field, taking its data from the owning
 * NvRivalSceneDialog instead of requesting it itself. Init locks input and creates the avatar
 * display if needed. The creation callback starts a coroutine that waits for the dialog's reply,
 * for pending tab closes and for the avatar, then copies the on-field pets and the dialog's
 * resource table and calls Apply. Apply builds the position slots, selects the first occupied one
 * and shows its attributes and avatar, or shows a localized empty message when no pet is placed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NvRivalScenePetView : NvUIDialogTabPage
{
	/// <summary>
	/// Static; SetRightPart passes its lv to the position view, so it must be assigned before the
	/// pet list is applied.
	/// </summary>
	public static BattleHistoryRecord mRival = null;
	
	public GameObject mCharaheadPrefab = null;
	public NvAvatarShow mAvatarShow = null;
	public NvUIPetPostionGroupView mPetPostionView = null;
	public UILabel m_ShowNull = null;
	public static bool isCache = false;
	
	/// <summary>
	/// Guards the one-time setup in WaitForInit, so the avatar-loaded handler is subscribed only
	/// once across repeated inits.
	/// </summary>
	private bool m_inited = false;

	private NvSoundController mSoundController = null;
	private NvLocalizationManager mLocalMgr = null;
	private NvCursorManager mCursorManager = null;
	
	private NvCharaHeadItem mSelectCharaHeadItem = null;
	private List<NvPlayerData.NvPetAttrData> mPetAttrList = new List<NvPlayerData.NvPetAttrData>();
	
	private int mOnTeamNumber = -1;
    private NvPlayer mCurrentPlayer = null;
    private NvCardPetProtrait mCardProtrait = null;
    private NvCardBG mCardBG = null;
    private int mCharaIndex;
	private GameObject mCharaheadObj = null;
	private Dictionary<string, DictItem> Dict = new Dictionary<string, DictItem>();
	/// <summary>
	/// Keyed first by pet id string and then by resource key. Once the data has arrived, this is
	/// the same dictionary object as the dialog's mCharaRes.
	/// </summary>
	Dictionary<string, Dictionary<string, CommonRes>> resource = new Dictionary<string, Dictionary<string, CommonRes>>();
	
	private bool isPetDataGet = false;
	
	private NvAtlasRecorder m_AtlasRecorder = null;
    private AtlasHoldTable m_AtlasTable = null;

    protected override void OnDlgCreate()
    {
        m_AtlasRecorder = (Singlton.getInstance("NvAtlasRecorder") as NvAtlasRecorder);
        m_AtlasTable = (Singlton.getInstance("AtlasHoldTable") as AtlasHoldTable);

        mCurrentPlayer = NvPlayerManager.getInstance().CurrentPlayer;
        mSoundController = Singlton.getInstance("NvSoundController") as NvSoundController;
        mCursorManager = NvCursorManager.getInstance();

        // SetPetListDataFromDlgCache releases this lock after the data is copied.
        Lock();
    }
	
	protected override void OnDlgInit()
    {
        base.OnDlgInit();
		WaitForInit();
	}
	
	private void WaitForInit()
	{
		isPetDataGet = false;
		
		if (!m_inited)
		{
			m_inited = true;
			
			mAvatarShow.eventOnAvatarLoaded += OnAvatarLoaded;
			
			mLocalMgr = Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager;
			if(mCurrentPlayer == null)
	        {
	            mCurrentPlayer = NvPlayerManager.getInstance().CurrentPlayer; 
	        }
		}
		
		mPetAttrList.Clear();
		// Starts a fresh empty table, so no resources from the previous opening are used before
		// new data arrives.
		resource = new Dictionary<string, Dictionary<string, CommonRes>>();
		SetShowPetNULL(false);

		mPetPostionView.gameObject.SetActiveRecursively(false);
		
		Lock();
		mAvatarShow.setVisible(false);
		
		// The coroutine is started only from this creation callback; if the avatar display already
		// exists, nothing here starts it.
		if (!mAvatarShow.IsCreatOk())
		{
			mAvatarShow.CreateAvatarShow(delegate(UnityEngine.Object obj)
			{
			
			StartCoroutine(WaitForGetPetList());
			}
			);
		}
	}
	
	protected override void OnDlgClose()
	{
		isPetDataGet = false;
		if (!DialogDie)
		{
			mAvatarShow.Clear(true);
		}
        OnDlgAfterClose();
    }
    
    public void OnDlgAfterClose()
	{
		mAvatarShow.Clear(true);
    }

    protected override void lazyUpdateImpl()
    {
    }
    
    private NvRivalSceneDialog GetRivalSceneDialog()
	{
		NvRivalSceneDialog mDlgCharaList = null;
		
		// The type comparison is exact, so an owner of any other type, including a subclass, gives
		// null.
		if (mTab.dialogOwner != null && mTab.dialogOwner.GetType() == typeof(NvRivalSceneDialog))
		{
			mDlgCharaList = mTab.dialogOwner as NvRivalSceneDialog;
		}
		
		return mDlgCharaList;
	}
	
	/// <summary>
	/// Polls every 0.03 seconds for three conditions in order: the dialog has its reply, no sibling
	/// tabs are still closing, and the avatar display exists. The first check dereferences the
	/// owner, so the owner must be an NvRivalSceneDialog.
	/// </summary>
	protected IEnumerator WaitForGetPetList()
	{
		while (!GetRivalSceneDialog().m_IsGetData)
		{
	        yield return new WaitForSeconds(0.03f);
		}
			
		while (mTab.m_NumOfTabsNeedClosed > 0)
		{
	        yield return new WaitForSeconds(0.03f);
		}

		while (!mAvatarShow.IsCreatOk())
		{
	        yield return new WaitForSeconds(0.03f);
		}
		
		SetPetListDataFromDlgCache();
	}
	
	private void SetPetListDataFromDlgCache()
	{
		mPetAttrList.Clear();
		
		int positioncount=1;
		foreach (NvPlayerData.NvPetAttrData petdata in GetRivalSceneDialog().mPetAttrList)
		{
			// Only pets with a position above zero are on the field. The rest are dropped, so
			// later lookups by position see only placed pets.
			if (petdata.position > 0)
			{
				mPetAttrList.Add(petdata);
			}
			positioncount++;
		}
		
		// Assigns the dialog's own dictionary, not a copy.
		resource = GetRivalSceneDialog().mCharaRes;
		
		Unlock();
		Apply();
	}
	
	
	private void SetShowPetNULL(bool isshownull)
	{
		if (isshownull == true)
		{
			m_ShowNull.gameObject.SetActiveRecursively(true);
			m_ShowNull.text = mLocalMgr.GetValue("ShowOtherPetButThisNULL");
		}
		else
		{
			m_ShowNull.gameObject.SetActiveRecursively(false);
		}
		mAvatarShow.setVisible(!isshownull);
	}
	
    private void ApplyRes(MsgBase msg)
    {
        if (msg.isSuccess)
        {
            resource = msg.comm_res;
        }
        else
        {
            resource.Clear();
        }
	}

    private void Apply()//显示右边的3个宠物信息
    {
		SetRightPart();
		
		// Positions are 1-based and slot indexes 0-based. A first pet at position 2 selects slot
		// 1, and SelectedSlot(2) then loads the pet whose position is 2. A result of zero or less
		// means no pet is on the field.
		int petfirstPosi = mPetPostionView.FindFirstOnFieldPetPostion();
		if (petfirstPosi >0)
		{
			mPetPostionView.SelectedSlot(petfirstPosi-1);
		}
		
		foreach (NvPetFormingSlot charslot in mPetPostionView.mCharasOnField)
		{
			if (charslot.mChara != null)
			{
				// Removing the handler before adding it keeps a single handler per slot when Apply
				// runs again on the same slots.
				charslot.eventOnSelected -= OnSelectedSlot;
				charslot.eventOnSelected += OnSelectedSlot;
				charslot.mCanSelect = true;
			}
			else
			{
				charslot.mCanSelect = false;
			}
			
			charslot.mCanDrag = false;
		}

		if (petfirstPosi > 0)
		{
			SelectedSlot(petfirstPosi);
		}

        if (mPetAttrList.Count > 0)
		{
			SetShowPetNULL(false);		
		}
		else
		{
			SetShowPetNULL(true);		
		}
    }
	
    private void SetAvatar(int Charaid)
    {
		// OnAvatarLoaded releases this lock when the avatar finishes loading.
		Lock();
        mAvatarShow.CreateAvatar(Charaid, 1, -1);
    }
	
    private void OnSelectedSlot(System.Object sender, System.Object context)
    {
        NvCharaSlotBase charslot = sender as NvCharaSlotBase;
		
		int postion = GetPostionOfPetList(charslot);
		SelectedSlot(postion);
    }
	
	/// <summary>
	/// Finds the first pet with this 1-based position. Nonpositive values, such as the -1 from
	/// GetPostionOfPetList, or a position with no pet, change nothing.
	/// </summary>
	private void SelectedSlot(int postion)
	{
		if (postion > 0)
		{
			NvPlayerData.NvPetAttrData charData = null;
			for(int i = 0; i < mPetAttrList.Count; i++)
			{
				if (mPetAttrList[i].position == postion)
				{
					charData = mPetAttrList[i];
					break;
				}
			}
			
			if (charData != null)
			{
				SetPetAttr(charData, false);
				SetAvatar(charData.GetId());
			}
		}
	}
	
	private int GetPostionOfPetList(NvCharaSlotBase charslot)
	{

		if (charslot != null && charslot.mChara != null)
		{
			for(int i = 0 ; i< mPetAttrList.Count; i++)
			{
				// A pet is matched by both id and registration date, so two pets that share an id
				// are told apart.
				if (mPetAttrList[i].pet_id == charslot.mChara.characterId
				    && mPetAttrList[i].reg_date == charslot.mChara.reg_date)
				{
					return mPetAttrList[i].position;
				}
			}
		}
		return -1;
	}
	
	public void SetRightPart()
    {
		// Converts each placed pet into a forming entry for the position view, with the star
		// fields zeroed and the description empty.
		List<NvFormingProxy.FormingCharacter> arr = new List<NvFormingProxy.FormingCharacter>();
		List<NvPlayerData.NvPetAttrData> list = mPetAttrList;
		foreach(NvPlayerData.NvPetAttrData petAttrData in list)
		{
			if(petAttrData.position > 0)
			{
				NvFormingProxy.FormingCharacter c = new NvFormingProxy.FormingCharacter();
				c.charaType = (int)NvPlayerData.NvCharaAttrData.ECharaType.ect_Pet;
				c.name = petAttrData.charaName;
				c.description = string.Empty;
				c.characterId = petAttrData.pet_id;
				c.characterLv = petAttrData.pet_lv;
				c.starNum = 0;
				c.star_exp = 0;
				c.star_exp_max = 0;
				c.playerId = petAttrData.player_id;
				c.school = petAttrData.school;
				c.reg_date = petAttrData.reg_date;
				c.position = petAttrData.position;

				c.pts = petAttrData.pts;
                c.rank = petAttrData.rank;
                c.exp = petAttrData.exp;
                c.max_exp = petAttrData.max_exp;
                c.max_pts = petAttrData.total_max_pts;
				c.single_max_pts = petAttrData.single_max_pts;
                c.str = petAttrData.str;
                c.wiz = petAttrData.wiz;
                c.def = petAttrData.def;
                c.dex = petAttrData.dex;
                c.res = petAttrData.res;
                c.fire = petAttrData.fire;
                c.water = petAttrData.water;
                c.air = petAttrData.air;
                c.earth = petAttrData.earth;
                c.thunder = petAttrData.thunder;
                c.hp = petAttrData.hp;
                CommonRes res = null;
                Dictionary<string, CommonRes> res_dic = null;
                // The portrait is the pet's resource under key "0". If the pet id has no entry, or
                // the entry lacks that key, the default role_head image is used.
                if (resource.TryGetValue(petAttrData.pet_id.ToString(), out res_dic))
                {
                    if (res_dic.TryGetValue("0", out res))
                    {
                    }
                }
                if (res != null)
                {
                    c.protraitName = res.res_filename;
                }
                else
                {
                    c.protraitName = "role_head";
                }

				arr.Add(c);
			}
		}
        
		mPetPostionView.gameObject.SetActiveRecursively(true);
		
		mPetPostionView.Init(arr.ToArray(), mRival.lv);
		mPetPostionView.Apply();
    }
	
	protected override void OnDlgBeginEffect(NvUIDialogBase.EDialogEffect effect)
	{
		if (effect == NvUIDialogBase.EDialogEffect.eDE_CloseEffect)
		{
		}
	}
	
    private void OnAvatarLoaded(System.Object sender, System.Object context)
    {
		Unlock();
	}
	
	private void SetPetAttr(NvPlayerData.NvPetAttrData data, bool isMainRole)
    {
		// The portrait and background scripts are taken from the avatar display on first use and
		// then cached.
		if (!mAvatarShow.visible)
		{
			mAvatarShow.setVisible(true);
		}

		if (mCardProtrait == null)
		{
			mCardProtrait = mAvatarShow.AvatarConverScript as NvCardPetProtrait;
		}
		if (mCardBG == null)
		{
			mCardBG = mAvatarShow.AvatarBGScript as NvCardBG;
		}
        if (mCardProtrait != null)
		{
			// Only the main-role case passes the rival's nickname; the other case passes null.
			if(isMainRole)
			{
                mCardProtrait.SetAttr(mCurrentPlayer, data, NvRivalScenePetView.mRival.nickname);
			}
			else if(!isMainRole)
			{
				mCardProtrait.SetAttr(mCurrentPlayer, data, null);
			}
		}

        if (mCardBG != null)
        {
            mCardBG.SetRank(data.rank);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (mCharaheadObj != null)
			GameObject.Destroy(mCharaheadObj);
        mCharaheadObj = null;
    }
}
