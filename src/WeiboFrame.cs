/*
 * A panel that lets the player share mWeiboString through WeiboShare. Awake creates and
 * initializes its WeiboShare, and OnDestroy tears it down. A share button shows a yes/no message
 * box and disables the button colliders. Yes hands the text and three callbacks to WeiboShare,
 * whose later callbacks re-enable the buttons; No re-enables them at once. OnOpen shows the
 * widgets, stores the text and plays "common_in", OnClose plays "common_out", and CloseImme hides
 * the widgets at once.
 */
using UnityEngine;

public class WeiboFrame : MonoBehaviour {

    #region Variables

    private WeiboShare ws;
	
	private NvCommonUIManager mCommonUIManager = null;
		
	private string mWeiboString = null;
		
	public GameObject mBlock = null;
	
	public UIButton mBtnSina = null;
	
	public UIButton mBtnTencent = null;
	
	public GameObject mBtnClose = null;
	
	public string WeiboString{set{mWeiboString = value;}}
	
	#endregion
	
	#region Methods-Awake / OnDestroy

	// Use this for initialization
	void Awake () {
		ws = new WeiboShare();
		
		ws.Init();
		
		mCommonUIManager = (Singlton.getInstance("NvCommonUIManager") as NvCommonUIManager);
	}
	
	void OnDestroy()
	{
		// Destroy removes WeiboShare's handler from EventManager's OnShare event, which would
		// otherwise keep referencing the discarded object.
		ws.Destroy();
		
		ws = null;
	}
	
	#endregion
	
	#region Methods
	// Use this for initialization
	void Start () {
	
	}
	// Update is called once per frame
	void Update () {
	
	}
	
	#region Functions-Close/Active
	
	public void OnClose()
	{
		gameObject.animation.Play("common_out");
		
		if(mBlock)
		{
			mBlock.active = false;
			mBlock.transform.collider.enabled = false;
		}
	}
	
	public void CloseImme ()
	{
		Utility.enumWidgets( transform, new Utility.widgetCallback(setWeiboVisibleCallback), false );
	}

	public void OnOpen(string str)
	{
		// enumWidgets walks the panel's transforms with setWeiboVisibleCallback and passes the
		// visibility as a boxed bool.
		Utility.enumWidgets( transform, new Utility.widgetCallback(setWeiboVisibleCallback), true );
		
		WeiboString = str;
		gameObject.animation.Play("common_in");
	}
	
	#endregion
	
	#region Functions-ButtonClick
	
	public void WeiboOauthSina ()
    {
        if (ws != null)
            ws.WeiboOauthSina();		
    }
	
	public void WeiboOauthFacebook ()
    {
        if (ws != null)
            ws.WeiboOauthFacebook();		
    }

    public void WeiboShareSina()
    {
		mCommonUIManager.showMessageBox(
			mWeiboString,
			string.Empty, 
			NvMessageBox.EMessageBoxStyle.eStyle_YesNo, 
			__OnWeiboShareSina, true, true,
			null,
			null,
			true);
		// The colliders stay off while the message box is up, so the buttons cannot start a second
		// share.
		__enable_btn(false);
    }
	
	public void WeiboShareFacebook()
    {
		mCommonUIManager.showMessageBox(
			mWeiboString,
			string.Empty, 
			NvMessageBox.EMessageBoxStyle.eStyle_YesNo, 
			__OnWeiboShareFacebook, true, true,
			null,
			null,
			true);
		__enable_btn(false);
    }
	
	private void __OnWeiboShareSina(int result, object userContext)
	{
		if (result == (int)NvMessageBox.EResult.Button1_Yes)
		{
			if (ws != null)
			{
				// WeiboShare reads this array by position: 0 runs when a send error starts
				// authorization, 1 when authorization ends, and 2 when sending ends.
				WeiboShare.OnWeiboCallBack[] callbacks = new WeiboShare.OnWeiboCallBack[3];
				callbacks[0] = __OnAuthStatCallBack;
				callbacks[1] = __OnAuthOverCallBack;
				callbacks[2] = __OnSendOverCallBack;
				ws.WeiboShareSina(mWeiboString, callbacks);
			}
		}
		else 
		{
			__enable_btn(true);
		}
	}
	
	private void __OnWeiboShareFacebook(int result, object userContext)
	{
		if (result == (int)NvMessageBox.EResult.Button1_Yes)
		{
			if (ws != null)
			{
				WeiboShare.OnWeiboCallBack[] callbacks = new WeiboShare.OnWeiboCallBack[3];
				callbacks[0] = __OnAuthStatCallBack;
				callbacks[1] = __OnAuthOverCallBack;
				callbacks[2] = __OnSendOverCallBack;
				ws.WeiboShareFacebook(mWeiboString, callbacks);
			}
		}
		else 
		{
			__enable_btn(true);
		}
	}
	
	
	private void __OnAuthStatCallBack(WeiboShareKind kind)
	{
		Utility.DebugLog("__OnAuthStatCallBack", null);
		
		// This acts only on Android: for TENCENT the panel hides at once, and for SINA the buttons
		// come back. Other platforms only log.
		if (Application.platform == RuntimePlatform.Android)
		{
			if (kind == WeiboShareKind.TENCENT)
			{
				CloseImme();
			}
			else if (kind == WeiboShareKind.SINA)
			{
				__enable_btn(true);
			}
		}
	}
	
	private void __OnAuthOverCallBack(WeiboShareKind kind)
	{
		Utility.DebugLog("__OnAuthOverCallBack", null);
		__enable_btn(true);
	}
	
	private void __OnSendOverCallBack(WeiboShareKind kind)
	{
		Utility.DebugLog("__OnSendOverCallBack", null);
		__enable_btn(true);
	}
	
	#endregion
	
	#region Function-SetAllVisible
	
	/// <summary>
	/// Objects with the three names below are left unchanged. An NvUIBase gets setVisible, and
	/// anything else has its collider and active state set. args must be a boxed bool.
	/// </summary>
	private bool setWeiboVisibleCallback (Transform tr, object args)
	{
		bool visible = (bool)args;
		
		if (tr.gameObject.name == "DEBUGSinaAuth")
			return true;
		if (tr.gameObject.name == "DEBUGFacebookAuth")
			return true;
		if (tr.gameObject.name == "ButtonSina")
			return true;
		
		NvUIBase uiBase = tr.GetComponent<NvUIBase>();
		if ( uiBase != null )
		{
			uiBase.setVisible(visible);
	
			return true;
		}
		
		if ( tr.collider != null )
		{
			tr.collider.enabled = visible;
		}
						
		tr.gameObject.active = visible;
		
		return false;
	}
	
	#endregion
	
	#region Function-Enable
	
	/// <summary>
	/// Unity's null check on each reference lets unassigned buttons be skipped.
	/// </summary>
	private void __enable_btn(bool enabled)
	{
		if (mBtnSina)
			mBtnSina.collider.enabled = enabled;
		if (mBtnTencent)
			mBtnTencent.collider.enabled = enabled;
		if (mBtnClose)
			mBtnClose.collider.enabled = enabled;
	}
	
	#endregion
	
	#endregion
}
