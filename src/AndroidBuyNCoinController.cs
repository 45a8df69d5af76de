/*
 * Lets the player choose how many N coins to buy with the M coin balance held by
 * MobageBalanceController, then starts the platform purchase. Update drives the flow by status. In
 * STAT_INIT it shows the native balance dialog and presets the amount to the maximum. In
 * STAT_NORMAL it re-reads the balance every frame and redraws both labels. STAT_OUT_ING, OnDestroy
 * and OnApplicationPause close the dialog again. The stepper buttons and OnSubmit keep
 * m_ChargeNcoinNum a multiple of 10, capped at ten times the balance, with the balance itself
 * capped at 10000. OnPressBuyConfirm hands the amount to the balance controller and listens for
 * its OK or error event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Mobage.Avatars.Util;
using MobageUnity;
using UnityEngine;

public class AndroidBuyNCoinController : ChargeSceneBaseController
{
	/// <summary>
	/// N coin amount to charge, always ten times the M coin it costs; the M coin label shows this
	/// value divided by 10.
	/// </summary>
	private int m_ChargeNcoinNum;
	public UIInput m_NCoinLbl;
	public UILabel m_MCoinLbl;

	/// <summary>
	/// Parsed from MobageBalanceController.mValBalance with int.TryParse, so a non-numeric balance
	/// string sets it to 0, which in turn forces the charge amount to 0.
	/// </summary>
	private int m_McoinBalance;

	/// <summary>
	/// Size of the balance dialog in a 960x640 reference layout, rescaled to the real screen in
	/// Start.
	/// </summary>
	private float m_MCoinW = 250f;
	private float m_MCoinH = 70f;

	protected override void Start()
	{
		base.Start();

		// For example, on a 1920x1280 screen the size becomes 500 by 140.
		m_MCoinW = m_MCoinW * Screen.width / 960f;
		m_MCoinH = m_MCoinH * Screen.height / 640f;

		// The retitling coroutine only runs on iOS; Android keeps the default title.
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			StartCoroutine("InternalStart");
		}

	}

	/// <summary>
	/// Walks the child widgets and switches the localization key of the one named "003WillPay" to
	/// its iOS text; the callback returns true only for that widget.
	/// </summary>
	IEnumerator InternalStart ()
	{
		// Go through all widgets and update the title on the dialog.
		Utility.enumWidgets (this.transform, (tr, args) => {
			if (tr.name == "003WillPay") {
				Utility.DebugLog ("##################### gameobject found!");
				UILocalize label = tr.GetComponent<UILocalize> ();
				label.key = "WillPayIOS";
				return true;
			}
			return false;
		}, null);
		yield return new WaitForEndOfFrame ();
	}

	private void PlusNCoin ()
	{
		// Until the balance has been fetched, every button only plays the unable sound.
		if (!MobageBalanceController.mbGetBalance) {
			m_SceneController.m_SndCtrl.PlaySe ("se_unable");
			return;
		}

		m_SceneController.m_SndCtrl.PlaySe ("se_click");

		if (m_McoinBalance > 0) {
			m_ChargeNcoinNum += 10;
			// The balance is capped at 10000 M coin. For example, with a balance of 25 the ceiling
			// is 250, so pressing plus at 250 gives 260 and is reset to 250; the expression
			// reduces to maxMCoin * 10.
			int maxMCoin = m_McoinBalance <= 10000 ? m_McoinBalance : 10000;
			if (m_ChargeNcoinNum > (maxMCoin / 1) * 10) {
				Utility.DebugLog ("|||==========>Max can charge is  " + maxMCoin);
				m_ChargeNcoinNum = (maxMCoin / 1) * 10 / 10 * 10;
			}
		} else {
			// A zero or negative balance forces the amount to 0 instead of stepping.
			m_ChargeNcoinNum = 0;
		}
		
	}

	private void DecreseNCoin ()
	{
		if (!MobageBalanceController.mbGetBalance) {
			m_SceneController.m_SndCtrl.PlaySe ("se_unable");
			return;
		}

		m_SceneController.m_SndCtrl.PlaySe ("se_click");

		if (m_McoinBalance > 0) {
			m_ChargeNcoinNum -= 10;
			// The floor is 10, so pressing minus at 20 or below leaves 10.
			if (m_ChargeNcoinNum <= 10)
				m_ChargeNcoinNum = 10;
		} else {
			m_ChargeNcoinNum = 0;
		}
	}

	private void OnSubmit()
	{
		if (!MobageBalanceController.mbGetBalance) {
			m_SceneController.m_SndCtrl.PlaySe ("se_unable");
			return;
		}

		m_SceneController.m_SndCtrl.PlaySe ("se_click");
		if (m_McoinBalance >= 1) {
			// Typed values below 10 become 10, then the value is rounded down to a multiple of 10
			// and clamped. For example, typing 137 with a balance of 5 gives 130, which is then
			// cut to 50.
			if (int.Parse (m_NCoinLbl.text) < 10) {
				m_NCoinLbl.text = (10).ToString ();
			}
			m_ChargeNcoinNum = int.Parse (m_NCoinLbl.text) / 10 * 10;
			int maxMCoin = (int)Mathf.Min (m_McoinBalance, 10000);
			if (m_ChargeNcoinNum > maxMCoin * 10) {
				Utility.DebugLog ("|||==========>Max can charge is  " + maxMCoin);
				m_ChargeNcoinNum = maxMCoin * 10 / 10 * 10;
			}
			// Writes the normalised value back so the input shows what will actually be charged.
			m_NCoinLbl.text = m_ChargeNcoinNum.ToString ();
		} else {
			m_ChargeNcoinNum = 0;
		}
	}

	protected override void Update()
	{
		base.Update ();
		// STAT_INIT is handled once, because the branch ends by moving to STAT_IN.
		if (m_Status == E_BASIC_STAT.STAT_INIT) {
			// A false key checker also marks the balance dialog as open; the close paths test it
			// so the dialog is closed only once.
			NvGame.gEnableKeyChecker = false;

			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
				// Centres the dialog: x is half the screen width minus half the dialog width, and
				// y is worked out the same way.
				Rect rc = new Rect (Screen.width / 2.0f - m_MCoinW / 2.0f, Screen.height / 2.0f - m_MCoinH / 2.0f, m_MCoinW, m_MCoinH);
				m_SceneController.m_MobageBalanceCtrl.ShowBalanceDialog (rc);

				if (MobageBalanceController.mbGetBalance) {
					Utility.DebugLog ("==================> mValBalance" + MobageBalanceController.mValBalance);
					// If the balance is not fetched yet, the balance stays 0 and the preset amount
					// below is 0.
					int.TryParse (MobageBalanceController.mValBalance, out m_McoinBalance);
				}
			}

			int maxMCoin = m_McoinBalance <= 10000 ? m_McoinBalance : 10000;
			// The default amount is the whole capped balance, for example 370 N coin for a balance
			// of 37.
			m_ChargeNcoinNum = (maxMCoin / 1) * 10;
			m_NCoinLbl.text = m_ChargeNcoinNum.ToString ();
			SetStatus (E_BASIC_STAT.STAT_IN);
		} else if (m_Status == E_BASIC_STAT.STAT_OUT_ING) {
			// Restores the key checker first, so later frames in this state and OnDestroy skip the
			// close.
			if (NvGame.gEnableKeyChecker == false) {
				Utility.DebugLog ("!!!!!!!!  out2222");
				NvGame.gEnableKeyChecker = true;

				if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
					m_SceneController.m_MobageBalanceCtrl.CloseBalanceDialog ();
				}
			}
		} else if (m_Status == E_BASIC_STAT.STAT_NORMAL) {
                 
			// Runs every frame while the dialog is idle, so the balance follows the latest value
			// from the controller.
			if (m_SceneController.m_MobageBalanceCtrl != null) {
				if (MobageBalanceController.mbGetBalance) {
					int.TryParse (MobageBalanceController.mValBalance, out m_McoinBalance);
				}

				// The flag is consumed here, and the amount jumps back to the maximum only when a
				// new balance arrives; otherwise the player's chosen amount is kept.
				if (MobageBalanceController.m_BalanceUpdated) {
					MobageBalanceController.m_BalanceUpdated = false;
					int maxMCoin = m_McoinBalance <= 10000 ? m_McoinBalance : 10000;
					m_ChargeNcoinNum = (maxMCoin / 1) * 10;
				}
			}

			if (m_McoinBalance < 1) {
				m_ChargeNcoinNum = 0;
			}
			m_NCoinLbl.text = m_ChargeNcoinNum.ToString ();
			// For example, 370 N coin shows a cost of 37 M coin.
			m_MCoinLbl.text = (m_ChargeNcoinNum / 10 * 1).ToString ();
		}
	}

	private void OnPressBuyConfirm()
	{
		if (!MobageBalanceController.mbGetBalance) {
			m_SceneController.m_SndCtrl.PlaySe ("se_unable");
			return;
		}

		m_SceneController.m_SndCtrl.PlaySe ("se_quit");
		m_SceneController.CloseCollider ();

		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			(Singlton.getInstance ("NvCommonUIManager") as NvCommonUIManager).m_IsRequestingPlatform = true;
			(Singlton.getInstance ("NvCommonUIManager") as NvCommonUIManager).ShowLoadingIndicator (true);
			(Singlton.getInstance ("NvCommonUIManager") as NvCommonUIManager).EnableBaffle (true);
			// Removing before adding keeps the handler from being subscribed twice after repeated
			// presses.
			m_SceneController.m_MobageBalanceCtrl.m_EventError -= OnErrorProcess;
			m_SceneController.m_MobageBalanceCtrl.m_EventError += OnErrorProcess;

			Utility.DebugLog (m_ChargeNcoinNum.ToString ());
			// Buys m_ChargeNcoinNum / 10 units priced at 1 M coin each, where each unit is 10 N
			// coin.
			m_SceneController.m_MobageBalanceCtrl.SetQuantity (m_ChargeNcoinNum / 10);
			m_SceneController.m_MobageBalanceCtrl.SetPrice (1);

			// The item name is the localized "NCoinUnit" format filled with 10, then escaped for
			// non-ASCII characters before it is handed to the platform.
			string name  = string.Format ((Singlton.getInstance ("NvLocalizationManager") as NvLocalizationManager).GetValue ("NCoinUnit"), (10).ToString ());
			string gotString = Utility.EncodeNonAsciiCharacters(name);

			m_SceneController.m_MobageBalanceCtrl.SetName (gotString);
			m_SceneController.m_MobageBalanceCtrl.Buy ();
		}

		// The dialog leaves at once; the result arrives later through the OK or error handlers.
		SetStatus (E_BASIC_STAT.STAT_OUT);
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			// The OK handler is on a static event and unsubscribes itself when it runs on a mobile
			// platform.
			MobageBalanceController.m_EventOK += HandleM_SceneControllerm_MobageBalanceCtrlm_EventOK;
		}
	}

	/// <summary>
	/// Clears the requesting flag and hides the loading indicator and baffle that OnPressBuyConfirm
	/// showed; it stays subscribed for later purchases.
	/// </summary>
	private void OnErrorProcess (string err)
	{
		Utility.DebugLog ("Purchase Error : " + err);

		(Singlton.getInstance ("NvCommonUIManager") as NvCommonUIManager).m_IsRequestingPlatform = false;
		(Singlton.getInstance ("NvCommonUIManager") as NvCommonUIManager).ShowLoadingIndicator (false);
		(Singlton.getInstance ("NvCommonUIManager") as NvCommonUIManager).EnableBaffle (false);
	}

	private void HandleM_SceneControllerm_MobageBalanceCtrlm_EventOK (string message)
	{
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			(Singlton.getInstance ("NvCommonUIManager") as NvCommonUIManager).m_IsRequestingPlatform = false;
			(Singlton.getInstance ("NvCommonUIManager") as NvCommonUIManager).ShowLoadingIndicator (false);
			(Singlton.getInstance ("NvCommonUIManager") as NvCommonUIManager).EnableBaffle (false);

			// Re-reads the balance after a purchase has gone through.
			int.TryParse (MobageBalanceController.mValBalance, out m_McoinBalance);
			Utility.DebugLog ("===================>Event Back M is : " + m_McoinBalance);
			MobageBalanceController.m_EventOK -= HandleM_SceneControllerm_MobageBalanceCtrlm_EventOK;
		}
	}


	/// <summary>
	/// Closes the dialog without touching the balance controller; the dialog itself is closed in
	/// STAT_OUT_ING.
	/// </summary>
	private void OnPressBuyCancel()
	{
		m_SceneController.m_SndCtrl.PlaySe ("se_quit");
		m_SceneController.CloseCollider ();
		SetStatus (E_BASIC_STAT.STAT_OUT);
	}

	/// <summary>
	/// Covers destruction before STAT_OUT_ING is reached, using the same key checker test so the
	/// dialog is not closed twice.
	/// </summary>
	void OnDestroy ()
	{
		Utility.DebugLog ("!!!!!!!!  Destroy11111");
		if (NvGame.gEnableKeyChecker == false) {
			Utility.DebugLog ("!!!!!!!!  Destroy22222");
			NvGame.gEnableKeyChecker = true;
			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
				m_SceneController.m_MobageBalanceCtrl.CloseBalanceDialog ();
			}
		}
	}

	void OnApplicationPause (bool bPause)
	{
		if (bPause) {
			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {

				// The dialog is only closed on pause while the scene named "Scene -
				// ConstructionSite" is loaded.
				if (!Application.loadedLevelName.Equals ("Scene - ConstructionSite")) {
					return;
				}

				if (NvGame.gEnableKeyChecker == false) {
					NvGame.gEnableKeyChecker = true;
					m_SceneController.m_MobageBalanceCtrl.CloseBalanceDialog ();

				}
			}
		}
	}
}//end class
