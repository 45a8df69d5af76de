/*
 * Shows the not-enough-N-coin dialog and, on iOS, switches the "004Use" widget to its iOS
 * localization key. The charge button adds the scene controller's BuyNCoin to the end callback, so
 * the buy screen opens after this dialog has finished leaving.
 */
using System.Collections;
using UnityEngine;

public class AndroidNCoinNotEnoughController : ChargeSceneBaseController
{
	protected override void Start()
	{
		base.Start();

		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			StartCoroutine("InternalStart");
		}
	}

	IEnumerator InternalStart()
	{
		// Go through all widgets and update the title on the dialog.
		Utility.enumWidgets(this.transform, (tr, args) =>
		{
			if (tr.name == "004Use")
			{
				Utility.DebugLog("##################### gameobject found!");
				UILocalize label = tr.GetComponent<UILocalize>();
				label.key = "UseIOS";
				return true;
			}
			return false;
		}, null);
		yield return new WaitForEndOfFrame();
	}

	private void OnPressCharge()
	{
		m_SceneController.m_SndCtrl.PlaySe("se_click");
		SetStatus(E_BASIC_STAT.STAT_OUT);
		// Subscribed after SetStatus, so the callback fires when the exit finishes, not
		// immediately.
		m_EventOnEndCB += m_SceneController.BuyNCoin;
	}
	
	
	private void OnPressCancelCharge()
	{
		m_SceneController.m_SndCtrl.PlaySe("se_quit");
		m_SceneController.CloseCollider();

		SetStatus(E_BASIC_STAT.STAT_OUT);
	}

	protected override void Update()
	{
		if (m_Status == E_BASIC_STAT.STAT_CLEAR_EVT) {
			// Unsubscribing in STAT_CLEAR_EVT, before base.Update runs, keeps BuyNCoin from piling
			// up across reuses.
			m_EventOnEndCB -= m_SceneController.BuyNCoin;
		}
		base.Update();
	}
}//end class
