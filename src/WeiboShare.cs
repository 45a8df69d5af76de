/*
 * Wraps native sharing and turns its result events into messages and caller callbacks. Init
 * subscribes ShareCallBack to EventManager.Instance.OnShare and Destroy removes it, so the two
 * must be called in pairs. The share methods store the text and three callbacks and set two flags:
 * after authorization succeeds the text is sent again, and the first send error starts
 * authorization once. The explicit authorization methods clear both flags. On Android, a FACEBOOK
 * send or authorization goes to the Java instance and its result comes back through ShareCallBack;
 * any other send reports completion at once through the send-over callback.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;


public class WeiboShare {
	#region Define

	public delegate void OnWeiboCallBack(WeiboShareKind kind);

	/// <summary>
	/// Native functions bound through "__Internal", which links them into the iOS player.
	/// </summary>
	[DllImport ("__Internal")]
	static extern private void IOS_OauthFacebook();
	[DllImport ("__Internal")]
	static extern private void IOS_UnOauthFacebook();
	[DllImport ("__Internal")]
	static extern private void IOS_SendFacebookWeiBo(string str);

	
	#endregion
	
	#region Member

	// 普通微博的字符串内容
	private string m_weibo_content;

	// 授权之后自动发送，用于发送的时候是未授权状态
	private bool m_send_when_auth_complete;
	// 发送报错自动进行授权，用于发送的时候是未授权状态
	private bool m_auth_when_send_error;

	#endregion
	
	#region Public_function

	/// <summary>
	/// 初始化，侦听微博响应事件
	/// </summary>
	public void Init()
	{
		EventManager.Instance.OnShare += new EventManager.ShareHandler(ShareCallBack);
		
		// These defaults match the share methods: resend after authorization, and authorize once
		// on a send error.
		this.m_send_when_auth_complete = true;
		this.m_auth_when_send_error = true;
	}

	public void Destroy()
	{
		EventManager.Instance.OnShare -= ShareCallBack;
	}

	#region Oauth

    /// <summary>
    /// 发送新浪微博授权
    /// </summary>
    public void WeiboOauthSina ()
    {
		Utility.DebugLog("WeiboOauthSina", null);
		
		// 新浪微博发微博需要OAuth2鉴权，并且需要用户授权应用后，应用才有权限发布微博
		this.m_send_when_auth_complete = false;
		this.m_auth_when_send_error = false;
		// With both flags cleared, a later authorization success only calls auth-over instead of
		// resending. _oauth makes no native call for SINA.
		_oauth(WeiboShareKind.SINA);
    }

    /// <summary>
    /// 发送Facebook授权
    /// </summary>
    public void WeiboOauthFacebook ()
    {
		Utility.DebugLog("WeiboOauthFacebook", null);
		
		this.m_send_when_auth_complete = false;
		this.m_auth_when_send_error = false;
		_oauth(WeiboShareKind.FACEBOOK);
    }
	
	#endregion
	
	#region Send

    /// <summary>
    /// 发送新浪微博
    /// </summary>
	public void WeiboShareSina(string str, OnWeiboCallBack[] cb)
    {
		Utility.DebugLog("WeiboShareSina", null);
		
		WeiboShareKind kind = WeiboShareKind.SINA;
		
		this.m_send_when_auth_complete = true;
		this.m_auth_when_send_error = true;
		
		// 分享的内容
		this.m_weibo_content = str;
		
		// cb needs at least three entries, in the order auth-start, auth-over, send-over. They
		// stay stored and serve every later event until replaced.
		this.mOnCallAuthStat = cb[0];
		this.mOnCallAuthOver = cb[1];
		this.mOnCallSendOver = cb[2];
		
		// 发送
		_send_weibo(kind, this.m_weibo_content);
    }

    /// <summary>
    /// 发送Facebook微博
    /// </summary>
	public void WeiboShareFacebook(string str, OnWeiboCallBack[] cb)
    {
		Utility.DebugLog("WeiboShareFacebook", null);
		
		this.m_send_when_auth_complete = true;
		this.m_auth_when_send_error = true;
		
		// 分享的内容
		this.m_weibo_content = str;
		
		this.mOnCallAuthStat = cb[0];
		this.mOnCallAuthOver = cb[1];
		this.mOnCallSendOver = cb[2];

		// 发送
		_send_weibo(WeiboShareKind.FACEBOOK, this.m_weibo_content);
    }
	
	#endregion

	#endregion
	
	#region Private_function
	
	private void _oauth (WeiboShareKind kind)
	{
		// Only Android FACEBOOK reaches the Java side, through the static m_pInstance object.
		// Other kinds and platforms make no call.
		if( Application.platform == RuntimePlatform.Android )
		{
			AndroidJavaObject jo = Utility.m_JavaClass.GetStatic<AndroidJavaObject>("m_pInstance");
			if (kind == WeiboShareKind.FACEBOOK)
			{
				jo.Call("OauthFacebook", string.Empty);
			}
		}
	}
	
	private void _send_weibo (WeiboShareKind kind, string str)
	{
		if( Application.platform == RuntimePlatform.Android ) 
		{
			AndroidJavaObject jo = Utility.m_JavaClass.GetStatic<AndroidJavaObject>("m_pInstance");
			if (kind == WeiboShareKind.FACEBOOK)
			{
				jo.Call("SendFacebookWeiBo", str);
				return;
			}
		}

		// Every path except an Android FACEBOOK send ends here at once, so the caller's send-over
		// callback still runs.
		if (this.mOnCallSendOver != null)
		{
			mOnCallSendOver(kind);
		}
	}
	
	#region 
	
	public OnWeiboCallBack mOnCallAuthStat;
	public OnWeiboCallBack mOnCallAuthOver;
	public OnWeiboCallBack mOnCallSendOver;

	#endregion
	
	#region call back

	private void ShareCallBack(System.Object sender, WeiboShareKind kind, WeiboShareCBKind cb)
	{
		Utility.DebugLog("Share",null);

		String message = string.Empty;
		NvLocalizationManager loc = (Singlton.getInstance("NvLocalizationManager") as NvLocalizationManager);

		// ON_SHARED, ON_AUTHORIZED and ON_SHARED_ERR_REBIND fall through to the first break and do
		// nothing.
		switch (cb)
		{
		// 分享文字, gif, img
		//
		case WeiboShareCBKind.ON_SHARED:
		
		// 获得授权
		case WeiboShareCBKind.ON_AUTHORIZED:
		
		// 权限问题, 如授权管理页反复授权-取消授权, 在二次分享时会出现
		//
		case WeiboShareCBKind.ON_SHARED_ERR_REBIND:
			break;

		// 授权错误
		//
		case WeiboShareCBKind.ON_AUTHORIZE_ERR:
		case WeiboShareCBKind.ON_AUTHORIZE_ERR_FORBID:
		case WeiboShareCBKind.ON_AUTHORIZE_ERR_TOKEN_ERR:

			// An authorization error shows a localized failure message for the kind and then calls
			// auth-over.
			Utility.DebugLog("AuthError: " + cb, null);

			if (kind == WeiboShareKind.SINA)
			{
				message  = loc.GetValue("WeiboFailSina");
			}
			else if (kind == WeiboShareKind.TENCENT)
			{
				message  = loc.GetValue("WeiboFailTencent");
			}
			else if (kind == WeiboShareKind.FACEBOOK)
			{
				message  = loc.GetValue("WeiboFailFacebook");
			}
			else
			{
				message = "AuthError";
			}
			(Singlton.getInstance("NvCommonUIManager") as NvCommonUIManager).showMessageBox(message,
				string.Empty, NvMessageBox.EMessageBoxStyle.eStyle_OkayOnly, null, true, true);
				
			if (this.mOnCallAuthOver != null)
			{
				mOnCallAuthOver(kind);
			}
			
			break;

		// 发送错误
		//
		case WeiboShareCBKind.ON_SHARE_ERR:
		case WeiboShareCBKind.ON_SHARE_ERR_FORBID:
		case WeiboShareCBKind.ON_SHARE_ERR_TOKEN_ERR:
			// 有自动授权
			if (this.m_auth_when_send_error
				&& cb != WeiboShareCBKind.ON_SHARE_ERR_FORBID)
			{
				// The first non-FORBID send error starts authorization and calls auth-start.
				// Clearing the flag makes a second error show the failure message instead of
				// authorizing again.
				_oauth(kind);
				if (mOnCallAuthStat != null)
				{
					mOnCallAuthStat(kind);
				}
				this.m_auth_when_send_error = false;
			}
			else
			{
				// A FORBID error, or any error after the flag is cleared, shows the localized send
				// failure and calls send-over.
				if (kind == WeiboShareKind.SINA)
				{
					message  = loc.GetValue("WeiboFailSendSina");
				}
				else if (kind == WeiboShareKind.TENCENT)
				{
					message  = loc.GetValue("WeiboFailSendTencent");
				}
				else if (kind == WeiboShareKind.FACEBOOK)
				{
					message  = loc.GetValue("WeiboFailSendFacebook");
				}
				else
				{
					message = "SendError";
				}
				(Singlton.getInstance("NvCommonUIManager") as NvCommonUIManager).showMessageBox(message,
					string.Empty, NvMessageBox.EMessageBoxStyle.eStyle_OkayOnly, null, true, true);

				if (this.mOnCallSendOver != null)
				{
					mOnCallSendOver(kind);
				}
			}
			break;

		case WeiboShareCBKind.ON_SHARE_SUCESS_WITH_OAUTH:
			// If a share method set the flag, the Utility force flag for this kind is cleared and
			// the stored text is sent again. After an explicit authorization, only auth-over is
			// called.
			if (this.m_send_when_auth_complete)
			{
				if (Utility.AuthSinaForce && kind == WeiboShareKind.SINA)
				{
					Utility.AuthSinaForce = false;
				}
				if (Utility.AuthTencentForce && kind == WeiboShareKind.TENCENT)
				{
					Utility.AuthTencentForce = false;
				}
				if (Utility.AuthFacebookForce && kind == WeiboShareKind.FACEBOOK)
				{
					Utility.AuthFacebookForce = false;
				}
				_send_weibo(kind, this.m_weibo_content);
			}
			else if (this.mOnCallAuthOver != null)
			{
				mOnCallAuthOver(kind);
			}
			break;

		// 分享成功
		//
		case WeiboShareCBKind.ON_SHARE_SUCESS:
			// Success shows a localized message for the kind and then calls send-over.
			Utility.DebugLog("ShareSuccess", null);
			if (kind == WeiboShareKind.SINA)
			{
				message  = loc.GetValue("WeiboSuccessSina");
			}
			else if (kind == WeiboShareKind.TENCENT)
			{
				message  = loc.GetValue("WeiboSuccessTencent");
			}
			else if (kind == WeiboShareKind.FACEBOOK)
			{
				message  = loc.GetValue("WeiboSuccessFacebook");
			}
			else
			{
				message = "ShareSuccess";
			}
			(Singlton.getInstance("NvCommonUIManager") as NvCommonUIManager).showMessageBox(message,
				string.Empty, NvMessageBox.EMessageBoxStyle.eStyle_OkayOnly, null, true, true);
				
			if (this.mOnCallSendOver != null)
			{
				mOnCallSendOver(kind);
			}
			break;
		}
	}	
	
	#endregion
	
	#endregion
}
