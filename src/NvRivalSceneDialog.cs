/*
 * Drives the rival inspection dialog: on init it looks up the current player's character-list
 * proxy, registers as its listener and requests the list for NvRivalSceneView.mRival's player id,
 * locking input until a reply arrives. A success reply copies the characters, pets and guild info
 * into public fields and sets m_IsGetData, which tab pages poll. Dictionary and resource entries
 * are merged by key rather than replaced. Closing fires the begin-close event and waits a frame.
 * The close path then clears the lists, unregisters the listener, fires the end event, resets both
 * views' static isCache flags and destroys the RivalRoot object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NvRivalSceneDialog : NvUIDialogBase, IPlayerDataListener
{
	public delegate void OnDlgEnd();
	
	/// <summary>
	/// OnDlgClose invokes this event and then nulls it, and OnDestroy also nulls it, so each
	/// subscription fires at most once and listeners must subscribe again for each opening.
	/// </summary>
	public event OnDlgEnd eventOnDlgEnd;
	/// <summary>
	/// OnClose raises this once and then clears it, before the delayed close.
	/// </summary>
	public event OnDlgEnd eventOnDlgBeginClose;
	
	private GameObject mRivalRoot = null;
	private NvPlayer mCurrentPlayer = null;
	private NvCharaListDataProxy mCharaListDataProxy = null;
	
	public List<NvPlayerData.NvCharaAttrData> mCharaAttrList = new List<NvPlayerData.NvCharaAttrData>();
	public List<NvPlayerData.NvPetAttrData> mPetAttrList = new List<NvPlayerData.NvPetAttrData>();
	/// <summary>
	/// mCharaDict and mCharaRes are never cleared in this class, so entries from earlier requests
	/// persist across openings.
	/// </summary>
	public Dictionary<string, DictItem> mCharaDict = new Dictionary<string, DictItem>();
	public Dictionary<string, Dictionary<string, CommonRes>> mCharaRes = new Dictionary<string, Dictionary<string, CommonRes>>();
	public CharaGuildInfo mGuildInfo = null;
	
	/// <summary>
	/// Set true only after a successful chara-list reply, and reset on init and close.
	/// </summary>
	public bool m_IsGetData=false;
	
	public override void Lock()
	{
		base.Lock();
		if (m_LockDownCollider != null)
			m_LockDownCollider.enabled = true;
	}
	
	public override void Unlock()
	{
		base.Unlock();
		if (m_LockDownCollider != null)
			m_LockDownCollider.enabled = false;
	}

    protected override void OnDlgCreate()
    {
        base.OnDlgCreate();
        mCurrentPlayer = NvPlayerManager.getInstance().CurrentPlayer; 
    }
	
	protected override void OnDlgInit()
	{
        base.OnDlgInit();

		mRivalRoot = GameObject.Find("RivalRoot");

		mCharaAttrList.Clear();
		mPetAttrList.Clear();

		m_IsGetData=false;

		InternalInit();
	}
	
	private void OnClose()
	{
		if (eventOnDlgBeginClose != null)
		{
			eventOnDlgBeginClose();
			eventOnDlgBeginClose = null;
		}
		StartCoroutine(waittoclose());
	}
	
	/// <summary>
	/// Yielding a plain value makes Unity resume on the next frame, so closeDialog runs one frame
	/// after the begin-close handlers.
	/// </summary>
	private IEnumerator waittoclose()
	{
		yield return 1;
		closeDialog();
	}
	
	protected override void OnDlgClose()
	{
        base.OnDlgClose();

		mCharaAttrList.Clear();
		mPetAttrList.Clear();
		m_IsGetData=false;

		unregisterProxy();

		if (eventOnDlgEnd != null)
		{
			eventOnDlgEnd();
			eventOnDlgEnd = null;
		}
		
		NvRivalSceneView.isCache = false;
		
		NvRivalScenePetView.isCache = false;
		
		if (mRivalRoot != null && mRivalRoot.gameObject != null)
		{
			GameObject.Destroy(mRivalRoot.gameObject);
		}
	}
	
    protected override void OnDestroy()
    {
        base.OnDestroy();
		mCharaAttrList.Clear();
		mPetAttrList.Clear();
		m_IsGetData=false;

        unregisterProxy();
		
		eventOnDlgEnd = null;
		
		NvRivalSceneView.isCache = false;
		NvRivalScenePetView.isCache = false;
		
		if (mRivalRoot != null)
		{
			if (mRivalRoot.gameObject != null)
			{
				GameObject.Destroy(mRivalRoot.gameObject);
				mRivalRoot = null;
			}
		}
    }
	
    /// <summary>
    /// If no current player existed at creation, this retries on each lazy update until one does,
    /// then does the proxy lookup and the request.
    /// </summary>
    protected override void lazyUpdateImpl()
    {
        base.lazyUpdateImpl();
        if (mCurrentPlayer == null)
        {
            mCurrentPlayer = NvPlayerManager.getInstance().CurrentPlayer;
            InternalInit();
        }
    }
	
    private void InternalInit()
    {
		// The proxy is fetched once and reused. Without a player it stays null, and registerProxy
		// then neither requests nor locks.
		if (mCurrentPlayer != null && mCharaListDataProxy == null )
		{
	        mCharaListDataProxy = (mCurrentPlayer.GetProxy((int)NvProxy.EProxyType.ePT_CharaListData)) as NvCharaListDataProxy;
		}
		
		registerProxy();
    }
	
    private void registerProxy()
    {
		if (mCharaListDataProxy != null)
        {
            mCharaListDataProxy.RegisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_LIST, this);
        }
		
		if (mCharaListDataProxy != null)
        {
			mCharaListDataProxy.RequestCharaListdata(NvRivalSceneView.mRival.player_id.ToString());
			// OnPlayerDataOk or OnPlayerDataFailed releases this lock.
			Lock();
        }
    }
	
    private void unregisterProxy()
    {
        if (mCharaListDataProxy != null)
        {
            mCharaListDataProxy.UnregisterPlayerDataListener((uint)NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_LIST, this);
        }
    }
	
	public void OnPlayerDataOk(NvPlayer player, uint msgId, object msgObj, object userObj)
    {
        NetworkUtils.ENetworkCmd cmd = (NetworkUtils.ENetworkCmd)msgId;
        switch (cmd)
        {
            case NetworkUtils.ENetworkCmd.eNC_MSG_CHARA_LIST:
                {
					// The lists are rebuilt on every reply, but the dictionaries below are only
					// added to. A key that is already present, for example from an earlier rival,
					// keeps its old value.
					mCharaAttrList.Clear();
					foreach (NvPlayerData.NvCharaAttrData data in mCharaListDataProxy.CharaList)
					{
						mCharaAttrList.Add(data);
					}
					
					mPetAttrList.Clear();
					foreach (NvPlayerData.NvPetAttrData petdata in mCharaListDataProxy.PetList)
					{
						mPetAttrList.Add(petdata);
					}
					
					mGuildInfo = mCharaListDataProxy.GuildInfo;
					m_IsGetData=true;
					
					if (mCharaListDataProxy.CharaDict != null)
					{
						foreach (KeyValuePair<string, DictItem> kvp in mCharaListDataProxy.CharaDict)
						{
							if (!mCharaDict.ContainsKey(kvp.Key))
								mCharaDict.Add(kvp.Key,kvp.Value);
						}
					}
					
					if (mCharaListDataProxy.CharaRes != null)
					{
						foreach(KeyValuePair<string, Dictionary<string, CommonRes> > resKvp in mCharaListDataProxy.CharaRes) 
						{
							if (!mCharaRes.ContainsKey(resKvp.Key))
								mCharaRes.Add(resKvp.Key,resKvp.Value);
						}
					}
					
					break;
                }
			default:
				{
					break;
				}
        }
		
		// Unlocks for every message id, including unhandled ones, pairing with the lock taken in
		// registerProxy.
		Unlock();
    }
	
    public void OnPlayerDataFailed(NvPlayer player, uint msgId, string errMessage, object userObj)
    {
		Unlock();
    }
}
