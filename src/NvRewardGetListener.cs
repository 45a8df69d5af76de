/*
 * Keeps three reward-availability statuses and drives a reward dialog that is loaded from its own
 * scene. While no dialog is held, Update asks SceneManager once to add "Scene_RewardGet", and the
 * load callback finds the NvRewardGetDlg and the Camera and UICamera on its parent. A later Update
 * enables those cameras, opens the dialog and raises m_OnOpen, once per cycle.
 * OnCallRewardDlgClose disables the cameras and raises m_OnClose, and Reset clears the flags and
 * statuses so the cycle can run again.
 */
using UnityEngine;
using System;

public class NvRewardGetListener : MonoBehaviour {

	public enum ENUM_REWARD_STATUS {
		
		UNKNOWN = 0, 
		NONE_REWARD = 1, 
		SOME_REWARD = 2,
		
		//代表状态数目
		_STATUS_NUMBER = 3
	}
	
	/// <summary>
	/// Set from element 0 of the array passed to OnCallRewardStatus: true gives NONE_REWARD and
	/// false gives SOME_REWARD. That array needs at least three elements.
	/// </summary>
	private int mDailyRewardStatus;
	
	/// <summary>
	/// Set the same way from element 1 of that array.
	/// </summary>
	private int mEventRewardStatus;
	
	/// <summary>
	/// Set the same way from element 2 of that array.
	/// </summary>
	private int mGiftRewardStatus;
	
	public int DailyRewardStatus { get { return mDailyRewardStatus; } }
	public int EventRewardStatus { get { return mEventRewardStatus; } }
	public int GiftRewardStatus { get { return mGiftRewardStatus; } }
	
	private NvRewardGetDlg mRewardGetDlg;
	
	public EventHandler m_OnOpen;
	
	public EventHandler m_OnClose;
	
	private Camera mCamera;
	
	private UICamera mUIcamera;
	
	#region Functions-CloseDlg
	
	/// <summary>
	/// Only drops the reference. isLoadingDlg stays true, so Update requests no new scene until
	/// Reset.
	/// </summary>
	public void CloseRewardDlg()
	{
		mRewardGetDlg = null;
	}
	
	#endregion
	
	#region Functions-Event Handles
	
	// Update is called once per frame
	void Update () {
	
		if(mRewardGetDlg != null && mRewardGetDlg.IsOpened == false)
		{
			// Makes the open run once per Reset, even if the dialog later reports itself closed
			// again.
			if(isDlgOpened == false)
			{
				isDlgOpened = true;
				
				if(mCamera != null)
				{
					mCamera.enabled = true;
					mUIcamera.enabled = true;
				}
				
				mRewardGetDlg.Open(0);
	
				if(m_OnOpen != null)
					m_OnOpen(this, EventArgs.Empty);
			}
		}
		else if(mRewardGetDlg == null && isLoadingDlg == false)
		{
			// Blocks repeated scene requests while a load is pending.
			isLoadingDlg = true;
			
			(Singlton.getInstance("SceneManager") as SceneManager).AddScene("Scene_RewardGet", new SceneLoadItem.delegateCallBack (OnRewardGetDlgSceneLoaded), true);
		}
	}
	
	private void OnRewardGetDlgSceneLoaded (string sceneName)
	{
		if (sceneName == "Scene_RewardGet")
		{
			mRewardGetDlg = FindObjectOfType(typeof(NvRewardGetDlg)) as NvRewardGetDlg;
			
			if(mRewardGetDlg != null)
			{
				mCamera = mRewardGetDlg.transform.parent.gameObject.GetComponent<Camera>();
				mUIcamera = mRewardGetDlg.transform.parent.gameObject.GetComponent<UICamera>();
			}
		}
	}
	
	//收到消息，获取当前礼物、事件礼物、每日登陆礼物数量状态
	public void OnCallRewardStatus(bool[] rewardNumStatus)
	{
		//每日登陆礼物
		if (rewardNumStatus[0] == true)
			mDailyRewardStatus = (int)ENUM_REWARD_STATUS.NONE_REWARD;
		
		else if(rewardNumStatus[0] == false)
			mDailyRewardStatus = (int)ENUM_REWARD_STATUS.SOME_REWARD;
		
		
		//事件礼物
		if (rewardNumStatus[1] == true)
			mEventRewardStatus = (int)ENUM_REWARD_STATUS.NONE_REWARD;
		
		else if(rewardNumStatus[1] == false)
			mEventRewardStatus = (int)ENUM_REWARD_STATUS.SOME_REWARD;
		
		
		//礼品箱
		if (rewardNumStatus[2] == true)
			mGiftRewardStatus = (int)ENUM_REWARD_STATUS.NONE_REWARD;
		
		else if(rewardNumStatus[2] == false)
			mGiftRewardStatus = (int)ENUM_REWARD_STATUS.SOME_REWARD;
	}
	
	public void OnCallRewardDlgClose()
	{
		if(mCamera != null)
		{
			mCamera.enabled = false;
			mUIcamera.enabled = false;
		}
		
		isDlgClosed = true;
		
		if(m_OnClose != null)
			m_OnClose(this, EventArgs.Empty);
	}
	
	#endregion
	
	#region Methods-Reset
	
	private bool isDlgOpened = false;
	
	private bool isLoadingDlg = false;
	
	public bool isDlgClosed = false;
	
	/// <summary>
	/// The dialog reference is kept, so if one is still held the next Update reopens it without
	/// loading the scene again.
	/// </summary>
	public void Reset()
	{
		isDlgOpened = false;
		
		isLoadingDlg = false;
		
		isDlgClosed = false;
		
		ClearRewardStatus();
	}
	
	public void ClearRewardStatus()
	{
		// 0 is UNKNOWN in ENUM_REWARD_STATUS.
		mDailyRewardStatus = 0;
		
		mEventRewardStatus = 0;
		
		mGiftRewardStatus = 0;	
	}
	
	#endregion
}
