/*
 * RewardData carries one reward entry, and RewardFrame shows it in a NORMAL or EASY layout while
 * counting its remaining seconds down each frame. SetRewardData copies the entry, sets the icon
 * and title, and arms the countdown; until then Update only applies the layout. UpdateStyle
 * toggles widgets only when Style differs from the last applied layout, and ClearStyle forces that
 * to happen again. Update fills localized templates with hours and minutes, or with days past 24
 * hours, tints the text red under two minutes, and stops at a 59-second floor that shows an
 * expired message. Clicks reach mFrameClickHandle.
 */
using UnityEngine;

[System.Serializable]
public class RewardData
{
	public bool mEnableFetch;
	public string mIconName;
	/// <summary>
	/// Remaining seconds. Update subtracts the frame time from it and clamps it at 59.
	/// </summary>
	public double mRemainTimeNumber = -1;
	public string mRewardTitleTest;
	public string mRewardDescribe;
	public int mRewardID = -1;
	public int mRewardRegData = -1;
	public int mGiftType;
	/// <summary>
	/// A value of 0 or below, including the -1 default, skips the not-started check in Update.
	/// </summary>
	public double mStartTime = -1;
	public int mRewardEventID = -1;

	//Constructer
	public RewardData(){}
}

public class RewardFrame : MonoBehaviour {

	#region Variables
	
	public UISprite mIcon;

	public UILabel mRewardTitle;
	
	public UILabel mRemainTime;
	
	public UILabel mRemainNoneTime;
	
	public NvUIButton mBtnGet;

	public RewardData mData;	
	
	public UISprite mIconBase;
	
	public UISprite mImgBubble;
	
	public UILabel mRewardEasyTitle;
	
	public UILabel mRewardEasyTIme;
	
	public UISprite mRewardEasyBG;
	
	public UISprite mRewardSelectFrame;
	
	/// <summary>
	/// The wanted layout. mStyle records the layout last applied, so UpdateStyle toggles widgets
	/// only when the two differ.
	/// </summary>
	public FrameStyle Style = FrameStyle.STYLE_NORMAL;
	
	private bool isDataSetten = false;
	
	private FrameStyle mStyle;
	
	private RewardStyle mRewardStyle;
	
	//自定义委托,声明一个OnClick,当按钮被单击的时候，会被调用
	public delegate void OnFrameClick(RewardFrame frame);
			
	public OnFrameClick mFrameClickHandle = null;
	
	#endregion
	
	#region Methods-Normal
	
	private string hours = string.Empty;
	
	private string minut = string.Empty;
	
	private string expireMsg = string.Empty;
	
	/// <summary>
	/// Turns false while the reward has not started or cannot be fetched, and back to true once the
	/// countdown runs.
	/// </summary>
	private bool mIsValid = true;
	
	public bool IsValid { get { return mIsValid; } }
	
	#endregion
	
	#region Methods
	
		// Use this for initialization
	void Start () {
			
	}
	
	/// <summary>
	/// STYLE_NIL never matches Style here, so the next Update reapplies the whole layout and
	/// rechecks the bubble.
	/// </summary>
	public void ClearStyle()
	{
		mStyle = FrameStyle.STYLE_NIL;
	}
	
	private void UpdateStyle()
	{
		if(mStyle == Style)
			return;
		
		mStyle = Style;
		
		switch(Style)
		{
		
		case FrameStyle.STYLE_NORMAL:
			if(mBtnGet != null)
				mBtnGet.gameObject.SetActiveRecursively(true);
			
			if(mRemainTime != null)
            	mRemainTime.gameObject.SetActiveRecursively(true);
				
			if(mRemainNoneTime != null)
            	mRemainNoneTime.gameObject.SetActiveRecursively(true);
				
			if(mRewardTitle != null)
            	mRewardTitle.gameObject.SetActiveRecursively(true);
			
			if(mIconBase != null)
				mIconBase.gameObject.SetActiveRecursively(true);
			
			if(mRewardEasyTitle != null)
				mRewardEasyTitle.gameObject.SetActiveRecursively(false);
			
			if(mRewardEasyBG != null)
				mRewardEasyBG.gameObject.SetActiveRecursively(false);
			
			if(mRewardSelectFrame != null)
			mRewardSelectFrame.gameObject.SetActiveRecursively(false);
			
			if(mRewardEasyTIme != null)
				mRewardEasyTIme.gameObject.SetActiveRecursively(false);

			break;
		
		case FrameStyle.STYLE_EASY:
			if(mBtnGet != null)
				mBtnGet.gameObject.SetActiveRecursively(false);
			
			if(mRemainTime != null)
            	mRemainTime.gameObject.SetActiveRecursively(false);
				
			if(mRemainNoneTime != null)
            	mRemainNoneTime.gameObject.SetActiveRecursively(false);
				
			if(mRewardTitle != null)
            	mRewardTitle.gameObject.SetActiveRecursively(false);
			
			if(mIconBase != null)
				mIconBase.gameObject.SetActiveRecursively(false);
			
			if(mRewardEasyTitle != null)
				mRewardEasyTitle.gameObject.SetActiveRecursively(true);
			
			if(mRewardEasyBG != null)
				mRewardEasyBG.gameObject.SetActiveRecursively(true);
			
			if(mRewardSelectFrame != null)
				mRewardSelectFrame.gameObject.SetActiveRecursively(false);
			
			if(mRewardEasyTIme != null)
				mRewardEasyTIme.gameObject.SetActiveRecursively(true);
			
			// The EASY layout also sets the height of the frame's BoxCollider to 100 and keeps its
			// width and depth.
			BoxCollider collider = gameObject.GetComponent<BoxCollider>();
			
			if(collider != null)
			{
				Vector3 sz = collider.size;

				sz.y = 100;

				collider.size = sz;
			}
				
			break;
		}
		
		// This runs only when the layout is reapplied, so new data alone does not change the
		// bubble. It shows only for STYLE_GIFT rewards that can be fetched.
		if(mImgBubble != null)
		{
			if(mRewardStyle == RewardStyle.STYLE_GIFT 
				&& mData.mEnableFetch == true)
				mImgBubble.gameObject.SetActiveRecursively(true);
			else
				mImgBubble.gameObject.SetActiveRecursively(false);
		}
	}
	
	void Update()
    {
		UpdateStyle();
		
        if (mData == null || mIcon == null)
		{
            return;
		}
		
		// The countdown waits for SetRewardData. It also needs all five NORMAL widgets, even in
		// the EASY layout.
		if(!isDataSetten)
			return;
		
		if(mBtnGet == null || mRemainTime == null 
				|| mRemainNoneTime == null || mRewardTitle == null || mIconBase == null)
			return;
		
		// Returning before the decrement keeps the remaining time frozen while the reward has not
		// started or cannot be fetched.
		if(mData.mStartTime > 0)
		{
			if(mData.mStartTime > Utility.ConvertToUnixTimestamp(System.DateTime.Now) || mData.mEnableFetch == false)
			{
				mIsValid = false;
				expireMsg = "[000000]" + (Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager).GetValue("RewardTimeUnstart") + "[-]";
				
				mRemainNoneTime.text = expireMsg;
	
				switch(Style)
				{
				case FrameStyle.STYLE_NORMAL:
					mBtnGet.setEnable(false);
				break;
				}
				
				return;
			}
		}
		
		mData.mRemainTimeNumber -= Time.deltaTime;

		// At 59 seconds or less the value is clamped to 59. This branch then repeats every later
		// frame and keeps the expired text and the disabled button.
		if(mData.mRemainTimeNumber <= 59)
		{
			mIsValid = true;
			
			mData.mRemainTimeNumber = 59;

			mRemainTime.gameObject.SetActiveRecursively(false);
			
			expireMsg = "[000000]" + (Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager).GetValue("RewardTimeNoneExpire") + "[-]";
			
			mRemainNoneTime.text = expireMsg;

			switch(Style)
			{
			case FrameStyle.STYLE_NORMAL:
				 mBtnGet.setEnable(false);
			break;
			}

		}
        else
		{
			
			mIsValid = true;
			
			// Example: 5430 seconds gives hour 1 and minutes (int)90.5 % 60 = 30, shown as "01"
			// and "30". 100000 seconds gives hour 27, so the long template gets 27 / 24 = 1 in
			// place of %1.
			int hour = (int)mData.mRemainTimeNumber / 3600;
			
			if(hour >= 24)
			{
				expireMsg = (Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager).GetValue("RewardTimeExpireTooLong");
			
				expireMsg = expireMsg.Replace("%1", (hour / 24).ToString());
			}
			else
			{
				hours = string.Format("{0:00}", hour);
				
				minut = string.Format("{0:00}", (int)(mData.mRemainTimeNumber / 60) % 60);
				
				expireMsg = (Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager).GetValue("RewardTimeExpire");
			
				expireMsg = expireMsg.Replace("%1", hours);
				
				expireMsg = expireMsg.Replace("%2", minut);
			}
			
			// Clears the expired text that an earlier frame may have set.
			mRemainNoneTime.text = string.Empty;

            // Under 120 seconds the remaining time is tinted red; otherwise it is black.
            if (mData.mRemainTimeNumber <= 2 * 60)
			{
				switch(Style)
				{
				case FrameStyle.STYLE_NORMAL:
					mRemainTime.text = "[ff0000]" + expireMsg + "[-]";
				break;
				case FrameStyle.STYLE_EASY:
					mRewardEasyTIme.text = "[ff0000]" + expireMsg + "[-]";
				break;
				}
			}
            else
			{
				switch(Style)
				{
				case FrameStyle.STYLE_NORMAL:
					mRemainTime.text = "[000000]" + expireMsg + "[-]";
				break;
				case FrameStyle.STYLE_EASY:
					mRewardEasyTIme.text = "[000000]" + expireMsg + "[-]";
				break;
				}
			}
		}
				
    }

    /// <summary>
    /// Copies the fields into a new RewardData, so the countdown changes only this frame's copy and
    /// not the caller's object. mIcon must be set. The layout text follows the Style field, and the
    /// style argument is kept only for the bubble check.
    /// </summary>
    public void SetRewardData(RewardData data, RewardStyle style)
    {
		//Clone需要Serializable修饰属性
		mData = new RewardData();
		
		mData.mIconName = data.mIconName;
        mData.mRemainTimeNumber = data.mRemainTimeNumber;
        mData.mRewardTitleTest = data.mRewardTitleTest;
		mData.mRewardID = data.mRewardID;
		mData.mRewardRegData = data.mRewardRegData;
		mData.mRewardDescribe = data.mRewardDescribe;
		mData.mGiftType = data.mGiftType;
		mData.mStartTime = data.mStartTime;
		mData.mRewardEventID = data.mRewardEventID;
		mData.mEnableFetch = data.mEnableFetch;

        mIcon.spriteName = mData.mIconName;
		
		mRewardStyle = style;
		
		switch(Style)
		{
		case FrameStyle.STYLE_NORMAL:
			SetRewardNormalStyle();
		break;
		
		case FrameStyle.STYLE_EASY:
			SetRewardEasyStyle();
		break;
		}
		
        isDataSetten = true;
    }

	/// <summary>
	/// Writes the first time text without colour tags. Does nothing if either label is missing.
	/// </summary>
	private void SetRewardNormalStyle()
	{
		if(mRemainTime == null || mRewardTitle == null)
			return;
		
		hours = string.Format("{0:00}", (int)mData.mRemainTimeNumber / 3600);
		
		minut = string.Format("{0:00}", (int)(mData.mRemainTimeNumber / 60) % 60);
		
		expireMsg = (Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager).GetValue("RewardTimeExpire");
		
		expireMsg = expireMsg.Replace("%1", hours);
		
		expireMsg = expireMsg.Replace("%2", minut);
		
        mRemainTime.text = expireMsg;
		mRewardTitle.text = mData.mRewardTitleTest;	
	}
	
	private void OnClick()
	{
		if (mFrameClickHandle != null)
            mFrameClickHandle(this);
	}

	/// <summary>
	/// Requires mRewardEasyTitle to be assigned.
	/// </summary>
	private void SetRewardEasyStyle()
	{
		mRewardEasyTitle.text = mData.mRewardTitleTest;	
	}
	
	/// <summary>
	/// Takes extra elapsed seconds off the countdown in one step, on top of the per-frame
	/// decrement. mData must already be set.
	/// </summary>
	public void ResetTime(double intervalTime)
	{
		mData.mRemainTimeNumber -= intervalTime;
	}
	
	#region Function-Enable Anchors

    /// <summary>
    /// args must be a boxed bool. It enables or disables the UIAnchor on tr, if there is one, and
    /// the result is always false.
    /// </summary>
    private bool EnableAnchors(Transform tr, object args)
    {
        UIAnchor anchor = tr.GetComponent<UIAnchor>();

        if (anchor != null)
            anchor.enabled = (bool)args;

        return false;
    }

    #endregion
	
	#endregion
}
